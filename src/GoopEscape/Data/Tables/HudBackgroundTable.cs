/*
 * Typed table of HudBackgroundRecord entries, with no members of its own.
 */
using ValviLix.UnityDatabase.Tables;
using GoopEscape.Data.Records;

namespace GoopEscape.Data.Tables
{
    public class HudBackgroundTable : BaseTable<HudBackgroundRecord>
    {

    }
}
