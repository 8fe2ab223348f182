namespace Dallerel.Enums.Authorization
{
    /// <summary>An access that a cashier can be granted.</summary>
    public enum AccessType
    {
        Refund,
        RefundByReceipt
    }
}
