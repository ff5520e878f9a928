/*
 * Turns a horizontal swipe on a tutorial item into a paging request: pointer down and up record
 * screen positions, and CheckDrag sends the item's index with "Right" or "Left" to the
 * TutorialWindowController singleton.
 */
namespace GoopEscape.View.Gui
{
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityLibrary.Additions;

    public sealed class TutorialItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private int itemIndex;

        private Vector3 startDragPosition = new Vector3();
        private Vector3 endDragPosition = new Vector3();

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            this.startDragPosition = eventData.position;
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            this.endDragPosition = eventData.position;
            this.CheckDrag();
        }

        public int ItemIndex
        {
            get { return this.itemIndex; }
        }

        private void CheckDrag()
        {
            // Horizontal moves of 0.1 pixels or less count as a tap and are ignored, and vertical
            // movement is not considered; e.g. down at x 100, up at x 40 gives "Left".
            if (Mathf.Abs(this.endDragPosition.x - this.startDragPosition.x) <= 0.1f)
            {
                return;
            }

            var dir = string.Empty;
            if (this.endDragPosition.x > this.startDragPosition.x)
            {
                dir = "Right";
            }
            else
            {
                dir = "Left";
            }

            Singletone<TutorialWindowController>.Instance.ChangeItems(this.itemIndex, dir);
        }
    }
}
