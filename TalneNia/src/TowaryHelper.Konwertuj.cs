/*
 * Converts an ERP product into a LinkerProductBase, copying its id, tax rate, unit, barcode,
 * texts, supplier and manufacturer, custom fields, dimensions, images, attributes and buy and sell
 * prices. Settings in SGTHelper.Ustawienia decide whether the active flag is copied, how many
 * images are taken and which price levels are read. Supplier and manufacturer are loaded as
 * separate Kontrahent objects and closed afterwards. A failed load is reported through Worker when
 * it is set, and conversion continues without those fields. A null product yields null.
 */
using InsERT;
using LinkerObjects;
using System;
using System.Data;
using System.Linq;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Konwersja towaru ERP na towar Linkera
        /// </summary>
        /// <param name="tw">Obiekt towaru ERP</param>
        public LinkerProductBase Konwertuj(InsERT.Towar tw, bool pobierzZdjecia = true)
        {

            if (tw != null)
            {
                LinkerProductBase f = new LinkerProductBase();
                if (SGTHelper.Ustawienia.Towary_SynchronizujZnacznikDoSklepu)
                    f.Active = tw.Aktywny;
                f.ErpID = tw.Identyfikator;

                // First throws when no VAT rate matches SprzedazVatId, so such a product cannot be
                // converted.
                var stv = SGTHelper.StawkiVAT().Where(s => s.ID == (tw.SprzedazVatId)).First();
                // Rates below 1 are taken as fractions and scaled to percent, so 0.23 becomes 23
                // while 23 stays 23; a zero rate stays 0.
                f.TaxRate = (stv.Stawka < 1) ? stv.Stawka * 100 : stv.Stawka;

                f.Unity = tw.SprzedazJm;
                try
                {
                    // Any exception while reading the primary barcode is swallowed, and BarCodes
                    // is then left without it.
                    f.BarCodes.Add(tw.KodyKreskowe.Podstawowy);
                }
                catch (Exception) { }

                f.Reference = tw.Symbol;
                f.Name = tw.Nazwa;
                // Line breaks are turned into HTML breaks for display in the shop.
                f.DescriptionShort = tw.Opis.Replace(Environment.NewLine, "<br />");

                f.ErpDateEdited = OstatniaZmianaTowaru(tw.Identyfikator);
                // DostawcaId can hold DBNull, and only a real id leads to a load.
                if (!DBNull.Value.Equals(tw.DostawcaId))
                {
                    Kontrahent dostawca = null;
                    try
                    {
                        dostawca = SGTHelper.Klienci.KhManager.Wczytaj(tw.DostawcaId);

                        f.SupplierName = dostawca.Nazwa;
                        f.SupplierReference = dostawca.Symbol;

                    }
                    catch (Exception Ex)
                    {
                        if (Worker!=null) Worker.ReportProgress(-1, new WiadomoscLoga($"Błąd podczas wczytywania dostawcy towaru {tw.Nazwa} ({tw.Symbol}): {Ex.Message}", ERodzajInfo.Blad));
                    }
                    finally
                    {
                        // If Wczytaj threw, dostawca is still null and Zamknij throws; the empty
                        // catch absorbs that so the conversion goes on.
                        try
                        {
                            dostawca.Zamknij();
                        }
                        catch { }
                        dostawca = null;
                    }
                    
                }

                // Same load, report and close pattern as for the supplier, filling the
                // manufacturer fields.
                if (!DBNull.Value.Equals(tw.ProducentId))
                {
                    Kontrahent producent = null;
                    try
                    {
                        producent = SGTHelper.Klienci.KhManager.Wczytaj(tw.ProducentId);

                        f.ManufacturerName = producent.Nazwa;
                        f.ManufacturerReference = producent.Symbol;
                    }
                    catch (Exception ex)
                    {
                        if (Worker != null) Worker.ReportProgress(-1, new WiadomoscLoga($"Błąd podczas wczytywania producenta towaru {tw.Nazwa} ({tw.Symbol}): {ex.Message}", ERodzajInfo.Blad));
                    }
                    finally
                    {
                        try
                        {
                            producent.Zamknij();
                        }
                        catch { }
                        producent = null;
                    }
                }

                // Charakterystyka is checked for DBNull before Replace is called on it.
                if (!DBNull.Value.Equals(tw.Charakterystyka))
                    f.DescriptionHTML = tw.Charakterystyka.Replace(Environment.NewLine, "<br />");
                
                f.Notes = tw.Uwagi;

                f.PW1 = tw.Pole1;
                f.PW2 = tw.Pole2;
                f.PW3 = tw.Pole3;
                f.PW4 = tw.Pole4;
                f.PW5 = tw.Pole5;
                f.PW6 = tw.Pole6;
                f.PW7 = tw.Pole7;
                f.PW8 = tw.Pole8;

                // PobierzWymiary writes the dimension fields directly into f.
                PobierzWymiary(f, tw);

                if (pobierzZdjecia == true)
                {
                    // x counts every image, so only the first Towary_ZDJECIA_MAX in enumeration
                    // order are used: with a maximum of 3 and five images, the fourth and fifth
                    // are skipped. A main image counts toward the limit, and if several within it
                    // are main, the last one becomes DefaultImage.
                    int x = 0;
                    foreach (TwZdjecie zdjecie in tw.Zdjecia)
                    {
                        if (x++ < SGTHelper.Ustawienia.Towary_ZDJECIA_MAX)
                        {
                            if (zdjecie.Glowne)
                            {
                                f.DefaultImage = zdjecie.Zdjecie;
                            }
                            else
                            {
                                f.Images.Add(zdjecie.Zdjecie);
                            }
                        }
                    }
                }

                f.FeaturesForOrder = this.PobierzAtrybutyTowaru(tw);
                f.FeaturesForDescription = this.PobierzCechyTowaru(tw);
                // When no purchase price level is configured, PriceBuy is left unset.
                if (SGTHelper.Ustawienia.PoziomCenZakupu!=null)
                {
                    // Level number 999 takes CenaKartotekowa; any other number indexes Ceny and
                    // takes its net price.
                    if (SGTHelper.Ustawienia.PoziomCenZakupu.Numer == 999)
                    {
                        f.PriceBuy = tw.CenaKartotekowa;
                    }
                    else
                    {
                        var cena = tw.Ceny[SGTHelper.Ustawienia.PoziomCenZakupu.Numer];
                        f.PriceBuy = cena.Netto;
                    }
                    
                }

                // The sale price follows the same rule, with its own configured level.
                if (SGTHelper.Ustawienia.PoziomCenSprzedazy != null)
                {
                    if (SGTHelper.Ustawienia.PoziomCenSprzedazy.Numer == 999)
                    {
                        f.PriceSell = tw.CenaKartotekowa;
                    }
                    else
                    {
                        var cena = tw.Ceny[SGTHelper.Ustawienia.PoziomCenSprzedazy.Numer];
                        f.PriceSell = cena.Netto;
                    }
                    
                }

                return f;
            }
            else
            {
                return null;
            }

        }
    }
}
