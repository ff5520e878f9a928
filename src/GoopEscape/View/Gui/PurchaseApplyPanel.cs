/*
 * Shows a purchase question panel for the given item, appending the item text directly; either
 * field may be unassigned and is then skipped.
 */
namespace GoopEscape.View.Gui
{
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class PurchaseApplyPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject objectsToHide;

        [SerializeField]
        private Text applyText;

        public void ApplyPurchase(string item)
        {
            if (this.objectsToHide != null)
            {
                this.objectsToHide.SetActive(true);
            }

            if (this.applyText != null)
            {
                this.applyText.text = "Are you want to purchase" + item;
            }
        }
    }
}
