/*
 * Displays the player's coin balance from the persistent pouch; the first instance to wake is kept
 * as a static singleton that shop code calls after coin changes.
 */
namespace GoopEscape.View
{
    using GoopEscape.Data;
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Services;

    public class ShopCoinViewer : MonoBehaviour
    {
        [SerializeField]
        private Text coinsText;

        private static ShopCoinViewer instance = null;

        public static ShopCoinViewer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A second copy destroys its own GameObject and leaves instance to the first.
        /// </summary>
        private void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
        }

        public void UpdateView()
        {
            UnityLibrary.Metagame.Pouch.IPouch<int> pouch = Container.Get<PersistIntPouch>();
            // The balance is read fresh on each call, so the text is only as current as the last
            // UpdateView; Instance stays null until an Awake has run.
            this.coinsText.text = pouch.GetResource((int)PouchKeys.Coins).ToString();
        }
    }
}
