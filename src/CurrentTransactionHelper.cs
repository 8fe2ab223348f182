/*
 * Assigns a customer by ID to the POS's current transaction, and does nothing when that
 * transaction is not a sale.
 */
using Microsoft.Rms.AddInViews.Business;
using Dallerel.Singleton;
using Microsoft.Rms.Sdk.Business;

namespace Dallerel.Helper.MicrosoftHelper
{
    public class CurrentTransactionHelper
    {
        public static void SetCustomerByCustomerID(int customerId)
        {
            var tr = SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction as ISales;
            tr?.SetCustomerByCustomerID(customerId);

        }
    }
}
