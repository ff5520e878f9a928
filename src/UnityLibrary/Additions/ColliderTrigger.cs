/*
 * Makes the attached 3D collider a trigger and re-raises its enter and exit callbacks as events
 * that carry the other object.
 */
using System;

using UnityEngine;

using UnityLibrary.Extensions;

namespace UnityLibrary.Additions {
    public sealed class ColliderTrigger : MonoBehaviour {
        #region events
        public event Action<GameObject> TriggerEnter;
        public event Action<GameObject> TriggerExit;
        #endregion

        void Awake() {
            // Without a Collider, the trigger setup is skipped and only the check's warning is
            // issued.
            if(this.Check("collider", GetComponent<Collider>() != null, LogType.Warning)) {
                GetComponent<Collider>().isTrigger = true;
            }
        }

        void OnTriggerEnter(Collider other) {
            EventSender.SendEvent(TriggerEnter, other.gameObject);
        }

        void OnTriggerExit(Collider other) {
            EventSender.SendEvent(TriggerExit, other.gameObject);
        }
    }
}
