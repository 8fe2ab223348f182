using System.Data;

namespace Dallerel.Singleton
{
    /// <summary>The add-in's pane beside the POS screen, showing the cached sales lines.</summary>
    public class YasnaPaneSharedObject
    {
        public DataTable Table { get; private set; }

        /// <summary>Takes the cached table of SharedObjects as the one that the pane shows.</summary>
        public void RecallCacheTable()
        {
            Table = SharedObjects.TempCatchDatatable;
        }
    }
}
