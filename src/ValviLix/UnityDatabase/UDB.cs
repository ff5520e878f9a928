/*
 * Creates the runtime database on first access from the TablesDatabase asset loaded from
 * Resources, then reuses that instance on later calls.
 */
using UnityEngine;

namespace ValviLix.UnityDatabase {
    using ValviLix.UnityDatabase.Tables;

    /// <summary>
    /// <para>Unity Database shortcut.</para>
    /// Gives access to the runtime DB without manual loading.
    /// </summary>
    public static class UDB {

        private static IRuntimeUnityDatabase runtimeUnityDatabase = null;

        public static IRuntimeUnityDatabase RuntimeInstance {
            get {
                // If the asset is missing, the database is still created and cached, so it stays
                // empty and the load is not retried.
                if(runtimeUnityDatabase == null) {
                    runtimeUnityDatabase = new RuntimeUnityDatabase(LoadTablesDatabase());
                }
                return runtimeUnityDatabase;
            }
        }

        private static TablesDatabase LoadTablesDatabase() {
            return Resources.Load("TablesDatabase") as TablesDatabase;
        }
    }
}
