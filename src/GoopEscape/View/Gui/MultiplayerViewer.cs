/*
 * Runs the multiplayer lobby: Show builds the background and goop-team grids once from database
 * tables, unlocks the items already bought, subscribes to the Multiplayer target's events and
 * copies the Facebook name and avatar into the player profile. OnConfirm shows an ad, and only a
 * finished or skipped ad starts participation updates and the connection. When the game starts, a
 * coroutine shows the opponent name after two seconds and loads the level three seconds later.
 * Grid clicks store the chosen sprite or prefab in static fields of MultiplayerLevelInitializer,
 * or open the purchasing viewer for a locked item. Hide undoes all of this: it stops the
 * coroutine, unsubscribes, destroys the room viewers and disconnects.
 */
using GoopEscape.Logic;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Services;
using UnityLibrary.Social;
using UnityLibrary.View;

namespace GoopEscape.View.Gui
{
    public class MultiplayerViewer: BaseTargetViewerWithViewers<Multiplayer, RoomItemViewer>
    {
        [SerializeField]
        ItemButtonViewer gridItemPrefab;
        [SerializeField]
        GameObject chooseField;
        [SerializeField]
        GameObject chooseTeam;
        [SerializeField]
        GridLayoutGroup chooseFieldGrid;
        [SerializeField]
        GridLayoutGroup chooseTeamGrid;
        [SerializeField]
        GameObject panel;
        [SerializeField]
        GameObject lostConnectionPannel;
        [SerializeField]
        GameObject waitingPannel;
        [SerializeField]
        AudioSource tapSound;
        [SerializeField]
        GameObject mainMenuButtonsHolder;
        /// <summary>
        /// Names already unlocked in the background grid; RefreshGrids skips them so each item is
        /// unlocked only once.
        /// </summary>
        private List<string> backgroundsGridList = new List<string>();
        /// <summary>
        /// Same role as the background list, keyed by team grid item names.
        /// </summary>
        private List<string> goopTeamsGridList = new List<string>();
        /// <summary>
        /// Room viewers by id; OnUpdateParticipation removes entries whose id is no longer
        /// reported, and Hide clears it.
        /// </summary>
        private Dictionary<string, RoomItemViewer> idRoomItemViewerMap = new Dictionary<string, RoomItemViewer>();
        /// <summary>
        /// Set by FillGrids and never reset, so the grids are built once for the lifetime of this
        /// component.
        /// </summary>
        private bool isGridFilled;
        /// <summary>
        /// Every background button, locked or not, kept so RefreshGrids can unlock them later.
        /// </summary>
        private List<ItemButtonViewer> backgroundsItemsList = new List<ItemButtonViewer>();
        private List<ItemButtonViewer> teamsItemsList = new List<ItemButtonViewer>();
        [SerializeField]
        private Text playerName;
        [SerializeField]
        private Text oponentName;
        /// <summary>
        /// Kept so Hide and OnDestroy can stop a pending level load.
        /// </summary>
        private Coroutine loadLevelCoroutine;


        /// <summary>
        /// base.Show runs first and Target is null-checked only afterwards before the event
        /// subscriptions.
        /// </summary>
        public override void Show(Multiplayer target)
        {
            base.Show(target);
            if (!isGridFilled)
                FillGrids();
            // Runs on every Show so items bought since the last visit get unlocked.
            RefreshGrids();
            if (Target != null)
            {
                Target.OnFailedConnect += OnFailedConnection;
                Target.OnGameStart += OnStartGame;
            }
            panel.SetActive(true);

            // SetPlayerFacebook is passed as the profile callback and null as the second argument.
            Singletone<SocialManager>.Instance.GetFacebook(fb => fb.UserProfile(SetPlayerFacebook, null));
        }


        void SetPlayerFacebook(UnityLibrary.Social.Facebook.IFacebookProfile fbProfile)
        {
            PlayerProfile profile = Container.Get<PlayerProfile>();

            if (profile == null)
                return;

            // The profile is saved right after the icon load starts, so the save does not wait for
            // the avatar callback.
            profile.Name = fbProfile.userName;	
            fbProfile.LoadIcon(t => profile.CreateAvatar(fbProfile.image), null);

            Container.Get<SaveLoadService>().SaveAllData();

        }


        void ShowOpponentName(string name)
        {
            if (oponentName != null)
            {
                oponentName.text = name;
            }
        }

        void OnStartGame()
        {
            // Repeated game-start events each start a coroutine, and only the latest handle is
            // kept for stopping.
            loadLevelCoroutine = StartCoroutine(WaitLoadMultiplayLevel());
        }

        /// <summary>
        /// Five seconds in total: the opponent name appears at two seconds and the level loads at
        /// five if Target is still set.
        /// </summary>
        IEnumerator WaitLoadMultiplayLevel()
        {
            yield return new WaitForSeconds(2f);

            PlayerProfile profile = Container.Get<PlayerProfile>();

            ShowOpponentName(profile.OpponentName);


            yield return new WaitForSeconds(3f);

            if (Target != null)
                Target.LoadMultiplayerLevel();
        }

        #region Show indication without connection
        public void ShowGameFieldChoise()
        {
            chooseField.SetActive(true);
            chooseTeam.SetActive(false);
        }

        public void ShowTeamChoise()
        {
            chooseTeam.SetActive(true);
            chooseField.SetActive(false);
        }
        #endregion

        /// <summary>
        /// The opponent text is reset to the waiting message so the next session does not show the
        /// previous opponent.
        /// </summary>
        public override void Hide()
        {
            if(oponentName != null)
            {
                oponentName.text = "Waiting for other players...";
            }


            if (loadLevelCoroutine != null)
                StopCoroutine(loadLevelCoroutine);
            // Removing UpdateParticipation is harmless if no ad ever finished to subscribe it.
            Target.UpdateParticipation -= OnUpdateParticipation;
            Target.OnFailedConnect -= OnFailedConnection;
            Target.OnGameStart -= OnStartGame;

            // Destroys the room item objects before clearing both collections so the next Show
            // starts with no rooms.
            foreach (RoomItemViewer viewer in viewers)
            {
                if (viewer != null)
                {
                    Destroy(viewer.gameObject);
                }
            }

            viewers.Clear();
            idRoomItemViewerMap.Clear();
            Target.Disconnect();
            chooseField.SetActive(false);
            chooseTeam.SetActive(false);
            lostConnectionPannel.SetActive(false);
            waitingPannel.SetActive(false);
            base.Hide();
        }


        /// <summary>
        /// Connection failure swaps the waiting panel for the lost-connection panel.
        /// </summary>
        private void OnFailedConnection()
        {
            lostConnectionPannel.SetActive(true);
            waitingPannel.SetActive(false);

        }

        /// <summary>
        /// The choice panels close first; connecting is left to the ad callback. With no ad ready
        /// the failure path runs and the waiting panel never shows.
        /// </summary>
        public void OnConfirm()
        {
            if (!tapSound.isPlaying)
                tapSound.Play();

            HidePanel();
            var options = new ShowOptions();
            options.resultCallback = OnUnityAdsHide;
            if (Advertisement.IsReady())
                Advertisement.Show(null,options);
            else
            {
                Debug.LogError("Advertisment not ready!!!!");
                OnFailedConnection();
                return;
            }

            waitingPannel.SetActive(true);

            PlayerProfile profile = Container.Get<PlayerProfile>();

            if(playerName != null)
            {
                // An empty profile name is shown as "Guest".
                if(profile.Name == string.Empty)
                {
                       playerName.text = "Guest";
                }
                else
                {
                      playerName.text = profile.Name;
                }
            }
        }

        private void HidePanel()
        {
            chooseTeam.SetActive(false);
            chooseField.SetActive(false);
            panel.SetActive(false);
        }



        /// <summary>
        /// Subscribing before Connect lets any participation update raised once connecting begins
        /// reach the handler; a failed ad leaves the connection unstarted and the waiting panel
        /// shown.
        /// </summary>
        private void OnUnityAdsHide(ShowResult result)
        {
            if (result == ShowResult.Finished || result == ShowResult.Skipped)
            {
                Target.UpdateParticipation += OnUpdateParticipation;
                Target.Connect();   
            }
        }

        /// <summary>
        /// Energy, hints and destroyer goop are added to the pouch and saved; coins go to the
        /// server platform with the count cast to byte, so only 0 to 255 arrive unchanged. Other
        /// keys do nothing.
        /// </summary>
        private void GetPrizeForWatching(PouchKeys key, int count)
        {
            IPouch<int> pouch = Container.Get<PersistIntPouch>();

            switch (key)
            {
                case PouchKeys.Energy:
                        pouch.TryIncreaseResource((int)PouchKeys.Energy, count);
                        Container.Get<SaveLoadService>().SaveAllData();
                    break;
                case PouchKeys.Hints:
                        pouch.TryIncreaseResource((int)PouchKeys.Hints, count);
                        Container.Get<SaveLoadService>().SaveAllData();
                    break;
                case PouchKeys.DestroyerGoop:
                        pouch.TryIncreaseResource((int)PouchKeys.DestroyerGoop, count);
                        Container.Get<SaveLoadService>().SaveAllData();
                    break;
                case PouchKeys.Coins:
                        Container.Get<ServerPlatform>().GetReward((byte)count);
                    break;
                    
            }



        }

        /// <summary>
        /// Ids are collected first and removed in a second loop because removing dictionary entries
        /// during enumeration throws. Example: map {a, b} and update [b, c] removes and destroys
        /// a's viewer; c is not added here.
        /// </summary>
        private void OnUpdateParticipation(List<RoomItem> playerParticipation)
        {
            List<string> idsForRemove = new List<string>();

            foreach (KeyValuePair<string, RoomItemViewer> kvp in idRoomItemViewerMap)
            {
                RoomItem item = playerParticipation.FirstOrDefault(p => p.Id == kvp.Key);
                if (item == null)
                {
                    idsForRemove.Add(kvp.Key);
                }
            }

            foreach (string key in idsForRemove)
            {
                viewers.Remove(idRoomItemViewerMap[key]);
                // Unity's null comparison also catches a viewer object that was already destroyed.
                if (idRoomItemViewerMap[key].gameObject != null)
                {
                    Destroy(idRoomItemViewerMap[key].gameObject);
                }
                idRoomItemViewerMap.Remove(key);
            }
        }

        /// <summary>
        /// Backgrounds are matched by sprite name and teams by grid item name, which CreateGoopIcon
        /// sets to the prefab name; items are only unlocked here, never locked again.
        /// </summary>
        private void RefreshGrids()
        {
            MultiplayerBackgroundsManager manager = Container.Get<PlayerProfile>().MultiplayerBackgroundsManager;

            foreach (var item in backgroundsItemsList)
            {
                var sprite = item.GetSprite();
                if (!manager.BoughtBackgroundsIds.Contains(sprite.name))
                    continue;
                if (backgroundsGridList.Contains(sprite.name))
                    continue;
                item.SetLockActivity(false);
                backgroundsGridList.Add(sprite.name);
            }
            GoopTeamsManager teamsManager = Container.Get<PlayerProfile>().GoopTeamsManager;

            foreach (var item in teamsItemsList)
            {
                if (!teamsManager.BoughtGoopTeamsIds.Contains(item.name))
                    continue;
                if (goopTeamsGridList.Contains(item.name))
                    continue;
                item.SetLockActivity(false);
                goopTeamsGridList.Add(item.name);
            }
        }

        /// <summary>
        /// Creates one icon per table record with its lock state, then seeds the grid lists with
        /// the bought ids so RefreshGrids only touches later purchases.
        /// </summary>
        private void FillGrids()
        {
            isGridFilled = true;

            var table = ValviLix.UnityDatabase.UDB.RuntimeInstance.GetTable<GoopEscape.Data.Records.BackgroundRecord>();
            MultiplayerBackgroundsManager manager = Container.Get<PlayerProfile>().MultiplayerBackgroundsManager;

            foreach (var item in table.Records)
            {
                var sprite = item.BackgroundSprite;
                CreateBackgroundIcon(sprite, manager.BoughtBackgroundsIds.Contains(sprite.name));
            }
            backgroundsGridList.Clear();
            backgroundsGridList.AddRange(manager.BoughtBackgroundsIds);
            var teamsTable = ValviLix.UnityDatabase.UDB.RuntimeInstance.GetTable<GoopEscape.Data.Records.TeamsRecords>();
            GoopTeamsManager teamsManager = Container.Get<PlayerProfile>().GoopTeamsManager;

            foreach (var item in teamsTable.Records)
            {
                var goop = item.TeamPrefab;
                CreateGoopIcon(goop, teamsManager.BoughtGoopTeamsIds.Contains(goop.name));
            }
            goopTeamsGridList.Clear();
            goopTeamsGridList.AddRange(teamsManager.BoughtGoopTeamsIds);
        }

        /// <summary>
        /// The click handler reads the lock state at click time, so an unlock made by RefreshGrids
        /// takes effect without rebuilding the listener.
        /// </summary>
        private void CreateBackgroundIcon(Sprite sprite, bool isOpen)
        {
            //Сетка со всеми бэкграундами (будь то уже открытыми либо нет)
            ItemButtonViewer itemImage = Instantiate(gridItemPrefab) as ItemButtonViewer;
            backgroundsItemsList.Add(itemImage);

            var button = itemImage.GetOrAddComponent<Button>();
            if (itemImage == null)
                return;

            itemImage.SetMainSprite(sprite);

            button.onClick.AddListener(() =>
                {
                    if (!tapSound.isPlaying)
                        tapSound.Play();

                    if (!itemImage.IsLocked())
                    {
                        // The chosen sprite is stored statically for the level initializer, and
                        // only the field choice closes.
                        MultiplayerLevelInitializer.Sprite = itemImage.GetSprite();
                        chooseField.SetActive(false);
                    }
                    else
                        Singletone<Displayer>.Instance.DisplayViewerWithTarget(Container.Get<PurchasingService>());
                });
            var canvasGroup = itemImage.gameObject.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = true;

            // Parented into the grid before ResetLocal so the reset applies to its position inside
            // the grid.
            itemImage.transform.SetParent(chooseFieldGrid.transform);
            itemImage.transform.ResetLocal();
           
            itemImage.SetLockActivity(!isOpen);
        }

        /// <summary>
        /// A copy of the goop prefab becomes the visual child of a grid button; its own CanvasGroup
        /// stops raycasts so clicks reach the button.
        /// </summary>
        private void CreateGoopIcon(GoopEscape.Logic.Goops.Goop goopPrefab, bool isOpen)
        {
            GoopEscape.Logic.Goops.Goop itemGoop = Instantiate(goopPrefab) as GoopEscape.Logic.Goops.Goop;
            ItemButtonViewer gridItem = Instantiate(gridItemPrefab) as ItemButtonViewer;

            // This name is the key RefreshGrids checks against the bought team ids.
            gridItem.name = goopPrefab.name;
            teamsItemsList.Add(gridItem);

            var button = gridItem.GetOrAddComponent<Button>();

            button.onClick.AddListener(() =>
                {
                    if (!tapSound.isPlaying)
                        tapSound.Play();
                    if (!gridItem.IsLocked())
                    {
                        // Stores the prefab, not the copy shown in the grid.
                        MultiplayerLevelInitializer.GoopPrefab = goopPrefab;
                        chooseTeam.SetActive(false);
                    }
                    else
                        Singletone<Displayer>.Instance.DisplayViewerWithTarget(Container.Get<PurchasingService>());
                });

            var canvasGroup = gridItem.gameObject.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = true;

            CanvasGroup itemCanvasGroup = itemGoop.gameObject.AddComponent<CanvasGroup>();
            itemCanvasGroup.blocksRaycasts = false;

            // для того, чтобы оставить тач на родителя, если потребуется
            var goopViewer = itemGoop.GetComponent<GoopEscape.View.Goops.GoopViewer>();
            if(goopViewer != null)
                goopViewer.enabled = false;

            itemGoop.transform.SetParent(gridItem.transform);
            var goopRTransform = itemGoop.transform as RectTransform;
            if (goopRTransform != null)
            {
                // Centre anchors are set before ResetLocal so the goop sits in the middle of the
                // button.
                goopRTransform.anchorMin = new Vector2(0.5f, 0.5f);
                goopRTransform.anchorMax = new Vector2(0.5f, 0.5f);
            }
            itemGoop.transform.ResetLocal();

            gridItem.transform.SetParent(chooseTeamGrid.transform);
            gridItem.transform.ResetLocal();

            // gameobject scaling  (if weird view on the grid came)
            itemGoop.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            // Lock state is applied last, after parenting and scaling.
            gridItem.SetLockActivity(!isOpen);
        }

        /// <summary>
        /// Target may be null when Show never ran, so unsubscribing is skipped then.
        /// </summary>
        protected override void OnDestroy()
        {
            if (loadLevelCoroutine != null)
                StopCoroutine(loadLevelCoroutine);
            if (Target == null)
                return;
            Target.UpdateParticipation -= OnUpdateParticipation;
            Target.OnFailedConnect -= OnFailedConnection;
            Target.OnGameStart -= OnStartGame;
        }


        void Update()
        {
            // Cancel works only once a target is set: it runs the full Hide and shows the main
            // menu buttons again.
            if (Input.GetButtonDown("Cancel"))
            {
                if (Target != null)
                {
                    Hide();
                    mainMenuButtonsHolder.SetActive(true);
                }
            }
        }
    }
}
