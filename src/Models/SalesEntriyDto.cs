/*
 * A POS sales line as plain fields; Quantity is double, like the lines' own quantity, while Price
 * is decimal.
 */
namespace Dallerel.Models.Dto.Microsoft.Transaction
{
    public class SalesEntriyDto
    {
        public string LookupCode { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public string Comment { get; set; }
    }
}
