/*
 * Opens two modal panes and turns the cashier's choices into effects. The refund pane adds the
 * chosen receipt lines, and optionally their shipping, back into the current POS transaction. The
 * payout pane sends a drop payout to the service. Both build a PaneForm, return at once unless the
 * dialog ends with OK, and only then read their controls. The refund path reads the receipt's
 * lines from TransactionProxy and writes through the host's AddLineItem action and
 * SharedObjects.PosApplication.
 */
using System.Windows.Forms;
using Dallerel.Common;
using Dallerel.Helper.Forms;
using Dallerel.Helper.MicrosoftHelper;
using Dallerel.Models.Common;
using Dallerel.Models.Dto.Accounting.DetailLedger;
using Dallerel.Models.Dto.Accounting.SubLedger;
using Dallerel.Models.Dto.Sale.DropPayout;
using Dallerel.Singleton;
using Microsoft.Rms.AddInViews.Business;
using Microsoft.Rms.Sdk.Business.PosServices;
using Microsoft.Rms.UI.Navigation.Pos.Globals.BusinessHelpers;
using YasnaServiceProxy.Sale.DropPayout;
using YasnaServiceProxy.Sale.Transaction;

namespace Dallerel.Helper.Proxy
{
    /// <summary>Opens the panes that work on a receipt through the service's proxies.</summary>
    public static class ProxyHelper
    {
        /// <summary>
        /// Lists the receipt's lines and its shipping due to be checked; OK loads the checked ones
        /// into the current transaction as a refund. The caller has already set the customer.
        /// </summary>
        public static void ShowItemRefundItemByItemPane(string recNo, int customerId, decimal shippingDue)
        {
            // The checked list's rows follow this list's order: row i is entry i, and the shipping
            // row, when present, is row entries.Count.
            var entries = TransactionProxy.GetTransactionEntriesByReceiptNumber(recNo);
            using (var pane = new PaneForm("مرجوعی بخشی از کالاها - " + recNo))
            {
                var lines = pane.Add("اقلام فاکتور", new CheckedListBox { CheckOnClick = true, Height = 200 });
                foreach (var entry in entries)
                    lines.Items.Add($"{entry.ItemLookupCode}   {entry.Quantity}   {entry.Price:N0}   {entry.RowComment}");
                // A shipping row is offered only when something is due; with a zero or negative
                // due there is no row, so index entries.Count never comes up.
                if (shippingDue > 0)
                    lines.Items.Add($"هزینه ارسال   {shippingDue:N0}");
                // Cancel or closing the pane leaves the transaction and its comment untouched.
                if (pane.ShowDialog() != DialogResult.OK)
                    return;

                foreach (int index in lines.CheckedIndices)
                {
                    // Only the shipping row can have this index, because it is added after every
                    // entry; with 2 entries, for example, it is row 2.
                    if (index == entries.Count)
                    {
                        var sales = SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction as ISales;
                        // Shipping goes back as a negative charge, so a due of 30000 becomes
                        // -30000; if the current transaction is not an ISales, nothing is added.
                        sales?.CreateShippingCharge(shippingDue * -1, "مرجوعی");
                        continue;
                    }
                    var tr = entries[index];
                    SharedObjects.OnTimeByPasPosScale = true;
                    // Adds the item by lookup code and the receipt quantity with item id 0; an
                    // error is passed to YasnaCallBack, which logs it.
                    Transaction.AddLineItem.Execute(new YasnaCallBack(), 0, tr.ItemLookupCode, tr.Quantity);
                    // Reads back the line just added so that the receipt's price, rep and comment
                    // can be applied to it.
                    var line = PosInstance.GetCurrentLineItem();
                    // The receipt price replaces the catalogue price and is marked as set by the
                    // cashier; for example, a shirt sold at 900 comes back at 900 rather than its
                    // 1000 list price.
                    line.SetPrice(tr.Price, true);
                    // SalesRepID is nullable; a null or non-positive id compares false, so no rep
                    // is loaded and the cast never meets null.
                    if (tr.SalesRepID > 0)
                        line.LoadSalesRep((int)tr.SalesRepID);
                    line.Comment = tr.RowComment;
                }
                // These two steps run on any OK, even with nothing checked: any earlier ^…^ span
                // is removed from the comment, and ^recNo^ is added, which Matcher.Find(comment,
                // "^") can read back.
                PosInstanceHelper.SetComment(PosInstanceHelper.GetComment().RemoverIdentiferContent("^"));
                PosInstanceHelper.AddComment("^" + recNo + "^");
            }
        }

        /// <summary>
        /// The cash payout form filled with the given payout; OK records it, its recipient text
        /// holding the ledger ids as #subLedgerId# and @detailLedgerId@.
        /// </summary>
        public static void ShowCashPayOutPane(decimal amount, SubLedgerDto subLedger, DetailLedgerDto detailLedger,
            string comment)
        {
            using (var pane = new PaneForm("پرداخت نقدی"))
            {
                // Maximum is set before Value in the initializer because NumericUpDown rejects a
                // Value above its Maximum; its Minimum stays 0, so a negative amount throws here.
                var amountBox = pane.Add("مبلغ", new NumericUpDown { Maximum = decimal.MaxValue, Value = amount });
                // A null ledger leaves its label empty through ?.
                pane.Add("معین", new Label { Text = subLedger?.Title });
                pane.Add("تفصیلی", new Label { Text = detailLedger?.Title });
                var commentBox = pane.Add("توضیحات", new TextBox { Text = comment });
                if (pane.ShowDialog() != DialogResult.OK)
                    return;

                // Sub-ledger "Rent" id 5 and detail "Shop" id 9 give "Rent #5# Shop @9@"; with
                // only the sub-ledger, the trailing space is removed by Trim; with neither, the
                // result is "".
                var recipient = (subLedger == null ? "" : $"{subLedger.Title} #{subLedger.Id}# ") +
                                (detailLedger == null ? "" : $"{detailLedger.Title} @{detailLedger.Id}@");
                // Only the edited amount and comment go out; the ledgers reach the service only
                // inside the recipient text.
                DropPayoutProxy.AddDropPayout(new DropPayoutDto
                {
                    Amount = amountBox.Value,
                    Recipient = recipient.Trim(),
                    Comment = commentBox.Text
                });
            }
        }
    }
}
