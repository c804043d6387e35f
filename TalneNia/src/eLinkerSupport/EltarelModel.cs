/*
 * Holds a product model with its list of variants, and Uporzadkuj takes a variant that has no
 * properties and folds it back into the model itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalneNia.eLinkerSupport
{
    public class EltarelModel
    {
        public int IdModeluGT { get; set; }
        public string Symbol { get; set; }
        private string _Nazwa { get; set; }
        /// <summary>
        /// Reads are cut to the first 50 characters while the stored value stays whole; null stays
        /// null.
        /// </summary>
        public string Nazwa { get { if (_Nazwa != null && _Nazwa.Length > 50) return _Nazwa.Substring(0, 50); return _Nazwa; } set { _Nazwa = value; } }
        public string Opis { get; set; }
        public List<EltarelWariantModelu> Warianty { get; set; }

        public EltarelModel()
        {
            this.Warianty = new List<EltarelWariantModelu>();
        }

        //JEŻELI NIE MA WARIANTÓW - ZNALEŹĆ WARIANT "WZORCOWY" I USTALIĆ ODPOWIEDNIO ARTYKUŁ - USUWA WARIANTY ZERO!!!
        public string Uporzadkuj()
        {
            // Only the first variant with no properties is taken: with X-1 (none) and X-2
            // (colour), Symbol becomes X-1, only X-2 remains and X-1 is returned; with none,
            // nothing changes and null is returned.
            EltarelWariantModelu awm = this.Warianty.Where(w => w.Wlasciwosci.Count() == 0).FirstOrDefault();
            
            if (awm != null)
            {
                this.Symbol = awm.Symbol;

                this.Warianty.Remove(awm);

                return awm.Symbol;
            }

            return null;
        }
    }
}
