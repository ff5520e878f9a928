/*
 * Keeps a Kongregate API key in a ScriptableObject asset, filled in from the Unity inspector and
 * read back through ApiKey.
 */
namespace UnityLibrary.Social.Kongregate
{
    using UnityEngine;

[System.Serializable]
    public sealed class KongregateData : ScriptableObject
    { 
        [SerializeField]
        private string apiKey = string.Empty;

        public string ApiKey
        {
            get { return apiKey; }
        }
    }
}
