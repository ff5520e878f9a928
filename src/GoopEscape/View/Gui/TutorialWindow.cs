/*
 * Shows a paged tutorial whose pages slide between left, center and right anchors. The paging
 * state lives on the shared TutorialWindowController singleton. On Start, the single-player window
 * opens until the profile marks that tutorial watched. The goop and breakable windows open only
 * when scene 20 or 161 is loaded and the profile's last level index is 19 or 160. Show registers
 * this window's items with the controller and listens for MoveItems. Each move event slides the
 * current page to one side and the target page to the center, then makes the target current and
 * updates the page dots and headers.
 */
using UnityEngine;

namespace GoopEscape.View.Gui {
    using Logic;

    using UnityLibrary.Additions;
    using UnityLibrary.Services;

    using System.Collections;
    using System.Collections.Generic;

    public class TutorialWindow : UnityLibrary.View.BaseTargetViewer<TutorialWindowController> {
        [SerializeField] private GameObject[] tutorialPointsOn;

        [SerializeField] private GameObject[] headers;

        [SerializeField] private TutorialType type;

        [SerializeField] private List<TutorialItem> tutorialItems = new List<TutorialItem>();

        [SerializeField] private Transform centerPosition;
        
        [SerializeField] private Transform leftPosition;
        
        [SerializeField] private Transform rightPosition;

        [SerializeField] private float speed = 5000;
        #region unity
        private void Start() {
            // Marks the tutorial as watched and saves at once, so later runs skip it.
            if(type == TutorialType.SinglePlayer && !Container.Get<PlayerProfile>().WasWatchedSingleTutorial) {
                Show(Singletone<TutorialWindowController>.Instance);
                Container.Get<PlayerProfile>().WasWatchedSingleTutorial = true;
                Container.Get<SaveLoadService>().SaveAllData();
            }
            if (type == TutorialType.Goop && (Application.loadedLevel == 20) 
                && Container.Get<PlayerProfile>().LastLevelIndex == 19) {

                Show(Singletone<TutorialWindowController>.Instance);
            }
            if (type == TutorialType.Brackeble && (Application.loadedLevel == 161)
                && Container.Get<PlayerProfile>().LastLevelIndex == 160) {
                Show(Singletone<TutorialWindowController>.Instance);
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            // Removes this window's items from the controller. When the window was never shown,
            // Target is null, so it falls back to the singleton.
            if (Target != null) {
                Target.RemoveItemsFromDictionary();
            }
            else {
                Singletone<TutorialWindowController>.Instance.RemoveItemsFromDictionary();
            }
        }
        #endregion

        /// <summary>
        /// Resets the controller to page 0, with page 1 as the next target, so this overload
        /// restarts the tutorial from its first page.
        /// </summary>
        public void Show() {
            Singletone<TutorialWindowController>.Instance.RemoveItemsFromDictionary();
            Singletone<TutorialWindowController>.Instance.CurrentIndex = 0;
            Singletone<TutorialWindowController>.Instance.TargetIndex = 1;

            Show(Singletone<TutorialWindowController>.Instance);
        }

        public override void Show(TutorialWindowController target) {
            base.Show(target);

            if(Target != null) {
                // Stops any page slide still running from an earlier show.
                StopAllCoroutines();
                Target.AddItemToDictionary(tutorialItems);
                Target.MoveItems += ItemChange;
                PointChange(Target.CurrentIndex);
                HeadChange(Target.CurrentIndex);
            }
        }

        public override void Hide() {
            if(Target != null) {
                Target.RemoveItemsFromDictionary();
                Target.CurrentIndex = 0;
                Target.TargetIndex = 1;

                // Moves every page to the right anchor and puts page 0 back in the center, so the
                // next Show starts from the initial layout.
                foreach (var item in tutorialItems) {
                    item.transform.localPosition = rightPosition.transform.localPosition;
                }
                tutorialItems[Target.CurrentIndex].transform.localPosition = centerPosition.transform.localPosition;

                Target.MoveItems -= ItemChange;
            }
            
            base.Hide();
        }

        private void ItemChange(string direction) {
            StopAllCoroutines();
            StartCoroutine(MoveItem(direction));
        }

        private void PointChange(int index) {
            foreach (var item in tutorialPointsOn) {
                GameObjectHelper.SetActive(item, false);
            }

            // The index must fall within tutorialPointsOn, which holds one dot per page.
            GameObjectHelper.SetActive(tutorialPointsOn[index], true);
        }

        private void HeadChange(int index) {
            foreach (var item in headers) {
                GameObjectHelper.SetActive(item, false);
            }

            GameObjectHelper.SetActive(headers[index], true);
        }

        private void UpdateInfo() {
            var index = Target.TargetIndex;
            this.PointChange(index);
            this.HeadChange(index);
        }

        /// <summary>
        /// Any direction other than "Right" sends the outgoing page to the left.
        /// </summary>
        private IEnumerator MoveItem(string direction) {
            var endPosition = leftPosition.localPosition;
            if(direction == "Right") {
                endPosition = rightPosition.localPosition;
            }

            while(true) {
                // Each step moves both pages by up to speed × Time.deltaTime. With speed 5000 and
                // a step of 0.02 s, that is 100 units.
                Target.GetItem(Target.CurrentIndex).transform.localPosition = Vector3.MoveTowards(Target.GetItem(Target.CurrentIndex).transform.localPosition, endPosition, speed * Time.deltaTime);
                Target.GetItem(Target.TargetIndex).transform.localPosition = Vector3.MoveTowards(Target.GetItem(Target.TargetIndex).transform.localPosition, centerPosition.localPosition, speed * Time.deltaTime);

                // The slide ends when the outgoing page reaches its end point. MoveTowards lands
                // exactly on the target, so the test is met. The target page then becomes current,
                // and the dots and header follow it.
                if(Target.GetItem(Target.CurrentIndex).transform.localPosition == endPosition) {
                    Target.CurrentIndex = Target.TargetIndex;
                    UpdateInfo();
                    yield break;
                }

                yield return new WaitForFixedUpdate();
            }
        }
    }
}
