/*
 * Holds one row of values: the document number, error text and status are set directly, while the
 * other properties are computed from Order on every read.
 */
using MsAllegroReaderXml;
using System;

namespace Subiekt_IMP_MSA
{
    public class DgvRow
    {
        public string NrDokSGT { get; set; }
        public string BladTresc { get; set; }
        public Order Order { get; set; }
        public string IdTransakcji => Order?.Id == null ? "brak danych" : Order.Id;
        public string Login => Order?.Buyer?.Login == null ? "brak danych" : Order?.Buyer?.Login;

        public DateTime? Data => Order?.OrderDateValue();

        /// <summary>
        /// A null Order, Summary, TotalToPay or amount gives 0 rather than throwing.
        /// </summary>
        public decimal Total => Order?.Summary?.TotalToPay?.AmountValue() == null ? 0.0m : (decimal)Order.Summary.TotalToPay.AmountValue();
        public string  Status { get; set; } = "Wczytano";
    }
}
