/*
 * Exercises the POS helpers against the in-memory POS that Host.NewPos builds, checking both their
 * results and the state left on the POS. The tests cover customer assignment, the customer
 * display, screen refreshes, the tax switching done by non-tax coupons, on-order rules, comments,
 * holding and opening transactions, totals and a store option. Each test reads or changes only the
 * POS's current transaction and the static shared objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dallerel.Helper.MicrosoftHelper;
using Microsoft.Rms.AddInViews.ErrorHandling;
using Microsoft.Rms.Business.Enumerations;
using Microsoft.Rms.Sdk.Business;
using Microsoft.Rms.UI.Navigation.Pos.Globals;
using Xunit;

namespace Dallerel.Helper.Tests
{
    public class PosInstanceHelperTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts from a fresh POS
        /// and an empty service store.
        /// </summary>
        private readonly PosInstance _pos = Host.NewPos();

        [Fact]
        public void SetCustomerByCustomerID_GivesTheSaleTheCustomer()
        {
            CurrentTransactionHelper.SetCustomerByCustomerID(42);

            Assert.Equal(42, _pos.CurrentTransaction.CustomerID);
        }

        [Fact]
        public void ShowCarDisplay_ShowsTheText_AndLogsAFailure()
        {
            _pos.CustomerDisplay = new Dictionary<int, string>();
            ModuleDisplayHelper.ShowCarDisplay(1, "Total 2,000");
            Assert.Equal("Total 2,000", _pos.CustomerDisplay[1]);

            // The display is set to null only after capturing starts, so the failure logged by the
            // second call lands in this writer.
            var log = Host.CaptureLog();
            _pos.CustomerDisplay = null;
            ModuleDisplayHelper.ShowCarDisplay(1, "Total 2,000");
            Assert.Contains("No customer display is connected.", log.ToString());
        }

        [Fact]
        public void RefreshUI_And_RefreshFooter_RefreshThePosScreen()
        {
            PosInstanceHelper.RefreshUI();
            PosInstanceHelper.RefreshFooter();
            // RefreshUI and the RefreshFooter overload without arguments each refresh the POS
            // once, giving two refreshes.
            Assert.Equal(2, _pos.Refreshes);

            using (var control = new Control())
                PosInstanceHelper.RefreshFooter(control);
            // The overload that takes a control does not refresh the POS, so the count stays at 2.
            Assert.Equal(2, _pos.Refreshes);
        }

        [Fact]
        public void NonTaxCoupons_SwitchTaxOffAndBackOn_NeverOnAnExemptItem()
        {
            var sale = _pos.CurrentTransaction;
            var shirt = sale.SalesEntries.Add(0, "A100", 2.5, 0, "", "");
            // The quantity is 2.5 and the cashier sets the unit price to 4, so
            // FullChargeTimesQuantity is 2.5 × 4 = 10.
            shirt.SetPrice(4m, true);
            var bread = sale.SalesEntries.Add(0, "B200", 1, 0, "", "");

            var helper = PosInstanceHelper.FromCharge(shirt);
            Assert.Equal(2.5, helper.CachedQuantity);
            Assert.Equal(10m, helper.FullChargeTimesQuantity);
            helper.AppliedNonTaxCoupons = 1;
            Assert.False(shirt.IsTaxEnabled);
            // Raising the count from 1 to 3 keeps tax off. Tax returns only when the count drops
            // back to 0.
            helper.AppliedNonTaxCoupons = 3;
            Assert.False(shirt.IsTaxEnabled);
            helper.AppliedNonTaxCoupons = 0;
            Assert.True(shirt.IsTaxEnabled);

            var exempt = PosInstanceHelper.FromCharge(bread);
            exempt.AppliedNonTaxCoupons = 1;
            // Bread starts with tax off, and bringing its coupon count back to 0 does not switch
            // tax on for the exempt item.
            exempt.AppliedNonTaxCoupons = 0;
            Assert.False(bread.IsTaxEnabled);

            sale.CreateShippingCharge(100m, "");
            // A shipping charge is neither a sales nor an order item line, so FromCharge gives
            // null for it.
            Assert.Null(PosInstanceHelper.FromCharge(sale.ShippingCharges[0]));
        }

        [Fact]
        public void FromCharge_OnAnOrderItem_SwitchesItsTax()
        {
            var order = new Order(_pos);
            var line = order.SalesEntries.Add(0, "A100", 1, 0, "", "");

            PosInstanceHelper.FromCharge(line).AppliedNonTaxCoupons = 1;

            Assert.False(line.IsTaxEnabled);
        }

        [Fact]
        public void SetOnOrderQuantity_HoldsForOrders_ButNotPickups_NorNewPickupCancellations()
        {
            // A plain sale gives false, a new order gives true and an order pickup gives false. A
            // pickup cancellation gives false until it has a RecallID, as with 12 below.
            Assert.False(PosInstanceHelper.SetOnOrderQuantity(_pos.CurrentTransaction));
            Assert.True(PosInstanceHelper.SetOnOrderQuantity(new Order(_pos)));
            Assert.False(PosInstanceHelper.SetOnOrderQuantity(new Order(_pos) { IsOrderPickup = true }));
            var cancellation = new Order(_pos) { TransactionType = TransactionTypeEnum.POSOrderPickupCancellation };
            Assert.False(PosInstanceHelper.SetOnOrderQuantity(cancellation));
            cancellation.RecallID = 12;
            Assert.True(PosInstanceHelper.SetOnOrderQuantity(cancellation));
        }

        [Fact]
        public void Comments_AreSetAppended_AndLineCommentsFilledOnce()
        {
            PosInstanceHelper.SetComment("first");
            // AddComment appends with no separator, so the leading space is what puts a space
            // between the two words.
            PosInstanceHelper.AddComment(" second");
            Assert.Equal("first second", PosInstanceHelper.GetComment());

            var entries = _pos.CurrentTransaction.SalesEntries;
            entries.Add(0, "A100", 1, 0, "", " gift ");
            entries.Add(0, "A100", 1, 0, "", "gift");
            entries.Add(0, "B200", 1, 0, "", " ");
            entries.Add(0, "B200", 1, 0, "", "fresh");
            var comments = new List<string> { "kept" };
            // The trimmed " gift " and "gift" produce a single entry, and the blank comment
            // produces none. The new comments are appended after "kept", in the order of the
            // lines.
            PosInstanceHelper.FillComments(comments);
            Assert.Equal(new[] { "kept", "gift", "fresh" }, comments);
        }

        [Fact]
        public void PutOnHold_HoldsTheSaleWithItsComment_AndOpensANewSale()
        {
            var sale = _pos.CurrentTransaction;
            sale.SalesEntries.Add(0, "A100", 1, 0, "", "");

            // The returned recall ID is the key under which the POS keeps the held sale.
            var recallId = PosInstanceHelper.PutOnHold("table 4");

            Assert.Same(sale, _pos.HeldTransactions[recallId]);
            Assert.Equal("table 4", sale.Comment);
            Assert.NotSame(sale, _pos.CurrentTransaction);
            Assert.Empty(_pos.CurrentTransaction.SalesEntries);
        }

        [Fact]
        public void CreateNewTransaction_OpensANewSale_ForASaleOrAnOrder()
        {
            var sale = _pos.CurrentTransaction;
            PosInstanceHelper.CreateNewTransaction();
            Assert.IsType<Sale>(_pos.CurrentTransaction);
            Assert.NotSame(sale, _pos.CurrentTransaction);

            _pos.CurrentTransaction = new Order(_pos);
            PosInstanceHelper.CreateNewTransaction();
            Assert.IsType<Sale>(_pos.CurrentTransaction);
            // Each of the two CreateNewTransaction calls refreshes once. An Order that is current
            // is also replaced by a Sale.
            Assert.Equal(2, _pos.Refreshes);
        }

        [Fact]
        public void CreateNewTransaction_WithTheDatabaseOffline_ThrowsAPosException()
        {
            // With the database offline, starting a transaction fails, and the helper reports this
            // as a PosException with TransInitializationFailed.
            _pos.DatabaseOffline = true;

            var error = Assert.Throws<PosException>(() => PosInstanceHelper.CreateNewTransaction());

            Assert.Equal(PosErrorCodes.TransInitializationFailed, error.ErrorCode);
        }

        [Fact]
        public void GetCurrentTotal_And_SalesEntries_ReadTheCurrentSale()
        {
            var entries = _pos.CurrentTransaction.SalesEntries;
            entries.Add(0, "A100", 2, 0, "", "gift");
            entries.Add(0, "B200", 1, 0, "", "");
            _pos.CurrentTransaction.CreateShippingCharge(100m, "");

            // The total is 2 × 1000 = 2000 for shirts, plus 9% tax on them (180), plus 500 for the
            // untaxed bread, plus 100 shipping, giving 2780.
            Assert.Equal(2000m + 180m + 500m + 100m, PosInstanceHelper.GetCurrentTotal());
            var dto = PosInstanceHelper.GetCurrentSalesEntries();
            Assert.Equal(new[] { "A100", "B200" }, dto.Select(d => d.LookupCode));
            // Price here is the catalogue unit price of 1000, not the line total.
            Assert.Equal(("Shirt", 2.0, 1000m, "gift"), (dto[0].Description, dto[0].Quantity, dto[0].Price, dto[0].Comment));
        }

        [Fact]
        public void IsPosScaleEnabled_ReadsTheStoreOption()
        {
            // StoreOptions is static state, so the test sets the option both ways rather than
            // relying on its starting value.
            State.StoreOptions.EltarelPos.EltarelScale.IsPosScaleEnabled = true;
            Assert.True(PosInstanceHelper.IsPosScaleEnabled());
            State.StoreOptions.EltarelPos.EltarelScale.IsPosScaleEnabled = false;
            Assert.False(PosInstanceHelper.IsPosScaleEnabled());
        }
    }
}
