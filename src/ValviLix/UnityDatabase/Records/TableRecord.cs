/*
 * A record that points at one table asset, so a table of these records can serve as an index of
 * other tables.
 */
namespace ValviLix.UnityDatabase.Records {
    using ValviLix.UnityDatabase.Tables;

    using UnityEngine;

    [System.Serializable]
    public sealed class TableRecord : BaseRecord {
        [SerializeField]
        private ScriptableObjectTable table = null;
        public ScriptableObjectTable Table {
            get { 
                return this.table; 
            }
        }
    }
}
