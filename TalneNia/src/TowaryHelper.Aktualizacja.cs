/*
 * Creates service records and refreshes existing product records through InsERT Towar objects,
 * using data held in LinkerProductBase. Each public method creates or loads a Towar, sets fields,
 * calls Zapisz and then Zamknij. On failure it tries to close the record and rethrows a wrapped
 * exception whose text comes from SGTHelper.HResultTlumacz. Optional clearing in Aktualizuj
 * follows SGTHelper.Ustawienia flags, and non-fatal problems go to Worker as warnings when Worker
 * is set.
 */
using TalneNia;
using InsERT;
using LinkerObjects;
using System;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Fills a LinkerProductBase from symbol and name and passes it through PrzygotujDoZapisu,
        /// then copies it into a new service record. The starting value of -1 is never returned,
        /// because any failure throws instead.
        /// </summary>
        public int DodajUsluge(string symbol, string nazwa, decimal cenaEwidencyjna = 0)
        {
            int idTowaru = -1;
            Towar tw = null;
            try
            {
                LinkerProductBase preTw = new LinkerProductBase();
                preTw.Reference = symbol;
                preTw.Name = nazwa;
                preTw.DescriptionShort = nazwa;
                PrzygotujDoZapisu(preTw);
                tw = TwManager.DodajUsluge();
                // Checks the values left after PrzygotujDoZapisu. An empty symbol is allowed only
                // when auto-symbol is enabled, and in that case Symbol is left unassigned.
                if (Funkcje.CzyPusty(preTw.Reference) && !CzyWlaczonyAutoSymbol())
                {
                    throw new Exception("Tworzony towar nie może mieć pustego symbolu. Nadaj indeks temu produktowi na sklepie.");
                }
                if (!Funkcje.CzyPusty(preTw.Reference))
                {
                    tw.Symbol = preTw.Reference;
                }
                if (Funkcje.CzyPusty(preTw.Name))
                {
                    throw new Exception("Tworzony towar nie może mieć pustej nazwy. Nadaj nazwę temu produktowi na sklepie.");
                }
                tw.Nazwa = preTw.Name;
                // Description, unit and price are optional here: if setting them fails, a warning
                // is logged and the record is still saved.
                try
                {
                    tw.Opis = preTw.DescriptionShort;
                    // Unity is never set in this method, so the unit is whatever preTw holds after
                    // PrzygotujDoZapisu.
                    tw.Miary.Podstawowa = preTw.Unity;
                    tw.CenaKartotekowa = cenaEwidencyjna;
                }
                catch (Exception ex)
                {
                    if (Worker != null)
                    {
                        Worker.ReportProgress(-1, new WiadomoscLoga("Ostrzeżenie: Nie udało się dodać wszystkich informacji o towarze: "+ex.Message, ERodzajInfo.Ostrzezenie));
                    }
                }
                //Zapisania towaru
                tw.Zapisz();
                idTowaru = tw.Identyfikator;
                //Zamknięcie karty towaru
                tw.Zamknij();
            }
            catch (Exception ex)
            {
                // tw can still be null if the failure came before the record existed. The empty
                // catch absorbs that, so the wrapped message below is the one the caller sees.
                try { tw.Zamknij(); } catch { }
                tw = null;
                string blad = SGTHelper.HResultTlumacz.ZnajdzBlad(ex.Message); 
                throw new Exception("Błąd podczas dodawania kartoteki usługi do Subiekta: " + nazwa + " ( " + symbol + "): " + blad);
            }

            return idTowaru;
        }

        /// <summary>
        /// Clears features, barcode and photos as the settings ask, then loads new data with
        /// WczytajDaneTowaru and DodajZdjecia, so new values replace the cleared ones before
        /// saving. It returns true on success and throws otherwise.
        /// </summary>
        public bool Aktualizuj(int idTw, LinkerProductBase preTowar)
        {
            Towar tw = null;
            try
            {
                tw = TwManager.Wczytaj(idTw);

                //Czyszczenie cech
                if (SGTHelper.Ustawienia.Towary_UsunCechy)
                {
                    try
                    {
                        // An error stops the loop, so later features remain, but the update still
                        // goes on.
                        foreach (TwCecha c in tw.Cechy)
                        {
                            c.Usun();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Worker != null)
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga("Ostrzeżenie: Wystąpił błąd podczas usuwania cech towaru " + preTowar.Name + "(" + preTowar.Reference + ") w Subiekcie: " + ex.Message, ERodzajInfo.Ostrzezenie));
                        }
                    }
                }
                //Czyszczenie kodu kreskowego
                try
                {
                    if (SGTHelper.Ustawienia.Towary_UsunKodyKreskowe)
                    {
                        // Uses a single space, not an empty string. Any error is ignored without a
                        // warning.
                        tw.KodyKreskowe.Podstawowy = " ";
                    }
                }
                catch (Exception)
                {
                }
                //Czyszczenie zdjęć
                if (SGTHelper.Ustawienia.Towary_UsunZdjecia)
                {
                    try
                    {
                        foreach (TwZdjecie z in tw.Zdjecia)
                        {
                            z.Usun();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Worker != null)
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga("Ostrzeżenie: Wystąpił błąd podczas usuwania zdjęć towaru " + preTowar.Name + "(" + preTowar.Reference + ") w Subiekcie: " + ex.Message, ERodzajInfo.Ostrzezenie));
                        }
                    }
                }
                WczytajDaneTowaru(tw, preTowar, true);
                DodajZdjecia(tw, preTowar);
                //Zapis tw
                tw.Zapisz();
                //Zamknięcie karty
                tw.Zamknij();
                tw = null;
            }
            catch (Exception ex)
            {
                try { tw.Zamknij(); } catch { }
                tw = null;
                string blad = SGTHelper.HResultTlumacz.ZnajdzBlad(ex.Message); 
                throw new Exception("Błąd podczas aktualizowania w Subiekcie towaru" + ProdInfoLog(preTowar) + ": " + blad);
            }
            return true;
        }

        /// <summary>
        /// Loads the record and saves it again unchanged. Every failure is caught after trying to
        /// close the record, so the caller gets no sign of an error.
        /// </summary>
        public void AktualizujDateModyfikacji(int idTw, DateTime dataModyfikacji)
        {
            Towar tw = null;
            try
            {
                tw = TwManager.Wczytaj(idTw);
                tw.Zapisz();
                tw.Zamknij();
                tw = null;
            }
            catch (Exception)
            {
                try { tw.Zamknij(); }
                catch { }
                tw = null;
            }
        }

        #region Pomocnicze

        /// <summary>
        /// Builds a log label such as "[AB1] Kubek" from Reference "AB1" and Name "Kubek".
        /// </summary>
        private string ProdInfoLog(LinkerObjects.LinkerProductBase preProduct)
        {
            string product = "[" + preProduct.Reference + "] ";
            string name = preProduct.Name;
            return product + name;
        }
               
        #endregion
    }
}
