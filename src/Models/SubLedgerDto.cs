/*
 * A sub-ledger's id and title; the payout pane embeds the id as #id#.
 */
namespace Dallerel.Models.Dto.Accounting.SubLedger
{
    public class SubLedgerDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
