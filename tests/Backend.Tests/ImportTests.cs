/*
 * Runs ImportZamowien against the shared test database from BazaFixture and checks the results by
 * querying the rows the import saved. Each test object stores every public static field of
 * UstawieniaMS and the delivery-to-payment mapping list in its constructor, applies one fixed
 * default configuration, and puts both back in Dispose, so a test's setting changes end with that
 * test. Wiersze reads the sample export and prefixes each order id, Importuj runs the import on a
 * second SGTHelperCore, and Dok, Poz, Adres and Ile find the saved document through dok_Podtytul,
 * which holds that prefixed id. Tests change UstawieniaMS first and then import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using MsAllegroReaderXml;
using Subiekt_IMP_MSA;
using TalneNia;
using TalneNia.EnumsDlaComboBox;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// ImportZamowien: orders of the sample export imported into the sample company as the Wizard does it, checked in
    /// the rows the documents were saved to. Each import gets order ids of its own (prefix), so imports don't meet.
    /// </summary>
    [Collection("Baza")]
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// Static so it keeps counting across the separate test class instances; Wiersze bumps it
        /// once per call, and Gdy_nie_znaleziono_towaru reads it to build a product symbol.
        /// </summary>
        private static int licznik;
        private readonly BazaFixture f;
        private readonly SGTHelperCore sgt;
        /// <summary>
        /// The field order from GetFields is used both to take the snapshot and to restore it, so
        /// ustawienia[i] always belongs to pola[i].
        /// </summary>
        private readonly FieldInfo[] pola = typeof(UstawieniaMS).GetFields(BindingFlags.Public | BindingFlags.Static);
        private readonly object[] ustawienia;
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the list that was
        /// current before UstawDomyslne swaps in an empty one; Dispose puts it back.
        /// </summary>
        private readonly List<PowiazanieMsSGT> powiazania = PowiazaniaPlatnosciIDostaw.ListaPowiazan;

        public ImportTests(BazaFixture f)
        {
            this.f = f;
            // before UstawieniaMS is first touched (its static lists read through it); Mono may run that
            // initializer as soon as a method naming UstawieniaMS is compiled, hence the separate method
            UstawieniaGlobalne.SgtHelper = f.Sgt;
            // Must come before UstawDomyslne, otherwise the snapshot would hold the test defaults
            // rather than the values to restore.
            ustawienia = pola.Select(p => p.GetValue(null)).ToArray();
            // A separate helper from the fixture's, with its Worker reporting into the fixture's
            // Log; only this one is ended in Dispose, while f.Sgt stays open for lookups such as
            // Magazyny.
            sgt = f.Polacz();
            UstawDomyslne();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UstawDomyslne()
        {
            // The baseline every test starts from; a test that needs another value sets it after
            // construction.
            UstawieniaMS.TypDokumentu = TypyDokumentow.AutoFsPai;
            // Magazyn_kategoria_i_grupa_klientow expects this first warehouse to be saved as
            // dok_MagId 1.
            UstawieniaMS.Magazyn = f.Sgt.Magazyny().First();
            UstawieniaMS.Kategoria = null;
            UstawieniaMS.GrupaKh = null;
            UstawieniaMS.RezerwujStanyZK = false;
            UstawieniaMS.SkutekMagazynowy = ESkutekMagazynowy.Wywolaj;
            UstawieniaMS.DataWystawieniaWlasna = false;
            UstawieniaMS.RozpoznawanieTowarow = ERozpoznawanieTowarow.Sygnatura_SymbolTw;
            UstawieniaMS.GdyNieznalezionoTowaru = EGdyNieznalezionoTowaru.DodajJakoJednorazowa;
            UstawieniaMS.PobierajUslugeTransportu = true;
            UstawieniaMS.SymbolUslugiTransportuSGT = "";
            UstawieniaMS.RodzajPlatnosci = EMSA_RodzajPlatnosci.Przelew;
            UstawieniaMS.KopiujNickDoUwag = UstawieniaMS.KopiujFormePlatnDoUwag = UstawieniaMS.KopiujTelefonDoUwag = false;
            UstawieniaMS.DodajInfoFvPaDoUwag = UstawieniaMS.KopiujWiadomoscDoUwag = UstawieniaMS.KopiujTransportDoUwag = false;
            // A new empty list means no mapping applies unless a test adds one, and adding to it
            // leaves the list saved in powiazania untouched.
            PowiazaniaPlatnosciIDostaw.ListaPowiazan = new List<PowiazanieMsSGT>();
        }

        public void Dispose()
        {
            for (int i = 0; i < pola.Length; i++)
                pola[i].SetValue(null, ustawienia[i]);
            PowiazaniaPlatnosciIDostaw.ListaPowiazan = powiazania;
            sgt.Zakoncz();
        }

        /// <summary>
        /// Rows of the chosen orders of the sample export (all when none chosen), ids made unique.
        /// </summary>
        private static List<DgvRow> Wiersze(params int[] ktore)
        {
            // Pre-increment, so the first call gives "T1-" and an order id X becomes "T1-X".
            string przedrostek = "T" + ++licznik + "-";
            var zam = Czytnik.Wczytaj(CzytnikTests.Przyklad());
            // With no indexes all orders are taken in export order; otherwise the chosen ones in
            // the order given, so Wiersze(0, 2) yields orders 0 and 2. Only Order is set, and the
            // import fills in the rest of each row.
            return (ktore.Length == 0 ? zam : ktore.Select(i => zam[i])).Select(o => { o.Id = przedrostek + o.Id; return new DgvRow { Order = o }; }).ToList();
        }

        private List<DgvRow> Importuj(List<DgvRow> wiersze)
        {
            // The import writes Status, NrDokSGT and BladTresc into these same row objects, which
            // is why the list is returned for the tests to read.
            new ImportZamowien(sgt, sgt.Worker).Importuj(wiersze);
            return wiersze;
        }

        private DgvRow Importuj(int ktore, Action<Order> zmien = null)
        {
            var w = Wiersze(ktore);
            // Applied after the id prefix and before the import, so the changed order is what gets
            // imported.
            zmien?.Invoke(w[0].Order);
            return Importuj(w)[0];
        }

        /// <summary>
        /// ExecuteScalar gives null when no document has this id, and DBNull when the column is
        /// empty.
        /// </summary>
        private object Dok(string kolumna, DgvRow w) => f.Skalar("SELECT " + kolumna + " FROM dok__Dokument WHERE dok_Podtytul = ?", w.Order.Id);

        /// <summary>
        /// ob_Lp counts positions from 1; when no position has that number the result is null,
        /// which Usluga_transportu uses to show there is no carrier line.
        /// </summary>
        private object Poz(string kolumna, DgvRow w, int lp) =>
            f.Skalar("SELECT " + kolumna + " FROM dok_Pozycja JOIN dok__Dokument ON ob_DokId = dok_Id WHERE dok_Podtytul = ? AND ob_Lp = ?", w.Order.Id, lp);

        /// <summary>
        /// COUNT(*) comes back from MySQL as a 64-bit value, hence the cast to long; failed imports
        /// give 0.
        /// </summary>
        private long Ile(DgvRow w) => (long)f.Skalar("SELECT COUNT(*) FROM dok__Dokument WHERE dok_Podtytul = ?", w.Order.Id);

        /// <summary>
        /// Follows dok_AdresDostawyId to the delivery address saved in adr_Historia.
        /// </summary>
        private object Adres(string kolumna, DgvRow w) =>
            f.Skalar("SELECT " + kolumna + " FROM adr_Historia JOIN dok__Dokument ON dok_AdresDostawyId = adrh_Id WHERE dok_Podtytul = ?", w.Order.Id);

        [Fact]
        public void Importuje_przykladowy_eksport()
        {
            var w = Importuj(Wiersze());

            Assert.All(w, r => Assert.Equal("Zaimportowano", r.Status));
            Assert.All(w, r => Assert.Equal(1L, Ile(r)));
            Assert.All(w, r => Assert.Equal(Dok("dok_NrPelny", r), r.NrDokSGT));
            // With the default document type, order 1 becomes an FS and the others get the same
            // type as order 0, whose number starts with PAi.
            Assert.Equal(new object[] { 21, 2, 21, 21 }, w.Select(r => Dok("dok_Typ", r)));
            Assert.StartsWith("PAi ", w[0].NrDokSGT);
            Assert.StartsWith("FS ", w[1].NrDokSGT);
            Assert.Equal(new object[] { 59.00m, 169.99m, 89.00m, 126.99m }, w.Select(r => Dok("dok_WartBrutto", r)));
            // With Przelew as the payment kind, each document's whole gross value lands in the
            // transfer column.
            Assert.Equal(new object[] { 59.00m, 169.99m, 89.00m, 126.99m }, w.Select(r => Dok("dok_PlatPrzelew", r)));

            // Jan Kowalski is the sample company's customer (found by e-mail); ABC Handel is added with its tax number
            Assert.Equal(2, Dok("dok_PlatnikId", w[0]));
            Assert.Equal("6760001234", f.Skalar("SELECT adr_NIP FROM adr__Ewid WHERE adr_TypAdresu = 1 AND adr_IdObiektu = ?", Dok("dok_PlatnikId", w[1])));
            Assert.Equal("abc_handel", f.Skalar("SELECT kh_Symbol FROM kh__Kontrahent WHERE kh_Id = ?", Dok("dok_PlatnikId", w[1])));
            Assert.Equal(2, f.Skalar("SELECT adr_IdPanstwo FROM adr__Ewid WHERE adr_TypAdresu = 1 AND adr_IdObiektu = ?", Dok("dok_PlatnikId", w[2])));

            // positions at the order's prices, then the carrier
            Assert.Equal(2, Poz("ob_TowId", w[1], 1));
            Assert.Equal(1, Poz("ob_TowId", w[1], 2));
            Assert.Equal(3m, Poz("ob_Ilosc", w[1], 1));
            Assert.Equal(45.00m, Poz("ob_CenaBrutto", w[1], 1));
            Assert.Equal(22.00m, Poz("ob_CenaBrutto", w[1], 2));
            Assert.Equal(12.99m, Poz("ob_WartBrutto", w[1], 3));
            Assert.Equal("Allegro Paczkomaty InPost", f.Skalar("SELECT tw_Nazwa FROM tw__Towar WHERE tw_Id = ?", Poz("ob_TowId", w[1], 3)));

            // the line whose product the company lacks becomes a one-off service
            Assert.Equal(DBNull.Value, Poz("ob_TowId", w[3], 1));
            // The one-off line's name is the order line's symbol in parentheses followed by its
            // title.
            Assert.Equal("(CZAJNIK-01) Czajnik elektryczny 1,7 l", Poz("ob_UslJednNazwa", w[3], 1));
            Assert.Equal(89.99m, Poz("ob_WartBrutto", w[3], 1));

            Assert.Equal("ul. Lea 114", Adres("adrh_Ulica", w[1]));
            Assert.Equal("Berlin", Adres("adrh_Miejscowosc", w[2]));
            Assert.Equal(2, Adres("adrh_IdPanstwo", w[2]));
        }

        [Fact]
        public void Ponowny_import_oznacza_istniejace_i_nic_nie_dodaje()
        {
            var w = Importuj(Wiersze(0, 1));
            long dokumenty = (long)f.Skalar("SELECT COUNT(*) FROM dok__Dokument");

            // Rows that already have a status are passed again, and their status stays
            // Zaimportowano.
            Importuj(w);
            Assert.All(w, r => Assert.Equal("Zaimportowano", r.Status));

            // New rows with the same orders carry no state, so the earlier documents are
            // recognised by order id rather than by anything stored on the rows; the rows report
            // Istnieje with the earlier numbers, and the document count does not change.
            var znowu = w.Select(r => new DgvRow { Order = r.Order }).ToList();
            Importuj(znowu);
            Assert.All(znowu, r => Assert.Equal("Istnieje", r.Status));
            Assert.Equal(w.Select(r => r.NrDokSGT), znowu.Select(r => r.NrDokSGT));
            Assert.Equal(dokumenty, f.Skalar("SELECT COUNT(*) FROM dok__Dokument"));
        }

        [Fact]
        public void Dwa_zamowienia_jako_ZK()
        {
            UstawieniaMS.TypDokumentu = TypyDokumentow.ZK;
            var w = Importuj(Wiersze(0, 2));

            Assert.All(w, r => Assert.Equal("Zaimportowano", r.Status));
            Assert.All(w, r => Assert.Equal(16, Dok("dok_Typ", r)));
            Assert.All(w, r => Assert.StartsWith("ZK ", r.NrDokSGT));
            // Two orders in one run must get different ZK numbers.
            Assert.NotEqual(w[0].NrDokSGT, w[1].NrDokSGT);
        }

        [Fact]
        public void Rodzaj_dokumentu()
        {
            // Each tuple is: setting, index of the order in the sample, expected dok_Typ,
            // dok_Podtyp and number prefix; every pass imports afresh under a new prefix.
            foreach (var (typ, zamowienie, dokTyp, podtyp, symbol) in new[] {
                (TypyDokumentow.AutoFsPa, 0, 21, 0, "PA "), (TypyDokumentow.AutoFsPa, 1, 2, 0, "FS "), (TypyDokumentow.FS, 0, 2, 0, "FS "),
                (TypyDokumentow.PA, 1, 21, 0, "PA "), (TypyDokumentow.WZ, 0, 11, 0, "WZ "), (TypyDokumentow.WZv, 0, 11, 1, "WZv ") })
            {
                UstawieniaMS.TypDokumentu = typ;
                var w = Importuj(zamowienie);
                Assert.Equal(dokTyp, Dok("dok_Typ", w));
                Assert.Equal(podtyp, Dok("dok_Podtyp", w));
                Assert.StartsWith(symbol, w.NrDokSGT);
            }
        }

        [Fact]
        public void Magazyn_kategoria_i_grupa_klientow()
        {
            // Category 2 and group 1 come from the sample company and replace the null defaults.
            UstawieniaMS.Kategoria = f.Sgt.KategorieDokumentow().First(k => k.ID == 2);
            UstawieniaMS.GrupaKh = f.Sgt.GrupyKontrahentow().First(g => g.ID == 1);
            var w = Importuj(2);
            Assert.Equal(1, Dok("dok_MagId", w));
            Assert.Equal(2, Dok("dok_KatId", w));
            Assert.Equal(1, f.Skalar("SELECT kh_IdGrupa FROM kh__Kontrahent WHERE kh_Id = ?", Dok("dok_PlatnikId", w)));

            // A warehouse the company lacks makes the import fail with an error naming ID 99 and
            // saves no document.
            UstawieniaMS.Magazyn = new Magazyn("BRAK", 99);
            w = Importuj(0);
            Assert.Equal("Błąd", w.Status);
            Assert.Contains("magazynu o ID 99", w.BladTresc);
            Assert.Equal(0L, Ile(w));
        }

        [Fact]
        public void Data_zamowienia_albo_wlasna()
        {
            // By default the issue date and time are taken from the order in the sample export.
            Assert.Equal(new DateTime(2026, 1, 12, 9, 15, 0), Dok("dok_DataWyst", Importuj(0)));

            // The own date is used for both the issue date and the sale date.
            UstawieniaMS.DataWystawieniaWlasna = true;
            UstawieniaMS.DataWystawienia = new DateTime(2026, 2, 3);
            var w = Importuj(0);
            Assert.Equal(new DateTime(2026, 2, 3), Dok("dok_DataWyst", w));
            Assert.Equal(new DateTime(2026, 2, 3), Dok("dok_DataSprzedazy", w));
        }

        [Fact]
        public void Rozpoznawanie_towarow()
        {
            // With Blad, a product that cannot be recognised fails the import instead of falling
            // back. Each case writes the value into both Signature and OfferTitle, so whichever
            // field a mode reads, product 1 has to be found.
            UstawieniaMS.GdyNieznalezionoTowaru = EGdyNieznalezionoTowaru.Blad;
            foreach (var (wg, wartosc) in new[] { (ERozpoznawanieTowarow.Sygnatura_KodKreskowyTw, "5901234123457"),
                (ERozpoznawanieTowarow.TytulAukcji_OpisTw, "Kubek 300 ml"), (ERozpoznawanieTowarow.TytulAukcji_PwTw, "ceramika") })
            {
                UstawieniaMS.RozpoznawanieTowarow = wg;
                var w = Importuj(0, o => o.LineItems[0].Signature = o.LineItems[0].OfferTitle = wartosc);
                Assert.Equal("Zaimportowano", w.Status);
                Assert.Equal(1, Poz("ob_TowId", w, 1));
            }
        }

        [Fact]
        public void Gdy_nie_znaleziono_towaru()
        {
            // A symbol the sample company lacks, so the first import below cannot find it.
            string symbol = "CZ-" + licznik;
            Action<Order> nowy = o => o.LineItems[0].Signature = symbol;

            UstawieniaMS.GdyNieznalezionoTowaru = EGdyNieznalezionoTowaru.Blad;
            var w = Importuj(3, nowy);
            Assert.Equal("Błąd", w.Status);
            Assert.Contains(symbol, w.BladTresc);
            Assert.Equal(0L, Ile(w));

            // The one-off line takes the new symbol in its name, and no product is created.
            UstawieniaMS.GdyNieznalezionoTowaru = EGdyNieznalezionoTowaru.DodajJakoJednorazowa;
            w = Importuj(3, nowy);
            Assert.Equal("(" + symbol + ") Czajnik elektryczny 1,7 l", Poz("ob_UslJednNazwa", w, 1));
            Assert.Null(f.Skalar("SELECT tw_Id FROM tw__Towar WHERE tw_Symbol = ?", symbol));

            // Importuj creates the product with the line's title and uses the order's price for
            // it.
            UstawieniaMS.GdyNieznalezionoTowaru = EGdyNieznalezionoTowaru.Importuj;
            w = Importuj(3, nowy);
            object id = f.Skalar("SELECT tw_Id FROM tw__Towar WHERE tw_Symbol = ?", symbol);
            Assert.Equal(id, Poz("ob_TowId", w, 1));
            Assert.Equal("Czajnik elektryczny 1,7 l", f.Skalar("SELECT tw_Nazwa FROM tw__Towar WHERE tw_Id = ?", id));
            Assert.Equal(89.99m, Poz("ob_CenaBrutto", w, 1));
            // the next order finds the product added by the previous one
            Assert.Equal(id, Poz("ob_TowId", Importuj(3, nowy), 1));
        }

        [Fact]
        public void Usluga_transportu()
        {
            // This symbol exists in the sample company as product 3, and the line carries order
            // 0's 15.00 delivery cost.
            UstawieniaMS.SymbolUslugiTransportuSGT = "TRANSPORT";
            var w = Importuj(0);
            Assert.Equal(3, Poz("ob_TowId", w, 2));
            Assert.Equal(15.00m, Poz("ob_WartBrutto", w, 2));

            UstawieniaMS.SymbolUslugiTransportuSGT = "BRAK-USLUGI";
            w = Importuj(0);
            Assert.Equal("Błąd", w.Status);
            Assert.Contains("BRAK-USLUGI", w.BladTresc);
            Assert.Equal(0L, Ile(w));

            // Without the carrier line there is no position 2, and 44.00 is order 0's 59.00 minus
            // its 15.00 delivery cost.
            UstawieniaMS.PobierajUslugeTransportu = false;
            w = Importuj(0);
            Assert.Null(Poz("ob_Id", w, 2));
            Assert.Equal(22.00m, Poz("ob_CenaBrutto", w, 1));
            Assert.Equal(44.00m, Dok("dok_WartBrutto", w));
        }

        [Fact]
        public void Forma_platnosci()
        {
            // Order 0's delivery type is mapped to payment term 3, so its whole 59.00 is booked as
            // a card payment.
            PowiazaniaPlatnosciIDostaw.ListaPowiazan.Add(new PowiazanieMsSGT { DeliveryType = "Allegro Kurier DPD", TerminIdSGT = 3, TerminNazwaSGT = "Karta płatnicza" });
            var w = Importuj(0);
            Assert.Equal(3, Dok("dok_PlatKartaId", w));
            Assert.Equal(59.00m, Dok("dok_PlatKarta", w));

            // Without a mapping, the payment kind setting decides which column receives order 2's
            // 89.00.
            UstawieniaMS.RodzajPlatnosci = EMSA_RodzajPlatnosci.Gotowka;
            Assert.Equal(89.00m, Dok("dok_PlatGotowka", Importuj(2)));
            UstawieniaMS.RodzajPlatnosci = EMSA_RodzajPlatnosci.KredytKupiecki;
            Assert.Equal(89.00m, Dok("dok_PlatKredyt", Importuj(2)));
        }

        [Fact]
        public void Uwagi()
        {
            // With every copy flag off, the buyer's login is not copied into the notes.
            Assert.DoesNotContain("Login:", (string)Dok("dok_Uwagi", Importuj(0)));

            // With all six flags on, each fragment from the order has to appear in the notes.
            UstawieniaMS.KopiujNickDoUwag = UstawieniaMS.KopiujFormePlatnDoUwag = UstawieniaMS.KopiujTelefonDoUwag = true;
            UstawieniaMS.DodajInfoFvPaDoUwag = UstawieniaMS.KopiujWiadomoscDoUwag = UstawieniaMS.KopiujTransportDoUwag = true;
            string uwagi = (string)Dok("dok_Uwagi", Importuj(0));
            foreach (string tekst in new[] { "Login: kubek_fan", "Płatność: Płatność online", "Telefon: 600100200", "prosi o paragon",
                "Wiadomość: Proszę o staranne zapakowanie.", "Dostawa: Allegro Kurier DPD, koszt 15.00 PLN" })
                Assert.Contains(tekst, uwagi);
        }

        [Fact]
        public void Rezerwacja_na_ZK()
        {
            // On a ZK, reservation shows as dok_Status 1 with dok_Rezerwacja true, and without it
            // as 0 and false.
            UstawieniaMS.TypDokumentu = TypyDokumentow.ZK;
            foreach (bool rezerwuj in new[] { true, false })
            {
                UstawieniaMS.RezerwujStanyZK = rezerwuj;
                var w = Importuj(0);
                Assert.Equal(rezerwuj ? 1 : 0, Dok("dok_Status", w));
                Assert.Equal(rezerwuj, Dok("dok_Rezerwacja", w));
            }
        }

        [Fact]
        public void Skutek_magazynowy()
        {
            // dok_SkutekMagazynowy is true only for Wywolaj.
            foreach (var skutek in new[] { ESkutekMagazynowy.Wycofaj, ESkutekMagazynowy.Wywolaj })
            {
                UstawieniaMS.SkutekMagazynowy = skutek;
                Assert.Equal(skutek == ESkutekMagazynowy.Wywolaj, Dok("dok_SkutekMagazynowy", Importuj(0)));
            }
        }
    }
}
