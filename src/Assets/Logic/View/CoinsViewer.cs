namespace Assets.Logic.View
{
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Metagame.Pouch;
    using UnityLibrary.Services;

    /// <summary>
    /// Coin balance label of the map; UpdateView reads the balance again.
    /// </summary>
    public class CoinsViewer : MonoBehaviour
    {
        [SerializeField]
        private Text coinsText;

        public void UpdateView()
        {
            IPouch<int> pouch = Container.Get<PersistIntPouch>();
            if (pouch != null && coinsText != null)
            {
                coinsText.text = pouch.GetResource((int)PouchKeys.Coins).ToString();
            }
        }
    }
}
