/*
 * Tests the customer helper against the database shared by the "Baza" collection. Each test opens
 * a session from the fixture and adds customers through Dodaj. It then checks lookup, update,
 * delivery addresses, credit days and the auto-symbol flag, reading results back through the
 * helper and through raw SQL run by the fixture. Klient builds a customer whose address is fixed
 * except for what a test changes. Dane and Telefony fold database columns into one joined string,
 * so a single assertion checks many fields.
 */
using System;
using System.Linq;
using LinkerObjects;
using TalneNia;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// KlienciHelper: finding, adding and updating customers of the sample company. Each test has its own
    /// SGTHelperCore (own Ustawienia) and its own symbols, NIPs and e-mails.
    /// </summary>
    [Collection("Baza")]
    public class KlienciTests : IDisposable
    {
        private readonly BazaFixture f;
        /// <summary>
        /// Session opened by f.Polacz; its Ustawienia are what the tests switch, and Dispose ends
        /// it.
        /// </summary>
        private readonly SGTHelperCore sgt;
        private readonly KlienciHelper k;

        public KlienciTests(BazaFixture f)
        {
            this.f = f;
            // xUnit creates a new class instance for every test, so this connects once per test
            // and Dispose ends that session afterwards.
            sgt = f.Polacz();
            k = sgt.Klienci;
        }

        public void Dispose() => sgt.Zakoncz();

        /// <summary>
        /// nip goes both to VatID and to the address VAT_ID, and firma is also the address name.
        /// Optional parts default to empty strings, not null, so "no company" means CompanyName ==
        /// "".
        /// </summary>
        private static LinkerCustomer Klient(string shopRef, int shopId, string nip = "", string firma = "", string imie = "", string nazwisko = "", string email = "")
        {
            return new LinkerCustomer
            {
                ShopRef = shopRef, ShopID = shopId, VatID = nip, CompanyName = firma, FirstName = imie, LastName = nazwisko, Email = email,
                Address = new LinkerAddress { Name = firma, Name1Line = "", StreetName = "Lipowa", StreetNumber = "5", LocalNumber = "", PostCode = "00-950",
                    City = "Warszawa", Country = "Polska", Phone = "", PhoneMobile = "", VAT_ID = nip }
            };
        }

        /// <summary>
        /// Lookup result to its id, or null when nothing was found, so the same helper serves
        /// Assert.Equal with an int id and Assert.Null.
        /// </summary>
        private static int? Id(InsERT.Kontrahent kh) => kh == null ? (int?)null : (int)kh.Identyfikator;

        /// <summary>Columns of the customer and its address of type typ (1 main, 2 delivery), joined with '|'.</summary>
        private string Dane(int id, string kolumny, int typ = 1) =>
            (string)f.Skalar("SELECT CONCAT_WS('|', " + kolumny + ") FROM kh__Kontrahent JOIN adr__Ewid ON adr_IdObiektu = kh_Id AND adr_TypAdresu = ? WHERE kh_Id = ?", typ, id);

        /// <summary>
        /// Phone numbers in insertion order, comma-joined; MySQL's GROUP_CONCAT over no rows gives
        /// NULL, so a customer without phones yields null.
        /// </summary>
        private string Telefony(int id) => (string)f.Skalar("SELECT GROUP_CONCAT(tel_Numer ORDER BY tel_Id) FROM tel__Ewid WHERE tel_IdObiektu = ?", id);

        [Fact]
        public void Znajdz_klienta_po_NIP_potem_emailu_potem_symbolach()
        {
            // With the prefix on, a symbol is the prefix plus the shop id, or plus the login when
            // the shop id is 0 (see d's symbol below).
            sgt.Ustawienia.Kontrahenci_DodawajPrzedrostek = true;
            sgt.Ustawienia.Kontrahenci_Przedrostek = "KT-";
            int a = k.Dodaj(Klient("kt1a", 91001, nip: "910-000-00-01", firma: "KT1 Firma", email: "kt1a@przyklad.pl"));
            int b = k.Dodaj(Klient("kt1b", 91002, imie: "Bogdan", nazwisko: "KT1", email: "kt1b@przyklad.pl"));
            int c = k.Dodaj(Klient("kt1c", 0, imie: "Cezary", nazwisko: "KT1"));
            int d = k.Dodaj(Klient("kt1-dlugi-login-klienta", 0, imie: "Dorota", nazwisko: "KT1"));

            // The probe carries a's NIP without dashes and b's e-mail. Getting a back shows NIP is
            // tried before e-mail, and that the dashes stored for a do not stop the match.
            Assert.Equal(a, Id(k.Znajdz(Klient("x", 91009, nip: "9100000001", email: "kt1b@przyklad.pl"))));
            Assert.Equal(b, Id(k.Znajdz(Klient("x", 91009, email: "kt1b@przyklad.pl"))));
            // With neither NIP nor e-mail, shop id 91002 alone finds b through its symbol.
            Assert.Equal(b, Id(k.Znajdz(Klient("x", 91002))));
            // Shop id 91003 belongs to nobody, so the lookup falls back to the login "kt1c", which
            // became c's symbol because c was added with shop id 0.
            Assert.Equal(c, Id(k.Znajdz(Klient("kt1c", 91003))));
            // Symbols are cut to 20 characters: "KT-" (3) plus the first 17 of the 23-character
            // login.
            Assert.Equal("KT-kt1-dlugi-login-k", Dane(d, "kh_Symbol"));
            // The full, uncut login still finds d, so the lookup applies the same prefix and cut.
            Assert.Equal(d, Id(k.Znajdz(Klient("kt1-dlugi-login-klienta", 0))));
            // When nothing matches, the result is null rather than an exception.
            Assert.Null(k.Znajdz(Klient("kt1-nikt", 91099, email: "kt1-nikt@przyklad.pl")));
        }

        [Fact]
        public void Znajdz_klienta_wg_klucza()
        {
            var firma = Klient("kt2f", 92001, nip: "9200000001", firma: "KT2 Firma", email: "kt2f@przyklad.pl");
            var osoba = Klient("kt2o", 92002, imie: "Anna", nazwisko: "KT2", email: "kt2o@przyklad.pl");
            int idF = k.Dodaj(firma), idO = k.Dodaj(osoba);

            Assert.Equal(idF, Id(k.Znajdz(firma, ERozpoznajKontrahentaWg.Symbol)));
            Assert.Equal(idF, Id(k.Znajdz(firma, ERozpoznajKontrahentaWg.Nazwa)));
            Assert.Equal(idO, Id(k.Znajdz(osoba, ERozpoznajKontrahentaWg.Nazwa)));
            Assert.Equal(idF, Id(k.Znajdz(firma, ERozpoznajKontrahentaWg.NIP)));
            Assert.Equal(idO, Id(k.Znajdz(osoba, ERozpoznajKontrahentaWg.EMail)));
            // The NIP key on a customer without a NIP throws a plain Exception whose message names
            // the key and the empty field.
            Assert.Contains("NIP: Puste pole NIP", Assert.Throws<Exception>(() => k.Znajdz(osoba, ERozpoznajKontrahentaWg.NIP)).Message);
        }

        [Fact]
        public void Znajdz_wartosc_wg_kazdego_klucza_pomija_zablokowanego_i_odrzuca_pusta()
        {
            int id = k.Dodaj(Klient("kt3", 93001, nip: "930-000-00-01", firma: "KT3 Firma", email: "kt3@przyklad.pl"));

            // With default settings the symbol is just the shop id.
            Assert.Equal(id, Id(k.Znajdz("93001", ERozpoznajKontrahentaWg.Symbol)));
            // The NIP was stored with dashes, yet the ten digits alone find it.
            Assert.Equal(id, Id(k.Znajdz("9300000001", ERozpoznajKontrahentaWg.NIP)));
            Assert.Equal(id, Id(k.Znajdz("KT3 Firma", ERozpoznajKontrahentaWg.Nazwa)));
            Assert.Equal(id, Id(k.Znajdz("kt3@przyklad.pl", ERozpoznajKontrahentaWg.EMail)));
            Assert.Null(k.Znajdz("kt3-brak", ERozpoznajKontrahentaWg.Symbol));
            // An empty value throws for every key; iterating the enum covers keys added later too.
            foreach (ERozpoznajKontrahentaWg klucz in Enum.GetValues(typeof(ERozpoznajKontrahentaWg)))
                Assert.StartsWith("Puste pole", Assert.Throws<SystemException>(() => k.Znajdz("", klucz)).Message);

            // Skalar also runs updates; a blocked customer must be hidden from lookups by symbol,
            // NIP and e-mail.
            f.Skalar("UPDATE kh__Kontrahent SET kh_Zablokowany = 1 WHERE kh_Id = ?", id);
            Assert.Null(k.Znajdz("93001", ERozpoznajKontrahentaWg.Symbol));
            Assert.Null(k.Znajdz("9300000001", ERozpoznajKontrahentaWg.NIP));
            Assert.Null(k.Znajdz("kt3@przyklad.pl", ERozpoznajKontrahentaWg.EMail));
        }

        [Fact]
        public void Znajdz_odrzuca_dwoch_o_tej_samej_nazwie_lub_emailu()
        {
            k.Dodaj(Klient("kt3n1", 93101, nip: "9300000101", firma: "KT3 Bliźniak"));
            k.Dodaj(Klient("kt3n2", 93102, nip: "9300000102", firma: "KT3 Bliźniak"));
            int e1 = k.Dodaj(Klient("kt3e1", 93103, imie: "Eryk", nazwisko: "KT3", email: "kt3-wspolny@przyklad.pl"));
            int e2 = k.Dodaj(Klient("kt3e2", 93104, imie: "Emil", nazwisko: "KT3", email: "kt3-wspolny@przyklad.pl"));

            // Lookups by name or e-mail must be unambiguous: two active matches throw with the
            // count in the message instead of picking one.
            Assert.Contains("(2) o takiej nazwie", Assert.Throws<SystemException>(() => k.Znajdz("KT3 Bliźniak", ERozpoznajKontrahentaWg.Nazwa)).Message);
            Assert.Contains("(2) z takim adresem email", Assert.Throws<SystemException>(() => k.Znajdz("kt3-wspolny@przyklad.pl", ERozpoznajKontrahentaWg.EMail)).Message);
            // Blocking one of the twins leaves a single active match, so blocked records are not
            // counted.
            f.Skalar("UPDATE kh__Kontrahent SET kh_Zablokowany = 1 WHERE kh_Id = ?", e1);
            Assert.Equal(e2, Id(k.Znajdz("kt3-wspolny@przyklad.pl", ERozpoznajKontrahentaWg.EMail)));
        }

        [Fact]
        public void Dodaj_osobe_z_adresem_telefonami_emailem_symbolem_i_grupa()
        {
            sgt.Ustawienia.Kontrahenci_DodawajPrzedrostek = true;
            sgt.Ustawienia.Kontrahenci_Przedrostek = "SKL-";
            sgt.Ustawienia.KontrahenciGrupaId = 1;
            var c = Klient("kt4", 94001, imie: "Ewa", nazwisko: "KT4-Zielińska", email: "kt4@przyklad.pl");
            c.Address.LocalNumber = "2";
            c.Address.PhoneMobile = "600400001";
            c.Address.Phone = "224400001";

            int id = k.Dodaj(c);

            // Symbol is "SKL-" plus shop id 94001. kh_Osoba is 1 because there is no company name,
            // and the group 1 comes from the settings. The street joins StreetName, StreetNumber
            // and LocalNumber with spaces into "Lipowa 5 2".
            Assert.Equal("SKL-94001|1|Ewa|KT4-Zielińska|kt4@przyklad.pl|1|Lipowa 5 2|00-950|Warszawa",
                Dane(id, "kh_Symbol, kh_Osoba, kh_Imie, kh_Nazwisko, kh_EMail, kh_IdGrupa, adr_Ulica, adr_Kod, adr_Miejscowosc"));
            // Both numbers are stored, the mobile one first.
            Assert.Equal("600400001,224400001", Telefony(id));
            Assert.Equal(id, Id(k.Znajdz(c)));
        }

        [Fact]
        public void Dodaj_firme_lub_osobe_wg_NIP_i_nazwisk_a_firme_bez_nazwy_odrzuca()
        {
            var firma = Klient("kt5f", 95001, nip: "950-000-00-01", firma: "KT5 Sp. z o.o.");
            // A country name maps to its country id; "Niemcy" becomes 2.
            firma.Address.Country = "Niemcy";
            int idF = k.Dodaj(firma);
            // kh_Osoba 0 marks a company, and the address keeps the NIP as given, dashes included.
            // With no group in the settings, kh_IdGrupa stays NULL, shown through IFNULL.
            Assert.Equal("0|KT5 Sp. z o.o.|950-000-00-01|2|brak grupy", Dane(idF, "kh_Osoba, adr_Nazwa, adr_NIP, adr_IdPanstwo, IFNULL(kh_IdGrupa, 'brak grupy')"));

            var imie = Klient("kt5i", 95002, imie: "Zenon");
            // The same number given as mobile and landline is stored once.
            imie.Address.PhoneMobile = imie.Address.Phone = "600500002";
            int idI = k.Dodaj(imie);
            Assert.Equal("1||Zenon", Dane(idI, "kh_Osoba, kh_Imie, kh_Nazwisko"));
            Assert.Equal("600500002", Telefony(idI));

            // A NIP without a company or person name is refused: Dodaj returns -1, writes no
            // record and logs an error.
            Assert.Equal(-1, k.Dodaj(Klient("kt5b", 95003, nip: "9500000003")));
            Assert.Null(f.Skalar("SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = ?", "95003"));
            Assert.Contains(f.Log, w => w.Rodzaj == ERodzajInfo.Error && w.Tresc.Contains("nie może mieć pustej nazwy"));
        }

        [Fact]
        public void Aktualizuj_klienta()
        {
            var c = Klient("kt6", 96001, imie: "Olga", nazwisko: "KT6", email: "kt6@przyklad.pl");
            c.Address.PhoneMobile = "600600001";
            int id = k.Dodaj(c);
            int inny = k.Dodaj(Klient("kt6i", 96002, imie: "Igor", nazwisko: "KT6"));
            c.Email = "kt6-nowy@przyklad.pl";
            c.Address.StreetName = "Morska";
            c.Address.City = "Gdańsk";
            c.Address.Phone = "586600001";
            // Set only after Dodaj, so the group can only come from Aktualizuj.
            sgt.Ustawienia.KontrahenciGrupaId = 1;

            Assert.True(k.Aktualizuj(c, id));

            Assert.Equal("kt6-nowy@przyklad.pl|1|Morska 5|Gdańsk", Dane(id, "kh_EMail, kh_IdGrupa, adr_Ulica, adr_Miejscowosc"));
            // The new landline follows the mobile number stored when the customer was created.
            Assert.Equal("600600001,586600001", Telefony(id));
            // Applying c's data to another customer's id returns false and leaves that record's
            // symbol unchanged.
            Assert.False(k.Aktualizuj(c, inny));
            Assert.Equal("96002", Dane(inny, "kh_Symbol"));
            Assert.Throws<Exception>(() => k.Aktualizuj(c, 999999));
        }

        [Fact]
        public void DodajAdresDoKlienta_ustawia_adres_dostawy()
        {
            var c = Klient("kt7", 97001, imie: "Piotr", nazwisko: "KT7");
            int id = k.Dodaj(c);
            c.Address.Name = "KT7 Odbiorca";
            c.Address.Name1Line = "ul.";
            c.Address.StreetName = "Portowa";
            c.Address.StreetNumber = "8";
            c.Address.City = "Gdynia";
            // A country given as a code; "DE" maps to id 2.
            c.Address.Country = "DE";

            Assert.True(k.DodajAdresDoKlienta(id, c));
            // The address is written as type 2, and kh_AdresDostawy turns 1. Name1Line goes in
            // front of the street, giving "ul. Portowa 8", and the post code is unchanged.
            Assert.Equal("1|KT7 Odbiorca|ul. Portowa 8|00-950|Gdynia|2", Dane(id, "kh_AdresDostawy, adr_Nazwa, adr_Ulica, adr_Kod, adr_Miejscowosc, adr_IdPanstwo", 2));

            var bezNazwy = Klient("kt7b", 97002, imie: "Paweł", nazwisko: "KT7");
            int idB = k.Dodaj(bezNazwy);
            bezNazwy.Address.Country = "PL";
            Assert.True(k.DodajAdresDoKlienta(idB, bezNazwy));
            // Without a company name the address name is first and last name, "Paweł KT7". The
            // code "PL" leaves adr_IdPanstwo NULL.
            Assert.Equal("Paweł KT7|brak", Dane(idB, "adr_Nazwa, IFNULL(adr_IdPanstwo, 'brak')", 2));
            Assert.Throws<Exception>(() => k.DodajAdresDoKlienta(999999, c));
        }

        [Fact]
        public void DniKredytuKupieckiego_z_terminu_formy_platnosci()
        {
            int id = k.Dodaj(Klient("kt8", 98001, imie: "Karol", nazwisko: "KT8"));
            // A new customer gets 10 days from the payment form assigned by default.
            Assert.Equal(10, k.DniKredytuKupieckiego(id));
            f.Skalar("UPDATE kh__Kontrahent SET kh_IdFormaP = 2 WHERE kh_Id = ?", id);
            // Form 2 has a 14-day term, so the result is 14.
            Assert.Equal(14, k.DniKredytuKupieckiego(id));
            f.Skalar("UPDATE kh__Kontrahent SET kh_IdFormaP = 99 WHERE kh_Id = ?", id);
            // An unknown form gives 0, while an unknown customer below throws.
            Assert.Equal(0, k.DniKredytuKupieckiego(id));
            Assert.Throws<SystemException>(() => k.DniKredytuKupieckiego(999999));
        }

        [Fact]
        public void CzyWlaczonyAutoSymbol_z_parametrow_kontrahentow()
        {
            Assert.False(k.CzyWlaczonyAutoSymbol());
            try
            {
                f.Skalar("UPDATE kh_Parametr SET khp_SymbolAuto = 1");
                Assert.True(k.CzyWlaczonyAutoSymbol());
            }
            finally
            {
                // The parameter row is shared by every test in the collection, so it is reset even
                // when the assertion fails.
                f.Skalar("UPDATE kh_Parametr SET khp_SymbolAuto = 0");
            }
        }
    }
}
