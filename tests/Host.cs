/*
 * Stands in for the POS host in the tests and holds their shared setup. NewPos builds a fresh POS
 * with a 9% tax rate, two items, two payment methods, a batch, a store number and refund rights,
 * and it empties the service's receipts. Call it before each test, because these settings live in
 * static shared objects. The same shared state is why the assembly turns off parallel test runs.
 * SellReceipt stores a known sales receipt, Answer drives the modal dialogs the code opens,
 * CaptureLog collects what the logging session writes, and Find locates a control inside a dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dallerel.Enums.Authorization;
using Dallerel.Models.Dto.Sale.Batch;
using Dallerel.Models.Dto.Sale.CustomerAccountPayment;
using Dallerel.Models.Dto.Sale.Shipping;
using Dallerel.Models.Dto.Sale.Tender;
using Dallerel.Models.Dto.Sale.Transaction;
using Dallerel.Singleton;
using Microsoft.Rms.AddInViews.Business;
using Microsoft.Rms.Sdk.Business;
using YasnaServiceProxy;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dallerel.Helper.Tests
{
    /// <summary>Plays the POS host's part: a POS with its catalogue, and the service's sold receipts.</summary>
    internal static class Host
    {
        public const string SalesRecNo = "10010001010042";
        public const string PayoutRecNo = "10010001100043";

        public static PosInstance NewPos()
        {
            // With TaxRate 0.09, two shirts at 1000 carry 180 in tax. The bread carries none, as
            // the tests treat it as tax-exempt.
            var pos = new PosInstance { TaxRate = 0.09m };
            pos.Items.Add(new Item("A100", "Shirt", 1000m, true));
            pos.Items.Add(new Item("B200", "Bread", 500m, false));
            pos.PaymentMethods.Add(new PaymentMethod("CARD-1", "Card", PaymentMethodFormat.Card));
            pos.PaymentMethods.Add(new PaymentMethod("CASH", "Cash", PaymentMethodFormat.Cash));
            SharedObjects.PosApplication = pos;
            SharedObjects.CurrentBatch = new BatchDto { RegisterID = 2, BatchNumber = 31 };
            SharedObjects.StoreNumber = 5;
            // Clearing the accesses first stops rights left by an earlier test from leaking in,
            // since the set is static.
            SharedObjects.CashierAccesses.Clear();
            SharedObjects.CashierAccesses.Add(AccessType.Refund);
            SharedObjects.CashierAccesses.Add(AccessType.RefundByReceipt);
            // Receipts from an earlier test are dropped here, but SubLedgers and DetailLedgers are
            // not cleared.
            ServiceStore.Receipts.Clear();
            ServiceStore.NewDropPayouts.Clear();
            return pos;
        }

        /// <summary>A Sales receipt: two lines, one with a sales rep and stored price, paid on account and shipped.</summary>
        public static SoldReceipt SellReceipt()
        {
            var receipt = new SoldReceipt { CustomerId = 7 };
            // The stored price of 900 differs from the catalogue's 1000 for A100, so a loaded
            // reversal shows whether the receipt's price won.
            receipt.Entries.Add(new TransactionEntryDto { ItemLookupCode = "A100", Quantity = 2, Price = 900m, SalesRepID = 3, RowComment = "gift" });
            receipt.Entries.Add(new TransactionEntryDto { ItemLookupCode = "B200", Quantity = 1, Price = 500m, RowComment = "" });
            // The refund of this tender is expected as -2005, the 2000 amount plus the rounding
            // error of 5.
            receipt.Tenders.Add(new TenderEntryDto { TenderCode = "CASH", Description = "Cash", Amount = 2000m, RoundingError = 5m });
            receipt.AccountPayments.Add(new CustomerAccountPaymentDto { Amount = 200m });
            receipt.Shippings.Add(new ShippingDto { Charge = 150m });
            ServiceStore.Receipts[SalesRecNo] = receipt;
            return receipt;
        }

        /// <summary>
        /// Runs the call while a timer answers each dialog that it opens, and gives the dialogs' titles.
        /// </summary>
        public static List<string> Answer(Action call, Func<Form, DialogResult> answer)
        {
            var seen = new List<Form>();
            var titles = new List<string>();
            // This is a Windows Forms timer, which ticks on the calling thread's message loop. Its
            // ticks run only while the call pumps messages, which happens while a modal dialog is
            // open. A call that opens no dialog returns an empty list.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // The seen list makes sure each form is answered and titled only once, even if
                    // it is still open at the next tick.
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !seen.Contains(f)).ToList())
                    {
                        seen.Add(form);
                        titles.Add(form.Text);
                        // Setting DialogResult on a modal form closes it. The answer delegate may
                        // fill the form's controls before returning.
                        form.DialogResult = answer(form);
                    }
                };
                timer.Start();
                call();
            }
            return titles;
        }

        public static StringWriter CaptureLog()
        {
            var log = new StringWriter();
            // The logging session writes to standard error, so redirecting it here captures the
            // log. It is not restored afterwards; each call replaces the writer.
            Console.SetError(log);
            return log;
        }

        /// <summary>
        /// Checks a control's direct children first, then searches each child in depth, and gives
        /// null if no match is found.
        /// </summary>
        public static T Find<T>(Control parent) where T : Control =>
            parent.Controls.OfType<T>().FirstOrDefault() ??
            parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
    }
}
