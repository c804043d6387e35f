namespace TalneNia
{
    /// <summary>
    /// Rodzaj wiadomości w logu. Nazwy znaczące to samo mają tę samą wartość.
    /// </summary>
    public enum ERodzajInfo
    {
        Informacja = 0,
        Informacyjny = Informacja,
        Poprawny = 1,
        Dodanie = 2,
        Ostrzezenie = 3,
        Warning = Ostrzezenie,
        Blad = 4,
        Bledny = Blad,
        Error = Blad,
        BlokujacyBlad = 5
    }

    /// <summary>
    /// Wiadomość do logu, przekazywana jako userState w BackgroundWorker.ReportProgress
    /// </summary>
    public class WiadomoscLoga
    {
        public string Tresc { get; }
        public ERodzajInfo Rodzaj { get; }

        public WiadomoscLoga(string tresc, ERodzajInfo rodzaj)
        {
            Tresc = tresc;
            Rodzaj = rodzaj;
        }

        public override string ToString() => Tresc;
    }
}
