/*
 * A name and value pair for one variant property; the parameterless constructor leaves both null.
 */
namespace TalneNia.eLinkerSupport
{
    public class EltarelWlasciwosc
    {
        public string NazwaWlasciwosci { get; set; }
        public string WartoscWlasciwosci { get; set; }

        public EltarelWlasciwosc() { }

        public EltarelWlasciwosc(string Nazwa, string Wartosc)
        {
            this.NazwaWlasciwosci = Nazwa;
            this.WartoscWlasciwosci = Wartosc;
        }
    }
}
