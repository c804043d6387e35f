/*
 * Maps error codes from the Sfera connection, written as hexadecimal strings, to Polish
 * descriptions for the user. HResult is an immutable code and text pair. BudujListe appends one
 * pair per known code to the class's lista collection, where the code can be looked up to replace
 * a raw error number with readable text.
 */
namespace TalneNia
{
    /// <summary>
    /// Kod błędu Sfery i jego opis po polsku
    /// </summary>
    public class HResult
    {
        /// <summary>
        /// Held as text in the form "0x" followed by uppercase hex digits, so a lookup has to
        /// format the code the same way.
        /// </summary>
        public string Kod { get; }
        public string Opis { get; }

        /// <summary>
        /// Both values are fixed at construction; there are no setters.
        /// </summary>
        public HResult(string kod, string opis)
        {
            Kod = kod;
            Opis = opis;
        }
    }

    public partial class HResultTlumacz
    {
        /// <summary>
        /// Lista kodów błędów Sfery, jakie zna SGTHelperCore.Uruchom
        /// </summary>
        private void BudujListe()
        {
            // Entries are appended, not replaced, so calling this twice would add every code a
            // second time.
            lista.Add(new HResult("0x8004132B", "Błędne hasło lub brak takiego użytkownika w bazie podmiotu"));
            lista.Add(new HResult("0x8004132A", "Struktura bazy danych jest nieprawidłowa."));
            lista.Add(new HResult("0x80041329", "Nieudana próba zalogowania do serwera."));
            lista.Add(new HResult("0x80041328", "Nie można nawiązać połączenia z bazą danych podmiotu."));
            lista.Add(new HResult("0x80041327", "Wersja bazy danych podmiotu jest starsza, niż wersja systemu InsERT GT. Należy przeprowadzić konwersję bazy danych."));
            lista.Add(new HResult("0x8004138F", "Brak dostępnych magazynów. Dalsza praca nie jest możliwa."));
            lista.Add(new HResult("0x800413BA", "Nie można nawiązać połączenia z serwerem, ponieważ podany użytkownik nie ma praw dostępu lub podano nieprawidłowe hasło."));
            lista.Add(new HResult("0x800413BB", "Nie można nawiązać połączenia z serwerem, ponieważ bieżący użytkownik Windows nie ma określonych praw dostępu."));
            lista.Add(new HResult("0x800413BC", "Nie można otworzyć danych podmiotu, ponieważ inny program zablokował bazę danych na wyłączność."));
            lista.Add(new HResult("0x800413BD", "Brak dostępu, nie ma takiego użytkownika."));
            lista.Add(new HResult("0x800413B9", "Wybrany użytkownik nie ma uprawnień do uruchamiania tego programu."));
            lista.Add(new HResult("0x800413F1", "Nie można otworzyć danych podmiotu, ponieważ użytkownik nie ma prawa dostępu do bazy danych."));
            lista.Add(new HResult("0x800413F2", "Nie można zalogować wybranego użytkownika, ponieważ nie ma on ustawionego hasła."));
            lista.Add(new HResult("0x800413F3", "Podane hasło jest nieprawidłowe."));
            lista.Add(new HResult("0x800413F5", "Brak uprawnień do produktu, w skład którego wchodzi obiekt."));
            lista.Add(new HResult("0x8004145C", "Użytkownik nie posiada dostępnych magazynów"));
            lista.Add(new HResult("0x8004145D", "Użytkownik nie posiada uprawnień do wybranego magazynu."));
        }
    }
}
