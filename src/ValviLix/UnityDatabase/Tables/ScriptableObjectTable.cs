/*
 * A non-generic base, so table assets can be stored in one field and matched by their record type.
 */
using UnityEngine;
namespace ValviLix.UnityDatabase.Tables {
    public abstract class ScriptableObjectTable : ScriptableObject {
        public abstract System.Type RecordType { get; }
    }
}
