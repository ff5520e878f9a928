/*
 * Looks up tables and records at runtime through a table whose records each reference another
 * table asset. Tables are matched to the requested record type by their RecordType.
 * GetTableDirectly matches by asset type instead.
 */
using System.Linq;

using UnityEngine;

using ValviLix.UnityDatabase.Tables;

namespace ValviLix.UnityDatabase {
    using ValviLix.UnityDatabase.Records;

    public sealed class RuntimeUnityDatabase : IRuntimeUnityDatabase {
        private readonly ITable<TableRecord> tablesDatabase = null;

        public RuntimeUnityDatabase(ITable<TableRecord> tablesDatabase) {
            // A null source only logs an error. The instance can still be used, but each lookup
            // then returns null or default.
            if(tablesDatabase == null) {
                Debug.LogError("RuntimeUnityDatabase: invalid value of Tables Database");
                return;
            }

            this.tablesDatabase = tablesDatabase;
        }

        ITable<TRecord> IRuntimeUnityDatabase.GetTable<TRecord>() {
            return this.GetTable<TRecord>();
        }

        TRecord IRuntimeUnityDatabase.GetRecord<TRecord>(int recordId) {
            var table = this.GetTable<TRecord>();
            if(table != null) {
                return table.GetRecord(recordId);
            }
            return default(TRecord);
        }

        TTable IRuntimeUnityDatabase.GetTableDirectly<TTable>() {
            if(this.tablesDatabase == null) {
                return null;
            }
            // Returns the first table asset of type TTable in record order, skipping null records.
            return tablesDatabase.Records
                .Where(r => r != null)
                .Select(r => r.Table)
                .OfType<TTable>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Scans every record without stopping early, so when several tables share a record type,
        /// the last match in order is the one returned.
        /// </summary>
        private ITable<TRecord> GetTable<TRecord>() where TRecord : IRecord {
            if(this.tablesDatabase == null) {
                return null;
            }

            ITable<TRecord> table = null;
            foreach(var record in tablesDatabase.Records) {
                if(record == null || record.Table == null) {
                    continue;
                }

                if(record.Table.RecordType == typeof(TRecord)) {
                                    
                    table = record.Table as ITable<TRecord>;
                }
            }
            return table;
        }
    }
}
