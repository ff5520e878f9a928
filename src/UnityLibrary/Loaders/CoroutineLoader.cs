using System;
using System.Collections;
using UnityEngine;
using UnityLibrary.Additions;

namespace UnityLibrary.Loaders
{
    /// <summary>
    /// Waits for each WWW on a coroutine of a LoaderBehaviour that survives scene loads, then calls
    /// back, on error too. The callback always comes on a later frame.
    /// </summary>
    public sealed class CoroutineLoader : ILoader
    {
        private LoaderBehaviour behaviour;

        void ILoader.Load(WWW www, Action<WWW> onReady)
        {
            // A destroyed behaviour compares equal to null and is made again.
            if (this.behaviour == null)
            {
                var gameObject = new GameObject("Loader");
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                this.behaviour = gameObject.AddComponent<LoaderBehaviour>();
            }

            this.behaviour.StartCoroutine(Wait(www, onReady));
        }

        private static IEnumerator Wait(WWW www, Action<WWW> onReady)
        {
            do
            {
                yield return null;
            }
            while (!www.isDone);

            EventSender.SendEvent(onReady, www);
        }
    }
}
