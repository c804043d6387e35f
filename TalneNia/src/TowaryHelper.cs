/*
 * Reads the goods marked for the online shop out of the Subiekt database and turns them into
 * LinkerProduct objects, and adds new goods records from a LinkerProductBase.
 * PobierzLinkerProducts first builds models through Pobierz_ModeleDlaSklepu and Pobierz_Model,
 * where each model's goods become a template plus its combinations, then adds the shop goods that
 * belong to no model. Pobierz_Zdjecia is a separate later step that fills images into products
 * that are already built. Worker, when set, is checked for cancellation and receives log messages,
 * while OnPostepPracZOpisem receives progress, and idxMain/sumaMain carry the model-loop position
 * into the variant-level progress reports.
 */
using ADODB;
using InsERT;
using LinkerObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        #region Zmienne
        public delegate void PostepPrac(int idx, int suma);

        /// <summary>
        /// idx/suma give the position in the inner loop, and idxMain/sumaMain give it in the outer
        /// loop, so a subscriber can show two levels of progress at once.
        /// </summary>
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null, int idxMain = 0, int sumaMain = 0);
        public PostepPrac OnPostepPrac;
        public PostepPracZOpisem OnPostepPracZOpisem;

        public BackgroundWorker Worker { get; set; }

        /// <summary>
        /// Set by Pobierz_ModeleDlaSklepu before each Pobierz_Model call, so the variant progress
        /// reported inside Pobierz_Model also carries the model's own position.
        /// </summary>
        private int idxMain, sumaMain;

        private InsERT.Subiekt Sub;
        private ADODB.Connection SubConn;
        public List<ProductFeatureForDescription> ListaWszystkichCech = new List<ProductFeatureForDescription>();

        public InsERT.TowaryManager TwManager;
        private SGTHelperCore SGTHelper;
        #endregion
        #region Konstruktor
        /// <summary>
        /// core.Sub and its Baza are dereferenced at once, so they must already be set when the
        /// helper is built; the connection and the goods manager are taken once here and then
        /// shared by all methods.
        /// </summary>
        public TowaryHelper(SGTHelperCore core)
        {
            SubConn = core.Sub.Baza.Polaczenie;
            Sub = core.Sub;
            TwManager = Sub.TowaryManager;
            SGTHelper = core;

        }
        #endregion

        #region Wczytywanie asortymentu z Subiekta
        /// <summary>
        /// Loads the record and returns its DoSklepuInternetowego flag, closing the record
        /// afterwards. A null load or any exception, including an unknown id, gives false.
        /// </summary>
        public bool CzyDoSklepu(int idTw)
        {
            bool wynik = false;
            try
            {
                Towar towar = TwManager.Wczytaj(idTw);
                if (towar != null)
                {
                    wynik = towar.DoSklepuInternetowego;
                    towar.Zamknij();
                    towar = null;
                }

            }
            catch (Exception)
            {
            }
            return wynik;
        }
        /// <summary>
        /// Runs plain SQL on the shared connection and collects tw_Id of every record with
        /// tw_SklepInternet = 1. Any failure is rethrown as a new exception carrying only the
        /// original message.
        /// </summary>
        public List<int> PobierzIdWszyskichDoSklepu()
        {
            List<int> wynik = new List<int>();
            int idTw = -1;
            try
            {
                //używam tu zapytania SQL, gdyż subiekt nie ma parametru definiującego przypisanie do sklepu
                ADODB.Recordset rsTowary = new ADODB.Recordset();
                string sql = "SELECT tw_Id, tw_SklepInternet FROM tw__Towar WHERE tw_SklepInternet = 1";
                // A client-side cursor fetches the whole result into the recordset before the
                // EOF/MoveNext loop walks it.
                rsTowary.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

                rsTowary.Open(sql, SubConn);
                while (!rsTowary.EOF)
                {
                    idTw = Convert.ToInt32(rsTowary.Fields["tw_Id"].Value);
                    wynik.Add(idTw);
                    rsTowary.MoveNext();
                }


                rsTowary.Close();
                rsTowary = null;
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd podczas pobierania towarów z bazy Subiekta z parametrem \"Do sklepu internetowego\": " + ex.Message);
            }
            // The count is logged only after a successful read, and only when a Worker is
            // attached.
            if (Worker != null) Worker.ReportProgress(1, new WiadomoscLoga("Znaleziono " + wynik.Count.ToString() + " towarów z parametrem do sklepu internetowego", ERodzajInfo.Informacja));
            return wynik;
        }
        /// <summary>
        /// Same query as PobierzIdWszyskichDoSklepu with tw_Zablokowany = 1 added, so it returns
        /// blocked shop goods. Unlike that method, it logs no count.
        /// </summary>
        public List<int> PobierzIdWszyskichDoSklepuNieaktywnych()
        {
            List<int> wynik = new List<int>();
            int idTw = -1;
            try
            {
                //używam tu zapytania SQL, gdyż subiekt nie ma parametru definiującego przypisanie do sklepu
                ADODB.Recordset rsTowary = new ADODB.Recordset();
                string sql = "SELECT tw_Id, tw_SklepInternet FROM tw__Towar WHERE tw_SklepInternet = 1 AND tw_Zablokowany = 1";
                rsTowary.CursorLocation = ADODB.CursorLocationEnum.adUseClient;

                rsTowary.Open(sql, SubConn);
                while (!rsTowary.EOF)
                {
                    idTw = Convert.ToInt32(rsTowary.Fields["tw_Id"].Value);
                    wynik.Add(idTw);
                    rsTowary.MoveNext();
                }


                rsTowary.Close();
                rsTowary = null;
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd podczas pobierania towarów z bazy Subiekta z parametrem \"Do sklepu internetowego\": " + ex.Message);
            }
            return wynik;
        }
        /// <summary>
        /// Models come first and standalone goods after them. A shop record is added on its own
        /// only when its ModelId is DBNull and no model already has a Reference equal to its
        /// symbol. Cancellation stops the loop but still returns what was collected, and a record
        /// that fails is logged and skipped.
        /// </summary>
        public List<LinkerProduct> PobierzLinkerProducts()
        {
            List<LinkerProduct> wynik = new List<LinkerProduct>();

            List<LinkerProduct> modele = Pobierz_ModeleDlaSklepu();
            if (modele != null && modele.Count > 0)
            {
                wynik.AddRange(modele);
            }
            // Clears the model-loop position left by Pobierz_ModeleDlaSklepu; the progress call
            // further down passes its own position instead.
            idxMain = 0;
            sumaMain = 0;
            // The second query returns ids that already satisfy the first one, since it only adds
            // tw_Zablokowany = 1, so only ids not yet in lstIds are added.
            List<int> lstIds = PobierzIdWszyskichDoSklepu();
            List<int> lstIdsUkryte = PobierzIdWszyskichDoSklepuNieaktywnych();
            if (lstIdsUkryte != null && lstIdsUkryte.Count > 0)
            {
                lstIds.AddRange(lstIdsUkryte.Except(lstIds).ToList());
            }
            Towar towarTemp = null;
            for (int i = 0; i < lstIds.Count; i++)
            {
                if (Worker != null && Worker.CancellationPending == true)
                {
                    break;
                }
                try
                {
                    towarTemp = TwManager.Wczytaj(lstIds[i]);
                    // The symbol test stops a record from being added a second time when a model's
                    // ProductData already uses that symbol as its Reference.
                    if (DBNull.Value.Equals(towarTemp.ModelId) && !modele.Any(m => m.ProductData.Reference == towarTemp.Symbol))
                    {
                        LinkerProductBase tow = null;
                        tow = Konwertuj(towarTemp, false);
                        if (tow != null)
                        {
                            LinkerProduct linkTemp = new LinkerProduct(tow);
                            // The edit date comes from OstatniaZmianaTowaru for this single id,
                            // while Pobierz_Model takes it across all of a model's ids.
                            linkTemp.ProductData.ErpDateEdited = OstatniaZmianaTowaru(lstIds[i]);
                            wynik.Add(linkTemp);
                        }
                        else
                        {
                            if (Worker != null) Worker.ReportProgress(1, new WiadomoscLoga("Nie znaleziono kartoteki w Subiekcie o ID=" + lstIds[i].ToString(), ERodzajInfo.Blad));
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null) Worker.ReportProgress(1, new WiadomoscLoga("Błąd przy wczytywaniu towaru o ID=" + lstIds[i].ToString() + ": " + ex.Message, ERodzajInfo.Blad));
                }
                finally
                {
                    // Closing is wrapped in its own try because towarTemp is still null when
                    // Wczytaj threw.
                    try { towarTemp.Zamknij(); } catch { }
                    towarTemp = null;
                }
                // The standalone-goods phase reports its position in the main slots (i + 1 of
                // lstIds.Count) and leaves the inner slots at zero.
                OnPostepPracZOpisem(0, 0, "Wczytywanie towarów", i + 1, lstIds.Count);
            }
            return wynik;
        }
        /// <summary>
        /// Walks the model dictionary and builds one LinkerProduct per model. A model that throws
        /// is logged and skipped, and a model that yields null (no goods or no variants) is left
        /// out.
        /// </summary>
        private List<LinkerProduct> Pobierz_ModeleDlaSklepu()
        {
            List<LinkerProduct> wynik = new List<LinkerProduct>();
            List<eLinkerSupport.EltarelModel> lista = PobierzSlownikModeli();
            for (int i = 0; i < lista.Count; i++)
            {
                if (Worker != null && Worker.CancellationPending == true)
                {
                    break;
                }
                idxMain = i;
                sumaMain = lista.Count;
                OnPostepPracZOpisem(i, lista.Count, "Analiza modelu " + lista[i].Nazwa, idxMain, sumaMain);
                try
                {
                    LinkerProduct mod = Pobierz_Model(lista[i]);
                    if (mod != null)
                    {
                        wynik.Add(mod);
                    }
                }
                catch (Exception ex)
                {
                    if (Worker != null) Worker.ReportProgress(1, new WiadomoscLoga("Błąd przy pobieraniu modelu " + lista[i].Nazwa + ": " + ex.Message, ERodzajInfo.Blad));
                    continue;
                }

            }
            return wynik;
        }
        /// <summary>
        /// Returns null when the model has no goods. Otherwise it starts from the first good as a
        /// placeholder template and then walks every shop-flagged good: a good matching the model
        /// by reference or name, or one with no order features, replaces the template, and every
        /// other good becomes a combination with its attributes. Example: for model "Koszulka", a
        /// good named "Koszulka" with no order features becomes ProductData, while goods carrying
        /// rozmiar M and rozmiar L become two combinations.
        /// </summary>
        private LinkerProduct Pobierz_Model(eLinkerSupport.EltarelModel model)
        {
            List<int> listaIdTw = PobierzTowaryModelu(model.IdModeluGT);
            if (listaIdTw != null && listaIdTw.Count > 0)
            {
                LinkerProduct linkerModel = new LinkerProduct();

                LinkerProductBase towarBaza = null;
                // An exception thrown here or on the next lines leaves the method and reaches
                // Pobierz_ModeleDlaSklepu, which logs it and skips the model.
                towarBaza = Konwertuj(listaIdTw.First(), false);
                towarBaza.Reference = model.Nazwa;

                // The edit date is taken over all of the model's ids, so a change to any single
                // variant is reflected in the model's date.
                towarBaza.ErpDateEdited = OstatniaZmianaTowarow(listaIdTw);

                //to powoduje, że model nie ma zdjęć
                towarBaza.DefaultImage = null;
                towarBaza.Images.Clear();


                linkerModel.ProductData = towarBaza;
                Towar twTemp = null;
                for (int i = 0; i < listaIdTw.Count; i++)
                {
                    if (Worker != null && Worker.CancellationPending == true)
                    {
                        break;
                    }
                    try
                    {
                        twTemp = TwManager.Wczytaj(listaIdTw[i]);
                        // Goods without the shop flag are skipped, but they are still closed in
                        // finally and still counted in progress.
                        if (twTemp.DoSklepuInternetowego)
                        {
                            LinkerProductBase produkt = Konwertuj(twTemp, false);
                            if (produkt != null)
                            {
                                // The branches are tried in order. Any good with no order features
                                // ends up as the template, even without a name match, and the last
                                // such good wins. A good whose name equals the model name becomes
                                // the template even when it has features.
                                if (produkt.Reference.ToLower() == model.Nazwa.ToLower() && produkt.FeaturesForOrder.Count == 0)
                                {
                                    linkerModel.ProductData = produkt;
                                    // continue still runs the finally block that closes the
                                    // record, but it skips the progress call at the end of the
                                    // loop body.
                                    continue;
                                }
                                else if (produkt.Name.ToLower() == model.Nazwa.ToLower() && produkt.FeaturesForOrder.Count == 0)
                                {
                                    linkerModel.ProductData = produkt;
                                    continue;
                                }
                                else if (produkt.Reference.ToLower() == model.Nazwa.ToLower() && produkt.FeaturesForOrder.Count == 0)
                                {
                                    linkerModel.ProductData = produkt;
                                    continue;
                                }
                                else if (produkt.Name.ToLower() == model.Nazwa.ToLower())
                                {
                                    linkerModel.ProductData = produkt;
                                    continue;
                                }
                                else if (produkt.FeaturesForOrder.Count == 0)
                                {
                                    linkerModel.ProductData = produkt;
                                    continue;
                                }
                                //wczytywanie wymiarów DLA PRODUKTU TEMPLATE
                                try
                                {
                                    // Dimensions are written into the current template, not into
                                    // the combination, once for each variant that reaches this
                                    // point; errors are ignored.
                                    PobierzWymiary(linkerModel.ProductData, twTemp);
                                }
                                catch (Exception)
                                {
                                }

                                LinkerProductCombination altTowar = new LinkerProductCombination(produkt);
                                altTowar.ERP_BaseProductID = model.IdModeluGT;
                                List<ProductFeatureForOrder> lstAtr = PobierzAtrybutyTowaru(twTemp);
                                for (int j = 0; j < lstAtr.Count; j++)
                                {
                                    if (Worker != null && Worker.CancellationPending == true)
                                    {
                                        break;
                                    }
                                    string cech = lstAtr[j].Feature.ToLower();
                                    string val = lstAtr[j].Value.ToLower();
                                    // A feature is added only if the combination does not already
                                    // hold the same feature and value, compared
                                    // case-insensitively, and only if neither part is empty
                                    // according to Funkcje.CzyPusty.
                                    if (altTowar.ProductData.FeaturesForOrder.Where(f => f.Feature.ToLower() == cech && f.Value.ToLower() == val).FirstOrDefault() == null
                                        && !Funkcje.CzyPusty(cech) && !Funkcje.CzyPusty(val))
                                    {
                                        //usuwanie spacji z poczatku i konca ciagu znakow - usunac spacje z poczatku i konca ciagu znaków

                                        cech = cech.Trim();
                                        cech = cech.StartsWith(" ") ? cech.Substring(1) : cech;
                                        val = val.Trim();
                                        val = val.StartsWith(" ") ? val.Substring(1) : val;

                                        // Features are stored lowercased and trimmed.
                                        altTowar.ProductData.FeaturesForOrder.Add(new ProductFeatureForOrder(cech, val, 1, 1));
                                    }
                                }
                                // Only active variants are kept, and each kept variant's ErpID is
                                // recorded alongside the combination itself.
                                if (altTowar.ProductData.Active == true)
                                {
                                    linkerModel.ErpIdsOfCombinations.Add(altTowar.ProductData.ErpID);
                                    linkerModel.Combinations.Add(altTowar);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Worker != null) Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas wczytywania towaru z Subiekta o ID=" + listaIdTw[i].ToString() + ": " + ex.Message, ERodzajInfo.Blad));
                    }
                    finally
                    {
                        try { twTemp.Zamknij(); } catch { }
                        twTemp = null;
                    }
                    OnPostepPracZOpisem(i + 1, listaIdTw.Count, "Pobieranie wariantów modelu", idxMain, sumaMain);
                }

                //scalanie cech do opisu z wariantow
                for (int i = 0; i < linkerModel.Combinations.Count; i++)
                {
                    if (Worker != null && Worker.CancellationPending == true)
                    {
                        break;
                    }
                    // Copies the description features of every combination into the template,
                    // skipping pairs whose feature and value already match case-insensitively. For
                    // example, "Materiał: Bawełna" is not added when "materiał: bawełna" is
                    // already there.
                    List<ProductFeatureForDescription> lstCechDoOp = linkerModel.Combinations[i].ProductData.FeaturesForDescription.ToList();
                    foreach (ProductFeatureForDescription featForDesc in lstCechDoOp)
                    {
                        if (!linkerModel.ProductData.FeaturesForDescription.Any(x => x.Feature.ToLower() == featForDesc.Feature.ToLower()
                        && x.Value.ToLower() == featForDesc.Value.ToLower()))
                            linkerModel.ProductData.FeaturesForDescription.Add(featForDesc);
                    }
                    lstCechDoOp.Clear();
                }
                // A model without combinations is dropped with a warning, so its goods are not
                // emitted as a model.
                if (linkerModel.Combinations.Count == 0)
                {
                    if (Worker != null) Worker.ReportProgress(-1, new WiadomoscLoga("W Modelu [" + model.Nazwa + "] nie rozpoznano żadnych wariantów - sprawdź czy przypisane cechy do towarów są prawidłowe", ERodzajInfo.Ostrzezenie));
                    linkerModel = null;

                }
                return linkerModel;
            }
            return null;
        }

        /// <summary>
        /// A product with combinations gets its images per combination, then ordered by
        /// UporzadkujZdjecia; any other product gets its own images, looked up by its Reference.
        /// </summary>
        public void Pobierz_Zdjecia(LinkerProduct linkTw)
        {
            if (linkTw.Combinations.Count > 0)
                Pobierz_ZdjeciaModelu(linkTw);
            else
                Pobierz_ZdjeciaAsortymentu(linkTw.ProductData);
        }

        /// <summary>
        /// Loads the record by symbol (linkTw.Reference). The main picture goes to DefaultImage and
        /// the others fill Images up to Towary_ZDJECIA_MAX. Example with max 2 and pictures
        /// [extra1, main, extra2, extra3]: extra1 is added, main becomes the default, extra2 is
        /// added, and the loop stops before extra3. Without a main picture the loop runs to the end
        /// but adds nothing beyond the max.
        /// </summary>
        private void Pobierz_ZdjeciaAsortymentu(LinkerProductBase linkTw)
        {
            Towar twTemp = null;

            try
            {
                // A limit of zero or less turns off image loading entirely.
                if (SGTHelper.Ustawienia.Towary_ZDJECIA_MAX > 0)
                {
                    twTemp = TwManager.WczytajTowarWg(linkTw.Reference, TowarParamWyszukEnum.gtaTowarWgSymbolu);
                    var zdjTempIndex = 0;
                    foreach (TwZdjecie zdj in twTemp.Zdjecia)
                    {
                        if ((Worker != null && Worker.CancellationPending == true)
                            || (linkTw.Images.Count >= SGTHelper.Ustawienia.Towary_ZDJECIA_MAX && linkTw.DefaultImage != null))
                        {
                            break;
                        }
                        if (zdj.Glowne)
                        {
                            linkTw.DefaultImage = zdj.Zdjecie;
                        }
                        else
                        {
                            if (linkTw.Images.Count < SGTHelper.Ustawienia.Towary_ZDJECIA_MAX)
                                linkTw.Images.Add(zdj.Zdjecie);
                        }
                        OnPostepPracZOpisem(zdjTempIndex + 1, twTemp.Zdjecia.Liczba, "Pobieranie zdjęć asortymentu", 0, 0);
                        zdjTempIndex++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and leave the images collected so far in place.
                if (Worker != null) Worker.ReportProgress(-1, new WiadomoscLoga("Błąd przy wczytywaniu zdjęć towaru o symbolu " + linkTw.Reference + ": " + ex.Message, ERodzajInfo.Blad));
            }
            finally
            {
                try { twTemp.Zamknij(); } catch { }
                twTemp = null;
            }
        }

        /// <summary>
        /// Does nothing when the image limit is zero or less. Otherwise each combination's
        /// ProductData is filled by symbol, and then the whole model is passed to
        /// UporzadkujZdjecia.
        /// </summary>
        private void Pobierz_ZdjeciaModelu(LinkerProduct linkTw)
        {
            if (SGTHelper.Ustawienia.Towary_ZDJECIA_MAX > 0)
            {
                for (int i = 0; i < linkTw.Combinations.Count; i++)
                {
                    Pobierz_ZdjeciaAsortymentu(linkTw.Combinations[i].ProductData);
                }
                UporzadkujZdjecia(linkTw);

            }
        }
        #endregion

        #region Dodawanie kartotek
        /// <summary>
        /// Dodaje towar do bazy Subiekta GT na podstawie przekazanego LinkerProduct
        /// </summary>
        public int Dodaj(LinkerProductBase preTowar)
        {
            // On success this holds the new record's Identyfikator; every failure leaves the
            // method through the throw in the catch block.
            int identyfikator = -1;
            #region Dodawanie gwną kartotekę towaru
            Towar _towar = null;
            try
            {
                //wybór rodzaju towaru
                if (SGTHelper.Ustawienia.RodzajTowaru == ERodzajTowaru.Towar)
                {
                    _towar = TwManager.DodajTowar();
                }
                else if (SGTHelper.Ustawienia.RodzajTowaru == ERodzajTowaru.Komplet)
                {
                    _towar = TwManager.DodajKomplet();
                }
                else if (SGTHelper.Ustawienia.RodzajTowaru == ERodzajTowaru.Usluga)
                {
                    _towar = TwManager.DodajUsluge();
                }

                // Data and images are loaded onto the new record before Zapisz, and Identyfikator
                // is read only after the save.
                WczytajDaneTowaru(_towar, preTowar, false);
                DodajZdjecia(_towar, preTowar);
                _towar.Zapisz();
                identyfikator = _towar.Identyfikator;
                _towar.Zamknij();
            }
            catch (Exception ex)
            {
                try
                {
                    // The close attempt is wrapped because _towar is null when RodzajTowaru
                    // matched none of the three kinds or when creating the record failed.
                    _towar.Zamknij();
                }
                catch
                {
                }
                _towar = null;
                // The raw message is passed through HResultTlumacz.ZnajdzBlad, and the result is
                // prefixed with the product description from ProdInfoLog.
                string HResultMsg = SGTHelper.HResultTlumacz.ZnajdzBlad(ex.Message);
                throw new Exception("Błąd podczas dodawania do Subiekta kartoteki " + ProdInfoLog(preTowar) + ": " + HResultMsg);
            }
            #endregion



            return identyfikator;
        }
        #endregion

    }
}
