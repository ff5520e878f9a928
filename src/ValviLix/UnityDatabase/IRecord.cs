namespace ValviLix.UnityDatabase {
    /// <summary>
    /// A table row, found by its id.
    /// </summary>
    public interface IRecord {
        int Id { get; }
    }
}
