// Stand-in for the POS host's SDK (not rebuilt): the add-in and host views, error types and enums
// that the add-in's code uses. The classes in PosHost.cs implement them over one in-memory POS.
using System;
using System.Collections.Generic;
using Microsoft.Rms.AddInViews.Business;

namespace Microsoft.Rms.AddInViews
{
    /// <summary>The host's application object, handed to the add-in when it is loaded.</summary>
    public interface IApplication
    {
        T QueryInterface<T>() where T : class;
    }
}

namespace Microsoft.Rms.AddInViews.Business
{
    public enum TransactionType { Sales, Order }

    public enum PaymentMethodFormat { Cash, Card }

    public interface IPosInstance
    {
        ITransaction CurrentTransaction { get; }
        void RefreshUI();
    }

    public interface ITransaction
    {
        TransactionType Type { get; }
        string Comment { get; set; }
    }

    public interface IFinancialTransaction : ITransaction
    {
        IEnumerable<ICharge> Charges { get; }
        IEnumerable<IPaymentMethod> PaymentMethods { get; }
        IList<IPayment> Payments { get; }
        void StartTendering();
        void CompleteTendering();
    }

    public interface ISales : IFinancialTransaction
    {
        Microsoft.Rms.Sdk.Business.AccountPaymentCharges AccountPaymentCharges { get; }
        void SetCustomerByCustomerID(int customerId);
        void CreateShippingCharge(decimal amount, string comment);
        string PutOnHold(string comment);
    }

    public interface ICharge
    {
        string Description { get; }
    }

    public interface ISalesCharge : ICharge
    {
        IItem Item { get; }
        IChargePortion Due { get; }
        ISalesRep SalesRep { get; }
        bool IsTaxable { get; }
        bool IsTaxEnabled { get; set; }
        bool IsPriceSetByCashier { get; }
        string Comment { get; }
    }

    public interface IOrderItemCharge : ICharge
    {
        IItem Item { get; }
        IChargePortion Due { get; }
        ISalesRep SalesRep { get; }
        bool IsTaxable { get; }
        bool IsTaxEnabled { get; set; }
    }

    public interface IChargePortion
    {
        ICharge Charge { get; }
        double Quantity { get; }
        decimal FullChargePerUnit { get; }
        decimal ChargePerUnit { get; }
        decimal TaxAmount { get; }
    }

    public interface IItem
    {
        string LookupCode { get; }
    }

    public interface ISalesRep
    {
        int ID { get; }
    }

    public interface IPaymentMethod
    {
        string Code { get; }
        string Description { get; }
        PaymentMethodFormat Format { get; }
        IPayment CreatePayment(decimal amount, string description);
    }

    public interface IPayment
    {
        IPaymentMethod Method { get; }
        decimal Amount { get; }
        string Description { get; }
    }
}

namespace Microsoft.Rms.HostViews.Business
{
    public interface ISales { }

    public interface IOrder { }
}

namespace Microsoft.Rms.Business.Enumerations
{
    public enum TransactionTypeEnum { Sales, POSOrderPickupCancellation }
}

namespace Microsoft.Rms.AddInViews.ErrorHandling
{
    public enum PosErrorCodes { TransInitializationFailed }

    public class PosException : Exception
    {
        public PosException(PosErrorCodes errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public PosErrorCodes ErrorCode { get; }
    }

    /// <summary>Thrown when the POS database cannot be reached.</summary>
    public class GatewayException : Exception
    {
        public GatewayException(string message) : base(message) { }
    }
}
