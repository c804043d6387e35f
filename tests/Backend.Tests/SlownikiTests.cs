/*
 * Tests the dictionaries the shared session reads from the sample company, comparing each against
 * the company's fixed data. These are payment forms, document categories, warehouses, bank
 * accounts, VAT rates, countries, customer groups and flags. It also tests adding a flag, with its
 * uniqueness checks on name and colour.
 */
using System;
using System.Linq;
using TalneNia;
using Xunit;

namespace Backend.Tests
{
    [Collection("Baza")]
    public class SlownikiTests
    {
        private readonly SGTHelperCore sgt;

        public SlownikiTests(BazaFixture f) { sgt = f.Sgt; }

        [Fact]
        public void FormyPlatnosci_to_formy_z_bazy_i_trzy_stale()
        {
            var formy = sgt.FormyPlatnosci();
            // The first four names come from the database; the last three are fixed entries
            // appended after them.
            Assert.Equal(new[] { "Przelew 7 dni", "Przelew 14 dni", "Karta płatnicza", "Raty", "Przelew", "Gotówka", "Kredyt kupiecki" },
                formy.Select(x => x.Nazwa));
            Assert.Contains(formy, x => x.ID == 2 && x.Termin == 14 && x.Typ == 0);
            // The fixed entries have types 98, 99 and 0, in that order.
            Assert.Equal(new[] { 98, 99, 0 }, formy.Skip(4).Select(x => x.Typ));
        }

        [Fact]
        public void KategorieDokumentow_posortowane_z_Brak_na_poczatku()
        {
            var kat = sgt.KategorieDokumentow();
            // A "Brak" entry with id -1 leads, followed by the database categories in name order.
            Assert.Equal(new[] { "Brak", "Sprzedaż", "Sprzedaż internetowa", "Zamówienie od klienta" }, kat.Select(x => x.Nazwa));
            Assert.Equal(new[] { -1, 1, 2, 3 }, kat.Select(x => x.ID));
        }

        [Fact]
        public void Magazyny_i_magazyny_dla_Linkera()
        {
            // Exactly one warehouse is expected, so any warehouse left behind by another test
            // fails this.
            var m = Assert.Single(sgt.Magazyny());
            Assert.Equal((1, "MAG", "Magazyn główny"), (m.Id, m.Symbol, m.Nazwa));
            var l = Assert.Single(sgt.LadujMagazynyLinkObj());
            // The list for the shop holds the same warehouse, not marked as default.
            Assert.Equal(("MAG", "Magazyn główny", false), (l.Symbol, l.Name, l.Default));
        }

        [Fact]
        public void RachunkiPodmiotu_StawkiVAT_Panstwa_GrupyKontrahentow()
        {
            var r = Assert.Single(sgt.RachunkiPodmiotu());
            Assert.Equal((1, "Rachunek podstawowy", "PLN", true), (r.ID, r.Nazwa, r.Waluta, r.Podstawowy));

            var vat = sgt.StawkiVAT();
            // Rates come from highest to lowest.
            Assert.Equal(new[] { 23m, 8m, 5m, 0m }, vat.Select(x => x.Stawka));
            Assert.Contains(vat, x => x.ID == 103 && x.Symbol == "0" && x.Nazwa == "0%");

            var pa = sgt.Panstwa();
            Assert.Equal(new[] { "POLSKA", "NIEMCY" }, pa.Select(x => x.Nazwa));
            Assert.True(pa[0].ID == 1 && pa[0].KodUE == "PL" && pa[0].CzlonekEU);

            var gr = sgt.GrupyKontrahentow();
            Assert.Equal(new[] { "brak", "Klienci sklepu internetowego" }, gr.Select(x => x.Nazwa));
            // As with categories, a placeholder "brak" with id -1 comes first.
            Assert.Equal(new[] { -1, 1 }, gr.Select(x => x.ID));
        }

        [Fact]
        public void PobierzGrupyFlag_i_PobierzFlagi_wszystkie_oraz_grupy()
        {
            Assert.Contains(sgt.PobierzGrupyFlag(), g => g.ID == 1 && g.Value == "Zamówienia od klientów");
            Assert.Contains(sgt.PobierzFlagi(), x => x.Grupa == 2 && x.Nazwa == "Stały klient");
            var grupa1 = sgt.PobierzFlagi(1);
            // The argument restricts the flags to that group.
            Assert.All(grupa1, x => Assert.Equal(1, x.Grupa));
            Assert.Contains(grupa1, x => x.Id == 3 && x.Kolor == 3 && x.Nazwa == "Wysłane");
        }

        [Fact]
        public void DodajFlage_dodaje_flage_a_odmawia_powtorzonej_nazwy_lub_koloru()
        {
            int id = sgt.DodajFlage("Zwrot", 2, 7);
            var nowa = Assert.Single(sgt.PobierzFlagi(2), x => x.Nazwa == "Zwrot");
            Assert.Equal((id, 7), (nowa.Id, nowa.Kolor));

            // Name clashes are checked without regard to case: "stały KLIENT" matches the existing
            // "Stały klient" in group 2.
            Assert.Contains("nazwie", Assert.Throws<Exception>(() => sgt.DodajFlage("stały KLIENT", 2, 8)).Message);
            // Colour 7 is already taken in group 2 by the flag just added, and a refused flag is
            // not written.
            Assert.Contains("kolorem", Assert.Throws<Exception>(() => sgt.DodajFlage("Inna", 2, 7)).Message);
            Assert.DoesNotContain(sgt.PobierzFlagi(2), x => x.Nazwa == "Inna");
        }
    }
}
