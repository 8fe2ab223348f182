/*
 * Carries only the amount of a customer account payment.
 */
namespace Dallerel.Models.Dto.Sale.CustomerAccountPayment
{
    public class CustomerAccountPaymentDto
    {
        public decimal Amount { get; set; }
    }
}
