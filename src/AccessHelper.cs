/*
 * Reports whether the signed-in cashier holds the refund or the refund-by-receipt access by
 * looking it up in the shared SharedObjects.CashierAccesses set, so each answer follows whatever
 * was last added to or removed from that set.
 */
using Dallerel.Enums.Authorization;
using Dallerel.Singleton;

namespace Dallerel.Helper.Authorization
{
    /// <summary>Whether the signed-in cashier holds an access.</summary>
    public static class AccessHelper
    {
        public static bool CheckAccessForRefundByReceipt()
        {
            return SharedObjects.CashierAccesses.Contains(AccessType.RefundByReceipt);
        }

        public static bool CheckAccessForRefund()
        {
            return SharedObjects.CashierAccesses.Contains(AccessType.Refund);
        }
    }
}
