/*
 * Loads an earlier receipt back into the point-of-sale so a cashier can refund all of it, refund
 * some of its items, or edit it. Each public entry point refuses to run while a receipt is in
 * progress, checks the cashier's access or falls back to a one-time-password challenge, and runs a
 * private Try method; afterwards it clears the shared NoYasnaDialog and HaltTenderEvents flags
 * that the Try method raised. The two digits at index 8 of the receipt number give the receipt
 * type. Sales receipts are rebuilt in the current transaction from service proxy data, with
 * account payments, shipping and, when editing, tenders added as negative amounts; drop payouts
 * are refunded through the drop payout proxy. Smaller helpers turn sales charges into a table,
 * look up ledgers from recipient text and serialize payment data to XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Dallerel.Enums.Authorization;
using Dallerel.Enums.Receipt;
using Dallerel.Enums.Values;
using Dallerel.Helper.Authorization;
using Dallerel.Helper.Forms;
using Dallerel.Helper.HelperClasses;
using Dallerel.Helper.Pers;
using Dallerel.Helper.Pers.Enums;
using Dallerel.Helper.Proxy;
using Dallerel.Models.Dto.Accounting.DetailLedger;
using Dallerel.Models.Dto.Accounting.SubLedger;
using Dallerel.Models.Dto.Sale.Batch;
using Dallerel.Models.Dto.Sale.CalcDto;
using Dallerel.Models.Dto.Sale.CashPayOut;
using Dallerel.Models.Dto.Sale.CustomerAccountPayment;
using Dallerel.Models.Dto.Sale.DropPayout;
using Dallerel.Models.Dto.Sale.Product;
using Dallerel.Models.Dto.Sale.RegisterExtension;
using Dallerel.Models.Dto.Sale.SalesPerson;
using Dallerel.Models.Dto.Sale.Shipping;
using Dallerel.Models.Dto.Sale.Tender;
using Dallerel.Models.Dto.Sale.Transaction;
using Dallerel.Models.ItemTreeData;
using Dallerel.Models.ReportControllerData;
using Dallerel.Models.Singleton;
using Dallerel.Providers.ProductGroupTreeProvider.Providers;
using Dallerel.Providers.ReportBrowser;
using Dallerel.Providers.SalesPerson;
using Dallerel.Singleton;
using Microsoft.Rms.AddInViews;
using Microsoft.Rms.AddInViews.Business;
using Microsoft.Rms.AddInViews.Business.Context;
using Microsoft.Rms.AddInViews.Core.ExecutorProvider;
using Microsoft.Rms.AddInViews.Core.UI;
using Microsoft.Rms.AddInViews.Tools;
using Microsoft.Rms.AddInViews.UserManagement.Model;
using Microsoft.Rms.AddInViews.UserManagement.Services;
using Microsoft.Rms.BaseServices.Core;
using Microsoft.Rms.Business.Core;
using Microsoft.Rms.Business.Core.Object;
using Microsoft.Rms.Business.Reporting;
using Microsoft.Rms.Pos.Common.Utilities.CommandExtension;
using Microsoft.Rms.Pos.Common.Utilities.DataGridExtension;
using Microsoft.Rms.SDK.Business;
using Microsoft.Rms.SDK.Data.ViewSpecs;
using Microsoft.Rms.Sdk.Business.PosServices;
using Microsoft.Rms.UI.Navigation.Pos.Globals.BusinessHelpers;
using Microsoft.Rms.UIFramework;
using Microsoft.Rms.UIFramework.Display;
using Microsoft.Rms.UIFramework.Infrastructure;
using SORules;
using YasnaHelper.Helpers;
using YasnaLoggerCore;
using YasnaServiceProxy.Accounting.AccountHolder;
using YasnaServiceProxy.Accounting.Authentication;
using YasnaServiceProxy.Accounting.DebitCredit;
using YasnaServiceProxy.Accounting.DetailLedger;
using YasnaServiceProxy.Accounting.HeadLedger;
using YasnaServiceProxy.Accounting.SubLedger;
using YasnaServiceProxy.Company.Account;
using YasnaServiceProxy.Company.Anbar;
using YasnaServiceProxy.Company.Calendar;
using YasnaServiceProxy.Company.Message;
using YasnaServiceProxy.Company.Monitoring;
using YasnaServiceProxy.Config.Item;
using YasnaServiceProxy.Config.Setting;
using YasnaServiceProxy.Getter;
using YasnaServiceProxy.License;
using YasnaServiceProxy.Logbook;
using YasnaServiceProxy.PersonSystem;
using YasnaServiceProxy.Product.Commission;
using YasnaServiceProxy.Product.Fee;
using YasnaServiceProxy.Product.ItemVarietyColor;
using YasnaServiceProxy.Product.ItemVarietySize;
using YasnaServiceProxy.Report.ReportDesigner;
using YasnaServiceProxy.ReportDesigner;
using YasnaServiceProxy.Sale;
using YasnaServiceProxy.Sale.Batch;
using YasnaServiceProxy.Sale.Comment;
using YasnaServiceProxy.Sale.CustomerAccountPayment;
using YasnaServiceProxy.Sale.DropPayout;
using YasnaServiceProxy.Sale.Keyboard;
using YasnaServiceProxy.Sale.Product;
using YasnaServiceProxy.Sale.RegisterExtension;
using YasnaServiceProxy.Sale.Report;
using YasnaServiceProxy.Sale.SalesPerson;
using YasnaServiceProxy.Sale.Setting;
using YasnaServiceProxy.Sale.Shipping;
using YasnaServiceProxy.Sale.Store;
using YasnaServiceProxy.Sale.Tender;
using YasnaServiceProxy.Sale.Transaction;
using YasnaServiceProxy.Sales.Discount;
using YasnaServiceProxy.Sales.Tender;
using YasnaServiceProxy.UpdatingProduct;
using SmartInspectSession = Gurock.SmartInspect.Session;
using TransactionBusiness = YasnaServiceProxy.Sales.Transaction.TransactionBusiness;
using Dallerel.Common;
using Dallerel.Helper.Caching;
using Dallerel.Helper.Dialogs;
using Dallerel.Helper.Exceptions;
using Dallerel.Helper.Print;
using Dallerel.Helper.ProductProvider;
using Dallerel.Helper.Sales.Tender;
using Dallerel.Helper.Statuses;
using Dallerel.Helper.SystemSetting;
using Dallerel.Models.Common;
using Dallerel.Models.Dto.Accounting.Account;
using Dallerel.Models.Dto.Accounting.AccountHolder;
using Dallerel.Models.Dto.Accounting.HeadLedger;
using Dallerel.Models.Dto.License;
using Dallerel.Models.Dto.Logbook;
using Dallerel.Models.Dto.Sale.Item;
using Dallerel.Models.Dto.Sale.ItemType;
using Dallerel.Models.Dto.Sale.ItemVarety;
using Dallerel.Models.Dto.Sale.ItemVarietyColor;
using Dallerel.Models.Dto.Sale.ItemVarietySize;
using Dallerel.Models.Dto.Sale.Person;
using Dallerel.Models.Dto.Sale.Report;
using Dallerel.Models.Dto.Sale.Store;
using Dallerel.YasnaLoggerCore;
using YasnaHelper.Models;
using FontStyle = System.Drawing.FontStyle;
using Label = Microsoft.Rms.SDK.Business.Label;
using Dallerel.Helper.Authorization.Otp;
using Dallerel.Models.Common.Enums;
using Dallerel.Models.Dto.Sale.KeyboardProductSetting;
using Dallerel.Models.Dto.Sale.SalesPersonTarget;
using Dallerel.Models.Singleton.Item;
using Dallerel.Models.Singleton.Transaction;
using Dallerel.Providers.Item;
using YasnaServiceProxy.Company.Test;
using YasnaServiceProxy.Sales.Item;
using CategoryType = Dallerel.Models.Dto.Sale.CalcDto.CategoryType;
using TimeSpan = Dallerel.Helper.Utilities.TimeSpan;

namespace Dallerel.Helper.MicrosoftHelper
{
    /// <summary>
    /// Holds only static methods and no fields; all state it shares with the rest of the POS goes
    /// through SharedObjects and the proxy classes.
    /// </summary>
    public class PosReceiptHelper
    {
        /// <summary>
        /// Entry point for refunding a whole receipt; errors from the refund are logged but no
        /// message is shown to the cashier.
        /// </summary>
        public static void RefundRecNo(string recNo, bool isInProgress)
        {
            try
            {
                // When isInProgress is true, nothing is loaded and only an error message is shown.
                if (!isInProgress)
                {
                    // Cashiers who pass CheckAccessForRefundByReceipt go straight to the refund;
                    // others must pass the one-time-password challenge, and a failed challenge
                    // does nothing further.
                    if (!AccessHelper.CheckAccessForRefundByReceipt())
                    {
                        if (OtpChallengeHelper.SuccessfullOtp("مرجوعی فاکتور - ورود رمز یکبار مصرف"))
                        {
                            TryRefundReceipt(recNo);
                        }
                    }
                    else
                    {
                        TryRefundReceipt(recNo);
                    }
                }
                else
                {
                    YasnaMsgBox.ShowError("امكان صدور فاكتور مرجوعي در حين صدور فاكتور وجود ندارد");
                }
            }
            catch (Exception ex)
            {
                // This also catches errors that TryRefundReceipt does not handle itself, such as a
                // receipt number shorter than ten characters or a failing entry lookup.
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
            // Cleared after the try/catch, so both flags are lowered whether the refund finished,
            // was refused or threw.
            SharedObjects.NoYasnaDialog = false;
            SharedObjects.HaltTenderEvents = false;
        }

        /// <summary>
        /// Fills the current transaction with the contents of a stored receipt so it can be
        /// tendered as a refund; it does not start or complete tendering. It never lowers the two
        /// flags it raises, so the caller must reset them.
        /// </summary>
        private static void TryRefundReceipt(string recNo)
        {
            // Both flags stay raised while receipt lines, charges and payments are added;
            // RefundRecNo lowers them afterwards.
            SharedObjects.NoYasnaDialog = true;
            SharedObjects.HaltTenderEvents = true;

            // Characters 8 and 9 of the receipt number hold the receipt type: if they are "05",
            // Convert.ToInt32 gives 5 and Enum.Parse maps "5" to the member with value 5. A number
            // shorter than ten characters throws ArgumentOutOfRangeException here, and a
            // non-numeric pair throws FormatException.
            var receiptTypeNumber = Convert.ToInt32(recNo.Substring(8, 2));
            // Enum.Parse accepts any numeric string, so a value with no matching member still
            // parses; such a value matches no case below, and the method then only refreshes the
            // UI.
            var receiptTypeEnum = (ReceiptNumberSequence)Enum.Parse(typeof(ReceiptNumberSequence),
                receiptTypeNumber + "");

            // Only Sales and DropPayout do any work; every other listed type breaks out without
            // changes.
            switch (receiptTypeEnum)
            {
                case ReceiptNumberSequence.Sales:
                    {
                        // The receipt is rebuilt inside whatever transaction the POS currently has
                        // open, not in a new one.
                        var currTrans = SharedObjects
                            .PosApplication.QueryInterface<IPosInstance>()
                            .CurrentTransaction;

                        var salesTransaction = currTrans as ISales;
                        // When the current transaction is not a sales transaction, no lines or
                        // charges are added, but the UI is still refreshed after the switch.
                        if (salesTransaction != null)
                        {
                            try
                            {
                                // The customer, account-payment and shipping steps each have their
                                // own try that drops exceptions, so a failure in any of them still
                                // lets the line items load.
                                var customerOfReceiptByReceiptNumberDto =
                                         TransactionProxy
                                             .GetCustomerOfReceiptByReceiptNumber(recNo);
                                // A CustomerId of zero or less leaves the customer unset, and the
                                // account payments are then not reloaded either.
                                if (customerOfReceiptByReceiptNumberDto.CustomerId > 0)
                                {
                                    salesTransaction.SetCustomerByCustomerID(customerOfReceiptByReceiptNumberDto
                                        .CustomerId);
                                    PosInstanceHelper.RefreshFooter();
                                    var customerAccountPaymentDto =
                                             CustomerAccountPaymentProxy
                                                 .GetPaymentsByReceiptNumber(recNo);

                                    // Each account payment of the receipt is added again as a
                                    // charge on this transaction and then negated: a stored
                                    // payment of 250000 becomes a charge of -250000.
                                    foreach (var customerAccountPayment in customerAccountPaymentDto)
                                    {
                                        var accountPaymentCharge =
                                            salesTransaction.AccountPaymentCharges.AddNew(customerAccountPayment.Amount);
                                        accountPaymentCharge.Amount *= -1;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // ignored
                            }

                            try
                            {
                                var shippingDto =
                                         ShippingProxy
                                             .GetShippingByReceiptNumber(recNo);
                                foreach (var shipDto in shippingDto)
                                {
                                    // Only shipping charges above zero are reversed; each becomes
                                    // a new shipping charge of the opposite sign, so a charge of
                                    // 30000 is added as -30000. Charges of zero or less are
                                    // skipped.
                                    if (shipDto.Charge > 0)
                                        salesTransaction.CreateShippingCharge(shipDto.Charge * -1, "مرجوعی");
                                }
                            }
                            catch (Exception)
                            {
                                // ignored
                            }

                            // Unlike the steps above, this lookup and the adds below have no local
                            // guard; an exception goes up to RefundRecNo, which logs it, and the
                            // comment marker and UI refresh are then skipped.
                            var transactionEntriesDto =
                                     TransactionProxy
                                         .GetTransactionEntriesByReceiptNumber(recNo);
                            foreach (var tr in transactionEntriesDto)
                            {
                                // OnTimeByPasPosScale is raised before every add, not once before
                                // the loop, so each AddLineItem call finds it set.
                                SharedObjects.OnTimeByPasPosScale = true;
                                // Items go through the same AddLineItem command the cashier's
                                // screen uses, with the receipt's lookup code and quantity.
                                Microsoft.Rms.UI.Navigation.Pos.Globals.BusinessHelpers.Transaction.AddLineItem.Execute(
                                    new YasnaCallBack(), 0, tr.ItemLookupCode, tr.Quantity);

                                // Price, sales rep and row comment are applied through
                                // GetCurrentLineItem right after the add, so they land on
                                // whichever line the POS reports as current at that point.
                                Microsoft.Rms.Sdk.Business.PosServices.PosInstance.GetCurrentLineItem().SetPrice(tr.Price, true);
                                // A null or non-positive SalesRepID leaves the line's sales rep as
                                // the add set it.
                                if (tr.SalesRepID != null && tr.SalesRepID > 0)
                                {
                                    Microsoft.Rms.Sdk.Business.PosServices.PosInstance.GetCurrentLineItem().LoadSalesRep((int)tr.SalesRepID);
                                }
                                Microsoft.Rms.Sdk.Business.PosServices.PosInstance.GetCurrentLineItem().Comment = tr.RowComment;
                            }

                            // The comment is first passed through RemoverIdentiferContent with
                            // "^", and the receipt number is then appended between two "^" marks
                            // at the end of the transaction comment.
                            PosInstanceHelper.SetComment(PosInstanceHelper.GetComment().RemoverIdentiferContent("^"));
                            PosInstanceHelper.AddComment("^" + recNo + "^");
                        }

                        break;
                    }
                case ReceiptNumberSequence.GiveService:
                    break;
                case ReceiptNumberSequence.Return:
                    break;
                case ReceiptNumberSequence.TransferFrom:
                    break;
                case ReceiptNumberSequence.TransferTo:
                    break;
                case ReceiptNumberSequence.SubmitCash:
                    break;
                case ReceiptNumberSequence.GiveBackCash:
                    break;
                case ReceiptNumberSequence.PickupAsset:
                    break;
                case ReceiptNumberSequence.DropAsset:
                    break;
                // DropPayout receipts are refunded on the server for the current register, batch
                // and store, instead of being loaded into the transaction.
                case ReceiptNumberSequence.DropPayout:
                {
                    try
                    {
                            var refundedDropPayoutDto =
                                         DropPayoutProxy
                                             .RefundDropPayout(new RefundDropPayoutDto
                                             {
                                                 RegisterId = SharedObjects.CurrentBatch.RegisterID,
                                                 BatchNumber = SharedObjects.CurrentBatch.BatchNumber,
                                                 ReceiptNumber = recNo,
                                                 StoreNumber = SharedObjects.StoreNumber
                                             });
                        // For each returned tender entry, the fold appends a space, the entry's
                        // description, a space and its amount as currency with no decimals in the
                        // current culture. In en-US, the entries (Cash, 1000) and (Card, 500) give
                        // " Cash $1,000 Card $500".
                        var text = refundedDropPayoutDto.Aggregate("", (current, tenderEntryDto) =>
                         string.Format("{0} {1} {2:C0}", current, tenderEntryDto.Description, tenderEntryDto.Amount));
                        // The success message shows that tender text on a new line after its
                        // heading text.
                        YasnaMsgBox.ShowInfo($"فاکتور مورد نظر با موفقیت مرجوع شد{Environment.NewLine}نحوه های پرداخت:{Environment.NewLine}{text}");
                    }
                    catch (Exception)
                    {
                        // Any exception from the refund call or the formatting shows the same
                        // not-found error, so a server failure and a missing receipt look alike to
                        // the cashier.
                        YasnaMsgBox.ShowError("فاکتور مورد نظر شما یافت نشد");
                    }

                    break;
                }
                case ReceiptNumberSequence.VoidDropPayout:
                    break;
                case ReceiptNumberSequence.DailyReport:
                    break;
                case ReceiptNumberSequence.SalesRepReport:
                    break;
                case ReceiptNumberSequence.NavigationPane:
                    break;
                case ReceiptNumberSequence.BeginningDrop:
                    break;
                case ReceiptNumberSequence.EndDropFinalize:
                    break;
                case ReceiptNumberSequence.CouponChargePay:
                    break;
                case ReceiptNumberSequence.PageReceipt:
                    break;
                case ReceiptNumberSequence.ExtraMallFee:
                    break;
                case ReceiptNumberSequence.ZRead:
                    break;
                case ReceiptNumberSequence.XRead:
                    break;
            }

            // Runs for every receipt type, including the types that change nothing.
            PosInstanceHelper.RefreshUI();
        }

        /// <summary>
        /// Entry point for refunding selected items of a receipt. It has the same shape as
        /// RefundRecNo but checks CheckAccessForRefund and uses its own one-time-password prompt,
        /// and it resets the flags afterwards in the same way.
        /// </summary>
        public static void RefundRecNoJustItems(string recNo, bool isInProgress)
        {
            try
            {
                if (!isInProgress)
                {
                    if (!AccessHelper.CheckAccessForRefund())
                    {
                        if (OtpChallengeHelper.SuccessfullOtp("مرجوعی بخشی از کالاها - ورود رمز یکبار مصرف"))
                        {
                            TryRefundJustItems(recNo);
                        }
                    }
                    else
                    {
                        TryRefundJustItems(recNo);
                    }
                }
                else
                {
                    YasnaMsgBox.ShowError("امكان صدور فاكتور مرجوعي در حين صدور فاكتور وجود ندارد");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
            SharedObjects.NoYasnaDialog = false;
            SharedObjects.HaltTenderEvents = false;
        }

        /// <summary>
        /// Looks up the receipt's customer and shipping charge and passes them to the item-by-item
        /// refund pane, which does the item selection; this method adds nothing to the transaction
        /// itself.
        /// </summary>
        private static void TryRefundJustItems(string recNo)
        {
            // The flags are raised only for the lookups and lowered before the pane opens. If a
            // lookup throws, they stay raised until RefundRecNoJustItems clears them.
            SharedObjects.NoYasnaDialog = true;
            SharedObjects.HaltTenderEvents = true;
            try
            {
                // Here the customer and shipping lookups are not isolated: any failure reaches the
                // catch below, which shows the exception message, and no pane opens.
                var customerOfReceiptByReceiptNumberDto = TransactionProxy.GetCustomerOfReceiptByReceiptNumber(recNo);
                if (customerOfReceiptByReceiptNumberDto.CustomerId > 0)
                {
                    // The customer is set through CurrentTransactionHelper rather than on an
                    // ISales cast as in the other two flows.
                    CurrentTransactionHelper.SetCustomerByCustomerID(customerOfReceiptByReceiptNumberDto.CustomerId);
                    PosInstanceHelper.RefreshFooter();
                    var shippingDto = ShippingProxy.GetShippingByReceiptNumber(recNo);
                    // Only the first shipping record's charge is passed on; with no shipping
                    // records, the pane receives 0.
                    var shippingDue = 0m;
                    if (shippingDto.Any())
                    {
                        shippingDue = shippingDto.First().Charge;
                    }
                    // The flags are cleared before the pane opens because the pane needs dialogs
                    // and tender events to work.
                    SharedObjects.NoYasnaDialog = false;
                    SharedObjects.HaltTenderEvents = false;
                    ProxyHelper.ShowItemRefundItemByItemPane(recNo, customerOfReceiptByReceiptNumberDto.CustomerId, shippingDue);
                    // The UI is refreshed after the pane call only when a customer was found; the
                    // no-customer branch skips this refresh.
                    PosInstanceHelper.RefreshUI();
                }
                else
                {
                    var shippingDto = ShippingProxy.GetShippingByReceiptNumber(recNo);
                    var shippingDue = 0m;
                    if (shippingDto.Any())
                    {
                        shippingDue = shippingDto.First().Charge;
                    }
                    SharedObjects.NoYasnaDialog = false;
                    SharedObjects.HaltTenderEvents = false;
                    // Passes 0 as the customer id when the receipt has no customer.
                    ProxyHelper.ShowItemRefundItemByItemPane(recNo, 0, shippingDue);
                }

            }
            catch (Exception ex)
            {
                // Shows the raw exception message to the cashier and also logs it.
                YasnaMsgBox.ShowError(ex.Message);
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
        }

        /// <summary>
        /// Entry point for editing a receipt. It uses the same guard order as the refund entry
        /// points, checks CheckAccessForRefund with a prompt of its own, and clears the shared
        /// flags afterwards.
        /// </summary>
        public static void EditReceiptNumber(string recNo, bool isInProgress)
        {
            try
            {
                if (!isInProgress)
                {
                    if (!AccessHelper.CheckAccessForRefund())
                    {
                        if (OtpChallengeHelper.SuccessfullOtp("ویرایش فاکتور - ورود رمز یکبار مصرف"))
                        {
                            TryEditReceipt(recNo);
                        }
                    }
                    else
                    {
                        TryEditReceipt(recNo);
                    }
                }
                else
                {
                    YasnaMsgBox.ShowError("امكان ویرایش فاكتور در حين صدور فاكتور وجود ندارد");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
            SharedObjects.NoYasnaDialog = false;
            SharedObjects.HaltTenderEvents = false;
        }

        /// <summary>
        /// Replays a stored sales receipt into the current transaction: it re-adds the lines and
        /// charges, adds each tender as a negated payment, completes tendering and marks the
        /// transaction comment with the receipt number. For a drop payout, it refunds the payout
        /// and opens the cash payout pane prefilled from it. Any error, including an unknown
        /// receipt type, ends in the catch below, which shows its message.
        /// </summary>
        private static void TryEditReceipt(string recNo)
        {
            try
            {
                SharedObjects.NoYasnaDialog = true;
                SharedObjects.HaltTenderEvents = true;

                // The receipt type is decoded as in TryRefundReceipt, but here a short or
                // non-numeric receipt number is caught below and its message is shown.
                var receiptTypeNumber = Convert.ToInt32(recNo.Substring(8, 2));
                var receiptTypeEnum = (ReceiptNumberSequence)Enum.Parse(typeof(ReceiptNumberSequence),
                    receiptTypeNumber + "");

                // Unlike the refund switch, this one has a default, so a parsed value with no enum
                // member throws ArgumentOutOfRangeException and the cashier sees its message.
                switch (receiptTypeEnum)
                {
                    case ReceiptNumberSequence.Sales:
                        {
                            var currTrans = SharedObjects
                                .PosApplication.QueryInterface<IPosInstance>()
                                .CurrentTransaction;

                            var salesTransaction = currTrans as ISales;
                            if (salesTransaction != null)
                            {
                                try
                                {
                                    // Customer, account payments and shipping are reloaded as in
                                    // TryRefundReceipt, with the same negation and the same
                                    // dropped exceptions.
                                    var customerOfReceiptByReceiptNumberDto =
                                             TransactionProxy
                                                 .GetCustomerOfReceiptByReceiptNumber(recNo);
                                    if (customerOfReceiptByReceiptNumberDto.CustomerId > 0)
                                    {
                                        salesTransaction.SetCustomerByCustomerID(customerOfReceiptByReceiptNumberDto
                                            .CustomerId);
                                        PosInstanceHelper.RefreshFooter();
                                        var customerAccountPaymentDto =
                                                 CustomerAccountPaymentProxy
                                                     .GetPaymentsByReceiptNumber(recNo);

                                        foreach (var customerAccountPayment in customerAccountPaymentDto)
                                        {
                                            var accountPaymentCharge =
                                                salesTransaction.AccountPaymentCharges.AddNew(customerAccountPayment.Amount);
                                            accountPaymentCharge.Amount *= -1;
                                        }
                                    }

                                }
                                catch (Exception)
                                {
                                    // ignored
                                }

                                try
                                {
                                    var shippingDto =
                                             ShippingProxy
                                                 .GetShippingByReceiptNumber(recNo);
                                    foreach (var shipDto in shippingDto)
                                    {
                                        if (shipDto.Charge > 0)
                                            salesTransaction.CreateShippingCharge(shipDto.Charge * -1, "مرجوعی");
                                    }
                                }
                                catch (Exception)
                                {
                                    // ignored
                                }

                                // Lines are added straight into SalesEntries of the SDK
                                // transaction, not through the AddLineItem command the refund
                                // uses.
                                var transactionEntriesDto =
                                         TransactionProxy
                                             .GetTransactionEntriesByReceiptNumber(recNo);

                                foreach (var tr in transactionEntriesDto)
                                {
                                    SharedObjects.OnTimeByPasPosScale = true;
                                    var transaction = Microsoft.Rms.Sdk.Business.PosServices.PosInstance.GetTransaction();
                                    // SetOnOrderQuantity is asked for each entry and decides which
                                    // quantity argument receives the receipt quantity: for a
                                    // quantity of 3, true gives Add(0, code, 0, 3, "", "") and
                                    // false gives Add(0, code, 3, 0, "", "").
                                    var shouldSetOnOrderQuantity = PosInstanceHelper.SetOnOrderQuantity(transaction);

                                    var salesEntry = transaction.SalesEntries.Add(
                                        0,
                                        tr.ItemLookupCode,
                                        shouldSetOnOrderQuantity ? 0 : tr.Quantity,
                                        shouldSetOnOrderQuantity ? tr.Quantity : 0,
                                        string.Empty,
                                        string.Empty);

                                    // Price, sales rep and row comment are set on the entry that
                                    // Add returned, so this loop does not depend on a current
                                    // line.
                                    salesEntry.SetPrice(tr.Price, true);
                                    if (tr.SalesRepID != null && tr.SalesRepID > 0)
                                    {
                                        salesEntry.LoadSalesRep((int)tr.SalesRepID);
                                    }
                                    salesEntry.Comment = tr.RowComment;
                                }

                                // Tender entries are fetched before printing is switched off, so
                                // if this lookup throws, the printer flags are still unchanged.
                                var tenderEntryDtos =
                                         TransactionProxy
                                             .GetTenderEntriesByReceiptNumber(recNo);

                                var currentTransaction = SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction;
                                var financialTransaction = currentTransaction as IFinancialTransaction;
                                if (financialTransaction != null)
                                if ((currentTransaction.Type == TransactionType.Sales))
                                {
                                    // The charge table is built and stored in
                                    // SharedObjects.TempCatchDatatable only when the transaction
                                    // is financial and of type Sales.
                                    SharedObjects.TempCatchDatatable = GetCatchDataTable(financialTransaction.Charges, servicepercent: 15);
                                }

                                // Receipt, kitchen and comment printing are switched off while the
                                // reversal is tendered and completed, and restored after, or before
                                // an early return below.
                                var printerState = SharedObjects.PrinterState;
                                var kitchenPrinterStatus = SharedObjects.KitchenPrinterStatus;
                                var printerCommentState = SharedObjects.PrinterCommentState;
                                SharedObjects.PrinterState = false;
                                SharedObjects.KitchenPrinterStatus = false;
                                SharedObjects.PrinterCommentState = false;
                                // Writes the same "^" receipt marker as the refund, directly on
                                // the transaction comment, before tendering starts.
                                SharedObjects.PosApplication.QueryInterface<IPosInstance>()
                                    .CurrentTransaction.Comment = SharedObjects.PosApplication
                                            .QueryInterface<IPosInstance>().CurrentTransaction.Comment.RemoverIdentiferContent("^");
                                SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction.Comment +=
                "^" + recNo + "^";


                                // Tendering starts before any payment is added, and each early
                                // return below leaves it started.
                                financialTransaction.StartTendering();
                                foreach (var tend in tenderEntryDtos)
                                {
                                    // The tender is matched by its own code, else by the first
                                    // method whose code contains the stored tender code.
                                    var paymentMethod = financialTransaction.PaymentMethods.FirstOrDefault(x => x.Code == tend.TenderCode)
                                        ?? financialTransaction.PaymentMethods.FirstOrDefault(x => x.Code.Contains(tend.TenderCode));
                                    // Entries with AdditionalDetailType 11 need the cashier's
                                    // confirmation and are then paid back through a cash-format
                                    // method instead of the matched one; all other entries use the
                                    // matched method.
                                    if (tend.AdditionalDetailType == 11)
                                    {
                                        if (YasnaMsgBox.VDialConfirmation("اطمینان از ویرایش تراکنش PC2POS", "مرجوعی تراکنش های PC2POS به صورت نقدی ثبت می گردد آیا با این وجود نسبت به ادامه فرایند ویرایش اطمینان دارید؟") !=
                                            SenaBox.Windows.Forms.VDialogResult.Yes)
                                        {
                                            // Declining leaves tendering started but not
                                            // completed.
                                            SharedObjects.PrinterState = printerState;
                                            SharedObjects.KitchenPrinterStatus = kitchenPrinterStatus;
                                            SharedObjects.PrinterCommentState = printerCommentState;
                                            return;
                                        }

                                        // The first payment method whose Format is Cash is used;
                                        // if there is none, an error is shown and the edit stops
                                        // after the printer flags are restored.
                                        var tenderPaymentMethod = financialTransaction.PaymentMethods.FirstOrDefault(x =>
                                            x.Format == PaymentMethodFormat.Cash);
                                        if (tenderPaymentMethod == null)
                                        {
                                            YasnaMsgBox.ShowError("نحوه پرداخت نقدی در سیستم تعریف نشده است");
                                            SharedObjects.PrinterState = printerState;
                                            SharedObjects.KitchenPrinterStatus = kitchenPrinterStatus;
                                            SharedObjects.PrinterCommentState = printerCommentState;
                                            return;
                                        }

                                        // The payment is the stored amount plus its rounding
                                        // error, negated: an amount of 99950 with a rounding error
                                        // of 50 gives a payment of -100000.
                                        var payment = tenderPaymentMethod.CreatePayment((tend.Amount + tend.RoundingError) * -1,
                                            tenderPaymentMethod.Description);
                                        financialTransaction.Payments.Add(payment);
                                    }
                                    else
                                    {
                                        // A tender whose code matches no payment method stops the
                                        // whole edit with an error naming its description;
                                        // payments already added for earlier tenders stay in the
                                        // transaction.
                                        if (paymentMethod == null)
                                        {
                                            YasnaMsgBox.ShowError("نحوه پرداخت " + tend.Description + " در سیستم تعریف نشده است");
                                            SharedObjects.PrinterState = printerState;
                                            SharedObjects.KitchenPrinterStatus = kitchenPrinterStatus;
                                            SharedObjects.PrinterCommentState = printerCommentState;
                                            return;
                                        }
                                        var payment = paymentMethod.CreatePayment((tend.Amount + tend.RoundingError) * -1,
                                            paymentMethod.Description);
                                        financialTransaction.Payments.Add(payment);
                                    }
                                }

                                // Reached only when every tender found a payment method and every
                                // type-11 tender was confirmed.
                                financialTransaction.CompleteTendering();
                                // Recalls the cache table on the shared pane object once tendering
                                // is complete.
                                SharedObjects.YasnaPaneSharedObject.RecallCacheTable();
                                // After completion, a second marker is written: the comment is
                                // passed through RemoverIdentiferContent with "#", and the receipt
                                // number is appended between two "#" marks.
                                SharedObjects.PosApplication.QueryInterface<IPosInstance>()
                                    .CurrentTransaction.Comment = SharedObjects.PosApplication
                                .QueryInterface<IPosInstance>().CurrentTransaction.Comment
                               .RemoverIdentiferContent("#");
                                SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction.Comment +=
                "#" + recNo + "#";

                                SharedObjects.PrinterState = printerState;
                                SharedObjects.KitchenPrinterStatus = kitchenPrinterStatus;
                                SharedObjects.PrinterCommentState = printerCommentState;
                            }

                            break;
                        }
                    case ReceiptNumberSequence.GiveService:
                        break;
                    case ReceiptNumberSequence.Return:
                        break;
                    case ReceiptNumberSequence.TransferFrom:
                        break;
                    case ReceiptNumberSequence.TransferTo:
                        break;
                    case ReceiptNumberSequence.SubmitCash:
                        break;
                    case ReceiptNumberSequence.GiveBackCash:
                        break;
                    case ReceiptNumberSequence.PickupAsset:
                        break;
                    case ReceiptNumberSequence.DropAsset:
                        break;
                    case ReceiptNumberSequence.DropPayout:
                        {
                            try
                            {
                                // A drop payout receipt is edited by refunding it and then letting
                                // the cashier enter it again in the cash payout pane.
                                var dropPayOut = DropPayoutProxy.GetDropPayoutByReceiptNumber(recNo);
                                // If no drop payout is found for the receipt, nothing happens and
                                // no message is shown.
                                if (dropPayOut.Any())
                                {
                                    // Only the first drop payout found supplies the prefilled
                                    // values.
                                    var dpDto = dropPayOut.First();
                                    DropPayoutProxy
                                                 .RefundDropPayout(new RefundDropPayoutDto
                                                 {
                                                     RegisterId = SharedObjects.CurrentBatch
                                                         .RegisterID,
                                                     BatchNumber = SharedObjects.CurrentBatch
                                                         .BatchNumber,
                                                     ReceiptNumber = recNo,
                                                     StoreNumber = SharedObjects.StoreNumber
                                                 });
                                    // The pane is prefilled with the payout's amount and comment
                                    // and with the sub ledger and detail ledger read from its
                                    // Recipient text; either ledger is null when the text gives no
                                    // usable id.
                                    ProxyHelper.ShowCashPayOutPane(dpDto.Amount,
                                        GetSubLedgerFromRecipient(dpDto.Recipient),
                                        GetDetailLedgerFromRecipient(dpDto.Recipient), dpDto.Comment);
                                    PosInstanceHelper.RefreshUI();
                                }
                            }
                            catch (Exception)
                            {
                                // As in the refund, any failure here, including one from the pane
                                // call, shows the not-found message.
                                YasnaMsgBox.ShowError("فاکتور مورد نظر شما یافت نشد");
                            }

                            break;
                        }
                    case ReceiptNumberSequence.VoidDropPayout:
                        break;
                    case ReceiptNumberSequence.DailyReport:
                        break;
                    case ReceiptNumberSequence.SalesRepReport:
                        break;
                    case ReceiptNumberSequence.NavigationPane:
                        break;
                    case ReceiptNumberSequence.BeginningDrop:
                        break;
                    case ReceiptNumberSequence.EndDropFinalize:
                        break;
                    case ReceiptNumberSequence.CouponChargePay:
                        break;
                    case ReceiptNumberSequence.PageReceipt:
                        break;
                    case ReceiptNumberSequence.ExtraMallFee:
                        break;
                    case ReceiptNumberSequence.ZRead:
                        break;
                    case ReceiptNumberSequence.XRead:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // Runs after every handled type, but is skipped when an exception jumps to the
                // catch.
                PosInstanceHelper.RefreshUI();
            }
            catch (Exception ex)
            {
                YasnaMsgBox.ShowError(ex.Message);
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
        }

        /// <summary>
        /// Turns a transaction's sales charges into a table named "Tender" with one row per sales
        /// charge. Amounts are stored as absolute values, so a refund line with a due quantity of
        /// -2 and a charge per unit of -5000 appears as 2 and 5000.
        /// </summary>
        public static DataTable GetCatchDataTable(IEnumerable<ICharge> charges, bool isserviceenabled = false, short servicepercent = 15)
        {
            // The table is created outside the try so the catch can return it with whatever
            // columns and rows were added before the failure.
            var tbl = new DataTable("Tender");
            try
            {
                tbl.Columns.Add("Description", typeof(string));
                tbl.Columns.Add("Comments", typeof(string));
                tbl.Columns.Add("Additional", typeof(string));
                tbl.Columns.Add("LookupCode", typeof(string));
                tbl.Columns.Add("FullChargePerUnit", typeof(decimal));
                tbl.Columns.Add("ChargePerUnit", typeof(decimal));
                tbl.Columns.Add("Tax", typeof(decimal));
                tbl.Columns.Add("Quantity", typeof(decimal));
                tbl.Columns.Add("IsChanged", typeof(bool));

                tbl.Columns.Add("Service", typeof(decimal));
                // Enumerating a null charges argument throws, and the catch then returns the table
                // with its columns and no rows.
                foreach (var charg in charges)
                {
                    // Charges that are not ISalesCharge are skipped, so other kinds of charge
                    // never appear in the table.
                    if (!(charg is ISalesCharge)) continue;

                    var dr = tbl.NewRow();
                    var salesCharge = charg as ISalesCharge;
                    dr["Description"] = salesCharge.Description;
                    dr["Comments"] = salesCharge.Comment;
                    // A null Item throws here, and the table is returned holding only the rows
                    // added before this charge.
                    dr["LookupCode"] = salesCharge.Item.LookupCode;
                    dr["FullChargePerUnit"] = Math.Abs(salesCharge.Due.FullChargePerUnit);
                    dr["ChargePerUnit"] = Math.Abs(salesCharge.Due.ChargePerUnit);
                    dr["Tax"] = Math.Abs(salesCharge.Due.TaxAmount);
                    dr["Quantity"] = Math.Abs(salesCharge.Due.Quantity);
                    // IsChanged records whether the cashier set the price by hand.
                    dr["IsChanged"] = salesCharge.IsPriceSetByCashier;

                    // The row is added only when the stored FullChargePerUnit value gives
                    // non-blank text.
                    if (dr["FullChargePerUnit"].ToString().Trim() != "")
                        tbl.Rows.Add(dr);
                }

                return tbl;
            }
            catch (Exception ex)
            {
                // Logs the error and returns the partial table, so callers get a table instead of
                // an exception.
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
                return tbl;
            }
        }

        /// <summary>
        ///  Detail Ledger Code
        /// </summary>
        /// <param name="dpRecipient"> recipient text holding the detail ledger id</param>
        /// <returns>detail ledger</returns>
        private static DetailLedgerDto GetDetailLedgerFromRecipient(string dpRecipient)
        {
            try
            {
                // The text that Common.Matcher.Find returns for "@" is used as the detail ledger
                // id; an empty result gives null without a lookup.
                var output = Common.Matcher.Find(dpRecipient, "@");
                if (string.IsNullOrEmpty(output))
                    return null;

                // A result that is not a whole number makes Convert.ToInt32 throw; that failure,
                // like a failing lookup, is logged and null is returned.
                return DetailLedgerProxy.GetById(Convert.ToInt32(output));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Works like GetDetailLedgerFromRecipient, using "#" instead of "@" to find the id and
        /// looking up a sub ledger.
        /// </summary>
        private static SubLedgerDto GetSubLedgerFromRecipient(string dpRecipient)
        {
            try
            {
                var output = Common.Matcher.Find(dpRecipient, "#");
                if (string.IsNullOrEmpty(output))
                    return null;

                // Non-numeric text or a failed lookup is logged and returns null, as in the detail
                // ledger version.
                return SubLedgerProxy.GetById(Convert.ToInt32(output));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Serializes a PaymentData to an XML string with an XmlSerializer built for the object's
        /// runtime type, so a derived type's members are written too.
        /// </summary>
        private static string GetXmlData(PaymentData paymentData)
        {
            try
            {
                var xs = new XmlSerializer(paymentData.GetType());
                using (var sw = new StringWriter())
                {
                    xs.Serialize(sw, paymentData);
                    return sw.ToString();
                }
            }
            catch (Exception ex)
            {
                // Any serialization failure, including a null paymentData failing at GetType, is
                // logged and turned into an empty string instead of an exception.
                LogHelper.Instance.GetSmartSession("ReceiptHelper").LogException(ex);
            }
            return "";
        }
    }
}
