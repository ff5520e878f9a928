/*
 * Database record pairing a background sprite with an integer id, both set in the Unity inspector
 * and exposed only through read-only properties.
 */
using ValviLix.UnityDatabase.Records;
using UnityEngine;

namespace GoopEscape.Data.Records
{
    [System.Serializable]
    public class BackgroundRecord : BaseRecord
    {
        [SerializeField]
        private Sprite backgroundSprite;

        [SerializeField]
        private int backId;

        public Sprite BackgroundSprite
        {
            get { return backgroundSprite; }
        }

        public int BackId { get { return backId; } }
    }
}
