/*
 * One line of a sold receipt; the item-by-item refund pane re-adds it and loads SalesRepID only
 * when it is above zero.
 */
namespace Dallerel.Models.Dto.Sale.Transaction
{
    public class TransactionEntryDto
    {
        public string ItemLookupCode { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public int? SalesRepID { get; set; }
        public string RowComment { get; set; }
    }
}
