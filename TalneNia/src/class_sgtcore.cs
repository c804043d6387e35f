/*
 * Starts a Subiekt GT sphere session, hides its window and takes over the sphere's own ADODB
 * connection. Everything after that goes through the session: the Towary, Zamowienia and Klienci
 * helpers, and the methods that read dictionary tables (payment forms, categories, warehouses,
 * bank accounts, VAT rates, countries, flags, customer groups) into small value classes. Uruchom
 * must succeed before any query method runs, because it replaces SubConn and Sub. Zakoncz nulls
 * both, so later calls fail until Uruchom is called again. DodajFlage is the only writer: it
 * inserts a flag row and advances the fl__Flagi counter in ins_ident.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.ComponentModel;
using System.Linq;
using ADODB;

namespace TalneNia
{
    /// <summary>
    /// Generic id/text pair. PobierzGrupyFlag fills it through the parameterless constructor and an
    /// object initializer.
    /// </summary>
    public class DbRetUni
    {
        public int ID { get; set; }
        public string Value { get; set; }

        public DbRetUni()
        {
            //to nie ma znaczenia w sumie
        }

        /// <summary>
        /// The second argument is stored in Value, so the pair can carry any text column, not only
        /// a number.
        /// </summary>
        public DbRetUni(int ID, string Numer)
        {
            this.ID = ID;
            this.Value = Numer;
        }
    }
    /// <summary>
    /// Reprezentuje kraje (obecnie nie wykorzystywane)
    /// </summary>
    public class Panstwo
    {
        /// <summary>
        /// Id panstwa w bazie
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nazwa panstwa w bazie
        /// </summary>
        public string Nazwa { get; set; }
        /// <summary>
        /// Kod UE panstwa w bazie
        /// </summary>
        public string KodUE { get; set; }
        /// <summary>
        /// Czy to kraj eu?
        /// </summary>
        public bool CzlonekEU { get; set; }

        /// <summary>
        /// Starts the text fields as empty strings rather than null. ID stays 0 and CzlonekEU stays
        /// false until Panstwa() sets them.
        /// </summary>
        public Panstwo()
        {
            Nazwa = "";
            KodUE = "";
        }

    }
    /// <summary>
    /// Reprezentuje poziom cenowy
    /// </summary>
    public class PoziomCenowy
    {
        /// <summary>
        /// Numer poziomu cenowego - aktualnie 1-10
        /// - 1 : cena detal
        /// - 2 : cena rabatowa
        /// - 3 : cena hurt
        /// - 999:cena z zalacznika (wewnetrzny numer dla Linkera)
        /// </summary>
        public int Numer { get; set; }
        /// <summary>
        /// Nazwa kolumny z ceną dla poziomu cenowego 
        /// </summary>
        public string Nazwa { get; set; }

        /// <summary>
        /// Accepts 1 to 10 inclusive (numer &lt; 11 &amp;&amp; numer &gt; 0) and leaves Nazwa null,
        /// or exactly 999, which also sets a fixed name. Any other number throws. For example, new
        /// PoziomCenowy(10) passes and new PoziomCenowy(0) or (11) throws.
        /// </summary>
        public PoziomCenowy(int numer)
        {
            if (numer < 11 && numer > 0)
                Numer = numer;
            else if (numer == 999)
            {
                Numer = 999;
                Nazwa = "Cena kartotekowa";
            }
            else
                throw new Exception("Numer cennika w Subiekcie GT musi być pomiedzy 1, a 10");
        }

        /// <summary>
        /// Same range check as the one-argument constructor. Nazwa is then always taken from the
        /// argument, so for 999 the caller's name replaces the fixed name the other constructor
        /// would set.
        /// </summary>
        public PoziomCenowy(int numer, string nazwa)
        {
            if (numer < 11 && numer > 0)
                Numer = numer;
            else if (numer == 999)
                Numer = 999;
            else
                throw new Exception("Numer cennika w Subiekcie GT musi być pomiedzy 1, a 10");

            Nazwa = nazwa;
        }
    }
    /// <summary>
    /// Stawka VAT występująca w bazie
    /// </summary>
    public class StawkaVAT
    {
        /// <summary>
        /// ID stawki VAT
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nazwa stawki VAT. Np. Podstwowy VAT 
        /// </summary>
        public string Nazwa { get; set; }
        /// <summary>
        /// Liczbowa wartość procentowa opodatkowania w stawce
        /// </summary>
        public decimal Stawka { get; set; }
        /// <summary>
        /// Symbol stawki VAT. Np. dla stawki 23 - 23
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// ID is left at 0. The other fields describe the 23% rate regardless of what the database
        /// holds.
        /// </summary>
        public StawkaVAT()
        {
            this.Nazwa = "Podstawowy podatek VAT 23%";
            this.Stawka = 23;
            this.Symbol = "23";
        }

        /// <summary>
        /// Stores the values as given. StawkiVAT uses it for each database row.
        /// </summary>
        public StawkaVAT(int ID, string Nazwa, decimal Stawka, string Symbol)
        {
            this.ID = ID;
            this.Nazwa = Nazwa;
            this.Stawka = Stawka;
            this.Symbol = Symbol;
        }
    }
    /// <summary>
    /// Symbol waluty + nazwa. Waluta przechowywana na towarze dla cennika
    /// </summary>
    public class Waluta
    {
        /// <summary>
        /// Symbol waluty
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// Nazwa waluty
        /// </summary>
        public string Nazwa { get; set; }

        /// <summary>
        /// Both Symbol and Nazwa stay null until set.
        /// </summary>
        public Waluta()
        {
            
        }

        public Waluta(string Symbol, string Nazwa)
        {
            this.Symbol = Symbol;
            this.Nazwa = Nazwa;
        }
    }
    /// <summary>
    /// Helper zawierający instację do sfery Subiekta GT wraz z podhelperami
    /// </summary>
    public class SGTHelperCore
    {
        /// <summary>
        /// Progress callback signatures: idx is the current position and suma the total. The second
        /// adds an optional description defaulting to null.
        /// </summary>
        public delegate void PostepPrac(int idx, int suma);
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null);

        public BackgroundWorker Worker { get; set; }

        public PostepPrac OnPostepPrac;
        public PostepPracZOpisem OnPostepPracZOpisem;

        /// <summary>
        /// Created with the instance. Uruchom overwrites its MagazynId after a successful login.
        /// </summary>
        public Ustawienia Ustawienia = new Ustawienia();
        public HResultTlumacz HResultTlumacz = new HResultTlumacz();

        /// <summary>
        /// These stay null until UstawHelpery runs, which Uruchom does only after the session and
        /// connection are set.
        /// </summary>
        public TowaryHelper Towary;
        public ZamowieniaHelper Zamowienia;
        public KlienciHelper Klienci;

        /// <summary>
        /// Referencja do aktualnie działającej Sfery Subiekta GT
        /// </summary>
        public InsERT.Subiekt Sub { get; private set; }

        /// <summary>
        /// Launcher object configured in Uruchom. Sub is the session it returns.
        /// </summary>
        private InsERT.GT gt;

        /// <summary>
        /// Połącenie bezpośrednie (ADODB) do bazy SupiektOwej
        /// </summary>
        private Connection SubConn = new ConnectionClass();

        /// <summary>
        /// Metoda inicjalizuje połączenie ze Sferą Subiekta GT. Z jego poziomu tworzona jest instancja helpera TowarowyHelper
        /// </summary>
        public void Uruchom(bool Automatycznie = true, string DB_serwer = "localhost\\INSERTGT", string DB_nazwa = "podmiot",
            bool DB_Autentykacja = true, string DB_user = "sa", string DB_pass = "", string SubUser = "Szef", string SubPass = "")
        {
            // A separate try keeps failure to create the COM launcher apart from failure to log
            // in. Here the original exception is kept as the inner exception.
            try
            {
                gt = new InsERT.GT { Produkt = InsERT.ProduktEnum.gtaProduktSubiekt };
            }
            catch (Exception p)
            {
                throw new Exception("Ładowanie bibliotek Sfery Subiekta GT nie powiodło się. Sprawdź czy Subiekt jest zainstalowany na tym komputerze i uruchamia się poprawnie.", p);
            }
            try
            {
                // dopasuj and tryb go unchanged to gt.Uruchom on both the automatic and the manual
                // path.
                int dopasuj = 0;
                int tryb = 2;
                // In automatic mode no server, database or operator properties are set before
                // launching.
                if (Automatycznie)
                    Sub = (InsERT.Subiekt)gt.Uruchom(dopasuj, tryb);
                else
                {
                    // The manual path copies the server, database and authentication settings
                    // before launching. The parameter defaults apply when the caller passes
                    // nothing.
                    gt.Serwer = DB_serwer;
                    gt.Baza = DB_nazwa;
                    // With Windows authentication DB_user and DB_pass are ignored. Only mixed
                    // authentication sends them to the launcher.
                    if (DB_Autentykacja)
                        gt.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaWindows;
                    else
                    {
                        gt.Autentykacja = InsERT.AutentykacjaEnum.gtaAutentykacjaMieszana;
                        gt.Uzytkownik = DB_user;
                        gt.UzytkownikHaslo = DB_pass;
                    }
                    // Operator credentials are the sphere login and are set in both authentication
                    // modes.
                    gt.Operator = SubUser;
                    gt.OperatorHaslo = SubPass;

                    Sub = (InsERT.Subiekt)gt.Uruchom(dopasuj, tryb);
                }

                //Oby tego nie było na samym końcu bo trzeba będzie zrobić ręczny handling zwracanej wartości wyjątków
                //Przelamywanie niedoskonałości :D
                Sub.Okno.Widoczne = false;
                // From here on every query method and DodajFlage uses the sphere's own connection
                // instead of the unopened ConnectionClass created in the field initializer.
                SubConn = Sub.Baza.Polaczenie;

                // Copies the session's current warehouse id into the shared settings object.
                Ustawienia.MagazynId = Sub.MagazynId;
                // Helpers are built last so each receives a core whose Sub and SubConn are already
                // live.
                UstawHelpery();
            }
            catch (Exception Err)
            {
                // Sub is still null if gt.Uruchom itself threw. The resulting error, like any
                // error while closing a half-open session, is swallowed so that the translation
                // below still runs.
                try
                {
                    Sub.Zakoncz();
                }
                catch(Exception) { }

                // The message text is searched for HRESULT substrings. In this chain the first
                // match replaces the whole text with the matching Polish description, and an
                // unknown code leaves the original message.
                string ErrorNo = Err.Message;

                if (ErrorNo.Contains("8004132B"))
                    ErrorNo = "Błędne hasło lub brak takiego użytkownika w bazie podmiotu";
                else if (ErrorNo.Contains("8004132A"))
                    ErrorNo = "Struktura bazy danych jest nieprawidłowa.";
                else if (ErrorNo.Contains("80041329"))
                    ErrorNo = "Nieudana próba zalogowania do serwera.";
                else if (ErrorNo.Contains("80041328"))
                    ErrorNo = "Nie można nawiązać połączenia z bazą danych podmiotu.";
                else if (ErrorNo.Contains("80041327"))
                    ErrorNo = "Wersja bazy danych podmiotu jest starsza, niż wersja systemu InsERT GT. Należy przeprowadzić konwersję bazy danych.";
                else if (ErrorNo.Contains("8004138F"))
                    ErrorNo = "Brak dostępnych magazynów. Dalsza praca nie jest możliwa.";
                // This chain runs after the first one in every case. If the first already replaced
                // the message, the Polish text contains none of these codes and stays as it is.
                if (ErrorNo.Contains("800413BA"))
                    ErrorNo = "Nie można nawiązać połączenia z serwerem, ponieważ podany użytkownik nie ma praw dostępu lub podano nieprawidłowe hasło.";
                else if (ErrorNo.Contains("800413BB"))
                    ErrorNo = "Nie można nawiązać połączenia z serwerem, ponieważ bieżący użytkownik Windows nie ma określonych praw dostępu.";
                else if (ErrorNo.Contains("800413BC"))
                    ErrorNo = "Nie można otworzyć danych podmiotu, ponieważ inny program zablokował bazę danych na wyłączność.";
                else if (ErrorNo.Contains("800413BD"))
                    ErrorNo = "Brak dostępu, nie ma takiego użytkownika.";
                else if (ErrorNo.Contains("800413B9"))
                    ErrorNo = "Wybrany użytkownik nie ma uprawnień do uruchamiania tego programu.";
                else if (ErrorNo.Contains("800413F1"))
                    ErrorNo = "Nie można otworzyć danych podmiotu, ponieważ użytkownik nie ma prawa dostępu do bazy danych.";
                else if (ErrorNo.Contains("800413F2"))
                    ErrorNo = "Nie można zalogować wybranego użytkownika, ponieważ nie ma on ustawionego hasła.";
                else if (ErrorNo.Contains("800413F3"))
                    ErrorNo = "Podane hasło jest nieprawidłowe.";
                else if (ErrorNo.Contains("800413F5"))
                    ErrorNo = "Brak uprawnień do produktu, w skład którego wchodzi obiekt.";
                else if (ErrorNo.Contains("8004145C"))
                    ErrorNo = "Użytkownik nie posiada dostępnych magazynów";
                else if (ErrorNo.Contains("8004145D"))
                    ErrorNo = "Użytkownik nie posiada uprawnień do wybranego magazynu.";

                // Only the translated or raw message text reaches the caller. The original
                // exception is not attached as the inner exception.
                throw new Exception("Błąd ze Sfery:\n\n" +ErrorNo);
            }
        }

        /// <summary>
        /// Funkcja konstruuje helpery
        /// </summary>
        public void UstawHelpery()
        {
            // Each helper gets this core as its argument. Calling the method again replaces all
            // three with new instances.
            Towary = new TowaryHelper(this);
            Zamowienia = new ZamowieniaHelper(this);
            Klienci = new KlienciHelper(this);
        }

        /// <summary>
        /// Zamyka połączenie ze Sferą Subiekta GT - ABSOLUTNIE WYMAGANE
        /// </summary>
        public void Zakoncz()
        {
            // Errors from closing the session are ignored, including the null reference when
            // Zakoncz is called twice. The finally block still clears Sub and SubConn.
            try
            {
                Sub.Zakoncz();
            }
            catch (Exception) { }
            finally
            {
                Sub = null;
                SubConn = null;
            }
        }

        /// <summary>
        /// Sprawdza czy używany NIP podmiotu w systemie GT jest poprawny lub jest used for demo
        /// </summary>
        public bool CzyPoprawnyNIP(string nip)
        {
            try {
                // Both sides drop hyphens before the exact, case-sensitive comparison, so
                // "123-456-78-90" matches "1234567890". The literal "demo" passes whatever the
                // company's NIP is. A null argument or a missing session throws inside the try and
                // yields false.
                string NIP = Sub.DanePodmiotu.NIP.Replace("-", string.Empty);
                nip = nip.Replace("-", string.Empty);
                if (NIP.Equals(nip) || nip.Equals("demo"))
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Pobiera nazwę podmiotu
        /// </summary>
        /// <returns>nazwa lub pusty ciąg znaków</returns>
        public string PobierzNazwePodmiotu()
        {
            // Has no try block, so this throws when Sub is null (before Uruchom or after Zakoncz).
            return Sub.PodmiotNazwa;
        }


        /// <summary>
        /// Sprawdza czy podmiot z którym nawiązaliśmy połączenie ma licencję umożliwiającą używanie flag
        /// </summary>
        public bool CzyMozeUzywacFlag()
        {
            try
            {
                // The license indexer is used from 1 up to LiczbaLicencji inclusive. With zero
                // licenses the loop is skipped and the result is false, and any sphere error also
                // gives false.
                int iloscLicencji = Sub.DanePodmiotu.LiczbaLicencji;
                InsERT.LicenseInfo Licencja= null;
                for (int i = 1; i <= iloscLicencji; i++)
                {
                    Licencja = Sub.DanePodmiotu[i];
                    // Case-insensitive substring match on the product name. The first license that
                    // matches ends the loop with true.
                    if (Licencja.Produkt.ToLower().Contains("czerwony") || Licencja.Produkt.ToLower().Contains("zielony"))
                        return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Pobiera zestaw form płatności z systemu gt
        /// </summary>
        public List<FormaPlatnosci> FormyPlatnosci()
        {
            List<FormaPlatnosci> doReturn = new List<FormaPlatnosci>();
            // Every read method follows the same pattern: client-side cursor, a forward loop until
            // EOF, and direct casts of each Value. A NULL in an int, bool or decimal column
            // arrives as DBNull and makes the cast throw, while ToString() turns a NULL text
            // column into "".
            var rs = new Recordset();
            string sqlQuery = "SELECT fp_Id, fp_Nazwa, fp_Termin, fp_Typ FROM sl_FormaPlatnosci";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            while (!rs.EOF)
            {
                doReturn.Add(new FormaPlatnosci((int)rs.Fields["fp_Id"].Value, rs.Fields["fp_Nazwa"].Value.ToString(), (int)rs.Fields["fp_Termin"].Value, (int)rs.Fields["fp_Typ"].Value));
                rs.MoveNext();
            }
            rs.Close();

            //Na sztywno zdefiniowane w systemie SGT
            doReturn.Add(new FormaPlatnosci(0, "Przelew", 0, 98));
            doReturn.Add(new FormaPlatnosci(0, "Gotówka", 0, 99));
            doReturn.Add(new FormaPlatnosci(0, "Kredyt kupiecki", 0, 0));

            return doReturn;
        }

        /// <summary>
        /// Pobiera katygorie dokumentów
        /// </summary>
        public List<KategoriaDokumentu> KategorieDokumentow()
        {
            var doReturn = new List<KategoriaDokumentu>();
            var rs = new Recordset();
            string sqlQuery = "SELECT kat_Id, kat_Nazwa FROM sl_Kategoria";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            while (!rs.EOF)
            {
                doReturn.Add(new KategoriaDokumentu((int)rs.Fields["kat_Id"].Value, rs.Fields["kat_Nazwa"].Value.ToString()));
                rs.MoveNext();
            }
            rs.Close();
            // Sorts by name with the default string comparer, then inserts the "Brak" entry with
            // ID -1 at index 0. The placeholder therefore always comes first, and its ID matches
            // the parameterless KategoriaDokumentu.
            doReturn = doReturn.OrderBy(k => k.Nazwa).ToList();
            doReturn.Insert(0, new KategoriaDokumentu(-1, "Brak"));
            return doReturn;
        }

        /// <summary>
        /// Pobiera magazyny zdefiniowane w bazie SGT
        /// </summary>
        public List<Magazyn> Magazyny()
        {
            var doReturn = new List<Magazyn>();
            var rs = new Recordset();
            string sqlQuery = "SELECT mag_Id, mag_Symbol, mag_Nazwa FROM sl_Magazyn";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            while (!rs.EOF)
            {
                // Built through setters because the two-argument constructor has no Nazwa
                // parameter.
                Magazyn M = new Magazyn();
                M.Id = (int)rs.Fields["mag_Id"].Value;
                M.Symbol = rs.Fields["mag_Symbol"].Value.ToString();
                M.Nazwa = rs.Fields["mag_Nazwa"].Value.ToString();
                doReturn.Add(M);
                rs.MoveNext();
            }
            rs.Close();
            return doReturn;
        }

        /// <summary>
        /// Metoda zwraca listę magazynów do przypisania w atrybutach cross
        /// </summary>
        public List<LinkerObjects.LinkerWarehouse> LadujMagazynyLinkObj()
        {
            // Stays null unless Magazyny() and the whole loop succeed. Any failure becomes a new
            // exception that carries only the original message.
            List<LinkerObjects.LinkerWarehouse> eleWarsBuf = null;

            try
            {
                var sgtWars = Magazyny();
                eleWarsBuf = new List<LinkerObjects.LinkerWarehouse>();

                for (int i = 0; i < sgtWars.Count; i++)
                {
                    // Maps Symbol and Nazwa in database order, and passes false as the third
                    // argument for every warehouse.
                    LinkerObjects.LinkerWarehouse tmpLinkerWarehouse = new LinkerObjects.LinkerWarehouse(sgtWars[i].Symbol, sgtWars[i].Nazwa, false);
                    eleWarsBuf.Add(tmpLinkerWarehouse);
                }
            }
            catch (Exception err)
            {
                throw new Exception("Błąd podczas pobierania magazynów z bazy Subiekta: " + err.Message);
            }

            return eleWarsBuf;
        }

        /// <summary>
        /// Pobiera listę dostępnych rachunków bankowych w bazie
        /// </summary>
        public List<Rachunek> RachunkiPodmiotu()
        {
            var doReturn = new List<Rachunek>();
            var rs = new Recordset();
            // The filter on rb_TypObiektu = 0 restricts the results to one object type.
            string sqlQuery = "SELECT rb_Id, rb_Nazwa, rb_IdWaluty, rb_Podstawowy FROM rb__RachBankowy WHERE rb_TypObiektu = 0";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            while (!rs.EOF)
            {
                // rb_Podstawowy is cast straight to Boolean. Waluta receives the text form of
                // rb_IdWaluty as read from the row.
                doReturn.Add(new Rachunek((int)rs.Fields["rb_Id"].Value, rs.Fields["rb_Nazwa"].Value.ToString(), (Boolean)rs.Fields["rb_Podstawowy"].Value) { Waluta = rs.Fields["rb_IdWaluty"].Value.ToString() });
                rs.MoveNext();
            }
            rs.Close();

            return doReturn;
        }

        /// <summary>
        /// Pobiera wszystkie stawki VAT zdefinioane w systemie
        /// </summary>
        public List<StawkaVAT> StawkiVAT()
        {
            var doReturn = new List<StawkaVAT>();
            var rs = new Recordset();
            string sqlQuery = "SELECT vat_Id, vat_Nazwa, vat_Stawka, vat_Symbol FROM sl_StawkaVAT";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            while (!rs.EOF)
            {
                // vat_Stawka must come back from the provider as decimal for this cast to succeed.
                doReturn.Add(new StawkaVAT((int)rs.Fields["vat_Id"].Value, rs.Fields["vat_Nazwa"].Value.ToString(), (decimal)rs.Fields["vat_Stawka"].Value, rs.Fields["vat_Symbol"].Value.ToString()));
                rs.MoveNext();
            }
            rs.Close();

            return doReturn;
        }

        /// <summary>
        /// Wczytuje listę krajów
        /// </summary>
        public List<Panstwo> Panstwa()
        {
            var doReturn = new List<Panstwo>();
            var rs = new Recordset();
            string sqlQuery = "SELECT pa_Id, pa_Nazwa, pa_KodPanstwaUE, pa_CzlonekUE FROM sl_Panstwo";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);

            while (!rs.EOF)
            {
                Panstwo Pa = new Panstwo();

                Pa.ID = (int)rs.Fields["pa_Id"].Value;
                Pa.Nazwa = rs.Fields["pa_Nazwa"].Value.ToString();
                Pa.KodUE = rs.Fields["pa_KodPanstwaUE"].Value.ToString();
                // pa_CzlonekUE is cast straight to bool. KodUE goes through ToString, so a NULL
                // code becomes "".
                Pa.CzlonekEU = (bool)rs.Fields["pa_CzlonekUE"].Value;

                doReturn.Add(Pa);
                rs.MoveNext();
            }
            rs.Close();

            return doReturn;
        }

        /// <summary>
        /// Reads every row of fl_Grupy into DbRetUni pairs, with flp_Id as ID and flp_Nazwa as
        /// Value. There is no placeholder entry and no sorting.
        /// </summary>
        public List<DbRetUni> PobierzGrupyFlag()
        {
            var doReturn = new List<DbRetUni>();
            var rs = new Recordset();
            string sqlQuery = "SELECT flp_Id, flp_Nazwa FROM fl_Grupy";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            while (!rs.EOF)
            {
                doReturn.Add(new DbRetUni(){ID = (int)rs.Fields["flp_Id"].Value, Value= rs.Fields["flp_Nazwa"].Value.ToString() });
                rs.MoveNext();
            }
            rs.Close();
            return doReturn;
        }

        /// <summary>
        /// Metoda zwraca flagi w bazie - jeżeli numer grupy jest null to zwraca wszystkie dostępne flagi
        /// </summary>
        public List<Flaga> PobierzFlagi(int? idGrupy = null)
        {
            var doReturn = new List<Flaga>();
            var rs = new Recordset();
            // Without a group id all flags are read. With one, the number is appended to the WHERE
            // clause, so 2 gives "WHERE flg_IdGrupy=2". flg_Domyslna is selected but not copied
            // into Flaga.
            string sqlQuery = "SELECT flg_Id, flg_Numer, flg_Text, flg_IdGrupy, flg_Domyslna FROM fl__Flagi";
            if (idGrupy != null)
                sqlQuery += " WHERE flg_IdGrupy=" + idGrupy;

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            while (!rs.EOF)
            {
                // flg_Numer becomes Kolor. DodajFlage's colour check relies on this mapping.
                doReturn.Add(new Flaga(){ Id = (int)rs.Fields["flg_Id"].Value, Kolor= (int)rs.Fields["flg_Numer"].Value, Nazwa= rs.Fields["flg_Text"].Value.ToString(), Grupa=(int)rs.Fields["flg_IdGrupy"].Value});
                rs.MoveNext();
            }
            rs.Close();

            return doReturn;
        }

        /// <summary>
        /// Dodaje flagę do grupy obiektów
        /// </summary>
        /// <param name="nazwa">Nazwa flagi</param>
        /// <param name="idGrupy">Identyfikator grupy obiektów wg. której grupować będziemy daną flagę. Wydarzenia CRM=2, inne = 1</param>
        /// <param name="numerKoloru">Kolor nowowdodawanej flagi. Można go sprawdzić w funkcji PobierzFlagi() gdzie kolor jest przechowywany w polu "Kolor"</param>
        /// <returns>Identyfikator nowo dodanej flagi lub -1 jeżeli wystąpił błąd</returns>
        public int DodajFlage(string nazwa, int idGrupy, int numerKoloru = 1)
        {
            // Truncates to 50 characters, the same size given to the flg_Text parameter below.
            if (nazwa.Length > 50)
                nazwa = nazwa.Substring(0, 50);

            // Both checks look only within the given group. The name test is case-insensitive
            // through ToLower. These two conditions throw before anything is written, whereas
            // later failures return -1.
            var flgs = PobierzFlagi(idGrupy);

            if (flgs.Any(x => x.Nazwa.ToLower() == nazwa.ToLower()))
                throw new Exception("Istnieje już flaga o tej nazwie dla tej grupy obiektów");

            if (flgs.Any(x => x.Kolor == numerKoloru))
                throw new Exception("Istnieje już flaga z takim kolorem w tej grupie obiektów");

            Recordset ADOREs = new Recordset();
            try
            {
                //odczytujemy aktualny numer identyfikatora w tablicy flag
                string sqlQuery = "SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'fl__Flagi'";
                ADOREs.CursorLocation = CursorLocationEnum.adUseClient;
                ADOREs.Open(sqlQuery, SubConn);

                // Stays 0 if ins_ident has no fl__Flagi row. The break keeps only the first row.
                int currId = 0;
                while (!ADOREs.EOF)
                {
                    currId = (int)ADOREs.Fields["ido_wartosc"].Value;
                    break; //tylko pierwszy rekord
                }

                //dodajemy flagę do tablicy flagi i wstawiamy poprawny id bazowy tabeli
                var SqlCmd = new Command();
                SqlCmd.ActiveConnection = SubConn;
                SqlCmd.CommandText = "INSERT INTO fl__Flagi (flg_Id,flg_Numer,flg_Text,flg_IdGrupy) VALUES(?,?,?,?);";
                SqlCmd.CommandType = CommandTypeEnum.adCmdText;
                
                // The new flag takes the counter's current value as its flg_Id. Integer parameters
                // are declared with size 10000 and values are bound by position to the four
                // question marks.
                var param1 = SqlCmd.CreateParameter("flg_Id", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, currId);
                SqlCmd.Parameters.Append(param1);
                var param2 = SqlCmd.CreateParameter("flg_Numer", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, numerKoloru);
                SqlCmd.Parameters.Append(param2);
                var param3 = SqlCmd.CreateParameter("flg_Text", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 50, nazwa);
                SqlCmd.Parameters.Append(param3);
                var param4 = SqlCmd.CreateParameter("flg_IdGrupy", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, idGrupy);
                SqlCmd.Parameters.Append(param4);

                object o1 = Type.Missing, o2 = Type.Missing;
                // adExecuteNoRecords skips building a result set. o1 and o2 are only placeholders
                // required by the Execute signature.
                SqlCmd.Execute(out o1, ref o2, (int)ExecuteOptionEnum.adExecuteNoRecords);

                //Ustawiamy wartość w ident
                var SqlCmd2 = new Command();
                SqlCmd2.ActiveConnection = SubConn;
                SqlCmd2.CommandText = "UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = 'fl__Flagi';";
                SqlCmd2.CommandType = CommandTypeEnum.adCmdText;
                // The counter is set to currId + 1 after the insert. For example, a counter of 57
                // gives the new flag id 57 and leaves the counter at 58 for the next call.
                var param12 = SqlCmd2.CreateParameter("ido_wartosc", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, currId + 1);
                o1 = Type.Missing;
                o2 = Type.Missing;
                SqlCmd2.Parameters.Append(param12);
                SqlCmd2.Execute(out o1, ref o2, (int)ExecuteOptionEnum.adExecuteNoRecords);
                
                // The recordset stays open through both commands and is closed only here, just
                // before currId is returned.
                ADOREs.Close();
                return currId;
            }
            catch (Exception)
            {
                // Closes the recordset only if it is still open, then reports any read or write
                // failure as -1 instead of throwing.
                if (ADOREs != null && ADOREs.State == (int)ObjectStateEnum.adStateOpen)
                    ADOREs.Close();
                return -1;
            }
        }

        /// <summary>
        /// Pobiera definicję grup kontrahentów
        /// </summary>
        public List<TalneNia.Objekty.GrupaKh> GrupyKontrahentow()
        {
            var doReturn = new List<TalneNia.Objekty.GrupaKh>();
            var rs = new Recordset();
            string sqlQuery = "SELECT grk_Id, grk_Nazwa FROM sl_GrupaKh";

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(sqlQuery, SubConn);
            // The "brak" placeholder with ID -1 is added before the rows, so it is always first.
            // Unlike KategorieDokumentow, the rows keep the order the server returns.
            doReturn.Add(new TalneNia.Objekty.GrupaKh(-1, "brak"));
            while (!rs.EOF)
            {
                doReturn.Add(new TalneNia.Objekty.GrupaKh((int)rs.Fields["grk_Id"].Value, rs.Fields["grk_Nazwa"].Value.ToString()));
                rs.MoveNext();
            }
            rs.Close();
            return doReturn;
        }
    }
}
