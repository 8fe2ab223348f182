/*
 * Holds a payment's amount, schema GUID string and integer ID.
 */
namespace Dallerel.Helper.MicrosoftHelper
{
    public class PaymentData
    {
        public decimal Amount { get; set; }
        public string SchemaGuid { get; set; }
        public int ID { get; set; }
    }
}
