/*
 * The payout that ShowCashPayOutPane sends: amount, recipient text with ledger ids, comment.
 */
namespace Dallerel.Models.Dto.Sale.DropPayout
{
    public class DropPayoutDto
    {
        public decimal Amount { get; set; }
        public string Recipient { get; set; }
        public string Comment { get; set; }
    }
}
