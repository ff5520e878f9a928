/*
 * A loader takes a WWW request and hands it back through a callback.
 */
using System;
using UnityEngine;

namespace UnityLibrary.Loaders
{
    public interface ILoader
    {
        void Load(WWW www, Action<WWW> onReady);
    }
}
