/*
 * Runs the pre-level dialog: Show writes the level number and star count and binds the hint, undo
 * and goop counters to pouch changes, and OnPlayLevel spends one energy and loads the scene whose
 * build index is the displayed number. The level number lives only in infoText, so OnPlayLevel
 * depends on Show having filled it. When energy cannot be spent, control passes to
 * OutOfPanel.EnergyEnded. The pouch subscriptions made in Show are undone in OnClose and again in
 * OnDestroy. The first instance is stored statically, as in OutOfPanel.
 */
using GoopEscape.View.Gui;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.Social.Purchasing;

namespace GoopEscape.Logic
{
    public class PrepareForm : MonoBehaviour
    {
        public static PrepareForm Instance
        {
            get
            {
                return instance;
            }
        }
        private static PrepareForm instance;

        [SerializeField] 
        private Text infoText;
        [SerializeField]
        private GameObject goopObject;
        [SerializeField]
        private Text goopsCount;
        [SerializeField]
        private Text undoCount;
        [SerializeField]
        private Text hintsCount;

        [SerializeField]
        private GameObject panel;
        /// <summary>
        /// Star icons, lit from the start of the array up to the count given to Show.
        /// </summary>
        [SerializeField]
        private GameObject[] stars;

        [SerializeField]
        private AudioSource tap;

        [SerializeField]
        private ShopViewer shopViewer;

        /// <summary>
        /// Cached in Awake and shared by Show, OnClose and OnDestroy for subscribing and
        /// unsubscribing.
        /// </summary>
        private IPouch<int> pouch;

        private void Awake()
        {
            // Like OutOfPanel, a second instance destroys itself and the older one stays.
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            instance = this;
          
            pouch = Container.Get<PersistIntPouch>();
        }

        /// <summary>
        /// Example: Show(12, 2) with three stars sets the text to "12", lights the first two stars
        /// and hides the goop object, because 12 is below 20.
        /// </summary>
        public void Show(int level, int starsCount)
        {
            if (panel != null)
            {
                panel.SetActive(true);
            }
            infoText.text = level.ToString();
            SetStars(starsCount);

            // The goop object is only hidden here and only reactivated in OnClose, so a level at
            // or above 20 shown after a lower one keeps it hidden unless OnClose ran in between.
            if (level < 20)
                goopObject.gameObject.SetActive(false);
            
            if (pouch != null)
            {
                // Each handler is subscribed and then called once with the current count, so the
                // text is right at once and follows later changes. Each Show adds one subscription
                // per handler and each OnClose removes one.
                pouch.ResourceCountChanged += UpdateHintText;
                UpdateHintText((int)PouchKeys.Hints, pouch.GetResource((int)PouchKeys.Hints));
                pouch.ResourceCountChanged += UpdateUndoText;
                UpdateUndoText((int)PouchKeys.Undo, pouch.GetResource((int)PouchKeys.Undo));
                // With the goop object hidden the goop counter is never subscribed; removing an
                // unsubscribed handler from a C# event does nothing, so OnClose stays harmless.
                if (!goopObject.activeInHierarchy)
                    return;
                pouch.ResourceCountChanged += UpdateGoopText;
                UpdateGoopText((int)PouchKeys.DestroyerGoop, pouch.GetResource((int)PouchKeys.DestroyerGoop));
            }
        }

        public void OnPlayLevel()
        {
            tap.Play();
            // An empty text means no level was set, so only the tap sound plays.
            if (infoText.text != string.Empty)
            {
                Debug.Log("Level " + infoText.text);

                
                IPouch<int> pouch = Container.Get<PersistIntPouch>();
                // Energy is only spent when the decrease succeeds; the text is parsed as a build
                // index, so "12" loads scene 12.
                if (pouch.TryDecreaseResource((int)PouchKeys.Energy, 1))
                {
                    Application.LoadLevel(System.Convert.ToInt32(infoText.text));
               
                    Container.Get<SaveLoadService>().SaveAllData();
                }
                else
                {
                    OutOfPanel.Instance.EnergyEnded();
                }
            }
        }

        public void OnShopButton()
        {
            tap.Play();
            shopViewer.Show(Container.Get<PurchasingService>());
        }

        public void OnClose()
        {
            goopObject.gameObject.SetActive(true);
            tap.Play();
            if (panel != null)
            {
                panel.SetActive(false);
            }

            // Undoes the subscriptions made by Show so hidden counters stop reacting to pouch
            // changes.
            pouch.ResourceCountChanged -= UpdateHintText;
            pouch.ResourceCountChanged -= UpdateUndoText;
            pouch.ResourceCountChanged -= UpdateGoopText; 
        }

        /// <summary>
        /// Covers destruction while the dialog is still open.
        /// </summary>
        private void OnDestroy()
        {
            pouch.ResourceCountChanged -= UpdateHintText;
            pouch.ResourceCountChanged -= UpdateUndoText;
            pouch.ResourceCountChanged -= UpdateGoopText;
        }

        /// <summary>
        /// Every pouch change reaches this handler, so the id check keeps other resources from
        /// overwriting the hints count.
        /// </summary>
        private void UpdateHintText(int id, int count)
        {
            if (id == (int)PouchKeys.Hints && hintsCount != null)
            {
                hintsCount.text = count.ToString();
            }
        }

        private void UpdateGoopText(int id, int count)
        {
            if (id == (int)PouchKeys.DestroyerGoop && goopsCount != null)
            {
                goopsCount.text = count.ToString();
            }

            // While the free destroyer goop is unused the text is forced to "1" after any change
            // of any resource, whatever the stored goop count.
            if (!Container.Get<PlayerProfile>().FreeDestroyerGoopUsed)
                if(goopsCount != null)
                    goopsCount.text = "1";

        }

        private void UpdateUndoText(int id, int count)
        {
            if (id == (int)PouchKeys.Undo && undoCount != null)
            {
                undoCount.text = count.ToString();
            }
        }

        /// <summary>
        /// Example: three stars and starsCount 2 activates indexes 0 and 1 and hides index 2; a
        /// count of 0 or less hides all.
        /// </summary>
        private void SetStars(int starsCount)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < starsCount);
            }
        }
    }
}
