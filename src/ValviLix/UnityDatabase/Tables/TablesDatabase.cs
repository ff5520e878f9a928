/*
 * Concrete asset type for the table of TableRecord entries, which lists other table assets.
 */
namespace ValviLix.UnityDatabase.Tables {
    using ValviLix.UnityDatabase.Records;

    public sealed class TablesDatabase : BaseTable<TableRecord> {

    }
}
