/*
 * Builds lookup lists of manufacturer and supplier names, features, attributes, groups,
 * custom-field values and price levels. It draws on three sources: contractor records loaded one
 * at a time through SGTHelper.Klienci.KhManager, LinkerProduct lists whose product and combination
 * data are merged, and read-only ADODB queries run directly over SubConn. The long loops check
 * Worker.CancellationPending before each item and report progress through OnPostepPracZOpisem, so
 * a cancelled run returns, or stores, whatever was gathered up to that point. Both
 * contractor-based methods log errors and return a partial list, while the other methods rethrow a
 * new Exception that carries only the inner message text.
 */
using ADODB;
using TalneNia.eLinkerSupport;
using InsERT;
using LinkerObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalneNia
{
    // Moduł pobierania z wykorzystaniem API Subiekta

    public partial class TowaryHelper
    {
        #region Pobieranie wszystkich producentów

        /// <summary>
        /// Returns contractor names in the order of the ids from PobierzIdProducentow, with no
        /// de-duplication. Each contractor is loaded, its name is read, and it is closed before the
        /// next one, so at most one stays open at a time.
        /// </summary>
        public List<string> PobierzWszystkichProducentow()
        {
            List<string> listaProducentow = new List<string>();
            List<int> idProducentow = PobierzIdProducentow();
            // Declared outside the try so the catch block can still reach and close a contractor
            // that was left open.
            Kontrahent khProd = null;

            try
            {
                var nazwaProducenta = "";

                for (var i = 0; i < idProducentow.Count; i++)
                {
                    // Checked before each load. Breaking out returns the names collected so far
                    // rather than an empty list.
                    if (Worker.CancellationPending) break;

                    khProd = SGTHelper.Klienci.KhManager.Wczytaj(idProducentow[i]);
                    nazwaProducenta = khProd.Nazwa;
                    listaProducentow.Add(nazwaProducenta);
                    // After this line khProd is null. If a later step fails, the close attempt in
                    // the catch throws on null and the empty catch swallows it.
                    khProd.Zamknij(); khProd = null;

                    // Reports the count of processed ids against the total. For example, after the
                    // third of 10 ids this passes 3 and 10.
                    OnPostepPracZOpisem(i + 1, idProducentow.Count, "Pobieranie producentów", 0, 0);
                }
            }
            catch (Exception e)
            {
                try { khProd.Zamknij(); } // na wszelki wypadek: czasami przy przerwaniu pobierania okazywało się, że nadal jest otwarty podmiot
                catch { } // nie wrzucam logu, bo improbabilne wydaje mi się wystąpienie tego błędu
                // The error goes out as a log message through ReportProgress, and no exception
                // reaches the caller. The caller still receives the names gathered before the
                // failure. If Worker is null, the error is dropped silently.
                if (Worker != null) Worker.ReportProgress(1, new WiadomoscLoga("Błąd podczas budowania listy producentów: " + e.Message, ERodzajInfo.Error));
            }

            return listaProducentow;
        }

        /// <summary>
        /// Collects manufacturer names from the given products and their combinations, compared
        /// case-insensitively through ToLower. The first spelling seen is kept, so "ACME" followed
        /// by "acme" yields only "ACME". A product's combinations are examined only when the
        /// product itself has a non-blank manufacturer. For a product without one, its combinations
        /// are skipped and no progress is reported for it.
        /// </summary>
        public List<string> PobierzWszystkichProducentow(List<LinkerProduct> listaTw)
        {
            List<string> listaProducentow = new List<string>();
            for (var i = 0; i < listaTw.Count; i++)
            {
                // A null Worker counts as not cancelled, so this overload can run without a
                // background worker.
                if (Worker?.CancellationPending ?? false) break;
                LinkerProduct linkTw = listaTw[i];
                if (!String.IsNullOrWhiteSpace(linkTw.ProductData?.ManufacturerName))
                {
                    try
                    {
                        // A linear scan that lowercases every stored name, so the cost grows with
                        // the number of distinct names already collected.
                        if (listaProducentow.Where(p => p.ToLower() == linkTw.ProductData.ManufacturerName.ToLower()).FirstOrDefault() == null)
                        {
                            listaProducentow.Add(listaTw[i].ProductData.ManufacturerName);
                        }
                        for (var j = 0; j < listaTw[i].Combinations.Count; j++)
                        {
                            LinkerProductCombination linkComb = listaTw[i].Combinations[j];
                            // A combination's name is added only when it is non-blank and not yet
                            // present in any letter case.
                            if (String.IsNullOrWhiteSpace(linkComb.ProductData.ManufacturerName) == false &&
                                listaProducentow.Where(p => p.ToLower() == linkComb.ProductData.ManufacturerName.ToLower()).FirstOrDefault() == null)
                            {
                                listaProducentow.Add(listaTw[i].Combinations[j].ProductData.ManufacturerName);
                            }
                        }
                        OnPostepPracZOpisem(i + 1, listaTw.Count, "Pobieranie producentów", 0, 0);
                    }
                    catch (Exception e)
                    {
                        // Any failure stops the whole run, and none of the names collected so far
                        // are returned.
                        throw new Exception("błąd podczas pobierania producentów: " + e.Message);
                    }
                }
            }
            return listaProducentow;
        }
        #endregion

        #region Pobieranie wszystkich dostawców

        /// <summary>
        /// Mirrors the manufacturer version for the ids from PobierzIdDostawcow. It returns names
        /// in id order without de-duplication, logs any failure and returns the partial list.
        /// </summary>
        public List<string> PobierzWszystkichDostawcow()
        {
            List<string> listaDostawcow = new List<string>();
            List<int> idDostawcow = PobierzIdDostawcow();
            // Declared outside the try so the catch block can close a contractor left open when an
            // error interrupts the loop.
            Kontrahent khDostawca = null;

            try
            {
                for (var i = 0; i < idDostawcow.Count; i++)
                {
                    // Stops before the next load. The suppliers already read are still returned.
                    if (Worker.CancellationPending) break;

                    khDostawca = SGTHelper.Klienci.KhManager.Wczytaj(idDostawcow[i]);
                    listaDostawcow.Add(khDostawca.Nazwa);
                    // The contractor is closed and its reference cleared before progress is
                    // reported, so it never stays open across iterations.
                    khDostawca.Zamknij(); khDostawca = null;

                    OnPostepPracZOpisem(i + 1, idDostawcow.Count, "Pobieranie dostawców", 0, 0);
                }
            }
            catch (Exception e)
            {
                try { khDostawca.Zamknij(); } // na wszelki wypadek: czasami przy przerwaniu pobierania okazywało się, że nadal jest otwarty podmiot
                catch { } // nie wrzucam logu, bo improbabilne wydaje mi się wystąpienie tego błędu
                // The failure is only logged, with progress value 1. Execution continues to the
                // return statement with the names gathered so far.
                if (Worker != null) Worker.ReportProgress(1, new WiadomoscLoga("Błąd podczas budowania listy dostawców: " + e.Message, ERodzajInfo.Error));
            }

            return listaDostawcow;
        }

        /// <summary>
        /// Collects distinct supplier names using the same rules as the manufacturer overload.
        /// Names are compared through ToLower, the first spelling is kept, and combinations are
        /// read only under a product whose own supplier name is non-blank.
        /// </summary>
        public List<string> PobierzWszystkichDostawcow(List<LinkerProduct> listaTw)
        {
            List<string> listaDostawcow = new List<string>();
            for (var i = 0; i < listaTw.Count; i++)
            {
                // Without a Worker the loop simply runs to the end of the list.
                if (Worker?.CancellationPending ?? false) break;
                LinkerProduct linkTw = listaTw[i];
                if (!String.IsNullOrWhiteSpace(linkTw.ProductData?.SupplierName))
                {
                    try
                    {
                        if (listaDostawcow.Where(p => p.ToLower() == linkTw.ProductData.SupplierName.ToLower()).FirstOrDefault() == null)
                        {
                            listaDostawcow.Add(listaTw[i].ProductData.SupplierName);
                        }
                        for (var j = 0; j < listaTw[i].Combinations.Count; j++)
                        {
                            LinkerProductCombination linkComb = listaTw[i].Combinations[j];
                            // Both conditions must hold: the combination's supplier name is
                            // non-blank and no stored name matches it in any letter case.
                            if (!String.IsNullOrWhiteSpace(linkComb.ProductData.SupplierName) &&
                                listaDostawcow.Where(p => p.ToLower() == linkComb.ProductData.SupplierName.ToLower()).FirstOrDefault() == null)
                            {
                                listaDostawcow.Add(listaTw[i].Combinations[j].ProductData.SupplierName);
                            }
                        }
                        OnPostepPracZOpisem(i + 1, listaTw.Count, "Pobieranie dostawców", 0, 0);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Błąd podczas pobierania producentów: " + e.Message);
                    }
                }
            }
            return listaDostawcow;
        }
        #endregion

        #region Pobieranie wszystkich cech i atrybutów

        /// <summary>
        /// Stores its result in ListaWszystkichCech instead of returning it. The field is replaced
        /// at the start, so results from an earlier call never carry over. After a cancellation,
        /// the field holds only the features from the products processed before the break.
        /// </summary>
        public void PobierzWszystkieCechy(List<LinkerProduct> listaTw)
        {
            ListaWszystkichCech = null;
            ListaWszystkichCech = new List<ProductFeatureForDescription>();
            for (var i = 0; i < listaTw.Count; i++)
            {
                if (Worker.CancellationPending) break;
                // Union keeps the order of first occurrence and drops items that
                // ProductFeatureForDescription's equality treats as equal. ToList materialises the
                // result each step, so later unions work on a plain list.
                ListaWszystkichCech = ListaWszystkichCech.Union(listaTw[i].ProductData.FeaturesForDescription).ToList();
                for (var j = 0; j < listaTw[i].Combinations.Count; j++)
                {
                    // Features from every combination are merged in the same way, directly after
                    // their parent product.
                    ListaWszystkichCech = ListaWszystkichCech.Union(listaTw[i].Combinations[j].ProductData.FeaturesForDescription).ToList();
                }
                OnPostepPracZOpisem(i + 1, listaTw.Count, "Pobieranie cech", 0, 0);
            }
        }

        /// <summary>
        /// Works like PobierzWszystkieCechy but over FeaturesForOrder, and returns the merged list
        /// instead of storing it in a field.
        /// </summary>
        public List<ProductFeatureForOrder> PobierzWszystkieAtrybuty(List<LinkerProduct> listaTw)
        {
            var listaAtrybutow = new List<ProductFeatureForOrder>();
            for (var i = 0; i < listaTw.Count; i++)
            {
                if (Worker.CancellationPending) break;
                // Duplicates are removed according to ProductFeatureForOrder's equality, and the
                // first occurrence keeps its position.
                listaAtrybutow = listaAtrybutow.Union(listaTw[i].ProductData.FeaturesForOrder).ToList();
                for (var j = 0; j < listaTw[i].Combinations.Count; j++)
                {
                    listaAtrybutow = listaAtrybutow.Union(listaTw[i].Combinations[j].ProductData.FeaturesForOrder).ToList();
                }
                OnPostepPracZOpisem(i + 1, listaTw.Count, "Pobieranie atrybutów", 0, 0);
            }
            return listaAtrybutow;
        }

        /// <summary>
        /// Returns the goods ids that PobierzTowaryWgCechy gives for the feature. When
        /// listaPrzeslana is given, the ids are narrowed to those also in it, keeping the lookup's
        /// order. For example, a lookup of [5, 7, 9] filtered by [7, 9, 11] gives [7, 9]. A null
        /// filter means no filtering, while an empty filter yields an empty result.
        /// </summary>
        public List<int> PobierzZCecha(int idCechy, List<int> listaPrzeslana = null)
        {
            var lista = new List<int>();
            // An id of zero or less returns an empty list without querying anything.
            if (idCechy > 0)
            {
                try
                {
                    lista = PobierzTowaryWgCechy(idCechy);
                    if (listaPrzeslana != null)
                        lista = lista.Where(tw => (listaPrzeslana.Contains(tw))).ToList();
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas pobierania listy towarów z cechą o ID=" + idCechy + ": " + e.Message);
                }
            }
            return lista;
        }

        /// <summary>
        /// Same contract as PobierzZCecha, but it uses PobierzTowaryWgGrupy. A group id of zero or
        /// less returns an empty list.
        /// </summary>
        public List<int> PobierzZGrupa(int idGrupy, List<int> listaPrzeslana = null)
        {
            var lista = new List<int>();
            if (idGrupy > 0)
            {
                try
                {
                    lista = PobierzTowaryWgGrupy(idGrupy);
                    if (listaPrzeslana != null)
                        lista = lista.Where(tw => (listaPrzeslana.Contains(tw))).ToList();
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas pobierania listy towarów z grupy o ID=" + idGrupy + ": " + e.Message);
                }
            }
            return lista;
        }

        /// <summary>
        /// Reads every feature id and name from sl_CechaTw into CechaSubiekta objects, in the order
        /// the database returns them.
        /// </summary>
        public List<CechaSubiekta> PobierzNazwyCech()
        {
            var lista = new List<CechaSubiekta>();
            try
            {
                ADODB.Recordset rs = new ADODB.RecordsetClass();
                var query = "SELECT ctw_Id, ctw_Nazwa FROM sl_CechaTw";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                // Uses a client-side, forward-only, read-only cursor. The -1 leaves the command
                // type unspecified so ADO determines it.
                rs.Open(query, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);

                while (rs.EOF == false)
                {
                    // The cast assumes ctw_Id arrives as a 32-bit integer. Any other type throws
                    // InvalidCastException, which the catch wraps.
                    int id = (int)rs.Fields["ctw_Id"].Value;
                    string nazwa = rs.Fields["ctw_Nazwa"].Value.ToString();
                    lista.Add(new CechaSubiekta(id, nazwa));
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas pobierania cech towarów z bazy Subiekta: " + e.Message);
            }
            return lista;
        }

        /// <summary>
        /// Same pattern as PobierzNazwyCech, over sl_GrupaTw, producing GrupaSubiekta objects.
        /// </summary>
        public List<GrupaSubiekta> PobierzNazwyGrup()
        {
            var lista = new List<GrupaSubiekta>();
            try
            {
                ADODB.Recordset rs = new ADODB.RecordsetClass();
                var query = "SELECT grt_Id, grt_Nazwa FROM sl_GrupaTw";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(query, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);

                while (rs.EOF == false)
                {
                    int id = (int)rs.Fields["grt_Id"].Value;
                    string nazwa = rs.Fields["grt_Nazwa"].Value.ToString();
                    lista.Add(new GrupaSubiekta(id, nazwa));
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas pobierania grup towarów z bazy Subiekta: " + e.Message);
            }
            return lista;
        }

        /// <summary>
        /// Returns the non-empty names from the eight name columns of the first tw_Parametr row, in
        /// column order. List positions do not match column numbers when some names are empty. For
        /// example, if names 1 and 3 are set and name 2 is empty, the result is [name1, name3], and
        /// index 1 holds column 3. An empty table gives an empty list.
        /// </summary>
        public List<string> PobierzNazwyPW()
        {
            var lista = new List<string>();
            try
            {
                ADODB.Recordset rs = new ADODB.RecordsetClass();
                var query = "SELECT twp_Nazwa1, twp_Nazwa2, twp_Nazwa3, twp_Nazwa4, twp_Nazwa5, twp_Nazwa6, twp_Nazwa7, twp_Nazwa8 " +
                            "FROM tw_Parametr";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(query, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);

                while (rs.EOF == false)
                {
                    // Both missing values and empty strings are skipped. A value that is only
                    // whitespace is still added.
                    if (rs.Fields["twp_Nazwa1"].Value != null && rs.Fields["twp_Nazwa1"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa1"].Value.ToString());
                    if (rs.Fields["twp_Nazwa2"].Value != null && rs.Fields["twp_Nazwa2"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa2"].Value.ToString());
                    if (rs.Fields["twp_Nazwa3"].Value != null && rs.Fields["twp_Nazwa3"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa3"].Value.ToString());
                    if (rs.Fields["twp_Nazwa4"].Value != null && rs.Fields["twp_Nazwa4"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa4"].Value.ToString());
                    if (rs.Fields["twp_Nazwa5"].Value != null && rs.Fields["twp_Nazwa5"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa5"].Value.ToString());
                    if (rs.Fields["twp_Nazwa6"].Value != null && rs.Fields["twp_Nazwa6"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa6"].Value.ToString());
                    if (rs.Fields["twp_Nazwa7"].Value != null && rs.Fields["twp_Nazwa7"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa7"].Value.ToString());
                    if (rs.Fields["twp_Nazwa8"].Value != null && rs.Fields["twp_Nazwa8"].Value.ToString() != "") lista.Add(rs.Fields["twp_Nazwa8"].Value.ToString());
                    // Exits after the first row, so only one row of tw_Parametr is ever read.
                    break;
                }
                rs.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas pobierania nazw pół własnych z bazy Subiekta: " + e.Message);
            }
            return lista;
        }

        /// <summary>
        /// Returns one PwSubiekta for each distinct non-empty value in column tw_Pole followed by
        /// nrPW. For example, nrPW 3 reads tw_Pole3.
        /// </summary>
        public List<PwSubiekta> PobierzWszystkieWartosciDlaPW(int nrPW)
        {
            var lista = new List<PwSubiekta>();
            try
            {
                var nazwaPola = "tw_Pole" + nrPW;
                ADODB.Recordset rs = new ADODB.RecordsetClass();
                // DISTINCT is applied by the database, so whether two values count as duplicates
                // depends on its collation.
                var query = "SELECT DISTINCT " + nazwaPola + " FROM tw__Towar";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(query, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);

                while (rs.EOF == false)
                {
                    // Null and empty values are left out, so items without a value in this field
                    // produce no entry.
                    if (rs.Fields[nazwaPola].Value != null && rs.Fields[nazwaPola].Value.ToString() != "")
                    {
                        PwSubiekta pw = new PwSubiekta(nrPW, rs.Fields[nazwaPola].Value.ToString());
                        lista.Add(pw);
                    }
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas pobierania wartości Pola Własnego " + nrPW + ": " + e.Message);
            }
            return lista;
        }

        /// <summary>
        /// Returns the ids of goods with tw_SklepInternet = 1 whose tw_Pole column for nrPW equals
        /// wartoscPw. The result can optionally be narrowed by listaPrzeslana.
        /// </summary>
        public List<int> PobierzZPW(int nrPW, string wartoscPw, List<int> listaPrzeslana = null)
        {
            var lista = new List<int>();
            try
            {
                var nazwaPola = "tw_Pole" + nrPW;
                // Single quotes are doubled so the value stays one SQL string literal. For
                // example, O'Neil becomes O''Neil. A null value becomes an empty string and so
                // matches rows whose field is empty.
                var wartoscSql = (wartoscPw ?? "").Replace("'", "''");
                ADODB.Recordset rs = new ADODB.RecordsetClass();
                // Equality is evaluated by the database, so letter case and trailing spaces follow
                // its collation.
                var query = "SELECT DISTINCT tw_Id, " + nazwaPola + " FROM tw__Towar WHERE tw_SklepInternet=1 AND " + nazwaPola + "='" + wartoscSql + "'";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(query, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);

                while (rs.EOF == false)
                {
                    var id = (int)rs.Fields["tw_Id"].Value;
                    lista.Add(id);
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas pobierania towarów z Polem Własnym " + nrPW + " i wartością \"" + wartoscPw + "\": " + e.Message);
            }

            // Filtering happens after the recordset is closed and outside the try, so errors here
            // are not wrapped in the custom message. Order follows the query result.
            if (listaPrzeslana != null)
                lista = lista.Where(tw => (listaPrzeslana.Contains(tw))).ToList();

            return lista;
        }

        /// <summary>
        /// Reads the ten price-level names from the first tw_Parametr row. Each non-empty name
        /// becomes a PoziomCenowy tagged with its 1-based column number, so gaps are kept. For
        /// example, names in columns 1 and 4 give levels 1 and 4 and nothing for columns 2 and 3.
        /// </summary>
        public List<PoziomCenowy> PobierzNazwyCen(bool plusKartotekowa = false)
        {
            var lista = new List<PoziomCenowy>();
            try
            {
                ADODB.Recordset rs = new ADODB.RecordsetClass();
                var query = "SELECT twp_NazwaCeny1, twp_NazwaCeny2, twp_NazwaCeny3, twp_NazwaCeny4, twp_NazwaCeny5, twp_NazwaCeny6, twp_NazwaCeny7, twp_NazwaCeny8, twp_NazwaCeny9, twp_NazwaCeny10 " +
                            "FROM tw_Parametr";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(query, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);

                while (rs.EOF == false)
                {
                    if (rs.Fields["twp_NazwaCeny1"].Value != null && rs.Fields["twp_NazwaCeny1"].Value.ToString() != "") lista.Add(new PoziomCenowy(1, rs.Fields["twp_NazwaCeny1"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny2"].Value != null && rs.Fields["twp_NazwaCeny2"].Value.ToString() != "") lista.Add(new PoziomCenowy(2, rs.Fields["twp_NazwaCeny2"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny3"].Value != null && rs.Fields["twp_NazwaCeny3"].Value.ToString() != "") lista.Add(new PoziomCenowy(3, rs.Fields["twp_NazwaCeny3"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny4"].Value != null && rs.Fields["twp_NazwaCeny4"].Value.ToString() != "") lista.Add(new PoziomCenowy(4, rs.Fields["twp_NazwaCeny4"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny5"].Value != null && rs.Fields["twp_NazwaCeny5"].Value.ToString() != "") lista.Add(new PoziomCenowy(5, rs.Fields["twp_NazwaCeny5"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny6"].Value != null && rs.Fields["twp_NazwaCeny6"].Value.ToString() != "") lista.Add(new PoziomCenowy(6, rs.Fields["twp_NazwaCeny6"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny7"].Value != null && rs.Fields["twp_NazwaCeny7"].Value.ToString() != "") lista.Add(new PoziomCenowy(7, rs.Fields["twp_NazwaCeny7"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny8"].Value != null && rs.Fields["twp_NazwaCeny8"].Value.ToString() != "") lista.Add(new PoziomCenowy(8, rs.Fields["twp_NazwaCeny8"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny9"].Value != null && rs.Fields["twp_NazwaCeny9"].Value.ToString() != "") lista.Add(new PoziomCenowy(9, rs.Fields["twp_NazwaCeny9"].Value.ToString()));
                    if (rs.Fields["twp_NazwaCeny10"].Value != null && rs.Fields["twp_NazwaCeny10"].Value.ToString() != "") lista.Add(new PoziomCenowy(10, rs.Fields["twp_NazwaCeny10"].Value.ToString()));
                    // Only the first row is used, in the same way as PobierzNazwyPW.
                    break;
                }
                rs.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas pobierania nazw pół własnych z bazy Subiekta: " + e.Message);
            }

            // When requested, an extra PoziomCenowy numbered 999 is appended after the named
            // levels, even if the query returned nothing.
            if (plusKartotekowa)
                lista.Add(new PoziomCenowy(999));

            return lista;
        }
        #endregion
    }
}
