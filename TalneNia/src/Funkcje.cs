namespace TalneNia
{
    /// <summary>
    /// Funkcje pomocnicze do ciągów znaków
    /// </summary>
    public static class Funkcje
    {
        /// <summary>
        /// Czy ciąg jest null, pusty lub składa się z samych spacji
        /// </summary>
        public static bool CzyPusty(string tekst) => string.IsNullOrWhiteSpace(tekst);

        /// <summary>
        /// Część tekstu przed pierwszym separatorem (cały tekst, gdy separatora brak), bez spacji na brzegach
        /// </summary>
        public static string PobierzNazwePrzedSeparatorem(string tekst, string separator)
        {
            if (tekst == null) return "";
            int idx = tekst.IndexOf(separator);
            return (idx < 0 ? tekst : tekst.Substring(0, idx)).Trim();
        }

        /// <summary>
        /// Część tekstu po pierwszym separatorze (pusty ciąg, gdy separatora brak), bez spacji na brzegach
        /// </summary>
        public static string PobierzNazwePoSeparatorze(string tekst, string separator)
        {
            if (tekst == null) return "";
            int idx = tekst.IndexOf(separator);
            return idx < 0 ? "" : tekst.Substring(idx + separator.Length).Trim();
        }
    }
}
