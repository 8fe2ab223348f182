/*
 * Holds only the shipping charge amount of a sale.
 */
namespace Dallerel.Models.Dto.Sale.Shipping
{
    public class ShippingDto
    {
        public decimal Charge { get; set; }
    }
}
