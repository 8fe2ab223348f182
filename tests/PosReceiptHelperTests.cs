/*
 * Exercises PosReceiptHelper's refund and edit paths against receipts kept in the in-memory
 * service store. The POS's current transaction and shared objects are checked after each path.
 * Host.Answer closes every dialog the helper opens and returns their titles, so a test can tell an
 * info result from an error result. The refund paths are RefundRecNo, which loads a whole sales
 * receipt or refunds a drop payout, and RefundRecNoJustItems, which loads the lines picked in a
 * list. EditReceiptNumber also tenders and completes the reversal. GetCatchDataTable turns the
 * current charges into the table shown in the pane.
 */
using System.Linq;
using System.Windows.Forms;
using Dallerel.Helper.Dialogs;
using Dallerel.Helper.MicrosoftHelper;
using Dallerel.Models.Dto.Accounting.DetailLedger;
using Dallerel.Models.Dto.Accounting.SubLedger;
using Dallerel.Models.Dto.Sale.DropPayout;
using Dallerel.Models.Dto.Sale.Tender;
using Dallerel.Singleton;
using Microsoft.Rms.Sdk.Business;
using YasnaServiceProxy;
using Xunit;

namespace Dallerel.Helper.Tests
{
    public class PosReceiptHelperTests
    {
        private readonly PosInstance _pos = Host.NewPos();

        private static SoldReceipt SellPayout()
        {
            var receipt = new SoldReceipt();
            // The recipient text carries 4 between # signs and 9 between @ signs. A sub ledger 4
            // and a detail ledger 9 are stored so that lookups by those ids succeed.
            receipt.DropPayouts.Add(new DropPayoutDto { Amount = 5000m, Recipient = "Rent #4# Landlord @9@", Comment = "march" });
            receipt.Tenders.Add(new TenderEntryDto { TenderCode = "CASH", Description = "Cash", Amount = 5000m });
            ServiceStore.Receipts[Host.PayoutRecNo] = receipt;
            ServiceStore.SubLedgers[4] = new SubLedgerDto { Id = 4, Title = "Rent" };
            ServiceStore.DetailLedgers[9] = new DetailLedgerDto { Id = 9, Title = "Landlord" };
            return receipt;
        }

        [Fact]
        public void RefundRecNo_LoadsASalesReceiptAsItsReversal()
        {
            Host.SellReceipt();
            // Receipt numbers already marked with ^ in the comment are expected to be stripped,
            // leaving " note ", and the refunded number is appended in carets.
            _pos.CurrentTransaction.Comment = "^1001^ note ^1002^";

            PosReceiptHelper.RefundRecNo(Host.SalesRecNo, false);

            var sale = _pos.CurrentTransaction;
            // The store hands back lines with negated quantities, so 2 and 1 become -2 and -1.
            Assert.Equal(new[] { -2.0, -1.0 }, sale.SalesEntries.Select(e => e.Quantity));
            var shirt = sale.SalesEntries[0];
            // The receipt's price of 900 is kept over the catalogue's 1000 and marked as set by
            // the cashier. The sales rep ID and row comment come from the receipt.
            Assert.Equal((900m, true, 3, "gift"), (shirt.Price, shirt.IsPriceSetByCashier, shirt.SalesRep.ID, shirt.Comment));
            // The bread line was sold without a sales rep, so the loaded line has none.
            Assert.Null(sale.SalesEntries[1].SalesRep);
            Assert.Equal(7, sale.CustomerID);
            Assert.Equal(-200m, sale.AccountPaymentCharges.Single().Amount);
            Assert.Equal(-150m, sale.ShippingCharges.Single().Amount);
            Assert.Equal(" note ^" + Host.SalesRecNo + "^", sale.Comment);
            // Both flags must be back to false once the load finishes.
            Assert.False(SharedObjects.NoYasnaDialog || SharedObjects.HaltTenderEvents);
        }

        [Fact]
        public void RefundRecNo_RefundsADropPayout_AndListsItsTenders()
        {
            var receipt = SellPayout();

            var titles = Host.Answer(() => PosReceiptHelper.RefundRecNo(Host.PayoutRecNo, false), f => DialogResult.OK);

            Assert.Equal(new[] { YasnaMsgBox.InfoTitle }, titles);
            // The refund carries the register 2, batch 31 and store 5 that NewPos put in the
            // shared objects.
            Assert.Equal((2, 31, 5), (receipt.PayoutRefund.RegisterId, receipt.PayoutRefund.BatchNumber, receipt.PayoutRefund.StoreNumber));

            // The store refuses a second refund of the same payout, and the helper shows that
            // failure as an error dialog.
            titles = Host.Answer(() => PosReceiptHelper.RefundRecNo(Host.PayoutRecNo, false), f => DialogResult.OK);
            Assert.Equal(new[] { YasnaMsgBox.ErrorTitle }, titles);
        }

        [Fact]
        public void RefundRecNo_IsRefused_WhileASaleIsInProgress_OrWhenTheOneTimePasswordFails()
        {
            Host.SellReceipt();

            // Passing true with this receipt yields an error dialog, and nothing is loaded.
            var titles = Host.Answer(() => PosReceiptHelper.RefundRecNo(Host.SalesRecNo, true), f => DialogResult.OK);
            Assert.Equal(new[] { YasnaMsgBox.ErrorTitle }, titles);

            SharedObjects.CashierAccesses.Clear();
            // Without refund rights a one-time-password prompt opens. The service refuses every
            // code, so the entered 123456 fails, and the sale stays empty with no customer.
            titles = Host.Answer(() => PosReceiptHelper.RefundRecNo(Host.SalesRecNo, false), f =>
            {
                Host.Find<TextBox>(f).Text = "123456";
                return DialogResult.OK;
            });
            Assert.Equal(new[] { "مرجوعی فاکتور - ورود رمز یکبار مصرف" }, titles);

            Assert.Empty(_pos.CurrentTransaction.SalesEntries);
            Assert.Equal(0, _pos.CurrentTransaction.CustomerID);
        }

        [Fact]
        public void RefundRecNoJustItems_LoadsTheCheckedLines_AndCancelLoadsNone()
        {
            var receipt = Host.SellReceipt();
            // With customer 0 the load is cancelled. The ID is set back to 7 afterwards so the
            // second run checks that the customer is carried over.
            receipt.CustomerId = 0;

            var halted = true;
            Host.Answer(() => PosReceiptHelper.RefundRecNoJustItems(Host.SalesRecNo, false), f =>
            {
                // The flags are read while the list dialog is still open, so this checks that they
                // are not set at that point.
                halted = SharedObjects.NoYasnaDialog || SharedObjects.HaltTenderEvents;
                return DialogResult.Cancel;
            });
            Assert.False(halted);
            Assert.Empty(_pos.CurrentTransaction.SalesEntries);
            receipt.CustomerId = 7;

            var listed = 0;
            var titles = Host.Answer(() => PosReceiptHelper.RefundRecNoJustItems(Host.SalesRecNo, false), f =>
            {
                var lines = Host.Find<CheckedListBox>(f);
                listed = lines.Items.Count;
                // Three lines are listed. Checking the second and third loads only the bread, at
                // -1 and 500, and the shipping charge at -150.
                lines.SetItemChecked(1, true);
                lines.SetItemChecked(2, true);
                return DialogResult.OK;
            });

            Assert.Single(titles);
            Assert.Equal(3, listed);
            var sale = _pos.CurrentTransaction;
            var bread = sale.SalesEntries.Single();
            Assert.Equal(("B200", -1.0, 500m), (bread.LookupCode, bread.Quantity, bread.Price));
            Assert.Equal(-150m, sale.ShippingCharges.Single().Amount);
            Assert.Equal(7, sale.CustomerID);
            Assert.Equal("^" + Host.SalesRecNo + "^", sale.Comment);
        }

        [Fact]
        public void EditReceiptNumber_ReversesAndTendersASalesReceipt()
        {
            var receipt = Host.SellReceipt();
            // AdditionalDetailType 11 on this extra tender leads to a cash-refund question, which
            // is answered Yes below.
            receipt.Tenders.Add(new TenderEntryDto { TenderCode = "PC2", Description = "PC2POS", Amount = 300m, AdditionalDetailType = 11 });
            SharedObjects.PrinterState = true;

            var titles = Host.Answer(() => PosReceiptHelper.EditReceiptNumber(Host.SalesRecNo, false), f => DialogResult.Yes);

            Assert.Single(titles);
            var sale = _pos.CurrentTransaction;
            Assert.Same(sale, _pos.Journal.Single());
            Assert.Equal(new[] { -2.0, -1.0 }, sale.SalesEntries.Select(e => e.Quantity));
            // The cash tender is refunded as -(2000 + 5) = -2005. The 300 tender with type 11 is
            // paid back through the CASH method as -300.
            Assert.Equal(new[] { ("CASH", -2005m), ("CASH", -300m) }, sale.Payments.Select(p => (p.Method.Code, p.Amount)));
            // Both the caret marker and a marker in # signs name the same receipt.
            Assert.Equal("^" + Host.SalesRecNo + "^#" + Host.SalesRecNo + "#", sale.Comment);
            var table = SharedObjects.YasnaPaneSharedObject.Table;
            Assert.Same(SharedObjects.TempCatchDatatable, table);
            // The table holds one row per sales line, two here, and is the same object as the
            // catch table in the shared objects.
            Assert.Equal(2, table.Rows.Count);
            // PrinterState is true again after the tendering.
            Assert.True(SharedObjects.PrinterState);
        }

        [Fact]
        public void EditReceiptNumber_WhenTheCashRefundIsDeclined_OrATenderHasNoMethod_LeavesTheReversalUntendered()
        {
            var receipt = Host.SellReceipt();
            receipt.Tenders.Insert(0, new TenderEntryDto { TenderCode = "PC2", Amount = 300m, AdditionalDetailType = 11 });
            SharedObjects.PrinterState = true;

            Host.Answer(() => PosReceiptHelper.EditReceiptNumber(Host.SalesRecNo, false), f => DialogResult.No);

            // Answering No to the cash-refund question leaves the reversal with no payments and no
            // completed journal entry.
            Assert.Empty(_pos.Journal);
            Assert.Empty(_pos.CurrentTransaction.Payments);
            Assert.True(SharedObjects.PrinterState);

            receipt.Tenders[0] = new TenderEntryDto { TenderCode = "GIFT", Amount = 300m };
            _pos.InitializeNewTransaction();
            // The GIFT code matches none of the POS's payment methods, so an error dialog is
            // shown, nothing is completed and no null payment is added.
            var titles = Host.Answer(() => PosReceiptHelper.EditReceiptNumber(Host.SalesRecNo, false), f => DialogResult.OK);

            Assert.Equal(new[] { YasnaMsgBox.ErrorTitle }, titles);
            Assert.Empty(_pos.Journal);
            Assert.DoesNotContain(null, _pos.CurrentTransaction.Payments);
            Assert.True(SharedObjects.PrinterState);
        }

        [Fact]
        public void EditReceiptNumber_RefundsADropPayout_AndRecordsTheOneEnteredInThePane()
        {
            var receipt = SellPayout();

            var shown = 0m;
            var titles = Host.Answer(() => PosReceiptHelper.EditReceiptNumber(Host.PayoutRecNo, false), f =>
            {
                // The pane opens showing the payout's 5000. Changing it to 4500 makes the new
                // payout record 4500 with the original recipient and comment.
                shown = Host.Find<NumericUpDown>(f).Value;
                Host.Find<NumericUpDown>(f).Value = 4500m;
                return DialogResult.OK;
            });

            Assert.Single(titles);
            Assert.Equal(5000m, shown);
            Assert.NotNull(receipt.PayoutRefund);
            var payout = ServiceStore.NewDropPayouts.Single();
            Assert.Equal((4500m, "Rent #4# Landlord @9@", "march"), (payout.Amount, payout.Recipient, payout.Comment));
        }

        [Fact]
        public void EditReceiptNumber_ShowsAnErrorForAnUnknownReceiptType()
        {
            var log = Host.CaptureLog();

            // This receipt number maps to no known receipt type. The helper logs an
            // ArgumentOutOfRangeException and shows an error dialog.
            var titles = Host.Answer(() => PosReceiptHelper.EditReceiptNumber("10010001990001", false), f => DialogResult.OK);

            Assert.Equal(new[] { YasnaMsgBox.ErrorTitle }, titles);
            Assert.Contains("ArgumentOutOfRangeException", log.ToString());
        }

        [Fact]
        public void GetCatchDataTable_KeepsTheSalesLinesAsAbsoluteValues()
        {
            var sale = _pos.CurrentTransaction;
            sale.SalesEntries.Add(0, "A100", -2, 0, "", "gift").SetPrice(-900m, true);
            sale.CreateShippingCharge(-150m, "");

            // The shipping charge gives no row. Only the sales line is listed, with its negative
            // values turned into absolute ones.
            var table = PosReceiptHelper.GetCatchDataTable(sale.Charges);

            var row = table.Rows.Cast<System.Data.DataRow>().Single();
            // The tax is 9% of 2 × 900 = 162. IsChanged is true for this line, whose price was set
            // by the cashier.
            Assert.Equal(("Shirt", "gift", "A100", 900m, 162m, 2m, true),
                ((string)row["Description"], (string)row["Comments"], (string)row["LookupCode"],
                    (decimal)row["FullChargePerUnit"], (decimal)row["Tax"], (decimal)row["Quantity"], (bool)row["IsChanged"]));
        }
    }
}
