namespace ValviLix.UnityDatabase {
    /// <summary>
    /// Tables found by their record type, or directly by their asset type.
    /// </summary>
    public interface IRuntimeUnityDatabase {
        ITable<TRecord> GetTable<TRecord>() where TRecord : IRecord;

        TRecord GetRecord<TRecord>(int recordId) where TRecord : IRecord;

        TTable GetTableDirectly<TTable>() where TTable : class;
    }
}
