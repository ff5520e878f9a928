/*
 * Authenticates the player against PlayerIO with a per-device guest account and loads the player's
 * BigDB object into the save service. It can also pull a Facebook profile name and avatar.
 * Authenticate checks the Facebook state first and then always runs guest authentication; if
 * Facebook is already logged in, FacebookAuthentication is chained onto SuccessLoadData so the
 * profile is applied after player data loads. Setting Client raises NewClient, and LoadData raises
 * SuccessLoadData after seeding the coin pouch from PayVault. GetReward and PayByCoins refresh the
 * vault and then credit or debit it, while changing the local coin pouch right away.
 */
using System;
using PlayerIOClient;
using UnityEngine;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using UnityLibrary.Social;
using UnityLibrary.Social.Facebook;

namespace GoopEscape.Logic
{
	public sealed class ServerPlatform: IService
	{
		private const string GAME_ID = "YOUR_PLAYERIO_GAME_ID";
		/// <summary>
		/// PlayerPrefs key under which the generated guest id is kept across launches, so the same
		/// PlayerIO account is reused.
		/// </summary>
		private const string GUEST_ID_KEY = "GuestId";
		/// <summary>
		/// Every guest account shares this password; only the guest id tells accounts apart.
		/// </summary>
		private const string DEFAULT_GUEST_PASSWORD = "Password";

		public event Action SuccessLoadData;
		public event Action<bool> LoginFacebookSuccess;
		public event Action LoginFacebookFailed;
		public event Action<Client> NewClient;

		private Client client;
		private DatabaseObject databaseObject;
		private IFacebookProfile facebookProfile;

		/// <summary>
		/// Set to LoadData by Authenticate and passed to LoadMyPlayerObject as its success
		/// callback.
		/// </summary>
		private Callback<DatabaseObject> OnLoadDataBaseObject;

		/// <summary>
		/// Facebook state captured when Authenticate runs; GuestAuthentication reads it to decide
		/// whether to chain FacebookAuthentication. Unlike IsLoggedInOnFb, FacebookLogin never sets
		/// it.
		/// </summary>
		private bool facebookLoggedIn;

		public ServerPlatform()
		{
			IsLoggedInAsGuest = false;
			IsLoggedInOnFb = false;
		}

		public Client Client
		{
			get { return client; }
			// Every assignment raises NewClient with the new client.
			private set 
			{ 
				client = value;
				NewClient.SendEvent(client);
			}
		}

		public bool IsLoggedInAsGuest { get; private set; }
		public bool IsLoggedInOnFb { get; private set; }

		public Type ServiceType
		{
			get { return GetType(); }
		}

		/// <summary>
		/// Must run before any data loads, because it assigns OnLoadDataBaseObject, which the guest
		/// success path hands to BigDB. Both branches run guest login; only the Facebook flags
		/// differ.
		/// </summary>
		public void Authenticate ()
		{
			OnLoadDataBaseObject = LoadData;

			SocialManager.Instance.GetFacebook(facebook =>
			{
				if (facebook.IsLoggedIn)
				{
					facebookLoggedIn = true;
					IsLoggedInOnFb = true;

					GuestAuthentication();
				}
				else
				{
					facebookLoggedIn = false;

					GuestAuthentication();
				}
			});
		}

		/// <summary>
		/// On success the profile fetch is started and LoginFacebookSuccess is raised with true
		/// without waiting for it; on failure the reason is logged and LoginFacebookFailed is
		/// raised.
		/// </summary>
		public void FacebookLogin()
		{

			SocialManager.Instance.GetFacebook(facebook =>
			{
				facebook.Login(() =>
				{
					IsLoggedInOnFb = true;
					FacebookAuthentication();
					LoginFacebookSuccess(true);
				},
				(socialError) =>
				{
					Debug.LogWarning(string.Format("ServerPlatform: failed login to facebook due to {0}", socialError.Reason));
					LoginFacebookFailed.SendEvent();
				});
			});
		}

		/// <summary>
		/// Requires databaseObject to be loaded already: each of its properties is copied into dbo
		/// as a string, then dbo becomes current through LoadData and everything is saved.
		/// </summary>
		private void ReplaceDataObject(DatabaseObject dbo)
		{
			foreach (var key in databaseObject.Properties)
				dbo.Set(key, databaseObject.GetString(key));
			LoadData(dbo);

			Container.Get<SaveLoadService>().SaveAllData();
		}

		/// <summary>
		/// Stores the fetched profile; when it exists, its name goes into PlayerProfile and the
		/// avatar is created once the icon has loaded. Data is saved even when the profile is null.
		/// </summary>
		private void FacebookAuthentication()
		{
			SocialManager.Instance.GetFacebook(facebook =>
			{
				facebook.UserProfile(facebookProfile =>
				{
					this.facebookProfile = facebookProfile;

					if (facebookProfile != null)
					{
                        Container.Get<PlayerProfile>().Name = facebookProfile.userName;

						facebookProfile.LoadIcon(t =>
						{
							Container.Get<PlayerProfile>().CreateAvatar(facebookProfile.image);
						}, null);
					}

					Container.Get<SaveLoadService>().SaveAllData();
				},
				null);
			});
		}

		private void GuestAuthentication()
		{
			// Subscribes on every call, so each call adds one more FacebookAuthentication run to
			// later SuccessLoadData events.
			if (facebookLoggedIn)
				SuccessLoadData += FacebookAuthentication;

			var guestId = PlayerPrefs.GetString(GUEST_ID_KEY, String.Empty);
			if (String.IsNullOrEmpty(guestId))
			{
				// For example "guest" followed by a new GUID; created once per device and then
				// reused from PlayerPrefs.
				guestId = "guest" + Guid.NewGuid();
				PlayerPrefs.SetString(GUEST_ID_KEY, guestId);
			}

			// Shared by the connect and register paths: stores the client, which raises NewClient,
			// and requests the player object. IsLoggedInAsGuest turns true as soon as the request
			// is sent, before the data arrives.
			Action<Client> onGuestGot = client =>
			{
				Debug.Log("ServerPlatform: successfully logined as guest user.");
				Client = client;

				Debug.Log("ServerPlatform: try get user data...");
				this.client.BigDB.LoadMyPlayerObject(OnLoadDataBaseObject, this.OnFailedLoadData);

				IsLoggedInAsGuest = true;
			};

			Debug.Log(String.Format("ServerPlatform: try authenticate as simple user with id = {0}...", guestId));
			PlayerIO.QuickConnect.SimpleConnect(
				GAME_ID,
				guestId,
				DEFAULT_GUEST_PASSWORD,
				null,
				client =>
				{
					onGuestGot(client);
				},
				error =>
				{
					// Only an unknown user triggers registration with the same id and password.
					// Any other error, or a failed registration, is just logged, and
					// SuccessLoadData is then never raised.
					if (error.ErrorCode == ErrorCode.UnknownUser)
					{
						Debug.Log(String.Format("ServerPlatform: failed authenticate as simple user due to {0}! Try create new user.", error.Message));
						PlayerIO.QuickConnect.SimpleRegister(
							GAME_ID,
							guestId,
							DEFAULT_GUEST_PASSWORD,
							String.Empty,
							String.Empty,
							String.Empty,
							null,
							String.Empty,
							null,
							client =>
							{
								onGuestGot(client);
							},
							registerError => Debug.LogError(String.Format("ServerPlatform: failed authenticate as simple user due to {0}! Try create new user.", registerError.Message))
						);
					}
					else
						Debug.LogError(String.Format("ServerPlatform: failed authenticate as simple user due to {0}! Try create new user.", error.Message));
				}
			);
		}

		/// <summary>
		/// Keeps dbo as the current object and creates a SaveLoadService if none is registered,
		/// then feeds it the loaded data.
		/// </summary>
		private void LoadData(DatabaseObject dbo)
		{
			Debug.Log(String.Format("ServerPlatform: user data got: {0}", dbo));
			databaseObject = dbo;
			if (!Container.Contains<SaveLoadService>())
				Container.Add<SaveLoadService>(new SaveLoadService());

			var saveLoadService = Container.Get<SaveLoadService>();
			if (saveLoadService != null)
				saveLoadService.LoadAllData(dbo);
			
            var pouch = Container.Get<PersistIntPouch>() as UnityLibrary.Metagame.Pouch.IPouch<int>;
			// Coins are seeded only when the pouch has no coin resource yet. The resource is
			// added, then after the vault refresh it is raised by the vault balance; for example,
			// 40 vault coins give a pouch of 40.
			if(!pouch.HasResource((int)PouchKeys.Coins))
			{
				pouch.AddResource((int)PouchKeys.Coins);
				Client.PayVault.Refresh (() =>
					{
					pouch.TryIncreaseResource((int)PouchKeys.Coins, Client.PayVault.Coins);
					});
			}
			// Raised before the vault refresh callback runs, so listeners may see coins that are
			// not yet synced.
			SuccessLoadData.SendEvent();
		}

		/// <summary>
		/// The local pouch grows at once, whatever the outcome of the server credit; server errors
		/// are only logged.
		/// </summary>
		public void GetReward(byte count)
		{
            var pouch = Container.Get<PersistIntPouch>() as UnityLibrary.Metagame.Pouch.IPouch<int>;
			Client.PayVault.Refresh (() =>
				{
				Client.PayVault.Credit (count,"FinishLevel",() =>
					{
					Debug.Log("Server Platform: Success Reward "+count);
					},errorValue =>
					{
					Debug.LogError("Server Platform: Failed Reward "+errorValue.ErrorCode);
					});
				});
			pouch.TryIncreaseResource((int)PouchKeys.Coins,count);
		}

		/// <summary>
		/// The local pouch shrinks at once, whatever the outcome of the server debit; server errors
		/// are only logged.
		/// </summary>
		public void PayByCoins(byte count)
		{
            var pouch = Container.Get<PersistIntPouch>() as UnityLibrary.Metagame.Pouch.IPouch<int>;
			Client.PayVault.Refresh (() =>
				{
				Client.PayVault.Debit (count,"PayByCoins",() =>
					{
					Debug.Log("Server Platform: Success Pay "+count);
					},errorValue =>
					{
					Debug.LogError("Server Platform: Failed Pay "+errorValue.ErrorCode);
					});
				});
			pouch.TryDecreaseResource((int)PouchKeys.Coins,count);
		}

		private void OnFailedLoadData(PlayerIOError error)
		{
			Debug.LogError(String.Format("ServerPlatform: failed get user data due to {0}!", error.Message));
		}
	}
}
