/*
 * Runs the main menu screen: button presses load scenes, open viewers through the Displayer
 * singleton, or toggle music and sound. Services are looked up in Container on each use and not
 * cached. The option toggles, the audio sources, the check marks and the player profile's music
 * and sound flags are kept in step with one another. If the player is a guest at Awake, handlers
 * are attached to ServerPlatform's Facebook login events and removed in OnDestroy, and both
 * handlers hide the login blocker. Settings changes, the multiplayer path, the login success
 * handler and quitting all save through SaveLoadService straight after they change state.
 */
namespace GoopEscape.View.Gui
{
    using Logic;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Services;
    using UnityLibrary.View;

    public class MainMenu : BaseViewer
    {
        [SerializeField]
        private GameObject checkMarkMusic;
        [SerializeField]
        private GameObject checkMarkSound;
        [SerializeField]
        private AudioSource mainMusic;
        [SerializeField]
        private GameObject optionsPanel;
        [SerializeField]
        private GameObject profileChoiseWindow;
        [SerializeField]
        private UnityEngine.UI.Toggle soundToggle;
        [SerializeField]
        private AudioSource tapSound;
        [SerializeField]
        private GameObject loginBlocker;
        [SerializeField]
        private Toggle musicToggle;

        protected override void Awake()
        {
            // ServerPlatform may not be registered, so Contains guards the Get. The login handlers
            // are attached only when the player is a guest, so a player already on Facebook gets
            // no blocker callbacks from this menu.
            if (Container.Contains<ServerPlatform>())
            {
                ServerPlatform serverPlatform = Container.Get<ServerPlatform>();

                if (serverPlatform.IsLoggedInAsGuest)
                {
                   serverPlatform.LoginFacebookSuccess += this.ShowProfileChoiceWindow;
                   serverPlatform.LoginFacebookFailed+= OnLoginFacebookFailed;
                }
            }
            // The energy display is shown whether or not ServerPlatform is registered.
            UnityLibrary.Additions.Singletone<UnityLibrary.View.Displayer>.Instance.Display(UnityLibrary.Services.Container.Get<GoopEscape.Logic.EnergyController>());
        }

        private void Start()
        {
            // The tap sound and the music are gated by the profile flags through
            // AudioSource.enabled. The flags are read again on each call rather than cached.
            this.tapSound.enabled = Container.Get<PlayerProfile>().IsSoundOn;
            this.mainMusic.Play();
            this.mainMusic.enabled = Container.Get<PlayerProfile>().IsMusicOn;
            // A pending request in WindowsOpener opens the multiplayer viewer once. The flag is
            // cleared before the call, so a later Start does not reopen the viewer unless the flag
            // is set again.
            if (Container.Get<WindowsOpener>().IsNeedOpenMultiplayerWindow)
            {
                Container.Get<WindowsOpener>().IsNeedOpenMultiplayerWindow = false;
                this.OnMultiplayerButton();
            }
        }

        public void OnPlaylButton()
        {
            Application.LoadLevel("Map");
        }

        public void OnShopButton()
        {
            UnityLibrary.Additions.Singletone<UnityLibrary.View.Displayer>.Instance.DisplayViewerWithTarget(UnityLibrary.Services.Container.Get<GoopEscape.Logic.PurchasingService>());
        }

        public void OnLedearboardsButton()
        {
            // When Play Games is not authenticated, the press does nothing.
            if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
            }
        }

        public void OnMultiplayerButton()
        {
            UnityLibrary.Additions.Singletone<UnityLibrary.View.Displayer>.Instance.DisplayViewerWithTarget(Container.Get<Multiplayer>());
            PlayerProfile playerProfile = Container.Get<PlayerProfile>();
            // The tutorial appears only on the first multiplayer visit. Its flag is set at once
            // and written by the SaveAllData that follows, so it stays recorded even if the player
            // leaves straight away.
            if (!playerProfile.WasWatchedMultiTutorial)
            {
                UnityLibrary.Additions.Singletone<UnityLibrary.View.Displayer>.Instance.Display(UnityLibrary.Additions.Singletone<TutorialWindowController>.Instance);
                playerProfile.WasWatchedMultiTutorial = true;
            }
            Container.Get<SaveLoadService>().SaveAllData();
        }

        public void LoadLevel(int levelIndex)
        {
            Application.LoadLevel(levelIndex);
        }

        public void TapSound()
        {
            this.tapSound.Play();
        }

        public void OnFacebookButton()
        {
            // The login starts only when not already on Facebook, so repeated presses after login
            // do nothing.
            if (!Container.Get<ServerPlatform>().IsLoggedInOnFb)
            {
                Container.Get<ServerPlatform>().FacebookLogin();
            }
        }

        public void OnChoiseProfile(bool retainFacebookProgress)
        {
        }

        public void OnQuitGame()
        {
            // Data is saved before Quit so that profile changes survive the exit.
            Container.Get<SaveLoadService>().SaveAllData();
            Application.Quit();
        }

        public void OnMusicChange()
        {
            // The profile flag, the audio source, the check mark and the saved data all follow
            // musicToggle.isOn in that order. Play is called after enabled is set, so switching
            // music back on starts it again.
            Container.Get<GoopEscape.Logic.PlayerProfile>().IsMusicOn =musicToggle.isOn;
            mainMusic.enabled = musicToggle.isOn;
            mainMusic.Play();
            checkMarkMusic.SetActive(musicToggle.isOn);
            Container.Get<GoopEscape.Logic.SaveLoadService>().SaveAllData();
        }

        public void OnSoundChange()
        {
            // Works like OnMusicChange but plays nothing. tapSound.enabled decides whether later
            // TapSound calls are heard.
            Container.Get<GoopEscape.Logic.PlayerProfile>().IsSoundOn = soundToggle.isOn;
            tapSound.enabled = soundToggle.isOn;
            checkMarkSound.SetActive(soundToggle.isOn);
            Container.Get<GoopEscape.Logic.SaveLoadService>().SaveAllData();
        }

        public void OnOptionsShow()
        {
            // The toggles are set from the saved profile flags before the check marks are set, so
            // the marks show the stored state rather than the toggles' last position.
            PlayerProfile playerProfile = Container.Get<PlayerProfile>();
            this.optionsPanel.SetActive(true);
            musicToggle.isOn = playerProfile.IsMusicOn;
            soundToggle.isOn = playerProfile.IsSoundOn;
            checkMarkMusic.SetActive(musicToggle.isOn);
            checkMarkSound.SetActive(soundToggle.isOn);
        }

        private void ShowProfileChoiceWindow(bool choseProfile)
        {
            // loginBlocker may be left unassigned in the scene, hence the null check in both login
            // handlers.
            if (loginBlocker != null)
            {
                this.loginBlocker.SetActive(false);
            }
            Container.Get<SaveLoadService>().SaveAllData();
        }

        private void OnLoginFacebookFailed()
        {
            if (loginBlocker != null)
            {
                this.loginBlocker.SetActive(false);
            }
        }

        /// <summary>
        /// The handlers are removed without checking IsLoggedInAsGuest; removing a handler that was
        /// never added does nothing.
        /// </summary>
        protected override void OnDestroy()
        {
            if (UnityLibrary.Services.Container.Contains<ServerPlatform>())
            {
                ServerPlatform serverPlatform = UnityLibrary.Services.Container.Get<ServerPlatform>();

                serverPlatform.LoginFacebookSuccess -= this.ShowProfileChoiceWindow;
                serverPlatform.LoginFacebookFailed -= OnLoginFacebookFailed;
            }
        }

        private void Update()
        {
            // Cancel only hides the options panel and leaves every other setting as it is.
            if (UnityEngine.Input.GetButtonDown("Cancel"))
            {
                optionsPanel.SetActive(false);
            }
        }
    }
}
