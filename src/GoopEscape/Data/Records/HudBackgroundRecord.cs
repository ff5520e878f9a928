/*
 * Database record holding a HUD background sprite and its integer id; both are serialized
 * inspector fields that callers can read but not change.
 */
using ValviLix.UnityDatabase.Records;
using UnityEngine;

namespace GoopEscape.Data.Records
{
    [System.Serializable]
    public class HudBackgroundRecord : BaseRecord
    {
        [SerializeField]
        private Sprite HUDbackgroundSprite;

        [SerializeField]
        private int backIdHUD;

        public Sprite HUDBackgroundSprite
        {
            get { return HUDbackgroundSprite; }
        }

        public int BackIdHUD { get { return backIdHUD; } }
    }
}
