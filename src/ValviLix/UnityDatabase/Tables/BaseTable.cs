/*
 * A generic ScriptableObject table that holds a list of records edited in the inspector. Records
 * are found by id or walked in list order.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace ValviLix.UnityDatabase.Tables {

    using ValviLix.UnityDatabase.Records;

    public abstract class BaseTable<TRecord> : ScriptableObjectTable, ITable<TRecord> where TRecord : class, IRecord {
        [SerializeField] 
        List<TRecord> records = new List<TRecord>();

        public TRecord GetRecord(int id) {
            // Linear search. With duplicate ids the first match wins, and a missing id gives null.
            return records.FirstOrDefault(r => r.Id == id);
        }
        /// <summary>
        /// Returns the record that follows the one with this id in list order. Returns null when
        /// the id is missing or its record is last.
        /// </summary>
        public TRecord NextRecord(int id) {
            var currRecord = this.GetRecord(id);
            if(currRecord == null) {
                return null;
            }
            var index = this.records.IndexOf(currRecord);
            if(index < 0) {
                return null;
            }
            ++index;

            return records.ElementAtOrDefault(index);
        }


        public IEnumerable<TRecord> Records {
            get { 
                return records; 
            }
        }

        public override System.Type RecordType {
            get { 
                return typeof(TRecord); 
            }
        }
    }
}
