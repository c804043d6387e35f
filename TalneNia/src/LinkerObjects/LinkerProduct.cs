/*
 * Describes products as the shop side sees them. LinkerProductBase holds one product's data:
 * identity, texts, prices, dimensions, eight PW text fields, barcodes, images and two feature
 * lists. LinkerProduct wraps such a base with its combinations and their ERP ids, and each
 * LinkerProductCombination ties a variant's data to the ERP id of its base product. ProductFeature
 * gives its two subclasses value equality on feature and value text, LinkFunctions compares image
 * byte arrays by content, and LinkerProductOnOrder and LinkerWarehouse are small holders for order
 * lines and warehouses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LinkerObjects
{
    /// <summary>
    /// Rodzaj towaru po stronie sklepu (z pola Rodzaj kartoteki towaru)
    /// </summary>
    public enum ProductType
    {
        Simple,
        Variant,
        Set,
        SetVariant
    }

    /// <summary>
    /// Dane towaru po stronie sklepu. Listy startują puste, nie null.
    /// </summary>
    public class LinkerProductBase
    {
        public int ErpID { get; set; }
        /// <summary>
        /// Defaults to Simple, the enum's zero value, when nothing assigns it.
        /// </summary>
        public ProductType Type { get; set; }
        public bool Active { get; set; } = true;
        public DateTime ErpDateEdited { get; set; }

        public string Reference { get; set; }
        public string Name { get; set; }
        public string DescriptionShort { get; set; }
        public string DescriptionHTML { get; set; }
        public string Notes { get; set; }
        public string ShopWWW { get; set; }
        public string Unity { get; set; }
        public string SupplierName { get; set; }
        public string SupplierReference { get; set; }
        public string ManufacturerName { get; set; }
        public string ManufacturerReference { get; set; }

        /// <summary>
        /// Nullable, so an unknown tax rate or price stays distinct from a zero one.
        /// </summary>
        public decimal? TaxRate { get; set; }
        public decimal? PriceBuy { get; set; }
        public decimal? PriceSell { get; set; }
        public decimal? PriceSell2 { get; set; }
        public decimal? PriceSell3 { get; set; }

        /// <summary>
        /// Not nullable: an unset dimension or weight reads as 0.
        /// </summary>
        public decimal Height { get; set; }
        public decimal Width { get; set; }
        public decimal Depth { get; set; }
        public decimal Weight { get; set; }

        public string PW1 { get; set; }
        public string PW2 { get; set; }
        public string PW3 { get; set; }
        public string PW4 { get; set; }
        public string PW5 { get; set; }
        public string PW6 { get; set; }
        public string PW7 { get; set; }
        public string PW8 { get; set; }

        public List<string> BarCodes { get; set; } = new List<string>();
        /// <summary>
        /// Unlike the lists, this starts null when no default image is given.
        /// </summary>
        public byte[] DefaultImage { get; set; }
        public List<byte[]> Images { get; set; } = new List<byte[]>();
        public List<ProductFeatureForOrder> FeaturesForOrder { get; set; } = new List<ProductFeatureForOrder>();
        public List<ProductFeatureForDescription> FeaturesForDescription { get; set; } = new List<ProductFeatureForDescription>();
    }

    /// <summary>
    /// Towar sklepu: dane podstawowe i (dla modelu) jego kombinacje
    /// </summary>
    public class LinkerProduct
    {
        public LinkerProductBase ProductData { get; set; }
        /// <summary>
        /// Both lists are getter-only, so they can be filled but not replaced; nothing here keeps
        /// Combinations and ErpIdsOfCombinations in step.
        /// </summary>
        public List<LinkerProductCombination> Combinations { get; } = new List<LinkerProductCombination>();
        public List<int> ErpIdsOfCombinations { get; } = new List<int>();

        /// <summary>
        /// Leaves ProductData null until a caller sets it.
        /// </summary>
        public LinkerProduct()
        {
        }

        public LinkerProduct(LinkerProductBase productData)
        {
            ProductData = productData;
        }
    }

    /// <summary>
    /// Wariant (kombinacja) modelu towaru
    /// </summary>
    public class LinkerProductCombination
    {
        /// <summary>
        /// Fixed at construction; ERP_BaseProductID stays 0 until assigned.
        /// </summary>
        public LinkerProductBase ProductData { get; }
        public int ERP_BaseProductID { get; set; }

        public LinkerProductCombination(LinkerProductBase productData)
        {
            ProductData = productData;
        }
    }

    /// <summary>
    /// Towar tak, jak występuje na pozycji zamówienia
    /// </summary>
    public class LinkerProductOnOrder
    {
        public string Reference { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Names and values sit in two separate lists; nothing in this class makes them the same
        /// length.
        /// </summary>
        public List<string> AttributeNames { get; set; } = new List<string>();
        public List<string> AttributeValues { get; set; } = new List<string>();
    }

    /// <summary>
    /// Para cecha - wartość; dwie pary są równe, gdy mają tę samą cechę i wartość (Union usuwa powtórzenia)
    /// </summary>
    public abstract class ProductFeature
    {
        public string Feature { get; }
        public string Value { get; }
        public int FeatureId { get; }
        public int ValueId { get; }

        protected ProductFeature(string feature, string value, int featureId, int valueId)
        {
            Feature = feature;
            Value = value;
            FeatureId = featureId;
            ValueId = valueId;
        }

        /// <summary>
        /// The runtime types must match, so a ForOrder pair never equals a ForDescription pair with
        /// the same texts. FeatureId and ValueId are ignored: ForOrder("Kolor","Czerwony",1,5)
        /// equals ForOrder("Kolor","Czerwony",2,9). Two null Features also compare equal.
        /// </summary>
        public override bool Equals(object obj) => obj is ProductFeature f && f.GetType() == GetType() && f.Feature == Feature && f.Value == Value;
        /// <summary>
        /// Built only from the two texts Equals compares, so equal pairs always hash alike. Null
        /// counts as "", and since XOR is symmetric, ("A","B") and ("B","A") share a hash while
        /// still comparing unequal.
        /// </summary>
        public override int GetHashCode() => (Feature ?? "").GetHashCode() ^ (Value ?? "").GetHashCode();
    }

    /// <summary>
    /// Adds nothing but a distinct runtime type, which Equals uses to keep order features apart
    /// from description features.
    /// </summary>
    public class ProductFeatureForOrder : ProductFeature
    {
        public ProductFeatureForOrder(string feature, string value, int featureId, int valueId) : base(feature, value, featureId, valueId) { }
    }

    public class ProductFeatureForDescription : ProductFeature
    {
        public ProductFeatureForDescription(string feature, string value, int featureId, int valueId) : base(feature, value, featureId, valueId) { }
    }

    public static class LinkFunctions
    {
        /// <summary>
        /// Porównuje zawartość dwóch tablic bajtów (np. zdjęć)
        /// </summary>
        public static bool UnsafeCompare(byte[] a1, byte[] a2)
        {
            // The same array, or two nulls, counts as equal without looking at the bytes.
            if (a1 == a2) return true;
            // Exactly one null at this point, so the arrays differ.
            if (a1 == null || a2 == null) return false;
            // Compares length and every byte in order, so {1,2} and {1,2,0} differ.
            return a1.SequenceEqual(a2);
        }
    }

    /// <summary>
    /// Magazyn sklepu (symbol, nazwa, czy domyślny)
    /// </summary>
    public class LinkerWarehouse
    {
        public string Symbol { get; set; }
        public string Name { get; set; }
        public bool Default { get; set; }

        /// <summary>
        /// Stores the values as given; nothing here checks that only one warehouse is marked
        /// Default.
        /// </summary>
        public LinkerWarehouse(string symbol, string name, bool isDefault)
        {
            Symbol = symbol;
            Name = name;
            Default = isDefault;
        }
    }
}
