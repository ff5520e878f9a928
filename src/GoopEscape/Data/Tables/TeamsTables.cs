/*
 * Typed table of TeamsRecords entries, with no members of its own.
 */
using ValviLix.UnityDatabase.Tables;
using GoopEscape.Data.Records;

namespace GoopEscape.Data.Tables
{
    public class TeamsTables : BaseTable<TeamsRecords>
    {

    }
}
