/*
 * Database record holding one serialized purchase id string, which is empty until a value is set
 * in the inspector.
 */
using ValviLix.UnityDatabase.Records;
using System;

namespace GoopEscape.Data.Records
{
    [Serializable]
    public class PurchaseRecord : BaseRecord
    {
        [UnityEngine.SerializeField]
        private string purchaseId = string.Empty;

        public string PurchaseId
        {
            get { return purchaseId; }
        }
    }
}
