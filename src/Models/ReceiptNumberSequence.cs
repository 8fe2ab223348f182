/*
 * Numbers the receipt types from 1 upward in declaration order, so Sales is 1, Return 3 and XRead
 * 21; inserting or reordering members shifts every later value.
 */
namespace Dallerel.Enums.Receipt
{
    /// <summary>The receipt type, held in characters 8 and 9 of a receipt number.</summary>
    public enum ReceiptNumberSequence
    {
        /// <summary>
        /// Starting at 1 leaves 0 without a member.
        /// </summary>
        Sales = 1,
        GiveService,
        Return,
        TransferFrom,
        TransferTo,
        SubmitCash,
        GiveBackCash,
        PickupAsset,
        DropAsset,
        DropPayout,
        VoidDropPayout,
        DailyReport,
        SalesRepReport,
        NavigationPane,
        BeginningDrop,
        EndDropFinalize,
        CouponChargePay,
        PageReceipt,
        ExtraMallFee,
        ZRead,
        XRead
    }
}
