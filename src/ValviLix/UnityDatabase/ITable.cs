using System.Collections.Generic;

namespace ValviLix.UnityDatabase {
    /// <summary>
    /// Records of one type, in table order.
    /// </summary>
    public interface ITable<TRecord> where TRecord : IRecord {
        IEnumerable<TRecord> Records { get; }

        TRecord GetRecord(int id);

        /// <summary>
        /// The record after the one with this id, in table order.
        /// </summary>
        TRecord NextRecord(int id);
    }
}
