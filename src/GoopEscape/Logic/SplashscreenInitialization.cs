/*
 * Boots the app on the splash scene. It registers shared services in Container and seeds default
 * pouch values (0 coins, 5 hints, 10 undo), then starts the asynchronous services — server
 * platform, purchasing and Play Games sign-in — and ads. Each asynchronous service is added to
 * initingTypes before it starts and removed when it reports done. When the list empties while
 * scene 0 is loaded, the main menu loads; otherwise OnInitedType names the first service still
 * pending.
 */
using System.Collections.Generic;
using System.Linq;
using GoopEscape.View;
using GoopEscape.View.Gui;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.View;
using GooglePlayGames.BasicApi;
using PlayerIOClient;

namespace GoopEscape.Logic
{
	public class SplashscreenInitialization: MonoBehaviour
	{
		private const string ADS_ID = "YOUR_UNITY_ADS_GAME_ID";

		/// <summary>
		/// Raised with the name of the first still-pending Type.
		/// </summary>
		public event System.Action<string> OnInitedType;
		[SerializeField]
		private ChoiceWindow choiceWindow;

		private enum Type
		{
			ServerPlatform,
			PurchasingService,
            PlayGamesPlatform,
            GameCenter
		}

		/// <summary>
		/// Works as the waiting set; IncreaseWaitingCounter ignores duplicates, so each Type counts
		/// once.
		/// </summary>
		private List<Type> initingTypes = new List<Type>();

		private void Start()
		{
            Application.runInBackground = true; 
            
			if (!Container.Contains<PlayerProfile>())
				Container.Add(new PlayerProfile());

			if (!Container.Contains<WindowsOpener>())
				Container.Add(new WindowsOpener());

			if(!Container.Contains<VideoButtonController>())
				Container.Add(new VideoButtonController());

			// Presence is checked under IAchivements, but the object is registered as
			// Achievements.
			if(!Container.Contains<IAchivements>())
				Container.Add<Achievements>(new Achievements());

			// Defaults are written only when the pouch is first created, so later visits keep the
			// existing counts.
			if(!Container.Contains<PersistIntPouch>())
			{
				var persists = new PersistIntPouch();
				Container.Add<PersistIntPouch>(persists);
				var persist = persists as UnityLibrary.Metagame.Pouch.IPouch<int>;
				// coins
				persist.AddResource((int)PouchKeys.Coins);
				persist.TryIncreaseResource((int)PouchKeys.Coins, 0);
				// hints
				persist.AddResource((int)PouchKeys.Hints);
				persist.TryIncreaseResource ((int)PouchKeys.Hints, 5);
				// undo
				persist.AddResource ((int)PouchKeys.Undo);
				persist.TryIncreaseResource ((int)PouchKeys.Undo, 10);
			}

			if(!Container.Contains<EnergyController>())
				Container.Add(new EnergyController());
			if (!Container.Contains<ServerPlatform>())
			{
				var serverPlatform = new ServerPlatform();
				Container.Add(serverPlatform);
				// Both handlers are attached before Authenticate so the load completion can't be
				// missed; CreateMultiplayer depends on ServerPlatform already being in Container.
				serverPlatform.SuccessLoadData += OnInitedServerPlatform;
				serverPlatform.SuccessLoadData += CreateMultiplayer;

				// Registered before Authenticate, so even a synchronous completion finds the entry
				// to remove.
				IncreaseWaitingCounter(Type.ServerPlatform);
				serverPlatform.Authenticate();
			}
			Displayer.Instance.Display(Container.Get<EnergyController>());
			if (!Container.Contains<PurchasingService>())
			{
				var purchasingService = GetPurchasingService();
				purchasingService.Inited += OnInitedPurchasingPlatform;
				
				// The same ordering applies to purchasing: its entry is added before Init.
				IncreaseWaitingCounter(Type.PurchasingService);
				purchasingService.Init();
				
				Container.Add(purchasingService);
				var purchaseApplyService = new PurchaseApplyService(purchasingService);
				Container.Add(purchaseApplyService);
			}
			var profile = Container.Get<PlayerProfile>();
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            GooglePlayGames.PlayGamesPlatform.Activate();

			// Sign-in is attempted only when not already authenticated. The profile name is
			// replaced with the platform user name only if it is "Guest" or empty, and the counter
			// is released whether or not sign-in succeeded.
			if(!Social.localUser.authenticated){
				IncreaseWaitingCounter (Type.PlayGamesPlatform);
				Social.localUser.Authenticate((success) => {
							if (profile != null)
							{
								if (profile.Name == "Guest" || profile.Name == string.Empty)
								{
									profile.Name = Social.localUser.userName;
								}
							}
							DecreaseWaitingCounter(Type.PlayGamesPlatform);
							MonoBehaviour.print("Authenticate: " + success);
				});
			}

			if (Advertisement.isSupported)
			{
				Advertisement.Initialize(ADS_ID, false);
			}
			else
			{
				Debug.LogError("Advertisement is not Supported");
			}

			TryToAddDestroyerGoopResource();

			Displayer.Instance.Display(this);

			// Services that finished synchronously have already been removed, so an empty list
			// goes straight to the menu.
			if (initingTypes.Count <= 0)
				Application.LoadLevel("Main menu");
			else
				OnInitedType.SendEvent(initingTypes.First().ToString());
		}

		/// <summary>
		/// Detaches handlers from services held in Container so they stop calling back into this
		/// component.
		/// </summary>
		private void OnDisable()
		{
			var serverPlatform = Container.Get<ServerPlatform>();
			if (serverPlatform != null)
			{
				serverPlatform.SuccessLoadData -= OnInitedServerPlatform;
				serverPlatform.SuccessLoadData -= CreateMultiplayer;
			}

			var purchasingService = Container.Get<PurchasingService>();
			if (purchasingService != null)
			{
				purchasingService.Inited -= OnInitedPurchasingPlatform;
			}
		}

		private void TryToAddDestroyerGoopResource()
		{
            var persistResources = Container.Get<PersistIntPouch>() as UnityLibrary.Metagame.Pouch.IPouch<int>;
			if (!persistResources.HasResource((int)PouchKeys.DestroyerGoop))
				persistResources.AddResource((int)PouchKeys.DestroyerGoop);
		}

		private void OnInitedServerPlatform()
		{
			DecreaseWaitingCounter(Type.ServerPlatform);
		}

		private void OnInitedPurchasingPlatform()
		{
			DecreaseWaitingCounter(Type.PurchasingService);
		}

		private PurchasingService GetPurchasingService()
		{
			return new OpenIABPurchasingService();
		}

		/// <summary>
		/// Only the first successful load creates a Multiplayer; later calls return early.
		/// </summary>
		private void CreateMultiplayer()
		{
			if (Container.Contains<Multiplayer>())
				return;

			var multiplayer = new Multiplayer(Container.Get<ServerPlatform>());
			Container.Add<Multiplayer>(multiplayer);
		}

		private void IncreaseWaitingCounter(Type type)
		{
			if (initingTypes.Contains(type))
				return;

			initingTypes.Add(type);
		}

		/// <summary>
		/// Types that are not pending are ignored, so a repeated completion does nothing. Scene
		/// changes and events happen only while scene index 0 is loaded.
		/// </summary>
		private void DecreaseWaitingCounter(Type type)
		{
			if (!initingTypes.Contains(type))
				return;

			initingTypes.Remove(type);

			if (initingTypes.Count <= 0 && Application.loadedLevel == 0)
			{
				Application.LoadLevel("Main menu");
			}
			else if (Application.loadedLevel == 0)
				OnInitedType.SendEvent(initingTypes.First().ToString());
		}
	}
}
