/*
 * Names a batch by register and batch number; Program sets one as SharedObjects.CurrentBatch.
 */
namespace Dallerel.Models.Dto.Sale.Batch
{
    public class BatchDto
    {
        public int RegisterID { get; set; }
        public int BatchNumber { get; set; }
    }
}
