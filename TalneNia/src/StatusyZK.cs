/*
 * Pairs each EStatusyZK value with a display name; the private constructor means the two static
 * instances are the only objects this class creates, and PobierzListe hands them out as a list.
 */
using System.Collections.Generic;

namespace TalneNia
{
    public sealed class StatusyZK
    {
        public EStatusyZK Status { get; set; }
        public string Nazwa { get; set; }
        private StatusyZK(EStatusyZK status, string nazwa)
        {
            Status = status;
            Nazwa = nazwa;
        }

        public override string ToString()
        {
            // Formatting an instance as a string yields its display name rather than the type
            // name.
            return Nazwa;
        }

        public static readonly StatusyZK Nierezerwuj = new StatusyZK(EStatusyZK.Nierezerwuj, "Nie rezerwuj stanów");
        public static readonly StatusyZK Rezerwuj = new StatusyZK(EStatusyZK.Rezerwuj, "Rezerwuj stany");

        public static List<StatusyZK> PobierzListe()
        {
            // A new list is built on each call, but it holds the same shared instances.
            return new List<StatusyZK>
            {
                Nierezerwuj,
                Rezerwuj
            };
        }
    }
}
