/*
 * Typed table of PurchaseRecord entries, with no members of its own.
 */
using ValviLix.UnityDatabase.Tables;
using GoopEscape.Data.Records;

namespace GoopEscape.Data.Tables
{
    public class PurchasesTable : BaseTable<PurchaseRecord>
    {

    }
}
