/*
 * Checks that Czytnik.Wczytaj turns the sample MS Allegro XML export into orders with ids, buyers,
 * totals, dates, invoice, delivery and line items. It also checks that files which are not such an
 * export fail with a plain Exception naming them as not an export.
 */
using System;
using System.IO;
using System.Linq;
using MsAllegroReaderXml;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The MS Allegro XML export read into orders: the sample export beside the README, and files that are not such an export.
    /// </summary>
    public class CzytnikTests
    {
        /// <summary>
        /// zamowienia_przyklad.xml at the repository root.
        /// </summary>
        internal static string Przyklad()
        {
            // Walks up from the test binary's folder through each parent, so the sample is found
            // wherever the build output sits; reaching the root without it throws
            // FileNotFoundException.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "zamowienia_przyklad.xml")))
                    return Path.Combine(dir.FullName, "zamowienia_przyklad.xml");
            throw new FileNotFoundException("zamowienia_przyklad.xml");
        }

        [Fact]
        public void Wczytuje_przykladowy_eksport()
        {
            var zam = Czytnik.Wczytaj(Przyklad());

            Assert.Equal(new[] { "7730010001", "7730010002", "7730010003", "7730010004" }, zam.Select(o => o.Id));
            Assert.Equal(new[] { "kubek_fan", "abc_handel", "hans_berlin", "ewa_z" }, zam.Select(o => o.Buyer.Login));
            Assert.Equal(new decimal?[] { 59.00m, 169.99m, 89.00m, 126.99m }, zam.Select(o => o.Summary.TotalToPay.AmountValue()));
            Assert.Equal(new DateTime(2026, 1, 13, 14, 40, 0), zam[1].OrderDateValue());
            Assert.True(zam[1].Invoice.Required);
            Assert.Equal("6760001234", zam[1].Invoice.TaxId);
            Assert.Equal("DE", zam[2].Delivery.Address.CountryCode);
            Assert.Equal(12.99m, zam[1].Delivery.Cost.AmountValue());

            var poz = zam[1].LineItems;
            Assert.Equal(new[] { "KOSZ-01", "KUBEK-01" }, poz.Select(p => p.Signature));
            Assert.Equal(3m, poz[0].Quantity);
            Assert.Equal(45.00m, poz[0].Price.AmountValue());
            Assert.Equal("Koszulka bawełniana M biała", poz[0].OfferTitle);

            // Amounts also parse with a decimal comma ("12,50" gives 12.5), an Amount with no
            // value gives null, and an unparsable order date gives null instead of throwing.
            Assert.Equal(12.5m, new Amount { Value = "12,50" }.AmountValue());
            Assert.Null(new Amount().AmountValue());
            Assert.Null(new Order { OrderDate = "wczoraj" }.OrderDateValue());
        }

        /// <summary>
        /// A wrong root element, non-XML text and a non-numeric quantity must all end in exactly
        /// type Exception with the same message, not an XML or format exception.
        /// </summary>
        [Theory]
        [InlineData("<zamowienia><order/></zamowienia>")]
        [InlineData("to nie jest XML")]
        [InlineData("<orders><order><lineItems><lineItem><quantity>dwa</quantity></lineItem></lineItems></order></orders>")]
        public void Odrzuca_plik_ktory_nie_jest_eksportem(string tresc)
        {
            string plik = Path.GetTempFileName();
            try
            {
                File.WriteAllText(plik, tresc);
                var e = Assert.Throws<Exception>(() => Czytnik.Wczytaj(plik));
                Assert.Contains("nie jest eksportem zamówień z MS Allegro", e.Message);
            }
            finally
            {
                // Runs even when an assertion fails, so no temp file is left behind.
                File.Delete(plik);
            }
        }
    }
}
