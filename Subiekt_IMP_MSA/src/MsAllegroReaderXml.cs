/*
 * Maps an MS Allegro orders XML export onto plain classes with XmlSerializer; Czytnik.Wczytaj
 * opens the file and returns the list of Order under the root. Most values are kept as the file's
 * text, and dates and amounts are parsed only on demand by OrderDateValue and AmountValue, which
 * return null instead of throwing. Quantity and Required are parsed by the serializer itself, so a
 * malformed value there makes the whole file fail.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace MsAllegroReaderXml
{
    /// <summary>
    /// Czyta plik XML z eksportem zamówień MS Allegro (korzeń &lt;orders&gt;, w nim elementy &lt;order&gt;).
    /// </summary>
    public static class Czytnik
    {
        /// <summary>
        /// Errors opening the file, such as a missing path, are not caught and pass through
        /// unchanged. Only deserialization errors are rewritten into a message naming the file.
        /// </summary>
        public static List<Order> Wczytaj(string sciezka)
        {
            try
            {
                using (FileStream plik = File.OpenRead(sciezka))
                    return ((Orders)new XmlSerializer(typeof(Orders)).Deserialize(plik)).Lista;
            }
            catch (InvalidOperationException e)
            {
                // XmlSerializer zgłasza ten wyjątek dla każdego pliku o innej budowie; przyczyna jest w InnerException.
                throw new Exception("Plik \"" + Path.GetFileName(sciezka) + "\" nie jest eksportem zamówień z MS Allegro: " + (e.InnerException ?? e).Message);
            }
        }
    }

    [XmlRoot("orders")]
    public class Orders
    {
        /// <summary>
        /// The order elements sit directly under the root with no wrapper; a root with no orders
        /// yields an empty list.
        /// </summary>
        [XmlElement("order")] public List<Order> Lista { get; set; } = new List<Order>();
    }

    public class Order
    {
        [XmlElement("id")] public string Id { get; set; }
        [XmlElement("orderDate")] public string OrderDate { get; set; }
        [XmlElement("buyer")] public Buyer Buyer { get; set; }
        [XmlElement("payment")] public Payment Payment { get; set; }
        [XmlElement("delivery")] public Delivery Delivery { get; set; }
        [XmlElement("invoice")] public Invoice Invoice { get; set; }
        /// <summary>
        /// Initialised so that an order without lineItems keeps an empty list, which ImportZamowien
        /// iterates without a null check.
        /// </summary>
        [XmlArray("lineItems"), XmlArrayItem("lineItem")] public List<LineItem> LineItems { get; set; } = new List<LineItem>();
        [XmlElement("summary")] public Summary Summary { get; set; }
        [XmlElement("messageToSeller")] public string MessageToSeller { get; set; }

        /// <summary>
        /// Data zamówienia; null, gdy jej brak lub nie da się jej odczytać.
        /// </summary>
        public DateTime? OrderDateValue()
        {
            DateTime data;
            // Parsing uses the invariant culture, so it does not depend on the machine's regional
            // settings; null, empty or unrecognised text gives null.
            return DateTime.TryParse(OrderDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out data) ? data : (DateTime?)null;
        }
    }

    public class Address
    {
        [XmlElement("street")] public string Street { get; set; }
        [XmlElement("postCode")] public string PostCode { get; set; }
        [XmlElement("city")] public string City { get; set; }
        [XmlElement("countryCode")] public string CountryCode { get; set; }
    }

    public class Buyer
    {
        [XmlElement("login")] public string Login { get; set; }
        [XmlElement("email")] public string Email { get; set; }
        [XmlElement("firstName")] public string FirstName { get; set; }
        [XmlElement("lastName")] public string LastName { get; set; }
        [XmlElement("companyName")] public string CompanyName { get; set; }
        [XmlElement("phoneNumber")] public string PhoneNumber { get; set; }
        [XmlElement("address")] public Address Address { get; set; }
    }

    /// <summary>
    /// Adds the recipient's own name, company and phone, because the delivery recipient can differ
    /// from the buyer.
    /// </summary>
    public class DeliveryAddress : Address
    {
        [XmlElement("firstName")] public string FirstName { get; set; }
        [XmlElement("lastName")] public string LastName { get; set; }
        [XmlElement("companyName")] public string CompanyName { get; set; }
        [XmlElement("phoneNumber")] public string PhoneNumber { get; set; }
    }

    public class Delivery
    {
        [XmlElement("method")] public string Method { get; set; }
        [XmlElement("cost")] public Amount Cost { get; set; }
        [XmlElement("address")] public DeliveryAddress Address { get; set; }
    }

    public class Invoice
    {
        /// <summary>
        /// The serializer accepts only XML boolean text here, such as true, false, 1 or 0.
        /// </summary>
        [XmlElement("required")] public bool Required { get; set; }
        [XmlElement("companyName")] public string CompanyName { get; set; }
        [XmlElement("taxId")] public string TaxId { get; set; }
        [XmlElement("address")] public Address Address { get; set; }
    }

    public class Payment
    {
        [XmlElement("type")] public string Type { get; set; }
    }

    public class LineItem
    {
        [XmlElement("offerId")] public string OfferId { get; set; }
        [XmlElement("offerTitle")] public string OfferTitle { get; set; }
        [XmlElement("signature")] public string Signature { get; set; }
        [XmlElement("quantity")] public decimal Quantity { get; set; }
        [XmlElement("price")] public Amount Price { get; set; }
    }

    public class Summary
    {
        [XmlElement("totalToPay")] public Amount TotalToPay { get; set; }
    }

    /// <summary>
    /// Kwota zapisana w pliku jako tekst, z walutą.
    /// </summary>
    public class Amount
    {
        /// <summary>
        /// Kept as text because the file may use a comma as the decimal mark; AmountValue does the
        /// parsing.
        /// </summary>
        [XmlElement("amount")] public string Value { get; set; }
        [XmlElement("currency")] public string Currency { get; set; }

        /// <summary>
        /// Kwota jako liczba (kropka lub przecinek dziesiętny); null, gdy jej brak lub nie jest liczbą.
        /// </summary>
        public decimal? AmountValue()
        {
            decimal kwota;
            // Commas become dots before parsing, so "12,50" gives 12.50, but "1.234,50" becomes
            // "1.234.50" and gives null. A null Value also gives null.
            return decimal.TryParse(Value?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out kwota) ? kwota : (decimal?)null;
        }
    }
}
