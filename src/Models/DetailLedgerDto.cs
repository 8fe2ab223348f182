/*
 * A detail ledger's id and title; the payout pane embeds the id as @id@.
 */
namespace Dallerel.Models.Dto.Accounting.DetailLedger
{
    public class DetailLedgerDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
