/*
 * Holds one variant's item id, symbol and property list; both constructors start with an empty
 * list, which EltarelModel.Uporzadkuj counts to pick out the variant without properties.
 */
using System.Collections.Generic;

namespace TalneNia.eLinkerSupport
{
    public class EltarelWariantModelu
    {
        public int IdAsortymentu { get; set; }
        public string Symbol { get; set; }
        public List<EltarelWlasciwosc> Wlasciwosci { get; set; }

        public EltarelWariantModelu()
        {
            this.Wlasciwosci = new List<EltarelWlasciwosc>();
        }

        public EltarelWariantModelu(int idAsortymentu)
            : this()
        {
            this.IdAsortymentu = idAsortymentu;
        }
    }
}
