/*
 * Sets up an in-memory POS with two catalogue items, a cash payment method, an open batch, store 1
 * and the refund-by-receipt access. It then stores one sold receipt under a receipt number, asks
 * PosReceiptHelper.RefundRecNo to refund it, and prints the POS's current transaction. The setup
 * must come first, because ProxyHelper and AccessHelper reach the POS and the accesses only
 * through SharedObjects.
 */
using System;
using Dallerel.Enums.Authorization;
using Dallerel.Helper.MicrosoftHelper;
using Dallerel.Models.Dto.Sale.Batch;
using Dallerel.Models.Dto.Sale.Tender;
using Dallerel.Models.Dto.Sale.Transaction;
using Dallerel.Singleton;
using Microsoft.Rms.AddInViews.Business;
using Microsoft.Rms.Sdk.Business;
using YasnaServiceProxy;

/// <summary>Plays the POS host's part: loads the add-in's helpers and refunds one sold receipt.</summary>
internal static class Program
{
    private static void Main()
    {
        // Constructing the POS also makes it PosServices.PosInstance, which the static PosInstance
        // helpers read.
        var pos = new PosInstance { TaxRate = 0.09m };
        pos.Items.Add(new Item("A100", "Shirt", 1000m, true));
        pos.Items.Add(new Item("B200", "Bread", 500m, false));
        pos.PaymentMethods.Add(new PaymentMethod("CASH", "Cash", PaymentMethodFormat.Cash));
        SharedObjects.PosApplication = pos;
        SharedObjects.CurrentBatch = new BatchDto { RegisterID = 1, BatchNumber = 12 };
        SharedObjects.StoreNumber = 1;
        SharedObjects.CashierAccesses.Add(AccessType.RefundByReceipt);

        const string recNo = "10010001010042";
        var receipt = new SoldReceipt { CustomerId = 7 };
        receipt.Entries.Add(new TransactionEntryDto { ItemLookupCode = "A100", Quantity = 2, Price = 900m, SalesRepID = 3, RowComment = "gift" });
        receipt.Entries.Add(new TransactionEntryDto { ItemLookupCode = "B200", Quantity = 1, Price = 500m });
        // 2462 is the receipt's full total: 2 × 900 = 1800, plus 9% tax of 162 on the taxable
        // shirt, plus 500 for the untaxed bread.
        receipt.Tenders.Add(new TenderEntryDto { TenderCode = "CASH", Description = "Cash", Amount = 2462m });
        ServiceStore.Receipts[recNo] = receipt;

        PosReceiptHelper.RefundRecNo(recNo, false);

        var sale = pos.CurrentTransaction;
        foreach (var line in sale.SalesEntries)
            Console.WriteLine($"{line.LookupCode} {line.Description,-6} {line.Quantity,3} x {line.Price,6:0.00}  rep {line.SalesRep?.ID}  {line.Comment}");
        Console.WriteLine($"Total:    {sale.Total:0.00}");
        Console.WriteLine($"Customer: {sale.CustomerID}");
        Console.WriteLine($"Comment:  {sale.Comment}");
    }
}
