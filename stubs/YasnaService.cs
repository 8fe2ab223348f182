// Stand-in for the vendor's service and its proxies (a server that can't be had): receipts are
// kept in memory by receipt number, as they were sold; the example and the tests fill the store.
// The one-time-password check of the sign-in service is not rebuilt: it refuses every code.
using System;
using System.Collections.Generic;
using System.Linq;
using Dallerel.Models.Dto.Accounting.DetailLedger;
using Dallerel.Models.Dto.Accounting.SubLedger;
using Dallerel.Models.Dto.Sale.CustomerAccountPayment;
using Dallerel.Models.Dto.Sale.DropPayout;
using Dallerel.Models.Dto.Sale.Shipping;
using Dallerel.Models.Dto.Sale.Tender;
using Dallerel.Models.Dto.Sale.Transaction;

namespace YasnaServiceProxy
{
    /// <summary>A receipt as it was sold.</summary>
    public class SoldReceipt
    {
        public int CustomerId { get; set; }
        public List<TransactionEntryDto> Entries { get; } = new List<TransactionEntryDto>();
        public List<TenderEntryDto> Tenders { get; } = new List<TenderEntryDto>();
        public List<CustomerAccountPaymentDto> AccountPayments { get; } = new List<CustomerAccountPaymentDto>();
        public List<ShippingDto> Shippings { get; } = new List<ShippingDto>();
        public List<DropPayoutDto> DropPayouts { get; } = new List<DropPayoutDto>();
        /// <summary>The refund of the receipt's payout, once it is made.</summary>
        public RefundDropPayoutDto PayoutRefund { get; set; }
    }

    public static class ServiceStore
    {
        public static Dictionary<string, SoldReceipt> Receipts { get; } = new Dictionary<string, SoldReceipt>();
        public static Dictionary<int, SubLedgerDto> SubLedgers { get; } = new Dictionary<int, SubLedgerDto>();
        public static Dictionary<int, DetailLedgerDto> DetailLedgers { get; } = new Dictionary<int, DetailLedgerDto>();
        /// <summary>The payouts recorded through DropPayoutProxy.AddDropPayout.</summary>
        public static List<DropPayoutDto> NewDropPayouts { get; } = new List<DropPayoutDto>();

        internal static SoldReceipt Get(string receiptNumber) =>
            Receipts.TryGetValue(receiptNumber, out var receipt)
                ? receipt
                : throw new KeyNotFoundException($"Receipt {receiptNumber} was not found.");

        internal static List<T> Find<T>(string receiptNumber, Func<SoldReceipt, List<T>> list) =>
            Receipts.TryGetValue(receiptNumber, out var receipt) ? list(receipt).ToList() : new List<T>();
    }
}

namespace YasnaServiceProxy.Sale.Transaction
{
    public static class TransactionProxy
    {
        public static CustomerOfReceiptByReceiptNumberDto GetCustomerOfReceiptByReceiptNumber(string receiptNumber) =>
            new CustomerOfReceiptByReceiptNumberDto { CustomerId = ServiceStore.Get(receiptNumber).CustomerId };

        /// <summary>The lines ready to reverse the sale: their quantities negated.</summary>
        public static List<TransactionEntryDto> GetTransactionEntriesByReceiptNumber(string receiptNumber) =>
            ServiceStore.Find(receiptNumber, r => r.Entries).Select(e => new TransactionEntryDto
            {
                ItemLookupCode = e.ItemLookupCode,
                Quantity = -e.Quantity,
                Price = e.Price,
                SalesRepID = e.SalesRepID,
                RowComment = e.RowComment
            }).ToList();

        public static List<TenderEntryDto> GetTenderEntriesByReceiptNumber(string receiptNumber) =>
            ServiceStore.Find(receiptNumber, r => r.Tenders);
    }
}

namespace YasnaServiceProxy.Sale.CustomerAccountPayment
{
    public static class CustomerAccountPaymentProxy
    {
        public static List<CustomerAccountPaymentDto> GetPaymentsByReceiptNumber(string receiptNumber) =>
            ServiceStore.Find(receiptNumber, r => r.AccountPayments);
    }
}

namespace YasnaServiceProxy.Sale.Shipping
{
    public static class ShippingProxy
    {
        public static List<ShippingDto> GetShippingByReceiptNumber(string receiptNumber) =>
            ServiceStore.Find(receiptNumber, r => r.Shippings);
    }
}

namespace YasnaServiceProxy.Sale.DropPayout
{
    public static class DropPayoutProxy
    {
        public static List<DropPayoutDto> GetDropPayoutByReceiptNumber(string receiptNumber) =>
            ServiceStore.Find(receiptNumber, r => r.DropPayouts);

        /// <summary>Refunds the receipt's payout once and gives back its tender entries.</summary>
        public static List<TenderEntryDto> RefundDropPayout(RefundDropPayoutDto refund)
        {
            var receipt = ServiceStore.Get(refund.ReceiptNumber);
            if (receipt.PayoutRefund != null)
                throw new InvalidOperationException($"The payout of receipt {refund.ReceiptNumber} is already refunded.");
            receipt.PayoutRefund = refund;
            return receipt.Tenders.ToList();
        }

        public static void AddDropPayout(DropPayoutDto dropPayout) => ServiceStore.NewDropPayouts.Add(dropPayout);
    }
}

namespace YasnaServiceProxy.Accounting.DetailLedger
{
    public static class DetailLedgerProxy
    {
        public static DetailLedgerDto GetById(int id) => ServiceStore.DetailLedgers[id];
    }
}

namespace YasnaServiceProxy.Accounting.SubLedger
{
    public static class SubLedgerProxy
    {
        public static SubLedgerDto GetById(int id) => ServiceStore.SubLedgers[id];
    }
}

namespace YasnaServiceProxy.Accounting.Authentication
{
    public static class AuthenticationProxy
    {
        /// <summary>The sign-in service is not rebuilt: every one-time password is refused.</summary>
        public static bool VerifyOtp(string code) => false;
    }
}
