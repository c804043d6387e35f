using ADODB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace TalneNia
{
    /// <summary>
    /// Klasa tłumacz kod błędu na polski
    /// </summary>
    public partial class HResultTlumacz
    {
        public List<HResult> lista = new List<HResult>();
        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        public HResultTlumacz()
        {
            BudujListe();
        }
        /// <summary>
        /// Znajdywanie błędu na podstawie wartości
        /// </summary>
        public string ZnajdzBlad(string kod)
        {
            // Only this exact Polish prefix is removed; any other prefix or spacing leaves the
            // code unchanged, so the lookup then fails.
            kod = kod.Replace("Wyjątek od HRESULT: ", "");
            // Codes must match exactly and case-sensitively; with duplicates the first wins.
            HResult el = lista.Where(x => x.Kod == kod).FirstOrDefault();

            if (el != null)
            {
                return "Subiekt zwrócił błąd: " + el.Opis;
            }
            else
            {
                // Unknown codes come back without the prefix.
                return kod;
            }
        }
    }

}
