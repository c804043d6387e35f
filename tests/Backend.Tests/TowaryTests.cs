/*
 * Tests the product helper on the shared session. Every test adds products with unique symbols
 * through Dodaj, then reads them back through the helper's readers and through raw SQL run by the
 * fixture. Small builders make products, description features, four-byte images told apart by
 * their last byte, and model variants. Model creates a model and attaches variants, and
 * UstawZmiany rewrites a product's change history to control its modification dates. xUnit makes a
 * new instance per test, so the constructor's settings swap and Dispose's restore wrap each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinkerObjects;
using TalneNia;
using TalneNia.eLinkerSupport;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// TowaryHelper's product jobs on podmiot_test through the stand-ins; each test adds its own products.
    /// Settings are swapped for a fresh copy per test (wholesale prices on levels 2 and 3) and restored after.
    /// </summary>
    [Collection("Baza")]
    public class TowaryTests : IDisposable
    {
        private readonly BazaFixture f;
        private readonly TowaryHelper T;
        /// <summary>
        /// The fixture's own settings object, kept so Dispose can put back that very object.
        /// </summary>
        private readonly Ustawienia zapisane;
        /// <summary>
        /// Read through f.Sgt on each use, so it is the copy set in the constructor, and changes
        /// made through U stay with this test.
        /// </summary>
        private Ustawienia U => f.Sgt.Ustawienia;

        public TowaryTests(BazaFixture f)
        {
            this.f = f;
            T = f.Sgt.Towary;
            zapisane = f.Sgt.Ustawienia;
            // Only the warehouse id carries over. Every other option starts as a new Ustawienia
            // has it, so tests can assume, for example, that no symbol prefix is added.
            f.Sgt.Ustawienia = new Ustawienia { MagazynId = zapisane.MagazynId, PoziomCenHurt1 = new TalneNia.PoziomCenowy(2), PoziomCenHurt2 = new TalneNia.PoziomCenowy(3) };
        }

        public void Dispose() => f.Sgt.Ustawienia = zapisane;

        /// <summary>
        /// Prefix plus the first 8 hex digits of a new GUID, so "TT" gives 10 characters, under the
        /// 20 a symbol keeps.
        /// </summary>
        private static string Unik(string p) => p + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Unique symbol as Reference, name "Towar " plus that symbol, VAT 23 and price 10.
        /// </summary>
        private static LinkerProductBase Nowy() { string s = Unik("TT"); return new LinkerProductBase { Reference = s, Name = "Towar " + s, TaxRate = 23, PriceSell = 10m }; }
        /// <summary>
        /// Description feature with both ids -1, the form in which tests also expect features back
        /// from the readers.
        /// </summary>
        private static ProductFeatureForDescription D(string c, string w) => new ProductFeatureForDescription(c, w, -1, -1);
        /// <summary>
        /// Image whose last byte identifies it in assertions.
        /// </summary>
        private static byte[] Obraz(byte b) => new byte[] { 0x89, 0x50, 0x4E, b };
        private static EltarelWariantModelu Wariant(int id, string c, string w) => new EltarelWariantModelu(id) { Wlasciwosci = { new EltarelWlasciwosc(c, w) } };
        private object Sql(string sql, params object[] w) => f.Skalar(sql, w);
        /// <summary>
        /// Loads the card, runs co and closes the card in finally, so it is closed even when co
        /// throws.
        /// </summary>
        private R NaKarcie<R>(int id, Func<InsERT.Towar, R> co) { var tw = T.TwManager.Wczytaj(id); try { return co(tw); } finally { tw.Zamknij(); } }

        /// <summary>
        /// Replaces all change rows of a product with one row per given time; the last-change
        /// readers then see exactly these.
        /// </summary>
        private void UstawZmiany(int id, params DateTime[] daty)
        {
            Sql("DELETE FROM tw_ZmianaTw WHERE twz_TowarId = ?", id);
            foreach (var d in daty) Sql("INSERT INTO tw_ZmianaTw (twz_TowarId, twz_CzasModyf) VALUES (?, ?)", id, d);
        }

        /// <summary>
        /// Creates the model, attaches each variant, asserting success, and returns the model's id
        /// by looking its name up in the dictionary.
        /// </summary>
        private int Model(string nazwa, params EltarelWariantModelu[] warianty)
        {
            Assert.True(T.UtworzModel(nazwa));
            foreach (var w in warianty) Assert.True(T.DodajWariant(nazwa, w));
            return T.PobierzSlownikModeli().Single(m => m.Nazwa == nazwa).IdModeluGT;
        }

        // 1. Reading the shop's products

        [Fact]
        public void PobierzLinkerProducts_daje_towary_sklepu_i_modele_z_wariantami()
        {
            // Two products become variants of a model and should pass their description features
            // to it; the third stays standalone.
            var p = Nowy(); p.FeaturesForDescription.Add(D("Materiał", "bawełna"));
            var v1 = Nowy(); v1.FeaturesForDescription.Add(D("Materiał", "len"));
            var v2 = Nowy(); v2.FeaturesForDescription.Add(D("Wzór", "gładki"));
            int idP = T.Dodaj(p), id1 = T.Dodaj(v1), id2 = T.Dodaj(v2);
            string m = Unik("Model ");
            Model(m, Wariant(id1, "Kolor", "Czerwony"), Wariant(id2, "Kolor", "Niebieski"));

            var lista = T.PobierzLinkerProducts();

            // A standalone product has no combinations and keeps its own name and features.
            var tw = lista.Single(l => l.ProductData.ErpID == idP);
            Assert.Empty(tw.Combinations);
            Assert.Equal(p.Name, tw.ProductData.Name);
            Assert.Contains(D("Materiał", "bawełna"), tw.ProductData.FeaturesForDescription);
            // The model is listed as one product whose Reference is the model name.
            var mod = lista.Single(l => l.ProductData.Reference == m);
            Assert.Equal(new[] { id1, id2 }, mod.ErpIdsOfCombinations.OrderBy(i => i));
            Assert.Contains(mod.Combinations.Single(c => c.ProductData.ErpID == id2).ProductData.FeaturesForOrder,
                a => a.Feature.ToLower() == "kolor" && a.Value.ToLower() == "niebieski");
            Assert.Contains(D("Materiał", "len"), mod.ProductData.FeaturesForDescription);
            Assert.Contains(D("Wzór", "gładki"), mod.ProductData.FeaturesForDescription);
            // The variants are not listed again as standalone products.
            Assert.DoesNotContain(lista, l => l.Combinations.Count == 0 && (l.ProductData.ErpID == id1 || l.ProductData.ErpID == id2));
        }

        [Fact]
        public void Dodaj_zapisuje_karte_a_Konwertuj_i_PobierzPodstawowe_ja_czytaja()
        {
            var p = Nowy();
            p.DescriptionShort = "Opis krótki"; p.DescriptionHTML = "<p>Opis</p>"; p.Notes = "Uwagi"; p.ShopWWW = "http://sklep/x";
            p.TaxRate = 8; p.PriceSell = 12.5m; p.PriceSell2 = 11m; p.PriceSell3 = 10.25m; p.PriceBuy = 7m; p.Unity = "kg";
            p.Height = 250; p.Width = 40; p.Depth = 10; p.Weight = 1.5m; p.PW1 = "pw1"; p.PW8 = "pw8";
            p.SupplierReference = Unik("D"); p.BarCodes.Add(Unik("59"));
            p.SupplierName = Unik("Dostawca "); p.ManufacturerName = Unik("Producent ");
            p.FeaturesForDescription.Add(D("Kolor", "biały"));
            p.DefaultImage = Obraz(1); p.Images.Add(Obraz(2));
            int id = T.Dodaj(p);

            var k = T.Konwertuj(id);
            Assert.Equal(id, k.ErpID);
            Assert.Equal(new[] { p.Reference, p.Name, "Opis krótki", "<p>Opis</p>", "Uwagi", "kg", "pw1", "pw8" },
                new[] { k.Reference, k.Name, k.DescriptionShort, k.DescriptionHTML, k.Notes, k.Unity, k.PW1, k.PW8 });
            Assert.Equal(new decimal?[] { 8, 12.5m, 7m }, new[] { k.TaxRate, k.PriceSell, k.PriceBuy });
            Assert.Equal(new[] { 250m, 40m, 10m, 1.5m }, new[] { k.Height, k.Width, k.Depth, k.Weight });
            Assert.Equal(p.BarCodes, k.BarCodes);
            Assert.Equal(new[] { p.SupplierName, p.ManufacturerName }, new[] { k.SupplierName, k.ManufacturerName });
            Assert.Equal(new[] { D("Kolor", "biały") }, k.FeaturesForDescription);
            Assert.Equal(Obraz(1), k.DefaultImage);
            Assert.Equal(new[] { Obraz(2) }, k.Images);
            Assert.True(k.Active);
            // PriceSell2 and PriceSell3 land on price levels 2 and 3 because the constructor made
            // those the wholesale levels.
            Assert.Equal(new[] { 11m, 10.25m }, new[] { 2, 3 }.Select(n => Convert.ToDecimal(Sql("SELECT tc_CenaNetto" + n + " FROM tw_Cena WHERE tc_IdTowar = ?", id))));
            Assert.Equal(p.SupplierReference, Sql("SELECT tw_DostSymbol FROM tw__Towar WHERE tw_Id = ?", id));
            Assert.Equal("http://sklep/x", Sql("SELECT tw_WWW FROM tw__Towar WHERE tw_Id = ?", id));

            // Converting a loaded card with false leaves DefaultImage null, unlike Konwertuj(id)
            // above.
            var zKarty = NaKarcie(id, tw => T.Konwertuj(tw, false));
            Assert.Equal(p.Name, zKarty.Name);
            Assert.Null(zKarty.DefaultImage);

            var b = T.PobierzPodstawowe(id);
            Assert.Equal(ProductType.Simple, b.Type);
            Assert.Equal(new object[] { p.Reference, p.Name, "Opis krótki", "kg", p.SupplierReference }, new object[] { b.Reference, b.Name, b.DescriptionShort, b.Unity, b.SupplierReference });
            Assert.Equal(new decimal?[] { 12.5m, 7m, 8m }, new[] { b.PriceSell, b.PriceBuy, b.TaxRate });
            Assert.Equal(p.BarCodes, b.BarCodes);
            // An id without a card throws.
            Assert.Throws<Exception>(() => T.PobierzPodstawowe(-5));
        }

        [Fact]
        public void CzyDoSklepu_i_listy_towarow_sklepu_oraz_zablokowanych()
        {
            int id = T.Dodaj(Nowy()), ukryty = T.Dodaj(Nowy()), poza = T.Dodaj(Nowy());
            Sql("UPDATE tw__Towar SET tw_Zablokowany = 1 WHERE tw_Id = ?", ukryty);
            Sql("UPDATE tw__Towar SET tw_SklepInternet = 0 WHERE tw_Id = ?", poza);

            Assert.True(T.CzyDoSklepu(id));
            Assert.False(T.CzyDoSklepu(poza));
            Assert.False(T.CzyDoSklepu(-5));
            // A blocked product still counts as a shop product; only tw_SklepInternet = 0 excludes
            // one.
            var wszystkie = T.PobierzIdWszyskichDoSklepu();
            Assert.Contains(id, wszystkie);
            Assert.Contains(ukryty, wszystkie);
            Assert.DoesNotContain(poza, wszystkie);
            var nieaktywne = T.PobierzIdWszyskichDoSklepuNieaktywnych();
            Assert.Contains(ukryty, nieaktywne);
            Assert.DoesNotContain(id, nieaktywne);
        }

        [Fact]
        public void Pobierz_Zdjecia_daje_glowne_i_najwyzej_limit_pozostalych_a_modelowi_zdjecia_wariantow_bez_powtorzen()
        {
            var p = Nowy(); p.DefaultImage = Obraz(10); p.Images.AddRange(new[] { Obraz(11), Obraz(12), Obraz(13), Obraz(14) });
            T.Dodaj(p);
            var v1 = Nowy(); v1.DefaultImage = Obraz(20); v1.Images.Add(Obraz(21));
            var v2 = Nowy(); v2.DefaultImage = Obraz(20); v2.Images.Add(Obraz(22));
            T.Dodaj(v1); T.Dodaj(v2);
            // With a limit of 2, only the first two of the four extra images are taken.
            U.Towary_ZDJECIA_MAX = 2;

            // Only Reference is filled; images come from the card found by that symbol.
            var lt = new LinkerProduct(new LinkerProductBase { Reference = p.Reference });
            T.Pobierz_Zdjecia(lt);
            Assert.Equal(Obraz(10), lt.ProductData.DefaultImage);
            Assert.Equal(new[] { Obraz(11), Obraz(12) }, lt.ProductData.Images);

            var mod = new LinkerProduct(new LinkerProductBase { DefaultImage = Obraz(23), Images = { Obraz(24) } });
            mod.Combinations.Add(new LinkerProductCombination(new LinkerProductBase { Reference = v1.Reference }));
            mod.Combinations.Add(new LinkerProductCombination(new LinkerProductBase { Reference = v2.Reference }));
            T.Pobierz_Zdjecia(mod);
            // The model's own default image is put first among its images.
            Assert.Equal(Obraz(23), mod.ProductData.Images.First());
            // Bytes 20 to 24 are each variant's default and extra image plus the model's two, with
            // the shared default 20 kept once. That gives five images, so the limit of 2 does not
            // cut this merge.
            Assert.Equal(new[] { 20, 21, 22, 23, 24 }, mod.ProductData.Images.Select(z => (int)z[3]).OrderBy(b => b));
        }

        // 2. Adding and updating a card

        [Fact]
        public void Dodaj_wg_rodzaju_z_ustawien_i_DodajUsluge()
        {
            U.RodzajTowaru = ERodzajTowaru.Usluga;
            int usl = T.Dodaj(Nowy());
            U.RodzajTowaru = ERodzajTowaru.Komplet;
            int kpl = T.Dodaj(Nowy());
            string s = Unik("US");
            int d = T.DodajUsluge(s, "Transport " + s, 15m);

            // tw_Rodzaj is 2 for a service and 4 for a set; DodajUsluge also creates a service.
            Assert.Equal(new[] { 2, 4, 2 }, new[] { usl, kpl, d }.Select(id => Convert.ToInt32(Sql("SELECT tw_Rodzaj FROM tw__Towar WHERE tw_Id = ?", id))));
            Assert.Equal(d, T.CzyIstnieje(s));
            // The amount given to DodajUsluge comes back as the purchase price.
            Assert.Equal(15m, T.PobierzPodstawowe(d).PriceBuy);
            Assert.Equal("Transport " + s, T.PobierzNazwe(d));
            var e = Assert.Throws<Exception>(() => T.DodajUsluge("", "Bez symbolu"));
            Assert.Contains("pustego symbolu", e.Message);
        }

        [Fact]
        public void Aktualizuj_czysci_cechy_kod_i_zdjecia_wg_ustawien_i_wpisuje_nowe_dane()
        {
            var p = Nowy(); p.BarCodes.Add(Unik("59")); p.DefaultImage = Obraz(30); p.Images.Add(Obraz(31));
            p.FeaturesForDescription.Add(D("Kolor", "stary"));
            int id = T.Dodaj(p);
            var n = new LinkerProductBase { Reference = p.Reference, Name = "Nowa nazwa " + p.Reference, TaxRate = 5, PriceSell = 3m, DefaultImage = Obraz(32) };
            n.FeaturesForDescription.Add(D("Kolor", "nowy"));

            // First update under the fresh settings, with none of the removal options on.
            Assert.True(T.Aktualizuj(id, n));
            var k0 = T.Konwertuj(id);
            // Features are added to the old ones and the barcode stays though n has none. The
            // default image is replaced, and the extra images are kept.
            Assert.Equal(new[] { D("Kolor", "stary"), D("Kolor", "nowy") }, k0.FeaturesForDescription);
            Assert.Equal(p.BarCodes, k0.BarCodes);
            Assert.Equal(Obraz(32), k0.DefaultImage);
            Assert.Equal(new[] { Obraz(30), Obraz(31) }, k0.Images);

            // All three removal options on: the next update clears features, barcodes and images
            // before writing n.
            U.Towary_UsunCechy = U.Towary_UsunKodyKreskowe = U.Towary_UsunZdjecia = true;
            Assert.True(T.Aktualizuj(id, n));

            var k = T.Konwertuj(id);
            Assert.Equal(n.Name, k.Name);
            Assert.Equal(new decimal?[] { 5, 3m }, new[] { k.TaxRate, k.PriceSell });
            Assert.Equal(new[] { D("Kolor", "nowy") }, k.FeaturesForDescription);
            Assert.Empty(k.BarCodes);
            Assert.Equal(Obraz(32), k.DefaultImage);
            Assert.Empty(k.Images);
        }

        [Fact]
        public void AktualizujDateModyfikacji_zapisuje_zmiane_karty()
        {
            int id = T.Dodaj(Nowy());
            // History set to one old time, so a later change can only come from the call below.
            UstawZmiany(id, new DateTime(2020, 1, 1));
            T.AktualizujDateModyfikacji(id, DateTime.Now);
            // Only checks that the recorded change is later than the old one.
            Assert.True(T.OstatniaZmianaTowaru(id) > new DateTime(2020, 1, 2));
        }

        // 3. Finding a product

        [Fact]
        public void Znajdz_i_CzyIstnieje_po_kazdym_kluczu_oraz_PobierzId()
        {
            // Every searchable field gets a value built from the unique symbol, so each key
            // matches exactly one card.
            var p = Nowy(); string u = p.Reference;
            p.BarCodes.Add("K" + u); p.SupplierReference = "D" + u; p.DescriptionShort = "Opis " + u;
            p.Notes = "Uwagi " + u; p.ShopWWW = "http://" + u; p.PW3 = "PW " + u;
            int id = T.Dodaj(p);
            var klucze = new Dictionary<ERozpoznajTowarWg, string> {
                [ERozpoznajTowarWg.Symbol] = u, [ERozpoznajTowarWg.NazwaTowaru] = p.Name, [ERozpoznajTowarWg.KodKreskowy] = "K" + u,
                [ERozpoznajTowarWg.SymbolDostawcy] = "D" + u, [ERozpoznajTowarWg.Opis] = "Opis " + u, [ERozpoznajTowarWg.Uwagi] = "Uwagi " + u,
                [ERozpoznajTowarWg.AdresWWW] = "http://" + u, [ERozpoznajTowarWg.PwStd] = "PW " + u };

            foreach (var kv in klucze)
            {
                // Znajdz returns an open card, which is closed right after use.
                var tw = T.Znajdz(kv.Value, kv.Key);
                // The key name is the failure message, telling which key found nothing.
                Assert.True(tw != null, kv.Key.ToString());
                Assert.Equal(id, (int)tw.Identyfikator);
                tw.Zamknij();
                Assert.Equal(id, T.CzyIstnieje(kv.Value, kv.Key));
                Assert.Null(T.Znajdz(Unik("BRAK"), kv.Key));
                // CzyIstnieje gives the id, or -1 instead of null.
                Assert.Equal(-1, T.CzyIstnieje(Unik("BRAK"), kv.Key));
            }
            foreach (var k in new[] { ERozpoznajTowarWg.Symbol, ERozpoznajTowarWg.NazwaTowaru, ERozpoznajTowarWg.KodKreskowy, ERozpoznajTowarWg.SymbolDostawcy })
            {
                // The product overloads take the key's value from the matching field of p.
                Assert.Equal(id, T.CzyIstniejeAsor(p, k));
                var tw = T.Znajdz(p, k);
                Assert.Equal(id, (int)tw.Identyfikator);
                tw.Zamknij();
            }
            // Without a key, the one chosen by the fresh settings is used.
            var wgUstawien = T.Znajdz(p);
            Assert.Equal(id, (int)wgUstawien.Identyfikator);
            wgUstawien.Zamknij();
            // An empty product gives -1 for the symbol key rather than throwing.
            Assert.Equal(-1, T.CzyIstniejeAsor(new LinkerProductBase(), ERozpoznajTowarWg.Symbol));
            var q = Nowy(); q.BarCodes.Add(u);
            // q's barcode equals p's symbol, and the barcode lookup returns q, not p.
            Assert.Equal(T.Dodaj(q), T.CzyIstnieje(u, ERozpoznajTowarWg.KodKreskowy));
            Assert.Equal(id, T.CzyIstnieje(new LinkerProductOnOrder { Reference = u }));
            Assert.Equal(-1, T.CzyIstnieje(new LinkerProductOnOrder { Reference = Unik("BRAK") }));
            // PobierzId looks the card up by name and gives -1 when none has it.
            Assert.Equal(id, T.PobierzId(p.Name));
            Assert.Equal(-1, T.PobierzId(Unik("BRAK")));
        }

        // 4. Features, groups and own fields

        [Fact]
        public void Cechy_dodaje_przypisuje_i_wyszukuje()
        {
            int id = T.Dodaj(Nowy());
            // Names holding ";" or ":" are split by the readers below into feature and value.
            string u = Unik(""), sezon = "Sezon;" + u, rozmiar = "Rozmiar:" + u;
            Assert.True(T.DodajCeche(sezon));
            int idS = T.PobierzIdCechy(sezon);
            Assert.True(idS > 0);
            Assert.Equal(sezon, T.PobierzCeche(idS));
            Assert.Contains(T.PobierzNazwyCech(), c => c.ID == idS && c.Nazwa == sezon);

            // Attaching an existing feature returns its id; an unknown one is created first.
            Assert.Equal(idS, T.DodajCecheDoTowaru(id, sezon));
            int idR = T.DodajCecheDoTowaru(id, rozmiar);
            Assert.Equal(T.PobierzIdCechy(rozmiar), idR);

            Assert.Equal(new[] { id }, T.PobierzTowaryWgCechy(idR));
            // The id list narrows the result; -1 matches no product, and feature id 0 gives
            // nothing.
            Assert.Equal(new[] { id }, T.PobierzZCecha(idR, new List<int> { id, -1 }));
            Assert.Empty(T.PobierzZCecha(idR, new List<int> { -1 }));
            Assert.Empty(T.PobierzZCecha(0));
            // "Sezon;u" comes back as description feature Sezon with value u.
            Assert.Contains(D("Sezon", u), NaKarcie(id, tw => T.PobierzCechyTowaru(tw)));
            // "Rozmiar:u" comes back as order attribute Rozmiar with value u and ids 1.
            Assert.Contains(new ProductFeatureForOrder("Rozmiar", u, 1, 1), NaKarcie(id, tw => T.PobierzAtrybutyTowaru(tw)));
        }

        [Fact]
        public void Grupy_dodaje_przypisuje_i_wyszukuje()
        {
            int id = T.Dodaj(Nowy());
            string g1 = Unik("Grupa "), g2 = Unik("Grupa ");
            Assert.True(T.DodajGrupe(g1));
            int idG1 = T.PobierzIdGrupy(g1);
            Assert.Contains(T.PobierzNazwyGrup(), g => g.ID == idG1 && g.Nazwa == g1);

            Assert.Equal(idG1, T.DodajGrupeDoTowaru(id, g1));
            Assert.Equal(new[] { id }, T.PobierzTowaryWgGrupy(idG1));
            int idG2 = T.DodajGrupeDoTowaru(id, g2);
            Assert.Equal(T.PobierzIdGrupy(g2), idG2);
            // A product holds one group, so attaching g2 takes it out of g1.
            Assert.Empty(T.PobierzTowaryWgGrupy(idG1));
            Assert.Equal(new[] { id }, T.PobierzZGrupa(idG2, new List<int> { id }));
            Assert.Empty(T.PobierzZGrupa(idG2, new List<int>()));
            Assert.Equal(-1, T.PobierzIdGrupy(Unik("BRAK")));
        }

        [Fact]
        public void Pola_wlasne_wpisuje_i_wyszukuje()
        {
            int id = T.Dodaj(Nowy());
            // The apostrophe checks that values with quotes are written and searched.
            string w = Unik("O'Pole ");
            // Returns the field number, 5, and the value lands in tw_Pole5.
            Assert.Equal(5, T.DodajWartoscPwTowaru(id, 5, w));
            Assert.Equal(w, Sql("SELECT tw_Pole5 FROM tw__Towar WHERE tw_Id = ?", id));
            // Entries carry the field number as ID and a stored value as Nazwa.
            Assert.Contains(T.PobierzWszystkieWartosciDlaPW(5), pw => pw.ID == 5 && pw.Nazwa == w);
            Assert.Equal(new[] { id }, T.PobierzZPW(5, w));
            Assert.Empty(T.PobierzZPW(5, w, new List<int>()));
            // Non-empty names of the eight own fields in field order; the helper must return the
            // same sequence.
            var nazwy = Enumerable.Range(1, 8).Select(n => Sql("SELECT twp_Nazwa" + n + " FROM tw_Parametr") as string).Where(s => !string.IsNullOrEmpty(s));
            Assert.NotEmpty(nazwy);
            Assert.Equal(nazwy, T.PobierzNazwyPW());
        }

        [Fact]
        public void PobierzWszystkieCechy_i_Atrybuty_lacza_cechy_towarow_i_wariantow_bez_powtorzen()
        {
            // a and its combination both have Kolor biały; b's Rozmiar M differs from a's only in
            // its ids.
            var a = new LinkerProduct(new LinkerProductBase { FeaturesForDescription = { D("Kolor", "biały") }, FeaturesForOrder = { new ProductFeatureForOrder("Rozmiar", "M", 1, 1) } });
            a.Combinations.Add(new LinkerProductCombination(new LinkerProductBase { FeaturesForDescription = { D("Kolor", "biały"), D("Wzór", "kratka") }, FeaturesForOrder = { new ProductFeatureForOrder("Rozmiar", "L", 1, 1) } }));
            var b = new LinkerProduct(new LinkerProductBase { FeaturesForOrder = { new ProductFeatureForOrder("Rozmiar", "M", 2, 2) } });
            var lista = new List<LinkerProduct> { a, b };

            // The result goes to T.ListaWszystkichCech, not to a return value.
            T.PobierzWszystkieCechy(lista);
            // Features of products and combinations, each pair once.
            Assert.Equal(new[] { D("Kolor", "biały"), D("Wzór", "kratka") }, T.ListaWszystkichCech);
            // b's M is not listed again, so attributes are told apart by feature and value only.
            Assert.Equal(new[] { "M", "L" }, T.PobierzWszystkieAtrybuty(lista).Select(x => x.Value));
        }

        // 5. Models and variants

        [Fact]
        public void Model_tworzy_przypina_warianty_i_je_czysci()
        {
            int id1 = T.Dodaj(Nowy()), id2 = T.Dodaj(Nowy());
            string m = Unik("Model ");
            int idM = Model(m, Wariant(id1, "Kolor", "zielony"), Wariant(id2, "Kolor", "żółty"));

            Assert.Equal(new[] { id1, id2 }, T.PobierzTowaryModelu(idM).OrderBy(i => i));
            // Attaching a variant writes a link row in sl_ModelTowar.
            Assert.Equal(idM, Convert.ToInt32(Sql("SELECT mtw_IdModel FROM sl_ModelTowar WHERE mtw_IdTowar = ?", id1)));
            // The variant's property is written to its card as an order attribute.
            Assert.Contains(new ProductFeatureForOrder("Kolor", "żółty", 1, 1), NaKarcie(id2, tw => T.PobierzAtrybutyTowaru(tw)));

            T.WyczyscWariantyModelu(idM, m);
            Assert.Empty(T.PobierzTowaryModelu(idM));

            // The same name in another case finds the existing model; an unknown name creates a
            // new one.
            Assert.Equal(idM, T.UzupelnijDaneModelu(new EltarelModel { Nazwa = m.ToUpper() }));
            string nowy = Unik("Model ");
            int idN = T.UzupelnijDaneModelu(new EltarelModel { Nazwa = nowy });
            Assert.Equal(idN, T.PobierzSlownikModeli().Single(x => x.Nazwa == nowy).IdModeluGT);
            // Adding a variant to a model that does not exist throws.
            Assert.Throws<Exception>(() => T.DodajWariant(Unik("BRAK"), Wariant(id1, "Kolor", "x")));
        }

        [Fact]
        public void DodajAktualizujModel_zaklada_model_nazwany_jak_towar_a_ponownie_zostawia_tylko_podane_warianty()
        {
            var b = Nowy(); int idB = T.Dodaj(b), idW = T.Dodaj(Nowy());
            var lt = new LinkerProduct(T.Konwertuj(idB));
            lt.ProductData.FeaturesForOrder.Add(new ProductFeatureForOrder("Rozmiar", "S", 1, 1));
            var c = new LinkerProductCombination(T.Konwertuj(idW));
            c.ProductData.FeaturesForOrder.Add(new ProductFeatureForOrder("Rozmiar", "M", 1, 1));
            lt.Combinations.Add(c);

            // The first call creates a model named like the base product and attaches both cards.
            int idM = T.DodajAktualizujModel(lt);
            Assert.Equal(b.Name, T.PobierzSlownikModeli().Single(x => x.IdModeluGT == idM).Nazwa);
            Assert.Equal(new[] { idB, idW }.OrderBy(i => i), T.PobierzTowaryModelu(idM).OrderBy(i => i));
            Assert.Contains(new ProductFeatureForOrder("Rozmiar", "M", 1, 1), NaKarcie(idW, tw => T.PobierzAtrybutyTowaru(tw)));

            lt.Combinations.Clear();
            // A second call without combinations keeps the model and leaves only the base product
            // attached.
            Assert.Equal(idM, T.DodajAktualizujModel(lt));
            Assert.Equal(new[] { idB }, T.PobierzTowaryModelu(idM));
        }

        // 6. Stock, names and units

        [Fact]
        public void Stany_rezerwacje_nazwy_i_jednostki()
        {
            var p = Nowy(); p.Unity = "kg"; int id = T.Dodaj(p);
            int mag = U.MagazynId;
            string sym = (string)Sql("SELECT mag_Symbol FROM sl_Magazyn WHERE mag_Id = ?", mag);
            // Stock 10 with 3 reserved in the session's warehouse.
            Sql("REPLACE INTO tw_Stan (st_TowId, st_MagId, st_Stan, st_StanRez) VALUES (?, ?, ?, ?)", id, mag, 10m, 3m);

            Assert.Equal(10m, T.PobierzStan(id, mag));
            Assert.Equal(3m, T.PobierzIloscRezerwacji(id, mag));
            // The warehouse symbol is matched without regard to case, and the name comes out as
            // "name (symbol)".
            Assert.Equal(10m, T.PobierzStan(id, sym.ToLower(), out string nazwa));
            Assert.Equal(p.Name + " (" + p.Reference + ")", nazwa);
            U.Stany_UwzgledniajRezerwacje = true;
            // With reservations counted, 10 - 3 = 7.
            Assert.Equal(7m, T.PobierzStan(id, sym, out nazwa));
            // An unknown symbol in the list adds nothing; an empty list gives 0.
            Assert.Equal(7m, T.PobierzStanSumaryczny(id, new List<string> { sym, "BRAK" }, out nazwa));
            Assert.Equal(0m, T.PobierzStanSumaryczny(id, new List<string>(), out nazwa));
            // On its own, an unknown symbol throws.
            Assert.Throws<Exception>(() => T.PobierzStan(id, "BRAK", out nazwa));

            Assert.Equal(p.Name, T.PobierzNazwe(id));
            // An id without a card gives "---".
            Assert.Equal("---", T.PobierzNazwe(-5));
            var lista = new[] { T.Konwertuj(id), new LinkerProductBase { Unity = "szt." }, new LinkerProductBase { Unity = "kg" }, new LinkerProductBase { Unity = " " } }
                .Select(x => new LinkerProduct(x)).ToList();
            // Units once each, in order of first appearance; a blank unit is skipped.
            Assert.Equal(new[] { "kg", "szt." }, T.PobierzWszystkieNazwyJM(lista));
        }

        // 7. Manufacturers and suppliers

        [Fact]
        public void Producenci_i_dostawcy_z_bazy_i_z_listy_towarow()
        {
            var p = Nowy(); p.ManufacturerName = Unik("Producent "); p.SupplierName = Unik("Dostawca ");
            int id = T.Dodaj(p);
            int idProd = Convert.ToInt32(Sql("SELECT tw_IdProducenta FROM tw__Towar WHERE tw_Id = ?", id));
            int idDost = Convert.ToInt32(Sql("SELECT tw_IdPodstDostawca FROM tw__Towar WHERE tw_Id = ?", id));

            Assert.Contains(idProd, T.PobierzIdProducentow());
            Assert.Contains(idDost, T.PobierzIdDostawcow());
            Assert.Contains(p.ManufacturerName, T.PobierzWszystkichProducentow());
            Assert.Contains(p.SupplierName, T.PobierzWszystkichDostawcow());

            var lista = new List<LinkerProduct> { new LinkerProduct(T.Konwertuj(id)),
                new LinkerProduct(new LinkerProductBase { ManufacturerName = p.ManufacturerName.ToUpper(), SupplierName = "Inny dostawca" }) };
            lista[1].Combinations.Add(new LinkerProductCombination(new LinkerProductBase { ManufacturerName = "Producent wariantu" }));
            // Names are compared without regard to case, keeping the first spelling, and
            // combinations' names count too.
            Assert.Equal(new[] { p.ManufacturerName, "Producent wariantu" }, T.PobierzWszystkichProducentow(lista));
            Assert.Equal(new[] { p.SupplierName, "Inny dostawca" }, T.PobierzWszystkichDostawcow(lista));
        }

        // 8. Prices, VAT, symbols and dates

        [Fact]
        public void Poziomy_cen_VAT_autosymbol_i_przedrostek()
        {
            // true adds one more entry, numbered 999, after the named price levels.
            var ceny = T.PobierzNazwyCen(true);
            // The named levels must match the non-empty twp_NazwaCeny1 to 10, in order.
            Assert.Equal(Enumerable.Range(1, 10).Select(n => Sql("SELECT twp_NazwaCeny" + n + " FROM tw_Parametr") as string).Where(s => !string.IsNullOrEmpty(s)),
                ceny.Take(ceny.Count - 1).Select(c => c.Nazwa));
            Assert.Equal(999, ceny.Last().Numer);
            Assert.DoesNotContain(T.PobierzNazwyCen(), c => c.Numer == 999);

            Assert.Equal(Convert.ToInt32(Sql("SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Stawka = 8")), T.PobierzIdVAT(8));
            // A rate without a record gives -1.
            Assert.Equal(-1, T.PobierzIdVAT(77));
            Assert.Equal(Convert.ToBoolean(Sql("SELECT twp_SymbolAuto FROM tw_Parametr")), T.CzyWlaczonyAutoSymbol());
            // The prefix applies only when both its text and Towary_DodawajPrzedrostek are set.
            Assert.Equal("", T.Przedrostek());
            U.Towary_Przedrostek = "SKL-";
            Assert.Equal("", T.Przedrostek());
            U.Towary_DodawajPrzedrostek = true;
            Assert.Equal("SKL-", T.Przedrostek());
        }

        [Fact]
        public void Daty_ostatniej_zmiany_towaru_towarow_i_modelu()
        {
            var a = Nowy(); var b = Nowy();
            int idA = T.Dodaj(a), idB = T.Dodaj(b);
            string m = Unik("Model ");
            Model(m, Wariant(idA, "Kolor", "a"), Wariant(idB, "Kolor", "b"));
            DateTime d1 = new DateTime(2021, 3, 1), d2 = new DateTime(2021, 5, 1, 12, 30, 0), d3 = new DateTime(2022, 1, 1);
            // A gets two change times, d2 the later; B gets d3, later than both.
            UstawZmiany(idA, d1, d2);
            UstawZmiany(idB, d3);
            var model = new LinkerProductBase { Reference = m };

            Assert.Equal(d2, T.OstatniaZmianaTowaru(idA));
            Assert.Equal(d3, T.OstatniaZmianaTowarow(new List<int> { idA, idB }));
            // No products, or an unknown id, give DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, T.OstatniaZmianaTowarow(new List<int>()));
            Assert.Equal(DateTime.MinValue, T.OstatniaZmianaTowaru(-5));
            // The LinkerProductBase overloads find a's card by symbol and give the same d2.
            Assert.Equal(d2, T.OstatniaZmianaTowaru(a));
            Assert.Equal(d2, T.NajstarszaDataModyfikacji(a));
            Assert.Equal(d2, T.NajstarszaDataModyfikacjiAsor(a));
            // a is no model, so there is no variant date.
            Assert.Equal(DateTime.MinValue, T.NajstarszaDataModyfikacjiWariantuModelu(a));
            // A model's reference gives the latest change among its variants, d3 from B.
            Assert.Equal(d3, T.NajstarszaDataModyfikacjiWariantuModelu(model));
            Assert.Equal(d3, T.OstatniaZmianaTowaru(model));
            Assert.Equal(d3, T.NajstarszaDataModyfikacji(model));
            Assert.Equal(DateTime.MinValue, T.NajstarszaDataModyfikacjiAsor(new LinkerProductBase { Reference = Unik("BRAK") }));
        }

        // Rules the jobs rest on

        [Fact]
        public void PobierzLinkerProducts_daje_zablokowany_towar_raz_pomija_nieaktywny_wariant_a_modelowi_daje_date_najnowszego_wariantu()
        {
            // A blocked product should still be listed once, as inactive.
            int ukryty = T.Dodaj(Nowy());
            Sql("UPDATE tw__Towar SET tw_Zablokowany = 1 WHERE tw_Id = ?", ukryty);
            // symbols in this order: the model's template data comes from id1, the first by symbol
            int[] w = new[] { "A", "B", "C" }.Select(x => { var v = Nowy(); v.Reference = Unik("TT" + x); return T.Dodaj(v); }).ToArray();
            int id1 = w[0], id2 = w[1], id3 = w[2];
            string m = Unik("Model ");
            Model(m, Wariant(id1, "Kolor", "a"), Wariant(id2, "Kolor", "b"), Wariant(id3, "Kolor", "c"));
            // Blocked after joining the model, so id3 must drop out of its combinations.
            Sql("UPDATE tw__Towar SET tw_Zablokowany = 1 WHERE tw_Id = ?", id3);
            UstawZmiany(id1, new DateTime(2023, 1, 1));
            UstawZmiany(id2, new DateTime(2024, 6, 1));
            UstawZmiany(id3, new DateTime(2022, 1, 1));

            var lista = T.PobierzLinkerProducts();

            Assert.False(Assert.Single(lista, l => l.ProductData.ErpID == ukryty).ProductData.Active);
            var mod = lista.Single(l => l.ProductData.Reference == m);
            Assert.Equal(new[] { id1, id2 }, mod.ErpIdsOfCombinations.OrderBy(i => i));
            // The model's edit time is that of its newest active variant, id2.
            Assert.Equal(new DateTime(2024, 6, 1), mod.ProductData.ErpDateEdited);
        }

        [Fact]
        public void Znajdz_po_kodzie_kreskowym_daje_towar_z_tym_kodem_a_nie_z_takim_symbolem()
        {
            var a = Nowy(); string kod = Unik("59"); a.BarCodes.Add(kod);
            int idA = T.Dodaj(a);
            // b's symbol equals a's barcode; the barcode key must still return a.
            var b = Nowy(); b.Reference = kod;
            T.Dodaj(b);

            var tw = T.Znajdz(kod, ERozpoznajTowarWg.KodKreskowy);
            Assert.Equal(idA, (int)tw.Identyfikator);
            tw.Zamknij();
            Assert.Equal(idA, T.CzyIstniejeAsor(a, ERozpoznajTowarWg.KodKreskowy));
        }

        [Fact]
        public void Znajdz_odrzuca_klucz_niejednoznaczny_za_dlugi_i_pusty()
        {
            var a = Nowy(); var b = Nowy(); b.Name = a.Name;
            T.Dodaj(a); T.Dodaj(b);
            // An ambiguous name throws with the count in the message, while CzyIstnieje gives -1.
            Assert.Contains("kilka towarów (2)", Assert.Throws<SystemException>(() => T.Znajdz(a.Name, ERozpoznajTowarWg.NazwaTowaru)).Message);
            Assert.Equal(-1, T.CzyIstnieje(a.Name, ERozpoznajTowarWg.NazwaTowaru));
            // 21 characters is one more than a symbol holds, and the lookup throws.
            Assert.Throws<SystemException>(() => T.Znajdz(new string('X', 21), ERozpoznajTowarWg.Symbol));
            Assert.Throws<Exception>(() => T.CzyIstnieje(""));
            // The product overload throws when the product has no value for the key.
            Assert.Throws<Exception>(() => T.Znajdz(new LinkerProductBase(), ERozpoznajTowarWg.KodKreskowy));
        }

        [Fact]
        public void DodajCeche_bierze_id_z_ins_ident_skraca_nazwe_a_cecha_przypieta_raz()
        {
            // New feature ids come from this ins_ident counter: with value N the feature gets N
            // and the counter becomes N + 1.
            int licznik = Convert.ToInt32(Sql("SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'sl_CechaTw'"));
            // Over 50 characters and with an apostrophe, to check cutting and quoting.
            string dluga = Unik("Cecha'") + new string('x', 50);
            Assert.True(T.DodajCeche(dluga));
            Assert.Equal(licznik, T.PobierzIdCechy(dluga));
            Assert.Equal(dluga.Substring(0, 50), T.PobierzCeche(licznik));
            Assert.Equal(licznik + 1, Convert.ToInt32(Sql("SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'sl_CechaTw'")));

            int id = T.Dodaj(Nowy());
            T.DodajCecheDoTowaru(id, dluga);
            // Attaching the same feature twice leaves one link row.
            T.DodajCecheDoTowaru(id, dluga);
            Assert.Equal(1L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM tw_CechaTw WHERE cht_IdTowar = ? AND cht_IdCecha = ?", id, licznik)));
        }

        [Fact]
        public void Dodaj_przycina_i_czysci_dane_liczy_stawke_ulamkowa_objetosc_i_nie_powtarza_cech()
        {
            // 10 + 12 = 22 characters, cut to the first 20.
            string s = Unik("TT") + "ABCDEFGHIJKL";
            // "Kubek® " (7) + 22 + 40 = 69 characters. The name is cut to 50, then ® is removed,
            // leaving 49.
            string nazwa = "Kubek® " + s + new string('x', 40);
            // The fraction 0.08 becomes rate 8, and a blank unit becomes "szt.".
            var p = new LinkerProductBase { Reference = s, Name = nazwa, TaxRate = 0.08m, Unity = " ", Height = 200, Width = 50, Depth = 10 };
            p.FeaturesForDescription.Add(D("Kolor", "biały"));
            // The same feature in another case is written once.
            p.FeaturesForDescription.Add(D("kolor", "BIAŁY"));
            int id = T.Dodaj(p);

            var k = T.Konwertuj(id);
            Assert.Equal(s.Substring(0, 20), k.Reference);
            Assert.Equal(nazwa.Substring(0, 50).Replace("®", ""), k.Name);
            Assert.Equal(8m, k.TaxRate);
            Assert.Equal("szt.", k.Unity);
            Assert.Single(k.FeaturesForDescription);
            // Volume 200 × 50 × 10 = 100 000 is stored divided by 1 000 000, as 0.1.
            Assert.Equal(0.1m, Convert.ToDecimal(Sql("SELECT tw_Objetosc FROM tw__Towar WHERE tw_Id = ?", id)));
            Assert.Throws<Exception>(() => T.Dodaj(new LinkerProductBase { Name = "Bez symbolu" }));
        }

        [Fact]
        public void Aktualizuj_wariantu_zostawia_nazwe_gdy_ustawienia_tak_mowia()
        {
            var v = Nowy(); int id = T.Dodaj(v);
            Model(Unik("Model "), Wariant(id, "Kolor", "a"));
            // With this option on, an update keeps a variant's name, even against an empty one,
            // while the price still changes.
            U.Towary_NieZmieniajNazwWariantowSubiekcie = true;
            Assert.True(T.Aktualizuj(id, new LinkerProductBase { Reference = v.Reference, Name = "", PriceSell = 99m }));
            Assert.Equal(v.Name, T.PobierzNazwe(id));
            Assert.Equal(99m, T.PobierzPodstawowe(id).PriceSell);
        }

        [Fact]
        public void Stan_z_rezerwacjami_liczy_sie_od_zera_na_kazdym_magazynie()
        {
            int id = T.Dodaj(Nowy());
            string sym2 = Unik("M");
            // The new warehouse takes the next id after the highest one.
            Sql("INSERT INTO sl_Magazyn (mag_Id, mag_Symbol, mag_Nazwa) SELECT MAX(mag_Id) + 1, ?, ? FROM sl_Magazyn", sym2, "Magazyn " + sym2);
            int mag2 = Convert.ToInt32(Sql("SELECT mag_Id FROM sl_Magazyn WHERE mag_Symbol = ?", sym2));
            string sym1 = (string)Sql("SELECT mag_Symbol FROM sl_Magazyn WHERE mag_Id = ?", U.MagazynId);
            // Session warehouse: 10 with 3 reserved; second warehouse: 2 with 5 reserved.
            Sql("REPLACE INTO tw_Stan (st_TowId, st_MagId, st_Stan, st_StanRez) VALUES (?, ?, 10, 3), (?, ?, 2, 5)", id, U.MagazynId, id, mag2);
            try
            {
                // Without reservations the total is 10 + 2 = 12.
                Assert.Equal(12m, T.PobierzStanSumaryczny(id, new List<string> { sym1, sym2 }, out _));
                U.Stany_UwzgledniajRezerwacje = true;
                // With reservations each warehouse counts from zero. That gives 10 - 3 = 7, and 2
                // - 5 gives 0 rather than -3, so the sum is 7.
                Assert.Equal(7m, T.PobierzStanSumaryczny(id, new List<string> { sym1, sym2 }, out _));
                Assert.Equal(0m, T.PobierzStan(id, sym2, out _));
            }
            finally
            {
                // the sample company has one warehouse; other tests count on that
                Sql("DELETE FROM tw_Stan WHERE st_MagId = ?", mag2);
                Sql("DELETE FROM sl_Magazyn WHERE mag_Id = ?", mag2);
            }
        }
    }
}
