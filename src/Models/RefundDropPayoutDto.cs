/*
 * Identifies a drop payout to refund by its receipt number together with its register, batch and
 * store numbers.
 */
namespace Dallerel.Models.Dto.Sale.DropPayout
{
    public class RefundDropPayoutDto
    {
        public int RegisterId { get; set; }
        public int BatchNumber { get; set; }
        public string ReceiptNumber { get; set; }
        public int StoreNumber { get; set; }
    }
}
