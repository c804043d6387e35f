/*
 * Collects distinct unit names from a product list, copies dimensions and weight from a catalogue
 * item onto a linker product, and rebuilds a product's image list without duplicates. It also
 * reads stock for one warehouse or sums it over several, optionally minus reservations, and looks
 * up an item id by symbol. Long loops report progress through OnPostepPracZOpisem. Stock methods
 * turn warehouse symbols into ids via SGTHelper.Magazyny() and wrap any failure in a new exception
 * whose message includes the item name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using InsERT;
using System.Data;
using System.Windows.Forms;
using LinkerObjects;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        /// <summary>
        /// Keeps unit names in first-seen order and skips blank or whitespace-only ones. Duplicates
        /// are found by exact, case-sensitive comparison, so "szt", "kg", "szt" yields ["szt",
        /// "kg"]. Progress is reported once per product, with the product count as the total.
        /// </summary>
        public List<string> PobierzWszystkieNazwyJM(List<LinkerProduct> towaryERP)
        {
            List<string> wynik = new List<string>();
            for (int i = 0; i < towaryERP.Count; i++)
            {
                var jm = towaryERP[i].ProductData.Unity;
                if (!string.IsNullOrWhiteSpace(jm) && !wynik.Any(x => x == jm))
                {
                    wynik.Add(jm);
                }
                OnPostepPracZOpisem(i + 1, towaryERP.Count, "Pobieranie jednostek miar", 0, 0);
            }
            return wynik;
        }



        /// <summary>
        /// Copies only source values that are not DBNull, so a DBNull field leaves the matching
        /// linkTw property as it was. Dimensions are multiplied by 100 and mass is copied
        /// unchanged, so a height of 1.5 becomes 150.
        /// </summary>
        private void PobierzWymiary(LinkerProductBase linkTw, Towar tw)
        {
            if (!DBNull.Value.Equals(tw.Wysokosc))
            {
                linkTw.Height = tw.Wysokosc * 100;
            }
            if (!DBNull.Value.Equals(tw.Szerokosc))
            {
                linkTw.Width = tw.Szerokosc * 100;
            }
            if (!DBNull.Value.Equals(tw.Glebokosc))
            {
                linkTw.Depth = tw.Glebokosc * 100;
            }
            if (!DBNull.Value.Equals(tw.Masa))
            {
                linkTw.Weight = tw.Masa;
            }
        }

        /// <summary>
        /// Replaces ProductData.Images with a new list that starts with the first image, making it
        /// the default. Each product image and then each combination image is appended only if no
        /// byte-equal image (LinkFunctions.UnsafeCompare) is already in the list. Product images A,
        /// B, A with a combination image B, C give A, B, C. With no images and no combinations,
        /// Images becomes an empty list.
        /// </summary>
        private void UporzadkujZdjecia(LinkerProduct preModel)
        {
            if (preModel != null)
            {
                List<byte[]> listaZdjec = new List<byte[]>();
                if (preModel.ProductData.DefaultImage != null)
                {
                    // DefaultImage goes to index 0, so it stays the default ahead of the other images.
                    preModel.ProductData.Images.Insert(0, preModel.ProductData.DefaultImage);
                }
                if (preModel.ProductData.Images.Count > 0 || preModel.Combinations.Count > 0)
                {
                    // First() would throw on an empty list, so the seed is taken only when images
                    // exist; in the loop below, index 0 then matches itself and is not added
                    // twice.
                    if (preModel.ProductData.Images.Count > 0)
                    {
                        //domyślnym zdjęciem zostanie to na indeksie 0
                        listaZdjec.Add(preModel.ProductData.Images.First());
                    }
                    //dla każdego zdjęcia
                    for (int i = 0; i < preModel.ProductData.Images.Count; i++)
                    {
                        OnPostepPracZOpisem(i + 1, preModel.ProductData.Images.Count, "Analiza zdjęć", 0, 0);
                        bool jestJuzTeZdjecie = false;
                        foreach (byte[] img in listaZdjec)
                        {
                            if (LinkFunctions.UnsafeCompare(img, preModel.ProductData.Images[i]))
                            {
                                jestJuzTeZdjecie = true;
                                break;
                            }
                        }
                        if (!jestJuzTeZdjecie)
                        {
                            listaZdjec.Add(preModel.ProductData.Images[i]);
                        }
                    }
                    //jak jest jakaś kombinacja to wrzuać jej zdjęcia do tych zdjęć produktu
                    for (int i = 0; i < preModel.Combinations.Count; i++)
                    {//dla każdej kombinacji dodaj jej zdjęcia
                        // The combination's default image is appended to its own Images list,
                        // which changes that combination's data, and is then deduplicated like its
                        // other images.
                        if (preModel.Combinations[i].ProductData.DefaultImage != null)
                        {
                            preModel.Combinations[i].ProductData.Images.Add(preModel.Combinations[i].ProductData.DefaultImage);
                        }
                        for (int j = 0; j < preModel.Combinations[i].ProductData.Images.Count; j++)
                        {
                            OnPostepPracZOpisem(j + 1, preModel.Combinations[i].ProductData.Images.Count, "Analiza zdjęć", 0, 0);
                            bool jestJuzTeZdjecie = false;
                            foreach (byte[] img2 in listaZdjec)
                            {
                                if (LinkFunctions.UnsafeCompare(img2, preModel.Combinations[i].ProductData.Images[j]))
                                {
                                    jestJuzTeZdjecie = true;
                                    break;
                                }
                            }
                            if (!jestJuzTeZdjecie)
                            {
                                listaZdjec.Add(preModel.Combinations[i].ProductData.Images[j]);
                            }
                        }
                    }
                }
                // The product's list is replaced even when the new list is empty.
                preModel.ProductData.Images = listaZdjec;
            }
        }

        /// <summary>
        /// Zwraca sumę wszystkich stanów na określonych magazynach
        /// </summary>
        /// <param name="idTw">Id sprawdzanego towaru</param>
        /// <param name="symboleMagazynu">Symbole magazynów</param>
        /// <param name="nazwa">Nazwa towaru - przekazywana tylko do obsługi błędów</param>
        /// <returns></returns>
        public decimal PobierzStanSumaryczny(int idTw, List<string> symboleMagazynu, out string nazwa)
        {
            // The placeholder gives the error message a name if the failure happens before
            // PobierzNazwe returns.
            nazwa = "---";
            try
            {
                // Symbols are matched exactly and case-sensitively, unlike the single-warehouse
                // overload, which compares them lowercased. Unknown symbols add nothing, and an
                // empty list gives 0.
                List<int> magIds = SGTHelper.Magazyny().Where(m => symboleMagazynu.Contains(m.Symbol)).Select(m => m.Id).ToList();
                nazwa = PobierzNazwe(idTw, true);
                decimal wynik = 0;
                for (int i = 0; i < magIds.Count; i++)
                {
                    var x = PobierzStan(idTw, magIds[i]);
                    // Reservations are subtracted and floored at 0 per warehouse before summing.
                    // Stock 5 with 8 reserved counts as 0 rather than -3, so it never lowers
                    // another warehouse's stock.
                    if (SGTHelper.Ustawienia.Stany_UwzgledniajRezerwacje)
                    {
                        var re = PobierzIloscRezerwacji(idTw, magIds[i]);
                        x = x - re >= 0 ? x - re : 0;
                    }
                    wynik += x;
                }
                return wynik;
            }
            catch (Exception ex)
            {
                // Any failure, including in the name or warehouse lookup, is rethrown as a plain
                // Exception that carries only the inner message.
                throw new Exception("Błąd podczas pobierania stanu towaru" + nazwa + " z Subiekta: " + ex.Message);
            }
        }

        /// <summary>
        /// Zwraca stan na określonym magazynie
        /// </summary>
        /// <param name="idTw">Id sprawdzanego towaru</param>
        /// <param name="symbolMagazynu">Symbol magazynu</param>
        /// <param name="nazwa">Nazwa towaru - przekazywana tylko do obsługi błędów</param>
        /// <returns></returns>
        public decimal PobierzStan(int idTw, string symbolMagazynu, out string nazwa)
        {
            nazwa = "---";
            try
            {
                // The first warehouse whose lowercased symbol equals the lowercased argument is
                // used.
                int magId = SGTHelper.Magazyny().Where(m => m.Symbol.ToLower() == symbolMagazynu.ToLower()).FirstOrDefault().Id;
                nazwa = PobierzNazwe(idTw, true);
                decimal wynik = PobierzStan(idTw, magId);
                if (SGTHelper.Ustawienia.Stany_UwzgledniajRezerwacje)
                {
                    var re = PobierzIloscRezerwacji(idTw, magId);
                    // Stock 10 with 4 reserved returns 6; stock 3 with 4 reserved returns 0.
                    return wynik - re >= 0 ? wynik - re : 0;
                }
                return wynik;

            }
            catch (Exception ex)
            {
                throw new Exception("Błąd podczas pobierania z Subiekta stanu towaru" + nazwa + " i magazynu " + symbolMagazynu + ": " + ex.Message);
            }
        }


        /// <summary>
        /// Sprawdza czy produkt istnieje w bazie na podstawie symbolu
        /// </summary>
        /// <param name="orderProduct"></param>
        /// <returns>Identyfikator produktu lub -1 jeśli produkt nie istnieje</returns>
        public int CzyIstnieje(LinkerProductOnOrder orderProduct)
        {
            // Stays -1 when no item has the given symbol.
            int wynik = -1;
            Towar tw = null;
            string query = orderProduct.Reference;

            // The order's Reference is treated as the item symbol, and the item is loaded only
            // after its existence is confirmed.
            if (TwManager.IstniejeWg(query, TowarParamWyszukEnum.gtaTowarWgSymbolu))
            {
                tw = TwManager.WczytajTowarWg(query, TowarParamWyszukEnum.gtaTowarWgSymbolu);
                wynik = tw.Identyfikator;
                // The loaded item is closed right after its id is read, so only the id leaves the
                // method.
                tw.Zamknij();
                tw = null;
            }
            
            return wynik;
        }
    }
}
