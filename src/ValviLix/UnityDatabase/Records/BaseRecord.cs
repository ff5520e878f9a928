/*
 * Base for serializable records. The id is set in the inspector and reads as -1 until assigned.
 */
using UnityEngine;

namespace ValviLix.UnityDatabase.Records {

    [System.Serializable]
    public abstract class BaseRecord : IRecord {
        [SerializeField]
        private int id = -1;

        public int Id {
            get { 
                return this.id; 
            }
        }
    }
}
