// Stand-in for the licence server's client (ApiNexoDodatki). The real one asks the vendor's
// licence server for the add-on's licence; this one can't reach any server and always refuses:
// every answer is a blocked licence with no key, expired before today. Nothing here can make a
// licence valid.
using System;

namespace ApiNexoDodatki
{
    /// <summary>
    /// Dane dodatku wysyłane do serwera licencji
    /// </summary>
    public class DaneProgramu
    {
        public string Symbol { get; set; }
        public string Wersja { get; set; }
        public string Nazwa { get; set; }
    }

    /// <summary>
    /// Odpowiedź serwera licencji
    /// </summary>
    public class Licencja
    {
        public string Klucz { get; private set; }
        public DateTime WaznaDo { get; private set; }
        public DateTime DataDzis { get; private set; }
        public bool Zablokowana { get; private set; }

        internal static Licencja Odmowa() =>
            new Licencja { Klucz = "", WaznaDo = DateTime.Today.AddDays(-1), DataDzis = DateTime.Today, Zablokowana = true };
    }

    public static class ApiZenrilor
    {
        /// <summary>
        /// Zawsze odmawia: zwraca licencję zablokowaną, bez klucza
        /// </summary>
        public static Licencja PobierzLicencje(string nip, string symbol) => Licencja.Odmowa();
    }
}
