namespace GoopEscape.View.Gui
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.View;

    /// <summary>
    /// One item of the multiplayer arena and team grids: a main image and a lock shown over it
    /// until the item is bought.
    /// </summary>
    public class ItemButtonViewer : BaseViewer
    {
        [SerializeField]
        private Image mainImage;

        [SerializeField]
        private GameObject lockObject;

        private bool isLocked;

        public Sprite GetSprite()
        {
            return mainImage != null ? mainImage.sprite : null;
        }

        public void SetMainSprite(Sprite sprite)
        {
            if (mainImage != null)
            {
                mainImage.sprite = sprite;
            }
        }

        public void SetLockActivity(bool locked)
        {
            isLocked = locked;
            if (lockObject != null)
            {
                lockObject.SetActive(locked);
            }
        }

        public bool IsLocked()
        {
            return isLocked;
        }
    }
}
