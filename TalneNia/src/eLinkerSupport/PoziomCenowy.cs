/*
 * An ID and name pair with public setters; the parameterless constructor leaves ID 0 and Nazwa
 * null.
 */
namespace TalneNia.eLinkerSupport
{
    public class PoziomCenowy
    {
        public int ID { get; set; }

        public string Nazwa { get; set; }

        public PoziomCenowy() { }

        public PoziomCenowy(int id, string nazwa)
        {
            this.ID = id;
            this.Nazwa = nazwa;
        }
    }
}
