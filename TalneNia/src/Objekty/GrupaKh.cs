/*
 * Holds a group ID and name; the parameterless constructor marks an unset group with ID -1 and an
 * empty name.
 */
namespace TalneNia.Objekty
{
    public class GrupaKh
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }

        public GrupaKh()
        {
            ID = -1;
            Nazwa = "";
        }

        public GrupaKh(int id, string nazwa)
        {
            this.ID = id;
            this.Nazwa = nazwa;
        }
    }
}
