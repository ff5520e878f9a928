/*
 * Typed table of BackgroundRecord entries, with no members of its own.
 */
using ValviLix.UnityDatabase.Tables;
using GoopEscape.Data.Records;

namespace GoopEscape.Data.Tables
{
    public class BackgroundsTable : BaseTable<BackgroundRecord>
    {
    }
}
