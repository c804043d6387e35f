/*
 * Attaches a feature or a group to a product in the Subiekt database, writes one of a product's
 * eight custom fields, and finds products by several keys. The attach methods work the same way.
 * They resolve the ID by name and create the entry if it is missing. Then they load the product
 * through TwManager, change it, and call Zapisz followed by Zamknij. On any failure they try to
 * close the product and rethrow with a message naming the product. Lookup runs from the
 * LinkerProductBase overload of Znajdz, which maps a key to one product property, to the string
 * overload. The string overload uses TwManager directly for symbol and barcode, and parameterized
 * ADODB commands built by UtworzPolecenieSql on SubConn for the other keys.
 */
using System;
using System.Linq;
using LinkerObjects;

namespace TalneNia
{
    //Dodatkowe metody pomocnicze dla obsługi towaru w 
    public partial class TowaryHelper
    {
        /// <summary>
        /// Returns the feature ID. PobierzIdCechy signals "not found" with a negative value, which
        /// triggers creation and a second lookup. An ID of exactly 0 passes both checks, skips the
        /// product update and is returned as is.
        /// </summary>
        public int DodajCecheDoTowaru(int idTw, string nazwaCechy)
        {
            // Stays null until the product is loaded. The catch uses that to choose between a
            // message quoting the product ID and one quoting its symbol.
            string sNazwaTowaru = null;
            // If the failure happens before loading, this is still null. The Zamknij call in the
            // catch then throws, and the empty catch swallows it.
            InsERT.Towar insTowar = null;

            try
            {
                int idCechy = PobierzIdCechy(nazwaCechy);

                if (idCechy < 0)
                {
                    // After DodajCeche reports success, the name is looked up again to get the new
                    // ID. If it still resolves negative, the method throws instead of attaching an
                    // unknown ID.
                    if (DodajCeche(nazwaCechy))
                    {
                        idCechy = PobierzIdCechy(nazwaCechy);
                        if (idCechy < 0)
                            throw new Exception("Nie można odnaleźć cechy mimo, że jej dodawanie do Subiekta przebiegło pomyślnie.");
                    }
                    else
                        throw new Exception("Nie udało się dodać automatycznie cechy do bazy Subiekta, więc nie można przypisać tej cechy do towaru");
                }

                if (idCechy > 0)
                {
                    insTowar = TwManager.Wczytaj(idTw);
                    sNazwaTowaru = insTowar.Symbol;

                    bool juz_istnieje = false;
                    // Scanning the product's current features keeps the same feature from being
                    // added twice. A repeated call is therefore harmless.
                    foreach (InsERT.TwCecha cecha in insTowar.Cechy)
                    {
                        if (cecha.Id == idCechy)
                        {
                            juz_istnieje = true;
                            break;
                        }
                    }

                    if (!juz_istnieje)
                    {
                        insTowar.Cechy.Dodaj(idCechy);
                    }
                    // Zapisz runs even when the feature was already present and nothing changed.
                    insTowar.Zapisz();
                    insTowar.Zamknij();
                }
                return idCechy;
            }
            catch (Exception e)
            {
                // Closing is attempted so the loaded product is not left open after a failed save.
                // A failure while closing is ignored so it cannot hide the original error.
                try
                {
                    insTowar.Zamknij();
                }
                catch { }
                insTowar = null;

                // The original exception survives only as its Message text, with no inner
                // exception. An example result is: feature "X" to product ID=5: <cause>.
                if (sNazwaTowaru == null)
                    throw new Exception("Błąd podczas dodawania cechy \"" + nazwaCechy + "\" do towaru o ID=" + idTw.ToString() + ": " + e.Message);
                else
                    throw new Exception("Błąd podczas dodawania cechy \"" + nazwaCechy + "\" do towaru \"" + sNazwaTowaru + "\": " + e.Message);
            }
        }

        /// <summary>
        /// Follows the same resolve-or-create flow as DodajCeche, with the same 0 and negative ID
        /// handling. A product holds one GrupaId, so no duplicate check is needed.
        /// </summary>
        public int DodajGrupeDoTowaru(int idTw, string nazwaGrupy)
        {
            string sNazwaTowaru = null;
            InsERT.Towar insTowar = null;

            try
            {
                int idGrupy = PobierzIdGrupy(nazwaGrupy);

                if (idGrupy < 0)
                {
                    if (DodajGrupe(nazwaGrupy))
                    {
                        idGrupy = PobierzIdGrupy(nazwaGrupy);
                        if (idGrupy < 0)
                            throw new Exception("Nie można odnaleźć grupy mimo, że jej dodawanie do Subiekta przebiegło pomyślnie.");
                    }
                    else
                        throw new Exception("Nie udało się dodać automatycznie grupy do bazy Subiekta, więc nie można przypisać tej gupry do towaru");
                }

                if (idGrupy > 0)
                {
                    insTowar = TwManager.Wczytaj(idTw);
                    sNazwaTowaru = insTowar.Symbol;

                    // Assigning replaces whatever group the product had before.
                    insTowar.GrupaId = idGrupy;
                    insTowar.Zapisz();
                    insTowar.Zamknij();
                }

                return idGrupy;
            }
            catch (Exception e)
            {
                try
                {
                    insTowar.Zamknij();
                }
                catch
                { }

                insTowar = null;
                if (sNazwaTowaru == null)
                    throw new Exception("Błąd podczas dodawania grupy \"" + nazwaGrupy + "\" do towaru o ID=" + idTw.ToString() + ": " + e.Message);
                else
                    throw new Exception("Błąd podczas dodawania grupy \"" + nazwaGrupy + "\" do towaru \"" + sNazwaTowaru + "\": " + e.Message);
            }
        }

        /// <summary>
        /// nrPw selects Pole1 to Pole8. Any other number matches no case, the product is saved
        /// unchanged, and nrPw is still returned.
        /// </summary>
        public int DodajWartoscPwTowaru(int idTw, int nrPw, string wartosc)
        {
            string sNazwaTowaru = null;
            InsERT.Towar insTowar = null;

            try
            {
                // Loading happens first here. So a null sNazwaTowaru in the catch means Wczytaj
                // itself failed.
                insTowar = TwManager.Wczytaj(idTw);
                sNazwaTowaru = insTowar.Symbol;

                switch (nrPw)
                {
                    case 1: insTowar.Pole1 = wartosc; break;
                    case 2: insTowar.Pole2 = wartosc; break;
                    case 3: insTowar.Pole3 = wartosc; break;
                    case 4: insTowar.Pole4 = wartosc; break;
                    case 5: insTowar.Pole5 = wartosc; break;
                    case 6: insTowar.Pole6 = wartosc; break;
                    case 7: insTowar.Pole7 = wartosc; break;
                    case 8: insTowar.Pole8 = wartosc; break;
                }

                // The write happens only when Zapisz runs. A failure there goes to the catch,
                // which closes the product and reports its symbol.
                insTowar.Zapisz();
                insTowar.Zamknij();

                return nrPw;
            }
            catch (Exception e)
            {
                try
                {
                    insTowar.Zamknij();
                }
                catch
                { }
                insTowar = null;

                if (sNazwaTowaru == null)
                    throw new Exception("Błąd podczas dodawania wartości do Pola Własnego " + nrPw.ToString() + " do towaru o ID=" + idTw.ToString() + ": " + e.Message);
                else
                    throw new Exception("Błąd podczas dodawania wartości do Pola Własnego " + nrPw.ToString() + " do towaru \"" + sNazwaTowaru + "\": " + e.Message);
            }
        }

        /// <summary>
        /// <para>Funkcja SPRAWDZA czy towar znajduje się w bazie Subiekta - i zwraca INFORMACJĘ O TOWARZE</para>
        /// Uwaga: znajdź używa klucza z parametrów programu, można tu użyc komendy znajdz(wartosc,klucz)
        /// </summary>
        public InsERT.Towar Znajdz(LinkerProductBase preTowar)
        {
            //Sprawdzenie czy jest co wyszukiwać
            if (preTowar != null)
                return Znajdz(preTowar, SGTHelper.Ustawienia.RozpoznajTwPo_GT);
            else
                throw new Exception("Puste dane towaru");
        }

        /// <summary>
        /// <para>Funkcja SPRAWDZA czy towar znajduje się w bazie Subiekta - i zwraca INFORMACJĘ O TOWARZE</para>
        /// Uwaga: znajdź używa podanego klucza
        /// </summary>
        public InsERT.Towar Znajdz(LinkerProductBase preTowar, ERozpoznajTowarWg klucz)
        {
            InsERT.Towar insTowar = null;
         
            // Only four keys are mapped: Symbol to Reference, NazwaTowaru to Name, KodKreskowy to
            // the first barcode, and SymbolDostawcy to SupplierReference. Every other key throws
            // here, although the string overload handles Opis, Uwagi, AdresWWW and PwStd.
            string wartoscDoZnalezienia = "";

            if (klucz == ERozpoznajTowarWg.Symbol)
                wartoscDoZnalezienia = preTowar.Reference;
            else if (klucz == ERozpoznajTowarWg.NazwaTowaru)
                wartoscDoZnalezienia = preTowar.Name;
            else if (klucz == ERozpoznajTowarWg.KodKreskowy)
            {
                // Only the first barcode is used. An empty list or an empty first entry throws
                // before any lookup. A null first entry passes this check and is rejected later by
                // the string overload as an empty field.
                if (preTowar.BarCodes.Count > 0 && preTowar.BarCodes[0] != "")
                    wartoscDoZnalezienia = preTowar.BarCodes[0];
                else
                    throw new Exception("Nie można wyszukać po kogdzie krestkowym, ponieważ towar nie posiada kodu EAN");
            }
            else if (klucz == ERozpoznajTowarWg.SymbolDostawcy)
                wartoscDoZnalezienia = preTowar.SupplierReference;
            else
                throw new Exception("Klucz rozpoznawania " + klucz.ToString() + " nie został jeszcze zaimplementowany");

            //Szukanie towaru wg podanego klucza
            try
            {
                // The key name is added to the error message. A not-found result (null) is
                // returned without an exception.
                insTowar = Znajdz(wartoscDoZnalezienia, klucz);
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas wyszukiwania wg klucza " + klucz.ToString() + ": " + e.Message); 
            }
            
            //zwracanie wyniku
            return insTowar;

        }

        /// <summary>
        /// <para>Funkcja SPRAWDZA czy towar znajduje się w bazie Subiekta - i zwraca INFORMACJĘ O TOWARZE</para>
        /// Uwaga: znajdź używa podanego klucza do szukanej wartości, wartoscDoZnalezienia to wartość która ma być odnaleziona w bazie Subiekta
        /// </summary>
        public InsERT.Towar Znajdz(string wartosc, ERozpoznajTowarWg klucz)
        {
            // Returns the matching product still open, or null when nothing matches. A key that
            // matches none of the branches also returns null. Empty or null values, a symbol over
            // 20 characters, and more than one match all throw.
            InsERT.Towar insTowar = null;
           
            //================================
            // ODNAJDYWANIE PO SYMBOLU
            if (klucz == ERozpoznajTowarWg.Symbol)
            {
                if ((wartosc != null) && (wartosc != ""))
                {
                    // A symbol of 21 or more characters is rejected before TwManager is queried.
                    if (wartosc.Length > 20)
                        throw new SystemException("Nie można wyszukać towaru po symbolu - za długi symbol(" + wartosc.Length.ToString() + ")");

                    // Istnieje is checked first, so a missing symbol gives null instead of a
                    // failing Wczytaj.
                    if (TwManager.Istnieje(wartosc))
                        insTowar = TwManager.Wczytaj(wartosc);
                }
                else
                    throw new SystemException("Puste pole Symbol towaru");
            }
            
            //================================
            // ODNAJDYWANIE PO NAZWIE
            else if (klucz == ERozpoznajTowarWg.NazwaTowaru)
            {
                if ((wartosc != null) && (wartosc != ""))
                {
                    // The recordset is client-side, forward-only and read-only. The single ? is
                    // filled by UtworzPolecenieSql, so the name must match exactly.
                    ADODB.Recordset rekordy = new ADODB.Recordset();
                    string sZapytanie = "SELECT tw_Id FROM tw__Towar WHERE tw_Nazwa = ?";
                    rekordy.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                    rekordy.Open(UtworzPolecenieSql(sZapytanie, wartosc, 1), Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                    int iIleWynikow = 0;
                    int iIdTowaru = 0;
                    // Each matching row is loaded and closed at once, so the loop only counts rows
                    // and remembers the last ID. Two rows give the "kilka towarów (2)" error.
                    while (!rekordy.EOF)
                    {
                        iIdTowaru = (int)rekordy.Fields["tw_Id"].Value;
                        
                        insTowar = TwManager.Wczytaj(iIdTowaru);
                        insTowar.Zamknij();

                        iIleWynikow++;
                        rekordy.MoveNext();
                    }
                    rekordy.Close();

                    // With exactly one match the product is loaded again. That second load is the
                    // object returned open to the caller.
                    if (iIleWynikow > 1)
                        throw new SystemException("Istnieje kilka towarów (" + iIleWynikow.ToString() + ") o takiej nazwie");
                    else if (iIleWynikow == 0)
                        return null;
                    else
                        insTowar = TwManager.Wczytaj(iIdTowaru);
                }
                else
                    throw new SystemException("Puste pole Nazwa towaru");
            }

            //================================
            // ODNAJDYWANIE PO KODZIE KRESKOWYM
            else if (klucz == ERozpoznajTowarWg.KodKreskowy)
            {
                // The barcode goes through IstniejeWg and WczytajTowarWg with the barcode search
                // mode. It is not treated as a symbol.
                if ((wartosc != null) && (wartosc != ""))
                {
                    // Istnieje/Wczytaj take a symbol, so the barcode is looked up by its own key.
                    if (TwManager.IstniejeWg(wartosc, InsERT.TowarParamWyszukEnum.gtaTowarWgKoduKreskowego))
                        insTowar = TwManager.WczytajTowarWg(wartosc, InsERT.TowarParamWyszukEnum.gtaTowarWgKoduKreskowego);
                }
                else
                    throw new SystemException("Puste pole Kod Kreskowy towaru");
            }

            //================================
            // ODNAJDYWANIE PO SYMBOLU DOSTAWCY
            else if (klucz == ERozpoznajTowarWg.SymbolDostawcy)
            {
                // This is the same count-then-reload pattern as the name search, matching the
                // tw_DostSymbol column exactly. The duplicate message includes the searched value.
                if ((wartosc != null) && (wartosc != ""))
                {
                    ADODB.Recordset rekordy = new ADODB.Recordset();
                    string sZapytanie = "SELECT tw_Id FROM tw__Towar WHERE tw_DostSymbol = ?";
                    rekordy.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                    rekordy.Open(UtworzPolecenieSql(sZapytanie, wartosc, 1), Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                    int iIleWynikow = 0;
                    int iIdTowaru = 0;
                    while (!rekordy.EOF)
                    {
                        iIdTowaru = (int)rekordy.Fields["tw_Id"].Value;

                        insTowar = TwManager.Wczytaj(iIdTowaru);
                        insTowar.Zamknij();

                        iIleWynikow++;
                        rekordy.MoveNext();
                    }
                    rekordy.Close();

                    if (iIleWynikow > 1)
                        throw new SystemException("Istnieje kilka towarów (" + iIleWynikow.ToString() + ") o takim samym symbolu dostawcy (" + wartosc + ")");
                    else if (iIleWynikow == 0)
                        return null;
                    else
                        insTowar = TwManager.Wczytaj(iIdTowaru);
                }
                else
                    throw new SystemException("Puste pole Symbol Dostawcy towaru");
            }

            //================================
            // ODNAJDYWANIE PO OPISIE
            else if (klucz == ERozpoznajTowarWg.Opis)
            {
                // This is the same count-then-reload pattern, matching tw_Opis exactly.
                if ((wartosc != null) && (wartosc != ""))
                {
                    ADODB.Recordset rekordy = new ADODB.Recordset();
                    string sZapytanie = "SELECT tw_Id FROM tw__Towar WHERE tw_Opis = ?";
                    rekordy.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                    rekordy.Open(UtworzPolecenieSql(sZapytanie, wartosc, 1), Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                    int iIleWynikow = 0;
                    int iIdTowaru = 0;
                    while (!rekordy.EOF)
                    {
                        iIdTowaru = (int)rekordy.Fields["tw_Id"].Value;

                        insTowar = TwManager.Wczytaj(iIdTowaru);
                        insTowar.Zamknij();

                        iIleWynikow++;
                        rekordy.MoveNext();
                    }
                    rekordy.Close();

                    if (iIleWynikow > 1)
                        throw new SystemException("Istnieje kilka towarów (" + iIleWynikow.ToString() + ") o takiem opisie");
                    else if (iIleWynikow == 0)
                        return null;
                    else
                        insTowar = TwManager.Wczytaj(iIdTowaru);
                }
                else
                    throw new SystemException("Puste pole Opis towaru");
            }

            //================================
            // ODNAJDYWANIE PO UWAGACH
            else if (klucz == ERozpoznajTowarWg.Uwagi)
            {
                // This is the same count-then-reload pattern, matching tw_Uwagi exactly.
                if ((wartosc != null) && (wartosc != ""))
                {
                    ADODB.Recordset rekordy = new ADODB.Recordset();
                    string sZapytanie = "SELECT tw_Id FROM tw__Towar WHERE tw_Uwagi = ?";
                    rekordy.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                    rekordy.Open(UtworzPolecenieSql(sZapytanie, wartosc, 1), Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                    int iIleWynikow = 0;
                    int iIdTowaru = 0;
                    while (!rekordy.EOF)
                    {
                        iIdTowaru = (int)rekordy.Fields["tw_Id"].Value;

                        insTowar = TwManager.Wczytaj(iIdTowaru);
                        insTowar.Zamknij();

                        iIleWynikow++;
                        rekordy.MoveNext();
                    }
                    rekordy.Close();

                    if (iIleWynikow > 1)
                        throw new SystemException("Istnieje kilka towarów (" + iIleWynikow.ToString() + ") z taką Uwagą");
                    else if (iIleWynikow == 0)
                        return null;
                    else
                        insTowar = TwManager.Wczytaj(iIdTowaru);
                }
                else
                    throw new SystemException("Puste pole Uwagi towaru");
            }

            //================================
            // ODNAJDYWANIE PO ADRESIE WWW
            else if (klucz == ERozpoznajTowarWg.AdresWWW)
            {
                // This is the same count-then-reload pattern, matching tw_WWW exactly.
                if ((wartosc != null) && (wartosc != ""))
                {
                    ADODB.Recordset rekordy = new ADODB.Recordset();
                    string sZapytanie = "SELECT tw_Id FROM tw__Towar WHERE tw_WWW = ?";
                    rekordy.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                    rekordy.Open(UtworzPolecenieSql(sZapytanie, wartosc, 1), Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                    int iIleWynikow = 0;
                    int iIdTowaru = 0;
                    while (!rekordy.EOF)
                    {
                        iIdTowaru = (int)rekordy.Fields["tw_Id"].Value;

                        insTowar = TwManager.Wczytaj(iIdTowaru);
                        insTowar.Zamknij();

                        iIleWynikow++;
                        rekordy.MoveNext();
                    }
                    rekordy.Close();

                    if (iIleWynikow > 1)
                        throw new SystemException("Istnieje kilka towarów (" + iIleWynikow.ToString() + ") z takim adresem www");
                    else if (iIleWynikow == 0)
                        return null;
                    else
                        insTowar = TwManager.Wczytaj(iIdTowaru);
                }
                else
                    throw new SystemException("Puste pole Adres WWW");
            }

            //================================
            // ODNAJDYWANIE PO POLU WLASNYM
            else if (klucz == ERozpoznajTowarWg.PwStd)
            {
                if ((wartosc != null) && (wartosc != ""))
                {
                    ADODB.Recordset rekordy = new ADODB.Recordset();
                    // A product matches if any of its eight custom fields equals the value. A
                    // product holding the value in two fields is still a single row and counts
                    // once.
                    string sZapytanie = "SELECT tw_Id FROM tw__Towar " +
                        "WHERE tw_Pole1 = ? or " +
                        "tw_Pole2 = ? or " +
                        "tw_Pole3 = ? or " +
                        "tw_Pole4 = ? or " +
                        "tw_Pole5 = ? or " +
                        "tw_Pole6 = ? or " +
                        "tw_Pole7 = ? or " +
                        "tw_Pole8 = ?";
                    rekordy.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                    // All eight ? markers get the same value, because the helper is asked for
                    // eight parameters.
                    rekordy.Open(UtworzPolecenieSql(sZapytanie, wartosc, 8), Type.Missing, ADODB.CursorTypeEnum.adOpenForwardOnly, ADODB.LockTypeEnum.adLockReadOnly, -1);

                    int iIleWynikow = 0;
                    while (!rekordy.EOF)
                    {
                        // Each row closes the product loaded before and loads its own, so only the
                        // last one stays open in insTowar. With zero rows insTowar stays null, and
                        // the method returns null.
                        insTowar?.Zamknij();
                        insTowar = TwManager.Wczytaj((int)rekordy.Fields["tw_Id"].Value);
                        iIleWynikow++;
                        rekordy.MoveNext();
                    }
                    rekordy.Close();

                    // With exactly one row, the product loaded in the loop stays open and is
                    // returned directly. There is no second Wczytaj as in the other query
                    // branches.
                    if (iIleWynikow > 1)
                    {
                        // The last loaded product is closed before the throw; earlier ones were
                        // closed in the loop.
                        insTowar.Zamknij();
                        throw new SystemException("Istnieje kilka towarów (" + iIleWynikow.ToString() + ") o polu własnym: " + wartosc);
                    }
                }
                else
                {
                    // A null or empty value is rejected before any query runs, like in every other
                    // branch.
                    throw new SystemException("Puste pole Pole Własne");
                }
            }
            //zwracanie wyniku
            return insTowar;

        }

        // Tworzy zapytanie z parametrami, każdy parametr otrzymuje tę samą wartość
        private ADODB.Command UtworzPolecenieSql(string sZapytanie, string wartosc, int ileParametrow)
        {
            // The command runs on SubConn as plain text. The ADODB ? markers are positional, so
            // parameters are matched to them in the order they are appended.
            ADODB.Command polecenie = new ADODB.Command();
            polecenie.ActiveConnection = SubConn;
            polecenie.CommandText = sZapytanie;
            polecenie.CommandType = ADODB.CommandTypeEnum.adCmdText;

            // Parameters are named p0 to p(n-1), each an input adVarWChar whose size equals the
            // value's length. For example, "ABC" with 8 parameters gives p0 to p7, each of size 3.
            // A null wartosc would throw at Length, and the callers rule that out beforehand.
            for (int i = 0; i < ileParametrow; i++)
                polecenie.Parameters.Append(polecenie.CreateParameter("p" + i.ToString(), ADODB.DataTypeEnum.adVarWChar, ADODB.ParameterDirectionEnum.adParamInput, wartosc.Length, wartosc));

            return polecenie;
        }

    }
}
