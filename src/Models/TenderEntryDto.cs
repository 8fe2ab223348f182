/*
 * One tender of a receipt: payment code, description, amount, rounding error and an integer
 * detail-type code.
 */
namespace Dallerel.Models.Dto.Sale.Tender
{
    public class TenderEntryDto
    {
        public string TenderCode { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public decimal RoundingError { get; set; }
        public int AdditionalDetailType { get; set; }
    }
}
