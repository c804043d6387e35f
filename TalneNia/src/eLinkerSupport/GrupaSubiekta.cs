/*
 * Pairs an ID with a name that only the constructors set; the parameterless one leaves ID 0 and
 * Nazwa null.
 */
namespace TalneNia.eLinkerSupport
{
    public class GrupaSubiekta
    {
        public int ID { get; private set; }
        public string Nazwa { get; private set; }

        public GrupaSubiekta() { }

        public GrupaSubiekta(int id, string nazwa)
        {
            this.ID = id;
            this.Nazwa = nazwa;
        }
    }
}
