/*
 * Button that shows how many destroyer goops the player has and switches the DestroyerGoopCreator
 * on or off. In scenes with build index below 20, it hides its object and disables itself.
 * Otherwise it refreshes on the creator's GoopCreated event and on any pouch resource change. When
 * the pouch is empty but the profile's free goop is unused, it shows a count of 1. A click with a
 * count of 0 or less opens the out-of panel. Otherwise it marks the free goop as used and toggles
 * the creator.
 */
using GoopEscape.Logic.GameField;
using GoopEscape.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityLibrary.Services;
using UnityLibrary.Metagame.Pouch;
using GoopEscape.Logic.Goops;

namespace GoopEscape.Logic
{
    public class DestroyerGoopCtreatorViewer : MonoBehaviour, IPointerClickHandler
    {
        private Image stateImage;

        [SerializeField]
        private Text goopsCountText;

        [SerializeField]
        private DestroyerGoopCreator destroyerGoopCreator;

        private IPouch<int> pouch;

        // Use this for initialization
        void Start()
        {
            // Application.loadedLevel is the build index of the loaded scene, so the first 20
            // scenes in the build never offer the destroyer goop.
            if (Application.loadedLevel < 20)
            {
                GetComponent<Image>().gameObject.SetActive(false);
                goopsCountText.enabled = false;
                enabled = false;
                return;
            }

            pouch = Container.Get<PersistIntPouch>();
            stateImage = GetComponent<Image>();
            // Subscribed here and again in each later OnEnable, and removed in OnDisable and OnDestroy.
            pouch.ResourceCountChanged += UpdateText;
        }

        /// <summary>
        /// On the first activation, Unity calls OnEnable before Start, while pouch is still null,
        /// so only GoopCreated is hooked here at that point.
        /// </summary>
        void OnEnable()
        {
            if (destroyerGoopCreator != null)
            {
                destroyerGoopCreator.GoopCreated += UpdateView;
            }

            if (pouch != null)
            {
                pouch.ResourceCountChanged += UpdateText;
            }
        }

        /// <summary>
        /// The resource id and count are ignored: a change to any pouch resource triggers a full
        /// refresh.
        /// </summary>
        private void UpdateText(int id, int count)
        {
            UpdateView();
        }

        void OnDisable()
        {
            if (destroyerGoopCreator != null)
            {
                destroyerGoopCreator.GoopCreated -= UpdateView;
            }

            if (pouch != null)
            {
                pouch.ResourceCountChanged -= UpdateText;
            }
        }

        void OnDestroy()
        {
            if (destroyerGoopCreator != null)
            {
                destroyerGoopCreator.GoopCreated -= UpdateView;
            }

            if (pouch != null)
            {
                pouch.ResourceCountChanged -= UpdateText;
            }
        }

        private void UpdateView()
        {
            // Multiplying the Color struct scales alpha as well, so white becomes (0.8, 0.8, 0.8,
            // 0.8). Alpha is then reset to 1 to give an opaque grey tint.
            Color ActiveColor = (Color.white * 0.8f);
            ActiveColor.a = 1f;

            // The button is tinted grey while the creator is active and shown white otherwise.
            stateImage.color = destroyerGoopCreator.IsCreatorActive ? ActiveColor : Color.white;

            // The viewer overwrites the creator's GoopsCount with the pouch amount, so the
            // creator's own value is not kept.
            destroyerGoopCreator.GoopsCount = pouch.GetResource((int)PouchKeys.DestroyerGoop);

            // The free goop: an empty pouch and an unused free goop make the count 1. For example,
            // pouch 0 with FreeDestroyerGoopUsed false shows "1".
            if (destroyerGoopCreator.GoopsCount == 0 && !Container.Get<PlayerProfile>().FreeDestroyerGoopUsed)
            {
                destroyerGoopCreator.GoopsCount = 1;
            }

            goopsCountText.text = destroyerGoopCreator.GoopsCount.ToString();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Assets.Scripts.Logic.GameSoundController.Instance.TapSound.Play();
            // This check uses the displayed count, which includes the free goop.
            if (destroyerGoopCreator.GoopsCount <= 0)
            {
                OutOfPanel.Instance.GoopEnded();
                return;
            }

            // Set on every click that passes the count check, including clicks that turn the
            // creator off or that use a purchased goop.
            Container.Get<PlayerProfile>().FreeDestroyerGoopUsed = true;
            destroyerGoopCreator.IsCreatorActive = !destroyerGoopCreator.IsCreatorActive;
            UpdateView();
        }
    }
}
