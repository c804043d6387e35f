/*
 * Plain data holders for an order taken from a shop. LinkerOrder carries the header: shop and ERP
 * identifiers and numbers, date, currency, payment, carrier and its net and gross costs, and the
 * kind of sales document requested. It also holds a LinkerCustomer and a delivery LinkerAddress,
 * while LinkerOrderRow pairs a LinkerProductOnOrder with a quantity and four unit prices. The
 * classes hold no logic beyond defaults: customer and address strings start as empty strings, the
 * customer's main address starts as a fresh LinkerAddress, and every other reference stays null
 * until set.
 */
using System;
using System.Collections.Generic;

namespace LinkerObjects
{
    /// <summary>
    /// Rodzaj dokumentu sprzedaży, o który prosi kupujący
    /// </summary>
    public enum EDocTypes
    {
        Paragon,
        Faktura
    }

    /// <summary>
    /// Zamówienie ze sklepu
    /// </summary>
    public class LinkerOrder
    {
        public int ShopID { get; set; }
        public string ShopOrderNumber { get; set; }
        public int ErpID { get; set; }
        public string ErpOrderNumber { get; set; }
        public DateTime Date { get; set; }
        public string Currency { get; set; }
        public string Note { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// Defaults to Paragon, the enum's zero value, when nothing assigns it.
        /// </summary>
        public EDocTypes SellDocType { get; set; }
        public string Carrier { get; set; }
        /// <summary>
        /// Net and gross carrier costs are stored separately; nothing in this class derives one
        /// from the other.
        /// </summary>
        public decimal CarrierCostsNetto { get; set; }
        public decimal CarrierCostsBrutto { get; set; }
        public LinkerCustomer Customer { get; set; }
        public LinkerAddress DeliveryAddress { get; set; }

        /// <summary>
        /// Leaves ShopID and ErpID at 0 and every reference property null; callers fill the rest
        /// through the setters.
        /// </summary>
        public LinkerOrder()
        {
        }

        /// <summary>
        /// Sets only the two identifiers; Customer, DeliveryAddress and all strings still start
        /// null.
        /// </summary>
        public LinkerOrder(int shopId, int erpId)
        {
            ShopID = shopId;
            ErpID = erpId;
        }
    }

    /// <summary>
    /// Pozycja zamówienia ze sklepu
    /// </summary>
    public class LinkerOrderRow
    {
        public LinkerProductOnOrder Product { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// The four unit prices are independent values; nothing here derives gross from net or the
        /// discounted price from the undiscounted one.
        /// </summary>
        public decimal UnitPriceNetto_NoDiscount { get; set; }
        public decimal UnitPriceNetto_WithDiscount { get; set; }
        public decimal UnitPriceBrutto_NoDiscount { get; set; }
        public decimal UnitPriceBrutto_WithDiscount { get; set; }
    }

    /// <summary>
    /// Klient sklepu; adres główny istnieje zawsze, adres dostawy dopiero po AddAddressDelivery
    /// </summary>
    public class LinkerCustomer
    {
        public int ShopID { get; set; }
        public string ShopRef { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string Email { get; set; } = "";
        public string VatID { get; set; } = "";
        /// <summary>
        /// Each customer gets its own LinkerAddress instance, so the main address is not null
        /// unless a caller assigns null.
        /// </summary>
        public LinkerAddress Address { get; set; } = new LinkerAddress();
        public LinkerAddress AddressDelivery { get; private set; }

        public void AddAddressDelivery(LinkerAddress adres)
        {
            // Stores the reference as given, so a later call replaces the earlier address, null
            // clears it, and later changes to the passed object show through.
            AddressDelivery = adres;
        }
    }

    /// <summary>
    /// Adres klienta lub dostawy
    /// </summary>
    public class LinkerAddress
    {
        /// <summary>
        /// Every field starts as an empty string rather than null, unless a caller assigns null.
        /// </summary>
        public string Name { get; set; } = "";
        public string Name1Line { get; set; } = "";
        public string Name2Line { get; set; } = "";
        public string StreetName { get; set; } = "";
        public string StreetNumber { get; set; } = "";
        public string LocalNumber { get; set; } = "";
        public string PostCode { get; set; } = "";
        public string City { get; set; } = "";
        public string Country { get; set; } = "";
        public string Phone { get; set; } = "";
        public string PhoneMobile { get; set; } = "";
        public string VAT_ID { get; set; } = "";
    }
}
