/*
 * Turns parsed MS Allegro orders into Subiekt sales documents one grid row at a time, writing each
 * outcome back into the row's Status, NrDokSGT and BladTresc. Importuj(List) first wires the
 * worker and progress callbacks into the helpers and copies UstawieniaMS into sgt.Ustawienia. For
 * each row it then checks for an existing document, builds a LinkerOrder, prepares the document in
 * sgt.Zamowienia, adds line items, transport, payment and delivery address, and saves it. Calls on
 * sgt.Zamowienia act on the document it is currently building, which is why a failed row calls
 * Skasuj before the next row starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using LinkerObjects;
using MsAllegroReaderXml;
using TalneNia;
using TalneNia.EnumsDlaComboBox;

namespace Subiekt_IMP_MSA
{
    /// <summary>
    /// Importuje wczytane zamówienia MS Allegro do Subiekta jako dokumenty sprzedaży, zgodnie z UstawieniaMS.
    /// Postęp (0-100, opis) i wiadomości (-1, WiadomoscLoga) idą przez worker.ReportProgress.
    /// </summary>
    public class ImportZamowien
    {
        private readonly SGTHelperCore sgt;
        private readonly BackgroundWorker worker;

        /// <summary>
        /// worker may be null; every use is null-conditional, so the import then runs without
        /// progress, log or cancellation.
        /// </summary>
        public ImportZamowien(SGTHelperCore sgt, BackgroundWorker worker)
        {
            this.sgt = sgt;
            this.worker = worker;
        }

        /// <summary>
        /// Rows already marked "Zaimportowano" are skipped, so running this again over the same
        /// list only retries rows that are new, failed or found as existing.
        /// </summary>
        public void Importuj(List<DgvRow> wiersze)
        {
            // Helpery wołają Worker i OnPostepPracZOpisem bez sprawdzania null.
            sgt.Worker = sgt.Towary.Worker = sgt.Klienci.Worker = sgt.Zamowienia.Worker = worker;
            sgt.OnPostepPracZOpisem = Postep;
            sgt.Klienci.OnPostepPracZOpisem = Postep;
            sgt.Zamowienia.OnPostepPracZOpisem = Postep;
            // The product helper's callback takes two extra main-progress arguments, which are
            // dropped here.
            sgt.Towary.OnPostepPracZOpisem = (idx, suma, opis, idxMain, sumaMain) => Postep(idx, suma, opis);

            // Without a chosen warehouse the helper keeps whatever MagazynId it already had;
            // category and customer group get -1 when none is chosen.
            if (UstawieniaMS.Magazyn != null)
                sgt.Ustawienia.MagazynId = UstawieniaMS.Magazyn.Id;
            sgt.Ustawienia.KategoriaDokId = UstawieniaMS.Kategoria?.ID ?? -1;
            sgt.Ustawienia.RezerwujStanyZK = UstawieniaMS.RezerwujStanyZK;
            sgt.Ustawienia.KontrahenciGrupaId = UstawieniaMS.GrupaKh?.ID ?? -1;

            // Cancellation is checked only before each row, so a row in progress is always
            // finished or failed, never cut short.
            for (int i = 0; i < wiersze.Count && worker?.CancellationPending != true; i++)
            {
                DgvRow wiersz = wiersze[i];
                // Example: with 4 rows, row index 2 reports 2*100/4 = 50%.
                Postep(i, wiersze.Count, "Import zamówienia " + wiersz.IdTransakcji);
                if (wiersz.Status == "Zaimportowano")
                    continue;
                try
                {
                    Importuj(wiersz);
                }
                catch (Exception e)
                {
                    // Niezapisany dokument jest tylko zamykany, więc w Subiekcie nic po nim nie zostaje.
                    sgt.Zamowienia.Skasuj();
                    // Any exception, from lookup, product creation or saving, fails only this row;
                    // the loop continues with the next one.
                    wiersz.Status = "Błąd";
                    wiersz.BladTresc = e.Message;
                    Log("Zamówienie " + wiersz.IdTransakcji + " nie zostało zaimportowane: " + e.Message, ERodzajInfo.Blad);
                }
            }
            // Reports 100% even when cancelled early or when the list is empty.
            Postep(wiersze.Count, wiersze.Count, "Zakończono import zamówień");
        }

        private void Importuj(DgvRow wiersz)
        {
            Order o = wiersz.Order;
            // The id is required because it becomes the document's original number, which is how
            // duplicates are found below and after saving.
            if (string.IsNullOrEmpty(o?.Id))
                throw new Exception("Zamówienie nie ma numeru (id)");
            // A missing invoice element means no invoice, so the order is handled as a receipt.
            bool faktura = o.Invoice?.Required == true;
            // With no type chosen in the settings the document is a ZK.
            TypyDokumentow typ = UstawieniaMS.TypDokumentu ?? TypyDokumentow.ZK;
            // Typy automatyczne (Typ_GT < 0) dają fakturę, gdy kupujący o nią prosi, a inaczej paragon (PA i PAi mają ten sam dok_Typ).
            int typGT = typ.Typ_GT < 0 ? (faktura ? TypyDokumentow.FS.Typ_GT : TypyDokumentow.PA.Typ_GT) : typ.Typ_GT;

            // A document with this original number, type and warehouse already in Subiekt stops
            // the import of this order without creating anything.
            DbRetUni istniejacy = sgt.Zamowienia.ZnajdzWgNrOryg(o.Id, typGT, sgt.Ustawienia.MagazynId);
            if (istniejacy != null)
            {
                wiersz.Status = "Istnieje";
                wiersz.NrDokSGT = istniejacy.Value;
                Log("Zamówienie " + o.Id + " już istnieje w Subiekcie: " + istniejacy.Value, ERodzajInfo.Ostrzezenie);
                return;
            }

            LinkerOrder zam = UtworzZamowienie(o, faktura);
            ZamowieniaHelper zh = sgt.Zamowienia;
            zh.PrzygotujDlaMsAllegro(zam, typ);
            // ZK gets a reservation status, every other type gets the stock-effect flag instead.
            if (typ == TypyDokumentow.ZK)
                zh.UstawStatusZK(UstawieniaMS.RezerwujStanyZK ? StatusyZK.Rezerwuj : StatusyZK.Nierezerwuj);
            else
                zh.Zamowienie.SkutekMagazynowy = UstawieniaMS.SkutekMagazynowy == ESkutekMagazynowy.Wywolaj;

            // Items are added in file order; an unmatched item can throw and so fail the whole
            // order.
            foreach (LineItem pozycja in o.LineItems)
                DodajPozycje(pozycja);

            // Transport is added only when the option is on and the cost is above zero. A blank
            // symbol lets the helper add its own transport position; otherwise the service is
            // looked up by symbol and added as one unit at the delivery cost, with no discount.
            bool transport = UstawieniaMS.PobierajUslugeTransportu && zam.CarrierCostsBrutto > 0;
            if (transport && string.IsNullOrWhiteSpace(UstawieniaMS.SymbolUslugiTransportuSGT))
                zh.DodajUslugeTransportu(zam);
            else if (transport)
            {
                int idUslugi = sgt.Towary.CzyIstnieje(UstawieniaMS.SymbolUslugiTransportuSGT, ERozpoznajTowarWg.Symbol);
                // An id below 1 is treated as not found.
                if (idUslugi < 1)
                    throw new Exception("Nie znaleziono w Subiekcie usługi transportu o symbolu " + UstawieniaMS.SymbolUslugiTransportuSGT);
                zh.DodajPozycje(idUslugi, new LinkerOrderRow { Quantity = 1, UnitPriceBrutto_NoDiscount = zam.CarrierCostsBrutto, UnitPriceBrutto_WithDiscount = zam.CarrierCostsBrutto });
            }

            // Bez usługi transportu na dokumencie kwota do zapłaty nie obejmuje kosztu dostawy.
            decimal? doZaplaty = o.Summary?.TotalToPay?.AmountValue() - (transport ? 0 : zam.CarrierCostsBrutto);
            if (doZaplaty.HasValue)
                zh.UstawKwoteDoZaplaty(doZaplaty.Value);
            zam.PaymentType = FormaPlatnosci(o);
            zh.DodajFormePlatnosci(zam, doZaplaty ?? 0);
            if (zam.DeliveryAddress != null)
                zh.DodajAdresDostawy(zam);

            // A negative id is a failure and is thrown; 0 is treated as an existing document, a
            // positive id as a new one.
            int idDok = zh.Zapisz(zam);
            if (idDok < 0)
                throw new Exception("Subiekt nie zapisał dokumentu");
            wiersz.Status = idDok == 0 ? "Istnieje" : "Zaimportowano";
            // The number is looked up again after saving and is null if the search finds nothing.
            wiersz.NrDokSGT = zh.ZnajdzWgNrOryg(o.Id, typGT, sgt.Sub.MagazynId)?.Value;
            // Clears the message left by an earlier failed attempt on this row.
            wiersz.BladTresc = null;
            if (idDok > 0)
                Log("Zaimportowano zamówienie " + o.Id + " jako " + wiersz.NrDokSGT, ERodzajInfo.Dodanie);
        }

        /// <summary>
        /// When faktura is true, o.Invoice cannot be null, since faktura requires Invoice.Required.
        /// The invoice address is preferred for invoices, then the buyer's, then an empty Address,
        /// so later reads yield nulls instead of exceptions.
        /// </summary>
        private LinkerOrder UtworzZamowienie(Order o, bool faktura)
        {
            Buyer b = o.Buyer ?? new Buyer();
            Address adres = (faktura ? o.Invoice.Address : null) ?? b.Address ?? new Address();
            // Example: first name "Jan" and no last name give "Jan"; no names at all give "", and
            // the company name is then used as the address name.
            string osoba = (b.FirstName + " " + b.LastName).Trim();
            LinkerCustomer klient = new LinkerCustomer
            {
                ShopRef = b.Login ?? "",
                Email = b.Email ?? "",
                FirstName = b.FirstName ?? "",
                LastName = b.LastName ?? "",
                CompanyName = (faktura ? o.Invoice.CompanyName : b.CompanyName) ?? "",
                VatID = faktura ? o.Invoice.TaxId ?? "" : ""
            };
            // Pusty NIP przy imieniu lub nazwisku daje w KlienciHelper osobę fizyczną.
            klient.Address = new LinkerAddress
            {
                Name = faktura || osoba == "" ? klient.CompanyName : osoba,
                Name1Line = adres.Street ?? "",
                PostCode = adres.PostCode,
                City = adres.City,
                Country = adres.CountryCode,
                PhoneMobile = b.PhoneNumber,
                VAT_ID = klient.VatID
            };

            DeliveryAddress d = o.Delivery?.Address;
            decimal koszt = o.Delivery?.Cost?.AmountValue() ?? 0;
            // Delivery cost defaults to 0 when missing or not a number. Netto is derived at 23%:
            // 15.00 / 1.23 = 12.195..., rounded to 12.20. The date is the custom one when set,
            // else the parsed order date, else today.
            return new LinkerOrder
            {
                Customer = klient,
                DeliveryAddress = d == null ? null : new LinkerAddress
                {
                    Name = string.IsNullOrEmpty(d.CompanyName) ? (d.FirstName + " " + d.LastName).Trim() : d.CompanyName,
                    Name1Line = d.Street ?? "",
                    Name2Line = "",
                    PostCode = d.PostCode ?? "",
                    City = d.City ?? "",
                    Country = d.CountryCode ?? "",
                    PhoneMobile = d.PhoneNumber
                },
                Date = UstawieniaMS.DataWystawieniaWlasna ? UstawieniaMS.DataWystawienia : o.OrderDateValue() ?? DateTime.Today,
                ShopOrderNumber = o.Id,
                Currency = o.Summary?.TotalToPay?.Currency,
                SellDocType = faktura ? EDocTypes.Faktura : EDocTypes.Paragon,
                Carrier = o.Delivery?.Method,
                CarrierCostsBrutto = koszt,
                // Eksport podaje koszt dostawy brutto; netto wg podstawowej stawki VAT 23%.
                CarrierCostsNetto = Math.Round(koszt / 1.23m, 2),
                Note = Uwagi(o, faktura)
            };
        }

        /// <summary>
        /// Each enabled option adds one line, joined by newlines, so no options give an empty note.
        /// Missing values print as empty text, e.g. "Login: ".
        /// </summary>
        private static string Uwagi(Order o, bool faktura)
        {
            List<string> uwagi = new List<string>();
            if (UstawieniaMS.KopiujNickDoUwag)
                uwagi.Add("Login: " + o.Buyer?.Login);
            if (UstawieniaMS.KopiujFormePlatnDoUwag)
                uwagi.Add("Płatność: " + o.Payment?.Type);
            // The delivery address phone takes precedence over the buyer's phone.
            if (UstawieniaMS.KopiujTelefonDoUwag)
                uwagi.Add("Telefon: " + (o.Delivery?.Address?.PhoneNumber ?? o.Buyer?.PhoneNumber));
            if (UstawieniaMS.DodajInfoFvPaDoUwag)
                uwagi.Add(faktura ? "Kupujący prosi o fakturę VAT" : "Kupujący prosi o paragon");
            if (UstawieniaMS.KopiujWiadomoscDoUwag && !string.IsNullOrEmpty(o.MessageToSeller))
                uwagi.Add("Wiadomość: " + o.MessageToSeller);
            // The cost is copied as raw text from the file, not as the parsed amount.
            if (UstawieniaMS.KopiujTransportDoUwag)
                uwagi.Add("Dostawa: " + o.Delivery?.Method + ", koszt " + o.Delivery?.Cost?.Value + " " + o.Delivery?.Cost?.Currency);
            return string.Join(Environment.NewLine, uwagi);
        }

        private void DodajPozycje(LineItem l)
        {
            // An unparsable price becomes 0. The reference falls back to the offer id when the
            // signature is empty.
            decimal cena = l.Price?.AmountValue() ?? 0;
            LinkerOrderRow pozycja = new LinkerOrderRow
            {
                Product = new LinkerProductOnOrder { Reference = string.IsNullOrEmpty(l.Signature) ? l.OfferId : l.Signature, Name = l.OfferTitle },
                Quantity = l.Quantity,
                UnitPriceBrutto_NoDiscount = cena,
                UnitPriceBrutto_WithDiscount = cena
            };
            ERozpoznawanieTowarow r = UstawieniaMS.RozpoznawanieTowarow;
            bool wgSygnatury = r == ERozpoznawanieTowarow.Sygnatura_SymbolTw || r == ERozpoznawanieTowarow.Sygnatura_KodKreskowyTw;
            // Signature modes compare the signature, all others the offer title. The mode's
            // position picks the search field, e.g. TytulAukcji_UwagiTw (index 4) searches Uwagi.
            string wartosc = wgSygnatury ? l.Signature : l.OfferTitle;
            // W kolejności ERozpoznawanieTowarow.
            ERozpoznajTowarWg wg = new[] { ERozpoznajTowarWg.Symbol, ERozpoznajTowarWg.KodKreskowy, ERozpoznajTowarWg.Opis,
                ERozpoznajTowarWg.AdresWWW, ERozpoznajTowarWg.Uwagi, ERozpoznajTowarWg.PwStd }[(int)r];
            // An empty value skips the lookup and counts as not found.
            int idTw = string.IsNullOrEmpty(wartosc) ? -1 : sgt.Towary.CzyIstnieje(wartosc, wg);
            if (idTw < 1)
            {
                // When a product is not found: DodajJakoJednorazowa adds a one-off service line,
                // Importuj creates a new product, and any other setting fails the whole order.
                if (UstawieniaMS.GdyNieznalezionoTowaru == EGdyNieznalezionoTowaru.DodajJakoJednorazowa)
                {
                    sgt.Zamowienia.DodajPozycje_JakoUslugaJednorazowa(pozycja);
                    return;
                }
                if (UstawieniaMS.GdyNieznalezionoTowaru != EGdyNieznalezionoTowaru.Importuj)
                    throw new Exception("Nie znaleziono w Subiekcie towaru z pozycji \"" + l.OfferTitle + "\" (" + (wgSygnatury ? "sygnatura" : "tytuł aukcji") + ": " + wartosc + ")");
                // Nowa kartoteka dostaje pole, po którym jest rozpoznawana, aby następne zamówienie ją znalazło.
                LinkerProductBase towar = new LinkerProductBase
                {
                    Reference = pozycja.Product.Reference,
                    Name = l.OfferTitle,
                    DescriptionShort = l.OfferTitle,
                    ShopWWW = r == ERozpoznawanieTowarow.TytulAukcji_AdresWWWTw ? l.OfferTitle : null,
                    Notes = r == ERozpoznawanieTowarow.TytulAukcji_UwagiTw ? l.OfferTitle : null,
                    PW1 = r == ERozpoznawanieTowarow.TytulAukcji_PwTw ? l.OfferTitle : null
                };
                // In barcode mode the signature is also stored as a barcode, so the next lookup by
                // barcode finds this product.
                if (r == ERozpoznawanieTowarow.Sygnatura_KodKreskowyTw)
                    towar.BarCodes.Add(l.Signature);
                idTw = sgt.Towary.Dodaj(towar);
                Log("Dodano do Subiekta towar " + towar.Reference + " " + towar.Name, ERodzajInfo.Dodanie);
            }
            sgt.Zamowienia.DodajPozycje(idTw, pozycja);
        }

        /// <summary>
        /// Forma płatności powiązana z metodą dostawy, a bez powiązania ta, którą wskazuje RodzajPlatnosci.
        /// </summary>
        private string FormaPlatnosci(Order o)
        {
            // The match is an exact, case-sensitive comparison with the delivery method; a null
            // list or no match falls through to the fixed forms.
            PowiazanieMsSGT powiazanie = PowiazaniaPlatnosciIDostaw.ListaPowiazan?.FirstOrDefault(p => p.DeliveryType == o.Delivery?.Method);
            // The name comes from Subiekt's current forms by id; if that form is gone, the name
            // saved with the link is used. Otherwise the enum position picks the name, e.g.
            // Przelew (1) gives "Przelew".
            if (powiazanie != null)
                return sgt.FormyPlatnosci().FirstOrDefault(f => f.ID > 0 && f.ID == powiazanie.TerminIdSGT)?.Nazwa ?? powiazanie.TerminNazwaSGT;
            // Stałe formy z SGTHelperCore.FormyPlatnosci, w kolejności EMSA_RodzajPlatnosci.
            return new[] { "Gotówka", "Przelew", "Kredyt kupiecki" }[(int)UstawieniaMS.RodzajPlatnosci];
        }

        private void Postep(int idx, int suma, string opis = null)
        {
            // Integer division truncates: 1 of 3 gives 33. A zero total reports 0 instead of
            // dividing by zero.
            worker?.ReportProgress(suma > 0 ? idx * 100 / suma : 0, opis);
        }

        private void Log(string tresc, ERodzajInfo rodzaj)
        {
            // -1 cannot be a real percentage here, so it marks the report as a log entry.
            worker?.ReportProgress(-1, new WiadomoscLoga(tresc, rodzaj));
        }
    }
}
