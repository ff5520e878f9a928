/*
 * Shows a room entry's name, participation toggle and avatar; the avatar is replaced only when the
 * entry has one, so a null keeps the previous sprite.
 */
namespace GoopEscape.View.Gui
{
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.View;

    public class RoomItemViewer : BaseTargetViewer<RoomItem>
    {
        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Image avatar;

        [SerializeField]
        private Toggle participationToogle;

        public override void Show(RoomItem target)
        {
            base.Show(target);
            nameText.text = this.Target.Name;
            participationToogle.isOn = this.Target.Participation;
            if (this.Target.Avatar != null)
            {
                avatar.sprite = this.Target.Avatar;
            }
        }
    }
}
