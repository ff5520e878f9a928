/*
 * Destroys its object on demand through Destruction, or after the set time when useTimeOut is on.
 * Negative times count as zero.
 */
using UnityEngine;

namespace UnityLibrary.Additions {
	public sealed class Autodestruction : MonoBehaviour {
		[SerializeField]
		bool useTimeOut;

		[SerializeField] 
		float time;

		void Awake() {
			if (this.useTimeOut) {
				Destroy(gameObject, this.time > 0 ? this.time : 0);
			}
		}

		public void Destruction() {
			Destroy(gameObject);
		}
	}
}
