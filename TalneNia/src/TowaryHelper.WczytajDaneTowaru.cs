/*
 * Copies a shop product record (preTowar) onto a Subiekt product card (tw), for both new cards and
 * updates. It runs in a fixed order: it prepares the source record, then fills in the symbol and
 * name, the unit, the features, the dimensions, and then VAT, texts, barcode, prices, supplier,
 * manufacturer and the eight user fields. A missing symbol or name, or a unit that is rejected,
 * throws out of the method. Most other failures are only logged through Worker and the remaining
 * steps go on. The method only fills tw and never saves it, but any supplier or manufacturer it
 * creates is saved right away.
 */
using InsERT;
using LinkerObjects;

using System;
using System.Collections.Generic;
using System.Linq;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        //wczytuje dane towaru do wskazanych pól (uwzględnia pola podlegające edycji w zależności od ustawień aplikacji)
        private void WczytajDaneTowaru(Towar tw, LinkerProductBase preTowar, bool aktualizacja = false)
         {
            // Called before any field of preTowar is read, so every check and copy below sees the
            // record as this call leaves it.
            PrzygotujDoZapisu(preTowar);

            // An empty symbol is allowed only when automatic symbols are on; in that case the
            // symbol already on tw is left untouched.
            if (Funkcje.CzyPusty(preTowar.Reference) && !CzyWlaczonyAutoSymbol())
                throw new Exception($"Tworzony towar nie może mieć pustego symbolu. Nadaj indeks temu produktowi na sklepie.");
            if (!Funkcje.CzyPusty(preTowar.Reference)) 
                tw.Symbol = preTowar.Reference;

            // The name and short description are skipped only when all three hold: this is an
            // update, the card is linked to a model (ModelId is not DBNull), and the setting that
            // protects variant names is on. In every other case they are overwritten.
            if (!(aktualizacja && DBNull.Value.Equals(tw.ModelId) == false && SGTHelper.Ustawienia.Towary_NieZmieniajNazwWariantowSubiekcie))
            {
                // This throw and the symbol throw above sit outside any try, so they leave the
                // method with only the symbol possibly changed.
                if (Funkcje.CzyPusty(preTowar.Name))
                    throw new Exception($"Tworzony towar nie może mieć pustej nazwy. Nadaj nazwę temu produktowi na sklepie.");

                tw.Nazwa = preTowar.Name;
                tw.Opis = preTowar.DescriptionShort;
            }

            try
            {
                if (!string.IsNullOrWhiteSpace(preTowar.Unity)) tw.Miary.Podstawowa = preTowar.Unity;
            }
            catch (Exception e)
            {
                // The rethrow is not inside any outer try, so a rejected unit stops the whole load
                // and reaches the caller.
                throw new Exception($"Błąd podczas ustawiania jednostki miary \"{preTowar.Unity}\": {e.Message}");
            }

            // Every card that passes through here is flagged for the online shop, whatever its
            // previous state.
            tw.DoSklepuInternetowego = true;

            try
            {
                // The product's current features, used only to skip pairs it already has; the loop
                // adds each newly assigned pair to this list.
                List<ProductFeatureForDescription> cechy = PobierzCechyTowaru(tw);

                for (int i = 0; i < preTowar.FeaturesForDescription.Count; i++)
                {
                    try
                    {
                        // A pair is skipped when its feature or its value is an empty string.
                        if (preTowar.FeaturesForDescription[i].Feature != "" && preTowar.FeaturesForDescription[i].Value != "")
                        {
                            string nazwaAtr = preTowar.FeaturesForDescription[i].Feature;
                            string wartoscAtr = preTowar.FeaturesForDescription[i].Value;

                            // The match is case-insensitive on both parts, so "Kolor"/"Czerwony"
                            // is treated as a duplicate of "kolor"/"CZERWONY".
                            if (!cechy.Any(c => c.Feature.ToLower() == nazwaAtr.ToLower() && c.Value.ToLower() == wartoscAtr.ToLower()))
                            {
                                // The dictionary entry is the name and value joined by the
                                // configured separator; with a separator of ":" this gives
                                // "Kolor:Czerwony".
                                string cecha = $"{nazwaAtr}{SGTHelper.Ustawienia.Towary_SeparatorCech}{wartoscAtr}";
                                int ID_atr = PobierzIdCechy(cecha);

                                // An id below 1 means the entry is not in the dictionary yet. The
                                // code then adds it and reads its id again, because DodajCeche
                                // only reports success.
                                if (ID_atr < 1)
                                {
                                    if (DodajCeche(cecha))
                                    {
                                        ID_atr = PobierzIdCechy(cecha);
                                        if (ID_atr > 0)
                                        {
                                            tw.Cechy.Dodaj(ID_atr);
                                            // Recording the pair here stops a repeat of the same
                                            // pair later in preTowar from being assigned a second
                                            // time.
                                            cechy.Add(new ProductFeatureForDescription(nazwaAtr, wartoscAtr, -1, -1));
                                        }
                                        else
                                            Worker?.ReportProgress(1, new WiadomoscLoga($"Nie udało się wczytać Cechy \"{cecha}\" z Subiekta mimo, że podczas jej dodawania do bazy nie wystąpił żaden błąd", ERodzajInfo.BlokujacyBlad));
                                    }
                                    else
                                        Worker?.ReportProgress(1, new WiadomoscLoga($"Nie udało się dodać do Subiekta Cechy \"{cecha}\"", ERodzajInfo.BlokujacyBlad));
                                }
                                else
                                {
                                    tw.Cechy.Dodaj(ID_atr);
                                    cechy.Add(new ProductFeatureForDescription(nazwaAtr, wartoscAtr, -1, -1));
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure on one feature is logged and the loop moves on to the next
                        // one.
                        Worker?.ReportProgress(1, new WiadomoscLoga($"Błąd podczas dodawania Cechy do towaru {tw.Nazwa}({tw.Symbol}): {e.Message}", ERodzajInfo.BlokujacyBlad));
                    }

                    // Progress is reported after every feature, even one that failed or was
                    // skipped; with 3 features it reports 1/3, 2/3 and 3/3.
                    OnPostepPracZOpisem(i + 1, preTowar.FeaturesForDescription.Count, null, 0, 0);
                }
            }
            catch (Exception e)
            {
                // Reached when reading the current features or the list itself fails. It is only a
                // warning, and the rest of the card is still filled.
                Worker?.ReportProgress(-1, new WiadomoscLoga($"Ostrzeżenie: Nie udało się dodać cech do towaru {tw.Nazwa}({tw.Symbol}): {e.Message}", ERodzajInfo.Ostrzezenie));
            }

            try
            {
                // Each dimension is divided by 100 and is set only when it is positive, so a zero
                // or missing value keeps the card's current one.
                if (preTowar.Height > 0) tw.Wysokosc = preTowar.Height / 100;
                if (preTowar.Width > 0) tw.Szerokosc = preTowar.Width / 100;
                if (preTowar.Depth > 0) tw.Glebokosc = preTowar.Depth / 100;
                // Volume is set only when all three dimensions are positive, and it uses the
                // divided values: 200, 100 and 300 give 2 × 1 × 3 = 6.
                if ((preTowar.Height > 0) && (preTowar.Width > 0) && (preTowar.Depth > 0))
                    tw.Objetosc = (preTowar.Height / 100) * (preTowar.Width / 100) * (preTowar.Depth / 100);
                // Weight is copied without scaling. An exception earlier in this block skips it,
                // because the whole block shares one catch.
                if (preTowar.Weight > 0) tw.Masa = preTowar.Weight;
            }
            catch (Exception e)
            {
                Worker?.ReportProgress(1, new WiadomoscLoga($"Błąd podczas dodawania wymiarów do towaru {tw.Nazwa}({tw.Symbol}): {e.Message}", ERodzajInfo.BlokujacyBlad));
            }

            try
            {
                try
                {
                    if (preTowar.TaxRate.HasValue)
                    {
                        // A rate below 1 is taken as a fraction and scaled in place on preTowar,
                        // so 0.23 becomes 23. A rate of 0 stays 0.
                        if (preTowar.TaxRate < 1) preTowar.TaxRate = preTowar.TaxRate * 100;

                        // A VAT rate matches on its numeric value, or on a symbol equal to the
                        // rate's text (compared exactly or case-insensitively). The first match
                        // wins.
                        StawkaVAT stawkaVAT = (from s in SGTHelper.StawkiVAT() where s.Stawka == preTowar.TaxRate || s.Symbol == preTowar.TaxRate.ToString() || s.Symbol.ToLower() == preTowar.TaxRate.ToString().ToLower() select s).FirstOrDefault();

                        if (stawkaVAT != null)
                        {
                            tw.SprzedazVatId = stawkaVAT.ID;
                        }
                        else
                            throw new Exception($"Nie znaleziono w Subiekcie stawki VAT: {preTowar.TaxRate}");
                    }
                }
                catch (Exception e)
                {
                    // This is rethrown into the outer catch. When no VAT rate matches, every later
                    // step (texts, barcode, prices, supplier, manufacturer, user fields) is
                    // skipped and only a warning is logged.
                    throw new Exception($"Błąd podczas ustawiania stawki VAT: {e.Message}");
                }

                // These texts are copied only when they are non-empty, so an update keeps the
                // card's values when the shop sends nothing.
                if (!string.IsNullOrEmpty(preTowar.ShopWWW)) tw.WWW = preTowar.ShopWWW;
                if (!string.IsNullOrEmpty(preTowar.DescriptionHTML)) tw.Charakterystyka = preTowar.DescriptionHTML;
                if (!string.IsNullOrEmpty(preTowar.Notes)) tw.Uwagi = preTowar.Notes;
                if (!Funkcje.CzyPusty(preTowar.SupplierReference)) tw.SymbolUDostawcy = preTowar.SupplierReference;
                // Runs after the lookup above and, for a whole rate, takes the rate whose symbol is
                // that number; a fractional rate such as 5.5 keeps the rate found above.
                if (preTowar.TaxRate.HasValue && preTowar.TaxRate % 1 == 0) tw.SprzedazVatId = PobierzIdVAT((int)preTowar.TaxRate);
                if (!string.IsNullOrEmpty(preTowar.Unity)) tw.Miary.Podstawowa = preTowar.Unity;

                try
                {
                    // Only the first barcode is used. If the list is empty or the first code is an
                    // empty string, the barcode is left as it is.
                    if (preTowar.BarCodes.Count > 0 && preTowar.BarCodes.First() != "") tw.KodyKreskowe.Podstawowy = preTowar.BarCodes.First();                  
                }
                catch (Exception e)
                {
                    Worker?.ReportProgress(-1, new WiadomoscLoga($"Ostrzeżenie: Nie udało się dodać kodu EAN do towaru {tw.Nazwa}({tw.Symbol}): {e.Message}", ERodzajInfo.Ostrzezenie));
                }

                // The purchase price is copied whenever it has a value, including zero.
                if (preTowar.PriceBuy.HasValue) tw.CenaKartotekowa = preTowar.PriceBuy;

                // The retail net price goes to the price level number taken from settings. A null
                // or non-positive price leaves that level unchanged.
                if (preTowar.PriceSell != null && preTowar.PriceSell > 0)
                {
                    try
                    {
                        ((TwCena)tw.Ceny[SGTHelper.Ustawienia.PoziomCenSprzedazy.Numer]).Netto = preTowar.PriceSell;
                    }
                    catch (Exception e)
                    {
                        Worker?.ReportProgress(-1, new WiadomoscLoga($"Ostrzeżenie: Nie udało się dodać ceny sprzedaży do towaru {tw.Nazwa}({tw.Symbol}): {e.Message}", ERodzajInfo.Ostrzezenie));
                    }
                }

                // The first wholesale price is written only when its price level is configured. A
                // failure here is a warning and does not stop the later steps.
                if (preTowar.PriceSell2 != null && preTowar.PriceSell2 > 0 && SGTHelper.Ustawienia.PoziomCenHurt1 != null)
                {
                    try
                    {
                        ((TwCena)tw.Ceny[SGTHelper.Ustawienia.PoziomCenHurt1.Numer]).Netto = preTowar.PriceSell2;
                    }
                    catch (Exception e)
                    {
                        Worker?.ReportProgress(-1, new WiadomoscLoga($"Ostrzeżenie: Nie udało się dodać ceny {SGTHelper.Ustawienia.PoziomCenHurt1.Nazwa} do towaru {tw.Nazwa}({tw.Symbol}): {e.Message}", ERodzajInfo.Ostrzezenie));
                    }
                }

                // The second wholesale price follows the same rules, using the second configured
                // level.
                if (preTowar.PriceSell3 != null && preTowar.PriceSell3 > 0 && SGTHelper.Ustawienia.PoziomCenHurt2 != null)
                {                   
                    try
                    {
                        ((TwCena)tw.Ceny[SGTHelper.Ustawienia.PoziomCenHurt2.Numer]).Netto = preTowar.PriceSell3;
                    }
                    catch (Exception e)
                    {
                        Worker?.ReportProgress(-1, new WiadomoscLoga($"Ostrzeżenie: Nie udało się dodać ceny {SGTHelper.Ustawienia.PoziomCenHurt2.Nazwa} do towaru {tw.Nazwa}({tw.Symbol}): {e.Message}", ERodzajInfo.Ostrzezenie));
                    }
                }

                // The supplier is looked up by symbol first, then by name. Only when both lookups
                // fail is a new contractor created and saved.
                if (!Funkcje.CzyPusty(preTowar.SupplierName))
                {
                    Kontrahent kh = null;

                    try
                    {
                        kh = SGTHelper.Klienci.Znajdz(preTowar.SupplierName, ERozpoznajKontrahentaWg.Symbol);

                        if (kh == null)
                            kh = SGTHelper.Klienci.Znajdz(preTowar.SupplierName, ERozpoznajKontrahentaWg.Nazwa);

                        if (kh == null)
                        {
                            try
                            {
                                kh = SGTHelper.Klienci.KhManager.DodajKontrahenta();
                                // The symbol is cut to 20 characters and the name to 50. A
                                // 30-character supplier name gives a 20-character symbol, and the
                                // full 30 characters are kept as the name.
                                kh.Symbol = preTowar.SupplierName.Length > 20 ? preTowar.SupplierName.Substring(0, 20) : preTowar.SupplierName;
                                kh.Nazwa = preTowar.SupplierName.Length > 50 ? preTowar.SupplierName.Substring(0, 50) : preTowar.SupplierName;
                                kh.Zapisz();

                                tw.DostawcaId = kh.Identyfikator;
                            }
                            catch (Exception e)
                            {
                                // A failed creation is rethrown with its reason, logged as a
                                // blocking error by the catch below, and the rest of the card is
                                // still filled.
                                throw new Exception($"Nie znaleziono podmiotu o symbolu lub nazwie \"{preTowar.SupplierName}\", a próba jego dodania do Subiekta zakończyła się błędem: {e.Message}");
                            }
                        }
                        else
                            tw.DostawcaId = kh.Identyfikator;
                    }
                    catch(Exception e)
                    {
                        Worker?.ReportProgress(-1, new WiadomoscLoga($"Błąd podczas ustawiania dostawcy \"{preTowar.SupplierName}\" dla towaru {preTowar.Name} ({preTowar.Reference}): {e.Message}", ERodzajInfo.BlokujacyBlad));
                    }
                    finally
                    {
                        // Zamknij runs for both a found and a created contractor. When kh is still
                        // null, the resulting exception is swallowed here.
                        try
                        {
                            kh.Zamknij();
                        }
                        catch { }

                        kh = null;
                    }
                }
                
                // The manufacturer goes through the same steps as the supplier (symbol, then name,
                // then creation), but sets ProducentId.
                if (!Funkcje.CzyPusty(preTowar.ManufacturerName))
                {
                    Kontrahent kh = null;

                    try
                    {
                        kh = SGTHelper.Klienci.Znajdz(preTowar.ManufacturerName, ERozpoznajKontrahentaWg.Symbol);

                        if (kh == null)
                            kh = SGTHelper.Klienci.Znajdz(preTowar.ManufacturerName, ERozpoznajKontrahentaWg.Nazwa);

                        if (kh == null)
                        {
                            try
                            {
                                kh = SGTHelper.Klienci.KhManager.DodajKontrahenta();
                                kh.Symbol = preTowar.ManufacturerName.Length > 20 ? preTowar.ManufacturerName.Substring(0, 20) : preTowar.ManufacturerName;
                                kh.Nazwa = preTowar.ManufacturerName.Length > 50 ? preTowar.ManufacturerName.Substring(0, 50) : preTowar.ManufacturerName;
                                kh.Zapisz();

                                tw.ProducentId = kh.Identyfikator;
                            }
                            catch (Exception e)
                            {
                                throw new Exception($"Nie znaleziono podmiotu o symbolu lub nazwie \"{preTowar.ManufacturerName}\", a próba jego dodania do Subiekta zakończyła się błędem: {e.Message}");
                            }
                        }
                        else
                            tw.ProducentId = kh.Identyfikator;
                    }
                    catch (Exception e)
                    {
                        Worker?.ReportProgress(-1, new WiadomoscLoga($"Błąd podczas ustawiania producenta \"{preTowar.ManufacturerName}\" dla towaru {preTowar.Name} ({preTowar.Reference}): {e.Message}", ERodzajInfo.BlokujacyBlad));
                    }
                    finally
                    {
                        try
                        {
                            kh.Zamknij();
                        }
                        catch { }

                        kh = null;
                    }
                }

                // The eight user fields are each copied only when non-empty, so empty source
                // values keep what the card already holds.
                if (!string.IsNullOrEmpty(preTowar.PW1)) tw.Pole1 = preTowar.PW1;
                if (!string.IsNullOrEmpty(preTowar.PW2)) tw.Pole2 = preTowar.PW2;
                if (!string.IsNullOrEmpty(preTowar.PW3)) tw.Pole3 = preTowar.PW3;
                if (!string.IsNullOrEmpty(preTowar.PW4)) tw.Pole4 = preTowar.PW4;
                if (!string.IsNullOrEmpty(preTowar.PW5)) tw.Pole5 = preTowar.PW5;
                if (!string.IsNullOrEmpty(preTowar.PW6)) tw.Pole6 = preTowar.PW6;
                if (!string.IsNullOrEmpty(preTowar.PW7)) tw.Pole7 = preTowar.PW7;
                if (!string.IsNullOrEmpty(preTowar.PW8)) tw.Pole8 = preTowar.PW8;
            }
            catch (Exception e)
            {
                // Catches the VAT error and anything else not handled inside this block. The steps
                // after the failing one are skipped, and the failure is only logged as a warning.
                Worker?.ReportProgress(-1, new WiadomoscLoga($"Ostrzeżenie: Nie udało się dodać wszystkich informacji o towarze {ProdInfoLog(preTowar)}: {e.Message}", ERodzajInfo.Ostrzezenie));
            }
        }
    }
}
