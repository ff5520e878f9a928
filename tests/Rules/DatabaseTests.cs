/*
 * Reads the tables the game loads from its shipped asset, through UDB.RuntimeInstance, and checks
 * lookups by record type, by table type and by record id.
 */
using System.Linq;
using GoopEscape.Data.Records;
using GoopEscape.Data.Tables;
using ValviLix.UnityDatabase;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    /// <summary>
    /// The table database as the game loads it from its shipped TablesDatabase asset.
    /// </summary>
    public class DatabaseTests : GameTest
    {
        [Fact]
        public void TablesAreFoundByRecordTypeAndRecordsByIdInListOrder()
        {
            var database = UDB.RuntimeInstance;
            var teams = database.GetTable<TeamsRecords>();

            // The shipped asset holds 16 purchase records.
            Assert.Equal(16, database.GetTable<PurchaseRecord>().Records.Count());
            // Looking up a table by its table type returns the same instance as looking it up by
            // its record type.
            Assert.Same(teams, database.GetTableDirectly<TeamsTables>());
            Assert.Equal(3, database.GetRecord<TeamsRecords>(3).TeamId);
            Assert.NotNull(database.GetRecord<TeamsRecords>(3).TeamPrefab);
            // NextRecord follows list order, so the record after id 3 is the one with id 4.
            Assert.Same(teams.GetRecord(4), teams.NextRecord(3));
            // There is no record after the last one, and an unknown id gives null rather than an
            // error.
            Assert.Null(teams.NextRecord(teams.Records.Last().Id));
            Assert.Null(teams.NextRecord(999));
            // A record type with no table in the asset gives null.
            Assert.Null(database.GetTable<HudBackgroundRecord>());
        }
    }
}
