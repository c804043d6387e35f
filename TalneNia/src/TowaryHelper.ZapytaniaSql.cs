/*
 * Reads and writes product dictionary data in the InsERT database over the ADO connection SubConn,
 * with every query using a client-side, forward-only, read-only recordset. Most lookups return a
 * sentinel instead of throwing (-1 for ids, an empty string for names, DateTime.MinValue for
 * dates), and some report errors through the shared Worker. The three creating methods share one
 * pattern: read a per-table counter from ins_ident, insert the new row with that counter value as
 * its id, then store counter+1. The modification-date methods chain together: match a model by
 * name, list its shop products, and take the newest change time, falling back to a product looked
 * up by symbol.
 */
using ADODB;
using InsERT;
using LinkerObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        public bool DodajCeche(string nazwa)
        {
            // The name is cut to 50 characters so it fits the 50-character adVarChar parameter
            // used for ctw_Nazwa below.
            if (nazwa.Length > 50)
                nazwa = nazwa.Substring(0, 50);

            Recordset rs = new Recordset();
            // The id comes from the ins_ident counter row for 'sl_CechaTw'. The insert runs before
            // the counter update, so an insert failure jumps to the catch and the counter is left
            // unchanged. Example: a counter of 12 gives the new feature id 12 and stores 13.
            try
            {
                string zapytanie = "SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'sl_CechaTw'";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                int current = 0;
                // The break makes this loop act as an if: only the first row is read, and current
                // stays 0 when no counter row exists.
                while (!rs.EOF)
                {
                    // The value is unboxed straight to int, so a NULL counter throws here and the
                    // method returns false through the catch.
                    current = (int)rs.Fields["ido_wartosc"].Value;
                    break;
                }
                string insertQuery = "INSERT INTO sl_CechaTW (ctw_Id,ctw_Nazwa) VALUES(?,?);";

                Command comm = new Command();
                comm.ActiveConnection = SubConn;
                comm.CommandText = insertQuery;
                comm.CommandType = CommandTypeEnum.adCmdText;

                Parameter parametrId = comm.CreateParameter("ctw_Id", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, current);
                comm.Parameters.Append(parametrId);
                Parameter parametrNazwa = comm.CreateParameter("ctw_Nazwa", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 50, nazwa);
                comm.Parameters.Append(parametrNazwa);

                object RecordsAffected = Type.Missing;
                object parameters = Type.Missing;
                comm.Execute(out RecordsAffected, ref parameters, (int)ExecuteOptionEnum.adExecuteNoRecords);

                Command comm2 = new Command();
                comm2.ActiveConnection = SubConn;
                comm2.CommandText = "UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = 'sl_CechaTw';";
                comm2.CommandType = CommandTypeEnum.adCmdText;
                Parameter parametrWartosc = comm2.CreateParameter("ido_wartosc", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, current+1);
                RecordsAffected = Type.Missing;
                parameters = Type.Missing;
                comm2.Parameters.Append(parametrWartosc);
                comm2.Execute(out RecordsAffected, ref parameters, (int)ExecuteOptionEnum.adExecuteNoRecords);

                rs.Close();
                return true;
            }
            catch (Exception ex)
            {
                // The recordset is only closed if it is still open, because the failure may have
                // come before Open or after Close.
                if (rs != null && rs.State == (int)ObjectStateEnum.adStateOpen)
                {
                    rs.Close();
                }
                // Reports with progress value 1, while the other methods here report with -1.
                if (Worker != null)
                    Worker.ReportProgress(1, new WiadomoscLoga("Błąd podczas dodawania cechy do bazy Subiekta: " + ex.Message, ERodzajInfo.Blad));

                return false;
            }
        }

        /// <summary>
        /// Follows the same counter, insert and update steps as DodajCeche, but for sl_GrupaTW and
        /// the 'sl_GrupaTw' counter. Errors only produce a false return and are not reported to
        /// Worker.
        /// </summary>
        public bool DodajGrupe(string nazwa)
        {
            if (nazwa.Length > 50)
                nazwa = nazwa.Substring(0, 50);

            Recordset rs = new Recordset();
            try
            {
                string zapytanie = "SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'sl_GrupaTw'";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                int current = 0;
                while (!rs.EOF)
                {
                    current = (int)rs.Fields["ido_wartosc"].Value;
                    break;
                }
                string insertQuery = "INSERT INTO sl_GrupaTW (grt_Id,grt_Nazwa) VALUES(?,?);";

                Command comm = new Command();
                comm.ActiveConnection = SubConn;
                comm.CommandText = insertQuery;
                comm.CommandType = CommandTypeEnum.adCmdText;

                Parameter parametrId = comm.CreateParameter("grt_Id", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, current);
                comm.Parameters.Append(parametrId);
                Parameter parametrNazwa = comm.CreateParameter("grt_Nazwa", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 50, nazwa);
                comm.Parameters.Append(parametrNazwa);

                object RecordsAffected = Type.Missing;
                object parameters = Type.Missing;
                comm.Execute(out RecordsAffected, ref parameters, (int)ExecuteOptionEnum.adExecuteNoRecords);

                Command comm2 = new Command();
                comm2.ActiveConnection = SubConn;
                comm2.CommandText = "UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = 'sl_GrupaTw';";
                comm2.CommandType = CommandTypeEnum.adCmdText;
                Parameter parametrWartosc = comm2.CreateParameter("ido_wartosc", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, current+1);
                RecordsAffected = Type.Missing;
                parameters = Type.Missing;
                comm2.Parameters.Append(parametrWartosc);
                comm2.Execute(out RecordsAffected, ref parameters, (int)ExecuteOptionEnum.adExecuteNoRecords);

                rs.Close();
                return true;
            }
            catch (Exception)
            {
                if (rs != null && rs.State == (int)ObjectStateEnum.adStateOpen)
                {
                    rs.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the id of the first feature whose name matches exactly, or -1 when there is no
        /// match or any error occurs. Errors are swallowed without reporting.
        /// </summary>
        public int PobierzIdCechy(string nazwa)
        {
            int id = -1;
            // Truncation to 50 characters matches how DodajCeche stores names, so a long name is
            // looked up the same way it was inserted.
            nazwa = nazwa.Length > 50 ? nazwa.Substring(0, 50) : nazwa;
            try
            {
                // Single quotes are doubled because the name is pasted into a string literal. For
                // example, Kolor 'A' becomes Kolor ''A''. Escaping happens after truncation, so
                // the literal can be longer than 50 characters.
                nazwa = nazwa.Replace("'", "''");
                Recordset rs = new Recordset();
                string zapytanie = "SELECT ctw_Id FROM sl_CechaTw WHERE ctw_Nazwa = '" + nazwa + "'";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    id = (int)rs.Fields["ctw_Id"].Value;
                    break;
                }
                rs.Close();
            }
            catch (Exception)
            {
            }

            return id;
        }

        /// <summary>
        /// Returns the name of the feature with the given id, or an empty string when there is no
        /// such row or the query fails. Failures are reported to Worker with progress -1.
        /// </summary>
        public string PobierzCeche(int idCechy)
        {
            string nazwa = "";
            try
            {
                Recordset rs = new Recordset();
                string zapytanie = "SELECT ctw_Nazwa FROM sl_CechaTw WHERE ctw_Id=" + idCechy;
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    nazwa = rs.Fields["ctw_Nazwa"].Value.ToString();
                    break;
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas pobierania cechy o ID=" + idCechy + ": " + ex.Message, ERodzajInfo.Blad));
                }
            }

            return nazwa;
        }

        /// <summary>
        /// This is the group counterpart of PobierzIdCechy: truncate to 50 characters, double
        /// quotes, return the first match, and return -1 on no match or on a silently caught error.
        /// </summary>
        public int PobierzIdGrupy(string nazwa)
        {
            int id = -1;
            nazwa = nazwa.Length > 50 ? nazwa.Substring(0, 50) : nazwa;
            try
            {
                nazwa = nazwa.Replace("'", "''");
                Recordset rs = new Recordset();
                string zapytanie = "SELECT grt_Id FROM sl_GrupaTw WHERE grt_Nazwa = '" + nazwa + "'";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    id = (int)rs.Fields["grt_Id"].Value;
                    break;
                }
                rs.Close();
            }
            catch (Exception)
            {
            }

            return id;
        }

        /// <summary>
        /// Has no try block, so connection or cast errors reach the caller. Only cht_IdTowar is
        /// read, although the query also selects cht_Id and cht_IdCecha.
        /// </summary>
        public List<int> PobierzTowaryWgCechy(int idCechy)
        {
            List<int> wynik = new List<int>();
            Recordset rs = new Recordset();
            string zapytanie = "SELECT cht_Id, cht_IdTowar, cht_IdCecha FROM tw_CechaTw WHERE cht_IdCecha=" + idCechy;
            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            int idTowaru = -1;
            // Reads every row, so the list holds one product id per feature link and is empty when
            // the feature has none.
            while (!rs.EOF)
            {
                idTowaru = (int)rs.Fields["cht_IdTowar"].Value;
                wynik.Add(idTowaru);
                rs.MoveNext();
            }
            rs.Close();

            return wynik;
        }

        /// <summary>
        /// Only products flagged with tw_SklepInternet=1 are returned, so products in the group
        /// without that flag are left out.
        /// </summary>
        public List<int> PobierzTowaryWgGrupy(int idGrupy)
        {
            List<int> wynik = new List<int>();
            Recordset rs = new Recordset();
            string zapytanie = "SELECT tw_Id FROM tw__Towar WHERE tw_SklepInternet=1 AND tw_IdGrupa=" + idGrupy;
            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            int idTowaru = -1;
            while (!rs.EOF)
            {
                idTowaru = (int)rs.Fields["tw_Id"].Value;
                wynik.Add(idTowaru);
                rs.MoveNext();
            }
            rs.Close();

            return wynik;
        }

        /// <summary>
        /// Looks a product up by its exact name and returns the first tw_Id, or -1 on no match or
        /// any swallowed error. The 255-character cut bounds the name before quotes are doubled for
        /// the literal.
        /// </summary>
        public int PobierzId(string nazwaTowaru)
        {
            int id = -1;
            nazwaTowaru = nazwaTowaru.Length > 255 ? nazwaTowaru.Substring(0, 255) : nazwaTowaru;
            try
            {
                nazwaTowaru = nazwaTowaru.Replace("'", "''");
                Recordset rs = new Recordset();
                string zapytanie = "SELECT tw_Id FROM tw__Towar WHERE tw_Nazwa = '" + nazwaTowaru + "'";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    id = (int)rs.Fields["tw_Id"].Value;
                    break;
                }
                rs.Close();
            }
            catch (Exception)
            {
            }

            return id;
        }

        /// <summary>
        /// The integer rate is compared as text against vat_Symbol, so 23 becomes the condition
        /// vat_Symbol = '23'.
        /// </summary>
        public int PobierzIdVAT(int wartoscStawki)
        {
            int id = -1;

            Recordset rs = new Recordset();
            string zapytanie = "SELECT vat_Id FROM sl_StawkaVAT WHERE vat_Symbol = '" + wartoscStawki + "'";
            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            // Unlike the other single-value lookups, this loop has no break and visits every row,
            // so with several matching symbols the last row's id is returned. It returns -1 when
            // none match, and errors are not caught.
            while (!rs.EOF)
            {
                id = (int)rs.Fields["vat_Id"].Value;
                rs.MoveNext();
            }
            rs.Close();


            return id;
        }

        /// <summary>
        /// Reads the automatic symbol flag. Every row of tw_Parametr is visited and the last one
        /// wins. The result is false when the table is empty or when the read fails, and a failure
        /// is also reported to Worker.
        /// </summary>
        public bool CzyWlaczonyAutoSymbol()
        {
            bool wartosc = false;
            try
            {
                Recordset rs = new Recordset();
                string zapytanie = "SELECT twp_SymbolAuto FROM tw_Parametr";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    // The field value is unboxed directly to bool, so a NULL there throws and ends
                    // in the catch with the result still false.
                    wartosc = (bool)rs.Fields["twp_SymbolAuto"].Value;
                    rs.MoveNext();
                }
                rs.Close();
            }
                
            catch (Exception ex)
            {
                if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas pobierania parametru automatycznego nadawania symboli dla towarów: " + ex.Message, ERodzajInfo.Blad));
                }
            }

            return wartosc;
        }

        /// <summary>
        /// Creates a model row using the same ins_ident counter steps as DodajCeche, with the
        /// 'sl_ModelTw' counter. On failure it logs the truncated name with progress -1 before
        /// closing the recordset.
        /// </summary>
        public bool UtworzModel(string nazwa)
        {
            if (nazwa.Length > 50)
                nazwa = nazwa.Substring(0, 50);

            Recordset rs = new Recordset();
            try
            {
                string zapytanie = "SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = 'sl_ModelTw'";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                int current = 0;
                while (!rs.EOF)
                {
                    current = (int)rs.Fields["ido_wartosc"].Value;
                    break;
                }
                string insertQuery = "INSERT INTO sl_ModelTw (mdt_Id,mdt_Nazwa) VALUES(?,?);";

                Command comm = new Command();
                comm.ActiveConnection = SubConn;
                comm.CommandText = insertQuery;
                comm.CommandType = CommandTypeEnum.adCmdText;

                Parameter parametrId = comm.CreateParameter("mdt_Id", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, current);
                comm.Parameters.Append(parametrId);
                Parameter parametrNazwa = comm.CreateParameter("mdt_Nazwa", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 50, nazwa);
                comm.Parameters.Append(parametrNazwa);

                object RecordsAffected = Type.Missing;
                object parameters = Type.Missing;
                comm.Execute(out RecordsAffected, ref parameters, (int)ExecuteOptionEnum.adExecuteNoRecords);

                Command comm2 = new Command();
                comm2.ActiveConnection = SubConn;
                comm2.CommandText = "UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = 'sl_ModelTw';";
                comm2.CommandType = CommandTypeEnum.adCmdText;
                Parameter parametrWartosc = comm2.CreateParameter("ido_wartosc", DataTypeEnum.adInteger, ParameterDirectionEnum.adParamInput, 10000, current + 1);
                RecordsAffected = Type.Missing;
                parameters = Type.Missing;
                comm2.Parameters.Append(parametrWartosc);
                comm2.Execute(out RecordsAffected, ref parameters, (int)ExecuteOptionEnum.adExecuteNoRecords);

                rs.Close();
                return true;
            }
            catch (Exception ex)
            {
                if (Worker != null)
                    Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas dodawania modelu " + nazwa + " do Subiekta: " + ex.Message, ERodzajInfo.Blad));

                if (rs != null && rs.State == (int)ObjectStateEnum.adStateOpen)
                {
                    rs.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Loads the whole model dictionary as EltarelModel objects with id and name. Any failure
        /// is rethrown as a new Exception whose message adds a prefix to the original message, so
        /// callers must catch it.
        /// </summary>
        public List<eLinkerSupport.EltarelModel> PobierzSlownikModeli()
        {
            List<eLinkerSupport.EltarelModel> modele = new List<eLinkerSupport.EltarelModel>();

            try
            {
                Recordset rs = new Recordset();
                string zapytanie = "SELECT mdt_Id, mdt_Nazwa FROM sl_ModelTw";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    int idModelu = (int)rs.Fields["mdt_Id"].Value;
                    string nazwa = rs.Fields["mdt_Nazwa"].Value.ToString();
                    modele.Add(new eLinkerSupport.EltarelModel()
                    {
                        IdModeluGT = idModelu,
                        Nazwa = nazwa
                    });
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd podczas pobierania modeli z bazy Subiekta: " + ex.Message);
            }
            return modele;
        }

        /// <summary>
        /// Returns ids of the model's products that have tw_SklepInternet=1, sorted by tw_Symbol
        /// through the join with tw__Towar. Errors are rethrown with the model id in the message.
        /// </summary>
        public List<int> PobierzTowaryModelu(int idModelu)
        {
            List<int> towary = new List<int>();
            try
            {
                Recordset rs = new Recordset();
                string zapytanie = @"SELECT m.mtw_IdTowar, tw.tw_Symbol 
                        FROM sl_ModelTowar m, tw__Towar tw 
                        WHERE mtw_IdModel = " + idModelu + " AND m.mtw_IdTowar=tw.tw_Id AND tw.tw_SklepInternet=1 ORDER BY tw.tw_Symbol";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    int idTowaru = (int)rs.Fields["mtw_IdTowar"].Value;
                    towary.Add(idTowaru);
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd podczas pobierania towarów z modelu o ID=" + idModelu + " z bazy Subiekta: " + ex.Message);
            }
            return towary;
        }

        /// <summary>
        /// Returns each distinct non-NULL manufacturer id found on shop products. The IS NOT NULL
        /// filter keeps the int unboxing from meeting a NULL.
        /// </summary>
        public List<int> PobierzIdProducentow()
        {
            List<int> idProducentow = new List<int>();
            try
            {
                Recordset rs = new Recordset();
                string zapytanie = "SELECT DISTINCT tw_IdProducenta FROM tw__Towar WHERE tw_IdProducenta IS NOT NULL AND tw_SklepInternet=1";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    int idProducenta = (int)rs.Fields["tw_IdProducenta"].Value;
                    idProducentow.Add(idProducenta);
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd podczas pobierania Producentów z bazy Subiekta: " + ex.Message);
            }
            return idProducentow;
        }

        /// <summary>
        /// Same as PobierzIdProducentow but for the main supplier column tw_IdPodstDostawca.
        /// </summary>
        public List<int> PobierzIdDostawcow()
        {
            List<int> idDostawcow = new List<int>();
            try
            {
                Recordset rs = new Recordset();
                string zapytanie = "SELECT DISTINCT tw_IdPodstDostawca FROM tw__Towar WHERE tw_IdPodstDostawca IS NOT NULL AND tw_SklepInternet=1";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    int idDostawcy = (int)rs.Fields["tw_IdPodstDostawca"].Value;
                    idDostawcow.Add(idDostawcy);
                    rs.MoveNext();
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Błąd podczas pobierania Dostawców z bazy Subiekta: " + ex.Message);
            }
            return idDostawcow;
        }

        /// <summary>
        /// Has the same body as NajstarszaDataModyfikacji. The model-based date is tried first, and
        /// the symbol-based lookup is used only when that gives DateTime.MinValue.
        /// </summary>
        public DateTime OstatniaZmianaTowaru(LinkerProductBase linkTw)
        {
            // Starting from Now matters. If the model path throws, wynik stays Now, the MinValue
            // check fails, and Now is returned without trying the symbol fallback.
            DateTime wynik = DateTime.Now;
            try
            {
                wynik = NajstarszaDataModyfikacjiWariantuModelu(linkTw);
            }
            catch (Exception)
            {

            }
            // MinValue here means either that no model matched the reference or that its products
            // have no recorded changes.
            if (wynik == DateTime.MinValue)
            {
                try
                {
                    wynik = NajstarszaDataModyfikacjiAsor(linkTw);
                }
                catch (Exception)
                {

                }
            }
                
            return wynik;
        }

        /// <summary>
        /// Finds the first model whose name equals linkTw.Reference ignoring case through ToLower,
        /// then returns the newest change time across that model's shop products. It returns
        /// MinValue when no model matches. Exceptions from the dictionary or product queries reach
        /// the caller.
        /// </summary>
        public DateTime NajstarszaDataModyfikacjiWariantuModelu(LinkerProductBase linkTw)
        {
            DateTime wynik = DateTime.MinValue;
            var modelSubiekta = PobierzSlownikModeli().Where(x => x.Nazwa.ToLower() == linkTw.Reference.ToLower()).FirstOrDefault();
            if(modelSubiekta!=null)
            {
                var towaryModelu = PobierzTowaryModelu(modelSubiekta.IdModeluGT);
                wynik = OstatniaZmianaTowarow(towaryModelu);
            }
            return wynik;
        }

        /// <summary>
        /// Treats linkTw.Reference as a product symbol, reads that product's latest change time,
        /// and closes the InsERT object. It returns MinValue when the product is not found or
        /// anything fails.
        /// </summary>
        public DateTime NajstarszaDataModyfikacjiAsor(LinkerProductBase linkTw)
        {
            DateTime nDate = DateTime.MinValue;
            InsERT.Towar towar = null;
            try
            {

                try
                {
                    // A lookup failure is treated like "not found", so towar stays null.
                    towar = Znajdz(linkTw.Reference, ERozpoznajTowarWg.Symbol);
                }
                catch (Exception) { }
                if (towar != null)
                {
                    // The product is closed only after its Identyfikator has been used for the
                    // date query.
                    nDate = OstatniaZmianaTowaru(towar.Identyfikator);
                    towar.Zamknij();
                }
            }
            catch (Exception)
            {
                // towar may be null here, so Zamknij is wrapped to suppress the resulting exception.
                try { towar.Zamknij(); } catch { }
                towar = null;

            }
            return nDate;
        }

        /// <summary>
        /// Uses the same fallback order and the same Now default as
        /// OstatniaZmianaTowaru(LinkerProductBase). An exception from the model path therefore
        /// returns the current time.
        /// </summary>
        public DateTime NajstarszaDataModyfikacji(LinkerProductBase linkTw)
        {
            DateTime wynik = DateTime.Now;
            try
            {
                wynik = NajstarszaDataModyfikacjiWariantuModelu(linkTw);
            }
            catch (Exception)
            {

            }
            if (wynik == DateTime.MinValue)
            {
                try
                {

                    wynik = NajstarszaDataModyfikacjiAsor(linkTw);
                }
                catch (Exception)
                {

                }
            }

            return wynik;
        }

        /// <summary>
        /// Returns the newest twz_CzasModyf for one product, because of the descending sort and the
        /// first-row break. It returns MinValue when the product has no change rows or the query
        /// fails, and failures are logged through Worker.
        /// </summary>
        public DateTime OstatniaZmianaTowaru(int idTw)
        {
            DateTime wynik =  DateTime.MinValue;
            try
            {
                Recordset rs = new Recordset();
                string zapytanie = "SELECT twz_CzasModyf FROM tw_ZmianaTw WHERE twz_TowarId = " + idTw + " ORDER BY twz_CzasModyf desc";
                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rs.EOF)
                {
                    wynik = (DateTime)rs.Fields["twz_CzasModyf"].Value;
                    break;
                }
                rs.Close();
            }
            catch (Exception ex)
            {
                if(Worker!=null)
                    Worker.ReportProgress(-1, new WiadomoscLoga(
                        "Błąd podczas pobierania daty ostatniej modyfikiacji towaru o ID=" + idTw + ": " + ex.Message, ERodzajInfo.Blad));
            }

            return wynik;
        }

        /// <summary>
        /// Returns the newest change time among all the listed products, or MinValue when there are
        /// none.
        /// </summary>
        public DateTime OstatniaZmianaTowarow(List<int> listaTw)
        {
            DateTime wynik = DateTime.MinValue;

            // The null-conditional comparison is false both for a null list and for an empty one,
            // so either case skips the query and returns MinValue instead of building an empty IN
            // list.
            if(listaTw?.Count > 0)
            {
                try
                {
                    Recordset rs = new Recordset();
                    // The ids are joined with commas into the IN clause. For example, [5, 8]
                    // produces IN( 5,8), and sorting in descending order puts the newest time
                    // across both products first.
                    string zapytanie = "SELECT twz_CzasModyf FROM tw_ZmianaTw WHERE twz_TowarId IN( " +
                        string.Join(",", listaTw.Select(x => x.ToString()).ToArray())+ ") ORDER BY twz_CzasModyf DESC";
                    rs.CursorLocation = CursorLocationEnum.adUseClient;
                    rs.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                    while (!rs.EOF)
                    {
                        wynik = (DateTime)rs.Fields["twz_CzasModyf"].Value;
                        break;
                    }
                    rs.Close();
                }
                catch (Exception ex)
                {
                    if (Worker != null)
                        Worker.ReportProgress(-1, new WiadomoscLoga(
                            "Błąd podczas pobierania daty ostatniej modyfikiacji towarów: " + ex.Message, ERodzajInfo.Blad));
                }
            }
            return wynik;
        }
    }
}
