using InsERT;
using System.Windows.Forms;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Progress callback: idx is the current position and suma the total to process.
        /// </summary>
        public delegate void PostepPrac(int idx, int suma);

        /// <summary>
        /// Progress callback with an optional operation description and a second idx/suma pair for
        /// an outer loop; the defaults are null and 0.
        /// </summary>
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null, int idxMain = 0, int sumaMain = 0);
    }
}
