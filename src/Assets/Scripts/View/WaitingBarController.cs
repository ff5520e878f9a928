/*
 * Rotates the object by -2 degrees about Z every frame, so its spin rate follows the frame rate.
 */
using UnityEngine;

namespace Assets.Scripts.View
{
    public class WaitingBarController : MonoBehaviour
    {
	    void Start () {
		    
	    }
	    
	    void Update () {
            transform.Rotate(new Vector3(0, 0 ,-2));
	    }
    }
}
