using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Dallerel.Enums.Authorization;
using Dallerel.Models.Dto.Sale.Batch;
using Microsoft.Rms.AddInViews;
using Microsoft.Rms.AddInViews.Business;

namespace Dallerel.Singleton
{
    /// <summary>
    /// The add-in's shared state: the host's application object, handed in by whoever loads the
    /// add-in, the open batch and store, the signed-in cashier's accesses, and the flags that the
    /// add-in's parts read.
    /// </summary>
    public static class SharedObjects
    {
        public static IApplication PosApplication { get; set; }
        public static bool NoYasnaDialog { get; set; }
        public static bool HaltTenderEvents { get; set; }
        public static bool OnTimeByPasPosScale { get; set; }
        public static bool PrinterState { get; set; }
        public static bool KitchenPrinterStatus { get; set; }
        public static bool PrinterCommentState { get; set; }
        public static BatchDto CurrentBatch { get; set; }
        public static int StoreNumber { get; set; }
        public static DataTable TempCatchDatatable { get; set; }
        public static YasnaPaneSharedObject YasnaPaneSharedObject { get; } = new YasnaPaneSharedObject();

        /// <summary>The accesses granted to the signed-in cashier.</summary>
        public static HashSet<AccessType> CashierAccesses { get; } = new HashSet<AccessType>();

        /// <summary>Refreshes the control, or with none the POS screen.</summary>
        public static void RefreshRequest(Control control)
        {
            if (control != null)
                control.Refresh();
            else
                PosApplication.QueryInterface<IPosInstance>().RefreshUI();
        }
    }
}
