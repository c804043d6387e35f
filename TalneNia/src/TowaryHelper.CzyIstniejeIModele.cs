/*
 * Finds goods records by a chosen key and groups a linked shop product and its combinations under
 * one named model of variants. CzyIstnieje and CzyIstniejeAsor return a record id, or -1 when the
 * lookup fails. DodajAktualizujModel reads the base record and each combination into an
 * EltarelModel that holds one variant per record, each with its feature/value pairs. It then calls
 * UzupelnijDaneModelu, which finds or creates the model by case-insensitive name and detaches all
 * its current variants through WyczyscWariantyModelu. Only after that does DodajWariant attach
 * features and set ModelId for each variant. Each loaded Towar is released with Zamknij once its
 * fields are read, and progress goes to Worker when it is set.
 */
namespace TalneNia
{
    using ADODB;
    using TalneNia.eLinkerSupport;
    using InsERT;
    using LinkerObjects;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public partial class TowaryHelper
    {
        /// <summary>
        /// Symbol and KodKreskowy are looked up through TwManager.WczytajTowarWg, and the other
        /// listed keys through Znajdz. A null or empty value throws before the try block, so only
        /// that error reaches the caller. Any key not listed takes the default branch and yields
        /// -1.
        /// </summary>
        public int CzyIstnieje(string wartosc, ERozpoznajTowarWg rozpoznajWg = ERozpoznajTowarWg.Symbol)
        {
            // -1 means not found. It stays -1 when a lookup throws or its result cannot be read,
            // because the catch below discards the exception.
            int identyfikator = -1;
            InsERT.Towar towar = null;
            if (string.IsNullOrEmpty(wartosc))
            {
                throw new Exception("Wartość pola nie może być pusta (rozpoznawanie wg " + rozpoznajWg.ToString() + ")");
            }

            try
            {
                switch (rozpoznajWg)
                {
                    case ERozpoznajTowarWg.Symbol:
                        towar = TwManager.WczytajTowarWg(wartosc, TowarParamWyszukEnum.gtaTowarWgSymbolu);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    case ERozpoznajTowarWg.NazwaTowaru:
                        towar = Znajdz(wartosc, ERozpoznajTowarWg.NazwaTowaru);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    case ERozpoznajTowarWg.KodKreskowy:
                        towar = TwManager.WczytajTowarWg(wartosc, TowarParamWyszukEnum.gtaTowarWgKoduKreskowego);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    case ERozpoznajTowarWg.SymbolDostawcy:
                        towar = Znajdz(wartosc, ERozpoznajTowarWg.SymbolDostawcy);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    case ERozpoznajTowarWg.Opis:
                        towar = Znajdz(wartosc, ERozpoznajTowarWg.Opis);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    case ERozpoznajTowarWg.AdresWWW:
                        towar = Znajdz(wartosc, ERozpoznajTowarWg.AdresWWW);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    case ERozpoznajTowarWg.Uwagi:
                        towar = Znajdz(wartosc, ERozpoznajTowarWg.Uwagi);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    case ERozpoznajTowarWg.PwStd:
                        towar = Znajdz(wartosc, ERozpoznajTowarWg.PwStd);
                        identyfikator = (int)towar.Identyfikator;
                        break;
                    default: break;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // towar is still null after a failed lookup or the default branch. The inner catch
                // absorbs that error so the finally block itself never throws.
                try { towar.Zamknij(); } catch { }
                towar = null;
            }

            return identyfikator;
        }

        /// <summary>
        /// Does the same as CzyIstnieje, but takes the search value from the product field that
        /// matches the key. A missing field raises an exception inside the same try, so its message
        /// is discarded and the caller gets -1. Only four keys are handled.
        /// </summary>
        public int CzyIstniejeAsor(LinkerProductBase preProduct, ERozpoznajTowarWg rozpoznajWg = ERozpoznajTowarWg.Symbol)
        {
            int identyfikator = -1;
            InsERT.Towar towar = null;
            try
            {
                switch (rozpoznajWg)
                {
                    case ERozpoznajTowarWg.Symbol:
                        if (!Funkcje.CzyPusty(preProduct.Reference))
                        {
                            towar = TwManager.WczytajTowarWg(preProduct.Reference, InsERT.TowarParamWyszukEnum.gtaTowarWgSymbolu);
                            identyfikator = (int)towar.Identyfikator;
                        }
                        else
                        {
                            throw new Exception("Nie można wyszukać towaru w Subiekcie po symbolu, ponieważ produkt w sklepie nie ma nadanego indeksu.");
                        }
                        break;
                    case ERozpoznajTowarWg.NazwaTowaru:
                        if (!Funkcje.CzyPusty(preProduct.Name))
                        {
                            towar = Znajdz(preProduct.Name, ERozpoznajTowarWg.NazwaTowaru);
                            identyfikator = (int)towar.Identyfikator;
                        }
                        else
                        {
                            throw new Exception("Nie można wyszukać towaru w Subiekcie po nazwie, ponieważ produkt w sklepie nie ma nadanej nazwy.");
                        }
                        break;
                    case ERozpoznajTowarWg.KodKreskowy:

                        // Only the first bar code is used. The count check runs first, so an empty
                        // list falls to the else branch instead of throwing on index 0.
                        if (preProduct.BarCodes.Count > 0 && !Funkcje.CzyPusty(preProduct.BarCodes[0]))
                        {
                            towar = TwManager.WczytajTowarWg(preProduct.BarCodes[0], InsERT.TowarParamWyszukEnum.gtaTowarWgKoduKreskowego);
                            identyfikator = (int)towar.Identyfikator;
                        }
                        else
                        {
                            throw new Exception("Nie można wyszukać towaru w Subiekcie po kodzie kreskowym, ponieważ produkt w sklepie nie ma nadanego kodu EAN.");
                        }

                        break;
                    case ERozpoznajTowarWg.SymbolDostawcy:
                        if (!Funkcje.CzyPusty(preProduct.SupplierReference))
                        {
                            towar = Znajdz(preProduct.SupplierReference, ERozpoznajTowarWg.SymbolDostawcy);
                            identyfikator = (int)towar.Identyfikator;
                        }
                        else
                        {
                            throw new Exception("Nie można wyszukać towaru w Subiekcie po symbolu dostawcy, ponieważ produkt w sklepie nie ma nadanego symbolu u dostawcy.");
                        }
                        break;
                    default: break;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                try { towar.Zamknij(); } catch { }
                towar = null;
            }

            return identyfikator;
        }

        /// <summary>
        /// The base product's ErpID is loaded twice. The first load gives the model's symbol, name
        /// and description, and the second makes the base product the first variant. Each
        /// combination then adds one more variant. A failure while preparing a variant is logged
        /// and that variant is skipped. Any other failure is rethrown with the product name and
        /// reference. The method returns the model id, or -1.
        /// </summary>
        public int DodajAktualizujModel(LinkerProduct linkTw)
        {
            InsERT.Towar towarBazowy = null;
            InsERT.Towar towarWariant = null;
            int rezultat = -1;
            try
            {
                try
                {
                    // The replacement message carries the ErpID. The outer catch wraps it again
                    // with the product name.
                    towarBazowy = TwManager.Wczytaj(linkTw.ProductData.ErpID);
                }
                catch (Exception)
                {
                    throw new Exception("Nie znaleziono towaru w Subiekcie o ID=" + linkTw.ProductData.ErpID.ToString());
                }
                EltarelModel asorModel = new EltarelModel();
                asorModel.Symbol = (string)towarBazowy.Symbol;
                asorModel.Nazwa = (string)towarBazowy.Nazwa;
                asorModel.Opis = (string)towarBazowy.Opis;
                // The fields are copied into asorModel before Zamknij, because the record is
                // released after this call.
                towarBazowy.Zamknij(); //zwalnianie z użycia
                towarBazowy = null;

                // The base product becomes the first variant with its own FeaturesForOrder. If
                // this block fails the error is only logged, so the model is built without that
                // variant.
                try
                {
                    int idTowar = linkTw.ProductData.ErpID;
                    try
                    {
                        towarWariant = TwManager.Wczytaj(idTowar);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Nie znaleziono w Subiekcie wariantu. Szukany symbol: " + linkTw.ProductData.Reference);
                    }

                    EltarelWariantModelu wariant = new EltarelWariantModelu(idTowar);
                    wariant.Symbol = (string)towarWariant.Symbol;
                    towarWariant.Zamknij(); //zwalnianie z użycia
                    towarWariant = null;

                    foreach (ProductFeatureForOrder wlasciwosc in linkTw.ProductData.FeaturesForOrder)
                    {
                        string nazwaAtr = wlasciwosc.Feature;
                        string wartoscAtr = wlasciwosc.Value;

                        EltarelWlasciwosc prop = new EltarelWlasciwosc(nazwaAtr, wartoscAtr);
                        wariant.Wlasciwosci.Add(prop);
                    }

                    asorModel.Warianty.Add(wariant);
                }
                catch (Exception ex1)
                {
                    if (Worker != null)
                        Worker.ReportProgress(1, new WiadomoscLoga("Błąd przygotowywania atrybutów: " + ex1.Message, ERodzajInfo.Bledny));
                }

                // Each combination goes through the same load, copy, close and feature steps as
                // the base variant.
                for (int w = 0; w < linkTw.Combinations.Count; w++)
                {
                    try
                    {
                        int idTowar = linkTw.Combinations[w].ProductData.ErpID;
                        try
                        {
                            towarWariant = TwManager.Wczytaj(idTowar);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Nie znaleziono w Subiekcie wariantu. Szukany symbol: " + linkTw.Combinations[w].ProductData.Reference);
                        }
                        EltarelWariantModelu wariant = new EltarelWariantModelu(idTowar);
                        wariant.Symbol = (string)towarWariant.Symbol;
                        towarWariant.Zamknij(); //zwalnianie z użycia
                        towarWariant = null;

                        foreach (ProductFeatureForOrder wlasciwosc in linkTw.Combinations[w].ProductData.FeaturesForOrder)
                        {
                            string nazwaAtr = wlasciwosc.Feature;
                            string wartoscAtr = wlasciwosc.Value;

                            EltarelWlasciwosc prop = new EltarelWlasciwosc(nazwaAtr, wartoscAtr);
                            wariant.Wlasciwosci.Add(prop);
                        }

                        asorModel.Warianty.Add(wariant);
                    }
                    catch (Exception ex2)
                    {
                        if (Worker != null)
                            Worker.ReportProgress(1, new WiadomoscLoga("Błąd przygotowywania atrybutów: " + ex2.Message, ERodzajInfo.Bledny));
                    }
                }

                // This call also detaches every variant currently linked to the model. The loop
                // below must therefore reattach the full set, and any variant skipped above ends
                // up detached.
                rezultat = UzupelnijDaneModelu(asorModel);

                if (rezultat > 0)
                {
                    for (int w = 0; w < asorModel.Warianty.Count; w++)
                    {
                        // Decimal division avoids integer truncation to 0. With 4 variants, w=0
                        // gives 1/4*100 = 25 and w=3 gives 100. The count is non-zero whenever the
                        // loop runs.
                        int procent = (int)(Convert.ToDecimal(w + 1) / Convert.ToDecimal(asorModel.Warianty.Count) * 100);
                        // If DodajWariant throws, the loop stops and the outer catch rethrows, so
                        // the remaining variants are not processed.
                        if (DodajWariant(asorModel.Nazwa, asorModel.Warianty[w]))
                        {
                            if (Worker != null)
                                Worker.ReportProgress(procent, new WiadomoscLoga("Dodano wariant " + asorModel.Warianty[w].Symbol, ERodzajInfo.Informacyjny));
                        }
                        else
                        {
                            if (Worker != null)
                                Worker.ReportProgress(procent, new WiadomoscLoga("Nie udało się dodać wariantu " + asorModel.Warianty[w].Symbol, ERodzajInfo.Bledny));
                        }
                    }
                }
                else
                {
                    if (Worker != null)
                        Worker.ReportProgress(1, new WiadomoscLoga("Nie udało się dodać Modelu " + asorModel.Nazwa, ERodzajInfo.Bledny));
                }
            }
            catch (Exception ex)
            {
                // Either record may be null or already closed at this point. Each inner try
                // absorbs the resulting error so the wrapped exception below is still thrown.
                try { towarBazowy.Zamknij(); } catch { }
                try { towarWariant.Zamknij(); } catch { }

                throw new Exception("Wystąpił błąd podczas Dodawania/Aktualizowania Modelu " + linkTw.ProductData.Name + "(" + linkTw.ProductData.Reference + "): " + ex.Message);
            }

            return rezultat;
        }

        /// <summary>
        /// Dodaje lub aktualizuje model i odpowiadające mu warianty
        /// </summary>
        /// <param name="preModel"></param>
        /// <returns>Id utworzonego modelu</returns>
        public int UzupelnijDaneModelu(EltarelModel preModel)
        {
            // Models are matched by name with both sides lower-cased. When several share a name,
            // the first one in the dictionary wins.
            int idModelu = -1;

            // sprawdza czy model istnieje
            EltarelModel subModel = PobierzSlownikModeli().Where(m => m.Nazwa.ToLower() == preModel.Nazwa.ToLower()).FirstOrDefault();

            // UtworzModel returns only a bool, so the dictionary is read again to get the new
            // model's id. If the model is still not found, an exception is thrown instead of
            // returning -1.
            if (subModel == null)
            {
                // Jeżeli model nie istnie dodaj go i wczytaj go ponownie
                if (UtworzModel(preModel.Nazwa))
                {
                    subModel = PobierzSlownikModeli().Where(m => m.Nazwa.ToLower() == preModel.Nazwa.ToLower()).FirstOrDefault();

                    if (subModel == null)
                    {
                        throw new Exception("Nie udało się wczytać modelu " + preModel.Nazwa + " mimo, że jego dodawanie do Subiekta nie zwróciło błędów");
                    }
                }
                else
                {
                    throw new Exception("Nie udało się dodać modelu " + preModel.Nazwa + " do Subiekta");
                }
            }

            // pobiera Id modelu GT
            if (subModel != null)
            {
                idModelu = subModel.IdModeluGT;
            }

            // This runs on every call, including when the model already existed, so each variant
            // currently linked to the model is detached before the caller attaches the new set;
            // the returned id is read before this step and is unaffected by it.
            WyczyscWariantyModelu(subModel.IdModeluGT, preModel.Nazwa);

            return idModelu;
        }

        /// <summary>
        /// Dodaje wariant(model towarów) do wybranego modelu i dodaje do niego nowe cechy jeżeli szukana cecha nie istnieje
        /// </summary>
        /// <param name="nazwaModelu"></param>
        /// <param name="preWariant"></param>
        public bool DodajWariant(string nazwaModelu, EltarelWariantModelu preWariant)
        {
            // sprawdza czy model na pewno istnieje
            EltarelModel subModel = PobierzSlownikModeli().Where(m => m.Nazwa.ToLower() == nazwaModelu.ToLower()).FirstOrDefault();

            // The model was found or created by UzupelnijDaneModelu earlier. If it is missing now,
            // the whole variant fails with an exception rather than returning false.
            if (subModel == null)
            {
                throw new Exception("Nie znaleziono modelu o nazwie " + nazwaModelu + " mimo, że istniał przed rozpoczęciem operacji.");
            }

            // pobiera towar z Subiekta
            InsERT.Towar tw = null;
            try
            {
                try
                {
                    // Load errors are discarded here so that the null check below raises one
                    // message containing the id.
                    tw = TwManager.Wczytaj(preWariant.IdAsortymentu);
                }
                catch { }
                if (tw == null)
                {
                    throw new Exception("Nie udało się wczytać towaru o ID=" + preWariant.IdAsortymentu + " mimo, że istniał przed rozpoczęciem operacji.");
                }


                // These are the record's current feature/value pairs. They let the loop skip pairs
                // that are already assigned.
                List<ProductFeatureForOrder> atrybutyTowaru = PobierzAtrybutyTowaru(tw);


                for (int i = 0; i < preWariant.Wlasciwosci.Count; i++)
                {
                    //jeżeli nazwa cechy nie jest pusta 
                    if (!string.IsNullOrWhiteSpace(preWariant.Wlasciwosci[i].NazwaWlasciwosci))
                    {
                        //pobiera id istniejącej cechy
                        try
                        {
                            // An entry is skipped silently, with no log entry, when its value is
                            // blank even though its name is set.
                            if (!string.IsNullOrWhiteSpace(preWariant.Wlasciwosci[i].NazwaWlasciwosci) &&
                                !string.IsNullOrWhiteSpace(preWariant.Wlasciwosci[i].WartoscWlasciwosci))
                            {
                                string nazwaAtr = preWariant.Wlasciwosci[i].NazwaWlasciwosci;
                                string wartoscAtr = preWariant.Wlasciwosci[i].WartoscWlasciwosci;

                                // Both the name and the value are compared case-insensitively. For
                                // example, "Kolor"/"Czerwony" matches an existing
                                // "kolor"/"CZERWONY".
                                if (!atrybutyTowaru.Any(c => c.Feature.ToLower() == nazwaAtr.ToLower() &&
                                                             c.Value.ToLower() == wartoscAtr.ToLower()))
                                {
                                    // A feature is stored as name, configured separator, then
                                    // value. If the setting were "-", "Kolor" and "Czerwony" would
                                    // give "Kolor-Czerwony".
                                    string nazwaCechy = nazwaAtr + SGTHelper.Ustawienia.Towary_SeparatorAtrybutow + wartoscAtr;
                                    // An id below 1 counts as a missing feature. The feature is
                                    // created and its id is read back before being assigned.
                                    int idCechy = PobierzIdCechy(nazwaCechy);

                                    //jeżeli cecha jeszcze nie istnieje dodaj ją i pobierz ponownie jej id
                                    if (idCechy < 1)
                                    {
                                        if (DodajCeche(nazwaCechy))
                                        {
                                            idCechy = PobierzIdCechy(nazwaCechy);

                                            if (idCechy > 0)
                                            {
                                                tw.Cechy.Dodaj(idCechy);

                                                // Recording the new pair locally stops a later entry
                                                // in Wlasciwosci with the same pair from creating
                                                // and adding the feature a second time.
                                                atrybutyTowaru.Add(new ProductFeatureForOrder(nazwaAtr, wartoscAtr, -1, -1));
                                            }
                                            else
                                            {
                                                if (Worker != null)
                                                    Worker.ReportProgress(1, new WiadomoscLoga("Nie udało się wczytać Cechy \"" + nazwaCechy + "\" z Subiekta mimo, że podczas jej dodawania do bazy nie wystąpił żaden błąd", ERodzajInfo.Bledny));
                                            }
                                        }
                                        else
                                        {
                                            if (Worker != null)
                                                Worker.ReportProgress(1, new WiadomoscLoga("Nie udało się dodać do Subiekta Cechy \"" + nazwaCechy + "\"", ERodzajInfo.Bledny));
                                        }
                                    }
                                    else //jeżeli cecha istnieje dodaj ją do wariantu modelu 
                                    {
                                        tw.Cechy.Dodaj(idCechy);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (Worker != null)
                                Worker.ReportProgress(1, new WiadomoscLoga("Błąd podczas dodawania Cechy do Wariantu modelu: " + ex.Message, ERodzajInfo.Bledny));
                        }
                    }

                    // Progress is reported for every entry, including entries skipped because
                    // their name or value is blank.
                    OnPostepPracZOpisem(i + 1, preWariant.Wlasciwosci.Count, null, 0, 0);
                }

                //ustawia Id Modelu dla wariantu towarów
                tw.ModelId = subModel.IdModeluGT;
                //zapisuje wariant
                tw.Zapisz();
                // The method returns true only after the save succeeds. Every failure path throws
                // instead.
                tw.Zamknij();
                tw = null;
                return true;
            }
            catch (Exception ex)
            {
                // tw may be null when the load failed. The inner try absorbs that before the error
                // is rewrapped with the variant symbol and model name.
                try { tw.Zamknij(); } catch { }
                throw new Exception("Wystąpił błąd podczas dodawania wariantu \"" + preWariant.Symbol + "\" do Modelu \"" + nazwaModelu + "\": " + ex.Message);
            }
        }

        /// <summary>
        /// Usuwa wszystkie warianty z modelu
        /// </summary>
        /// <param name="nazwaModelu"></param>
        public void WyczyscWariantyModelu(int idModelu, string nazwaModelu)
        {
            // Pobiera wszystkie id wariantów z modelu
            List<int> wszystkieWarianty = PobierzTowaryModelu(idModelu);
            // Each variant id returned by PobierzTowaryModelu is loaded, unlinked and saved. A
            // load failure happens outside the inner try, so it leaves this method and also stops
            // UzupelnijDaneModelu. A save failure is logged and the loop moves on.
            InsERT.Towar tw = null;
            for (int i = 0; i < wszystkieWarianty.Count; i++)
            {
                // wczytuje i usuwa z modelu każdy wariant
                tw = TwManager.Wczytaj(wszystkieWarianty[i]);
                // With 3 variants the reported values are 33, 66 and 100, because 1/3*100 = 33.33
                // and 2/3*100 = 66.67 are truncated to int.
                int procent = (int)(Convert.ToDecimal(i + 1) / Convert.ToDecimal(wszystkieWarianty.Count) * 100);
                string symbolTw = (string)tw.Symbol;
                try
                {
                    // Setting ModelId to DBNull.Value clears the record's link to the model. The
                    // save on the next line persists that change.
                    tw.ModelId = DBNull.Value;
                    tw.Zapisz();
                    if (Worker != null)
                        Worker.ReportProgress(procent, new WiadomoscLoga("Usunięto wariant " + symbolTw + " z modelu " + nazwaModelu, ERodzajInfo.Poprawny));
                }
                catch (Exception ex)
                {
                    if (Worker != null)
                        Worker.ReportProgress(procent, new WiadomoscLoga("Błąd usuwania wariantu " + symbolTw + " z modelu " + nazwaModelu + ": " + ex.Message, ERodzajInfo.Bledny));
                    continue;
                }
                finally
                {
                    // The finally block runs after the continue in the catch as well, so every
                    // loaded record is closed whether or not its save succeeded.
                    try { tw.Zamknij(); } catch { }
                    tw = null;
                }
            }
        }
    }
}
