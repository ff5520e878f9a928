using UnityEngine;

namespace UnityLibrary.Loaders
{
    /// <summary>
    /// Runs the coroutines of CoroutineLoader.
    /// </summary>
    public sealed class LoaderBehaviour : MonoBehaviour
    {
    }
}
