/*
 * Turns a shop order (LinkerOrder) into a Subiekt GT sales document and saves it. Przygotuj or
 * PrzygotujDlaMsAllegro creates the document through Utworz, finds or adds the contractor and sets
 * the warehouse, dates, numbers, notes, currency and reservation. The caller then adds positions,
 * transport, payment and delivery address, and calls Zapisz, which runs a raw SQL duplicate check
 * before saving. The document and its position collection are kept in the Zamowienie and
 * pozycjeZam fields, which every position method needs, so Przygotuj must run first. Skasuj clears
 * both fields, and PrzypiszFlage and PobierzStatusFlaga reopen saved documents by ID.
 */
using System;
using System.Collections.Generic;
using InsERT;
using ADODB;
using LinkerObjects;
using System.ComponentModel;
using System.Linq;

namespace TalneNia
{
    public class ZamowieniaHelper
    {
        public delegate void PostepPrac(int idx, int suma);
        /// <summary>
        /// Progress callback with an optional description. PobierzZKz30Dni calls it once per row
        /// with a 1-based index and the row total.
        /// </summary>
        public delegate void PostepPracZOpisem(int idx, int suma, string opisOperacji = null);
        public PostepPrac OnPostepPrac;
        /// <summary>
        /// Invoked directly by PobierzZKz30Dni, so it must be assigned before that method is
        /// called.
        /// </summary>
        public PostepPracZOpisem OnPostepPracZOpisem;

        /// <summary>
        /// When set, it receives log entries as WiadomoscLoga objects through ReportProgress.
        /// PobierzZKz30Dni also reads its CancellationPending and needs it to be set.
        /// </summary>
        public BackgroundWorker Worker { get; set; }

        private Subiekt Sub;
        /// <summary>
        /// ADO connection to the Subiekt database. ZnajdzAdresDostawy, ZnajdzWgNrOryg and
        /// PobierzZKz30Dni use it for their SQL queries.
        /// </summary>
        private Connection SubConn;
        public SuDokumentyManager DokManager;

        private SGTHelperCore SGTHelper;

        /// <summary>
        /// The document being built. It is null before Przygotuj and after Skasuj. PrzypiszFlage
        /// swaps in a document loaded by ID and sets the field to null when it finishes.
        /// </summary>
        public SuDokument Zamowienie;
        /// <summary>
        /// Position collection of Zamowienie. It is taken in Przygotuj and PrzygotujDlaMsAllegro
        /// and used by the DodajPozycje methods, IlePozycji and DodajUslugeTransportu.
        /// </summary>
        private SuPozycje pozycjeZam;
        /// <summary>
        /// Starts at the ZK value and is overwritten by each Utworz call. Zapisz passes it to
        /// ZnajdzWgNrOryg as the dok_Typ to search.
        /// </summary>
        private int typDokumentuGT = EnumsDlaComboBox.TypyDokumentow.ZK.Typ_GT;

        private enum EPoziomCen
        {
            CenaKartotekowa = 0,
            CenaOstatniejDostawy = -1,
            SredniaWazonaCenaIstniejacychDostaw = -2,
            SredniaArytmetycznaCenaIstniejącychDostaw = -3,
            CenaNajstarszejIstniejącejDostawy = -4,
            CenaNajmłodszejIstniejącejDostawy = -5,
            MinimalnaCenaIstniejącychDostaw = -6,
            MaksymalnaCenaIstniejącychDostaw = -7,
            MinimalnaCenaDstawy = -8,
            MaksymalnaCenaDostawy = -9,
            OstatniaCenaSprzedazy = -10,
            OstatniaCenaSprzedazyKontrahenta = -11,
            OstatniaCenaZakupu = -12,
            OstatniaCenaZakupuKontrahenta = -13,
            OstatniaCenaPrzychodu = -14,
        }

        /// <summary>
        /// Everything is taken from the core at construction, so core.Sub must already be
        /// connected: its Baza.Polaczenie is read immediately.
        /// </summary>
        public ZamowieniaHelper(SGTHelperCore core)
        {
            this.SubConn = core.Sub.Baza.Polaczenie;
            this.Sub = core.Sub;
            this.DokManager = Sub.SuDokumentyManager;
            this.SGTHelper = core;
        }

        /// <summary>
        /// Builds a new ZK from the shop order. Utworz must run first because every later step
        /// writes to Zamowienie. An exception from the contractor, warehouse or currency step
        /// leaves the created document unsaved in Zamowienie. The caller can then discard it with
        /// Skasuj.
        /// </summary>
        public void Przygotuj(LinkerOrder preZamowienie)
        {
            Utworz(EnumsDlaComboBox.TypyDokumentow.ZK, preZamowienie);

            // The delivery address is attached to the customer before PodajKontrahenta, so the
            // customer object used to find or add the contractor already carries it.
            if (preZamowienie.DeliveryAddress != null)
                preZamowienie.Customer.AddAddressDelivery(preZamowienie.DeliveryAddress);
            int idKontrahenta = PodajKontrahenta(preZamowienie.Customer);

            pozycjeZam = Zamowienie.Pozycje;

            Zamowienie.KontrahentId = idKontrahenta;

            // The configured warehouse ID must exist in Subiekt's warehouse list, or preparation
            // stops with an exception. Sub.MagazynId is set on the shared Subiekt object and later
            // decides which warehouse Zapisz checks for duplicates. With a setting of 0 or less,
            // the current Sub.MagazynId is kept.
            if (SGTHelper.Ustawienia.MagazynId > 0)
            {
                Magazyn mag = SGTHelper.Magazyny().Where(m => m.Id == SGTHelper.Ustawienia.MagazynId).FirstOrDefault();
                if (mag != null)
                {
                    Sub.MagazynId = mag.Id;
                }
                else
                {
                    throw new Exception("Nie znaleziono w Subiekcie magazynu o ID " + SGTHelper.Ustawienia.MagazynId);
                }
            }
            else if (SGTHelper.Ustawienia.MagazynId > 0)
            {
                Sub.MagazynId = SGTHelper.Ustawienia.MagazynId;
            }

            // The category is only set for a positive ID, so a setting of 0 leaves the document's
            // default category.
            if (SGTHelper.Ustawienia.KategoriaDokId > 0)
            {
                Zamowienie.KategoriaId = SGTHelper.Ustawienia.KategoriaDokId;
            }
            // Failures to set DataOtrzymania and DataZakonczeniaDostawy are ignored and
            // preparation goes on. DataWystawienia is not guarded, so an error there reaches the
            // caller.
            try
            {
                Zamowienie.DataOtrzymania = preZamowienie.Date;
            }
            catch (Exception)
            {
            }
            Zamowienie.DataWystawienia = preZamowienie.Date;
            try
            {
                Zamowienie.DataZakonczeniaDostawy = preZamowienie.Date;
            }
            catch (Exception)
            {
            }

            // Example: ShopID 12 and order number "A-55" give "12 A-55" (7 characters), which
            // becomes NumerOryginalny. If the combined text were longer than 30 characters,
            // NumerOryginalny would stay "12". This value is what Zapisz searches for.
            string numerOryg = preZamowienie.ShopID.ToString();
            Zamowienie.NumerOryginalny = preZamowienie.ShopID.ToString();
            numerOryg = numerOryg + " " + preZamowienie.ShopOrderNumber;
            if (numerOryg.Length <= 30)
            {
                Zamowienie.NumerOryginalny = numerOryg;
            }
            // Note must not be null, because its Length is read. Notes longer than 500 characters
            // keep only the first 500.
            string uwagi = (preZamowienie.Note);
            Zamowienie.Uwagi = uwagi.Length > 500 ? uwagi.Substring(0, 500) : uwagi;

            Zamowienie.Podtytul = preZamowienie.ShopID.ToString();

            // The currency is only changed for a non-empty code other than "PLN", uppercased first
            // ("eur" becomes "EUR"). A failure is rethrown with the code and the original message.
            // An empty code leaves the document's default currency.
            if (preZamowienie.Currency != null && preZamowienie.Currency != "" && preZamowienie.Currency != "PLN")
            {
                try
                {
                    Zamowienie.WalutaSymbol = preZamowienie.Currency.ToUpper();
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas ustawiania waluty \"" + preZamowienie.Currency.ToUpper() + "\": " + e.Message);
                }
            }
            Zamowienie.LiczonyOdCenBrutto = true;
            // A failure to set reservation is only logged and does not stop preparation. The
            // status and the Rezerwacja flag are set together so they agree.
            try
            {
                if (SGTHelper.Ustawienia.RezerwujStanyZK)
                {
                    Zamowienie.StatusDokumentu = SubiektDokumentStatusEnum.gtaSubiektDokumentStatusZarezerwowany;
                    Zamowienie.Rezerwacja = true;
                }
                else
                {
                    Zamowienie.StatusDokumentu = SubiektDokumentStatusEnum.gtaSubiektDokumentStatusBezRezerwacji;
                    Zamowienie.Rezerwacja = false;
                }
            }
            catch (Exception ex)
            {
                if (this.Worker != null)
                    this.Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania rezerwacji stanów na ZK: " + ex.Message, ERodzajInfo.Blad));
            }
        }

        public void PrzygotujDlaMsAllegro(LinkerOrder preZamowienie, EnumsDlaComboBox.TypyDokumentow typ)
        {
            // Unlike Przygotuj, this uses the caller's document type and sets the sale date. It
            // puts the shop order number into Podtytul and leaves NumerOryginalny unset, so the
            // duplicate check in Zapisz looks up the Podtytul.
            Utworz(typ, preZamowienie);

            if (preZamowienie.DeliveryAddress != null)
                preZamowienie.Customer.AddAddressDelivery(preZamowienie.DeliveryAddress);
            int idKontrahenta = PodajKontrahenta(preZamowienie.Customer);

            pozycjeZam = Zamowienie.Pozycje;

            Zamowienie.KontrahentId = idKontrahenta;

            if (SGTHelper.Ustawienia.MagazynId > 0)
            {
                Magazyn mag = SGTHelper.Magazyny().Where(m => m.Id == SGTHelper.Ustawienia.MagazynId).FirstOrDefault();
                if (mag != null)
                {
                    Sub.MagazynId = mag.Id;
                }
                else
                {
                    throw new Exception("Nie znaleziono w Subiekcie magazynu o ID " + SGTHelper.Ustawienia.MagazynId);
                }
            }
            else if (SGTHelper.Ustawienia.MagazynId > 0)
            {
                Sub.MagazynId = SGTHelper.Ustawienia.MagazynId;
            }

            if (SGTHelper.Ustawienia.KategoriaDokId > 0)
            {
                Zamowienie.KategoriaId = SGTHelper.Ustawienia.KategoriaDokId;
            }
            try
            {
                Zamowienie.DataOtrzymania = preZamowienie.Date;
            }
            catch (Exception)
            {
            }
            try
            {
                Zamowienie.DataSprzedazy = preZamowienie.Date;
            }
            catch (Exception)
            {
            }

            Zamowienie.DataWystawienia = preZamowienie.Date;
            try
            {
                Zamowienie.DataZakonczeniaDostawy = preZamowienie.Date;
            }
            catch (Exception)
            {
            }

            // The two emoji characters are removed before the 500-character cut, so the limit is
            // measured on the cleaned note.
            string uwagi = (preZamowienie.Note).Replace("😀", "").Replace("😊", "");
            Zamowienie.Uwagi = uwagi.Length > 500 ? uwagi.Substring(0, 500) : uwagi;

            // PobierzZKz30Dni later reads Podtytul back from type-16 documents and keeps only
            // values that parse as an integer.
            Zamowienie.Podtytul = preZamowienie.ShopOrderNumber;

            if (preZamowienie.Currency != null && preZamowienie.Currency != "" && preZamowienie.Currency != "PLN")
            {
                try
                {
                    Zamowienie.WalutaSymbol = preZamowienie.Currency.ToUpper();
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas ustawiania waluty \"" + preZamowienie.Currency.ToUpper() + "\": " + e.Message);
                }
            }
            Zamowienie.LiczonyOdCenBrutto = true;
            try
            {
                // Unlike Przygotuj, only the reserved status is set here. Rezerwacja is not
                // touched, and with the setting off the status keeps its default.
                if (SGTHelper.Ustawienia.RezerwujStanyZK)
                {
                    Zamowienie.StatusDokumentu = SubiektDokumentStatusEnum.gtaSubiektDokumentStatusZarezerwowany;
                }
            }
            catch (Exception ex)
            {
                if (this.Worker != null)
                    this.Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania rezerwacji stanów na ZK: " + ex.Message, ERodzajInfo.Blad));
            }
        }

        /// <summary>
        /// Call after positions and transport are added, because the whole current KwotaDoZaplaty
        /// is written into one payment slot. A "Forma płatności" line is appended to Uwagi (kept to
        /// 500 characters) before the lookup result is checked. The note therefore changes even
        /// when the method then throws. Payment names are matched case-insensitively.
        /// </summary>
        public void DodajFormePlatnosci(LinkerOrder preZamowienie, decimal wartoscWplacona)
        {
            FormaPlatnosci formaPlatnosci = SGTHelper.FormyPlatnosci().Where(p => p.Nazwa.ToLower() == preZamowienie.PaymentType.ToLower()).FirstOrDefault();
            string uwagi = (Zamowienie.Uwagi + Environment.NewLine + "Forma płatności: " + preZamowienie.PaymentType);
            Zamowienie.Uwagi = uwagi.Length > 500 ? uwagi.Substring(0, 500) : uwagi;

            if (formaPlatnosci != null)
            {
                // The paid amount is capped at the amount due, e.g. 120 paid against 100 due
                // becomes 100.
                if (wartoscWplacona > Zamowienie.KwotaDoZaplaty)
                    wartoscWplacona = Zamowienie.KwotaDoZaplaty;

                // Typ 0 fills the Kredyt fields (the ID only when positive), 1 the Karta fields, 3
                // the Raty fields, 98 the Przelew amount and 99 the Gotowka amount. Any other Typ
                // changes no payment field.
                if (formaPlatnosci.Typ == 0)
                {
                    if (formaPlatnosci.ID > 0)
                        Zamowienie.PlatnoscKredytId = formaPlatnosci.ID;
                    Zamowienie.PlatnoscKredytKwota = Zamowienie.KwotaDoZaplaty;
                }
                else if (formaPlatnosci.Typ == 1)
                {
                    Zamowienie.PlatnoscKartaId = formaPlatnosci.ID;
                    Zamowienie.PlatnoscKartaKwota = Zamowienie.KwotaDoZaplaty;
                }
                else if (formaPlatnosci.Typ == 3)
                {
                    Zamowienie.PlatnoscRatyId = formaPlatnosci.ID;
                    Zamowienie.PlatnoscRatyKwota = Zamowienie.KwotaDoZaplaty;
                }
                else if (formaPlatnosci.Typ == 98)
                {
                    Zamowienie.PlatnoscPrzelewKwota = Zamowienie.KwotaDoZaplaty;
                }
                else if (formaPlatnosci.Typ == 99)
                {
                    Zamowienie.PlatnoscGotowkaKwota = Zamowienie.KwotaDoZaplaty;
                }
            }
            else
            {
                throw new Exception("Forma płatności o nazwie " + preZamowienie.PaymentType + " nie istnieje w Subiekcie, należy ją dodać do słownika \"Płatność kartą przy sprzedaży', \"Terminy płatności\" lub \"Płatności kredytowe\".");
            }
        }

        /// <summary>
        /// Needs Zamowienie.KontrahentId, which Przygotuj sets. It reuses a matching address from
        /// adr_Historia or adds one to the contractor, saves it, then searches again to get its ID.
        /// Any failure reaches the caller as an exception, and the contractor is closed in every
        /// case.
        /// </summary>
        public void DodajAdresDostawy(LinkerOrder preZamowienie)
        {
            Kontrahent Kh = null;
            try
            {
                Kh = SGTHelper.Klienci.KhManager.Wczytaj(Zamowienie.KontrahentId);

                // Polish country ID is the default. First throws if no country is named "POLSKA",
                // and the outer catch passes that on.
                int idPanstwa = SGTHelper.Panstwa().Where(x => x.Nazwa.ToUpper() == "POLSKA").First().ID;
                try
                {
                    // "POLAND", "POLSKA" and "PL" in any case keep the Polish ID. Other values
                    // match a country name or KodUE, so "de" would match KodUE "DE". With no match
                    // an error is logged and the Polish ID is used. A null Country throws and is
                    // rethrown as "Błąd podczas wczytywania kraju".
                    if (preZamowienie.DeliveryAddress.Country.ToUpper() != "POLAND" && preZamowienie.DeliveryAddress.Country.ToUpper() != "POLSKA" && preZamowienie.DeliveryAddress.Country.ToUpper() != "PL")
                    {
                        Panstwo panstwo = SGTHelper.Panstwa().Where(x => x.Nazwa.ToUpper() == preZamowienie.DeliveryAddress.Country.ToUpper() || x.KodUE.ToUpper() == preZamowienie.DeliveryAddress.Country.ToUpper()).FirstOrDefault();
                        if (panstwo != null)
                        {
                            Kh.AdrDostPanstwo = panstwo.ID;
                            idPanstwa = panstwo.ID;
                        }
                        else
                        {
                            Worker?.ReportProgress(1, new WiadomoscLoga("W Subiekcie nie istnieje Państwo o nazwie \"" + preZamowienie.DeliveryAddress.Country + "\". Dodaj je do słownika Państw w Subiekcie.", ERodzajInfo.Blad));
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Błąd podczas wczytywania kraju: " + e.Message);
                }

                // The lookup and a newly added address use the Polish country ID, or the foreign
                // country found above (also written to the contractor's AdrDostPanstwo).
                int indexAdresu = ZnajdzAdresDostawy(preZamowienie.DeliveryAddress, idPanstwa);
                // ZnajdzAdresDostawy returns -1 when nothing matches or the query fails, so any
                // positive value is an existing address ID.
                if (indexAdresu > 0)
                {
                    Zamowienie.AdresDostawyId = indexAdresu;
                }
                else
                {
                    // Each field is set in its own try so the rethrown message names the field
                    // that failed.
                    KhAdresDostawy adres = Kh.AdresyDostaw.Dodaj(Kh.Identyfikator);
                    try
                    {
                        adres.Nazwa = preZamowienie.DeliveryAddress.Name;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Błąd ustawiania odbiorcy dostawy: " + e.Message);
                    }
                    try
                    {
                        // Lines are joined by a space and trimmed, so "Main 1" with an empty or
                        // null second line becomes "Main 1".
                        adres.Ulica = (preZamowienie.DeliveryAddress.Name1Line + " " + preZamowienie.DeliveryAddress.Name2Line)?.Trim();
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Błąd ustawiania ulicy dostawy: " + e.Message);
                    }
                    try
                    {
                        adres.KodPocztowy = preZamowienie.DeliveryAddress.PostCode;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Błąd ustawiania kodu pocztowego dostawy: " + e.Message);
                    }
                    try
                    {
                        adres.Miejscowosc = preZamowienie.DeliveryAddress.City;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Błąd ustawiania miejscowości dostawy: " + e.Message);
                    }
                    adres.Panstwo = idPanstwa;
                    try
                    {
                        adres.Telefon = preZamowienie.DeliveryAddress.PhoneMobile;
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Błąd ustawiania telefonu dostawy: " + e.Message);
                    }
                    adres.UstawJakoDomyslny = false;
                    // The address list is saved before the contractor, then the contractor is
                    // closed. The new address's ID is not read from the added object. The second
                    // search finds it in adr_Historia using the same values and country ID.
                    Kh.AdresyDostaw.Zapisz();
                    Kh.Zapisz();
                    Kh.Zamknij();

                    indexAdresu = ZnajdzAdresDostawy(preZamowienie.DeliveryAddress, idPanstwa);
                    if (indexAdresu > 0)
                    {
                        Zamowienie.AdresDostawyId = indexAdresu;
                    }
                    else
                    {
                        throw new Exception("Nie znaleziono adresu dostawy mimo, że Subiekt nie zwrócił błędu podczas jego dodawania");
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the contractor on every path, including after the close above or when Kh
                // was never loaded; errors here are ignored.
                try
                {
                    Kh.Zamknij();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Matches name, street, postcode, city and country exactly, doubling single quotes in the
        /// text values. A null name or postcode compares as an empty string. Rows are ordered by
        /// descending adrh_Id and only the first is read, so the newest match wins. Any error
        /// returns -1.
        /// </summary>
        private int ZnajdzAdresDostawy(LinkerAddress preAdres, int idPanstwo)
        {
            int index = -1;
            try
            {
                Recordset rst = new Recordset();
                string zapytanie;
                zapytanie = "SELECT adrh_Id FROM adr_Historia WHERE (adrh_Nazwa = '" + preAdres.Name?.Replace("'", "''") + "' AND adrh_Ulica = '" + (preAdres.Name1Line + " " + preAdres.Name2Line)?.Trim().Replace("'", "''") + "'AND adrh_Kod = '" + preAdres.PostCode?.Replace("'", "''") + "'AND adrh_Miejscowosc = '" + preAdres.City?.Replace("'", "''") + "'AND adrh_IdPanstwo = " + idPanstwo + ")ORDER BY adrh_Id DESC";
                rst.CursorLocation = CursorLocationEnum.adUseClient;
                rst.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rst.EOF)
                {
                    index = (int)rst.Fields["adrh_Id"].Value;
                    break;
                }
                rst.Close();
            }
            catch (Exception)
            {
            }
            return index;
        }

        /// <summary>
        /// Does nothing unless Zamowienie is non-null, so it works after a successful Zapisz but
        /// not after Skasuj or a duplicate. The flag group is found by the name "zamówienia od
        /// klientów" in any case. A missing group is silent, while a missing flag is logged.
        /// Zamowienie is replaced by the document loaded from idZam, then closed and set to null. A
        /// new Przygotuj is needed before positions can be added again.
        /// </summary>
        public void PrzypiszFlage(int idZam, string nazwaStatusu)
        {
            if (Zamowienie != null)
            {
                if (SGTHelper.CzyMozeUzywacFlag())
                {
                    var grupy = SGTHelper.PobierzGrupyFlag();
                    var grupa = grupy.Where(x => x.Value.ToLower() == "zamówienia od klientów").FirstOrDefault();
                    if (grupa != null)
                    {
                        List<Flaga> flagi = SGTHelper.PobierzFlagi(grupa.ID);
                        // Status names are cut to 50 characters before the case-insensitive match,
                        // e.g. a 60-character status is compared by its first 50.
                        nazwaStatusu = (nazwaStatusu.Length > 50 ? nazwaStatusu.Substring(0, 50) : nazwaStatusu);
                        Flaga flag = flagi.Where(f => f.Nazwa.ToLower() == nazwaStatusu.ToLower()).FirstOrDefault();
                        if (flag != null)
                        {
                            Zamowienie = DokManager.Wczytaj(idZam);
                            Zamowienie.FlagaNazwa = flag.Nazwa;
                            try
                            {
                                this.Zamowienie.Zapisz();
                            }
                            catch (Exception e)
                            {
                                if (this.Worker != null)
                                {
                                    this.Worker.ReportProgress(1, new WiadomoscLoga("Błąd przy ustawianiu flagi do zamówienia: " + e.Message, ERodzajInfo.Ostrzezenie));
                                }
                            }
                            finally
                            {
                                try
                                {
                                    this.Zamowienie.Zamknij();
                                }
                                catch { }
                                this.Zamowienie = null;
                            }
                        }
                        else if (this.Worker != null)
                        {
                            this.Worker.ReportProgress(1, new WiadomoscLoga("Nie znaleziono flagi o nazwie \"" + nazwaStatusu + "\". Dodaj ją do Subiekta, aby korzystać z ustawiania statusów zamówień.", ERodzajInfo.Blad));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any status other than Nierezerwuj turns reservation on. The call does nothing when no
        /// document is open.
        /// </summary>
        public void UstawStatusZK(StatusyZK status)
        {
            if (Zamowienie != null)
            {
                if (status == StatusyZK.Nierezerwuj)
                {
                    Zamowienie.Rezerwacja = false;
                }
                else
                {
                    Zamowienie.Rezerwacja = true;
                }
            }
        }

        /// <summary>
        /// Unlike the other overload, this one compares against the two status names exactly, with
        /// case sensitivity. Any other string leaves Rezerwacja unchanged.
        /// </summary>
        public void UstawStatusZK(string status)
        {
            if (Zamowienie != null)
            {
                if (status == StatusyZK.Nierezerwuj.Nazwa)
                {
                    Zamowienie.Rezerwacja = false;
                }
                else if (status == StatusyZK.Rezerwuj.Nazwa)
                {
                    Zamowienie.Rezerwacja = true;
                }
            }
        }

        /// <summary>
        /// Adds a product by ID with the row's quantity and prices. Each price is only written when
        /// positive, so a zero keeps the price Subiekt filled in. It throws when no document is
        /// open or idTw is 0 or less.
        /// </summary>
        public void DodajPozycje(int idTw, LinkerOrderRow prePozycja)
        {

            if (Zamowienie != null)
            {
                if (idTw > 0)
                {
                    SuPozycja pozycjaDodatkowa = null;
                    SuPozycja dodanaPozycja = null;
                    // The count of positions before Dodaj is kept so a position that the ERP adds
                    // on its own together with the product (the count grows by more than one) can
                    // be found at index count+2 (positions are numbered from 1, the product is at count+1).
                    int liczbaPozycji = pozycjeZam.Liczba;
                    dodanaPozycja = (pozycjeZam.Dodaj(idTw));
                    // Equal positive net and gross prices mean no tax was charged, so the 0% VAT
                    // rate is chosen. First throws if Subiekt has no 0% rate.
                    if (prePozycja.UnitPriceNetto_WithDiscount > 0 && prePozycja.UnitPriceNetto_WithDiscount == prePozycja.UnitPriceBrutto_WithDiscount)//po rabacie
                    {
                        StawkaVAT stawka = SGTHelper.StawkiVAT().Where(s => s.Stawka == 0).First();
                        if (stawka != null)
                        {
                            dodanaPozycja.VatId = stawka.ID;
                        }
                    }
                    // Example: with 3 positions before Dodaj, the product sits at 4 and the extra
                    // position at 5. Both get the full quantity and half of each positive price,
                    // so a gross price of 100 becomes 50 on each and the pair still totals 100 per
                    // unit. Only the product gets the 0% VAT rate from above.
                    if (pozycjeZam.Liczba > liczbaPozycji + 1)
                    {
                        pozycjaDodatkowa = pozycjeZam[liczbaPozycji + 2];
                        pozycjaDodatkowa.IloscJm = prePozycja.Quantity;

                        if (prePozycja.UnitPriceNetto_NoDiscount > 0)
                        {
                            pozycjaDodatkowa.CenaNettoPrzedRabatem = prePozycja.UnitPriceNetto_NoDiscount / 2;
                        }
                        if (prePozycja.UnitPriceNetto_WithDiscount > 0)
                        {
                            pozycjaDodatkowa.CenaNettoPoRabacie = prePozycja.UnitPriceNetto_WithDiscount / 2;
                        }
                        if (prePozycja.UnitPriceBrutto_WithDiscount > 0)
                        {
                            pozycjaDodatkowa.CenaBruttoPoRabacie = prePozycja.UnitPriceBrutto_WithDiscount / 2;
                        }
                        if (prePozycja.UnitPriceBrutto_NoDiscount > 0)
                        {
                            pozycjaDodatkowa.CenaBruttoPrzedRabatem = prePozycja.UnitPriceBrutto_NoDiscount / 2;
                        }

                        dodanaPozycja.IloscJm = prePozycja.Quantity;

                        if (prePozycja.UnitPriceNetto_NoDiscount > 0)
                        {
                            dodanaPozycja.CenaNettoPrzedRabatem = prePozycja.UnitPriceNetto_NoDiscount / 2;
                        }
                        if (prePozycja.UnitPriceNetto_WithDiscount > 0)
                        {
                            dodanaPozycja.CenaNettoPoRabacie = prePozycja.UnitPriceNetto_WithDiscount / 2;
                        }
                        if (prePozycja.UnitPriceBrutto_WithDiscount > 0)
                        {
                            dodanaPozycja.CenaBruttoPoRabacie = prePozycja.UnitPriceBrutto_WithDiscount / 2;
                        }
                        if (prePozycja.UnitPriceBrutto_NoDiscount > 0)
                        {
                            dodanaPozycja.CenaBruttoPrzedRabatem = prePozycja.UnitPriceBrutto_NoDiscount / 2;
                        }
                    }
                    else
                    {
                        dodanaPozycja.IloscJm = prePozycja.Quantity;

                        if (prePozycja.UnitPriceNetto_NoDiscount > 0)
                        {
                            dodanaPozycja.CenaNettoPrzedRabatem = prePozycja.UnitPriceNetto_NoDiscount;
                        }
                        if (prePozycja.UnitPriceNetto_WithDiscount > 0)
                        {
                            dodanaPozycja.CenaNettoPoRabacie = prePozycja.UnitPriceNetto_WithDiscount;
                        }
                        if (prePozycja.UnitPriceBrutto_NoDiscount > 0)
                        {
                            dodanaPozycja.CenaBruttoPrzedRabatem = prePozycja.UnitPriceBrutto_NoDiscount;
                        }
                        if (prePozycja.UnitPriceBrutto_WithDiscount > 0)
                        {
                            dodanaPozycja.CenaBruttoPoRabacie = prePozycja.UnitPriceBrutto_WithDiscount;
                        }
                    }
                }
                else
                {
                    throw new Exception("Nie można dodać pozycji z id towaru = -1");
                }
            }
            else
            {
                throw new Exception("Nie można dodać pozycji, ponieważ zamówienie nie zostało poprawnie utworzone.");
            }
        }
        /// <summary>
        /// Adds a one-off service instead of a catalogue product. The name is "(Reference) Name"
        /// cut to 50 characters. If it was longer, the full name starts the description. Example: a
        /// 60-character name keeps its first 50 as UslJednNazwa and appears whole in Opis, followed
        /// by the attribute lines.
        /// </summary>
        public void DodajPozycje_JakoUslugaJednorazowa(LinkerOrderRow prePozycja)
        {

            if (Zamowienie != null)
            {
                SuPozycja uslugaJednorazowa = pozycjeZam.DodajUslugeJednorazowa();

                string nazwa = "(" + prePozycja.Product.Reference + ") " + prePozycja.Product.Name;
                uslugaJednorazowa.UslJednNazwa = (nazwa.Length > 50 ? nazwa.Substring(0, 50) : nazwa);
                string opis = "";
                if (nazwa.Length > 50)
                {
                    opis = (nazwa + Environment.NewLine);
                }
                // Attribute names and values are paired by index. A name with no value at the same
                // index throws inside the try and that attribute is skipped.
                for (int i = 0; i < prePozycja.Product.AttributeNames.Count; i++)
                {
                    try
                    {
                        opis = (opis + prePozycja.Product.AttributeNames[i] + ": " + prePozycja.Product.AttributeValues[i] + Environment.NewLine);
                    }
                    catch (Exception) { }
                }

                // Description is capped at 255 characters, so long attribute lists lose their last
                // lines.
                uslugaJednorazowa.Opis = (opis.Length > 255 ? opis.Substring(0, 255) : opis);

                // Same 0% VAT rule as DodajPozycje: equal positive net and gross prices after
                // discount select the zero rate.
                if (prePozycja.UnitPriceNetto_WithDiscount > 0 && prePozycja.UnitPriceNetto_WithDiscount == prePozycja.UnitPriceBrutto_WithDiscount)//po rabacie
                {
                    StawkaVAT stawka = SGTHelper.StawkiVAT().Where(s => s.Stawka == 0).First();
                    if (stawka != null)
                    {
                        uslugaJednorazowa.VatId = stawka.ID;
                    }
                }
                uslugaJednorazowa.IloscJm = prePozycja.Quantity;

                if (prePozycja.UnitPriceNetto_NoDiscount > 0)
                {
                    uslugaJednorazowa.CenaNettoPrzedRabatem = prePozycja.UnitPriceNetto_NoDiscount;
                }
                if (prePozycja.UnitPriceNetto_WithDiscount > 0)
                {
                    uslugaJednorazowa.CenaNettoPoRabacie = prePozycja.UnitPriceNetto_WithDiscount;
                }
                if (prePozycja.UnitPriceBrutto_NoDiscount > 0)
                {
                    uslugaJednorazowa.CenaBruttoPrzedRabatem = prePozycja.UnitPriceBrutto_NoDiscount;
                }
                if (prePozycja.UnitPriceBrutto_WithDiscount > 0)
                {
                    uslugaJednorazowa.CenaBruttoPoRabacie = prePozycja.UnitPriceBrutto_WithDiscount;
                }
            }
            else
            {
                throw new Exception("Nie można dodać pozycji, ponieważ zamówienie nie zostało poprawnie utworzone.");
            }
        }

        /// <summary>
        /// With idTw of 0 or less, nothing is added and no error is raised, unlike the
        /// LinkerOrderRow overload. Prices are written only when positive, e.g. cenaBruttoJm 0
        /// leaves the gross price Subiekt filled in.
        /// </summary>
        public void DodajPozycje(int idTw, int ilosc, decimal cenaNettoJm, decimal cenaBruttoJm)
        {
            if (Zamowienie != null)
            {
                if (idTw > 0)
                {
                    SuPozycja dodanaPozycja = (pozycjeZam.Dodaj(idTw));
                    // Here only the prices before discount are set. Equal non-zero net and gross
                    // prices also select the 0% VAT rate.
                    if (cenaNettoJm > 0 && cenaBruttoJm == cenaNettoJm)//po rabacie
                    {
                        StawkaVAT stawka = SGTHelper.StawkiVAT().Where(s => s.Stawka == 0).First();
                        if (stawka != null)
                        {
                            dodanaPozycja.VatId = stawka.ID;
                        }
                    }
                    dodanaPozycja.IloscJm = ilosc;
                    if (cenaNettoJm > 0)
                    {
                        dodanaPozycja.CenaNettoPrzedRabatem = cenaNettoJm;
                    }
                    if (cenaBruttoJm > 0)
                    {
                        dodanaPozycja.CenaBruttoPrzedRabatem = cenaBruttoJm;
                    }
                }
            }
            else
            {
                throw new Exception("Nie można dodać pozycji do zamówienia, ponieważ nie zostało poprawnie utworzone.");
            }
        }

        /// <summary>
        /// Must be called between Przygotuj and Skasuj, because pozycjeZam is null outside that
        /// span.
        /// </summary>
        public int IlePozycji()
        {
            return pozycjeZam.Liczba;
        }

        /// <summary>
        /// Discards the document without saving and ignores errors from closing it. Both fields
        /// become null, so the position methods then throw their "not created" error.
        /// </summary>
        public void Skasuj()
        {
            try
            {
                Zamowienie.Zamknij();
            }
            catch { }
            Zamowienie = null;
            pozycjeZam = null;
        }

        /// <summary>
        /// Przelicz runs first so the totals include every added position before
        /// NadajRabatDoWartosci is given the target amount.
        /// </summary>
        public void UstawKwoteDoZaplaty(decimal kwotaDoZaplaty)
        {
            Zamowienie.Przelicz();
            Zamowienie.NadajRabatDoWartosci(kwotaDoZaplaty);
        }

        /// <summary>
        /// The document is saved twice, and its ID is read after the first save. A failure of the
        /// second save is only logged as a flag-status error, and the ID is still returned. On
        /// success the document is closed but Zamowienie is not set to null, so PrzypiszFlage can
        /// still run. Any earlier failure logs the error, discards the document and returns -1.
        /// </summary>
        public int Zapisz(LinkerOrder preZam)
        {
            int retVal = -1;
            try
            {
                // The duplicate check looks up the current NumerOryginalny (the Podtytul when it is
                // unset) among documents of this document's type in the current warehouse. A
                // match discards this document, logs a warning and returns 0, so callers must
                // treat 0 as "already exists" and -1 as failure.
                string numerOryg = Funkcje.CzyPusty(Zamowienie.NumerOryginalny) ? Zamowienie.Podtytul : Zamowienie.NumerOryginalny;
                // Uses the type chosen in Utworz and the warehouse set in Przygotuj, so the check
                // only finds documents of the same kind in the same warehouse.
                DbRetUni istniejacy = ZnajdzWgNrOryg(numerOryg, typDokumentuGT, Sub.MagazynId);
                if (istniejacy != null)
                {
                    Magazyn magOld = SGTHelper.Magazyny().Where(x => x.Id == Sub.MagazynId).FirstOrDefault();
                    // Warehouse is named by its symbol, or as "ID=5" style text when it is not in
                    // the list.
                    string Nazwa = (magOld != null ? magOld.Symbol : "ID=" + Sub.MagazynId.ToString());
                    Worker?.ReportProgress(-1, new WiadomoscLoga("Zamówienie o nr oryginalnym " + numerOryg + " i na magazynie " + Nazwa + " już istnieje w Subiekcie pod numerem: " + istniejacy.Value, ERodzajInfo.Ostrzezenie));
                    Skasuj();
                    return 0;
                }

                Zamowienie.Zapisz();
                retVal = Zamowienie.Identyfikator;

                try
                {
                    Zamowienie.Zapisz();
                }
                catch (Exception e)
                {
                    if (Worker != null)
                    {
                        Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas ustawiania flagi ze statusem: " + e.Message, ERodzajInfo.Blad));
                    }
                }

                try
                {
                    // Closing errors are ignored, because the document has already been saved and
                    // its ID is known.
                    Zamowienie.Zamknij();
                }
                catch { }
            }
            catch (Exception e)
            {
                Worker?.ReportProgress(-1, new WiadomoscLoga("Błąd podczas zapisywania dokumentu: " + e.Message, ERodzajInfo.Blad));
                try
                {
                    // Skasuj also tries to close the document; both attempts swallow errors before
                    // the fields are cleared.
                    Zamowienie.Zamknij();
                }
                catch { }
                Skasuj();
            }
            return retVal;
        }

        /// <summary>
        /// Runs only when a carrier name is set and a cost is positive. It looks for the transport
        /// product by description (255 characters), name (50) and symbol (20), then by prefixed
        /// symbol. Errors from each lookup are ignored. Example: "Kurier Ekspres Krajowy 24h" is
        /// looked up whole by description and name, then by symbol as "Kurier Ekspres Krajo". If
        /// nothing is found, a service is added. Any error is rethrown with a transport prefix.
        /// </summary>
        public void DodajUslugeTransportu(LinkerOrder preDokument)
        {
            if (!Funkcje.CzyPusty(preDokument.Carrier))
            {
                if (preDokument.CarrierCostsNetto > 0 || preDokument.CarrierCostsBrutto > 0)
                {
                    try
                    {
                        string nazwa = preDokument.Carrier;
                        // Automatic recalculation is off while the position is added and back on
                        // with a Przelicz afterwards.
                        Zamowienie.AutoPrzeliczanie = false;
                        Towar usluga = null;
                        nazwa = (nazwa.Length > 255) ? nazwa.Substring(0, 255) : nazwa;
                        try
                        {
                            usluga = SGTHelper.Towary.Znajdz(nazwa, ERozpoznajTowarWg.Opis);
                        }
                        catch (Exception) { }
                        if (usluga == null)
                        {
                            nazwa = (nazwa.Length > 50) ? nazwa.Substring(0, 50) : nazwa;
                            try
                            {
                                usluga = SGTHelper.Towary.Znajdz(nazwa, ERozpoznajTowarWg.NazwaTowaru);
                            }
                            catch (Exception) { }
                        }
                        if (usluga == null)
                        {
                            nazwa = (nazwa.Length > 20) ? nazwa.Substring(0, 20) : nazwa;
                            try
                            {
                                usluga = SGTHelper.Towary.Znajdz(nazwa, ERozpoznajTowarWg.Symbol);
                            }
                            catch (Exception) { }
                        }
                        // Only tried when prefixes are enabled and the name does not already start
                        // with the configured prefix, compared in any case. The prefixed name is
                        // cut to 20 characters again, so a long carrier name loses its tail.
                        if (usluga == null && SGTHelper.Ustawienia.Towary_DodawajPrzedrostek && !nazwa.ToLower().StartsWith(SGTHelper.Ustawienia.Towary_Przedrostek.ToLower()))//brak przedrostka
                        {
                            nazwa = SGTHelper.Towary.Przedrostek() + nazwa;
                            nazwa = (nazwa.Length > 20 ? nazwa.Substring(0, 20) : nazwa);
                            try
                            {
                                usluga = SGTHelper.Towary.Znajdz(nazwa, ERozpoznajTowarWg.Symbol);
                            }
                            catch (Exception) { }
                        }

                        int idUslugiTransportu = -1;
                        if (usluga == null)
                        {
                            // The new service gets the prefixed carrier as symbol, the carrier as
                            // name and the net transport cost as its price. A positive ID is
                            // logged as an addition.
                            idUslugiTransportu = SGTHelper.Towary.DodajUsluge(SGTHelper.Towary.Przedrostek() + preDokument.Carrier, preDokument.Carrier, preDokument.CarrierCostsNetto);
                            if (idUslugiTransportu > 0 && Worker != null)
                            {
                                Worker.ReportProgress(-1, new WiadomoscLoga("Dodano do Subiekta usługę transportu: " + preDokument.Carrier, ERodzajInfo.Dodanie));
                            }
                        }
                        else
                        {
                            idUslugiTransportu = usluga.Identyfikator;
                            // A found product is closed once its ID is read, since only the ID is
                            // needed to add the position.
                            usluga.Zamknij();
                        }
                        if (idUslugiTransportu > 0)
                        {
                            SuPozycja pozycjaUslugaTransportu = pozycjeZam.Dodaj(idUslugiTransportu);
                            // Costs are written as position values, not unit prices, so the
                            // order's transport totals appear unchanged on the document.
                            pozycjaUslugaTransportu.WartoscNettoPoRabacie = preDokument.CarrierCostsNetto;
                            pozycjaUslugaTransportu.WartoscBruttoPoRabacie = preDokument.CarrierCostsBrutto;
                        }
                        else
                        {
                            throw new Exception("Nie udało się znaleźć, ani automatycznie dodać usługi transportu o nazwie - " + preDokument.Carrier);
                        }
                        Zamowienie.AutoPrzeliczanie = true;
                        Zamowienie.Przelicz();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Błąd podczas dodawania usługi transportu: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first matching document's ID and full number, or null when nothing matches
        /// or the query fails. A match is an exact NrPelnyOryg, an exact Podtytul, or NrPelnyOryg
        /// followed by a parenthesised suffix. For example, "12 A-55" also matches "12 A-55(2)".
        /// Single quotes are doubled first. Without arguments, the type defaults to 16 and the
        /// warehouse to 1.
        /// </summary>
        public DbRetUni ZnajdzWgNrOryg(string numer_oryginalny, int typ = 16, int idMag = 1)//jak istnieje to najpierw znajdz, wez ten numer i koniec
        {
            int index = -1;
            string pelnyNumer = "";
            try
            {
                numer_oryginalny = numer_oryginalny.Replace("'", "''");
                Recordset rst = new Recordset();
                string zapytanie;
                zapytanie = "SELECT dok_Id, dok_NrPelny FROM dok__Dokument WHERE (dok_NrPelnyOryg = '" + numer_oryginalny + "' or dok_Podtytul = '" + numer_oryginalny + "' or dok_NrPelnyOryg like '" + numer_oryginalny + "(%)')";
                zapytanie = zapytanie + " and dok_Typ = " + typ;
                zapytanie = zapytanie + " and dok_MagId = " + idMag;
                rst.CursorLocation = CursorLocationEnum.adUseClient;
                rst.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rst.EOF)
                {
                    index = (int)rst.Fields["dok_Id"].Value;
                    pelnyNumer = rst.Fields["dok_NrPelny"].Value.ToString();
                    break;
                }
                rst.Close();
            }
            catch (Exception)
            {
            }
            // Only a read row changes index and pelnyNumer, so null means no row was read.
            if (index == -1 && pelnyNumer == "")
                return null;
            else
                return new DbRetUni(index, pelnyNumer);
        }

        /// <summary>
        /// Reads type-16 documents issued in the last 30 days with a non-empty Podtytul. It keeps
        /// those whose Podtytul parses as an integer, pairing that number with the document ID. For
        /// example, "1234" is kept and "12 A-55" is dropped. A failed query yields an empty list.
        /// Cancellation through Worker stops the loop early and returns what was collected.
        /// </summary>
        public List<LinkerOrder> PobierzZKz30Dni()
        {
            List<LinkerOrder> idSub = new List<LinkerOrder>();
            List<LinkerOrder> pelneOpisy = new List<LinkerOrder>();
            try
            {
                Recordset rst = new Recordset();
                string zapytanie;
                zapytanie = "SELECT dok_Id, dok_NrPelny, dok_Podtytul FROM dok__Dokument WHERE dok_Typ=16 AND dok_Podtytul != ''" + " " + " AND dok_DataWyst >= DATEADD(day, -30, GETDATE())";
                rst.CursorLocation = CursorLocationEnum.adUseClient;
                rst.Open(zapytanie, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                while (!rst.EOF)
                {
                    int idErp = (int)rst.Fields["dok_Id"].Value;
                    string nrPelnyObcy = rst.Fields["dok_NrPelny"].Value.ToString();
                    string podtytul = rst.Fields["dok_Podtytul"].Value.ToString();

                    LinkerOrder zam = new LinkerOrder();
                    zam.ErpID = idErp;
                    zam.ErpOrderNumber = nrPelnyObcy;
                    zam.ShopOrderNumber = podtytul;
                    pelneOpisy.Add(zam);
                    // This loop must advance with MoveNext because it reads every row, unlike the
                    // lookups above that stop at the first.
                    rst.MoveNext();
                }
                rst.Close();
            }
            catch (Exception)
            {
            }
            for (int i = 0; i < pelneOpisy.Count; i++)
            {
                if (this.Worker.CancellationPending)
                {
                    break;
                }
                OnPostepPracZOpisem(i + 1, pelneOpisy.Count, "Sprawdzanie zamówień w Subiekcie");
                int idZamowieniaSklepu;
                if (int.TryParse(pelneOpisy[i].ShopOrderNumber, out idZamowieniaSklepu))
                {
                    LinkerOrder zam = new LinkerOrder(idZamowieniaSklepu, pelneOpisy[i].ErpID);
                    zam.ErpOrderNumber = pelneOpisy[i].ErpOrderNumber;
                    idSub.Add(zam);
                }
            }
            return idSub;
        }

        /// <summary>
        /// Returns the flag name, or null when the document has no flag or fails to load. The
        /// document is closed on both paths, with close errors ignored.
        /// </summary>
        public string PobierzStatusFlaga(int idZK)
        {
            SuDokument dok = null;
            string nazwaFlagi = null;
            try
            {
                dok = DokManager.Wczytaj(idZK);
                if (!DBNull.Value.Equals(dok.FlagaNazwa))
                {
                    nazwaFlagi = dok.FlagaNazwa;
                }
                dok.Zamknij();
            }
            catch (Exception) { try { dok.Zamknij(); } catch { } }
            dok = null;
            return nazwaFlagi;
        }

        private void Utworz(EnumsDlaComboBox.TypyDokumentow typ, LinkerOrder preZamowienie)
        {
            // A null type falls back to ZK.
            if (typ == null)
            {
                typ = EnumsDlaComboBox.TypyDokumentow.ZK;
            }
            // dok_Typ of the document made below, for the duplicate check in Zapisz.
            typDokumentuGT = typ.Typ_GT >= 0 ? typ.Typ_GT : (preZamowienie.SellDocType == EDocTypes.Paragon ? EnumsDlaComboBox.TypyDokumentow.PA.Typ_GT : EnumsDlaComboBox.TypyDokumentow.FS.Typ_GT);

            // The automatic types choose by the order's SellDocType: a Paragon gives a receipt
            // (PAi or PA), and anything else gives an FS invoice. A type matching none of the
            // branches creates nothing, and Zamowienie keeps its previous value.
            if (typ == EnumsDlaComboBox.TypyDokumentow.AutoFsPai)
            {
                if (preZamowienie.SellDocType == EDocTypes.Paragon)
                {
                    Zamowienie = DokManager.DodajPAi();
                    return;
                }
                else
                {
                    Zamowienie = DokManager.DodajFS();
                    return;
                }
            }
            else if (typ == EnumsDlaComboBox.TypyDokumentow.AutoFsPa)
            {
                if (preZamowienie.SellDocType == EDocTypes.Paragon)
                {
                    Zamowienie = DokManager.DodajPA();
                    return;
                }
                else
                {
                    Zamowienie = DokManager.DodajFS();
                    return;
                }
            }
            else if (typ == EnumsDlaComboBox.TypyDokumentow.FS)
            {
                Zamowienie = DokManager.DodajFS();
                return;
            }
            else if (typ == EnumsDlaComboBox.TypyDokumentow.PA)
            {
                Zamowienie = DokManager.DodajPA();
                return;
            }
            else if (typ == EnumsDlaComboBox.TypyDokumentow.PAi)
            {
                Zamowienie = DokManager.DodajPAi();
                return;
            }
            else if (typ == EnumsDlaComboBox.TypyDokumentow.ZK)
            {
                Zamowienie = DokManager.DodajZK();
                return;
            }
            else if (typ == EnumsDlaComboBox.TypyDokumentow.WZ)
            {
                Zamowienie = DokManager.DodajWZ();
                return;
            }
            else if (typ == EnumsDlaComboBox.TypyDokumentow.WZv)
            {
                Zamowienie = DokManager.DodajWZv();
                return;
            }
        }

        /// <summary>
        /// An existing contractor's ID is read, the contractor is closed, and it is then updated
        /// from the shop customer. A missing contractor is added, and an ID below 1 from that add
        /// throws. Both paths log the customer's ShopRef and return the contractor ID.
        /// </summary>
        private int PodajKontrahenta(LinkerCustomer preKlient)
        {
            int index = -1;

            Kontrahent Kh = SGTHelper.Klienci.Znajdz(preKlient);
            if (Kh == null)
            {
                index = SGTHelper.Klienci.Dodaj(preKlient);
                if (index < 1)
                {
                    throw new Exception("Wystąpił błąd podczas dodawania kontrahenta.");
                }
                else if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Dodano kontrahenta " + preKlient.ShopRef, ERodzajInfo.Dodanie));
                }
            }
            else
            {
                index = Kh.Identyfikator;
                try
                {
                    Kh.Zamknij();
                }
                catch (Exception)
                {
                }
                SGTHelper.Klienci.Aktualizuj(preKlient, index);
                if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga("Zaktualizowano i wczytano kontrahenta " + preKlient.ShopRef, ERodzajInfo.Dodanie));
                }

            }
            return index;
        }
    }
}
