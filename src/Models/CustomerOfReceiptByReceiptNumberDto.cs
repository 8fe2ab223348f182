/*
 * Carries the customer id that belongs to a receipt.
 */
namespace Dallerel.Models.Dto.Sale.Transaction
{
    public class CustomerOfReceiptByReceiptNumberDto
    {
        public int CustomerId { get; set; }
    }
}
