// Stand-in for the POS host program (not rebuilt): one in-memory POS with an item catalogue,
// payment methods, a tax rate and the current transaction. Its add-in views (IPosInstance, ISales,
// ...) and host views (HostViews ISales, IOrder) all meet the same objects.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Rms.AddInViews;
using Microsoft.Rms.AddInViews.Business;
using Microsoft.Rms.AddInViews.ErrorHandling;
using Microsoft.Rms.Business.Enumerations;

namespace Microsoft.Rms.Sdk.Business
{
    public class PosInstance : IPosInstance, IApplication
    {
        private int _lastRecallId;

        /// <summary>Opens the POS with a new sale; it becomes the host's PosServices.PosInstance.</summary>
        public PosInstance()
        {
            UI.Navigation.Pos.Globals.PosServices.PosInstance = this;
            CurrentTransaction = new Sale(this);
        }

        public List<Item> Items { get; } = new List<Item>();
        public List<PaymentMethod> PaymentMethods { get; } = new List<PaymentMethod>();
        public decimal TaxRate { get; set; }
        /// <summary>While true, the database can't be reached and no new transaction opens.</summary>
        public bool DatabaseOffline { get; set; }
        /// <summary>The customer display's texts by id; null while no display is connected.</summary>
        public Dictionary<int, string> CustomerDisplay { get; set; }
        public Dictionary<string, Transaction> HeldTransactions { get; } = new Dictionary<string, Transaction>();
        /// <summary>The transactions whose tendering was completed.</summary>
        public List<Transaction> Journal { get; } = new List<Transaction>();
        public int Refreshes { get; private set; }
        public Transaction CurrentTransaction { get; set; }

        ITransaction IPosInstance.CurrentTransaction => CurrentTransaction;

        public T QueryInterface<T>() where T : class => this as T;

        public Transaction GetTransaction() => CurrentTransaction;

        public void InitializeNewTransaction()
        {
            if (DatabaseOffline) throw new GatewayException("The database is offline.");
            CurrentTransaction = new Sale(this);
        }

        public void RefreshUI() => Refreshes++;

        internal string Hold(Transaction transaction, string comment)
        {
            transaction.Comment = comment;
            transaction.RecallID = ++_lastRecallId;
            var recallId = transaction.RecallID.ToString();
            HeldTransactions.Add(recallId, transaction);
            InitializeNewTransaction();
            return recallId;
        }
    }

    public abstract class Transaction : IFinancialTransaction
    {
        protected Transaction(PosInstance pos)
        {
            Pos = pos;
            SalesEntries = new SalesEntries(this);
        }

        internal PosInstance Pos { get; }
        public SalesEntries SalesEntries { get; }
        public List<Charge> ShippingCharges { get; } = new List<Charge>();
        public AccountPaymentCharges AccountPaymentCharges { get; } = new AccountPaymentCharges();
        public int CustomerID { get; private set; }
        public string Comment { get; set; } = "";
        public int RecallID { get; set; }
        public bool IsOrderPickup { get; set; }
        public TransactionTypeEnum TransactionType { get; set; }
        public bool IsOrder => this is Order;
        public AddInViews.Business.TransactionType Type =>
            IsOrder ? AddInViews.Business.TransactionType.Order : AddInViews.Business.TransactionType.Sales;
        public bool IsTendering { get; private set; }
        public IList<IPayment> Payments { get; } = new List<IPayment>();
        public IEnumerable<IPaymentMethod> PaymentMethods => Pos.PaymentMethods;
        public IEnumerable<ICharge> Charges =>
            SalesEntries.Cast<ICharge>().Concat(ShippingCharges).Concat(AccountPaymentCharges);

        /// <summary>The lines with their tax, the shipping and the account payments.</summary>
        public decimal Total =>
            SalesEntries.Sum(e => e.ExtendedPrice + e.TaxAmount) + Charges.OfType<Charge>().Sum(c => c.Amount);

        public void SetCustomerByCustomerID(int customerId) => CustomerID = customerId;

        public void CreateShippingCharge(decimal amount, string comment) =>
            ShippingCharges.Add(new Charge(comment, amount));

        public void StartTendering() => IsTendering = true;

        public void CompleteTendering()
        {
            IsTendering = false;
            Pos.Journal.Add(this);
        }
    }

    public class Sale : Transaction, ISales, HostViews.Business.ISales
    {
        public Sale(PosInstance pos) : base(pos) { }

        public string PutOnHold(string comment) => Pos.Hold(this, comment);
    }

    public class Order : Transaction, HostViews.Business.IOrder
    {
        public Order(PosInstance pos) : base(pos) { }
    }

    public class SalesEntries : List<SalesEntry>
    {
        private readonly Transaction _transaction;

        internal SalesEntries(Transaction transaction)
        {
            _transaction = transaction;
        }

        /// <summary>Adds the catalogue item with the lookup code as the current line.</summary>
        public SalesEntry Add(int itemId, string lookupCode, double quantity, double quantityOnOrder,
            string serialNumber, string comment)
        {
            var item = _transaction.Pos.Items.FirstOrDefault(i => i.LookupCode == lookupCode)
                ?? throw new ArgumentException($"Item '{lookupCode}' is not in the catalogue.");
            var entry = _transaction.IsOrder
                ? (SalesEntry)new OrderItemCharge(_transaction, item)
                : new SalesCharge(_transaction, item);
            entry.Quantity = quantity;
            entry.QuantityOnOrder = quantityOnOrder;
            entry.Comment = comment;
            Add(entry);
            return entry;
        }
    }

    /// <summary>A line of the transaction: it is its own charge and its own due portion.</summary>
    public abstract class SalesEntry : ICharge, IChargePortion
    {
        private readonly Transaction _transaction;
        private readonly Item _item;

        protected SalesEntry(Transaction transaction, Item item)
        {
            _transaction = transaction;
            _item = item;
            Price = item.Price;
            IsTaxEnabled = item.Taxable;
        }

        public IItem Item => _item;
        public string LookupCode => _item.LookupCode;
        public string Description => _item.Description;
        public bool IsTaxable => _item.Taxable;
        public bool IsTaxEnabled { get; set; }
        public double Quantity { get; internal set; }
        public double QuantityOnOrder { get; internal set; }
        public decimal Price { get; private set; }
        public bool IsPriceSetByCashier { get; private set; }
        public ISalesRep SalesRep { get; private set; }
        public string Comment { get; set; }
        public IChargePortion Due => this;
        public ICharge Charge => this;
        public decimal FullChargePerUnit => Price;
        public decimal ChargePerUnit => Price;
        public decimal ExtendedPrice => Price * (decimal)(Quantity + QuantityOnOrder);
        public decimal TaxAmount => IsTaxEnabled ? Math.Round(ExtendedPrice * _transaction.Pos.TaxRate, 2) : 0;

        public void SetPrice(decimal price, bool setByCashier)
        {
            Price = price;
            IsPriceSetByCashier = setByCashier;
        }

        public void LoadSalesRep(int salesRepId) => SalesRep = new SalesRep(salesRepId);
    }

    public class SalesCharge : SalesEntry, ISalesCharge
    {
        public SalesCharge(Transaction transaction, Item item) : base(transaction, item) { }
    }

    public class OrderItemCharge : SalesEntry, IOrderItemCharge
    {
        public OrderItemCharge(Transaction transaction, Item item) : base(transaction, item) { }
    }

    /// <summary>A shipping or account-payment charge.</summary>
    public class Charge : ICharge
    {
        public Charge(string description, decimal amount)
        {
            Description = description;
            Amount = amount;
        }

        public string Description { get; }
        public decimal Amount { get; set; }
    }

    public class AccountPaymentCharges : List<Charge>
    {
        public Charge AddNew(decimal amount)
        {
            var charge = new Charge("Account payment", amount);
            Add(charge);
            return charge;
        }
    }

    public class Item : IItem
    {
        public Item(string lookupCode, string description, decimal price, bool taxable)
        {
            LookupCode = lookupCode;
            Description = description;
            Price = price;
            Taxable = taxable;
        }

        public string LookupCode { get; }
        public string Description { get; }
        public decimal Price { get; }
        public bool Taxable { get; }
    }

    public class SalesRep : ISalesRep
    {
        public SalesRep(int id)
        {
            ID = id;
        }

        public int ID { get; }
    }

    public class PaymentMethod : IPaymentMethod
    {
        public PaymentMethod(string code, string description, PaymentMethodFormat format)
        {
            Code = code;
            Description = description;
            Format = format;
        }

        public string Code { get; }
        public string Description { get; }
        public PaymentMethodFormat Format { get; }

        public IPayment CreatePayment(decimal amount, string description) => new Payment(this, amount, description);
    }

    public class Payment : IPayment
    {
        public Payment(IPaymentMethod method, decimal amount, string description)
        {
            Method = method;
            Amount = amount;
            Description = description;
        }

        public IPaymentMethod Method { get; }
        public decimal Amount { get; }
        public string Description { get; }
    }
}

namespace Microsoft.Rms.Sdk.Business.PosServices
{
    /// <summary>Static access to the host's current transaction and line.</summary>
    public static class PosInstance
    {
        public static Transaction GetTransaction() =>
            UI.Navigation.Pos.Globals.PosServices.PosInstance.GetTransaction();

        public static SalesEntry GetCurrentLineItem() => GetTransaction().SalesEntries.LastOrDefault();
    }
}
