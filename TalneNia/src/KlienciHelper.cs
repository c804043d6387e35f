/*
 * Matches, creates and updates Subiekt contractors (InsERT Kontrahent objects) from shop customer
 * data in LinkerCustomer. The lookups mix two paths: KhManager checks existence and loads objects,
 * while direct ADODB queries on the shared SubConn connection map a NIP, name or email to an ID
 * for KhManager.Wczytaj. Dodaj and Aktualizuj share one write path: PrzygotujDoZapisu cuts the
 * input strings in place, WczytajDane copies them onto the Kontrahent, then Zapisz and Zamknij
 * run. The contractor symbol is built as prefix plus ShopID (or ShopRef) in WczytajDane, and the
 * symbol searches must build it the same way. Errors and warnings go to Worker as log messages.
 */
using ADODB;
using InsERT;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace TalneNia
{
    public class KlienciHelper
    {
        #region Delegaty

        public delegate void PostepPrac(int idx, int suma);
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null);

        #endregion Delegaty

        #region Eventy

        public PostepPrac OnPostepPrac;
        public PostepPracZOpisem OnPostepPracZOpisem;

        #endregion Eventy

        #region Pola

        /// <summary>
        /// Set once by the constructor from the SGTHelperCore passed in; the helper keeps no other
        /// per-call state apart from Worker.
        /// </summary>
        private Subiekt Sub;
        /// <summary>
        /// Connection of the open Subiekt database; each raw query in this class (NIP, name, email,
        /// payment term, auto-symbol flag) runs on it.
        /// </summary>
        private ADODB.Connection SubConn;
        public InsERT.KontrahenciManager KhManager;
        private SGTHelperCore SGTHelper;

        #endregion Pola

        #region Właściwości

        /// <summary>
        /// Every error and warning in this class is sent through Worker.ReportProgress with percent
        /// -1 and a WiadomoscLoga; when Worker is null those messages are simply dropped and the
        /// methods carry on.
        /// </summary>
        public BackgroundWorker Worker { get; set; }

        #endregion Właściwości

        #region Publiczne

        /// <summary>
        /// core.Sub must already be set, because the connection, the Subiekt object and its
        /// KontrahenciManager are all taken from it here.
        /// </summary>
        public KlienciHelper(SGTHelperCore core)
        {
            this.SubConn = core.Sub.Baza.Polaczenie;
            this.Sub = core.Sub;
            this.KhManager = Sub.KontrahenciManager;
            this.SGTHelper = core;
        }

        /// <summary>
        /// Tries four keys in turn and stops at the first hit: NIP from Address.VAT_ID, then email,
        /// then the current symbol, then a symbol of prefix plus ShopRef. Each attempt swallows its
        /// own exception. An empty NIP, an email shared by two contractors, or an inactive match
        /// therefore does not stop the search; the next key is tried. Returns null when nothing
        /// matches, and throws only when preKontrahent itself is null.
        /// </summary>
        public InsERT.Kontrahent Znajdz(LinkerObjects.LinkerCustomer preKontrahent)
        {
            InsERT.Kontrahent kh = null;

            if (preKontrahent != null)
            {
                // szukanie wg NIP
                try
                {
                    // This uses Address.VAT_ID, whereas the single-key overload searches by VatID.
                    kh = Znajdz(preKontrahent.Address.VAT_ID, ERozpoznajKontrahentaWg.NIP);
                }
                catch (Exception) { }

                // szukanie wg email
                if (kh == null)
                {
                    try
                    {
                        kh = Znajdz(preKontrahent.Email, ERozpoznajKontrahentaWg.EMail);
                    }
                    catch (Exception) { }
                }

                // szukanie wg symbolu
                if (kh == null)
                {
                    // Must build the symbol exactly as WczytajDane writes it (prefix plus ShopID,
                    // or ShopRef when ShopID is 0 or less, cut to 20), or contractors created here
                    // are never found again.
                    string symbol = Przedrostek();
                    if (preKontrahent.ShopID > 0)
                        symbol += preKontrahent.ShopID.ToString();
                    else
                        symbol += preKontrahent.ShopRef;
                    symbol = symbol.Length > 20 ? symbol.Substring(0, 20) : symbol;
                    try
                    {
                        kh = Znajdz(symbol, ERozpoznajKontrahentaWg.Symbol);
                    }
                    catch (Exception) { }
                }

                // szukanie wg symbolu starego typu (ze zdublowanym przedrostkiem)
                if (kh == null)
                {
                    // Both branches append ShopRef, and this symbol is not cut to 20 characters.
                    // With prefix K, ShopID 7 and ShopRef abc, the lookup before this one searched
                    // K7 and this one searches Kabc.
                    string symbol = Przedrostek(); 
                    if (preKontrahent.ShopID > 0)
                        symbol += preKontrahent.ShopRef.ToString();
                    else
                        symbol += preKontrahent.ShopRef;
                    try
                    {
                        kh = Znajdz(symbol, ERozpoznajKontrahentaWg.Symbol);
                    }
                    catch (Exception) { }
                }

                return kh;
            }
            else throw new Exception("Puste dane kontrahenta");
        }

        /// <summary>
        /// Searches by one chosen key only. Any failure, such as an empty value or several matches,
        /// is rethrown as a plain Exception whose message names the key, so the caller sees which
        /// lookup failed. Keys not handled here return null.
        /// </summary>
        public InsERT.Kontrahent Znajdz(LinkerObjects.LinkerCustomer preKontrahent, ERozpoznajKontrahentaWg klucz)
        {
            InsERT.Kontrahent kh = null;

            try
            {
                if (klucz == ERozpoznajKontrahentaWg.Symbol)
                {
                    // The symbol as WczytajDane builds it: ShopID when set, otherwise ShopRef.
                    kh = Znajdz(Przedrostek() + (preKontrahent.ShopID > 0 ? preKontrahent.ShopID.ToString() : preKontrahent.ShopRef), klucz);
                }
                else if (klucz == ERozpoznajKontrahentaWg.Nazwa)
                {
                    // A person has no company name; then only the first-and-last-name search runs.
                    if (!Funkcje.CzyPusty(preKontrahent.CompanyName))
                        kh = Znajdz(preKontrahent.CompanyName, klucz);
                    // The fallback runs only when the company-name search found nothing. If the
                    // company name matches several contractors, the exception skips this step and
                    // reaches the catch below.
                    if (kh == null)
                    {
                        // With empty first and last names the value is a single space. That passes
                        // the emptiness check in Znajdz, so a query on a one-space name still
                        // runs.
                        kh = Znajdz(preKontrahent.FirstName + " " + preKontrahent.LastName, klucz);
                    }
                }
                else if (klucz == ERozpoznajKontrahentaWg.NIP)
                {
                    // This overload searches by VatID, not Address.VAT_ID.
                    kh = Znajdz(preKontrahent.VatID, klucz);
                }
                else if (klucz == ERozpoznajKontrahentaWg.EMail)
                {
                    kh = Znajdz(preKontrahent.Email, klucz);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Błąd podczas wyszukiwania kontrahenta według klucza " + klucz.ToString() + ": " + e.Message);
            }


            return kh;
        }

        /// <summary>
        /// Returns an open Kontrahent or null, and the caller must close a non-null result with
        /// Zamknij. A null or empty value throws SystemException for all four keys. The Symbol and
        /// NIP keys drop inactive contractors, and the Email query skips rows with kh_Zablokowany
        /// set. The Nazwa and EMail keys throw when more than one row matches.
        /// </summary>
        public InsERT.Kontrahent Znajdz(string wartosc, ERozpoznajKontrahentaWg klucz)
        {
            InsERT.Kontrahent kh = null;
            // A new recordset per call, so the NIP, Nazwa and EMail branches each open and close
            // their own.
            ADODB.Recordset rs = new ADODB.Recordset();
            int ileWynikow;

            switch (klucz)
            {
                case ERozpoznajKontrahentaWg.Symbol:
                    {
                        if (wartosc != null && wartosc != "")
                        {
                            // IstniejeWg is checked first so that Wczytaj is only called for a
                            // symbol that exists.
                            if (KhManager.IstniejeWg(wartosc, InsERT.KontrahentParamWyszukEnum.gtaKontrahentWgSymbolu))
                            {
                                kh = KhManager.Wczytaj(wartosc);
                                if (kh.Aktywny == false)
                                {
                                    // An inactive contractor is closed before being dropped, so no
                                    // loaded object is left open.
                                    kh.Zamknij();
                                    kh = null;
                                }
                            }
                        }
                        else
                        {
                            throw new SystemException("Puste pole Symbolu kontrahenta");
                        }
                        break;
                    }
                case ERozpoznajKontrahentaWg.NIP:
                    {
                        if (wartosc != null && wartosc != "")
                        {
                            if (KhManager.IstniejeWg(wartosc, InsERT.KontrahentParamWyszukEnum.gtaKontrahentWgNip))
                            {
                                // Wczytaj takes an ID or a symbol, so the ID is read by the NIP of the main address.
                                Command cmd = new Command { CommandText = "SELECT adr_IdObiektu FROM adr__Ewid WHERE adr_TypAdresu = 1 AND REPLACE(adr_NIP, '-', '') = ?" };
                                // Dashes are removed on both sides of the comparison, so
                                // 123-456-78-90 entered in either form matches 1234567890. The
                                // value is passed as an adVarChar parameter of size 20.
                                cmd.Parameters.Append(cmd.CreateParameter("adr_NIP", DataTypeEnum.adVarChar, ParameterDirectionEnum.adParamInput, 20, wartosc.Replace("-", "")));
                                rs.Open(cmd, SubConn);
                                // Reads the first row of the result; if several addresses carry
                                // the same NIP, the first one returned decides which contractor is
                                // loaded.
                                kh = KhManager.Wczytaj(rs.Fields["adr_IdObiektu"].Value);
                                rs.Close();
                                if (kh.Aktywny == false)
                                {
                                    kh.Zamknij();
                                    kh = null;
                                }
                            }
                        }
                        else
                        {
                            throw new SystemException("Puste pole NIP");
                        }
                        break;
                    }
                case ERozpoznajKontrahentaWg.Nazwa:
                    {
                        if (wartosc != null && wartosc != "")
                        {
                            // Single quotes are doubled so that a name such as a'b stays inside
                            // one SQL string literal.
                            string query = "SELECT kh_Id FROM kh__Kontrahent INNER JOIN adr__Ewid ON kh_Id = adr_IdObiektu AND adr_TypAdresu=1 AND adr_Nazwa = '" + wartosc.Replace("'", "''") + "'";

                            // The client-side cursor lets the whole result be read with EOF and
                            // MoveNext before the recordset is closed.
                            rs.CursorLocation = CursorLocationEnum.adUseClient;
                            rs.Open(query, SubConn);
                            ileWynikow = 0;

                            while (!rs.EOF)
                            {
                                // Each row closes the contractor loaded before and replaces kh, so
                                // with several matches only the last one is open, closed before the throw.
                                kh?.Zamknij();
                                kh = KhManager.Wczytaj(rs.Fields["kh_Id"].Value);
                                ileWynikow++;
                                rs.MoveNext();
                            }

                            rs.Close();

                            // Example: two rows set ileWynikow to 2, so the open contractor from
                            // the second row is closed and the exception reports a count of 2.
                            // With one row, that contractor is returned open; with none, null is
                            // returned.
                            if (ileWynikow > 1)
                            {
                                kh.Zamknij();
                                throw new SystemException("Istnieje kilka kontrahentów (" + ileWynikow.ToString() + ") o takiej nazwie");
                            }
                        }
                        else
                        {
                            throw new SystemException("Puste pole Nazwa kontrahenta");
                        }
                        break;
                    }
                case ERozpoznajKontrahentaWg.EMail:
                    {
                        if (wartosc != null && wartosc != "")
                        {
                            // Unlike the name search, this query excludes blocked contractors
                            // through kh_Zablokowany=0. Neither query checks Aktywny.
                            string query = "SELECT kh_Id FROM kh__Kontrahent WHERE kh_EMail = '" + wartosc.Replace("'", "''") + "' AND kh_Zablokowany=0";

                            rs.CursorLocation = CursorLocationEnum.adUseClient;
                            rs.Open(query, SubConn);
                            ileWynikow = 0;

                            while (!rs.EOF)
                            {
                                kh?.Zamknij();
                                kh = KhManager.Wczytaj(rs.Fields["kh_Id"].Value);
                                ileWynikow++;
                                rs.MoveNext();
                            }

                            rs.Close();

                            // Same rule as the name search: exactly one row returns it open, zero
                            // rows returns null, and more rows close the last one and throw with
                            // the count.
                            if (ileWynikow > 1)
                            {
                                kh.Zamknij();
                                throw new SystemException("Istnieje kilka kontrahentów (" + ileWynikow.ToString() + ") z takim adresem email");
                            }
                        }
                        else
                        {
                            throw new SystemException("Puste pole E-mail");
                        }
                        break;
                    }
            }

            return kh;
        }

        /// <summary>
        /// Returns the configured prefix only when Kontrahenci_DodawajPrzedrostek is on, otherwise
        /// an empty string, so every symbol built from it is then just ShopID or ShopRef.
        /// </summary>
        private string Przedrostek()
        {
            if (SGTHelper.Ustawienia.Kontrahenci_DodawajPrzedrostek)
            {
                return SGTHelper.Ustawienia.Kontrahenci_Przedrostek;
            }
            else return "";
        }

        /// <summary>
        /// Returns true after a successful save and false when loading, filling or saving fails;
        /// that error is translated by HResultTlumacz and reported. An unknown idKh throws instead.
        /// </summary>
        public bool Aktualizuj(LinkerObjects.LinkerCustomer preKontrahent, int idKh)
        {
            InsERT.Kontrahent kh;
            bool zwrot;

            if (KhManager.Istnieje(idKh))
            {
                kh = null;
                // This call sits outside the try. A null ShopRef, CompanyName, Email, FirstName,
                // LastName or Address.Name makes it throw straight to the caller, not return
                // false. It also shortens the caller's object in place.
                PrzygotujDoZapisu(preKontrahent);

                try
                {
                    kh = KhManager.Wczytaj(idKh);
                    WczytajDane(kh, preKontrahent);

                    kh.Zapisz();
                    kh.Zamknij();
                    zwrot = true;
                }
                catch (Exception e)
                {
                    // If Wczytaj failed, kh is still null, so this Zamknij throws and the empty
                    // catch swallows it. The original error is still the one reported.
                    try
                    {
                        kh.Zamknij();
                    }
                    catch { }
                    string blad = SGTHelper.HResultTlumacz.ZnajdzBlad(e.Message);
                    if (Worker != null)
                    {
                        Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas aktualizacji kontrahenta " + preKontrahent.Address.Name + ": " + blad, ERodzajInfo.Error));
                    }

                    zwrot = false;
                }
            }
            else
            {
                throw new Exception("Błąd aktualizacji kontrahenta - Nie ma kontrahenta o takim ID");
            }

            return zwrot;
        }

        /// <summary>
        /// Returns the new contractor's Identyfikator, or -1 when anything fails. All failures,
        /// including those from PrzygotujDoZapisu, are caught, translated and reported, so the
        /// caller learns about an error only through the -1.
        /// </summary>
        public int Dodaj(LinkerObjects.LinkerCustomer preKontrahent)
        {
            int idKh = -1;
            InsERT.Kontrahent kh = null;
            try
            {
                PrzygotujDoZapisu(preKontrahent);
                kh = KhManager.DodajKontrahenta();

                // An empty Address.VAT_ID with a first or last name creates a person. Otherwise a
                // company is created, and it must have Address.Name. The NIP is taken from VatID,
                // not from Address.VAT_ID.
                if (preKontrahent.Address.VAT_ID == "")
                {
                    if (!string.IsNullOrWhiteSpace(preKontrahent.LastName) || !string.IsNullOrWhiteSpace(preKontrahent.FirstName))
                    {
                        kh.Osoba = true;
                        kh.OsobaNazwisko = preKontrahent.LastName;
                        kh.OsobaImie = preKontrahent.FirstName;
                        // A lone first name becomes the surname, e.g. FirstName Jan with an empty
                        // LastName gives OsobaNazwisko Jan and OsobaImie empty.
                        if (string.IsNullOrWhiteSpace(preKontrahent.LastName) && !string.IsNullOrWhiteSpace(preKontrahent.FirstName))
                        {
                            kh.OsobaImie = "";
                            kh.OsobaNazwisko = preKontrahent.FirstName;
                        }
                    }
                    else
                    {
                        kh.Osoba = false;
                        if (Funkcje.CzyPusty(preKontrahent.Address.Name))
                        {
                            throw new Exception("Tworzony kontrahent nie może mieć pustej nazwy. Dodaj kontrahenta ręcznie do Subiekta lub uzupełnij nazwę na sklepie.");
                        }
                        kh.Nazwa = preKontrahent.Address.Name;
                        if (!string.IsNullOrWhiteSpace(preKontrahent.VatID))
                        {
                            kh.NIP = preKontrahent.VatID;
                        }
                        kh.NazwaPelna = preKontrahent.Address.Name;
                    }
                }
                else
                {
                    kh.Osoba = false;
                    if (Funkcje.CzyPusty(preKontrahent.Address.Name))
                    {
                        throw new Exception("Tworzony kontrahent nie może mieć pustej nazwy. Dodaj kontrahenta ręcznie do Subiekta lub uzupełnij nazwę na sklepie.");
                    }
                    kh.Nazwa = preKontrahent.Address.Name;
                    if (!string.IsNullOrWhiteSpace(preKontrahent.VatID))
                    {
                        kh.NIP = preKontrahent.VatID;
                    }

                    kh.NazwaPelna = preKontrahent.Address.Name;
                }
                
                // Runs after Osoba and the name fields are set, and fills the symbol, address,
                // phones, email and group.
                WczytajDane(kh, preKontrahent);

                kh.Zapisz();

                // The ID is read after Zapisz, because the contractor gets it when it is saved,
                // and before Zamknij.
                idKh = kh.Identyfikator;

                kh.Zamknij();
            }
            catch (Exception e)
            {
                // When the failure happened before DodajKontrahenta returned, kh is null. The
                // failing Zamknij call is then swallowed.
                try
                {
                    kh.Zamknij();
                }
                catch { }
                string blad = SGTHelper.HResultTlumacz.ZnajdzBlad(e.Message);
                if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas dodawania kontrahenta " + preKontrahent.Address.Name + ": " + blad, ERodzajInfo.Error));
                }
            }

            return idKh;
        }

        /// <summary>
        /// Fills the delivery address from preKontrahent.Address, not from AddressDelivery, and
        /// sets AdresDostawy. An unknown idKh throws. A failed save closes the contractor and
        /// rethrows with the original message appended.
        /// </summary>
        public bool DodajAdresDoKlienta(int idKh, LinkerObjects.LinkerCustomer preKontrahent)
        {
            InsERT.Kontrahent kh = null;
            bool zwrot;

            if (KhManager.Istnieje(idKh))
            {
                kh = KhManager.Wczytaj(idKh);

                // The delivery name is picked in this order, each cut to 50 characters: address
                // name, then company name, then "first last". An empty string moves on to the next
                // candidate; a null one does not.
                if (preKontrahent.Address.Name != "")
                {
                    kh.AdrDostNazwa = preKontrahent.Address.Name.Length > 50 ? preKontrahent.Address.Name.Substring(0, 50) : preKontrahent.Address.Name;
                }
                else if (preKontrahent.CompanyName != "")
                {
                    kh.AdrDostNazwa = preKontrahent.CompanyName.Length > 50 ? preKontrahent.CompanyName.Substring(0, 50) : preKontrahent.CompanyName;
                }
                else
                {
                    string nazwa = preKontrahent.FirstName + " " + preKontrahent.LastName;
                    if (nazwa.Length > 50) kh.AdrDostNazwa = nazwa.Substring(0, 50);
                    else kh.AdrDostNazwa = nazwa;
                }

                // The three parts are joined with single spaces even when some are empty, e.g.
                // empty Name1Line, street Long and number 5 give " Long 5".
                kh.AdrDostUlica = preKontrahent.Address.Name1Line + " " + preKontrahent.Address.StreetName + " " + preKontrahent.Address.StreetNumber;
                kh.AdrDostKodPocztowy = preKontrahent.Address.PostCode;
                kh.AdrDostMiejscowosc = preKontrahent.Address.City;
                // Country must be non-null here. For the four Polish spellings, compared in upper
                // case, the delivery country is left as it was; any other value is written as
                // text.
                string sPanstwo=preKontrahent.Address.Country.ToUpper();
                if (sPanstwo!= "POLSKA"
                   && sPanstwo!= "POLAND" 
                   && sPanstwo != "PL"
                   && sPanstwo != "PL-PL")
                {
                    kh.AdrDostPanstwo = preKontrahent.Address.Country;
                }
                
                kh.AdresDostawy = true;

                try
                {
                    kh.Zapisz();
                    kh.Zamknij();
                    zwrot = true;
                }
                catch (Exception e)
                {
                    try { kh.Zamknij(); } catch { }
                    throw new Exception("Błąd dodawania adresu dostawy: " + e.Message);
                }
            }
            else
            {
                throw new Exception("Nie ma kontrahenta o takim ID");
            }

            return zwrot;
        }

        /// <summary>
        /// The term comes from the payment form in KredytKupieckiTerminId. When that ID is DBNull
        /// the result is 10. An unknown idKh throws SystemException.
        /// </summary>
        public int DniKredytuKupieckiego(int idKh)
        {
            InsERT.Kontrahent kh = null;

            if (KhManager.Istnieje(idKh))
            {
                int dni = 10;
                kh = KhManager.Wczytaj(idKh);

                if (Convert.IsDBNull(kh.KredytKupieckiTerminId) == false)
                {
                    // A payment-form ID with no matching row gives 0 from TerminFormyPlatnosci,
                    // not the default 10.
                    dni = TerminFormyPlatnosci(kh.KredytKupieckiTerminId);
                }

                kh.Zamknij();
                kh = null;

                return dni;
            }
            else
            {
                throw new SystemException("Brak kontrahenta o ID=" + idKh.ToString());
            }
        }

        #endregion Publiczne

        #region Prywatne

        /// <summary>
        /// Reads fp_Termin for the given payment-form ID. If several rows came back, the last one
        /// read would win; no rows give 0.
        /// </summary>
        private int TerminFormyPlatnosci(int idFormyPlatnosci)
        {
            int dni = 0;
            ADODB.Recordset rs = new ADODB.Recordset();

            string query = "SELECT fp_Termin FROM sl_FormaPlatnosci WHERE fp_Id = " + idFormyPlatnosci.ToString();

            rs.CursorLocation = CursorLocationEnum.adUseClient;
            rs.Open(query, SubConn);

            while (!rs.EOF)
            {
                dni = (int)rs.Fields["fp_Termin"].Value;

                rs.MoveNext();
            }

            rs.Close();

            return dni;
        }

        /// <summary>
        /// Copies shop data onto an open Kontrahent and leaves saving to the caller. Type and
        /// symbol are set outside the try, so failures there reach the caller. A failure inside the
        /// try stops the remaining fields and becomes a warning only, so the caller's Zapisz still
        /// runs with the fields filled so far.
        /// </summary>
        private void WczytajDane(InsERT.Kontrahent kh, LinkerObjects.LinkerCustomer preKontrahent)
        {
            kh.Typ = InsERT.KontrahentTypEnum.gtaKontrahentTypDostOdb;
            // Example with prefix K: ShopID 42 gives K42; ShopID 0 with ShopRef abc gives Kabc.
            // ShopRef is already cut to 20 by PrzygotujDoZapisu.
            string symbol = Przedrostek();

            if (preKontrahent.ShopID > 0)
                symbol += preKontrahent.ShopID.ToString();
            else
                symbol += preKontrahent.ShopRef;

            // The symbol is cut to 20 characters, as Znajdz cuts the one it searches for.
            symbol = symbol.Length > 20 ? symbol.Substring(0, 20) : symbol;

            kh.Symbol = symbol;

            // The province is always cleared on both create and update.
            kh.Wojewodztwo = System.DBNull.Value;
            try
            {
                // Name1Line is preferred to StreetName; the number and local number are then
                // appended with spaces, e.g. street Long, number 5, local 3 give "Long 5 3".
                if (!string.IsNullOrEmpty(preKontrahent.Address.Name1Line))
                {
                    kh.Ulica = preKontrahent.Address.Name1Line;
                }
                else
                {
                    kh.Ulica = preKontrahent.Address.StreetName;
                }

                if (!string.IsNullOrEmpty(preKontrahent.Address.StreetNumber))
                {
                    kh.Ulica += " " + preKontrahent.Address.StreetNumber;
                }

                if (!string.IsNullOrEmpty(preKontrahent.Address.LocalNumber))
                {
                    kh.Ulica += " " + preKontrahent.Address.LocalNumber;
                }

                kh.Miejscowosc = preKontrahent.Address.City;

                // Dodaj and Aktualizuj already cut the post code to 8 in PrzygotujDoZapisu, so
                // this 10-character cut applies only to longer input passed here some other way.
                kh.KodPocztowy = preKontrahent.Address.PostCode?.Length > 10 ? preKontrahent.Address.PostCode.Substring(0, 10): preKontrahent.Address.PostCode;

                if (!Funkcje.CzyPusty(preKontrahent.Address.Country))
                {
                    string kraj = preKontrahent.Address.Country.ToLower();
                    if (kraj != "polska" && kraj != "pl" && kraj != "poland" && kraj != "pl-pl")
                    {
                        // Matches the lower-case country text against each country's name or EU
                        // code and takes the first hit. With no hit, Panstwo keeps its current
                        // value and a warning is logged.
                        Panstwo panstwo = SGTHelper.Panstwa().Where(p => p.Nazwa.ToLower() == kraj || p.KodUE.ToLower() == kraj).FirstOrDefault();
                        if (panstwo != null) kh.Panstwo = panstwo.ID;
                        else if (Worker != null)
                        {
                            Worker.ReportProgress(-1, new WiadomoscLoga("Nie znaleziono Państwa o nazwie lub kodzie: " + preKontrahent.Address.Country, ERodzajInfo.Warning));
                        }

                    }
                }

                if (!Funkcje.CzyPusty(preKontrahent.Address.PhoneMobile))
                {
                    bool czyByly = false;
                    // The phone collection is indexed from 1 to Liczba. Numbers are compared as
                    // exact strings, so "123 456" and "123456" count as different and both end up
                    // stored.
                    for (int i = 1; i <= kh.Telefony.Liczba; i++)
                    {
                        if (kh.Telefony[i].Numer == preKontrahent.Address.PhoneMobile)
                        {
                            czyByly=true;
                        }
                    }
                    if (czyByly == false)
                    {
                        kh.Telefony.Dodaj(preKontrahent.Address.PhoneMobile);
                    }
                }

                if (!Funkcje.CzyPusty(preKontrahent.Address.Phone))
                {
                    bool czyByly = false;
                    for (int i = 1; i <= kh.Telefony.Liczba; i++)
                    {
                        if (kh.Telefony[i].Numer == preKontrahent.Address.Phone)
                        {
                            czyByly = true;
                        }
                    }
                    if (czyByly == false)
                    {
                        kh.Telefony.Dodaj(preKontrahent.Address.Phone);
                    }
                }

                // An empty shop email never clears the one already stored on an updated
                // contractor.
                if (!Funkcje.CzyPusty(preKontrahent.Email))
                {
                    kh.Email = preKontrahent.Email;
                }

                // Group errors have their own catch, so a bad group ID logs a warning and does not
                // skip anything before it. A setting of 0 or less removes the group.
                try
                {
                    if (SGTHelper.Ustawienia.KontrahenciGrupaId > 0)
                    {
                        kh.GrupaId = SGTHelper.Ustawienia.KontrahenciGrupaId;
                    }
                    else
                    {
                        kh.GrupaId = System.DBNull.Value;
                    }
                }
                catch (Exception exc)
                {
                    if (Worker != null)
                    {
                        Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania grupy kontrahenta: " + exc.Message, ERodzajInfo.Warning));
                    }
                }
            }
            catch (Exception e)
            {
                if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Ostrzeżenia podczas dodawania danych kontrahenta: " + e.Message, ERodzajInfo.Warning));
                }
            }
        }

        /// <summary>
        /// Cuts the customer's strings in place to fixed lengths, e.g. ShopRef and FirstName to 20,
        /// Address.Name and CompanyName to 50, LastName to 51, PostCode to 8. ShopRef, CompanyName,
        /// Email, FirstName, LastName, Address.Name and AddressDelivery.Name1Line are read without
        /// a null check and must be non-null. The other fields may be null.
        /// </summary>
        private void PrzygotujDoZapisu(LinkerObjects.LinkerCustomer preKlient)
        {
            //krojenia ciągów, żeby nie przepełniać pól stringów

            if (preKlient.ShopRef.Length > 20)
            {
                preKlient.ShopRef = preKlient.ShopRef.Substring(0, 20);
            }
            if (preKlient.CompanyName.Length > 50)
            {
                preKlient.CompanyName = preKlient.CompanyName.Substring(0, 50);
            }
            if (preKlient.Email.Length > 255)
            {
                preKlient.Email = preKlient.Email.Substring(0, 255);
            }
            if (preKlient.FirstName.Length > 20)
            {
                preKlient.FirstName = preKlient.FirstName.Substring(0, 20);
            }
            if (preKlient.LastName.Length > 51)
            {
                preKlient.LastName = preKlient.LastName.Substring(0, 51);
            }
            if (preKlient.Address.Name.Length > 50)
            {
                preKlient.Address.Name = preKlient.Address.Name.Substring(0, 50);
            }
            if (preKlient.Address.PhoneMobile?.Length > 35)
            {
                preKlient.Address.PhoneMobile = preKlient.Address.PhoneMobile.Substring(0, 35);
            }
            if (preKlient.Address.Name1Line?.Length > 60)
            {
                preKlient.Address.Name1Line = preKlient.Address.Name1Line.Substring(0, 60);
            }
            if (preKlient.Address.PostCode?.Length > 8)
            {
                preKlient.Address.PostCode = preKlient.Address.PostCode.Substring(0, 8);
            }
            if (preKlient.Address.City?.Length > 40)
            {
                preKlient.Address.City = preKlient.Address.City.Substring(0, 40);
            }

            // AddressDelivery is optional. When present, its fields get the same limits as the
            // main address: 60 for Name1Line, 8 for PostCode and 40 for City.
            if (preKlient.AddressDelivery != null)
            {
                if (preKlient.AddressDelivery.Name1Line.Length > 60)
                {
                    preKlient.AddressDelivery.Name1Line = preKlient.AddressDelivery.Name1Line.Substring(0, 60);
                }
                if (preKlient.AddressDelivery.PostCode?.Length > 8)
                {
                    preKlient.AddressDelivery.PostCode = preKlient.AddressDelivery.PostCode.Substring(0, 8);
                }
                if (preKlient.AddressDelivery.City?.Length > 40)
                {
                    preKlient.AddressDelivery.City = preKlient.AddressDelivery.City.Substring(0, 40);
                }
            }
            if (preKlient.VatID?.Length > 20)
            {
                preKlient.VatID = preKlient.VatID.Substring(0, 20);
            }
        }

        /// <summary>
        /// Reads the khp_SymbolAuto flag from kh_Parametr. If several rows came back, the last one
        /// read would decide. It returns false when there are no rows or when the query fails; a
        /// failure is logged as an error, not thrown.
        /// </summary>
        public bool CzyWlaczonyAutoSymbol()
        {
            bool zwrot = false;

            try
            {
                ADODB.Recordset rs = new ADODB.Recordset();
                string query = "SELECT khp_SymbolAuto FROM kh_Parametr";

                rs.CursorLocation = CursorLocationEnum.adUseClient;
                rs.Open(query, SubConn);

                while (!rs.EOF)
                {
                    zwrot = (bool)rs.Fields["khp_SymbolAuto"].Value;
                    rs.MoveNext();
                }

                rs.Close();
            }
            catch (Exception e)
            {
                if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas pobierania parametru automatycznego nadawania symboli dla kontrahentom: " + e.Message, ERodzajInfo.Error));
                }
            }

            return zwrot;
        }

        #endregion Prywatne
    }
}
