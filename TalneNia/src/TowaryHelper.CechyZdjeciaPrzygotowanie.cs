/*
 * Turns InsERT product data into the shapes this program uses, and prepares data going back.
 * Feature texts are read by id and split at a configured separator into name/value pairs for
 * orders or descriptions. Product name, stock and reservation are read with one-row ADODB queries
 * on SubConn. Image syncing first sets the main photo, then adds only photos whose bytes are not
 * already on the product. A product record is truncated and cleaned before saving. Image and name
 * reads stop early or log through Worker when it is set, and do nothing extra when it is null.
 */
using ADODB;
using LinkerObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Builds order attributes by splitting each feature's text at Towary_SeparatorAtrybutow. A
        /// feature is skipped only when both the name part and the value part are empty strings.
        /// </summary>
        public List<ProductFeatureForOrder> PobierzAtrybutyTowaru(InsERT.Towar tw)
        {
            List<ProductFeatureForOrder> atrybuty = new List<ProductFeatureForOrder>();
            foreach (InsERT.TwCecha cecha in tw.Cechy)
            {
                string cechaText = PobierzCeche(cecha.Id);
                string nazwaCechy = Funkcje.PobierzNazwePrzedSeparatorem(cechaText, SGTHelper.Ustawienia.Towary_SeparatorAtrybutow);
                string wartoscCechy = Funkcje.PobierzNazwePoSeparatorze(cechaText, SGTHelper.Ustawienia.Towary_SeparatorAtrybutow);
                if (nazwaCechy != "" || wartoscCechy != "")
                {
                    atrybuty.Add(new ProductFeatureForOrder(nazwaCechy, wartoscCechy, 1, 1));
                }
            }
            return atrybuty;
        }

        /// <summary>
        /// Same as PobierzAtrybutyTowaru, but splits at Towary_SeparatorCech and returns
        /// description features, so the two separators can be set differently.
        /// </summary>
        public List<ProductFeatureForDescription> PobierzCechyTowaru(InsERT.Towar tw)
        {
            List<ProductFeatureForDescription> cechy = new List<ProductFeatureForDescription>();
            foreach (InsERT.TwCecha cecha in tw.Cechy)
            {
                string cechaText = PobierzCeche(cecha.Id);
                string nazwaCechy = Funkcje.PobierzNazwePrzedSeparatorem(cechaText, SGTHelper.Ustawienia.Towary_SeparatorCech);
                string wartoscCechy = Funkcje.PobierzNazwePoSeparatorze(cechaText, SGTHelper.Ustawienia.Towary_SeparatorCech);
                if (nazwaCechy != "" || wartoscCechy != "")
                {
                    cechy.Add(new ProductFeatureForDescription(nazwaCechy, wartoscCechy, 1, 1));
                }
            }
            return cechy;
        }

        /// <summary>
        /// Returns "---" when no product row matches or the query throws. In the error case the
        /// message is logged through Worker when it is present and is never rethrown.
        /// </summary>
        public string PobierzNazwe(int idTw, bool DodajSymbolWNawiasie = false)
        {
            string wynik = "---";
            try
            {
                ADODB.Recordset rstmp = new ADODB.Recordset();
                string zapytanieSQL = "SELECT tw_Symbol, tw_Nazwa FROM tw__Towar WHERE tw_Id = " + idTw.ToString();
                rstmp.CursorLocation = CursorLocationEnum.adUseClient;
                rstmp.Open(zapytanieSQL, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
                // The loop reads only the first row and then breaks, so it works like an if on a
                // non-empty recordset.
                while (rstmp.EOF == false)
                {
                    wynik = rstmp.Fields["tw_Nazwa"].Value.ToString();
                    if(DodajSymbolWNawiasie)
                        wynik += " (" + rstmp.Fields["tw_Symbol"].Value.ToString() + ")";
                    break;
                }
                rstmp.Close();
            }
            catch (Exception ex)
            {
                if (Worker != null) Worker.ReportProgress(-1, new WiadomoscLoga("Błąd podczas nazwy towaru o ID=" + idTw.ToString() + ": " + ex.Message, ERodzajInfo.Blad));
            }
            return wynik;
        }

        /// <summary>
        /// Returns 0 when the product has no stock row for that warehouse. Unlike PobierzNazwe
        /// there is no try/catch, so query or cast errors reach the caller.
        /// </summary>
        public decimal PobierzStan(int idTw, int idMag)
        {
            decimal stan = 0;
            ADODB.Recordset rstmp = new ADODB.Recordset();
            string zapytanieSQL = "SELECT st_Stan, st_StanRez FROM tw_Stan WHERE st_TowId=" + idTw.ToString() + " AND st_MagId=" + idMag.ToString();
            rstmp.CursorLocation = CursorLocationEnum.adUseClient;
            rstmp.Open(zapytanieSQL, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (rstmp.EOF == false)
            {
                // Only st_Stan is used here even though st_StanRez is also selected;
                // PobierzIloscRezerwacji reads the other column from the same query.
                stan = (decimal)rstmp.Fields["st_Stan"].Value;
                break;
            }
            rstmp.Close();
            return stan;
        }

        /// <summary>
        /// Mirrors PobierzStan with the same query but returns st_StanRez, and likewise returns 0
        /// when no row exists.
        /// </summary>
        public decimal PobierzIloscRezerwacji(int idTw, int idMag)
        {
            decimal wynik = 0;
            ADODB.Recordset rstmp = new ADODB.Recordset();
            string zapytanieSQL = "SELECT st_Stan, st_StanRez FROM tw_Stan WHERE st_TowId=" + idTw.ToString() + " AND st_MagId=" + idMag.ToString();
            rstmp.CursorLocation = CursorLocationEnum.adUseClient;
            rstmp.Open(zapytanieSQL, SubConn, CursorTypeEnum.adOpenForwardOnly, LockTypeEnum.adLockReadOnly, -1);
            while (rstmp.EOF == false)
            {
                wynik = (decimal)rstmp.Fields["st_StanRez"].Value;
                break;
            }
            rstmp.Close();
            return wynik;
        }


        /// <summary>
        /// The default image is handled before the image list, and its result decides whether the
        /// first list image may become the main photo.
        /// </summary>
        private void DodajZdjecia(InsERT.Towar tw, LinkerObjects.LinkerProductBase preTowar)
        {
            bool ustawionoNowyDefaultImage = false;
            TwZdjecia zdjeciaNowe = tw.Zdjecia;
            try
            {
                // Skipped when there is no default image or cancellation is already pending. The
                // photo limit is not checked here, so the default image can be added even when the
                // product is already at Towary_ZDJECIA_MAX.
                if (preTowar.DefaultImage != null && !(Worker != null && Worker.CancellationPending))
                {
                    InsERT.TwZdjecie zdj = PobierzZdjecie(tw, preTowar.DefaultImage);
                    // A photo with the same bytes is reused and marked main rather than added a
                    // second time.
                    if (zdj != null)
                    {
                        zdj.Glowne = true;
                    }
                    else
                    {
                        ((InsERT.TwZdjecie)zdjeciaNowe.Dodaj(preTowar.DefaultImage)).Glowne = true;
                    }
                    // Stays false if the default image step throws, which lets the first list
                    // image take the main flag.
                    ustawionoNowyDefaultImage = true;
                }
            }
            catch (Exception ex)
            {
                if (Worker != null) Worker.ReportProgress(-1, new WiadomoscLoga("Ostrzeżenie: Błąd podczas dodawania zdjęcia głównego towaru " + preTowar.Name + "(" + preTowar.Reference + ") w Subiekcie: " + ex.Message, ERodzajInfo.Ostrzezenie));
            }
            InsERT.TwZdjecie nowyZdj = null;
            // The limit is checked against the product's whole photo collection, existing photos
            // included. For example, with a maximum of 5 and 4 existing photos, at most one more
            // is added.
            for (int i = 0; i < preTowar.Images.Count; i++)
            {
                if (zdjeciaNowe.Liczba >= SGTHelper.Ustawienia.Towary_ZDJECIA_MAX) break;
                // A cancelled search reports no match, so no image is added after cancellation.
                if (Worker != null && Worker.CancellationPending) break;
                try
                {
                    if (CzyAsortymentMaTakieZdjecie(tw,preTowar.Images[i]) == false)
                    {
                        nowyZdj = zdjeciaNowe.Dodaj(preTowar.Images[i]);
                        // Only index 0 qualifies. If the first image is already on the product it
                        // is not added, and no other image becomes main in its place.
                        if (ustawionoNowyDefaultImage == false && i == 0)
                        {
                            nowyZdj.Glowne = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one image is logged as a warning and the loop continues with
                    // the next image.
                    if (Worker != null) Worker.ReportProgress(-1, new WiadomoscLoga("Ostrzeżenie: Nie udało sie dodać zdjęcia towaru " + preTowar.Name + "(" + preTowar.Reference + ") w Subiekcie: " + ex.Message, ERodzajInfo.Ostrzezenie));
                }
            }
        }

        /// <summary>
        /// Returns the first photo of the product whose bytes LinkFunctions.UnsafeCompare reports
        /// as equal, or null if none matches or cancellation stops the scan.
        /// </summary>
        private InsERT.TwZdjecie PobierzZdjecie(InsERT.Towar tw,byte[] zdjecie)
        {
            InsERT.TwZdjecia zdjecia = tw.Zdjecia;
            InsERT.TwZdjecie wynik = null;
            InsERT.TwZdjecie zdj;
            // The InsERT photo collection is indexed from 1 to Liczba inclusive.
            for (int i = 1; i <= zdjecia.Liczba; i++)
            {
                if (Worker != null && Worker.CancellationPending) break;

                zdj = zdjecia[i];
                if (LinkerObjects.LinkFunctions.UnsafeCompare(zdj.Zdjecie, zdjecie))
                {
                    wynik = zdj;
                    break;
                }
            }
            return wynik;
        }

        /// <summary>
        /// Same scan as PobierzZdjecie, but it only reports whether a match exists.
        /// </summary>
        private bool CzyAsortymentMaTakieZdjecie(InsERT.Towar tw, byte[] zdjecie)
        {
            bool wynik = false;
            InsERT.TwZdjecia zdjecia = tw.Zdjecia;
            InsERT.TwZdjecie zdj=null;
            for (int i = 1; i <= zdjecia.Liczba; i++)
            {
                // On cancellation this returns false even if a later photo matches; the caller
                // adds nothing once cancelled.
                if (Worker != null && Worker.CancellationPending) break;

                zdj = zdjecia[i];
                if (LinkerObjects.LinkFunctions.UnsafeCompare(zdj.Zdjecie, zdjecie))
                {
                    wynik = true;
                    break;
                }
            }

            return wynik;
        }

        /// <summary>
        /// Removes up to six spaces from each end, in steps of 3, 2 and 1. For example, 7 trailing
        /// spaces become 4, then 2, then 0, and one space is left. Other whitespace such as tabs is
        /// kept.
        /// </summary>
        private string FormatujNazweAsortymentu(string nazwa)
        {
            if (nazwa.EndsWith("   "))
            {
                nazwa = nazwa.Substring(0, nazwa.Length - 3);
            }
            if (nazwa.EndsWith("  "))
            {
                nazwa = nazwa.Substring(0, nazwa.Length - 2);
            }
            if (nazwa.EndsWith(" "))
            {
                nazwa = nazwa.Substring(0, nazwa.Length - 1);
            }
            if (nazwa.StartsWith("   "))
            {
                nazwa = nazwa.Substring(3, nazwa.Length - 3);
            }
            if (nazwa.StartsWith("  "))
            {
                nazwa = nazwa.Substring(2, nazwa.Length - 2);
            }
            if (nazwa.StartsWith(" "))
            {
                nazwa = nazwa.Substring(1, nazwa.Length - 1);
            }
            return nazwa;
        }

        /// <summary>
        /// Mutates preTowar in place. Defaults are applied first, then field lengths are limited,
        /// then characters are removed, so cleaning can leave a field shorter than its limit.
        /// </summary>
        private void PrzygotujDoZapisu(LinkerProductBase preTowar)
        {
            int domyslnaStawkaVAT = 23;
            // Runs before the Unity length check, so the default "szt." is also subject to the
            // 10-character limit.
            if (string.IsNullOrWhiteSpace(preTowar.Unity))
            {
                preTowar.Unity = "szt.";
            }

            // Only negative rates are replaced with 23; a zero rate is kept.
            if (preTowar.TaxRate < 0)
            {
                preTowar.TaxRate = domyslnaStawkaVAT;
            }

            // Null fields are left as they are, because the ?. comparison with null is false.
            if (preTowar.Reference?.Length > 20)
            {
                preTowar.Reference = preTowar.Reference.Substring(0, 20);
            }

            if (preTowar.SupplierReference?.Length > 20)
            {
                preTowar.SupplierReference = preTowar.SupplierReference.Substring(0, 20);
            }

            if (preTowar.Name?.Length > 50)
            {
                preTowar.Name = preTowar.Name.Substring(0, 50);
            }

            if (preTowar.Unity?.Length > 10)
            {
                preTowar.Unity = preTowar.Unity.Substring(0, 10);
            }

            // Only the first barcode is shortened; any further barcodes keep their length.
            if (preTowar.BarCodes?.Count > 0 && preTowar.BarCodes.First().Length > 20)
            {
                preTowar.BarCodes[0] = preTowar.BarCodes[0].Substring(0, 20);
            }

            if (preTowar.DescriptionShort?.Length > 255)
            {
                preTowar.DescriptionShort = preTowar.DescriptionShort.Substring(0, 255);
            }

            if (preTowar.Notes?.Length > 255)
            {
                preTowar.Notes = preTowar.Notes.Substring(0, 255);
            }

            if (preTowar.ShopWWW?.Length > 255)
            {
                preTowar.ShopWWW = preTowar.ShopWWW.Substring(0, 255);
            }

            if (preTowar.PW1?.Length > 50)
            {
                preTowar.PW1 = preTowar.PW1.Substring(0, 50);
            }
            if (preTowar.PW2?.Length > 50)
            {
                preTowar.PW2 = preTowar.PW2.Substring(0, 50);
            }
            if (preTowar.PW3?.Length > 50)
            {
                preTowar.PW3 = preTowar.PW3.Substring(0, 50);
            }
            if (preTowar.PW4?.Length > 50)
            {
                preTowar.PW4 = preTowar.PW4.Substring(0, 50);
            }
            if (preTowar.PW5?.Length > 50)
            {
                preTowar.PW5 = preTowar.PW5.Substring(0, 50);
            }
            if (preTowar.PW6?.Length > 50)
            {
                preTowar.PW6 = preTowar.PW6.Substring(0, 50);
            }
            if (preTowar.PW7?.Length > 50)
            {
                preTowar.PW7 = preTowar.PW7.Substring(0, 50);
            }
            if (preTowar.PW8?.Length > 50)
            {
                preTowar.PW8 = preTowar.PW8.Substring(0, 50);
            }

            // PW1 to PW8 and ShopWWW are only truncated and are not passed through the character
            // cleaning.
            preTowar.Unity = OczyscZeZnakowE21(preTowar.Unity);
            preTowar.Reference = OczyscZeZnakowE21(preTowar.Reference);
            preTowar.SupplierReference = OczyscZeZnakowE21(preTowar.SupplierReference);
            preTowar.Name = OczyscZeZnakowE21(preTowar.Name);
            preTowar.DescriptionShort = OczyscZeZnakowE21(preTowar.DescriptionShort);
            preTowar.Notes = OczyscZeZnakowE21(preTowar.Notes);
        }


        /// <summary>
        /// Removes every "≤" and "®" from the text and returns null unchanged.
        /// </summary>
        private string OczyscZeZnakowE21(string wartosc)
        {
            return wartosc?.Replace("≤", "")?.Replace("®", "");
        }

        /// <summary>
        /// Returns Towary_Przedrostek only when Towary_DodawajPrzedrostek is true, and an empty
        /// string otherwise.
        /// </summary>
        public string Przedrostek()
        {
            if (SGTHelper.Ustawienia.Towary_DodawajPrzedrostek == true)
            {
                return SGTHelper.Ustawienia.Towary_Przedrostek;
            }
            return "";
        }
    }
}
