/*
 * Wraps the point-of-sale instance's current transaction and its individual charges. Static
 * members reach the active transaction through the shared POS application or PosServices. With
 * them you can read or change its comment, put a sale on hold, start a new transaction, read its
 * total and copy its sales entries into DTOs. Instances are built from a sales or order-item
 * charge by FromCharge and record the charge portion's quantity when built. They also count
 * non-tax coupons, switching the charge's tax flag whenever that count crosses zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dallerel.Models.Dto.Microsoft.Transaction;
using Dallerel.Models.Model;
using Dallerel.Singleton;
using Dallerel.Utility;
using Microsoft.Rms.AddInViews.Business;
using Microsoft.Rms.AddInViews.ErrorHandling;
using Microsoft.Rms.Business.Enumerations;
using Microsoft.Rms.Sdk.Business;
using Microsoft.Rms.Sdk.MultistepOperations.Transactions;
using Microsoft.Rms.UI.Navigation.Pos.Globals;
using SORules;

namespace Dallerel.Helper.MicrosoftHelper
{
    public class PosInstanceHelper
    {
        /// <summary>
        /// Starts at 0, so the first positive value assigned to AppliedNonTaxCoupons turns tax off.
        /// </summary>
        private int _appliedNonTaxCoupons;
        /// <summary>
        /// Written only through the Due setter, so CachedQuantity is refreshed together with it.
        /// </summary>
        private IChargePortion _due;

        public static void RefreshUI()
        {
            SharedObjects.PosApplication.QueryInterface<IPosInstance>().RefreshUI();
        }

        /// <summary>
        /// Due is assigned through its setter, which reads due.Quantity, so due must not be null.
        /// </summary>
        public PosInstanceHelper(IItem item, IChargePortion due, ISalesRep salesRep)
        {
            Item = item;
            Due = due;
            SalesRep = salesRep;
        }

        /// <summary>
        /// Sales charges are tried first, then order-item charges; any other charge type, or a null
        /// charge, gives null.
        /// </summary>
        public static PosInstanceHelper FromCharge(ICharge charge)
        {
            var salesCharge = charge as ISalesCharge;
            if (salesCharge != null)
            {
                return new PosInstanceHelper(salesCharge.Item, salesCharge.Due,
                   salesCharge.SalesRep);
            }
            var orderItemCharge = charge as IOrderItemCharge;
            if (orderItemCharge != null)
            {
                return new PosInstanceHelper(orderItemCharge.Item, orderItemCharge.Due,
                    orderItemCharge.SalesRep);
            }
            return null;
        }

        /// <summary>
        /// Tax is enabled only when the charge reports itself taxable, so passing true never taxes
        /// a non-taxable charge; charges of neither supported type are left unchanged.
        /// </summary>
        private void SetTax(bool value)
        {
            var salesCharge = Charge as ISalesCharge;
            if (salesCharge != null)
            {
                salesCharge.IsTaxEnabled = value && salesCharge.IsTaxable;
            }
            else
            {
                var orderItemCharge = Charge as IOrderItemCharge;
                if (orderItemCharge != null)
                {
                    orderItemCharge.IsTaxEnabled = value && orderItemCharge.IsTaxable;
                }
            }
        }

        /// <summary>
        /// Tax changes only when the count crosses zero: 0 to 2 disables tax, 2 to 3 does nothing,
        /// and 3 to 0 re-enables it; assigning the current value returns early.
        /// </summary>
        public int AppliedNonTaxCoupons
        {
            get { return _appliedNonTaxCoupons; }
            set
            {
                if (_appliedNonTaxCoupons == value) return;

                if ((_appliedNonTaxCoupons <= 0) && (value > 0))
                {
                    SetTax(false);
                }
                else if ((_appliedNonTaxCoupons > 0) && !(value > 0))
                {
                    SetTax(true);
                }
                _appliedNonTaxCoupons = value;

            }
        }

        /// <summary>
        /// The quantity at the start of a transaction operation.
        /// </summary>
        public double CachedQuantity { get; set; }

        /// <summary>
        /// Read from Due on every access, so it always reflects the charge the portion currently
        /// points to.
        /// </summary>
        public ICharge Charge
        {
            get { return Due.Charge; }
        }

        public IChargePortion Due
        {
            get { return _due; }
            private set
            {
                _due = value;
                CachedQuantity = _due.Quantity;
            }
        }

        /// <summary>
        /// Returns the salesRep associated to the charge.
        /// </summary>
        public ISalesRep SalesRep { get; private set; }

        /// <summary>
        /// The double quantity is converted to decimal before multiplying; for example 2.5 units at
        /// 4.00 each gives 10.00.
        /// </summary>
        public decimal FullChargeTimesQuantity
        {
            get
            {
                var quantity = (decimal)Due.Quantity;
                return Due.FullChargePerUnit * quantity;
            }
        }

        public IItem Item { get; private set; }

        /// <summary>
        /// True for an order that is not a pickup, unless it is a pickup cancellation that was not
        /// recalled. For example, such a cancellation with RecallID 0 gives false, and with
        /// RecallID 5 gives true.
        /// </summary>
        public static bool SetOnOrderQuantity(Transaction transaction)
        {
            return transaction.IsOrder && !transaction.IsOrderPickup &&
                (transaction.TransactionType != TransactionTypeEnum.POSOrderPickupCancellation
                || transaction.RecallID != 0);
        }

        public static void RefreshFooter(Control control = null)
        {
            SharedObjects.RefreshRequest(control);
        }

        public static void SetComment(string comment)
        {
            SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction.Comment = comment;
        }

        public static string GetComment()
        {
            return SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction.Comment;
        }

        public static void AddComment(string comment)
        {
            // Appends without any separator, so callers must include their own spacing.
            SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction.Comment += comment;
        }

        public static string PutOnHold(string comments)
        {
            // Direct cast, so a current transaction that is not ISales raises InvalidCastException
            // instead of being skipped.
            var tr = (ISales)SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction;
            return tr.PutOnHold(comments);

        }

        /// <summary>
        /// Adds each trimmed sales-charge comment not already in the list, keeping the order in
        /// which they are first seen. Nothing is added when the current transaction is not ISales.
        /// </summary>
        public static void FillComments(List<string> comments)
        {
            var transaction = SharedObjects.PosApplication.QueryInterface<IPosInstance>().CurrentTransaction as ISales;

            if(transaction==null) return;
            foreach (var charge in transaction.Charges)
            {
                var iCharge = charge as ISalesCharge;
                // A charge that is not ISalesCharge yields null here, and the emptiness check
                // below skips it.
                string com = iCharge?.Comment.Trim();
                if (string.IsNullOrEmpty(com))
                {
                    continue;
                }

                if (!comments.Contains(com)) comments.Add(com);
            }
        }
        /// <summary>
        /// Only sales and order transactions are handled, and any other current transaction is
        /// ignored. Both branches turn a GatewayException into a PosException with
        /// TransInitializationFailed. They then run ReactToSoRulesError before refreshing the UI.
        /// </summary>
        public static void CreateNewTransaction()
        {
            switch (PosServices.PosInstance.CurrentTransaction)
            {
                case Microsoft.Rms.HostViews.Business.ISales _:
                    PosInstance POSInstance = PosServices.PosInstance;
                    try
                    {
                        POSInstance.InitializeNewTransaction();
                    }
                    catch (GatewayException)
                    {
                        throw new PosException(PosErrorCodes.TransInitializationFailed, "Cannot access the database.");
                    }
                    TransactionBusinessRules.ReactToSoRulesError();
                    POSInstance.RefreshUI();
                    break;
                case Microsoft.Rms.HostViews.Business.IOrder _:
                    PosInstance pInstance = PosServices.PosInstance;
                    try
                    {
                        pInstance.InitializeNewTransaction();
                    }
                    catch (GatewayException)
                    {
                        throw new PosException(PosErrorCodes.TransInitializationFailed, "Cannot access the database.");
                    }
                    TransactionBusinessRules.ReactToSoRulesError();
                    pInstance.RefreshUI();
                    break;
            }
        }

        public static decimal GetCurrentTotal()
        {
            return PosServices.PosInstance.GetTransaction().Total;
        }

        /// <summary>
        /// Copies price, comment, lookup code, quantity and description from each sales entry, in
        /// transaction order; a transaction with no entries yields an empty list.
        /// </summary>
        public static List<SalesEntriyDto> GetCurrentSalesEntries()
        {
            var list = new List<SalesEntriyDto>();
            var trans = PosServices.PosInstance.GetTransaction();
            foreach (var salesEntry in trans.SalesEntries)
            {
                list.Add(new SalesEntriyDto()
                {
                    Price=salesEntry.Price,
                    Comment = salesEntry.Comment,
                    LookupCode = salesEntry.LookupCode,
                    Quantity = salesEntry.Quantity,
                    Description = salesEntry.Description
                });
            }

            return list;

        }

        public static bool IsPosScaleEnabled()
        {
          return   State.StoreOptions.EltarelPos.EltarelScale.IsPosScaleEnabled;
        }
    }
}
