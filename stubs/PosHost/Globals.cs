// Stand-in for the POS host's globals (not rebuilt): the current POS, its actions, its store
// options and its SO rules, over the in-memory POS of PosHost.cs.
using System;
using Microsoft.Rms.Sdk.Business;

namespace Microsoft.Rms.UI.Navigation.Pos.Globals
{
    public static class PosServices
    {
        public static PosInstance PosInstance { get; set; }
    }

    /// <summary>Told the outcome of a host action: null on success, else the exception.</summary>
    public interface IActionCallback
    {
        void Completed(Exception error);
    }

    public class PosAction
    {
        private readonly Action<object[]> _run;

        public PosAction(Action<object[]> run)
        {
            _run = run;
        }

        public void Execute(IActionCallback callback, params object[] args)
        {
            try
            {
                _run(args);
            }
            catch (Exception ex)
            {
                callback.Completed(ex);
                return;
            }
            callback.Completed(null);
        }
    }

    public static class Actions
    {
        public static class POSContent
        {
            /// <summary>Shows (id, text) on the customer display.</summary>
            public static readonly PosAction ShowCarDisplay = new PosAction(args =>
            {
                var display = PosServices.PosInstance.CustomerDisplay
                    ?? throw new InvalidOperationException("No customer display is connected.");
                display[(int)args[0]] = (string)args[1];
            });
        }
    }

    public static class State
    {
        public static StoreOptions StoreOptions { get; } = new StoreOptions();
    }

    public class StoreOptions
    {
        public PosOptions EltarelPos { get; } = new PosOptions();
    }

    public class PosOptions
    {
        public ScaleOptions EltarelScale { get; } = new ScaleOptions();
    }

    public class ScaleOptions
    {
        public bool IsPosScaleEnabled { get; set; }
    }
}

namespace Microsoft.Rms.UI.Navigation.Pos.Globals.BusinessHelpers
{
    public static class Transaction
    {
        /// <summary>Adds (item id, lookup code, quantity) as the current line.</summary>
        public static readonly PosAction AddLineItem = new PosAction(args =>
            PosServices.PosInstance.GetTransaction().SalesEntries.Add((int)args[0], (string)args[1], (double)args[2], 0,
                string.Empty, string.Empty));
    }
}

namespace SORules
{
    public static class TransactionBusinessRules
    {
        /// <summary>The stand-in has no SO rules, so there is nothing to react to.</summary>
        public static void ReactToSoRulesError() { }
    }
}
