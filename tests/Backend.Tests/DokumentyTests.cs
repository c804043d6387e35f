/*
 * Runs ZamowieniaHelper against the sample company database shared through BazaFixture. Each test
 * builds a shop order and prepares a document with Przygotuj or PrzygotujDlaMsAllegro. It adds
 * positions, transport, payment and delivery address, saves with Zapisz, and reads dok__Dokument
 * and dok_Pozycja back with SQL. Every order, customer symbol and added service name carries a
 * fresh counter value, so tests do not hit each other's rows. Tests that stop before saving call
 * Skasuj, so the shared helper holds no half-built document for the next test.
 */
using System;
using System.Linq;
using System.Threading;
using LinkerObjects;
using TalneNia;
using TalneNia.EnumsDlaComboBox;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// ZamowieniaHelper: orders from the shop made into ERP documents on the sample company, checked
    /// in the rows that the documents were saved to.
    /// </summary>
    [Collection("Baza")]
    public class DokumentyTests
    {
        /// <summary>
        /// Static, so numbers stay unique across test instances, since xUnit builds a new class
        /// instance per test; Interlocked.Increment makes the first order 700001.
        /// </summary>
        private static int licznik = 700000;
        private readonly BazaFixture f;
        /// <summary>
        /// The fixture's shared helper, so the document it is preparing carries over from one test
        /// to the next.
        /// </summary>
        private readonly ZamowieniaHelper z;

        public DokumentyTests(BazaFixture f)
        {
            this.f = f;
            z = f.Sgt.Zamowienia;
        }

        /// <summary>
        /// The order's ShopID, number, customer symbol (ShopRef, saved as kh_Symbol), name and
        /// e-mail all use one fresh counter value; the date defaults to today and the address is
        /// Polish.
        /// </summary>
        private static LinkerOrder Zamowienie(DateTime? data = null)
        {
            int n = Interlocked.Increment(ref licznik);
            return new LinkerOrder
            {
                ShopID = n, ShopOrderNumber = "DT/" + n, Date = data ?? DateTime.Today, Currency = "PLN", Note = "Zamówienie " + n,
                PaymentType = "Przelew 7 dni",
                Customer = new LinkerCustomer
                {
                    ShopRef = "DT" + n, CompanyName = "", FirstName = "Anna", LastName = "Nowak" + n, Email = "dt" + n + "@example.com", VatID = "",
                    Address = new LinkerAddress { Name = "Anna Nowak" + n, Name1Line = "ul. Testowa " + n, PostCode = "00-950", City = "Warszawa", Country = "PL", VAT_ID = "" }
                }
            };
        }

        /// <summary>
        /// Quantity and unit net/gross prices before and after the discount, for the row overload
        /// of DodajPozycje.
        /// </summary>
        private static LinkerOrderRow Wiersz(decimal ilosc, decimal netto, decimal brutto, decimal nettoPoRabacie, decimal bruttoPoRabacie) => new LinkerOrderRow
        {
            Quantity = ilosc, UnitPriceNetto_NoDiscount = netto, UnitPriceBrutto_NoDiscount = brutto,
            UnitPriceNetto_WithDiscount = nettoPoRabacie, UnitPriceBrutto_WithDiscount = bruttoPoRabacie
        };

        /// <summary>
        /// Saves the order with one position (product 1, one piece, 20 net, 24.60 gross) and
        /// returns the document id, or 0 when that order was saved before.
        /// </summary>
        private int Zapisane(LinkerOrder o)
        {
            z.Przygotuj(o);
            z.DodajPozycje(1, 1, 20m, 24.60m);
            return z.Zapisz(o);
        }

        /// <summary>
        /// The column name goes into the SQL text, so only the fixed names written in these tests
        /// belong here; the id is passed as a parameter.
        /// </summary>
        private object Dok(string kolumna, int id) => f.Skalar("SELECT " + kolumna + " FROM dok__Dokument WHERE dok_Id = ?", id);

        private object Poz(string kolumna, int id, int lp) => f.Skalar("SELECT " + kolumna + " FROM dok_Pozycja WHERE ob_DokId = ? AND ob_Lp = ?", id, lp);

        [Fact]
        public void Przygotuj_i_Zapisz_zapisuja_ZK_klienta_z_ustawieniami()
        {
            // Settings are changed on a connection of its own from f.Polacz(), closed in finally,
            // rather than on the shared f.Sgt.
            var sgt = f.Polacz();
            try
            {
                sgt.Ustawienia.KategoriaDokId = 3;
                sgt.Ustawienia.RezerwujStanyZK = true;
                var o = Zamowienie(DateTime.Today.AddDays(-1));
                o.Currency = "eur";
                sgt.Zamowienia.Przygotuj(o);
                sgt.Zamowienia.DodajPozycje(1, 2, 20m, 24.60m);
                // Expected: 2 pieces × 24.60 = 49.20 gross; lower-case "eur" is saved as EUR,
                // yesterday's order date becomes the issue date, and ShopID and number fill the
                // original number and subtitle.
                int id = sgt.Zamowienia.Zapisz(o);

                Assert.True(id > 0);
                Assert.Equal(16, Dok("dok_Typ", id));
                Assert.StartsWith("ZK ", (string)Dok("dok_NrPelny", id));
                Assert.Equal(o.ShopID + " " + o.ShopOrderNumber, Dok("dok_NrPelnyOryg", id));
                Assert.Equal(o.ShopID.ToString(), Dok("dok_Podtytul", id));
                Assert.Equal(f.Skalar("SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = ?", o.Customer.ShopRef), Dok("dok_PlatnikId", id));
                Assert.Equal(1, Dok("dok_MagId", id));
                Assert.Equal(3, Dok("dok_KatId", id));
                Assert.Equal(o.Date, Dok("dok_DataWyst", id));
                Assert.Equal(o.Note, Dok("dok_Uwagi", id));
                Assert.Equal("EUR", Dok("dok_Waluta", id));
                Assert.Equal(true, Dok("dok_Rezerwacja", id));
                Assert.Equal(49.20m, Dok("dok_WartBrutto", id));
            }
            finally
            {
                sgt.Zakoncz();
            }
        }

        [Fact]
        public void Przygotuj_odrzuca_walute_nieznana_w_Subiekcie()
        {
            var o = Zamowienie();
            o.Currency = "xyz";
            // The message carries the currency upper-cased and in quotes.
            var e = Assert.Throws<Exception>(() => z.Przygotuj(o));
            Assert.Contains("\"XYZ\"", e.Message);
            z.Skasuj();
        }

        [Theory]
        [InlineData("ZK", EDocTypes.Faktura, 16, "ZK ")]
        [InlineData("FS", EDocTypes.Paragon, 2, "FS ")]
        [InlineData("PA", EDocTypes.Faktura, 21, "PA ")]
        [InlineData("PAi", EDocTypes.Faktura, 21, "PAi ")]
        [InlineData("WZ", EDocTypes.Faktura, 11, "WZ ")]
        [InlineData("WZv", EDocTypes.Faktura, 11, "WZv ")]
        [InlineData("AutoFsPai", EDocTypes.Paragon, 21, "PAi ")]
        [InlineData("AutoFsPai", EDocTypes.Faktura, 2, "FS ")]
        [InlineData("AutoFsPa", EDocTypes.Paragon, 21, "PA ")]
        [InlineData("AutoFsPa", EDocTypes.Faktura, 2, "FS ")]
        public void PrzygotujDlaMsAllegro_zapisuje_dokument_wybranego_rodzaju(string typ, EDocTypes rodzaj, int dokTyp, string symbol)
        {
            var o = Zamowienie();
            o.SellDocType = rodzaj;
            // InlineData can only pass constants, so the TypyDokumentow field is fetched by name
            // through reflection. With AutoFsPai and AutoFsPa the order's SellDocType decides:
            // Paragon gives type 21 (PAi or PA), Faktura gives FS (type 2).
            z.PrzygotujDlaMsAllegro(o, (TypyDokumentow)typeof(TypyDokumentow).GetField(typ).GetValue(null));
            z.DodajPozycje(1, 1, 20m, 24.60m);
            int id = z.Zapisz(o);

            Assert.True(id > 0);
            Assert.Equal(dokTyp, Dok("dok_Typ", id));
            Assert.StartsWith(symbol, (string)Dok("dok_NrPelny", id));
            // In this path the subtitle is the shop order number, not the ShopID as with
            // Przygotuj, and the order date becomes the sale date.
            Assert.Equal(o.ShopOrderNumber, Dok("dok_Podtytul", id));
            Assert.Equal(o.Date, Dok("dok_DataSprzedazy", id));

            // Preparing and saving the same order again gives 0, since its document already
            // exists.
            z.PrzygotujDlaMsAllegro(o, (TypyDokumentow)typeof(TypyDokumentow).GetField(typ).GetValue(null));
            z.DodajPozycje(1, 1, 20m, 24.60m);
            Assert.Equal(0, z.Zapisz(o));
        }

        [Fact]
        public void DodajPozycje_z_wiersza_ustawia_ilosc_ceny_rabat_i_stawke_0_gdy_netto_rowne_brutto()
        {
            var o = Zamowienie();
            z.Przygotuj(o);
            // First row: 24.60 gross cut to 22.14 is a 10% discount, and 3 × 22.14 = 66.42. The
            // second row, with net equal to gross, gets the 0% VAT rate.
            z.DodajPozycje(1, Wiersz(3, 20m, 24.60m, 18m, 22.14m));
            z.DodajPozycje(2, Wiersz(1, 10m, 10m, 10m, 10m));
            int id = z.Zapisz(o);

            Assert.Equal(3m, Poz("ob_Ilosc", id, 1));
            Assert.Equal(24.60m, Poz("ob_CenaBruttoPrzed", id, 1));
            Assert.Equal(22.14m, Poz("ob_CenaBrutto", id, 1));
            Assert.Equal(10m, Poz("ob_Rabat", id, 1));
            Assert.Equal(66.42m, Poz("ob_WartBrutto", id, 1));
            Assert.Equal(f.Skalar("SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Stawka = 0"), Poz("ob_VatId", id, 2));
            Assert.Equal(10m, Poz("ob_WartBrutto", id, 2));
            // With a row, id -1 throws; the price overload in the next test skips it instead.
            Assert.Throws<Exception>(() => z.DodajPozycje(-1, Wiersz(1, 1m, 1m, 1m, 1m)));
        }

        [Fact]
        public void DodajPozycje_towaru_z_opakowaniem_dzieli_ceny_na_obie_pozycje()
        {
            var o = Zamowienie();
            int idTw = f.Sgt.Towary.DodajUsluge("DTW" + o.ShopID, "Woda " + o.ShopID, 10m);
            int idOp = f.Sgt.Towary.DodajUsluge("DTO" + o.ShopID, "Skrzynka " + o.ShopID, 5m);
            f.Skalar("INSERT INTO tw_OpakowanieZwrotne (toz_IdTowar, toz_IdOpakowania) VALUES (?, ?)", idTw, idOp);
            z.Przygotuj(o);
            // Product idTw has idOp as its returnable packaging, so one call makes two positions.
            // Each has half of the 24.60 gross unit price (12.30) and the same quantity of 2,
            // giving 4 × 12.30 = 49.20.
            z.DodajPozycje(idTw, Wiersz(2, 20m, 24.60m, 20m, 24.60m));
            Assert.Equal(2, z.IlePozycji());
            int id = z.Zapisz(o);

            Assert.Equal(idOp, Poz("ob_TowId", id, 2));
            Assert.Equal(12.30m, Poz("ob_CenaBrutto", id, 1));
            Assert.Equal(12.30m, Poz("ob_CenaBrutto", id, 2));
            Assert.Equal(2m, Poz("ob_Ilosc", id, 2));
            Assert.Equal(49.20m, Dok("dok_WartBrutto", id));
        }

        [Fact]
        public void DodajPozycje_z_cenami_ustawia_ilosc_ceny_i_stawke_0_gdy_netto_rowne_brutto()
        {
            var o = Zamowienie();
            z.Przygotuj(o);
            // Four calls give three positions: id -1 is left out without an error. The zero-priced
            // call for product 1 still ends with 20 net / 24.60 gross at 23% VAT, so zero prices
            // do not zero the position. The first call gives 2 × 50 = 100 gross.
            z.DodajPozycje(2, 2, 40.65m, 50m);
            z.DodajPozycje(1, 1, 7m, 7m);
            z.DodajPozycje(-1, 1, 7m, 7m);
            z.DodajPozycje(1, 1, 0m, 0m);
            int id = z.Zapisz(o);

            Assert.Equal(3L, f.Skalar("SELECT COUNT(*) FROM dok_Pozycja WHERE ob_DokId = ?", id));
            Assert.Equal(2m, Poz("ob_Ilosc", id, 1));
            Assert.Equal(100m, Poz("ob_WartBrutto", id, 1));
            Assert.Equal(f.Skalar("SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Stawka = 0"), Poz("ob_VatId", id, 2));
            Assert.Equal(7m, Poz("ob_WartBrutto", id, 2));
            Assert.Equal(f.Skalar("SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Stawka = 23"), Poz("ob_VatId", id, 3));
            Assert.Equal((20m, 24.60m), ((decimal)Poz("ob_WartNetto", id, 3), (decimal)Poz("ob_WartBrutto", id, 3)));
        }

        [Fact]
        public void DodajPozycje_JakoUslugaJednorazowa_skraca_nazwe_i_opisuje_atrybuty()
        {
            var o = Zamowienie();
            var p = new LinkerProductOnOrder { Reference = "REF-" + o.ShopID, Name = "Bardzo długa nazwa produktu, którego nie ma w Subiekcie" };
            p.AttributeNames.Add("Kolor");
            p.AttributeValues.Add("czerwony");
            var w = Wiersz(2, 10m, 12.30m, 10m, 12.30m);
            w.Product = p;
            z.Przygotuj(o);
            // The position has no product id, and its name "(REF-n) name" is cut to the first 50
            // characters. The description holds the full name and one "name: value" line per
            // attribute, each ending in a newline.
            z.DodajPozycje_JakoUslugaJednorazowa(w);
            int id = z.Zapisz(o);

            string nazwa = "(" + p.Reference + ") " + p.Name;
            Assert.Equal(DBNull.Value, Poz("ob_TowId", id, 1));
            Assert.Equal(nazwa.Substring(0, 50), Poz("ob_UslJednNazwa", id, 1));
            Assert.Equal(nazwa + Environment.NewLine + "Kolor: czerwony" + Environment.NewLine, Poz("ob_Opis", id, 1));
            Assert.Equal(24.60m, Poz("ob_WartBrutto", id, 1));
        }

        [Fact]
        public void DodajUslugeTransportu_znajduje_przewoznika_albo_dodaje_usluge()
        {
            var o = Zamowienie();
            o.Carrier = "Kurier";
            o.CarrierCostsNetto = 16.26m;
            o.CarrierCostsBrutto = 20m;
            z.Przygotuj(o);
            z.DodajPozycje(1, 1, 20m, 24.60m);
            // The sample data already has a service named Kurier, which is used here, so the total
            // is 24.60 + 20 = 44.60. A carrier unknown in the database gets a new service under
            // its own name, as the second order shows, which has only the transport position.
            z.DodajUslugeTransportu(o);
            int id = z.Zapisz(o);
            Assert.Equal(f.Skalar("SELECT tw_Id FROM tw__Towar WHERE tw_Nazwa = 'Kurier'"), Poz("ob_TowId", id, 2));
            Assert.Equal(16.26m, Poz("ob_WartNetto", id, 2));
            Assert.Equal(20m, Poz("ob_WartBrutto", id, 2));
            Assert.Equal(44.60m, Dok("dok_WartBrutto", id));

            var o2 = Zamowienie();
            o2.Carrier = "Przewoźnik " + o2.ShopID;
            o2.CarrierCostsNetto = 10m;
            o2.CarrierCostsBrutto = 12.30m;
            z.Przygotuj(o2);
            z.DodajUslugeTransportu(o2);
            int id2 = z.Zapisz(o2);
            Assert.Equal(f.Skalar("SELECT tw_Id FROM tw__Towar WHERE tw_Nazwa = ?", o2.Carrier), Poz("ob_TowId", id2, 1));
            Assert.Equal(12.30m, Poz("ob_WartBrutto", id2, 1));
        }

        [Theory]
        [InlineData(0, "dok_PlatKredyt", "dok_PlatKredytId")]
        [InlineData(1, "dok_PlatKarta", "dok_PlatKartaId")]
        [InlineData(3, "dok_PlatRaty", "dok_PlatRatyId")]
        [InlineData(98, "dok_PlatPrzelew", null)]
        [InlineData(99, "dok_PlatGotowka", null)]
        public void DodajFormePlatnosci_przypisuje_kwote_do_zaplaty_rodzajowi_formy(int typFormy, string kolumnaKwoty, string kolumnaId)
        {
            // Makes sure one payment form of this fp_Typ exists, adding id 900 + type only when
            // none does; the order then names it upper-cased, so the name match ignores case.
            f.Skalar("INSERT INTO sl_FormaPlatnosci (fp_Id, fp_Nazwa, fp_Termin, fp_Typ) SELECT ?, ?, 0, ? FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM sl_FormaPlatnosci WHERE fp_Typ = ?)",
                900 + typFormy, "Forma " + typFormy, typFormy, typFormy);
            int idFormy = (int)f.Skalar("SELECT fp_Id FROM sl_FormaPlatnosci WHERE fp_Typ = ? ORDER BY fp_Id LIMIT 1", typFormy);
            var o = Zamowienie();
            o.PaymentType = ((string)f.Skalar("SELECT fp_Nazwa FROM sl_FormaPlatnosci WHERE fp_Id = ?", idFormy)).ToUpper();
            z.Przygotuj(o);
            z.DodajPozycje(1, 1, 20m, 24.60m);
            // The stored amount is the document's 24.60 gross, not the 1000 passed. Only types 0,
            // 1 and 3, which have an id column, also store the form's id, and the form's name ends
            // the notes.
            z.DodajFormePlatnosci(o, 1000m);
            int id = z.Zapisz(o);

            Assert.Equal(24.60m, Dok(kolumnaKwoty, id));
            if (kolumnaId != null)
                Assert.Equal(idFormy, Dok(kolumnaId, id));
            Assert.EndsWith("Forma płatności: " + o.PaymentType, (string)Dok("dok_Uwagi", id));
        }

        [Fact]
        public void DodajFormePlatnosci_odrzuca_forme_nieznana_w_Subiekcie()
        {
            var o = Zamowienie();
            o.PaymentType = "Bitcoin";
            z.Przygotuj(o);
            // The note is appended even though the call throws.
            var e = Assert.Throws<Exception>(() => z.DodajFormePlatnosci(o, 0m));
            Assert.Contains("Bitcoin", e.Message);
            Assert.EndsWith("Forma płatności: Bitcoin", z.Zamowienie.Uwagi);
            z.Skasuj();
        }

        [Fact]
        public void DodajAdresDostawy_uzywa_adresu_juz_zapisanego()
        {
            var o = Zamowienie();
            o.DeliveryAddress = new LinkerAddress { Name = "Jan Kowalski", Name1Line = "ul. Leśna", Name2Line = "7", PostCode = "31-100", City = "Kraków", Country = "Polska" };
            z.Przygotuj(o);
            // The document points to address 4 and the customer gets no type-3 address of its own,
            // so an address already in the database is reused rather than added.
            z.DodajAdresDostawy(o);
            Assert.Equal(4, z.Zamowienie.AdresDostawyId);
            z.DodajPozycje(1, 1, 20m, 24.60m);
            int id = z.Zapisz(o);

            Assert.Equal(4, Dok("dok_AdresDostawyId", id));
            Assert.Equal(0L, f.Skalar("SELECT COUNT(*) FROM adr__Ewid WHERE adr_TypAdresu = 3 AND adr_IdObiektu = ?", Dok("dok_PlatnikId", id)));
        }

        [Fact]
        public void DodajAdresDostawy_dodaje_klientowi_nowy_adres()
        {
            var o = Zamowienie();
            o.DeliveryAddress = new LinkerAddress { Name = "Odbiorca " + o.ShopID, Name1Line = "ul. Nowa 1", Name2Line = "", PostCode = "80-001", City = "Gdańsk", Country = "PL", PhoneMobile = "501000000" };
            z.Przygotuj(o);
            z.DodajAdresDostawy(o);
            // AdresDostawyId is an adr_Historia id, not an adr__Ewid id: the checks below read the
            // street from that history row and follow it to a type-3 address owned by the
            // document's payer.
            int adres = z.Zamowienie.AdresDostawyId;
            z.DodajPozycje(1, 1, 20m, 24.60m);
            int id = z.Zapisz(o);

            Assert.Equal(adres, Dok("dok_AdresDostawyId", id));
            Assert.Equal("ul. Nowa 1", f.Skalar("SELECT adrh_Ulica FROM adr_Historia WHERE adrh_Id = ?", adres));
            Assert.Equal(Dok("dok_PlatnikId", id), f.Skalar("SELECT adr_IdObiektu FROM adr__Ewid JOIN adr_Historia ON adrh_IdAdresu = adr_Id WHERE adrh_Id = ? AND adr_TypAdresu = 3", adres));
        }

        [Fact]
        public void DodajAdresDostawy_zapisuje_adres_zagraniczny_z_jego_panstwem()
        {
            var o = Zamowienie();
            o.DeliveryAddress = new LinkerAddress { Name = "Empfänger " + o.ShopID, Name1Line = "Hauptstraße 5", PostCode = "10115", City = "Berlin", Country = "DE" };
            z.Przygotuj(o);
            // The code DE is matched by its EU code in sl_Panstwo, and that id is stored with the
            // address version.
            z.DodajAdresDostawy(o);

            Assert.Equal(f.Skalar("SELECT pa_Id FROM sl_Panstwo WHERE pa_KodPanstwaUE = 'DE'"),
                f.Skalar("SELECT adrh_IdPanstwo FROM adr_Historia WHERE adrh_Id = ?", z.Zamowienie.AdresDostawyId));
            z.Skasuj();
        }

        [Fact]
        public void UstawKwoteDoZaplaty_rozklada_rabat_na_pozycje()
        {
            var o = Zamowienie();
            z.Przygotuj(o);
            z.DodajPozycje(1, 1, 20m, 24.60m);
            z.DodajPozycje(2, 1, 40.65m, 50m);
            // 74.60 gross cut to 70, with each position taking its share: the first gets 24.60 ×
            // 70 / 74.60 = 23.08 and the second 46.92, so the positions still add up to 70.
            z.UstawKwoteDoZaplaty(70m);
            Assert.Equal(70m, (decimal)z.Zamowienie.KwotaDoZaplaty);
            int id = z.Zapisz(o);

            Assert.Equal(70m, Dok("dok_WartBrutto", id));
            Assert.Equal(70m, f.Skalar("SELECT SUM(ob_WartBrutto) FROM dok_Pozycja WHERE ob_DokId = ?", id));
            Assert.Equal(23.08m, Poz("ob_WartBrutto", id, 1));
        }

        [Fact]
        public void UstawStatusZK_wg_statusu_i_wg_nazwy_ustawia_rezerwacje()
        {
            var o = Zamowienie();
            z.Przygotuj(o);
            z.DodajPozycje(1, 1, 20m, 24.60m);
            // Status by object or by name; a name matching no status changes nothing, so the
            // Rezerwuj set just before it is what gets saved.
            z.UstawStatusZK(StatusyZK.Rezerwuj);
            Assert.True(z.Zamowienie.Rezerwacja);
            z.UstawStatusZK(StatusyZK.Nierezerwuj.Nazwa);
            Assert.False(z.Zamowienie.Rezerwacja);
            z.UstawStatusZK(StatusyZK.Rezerwuj.Nazwa);
            z.UstawStatusZK("nieznany status");
            int id = z.Zapisz(o);

            Assert.Equal(true, Dok("dok_Rezerwacja", id));
        }

        [Fact]
        public void IlePozycji_liczy_pozycje_dokumentu()
        {
            z.Przygotuj(Zamowienie());
            Assert.Equal(0, z.IlePozycji());
            z.DodajPozycje(1, 1, 20m, 24.60m);
            z.DodajPozycje(2, 1, 40.65m, 50m);
            Assert.Equal(2, z.IlePozycji());
            z.Skasuj();
        }

        [Fact]
        public void Zapisz_zamowienia_o_zapisanym_juz_numerze_oryginalnym_daje_0()
        {
            var o = Zamowienie();
            Assert.True(Zapisane(o) > 0);
            // The second save returns 0 and leaves no document in preparation. It adds neither a
            // document nor a customer, so both counts stay at 1.
            Assert.Equal(0, Zapisane(o));

            Assert.Null(z.Zamowienie);
            Assert.Equal(1L, f.Skalar("SELECT COUNT(*) FROM dok__Dokument WHERE dok_NrPelnyOryg = ?", o.ShopID + " " + o.ShopOrderNumber));
            Assert.Equal(1L, f.Skalar("SELECT COUNT(*) FROM kh__Kontrahent WHERE kh_Symbol = ?", o.Customer.ShopRef));
        }

        [Fact]
        public void Skasuj_porzuca_niezapisany_dokument()
        {
            var o = Zamowienie();
            z.Przygotuj(o);
            z.DodajPozycje(1, 1, 20m, 24.60m);
            z.Skasuj();

            Assert.Null(z.Zamowienie);
            // The subtitle holds the ShopID, so no row with it means nothing was written.
            Assert.Equal(0L, f.Skalar("SELECT COUNT(*) FROM dok__Dokument WHERE dok_Podtytul = ?", o.ShopID.ToString()));
        }

        [Fact]
        public void ZnajdzWgNrOryg_szuka_po_numerze_podtytule_i_numerze_z_dopiskiem()
        {
            var o = Zamowienie();
            int id = Zapisane(o);
            string nr = o.ShopID + " " + o.ShopOrderNumber;

            // Found by the full original number, by the ShopID alone (the subtitle), and by the
            // number after "(2)" is appended to it; Value is the document's full number.
            var r = z.ZnajdzWgNrOryg(nr);
            Assert.Equal(id, r.ID);
            Assert.Equal(Dok("dok_NrPelny", id), r.Value);
            Assert.Equal(id, z.ZnajdzWgNrOryg(o.ShopID.ToString()).ID);
            f.Skalar("UPDATE dok__Dokument SET dok_NrPelnyOryg = ? WHERE dok_Id = ?", nr + "(2)", id);
            Assert.Equal(id, z.ZnajdzWgNrOryg(nr).ID);
            // With 2 as the second argument (FS in the theory above), or 16 (ZK) with 99 as the
            // third, this ZK is not found.
            Assert.Null(z.ZnajdzWgNrOryg(nr, 2));
            Assert.Null(z.ZnajdzWgNrOryg(nr, 16, 99));
        }

        [Fact]
        public void PobierzZKz30Dni_podaje_ZK_z_ostatnich_30_dni()
        {
            var nowe = Zamowienie(DateTime.Today.AddDays(-10));
            var stare = Zamowienie(DateTime.Today.AddDays(-40));
            int id = Zapisane(nowe);
            Zapisane(stare);

            // An order dated 10 days back is listed with its id and full number; one dated 40 days
            // back is not.
            var lista = z.PobierzZKz30Dni();
            var zk = lista.Single(x => x.ShopID == nowe.ShopID);
            Assert.Equal(id, zk.ErpID);
            Assert.Equal(Dok("dok_NrPelny", id), zk.ErpOrderNumber);
            Assert.DoesNotContain(lista, x => x.ShopID == stare.ShopID);
        }

        [Fact]
        public void PobierzStatusFlaga_czyta_flage_dokumentu()
        {
            int id = Zapisane(Zamowienie());
            // No flag gives null, and once dok_FlagaId points to the 'Wysłane' flag the call gives
            // that text; an id with no document gives null.
            Assert.Null(z.PobierzStatusFlaga(id));
            f.Skalar("UPDATE dok__Dokument SET dok_FlagaId = (SELECT flg_Id FROM fl__Flagi WHERE flg_Text = ?) WHERE dok_Id = ?", "Wysłane", id);
            Assert.Equal("Wysłane", z.PobierzStatusFlaga(id));
            Assert.Null(z.PobierzStatusFlaga(-1));
        }

        [Fact]
        public void PrzypiszFlage_bez_licencji_na_flagi_nie_zmienia_dokumentu()
        {
            int id = Zapisane(Zamowienie());
            var dok = z.Zamowienie;
            // Without a flags licence the call leaves dok_FlagaId empty and keeps the same
            // document object in the helper.
            z.PrzypiszFlage(id, "Wysłane");

            Assert.Same(dok, z.Zamowienie);
            Assert.Equal(DBNull.Value, Dok("dok_FlagaId", id));
        }
    }
}
