/*
 * Makes the attached 2D collider a trigger and re-raises its 2D enter and exit callbacks as events
 * that carry the other object.
 */
using System;

using UnityEngine;

using UnityLibrary.Extensions;

namespace UnityLibrary.Additions {
    public sealed class ColliderTrigger2D : MonoBehaviour {
        #region events
        public event Action<GameObject> TriggerEnter;
        public event Action<GameObject> TriggerExit;
        #endregion

        void Awake() {
            // Without a Collider2D, the trigger setup is skipped and only the check's warning is
            // issued.
            if(this.Check("collider2D", GetComponent<Collider2D>() != null, LogType.Warning)) {
                GetComponent<Collider2D>().isTrigger = true;
            }
        }

        void OnTriggerEnter2D(Collider2D other) {
            EventSender.SendEvent(TriggerEnter, other.gameObject);
        }

        void OnTriggerExit2D(Collider2D other) {
            EventSender.SendEvent(TriggerExit, other.gameObject);
        }
    }
}
