/*
 * Wraps the Facebook SDK's static FB calls behind IFacebookPlatform and reports each outcome
 * through onComplete or onError callbacks via EventSender, logging each step. Init must finish
 * before anything else works, because it sets the shared initialized flag. Login checks only that
 * flag. Most other operations first call CheckValidity, which also requires an active login. Each
 * SDK callback checks result.Error first, then hands result.Text to a FacebookUtil deserializer
 * and branches on what it returns. AppUsers chains two requests, AppFriends and then UserProfile,
 * and delivers their combined result only when both succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook;
using UnityLibrary.Additions;
using UnityLibrary.Loaders;

namespace UnityLibrary.Social.Facebook
{
	public sealed class FacebookPlatform : IFacebookPlatform
	{
		#region IFacebookPlatform implementation

	    /// <summary>
	    /// Reads the SDK's login state on each access; nothing is cached in this class.
	    /// </summary>
	    bool IFacebookPlatform.IsLoggedIn {
		    get {
			    return FB.IsLoggedIn;
		    }
	    }

	    string IFacebookPlatform.AccessToken {
		    get {
			    return FB.AccessToken;
		    }
	    }

	       /// <summary>
	       /// Starting with an empty delegate lets the event be raised without a null check when
	       /// nobody has subscribed. It is raised with FB.IsLoggedIn after a successful login and
	       /// with false on logout.
	       /// </summary>
	       public event System.Action<bool> LoggedIn = delegate {};//if logged --> true , otherwise false


	    /// <summary>
	    /// Login needs Init to have finished but not an existing session. If the SDK already
	    /// reports a login, onComplete fires at once and LoggedIn is not raised.
	    /// </summary>
	    void IFacebookPlatform.Login(Action onComplete, Action<SocialErrorResult> onError)
	    {
		        Debug.Log("FacebookPlatform: try login...");
		        if (!initialized)
		        {
			        Debug.LogWarning("FacebookPlatform: isn't initialized!");
			        EventSender.SendEvent(onError, new SocialErrorResult("Facebook isn't initialized!"));
			        return;
		        }

		        if (FB.IsLoggedIn)
		        {
			        Debug.Log("FacebookPlatform: already logined!");
			        EventSender.SendEvent(onComplete);
			        return;
		        }
		            // A non-empty result.Error goes straight to onError. Otherwise the text is
		            // parsed, and a null parse result counts as a parsing error. A parsed response
		            // is then checked for success first and cancellation second, and anything else
		            // is an unknown data error.
		            FB.Login(LoginPermissions, (result)=>
		        {
			        if(string.IsNullOrEmpty(result.Error))
			        {
			          FacebookRequestData response = FacebookUtil.DeserializeFacebookLoginResponse(result.Text);
			          if(response != null)
			          {				          
						  if(response.IsSuccess)
						  {
							 Debug.Log("FacebookPlatform: logined!");
                             EventSender.SendEvent(onComplete);
							 // LoggedIn is raised after onComplete and carries the SDK's current
							 // state rather than a fixed true.
							 EventSender.SendEvent(LoggedIn ,FB.IsLoggedIn );
						  }
						  else if (response.IsCancelled)
						  {
							 string text = "Login cancelled!";
			                 Debug.LogWarning(string.Format("FacebookPlatform: {0}" ,text));
			                 EventSender.SendEvent(onError, new SocialErrorResult(text));
						  }
						  else
						  {
							 string text = "Failed login due to unknown data error!";
			                 Debug.LogWarning(string.Format("FacebookPlatform: {0}" ,text));
			                 EventSender.SendEvent(onError, new SocialErrorResult(text));
						  }
					  }
					   else
				     	{
						    string text = "Failed login due to parsing data error!";
			                Debug.LogWarning(string.Format("FacebookPlatform: {0}" ,text));
			                EventSender.SendEvent(onError, new SocialErrorResult(text));
					    }
					    
			           }
			    else
			      {
				       Debug.LogWarning(string.Format("FacebookPlatform: login failed due to '{0}'!" ,result.Error));
				       EventSender.SendEvent(onError , new SocialErrorResult(result.Error));
			      }
		       } );
	 }

	    /// <summary>
	    /// When not initialized or not logged in, Logout returns without any callback and without
	    /// raising LoggedIn. Otherwise LoggedIn(false) follows FB.Logout.
	    /// </summary>
	    void IFacebookPlatform.Logout ()
	     {
		     if(!CheckValidity())  return;
		           FB.Logout();
		           Debug.Log("FacebookPlatform: logout.");
		           EventSender.SendEvent(LoggedIn , false);
	     }


	    /// <summary>
	    /// Sends the score as a string form field in a POST to /me/scores; for example, score 250
	    /// becomes { "score": "250" }.
	    /// </summary>
	    void IFacebookPlatform.PostMyScore (int score, Action onComplete, Action<SocialErrorResult> onError)
	     {
		        Debug.Log("FacebookPlatform: try post score...");
		        if (!CheckValidity())
		        {
			        SendError("Failed post score due to invalid validity!", onError);
			        return;
		        }

		        Dictionary<string, string> query = new Dictionary<string, string> { { ScoreField, score.ToString() } };
		           FB.API(PostMyScoreRequest, HttpMethod.POST, ( result)=>
		        {
			        if(string.IsNullOrEmpty(result.Error))
			        {
			        bool isPosted = false;
                    // The response text must parse as a boolean: bool.TryParse accepts "true" or
                    // "false" in any letter case. A parsed false is reported as an unknown
                    // failure, and any other text, such as a JSON object, takes the parsing-error
                    // branch.
                    if(bool.TryParse(result.Text , out isPosted))
			        {
				       if(isPosted)
				       {
					      Debug.Log("FacebookPlatform: scores successfully posted!");
			              EventSender.SendEvent(onComplete);
				       }
				       else
				       {
					      string error = "Failed post score due unknown reason!";
			              Debug.LogWarning(string.Format("FacebookPlatform: {0}!" , error));
			              EventSender.SendEvent(onError, new SocialErrorResult(error));
				       }
			        }
			        else
			         {
				        string error = "Failed post score due to parsing result error!";
			            Debug.LogWarning(string.Format("FacebookPlatform: {0}!" , error));
			            EventSender.SendEvent(onError, new SocialErrorResult(error));
			         }
			            }
			             else
			         {
				            string error = string.Format("Failed post score due to {0}!" , result.Error);
			                Debug.LogWarning(string.Format("FacebookPlatform: {0}!" , error));
			                EventSender.SendEvent(onError, new SocialErrorResult(error));
			        }
		        } , query );
	     }

	    void IFacebookPlatform.Leaderboard (Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError)
	      {
		        Debug.Log("FacebookPlatform: try get leaderboard...");
		        if(!CheckValidity())
		        {
			        string error = "Failed get leaderboard due to invalid validity!";
			        Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			        EventSender.SendEvent(onError, new SocialErrorResult(error));
			        return;
		        }

		        FB.API(GetLeaderboardRequest, HttpMethod.GET, (result)=>
		        {
			        if(string.IsNullOrEmpty(result.Error))
			        {
				        List<FacebookProfile> profiles = FacebookUtil.DeserializeLeaderboard(result.Text).ToList();
				        // Null entries from the deserializer are removed before sorting, because
				        // the comparer reads Score on both arguments.
				        profiles.RemoveAll((f)=> f == null);
				         // Sorts by descending score, so scores 10, 30 and 20 come out as 30, 20,
				         // 10. Equal scores compare as 0, and because List.Sort is not stable,
				         // tied profiles may end up in any order.
				         profiles.Sort((f1, f2)=> 
					   {
						if(f1.Score == f2.Score)
						{
							return 0;
						}
						if(f1.Score > f2.Score)
						{
						  return -1;
						}
						return 1;
					});
				          Debug.Log("FacebookPlatform: leaderboard got.");
				          // Cast is lazy, so the consumer enumerates the already sorted list.
				          EventSender.SendEvent(onComplete, profiles.Cast<IFacebookProfile>());
			           }
			      else
			      {
				        string error = string.Format("Failed get leaderboard due to {0}!" ,result.Error);
			            Debug.LogWarning(string.Format("FacebookPlatform: {0}!" , error));
			            EventSender.SendEvent(onError, new SocialErrorResult(error));
			        }
		        }, null);
	      }
	    /// <summary>
	    /// Forwards to the private UserProfile so that AppUsers can reuse the same request.
	    /// </summary>
	    void IFacebookPlatform.UserProfile (Action<IFacebookProfile> onComplete, Action<SocialErrorResult> onError)
		        {
			        UserProfile(onComplete, onError);
		        }


	    /// <summary>
	    /// Fetches an icon in two steps: a Graph picture request that returns the picture's URL,
	    /// then a download of that URL through the shared loader.
	    /// </summary>
	    void IFacebookPlatform.GetUserIcon (string facebookId, Action<Texture2D> onComplete, Action<SocialErrorResult> onError)
	     {
		        Debug.Log(string.Format("FacebookPlatform: try get icon for '{0}'..." ,facebookId));
		        if (!CheckValidity())
		        {
			        string error = "Failed get icon due to invalid validity!";
			        Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			        EventSender.SendEvent(onError, new SocialErrorResult(error));
			        return;
		         }

		         if (string.IsNullOrEmpty(facebookId))
		          {
			         string error = "Failed get icon due to invalid facebook id!";
			         Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			         EventSender.SendEvent(onError, new SocialErrorResult(error));
			         return;
		          }

		        // For facebookId "123", the query becomes
		        // "/123/picture?g&width=150&height=150&redirect=false".
		        string query = string.Format("/{0}/picture" , facebookId);
			    string format = "&width=" + PictureWidth.ToString();
			           format = format + "&height=" + PictureHeight.ToString();
			           // With redirect=false the API answers with data that describes the picture
			           // rather than the image bytes, and DeserializePictureUrl extracts the URL
			           // from that text.
			           format += "&redirect=false";
			    if (format != string.Empty)
			    {
				    query = query + "?g" + format;
			       }


			    FB.API(query, HttpMethod.GET, ( result ) =>
		        {
			        if(string.IsNullOrEmpty(result.Error))
			        {
				        string pictureUrl = FacebookUtil.DeserializePictureUrl(result.Text);
					    WWW www = new WWW(pictureUrl);
					    // The loader reports the WWW when it finishes. An empty data.error means
					    // success, and data.texture goes to onComplete.
					    LoadersFactory.Instance.GetLoader().Load(www , (data)=>
				        {
					      if(string.IsNullOrEmpty(data.error))
					       {
					         Debug.Log("FacebookPlatform: user icon got!");
					         EventSender.SendEvent(onComplete, data.texture);
					       }
					       else
					        {
						       string error = string.Format("Failed get icon due to {0}!" , data.error);
					            Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
					            EventSender.SendEvent(onError , new SocialErrorResult(error));
					        }
				        });
			        }
			        else
				    {
					    string error = string.Format("Failed get icon due to {0}!" , result.Error);
				        Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
				        EventSender.SendEvent(onError, new SocialErrorResult(error));
				       }

		        }, null);

	    }

	    /// <summary>
	    /// A null data argument is replaced by a default FacebookInvitationData, so the SDK always
	    /// receives its field values.
	    /// </summary>
	    void IFacebookPlatform.SendInvite (FacebookInvitationData data, Action<IEnumerable<double>> onComplete, Action<SocialErrorResult> onError)
	      {
		      Debug.Log("FacebookPlatform: try to send invite...");
		      if(!CheckValidity())
		       {
			       string error = "Failed send invite due to invalid validity!";
			       Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			       EventSender.SendEvent(onError, new SocialErrorResult(error));
			       return;
		       }

		       if (data == null)
		       {
			       data = new FacebookInvitationData();
		        }
		       FB.AppRequest(data.Message, data.To, data.Filters, data.ExcludeIds, data.MaxRecipients, data.Data, data.Title, 
			            (result)=>
		       {
			    if(result != null)
			    {
				        if(string.IsNullOrEmpty(result.Error))
				        {
					       FacebookRequestData response = FacebookUtil.DeserializeFacebookInviteResponse(result.Text);
					       if(response != null)
					       {
						       // Any parsed response that is not a success is reported as a
						       // cancellation; no other failure reason is distinguished here. On
						       // success, onComplete receives the recipient ids from the response.
						       if(response.IsSuccess)
						       {
							      Debug.Log("FacebookPlatform: invite sent!");
                                  EventSender.SendEvent(onComplete, response.Ids);
						       }
						       else
						        {
							       string error = "Invite cancelled!";
			                        Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			                        EventSender.SendEvent(onError, new SocialErrorResult(error));
						        }
					       }
					        else
					       {
						      string error = "Failed send invite due to parsing data error!";
			                  Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			                  EventSender.SendEvent(onError, new SocialErrorResult(error));
					       }
				            }
					    else
					      {
						     string error = string.Format("Failed send invite due to {0}!",result.Error);
			                 Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			                 EventSender.SendEvent(onError, new SocialErrorResult(error));
					     }

			        }

		        } );
	       }

	    /// <summary>
	    /// Forwards the payment fields unchanged to FB.Canvas.Pay. Every failure path goes through
	    /// SendError, which logs the message and passes it to onError.
	    /// </summary>
	    void IFacebookPlatform.Pay (FacebookPaymentData data, Action onComplete, Action<SocialErrorResult> onError)
	      {
		        Debug.Log("FacebookPlatform: try make payment...");
		        if(!CheckValidity())
		         {
			        SendError("Payment ailed due to invalid validity!", onError);
			        return;
		          }

		          FB.Canvas.Pay(data.Product, data.Action, data.Quantity, data.QuantityMin, data.QuantityMax, data.RequestId, data.PricepointId, data.TestCurrency, 
			            (result)=>
		        {
			        if(string.IsNullOrEmpty(result.Error))
			         {
				     FacebookRequestData response = FacebookUtil.DeserializeFacebookPaymentResponse(result.Text);
				     if(response != null)
				     {
					     if(response.IsSuccess)
					     {
						     Debug.Log(string.Format("FacebookPlatform: payment complete with message {0}!" , result.Text));
						     EventSender.SendEvent(onComplete);
					     }
					     else
					      {
						      SendError("Payment cancelled!", onError);
					      }
				     }
				     else
				      {
					     SendError("Payment failed due to parsing data error!", onError);
				      }
			        }
			         else
			       {
				      SendError(string.Format("Failed send invite due to {0}!" , result.Error), onError);
			        }
                });
	        }


	    /// <summary>
	    /// Forwards to the private AppFriends, which AppUsers also uses.
	    /// </summary>
	    void IFacebookPlatform.AppFriends (Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError)
	    {
		        AppFriends(onComplete, onError);
	    }

	    /// <summary>
	    /// Requests the friend list first and then the current user's profile, and appends the
	    /// profile at the end. For example, 3 friends produce 4 profiles with the user last. A
	    /// failure in either step goes to onError, and onComplete fires only when both succeed.
	    /// </summary>
	    void IFacebookPlatform.AppUsers (Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError)
	    {
		        AppFriends((friends)=> 
		        {
			        UserProfile((profile)=> 
			        {
				        var appUsers = friends.ToList();
					    appUsers.Add(profile);
					    EventSender.SendEvent(onComplete, appUsers);
				        }, (error)=> 
				        {
					        EventSender.SendEvent(onError, error);
				    });
		        }, (error)=> 
		     {
			        EventSender.SendEvent(onError, error);
		    });
	    }

	    /// <summary>
	    /// Posts a feed story whose link is built from the app id and the current user id. The
	    /// display fields come from data, and a null data argument falls back to empty strings.
	    /// </summary>
	    void IFacebookPlatform.Share (FacebookShareData data, Action<FacebookRequestData> onComplete, Action<SocialErrorResult> onError)
	    {
		        Debug.Log("FacebookPlatform: try to share...");
		        if (!CheckValidity())
		        {
			        string error = "Failed share due to invalid validity!";
			        Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			        EventSender.SendEvent(onError, new SocialErrorResult(error));
			        return;
		        }

		        if (data == null) data = new FacebookShareData();
			        string urlCaption = data.LinkCaption;
			        FB.Feed(string.Empty, "http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + (FB.IsLoggedIn ? FB.UserId : "guest"), data.LinkName, urlCaption, data.LinkDescription,
				            data.LinkPicture, string.Empty, string.Empty, string.Empty, string.Empty, null,
					         (result)=>
				        {
					        // Unlike the other calls, this callback does not inspect result.Error:
					        // any non-null result is deserialized and passed to onComplete.
					        if(result != null)
					        {
						       FacebookRequestData response = FacebookUtil.DeserializeFacebookShareResponse(result.Text);
						        Debug.Log("FacebookPlatform: share sent! " + result.Text);
						        EventSender.SendEvent(onComplete, response);
					        }
					        else
					         {
						        string error = "Failed share due to empty result!";
			                    Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
			                    EventSender.SendEvent(onError, new SocialErrorResult(error));
						     }

				        });
	    }
		#endregion

		#region IFacebook implementation

		public bool Initialized
		{
			get { return initialized; }
		}

		public bool InInitializationProcess
		{
			get { return inInitializationProcess; }
		}

		/// <summary>
		/// A repeated call after initialization completes at once. A call made while initialization
		/// is in progress returns without ever invoking its onComplete, so only the first caller is
		/// notified.
		/// </summary>
		public void Init(Action onComplete)
		{
			if (initialized) 
			{
				Debug.Log("FacebookPlatform: already initialized...");
				EventSender.SendEvent(onComplete);
				return;
			}

			if (inInitializationProcess) return;

			Debug.Log("FacebookPlatform: initialization...");
			// The flag is set before FB.Init, so re-entrant calls made during initialization are
			// dropped rather than starting a second Init.
			inInitializationProcess = true;

			FB.Init(()=>
			        {
				Debug.Log("FacebookPlatform: initialized!");
				// The flags are updated before onComplete runs, so callbacks can immediately use
				// operations that call CheckValidity.
				initialized = true;
				inInitializationProcess = false;
				EventSender.SendEvent(onComplete);
			});
		}

		#endregion

		#region Private methods

		/// <summary>
		/// A comma-separated list of the permissions requested at login.
		/// </summary>
		private const string LoginPermissions = "email,publish_actions,user_friends";
		private const string PostMyScoreRequest = "/me/scores";
		private const string ProfileRequest = "/me?fields=id,name";
		/// <summary>
		/// Leaderboard query that returns each score entry together with its user.
		/// </summary>
		private const string GetLeaderboardRequest = "app/scores?fields=score,user";
		private const string FriendsRequest = "/me/friends?fields=id,name,installed";
		private const string ScoreField = "score";
		private const int PictureWidth = 150;
		private const int PictureHeight = 150;

		/// <summary>
		/// Set only by the Init callback and never cleared, so it stays true after Logout.
		/// </summary>
		private bool initialized;
		private bool inInitializationProcess;

		/// <summary>
		/// Logs which precondition failed and returns false. The caller then reports its own error
		/// message, so the log shows two warnings for one failure.
		/// </summary>
		private bool CheckValidity()
		{
			if (!initialized)
			{
				Debug.LogWarning("FacebookPlatform: isn't initialized!");
				return false;
			}

			if (!FB.IsLoggedIn)
			{
				Debug.LogWarning("FacebookPlatform: isn't logined!");
				return false;
			}

		return true;
		}

		private void UserProfile(Action<IFacebookProfile> onComplete, Action<SocialErrorResult> onError)
		{
			Debug.Log("FacebookPlatform: try get user profile...");
			if (!CheckValidity())
			{
				string error = "Failed get user profile due to invalid validity!";
				Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
				EventSender.SendEvent(onError, new SocialErrorResult(error));
				return;
			}


			FB.API(ProfileRequest, HttpMethod.GET, (result)=> 
			{
				if(string.IsNullOrEmpty(result.Error))
				{
					// A null profile from the deserializer is reported as a generic failure
					// without a reason.
					FacebookProfile profile = FacebookUtil.DeserializeUserProfile(result.Text);
					if(profile != null)
					{
						Debug.Log(string.Format("FacebookPlatform: user profile got {0}." , profile));
						EventSender.SendEvent(onComplete, profile);
					}
					else
					{
						string error = "Failed get user profile!";
						Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
						EventSender.SendEvent(onError, new SocialErrorResult(error));
					}
				}
				else
				{
					string error = string.Format("Failed get user profile due to {0}!" , result.Error);
					Debug.LogWarning(string.Format("FacebookPlatform: {0}!" , error));
					EventSender.SendEvent(onError, new SocialErrorResult(error));
				}	
			} , null);
		}

		private void AppFriends(Action<IEnumerable<IFacebookProfile>> onComplete, Action<SocialErrorResult> onError)
		{
			Debug.Log("FacebookPlatform: try to get app friends...");
			if(!CheckValidity())
			{
				string error = "Failed get app friends due to invalid validity!";
				Debug.LogWarning(string.Format("FacebookPlatform: {0}" , error));
				EventSender.SendEvent(onError, new SocialErrorResult(error));
				return;
			}

			FB.API(FriendsRequest , HttpMethod.GET , (result)=> 
			{
				if(string.IsNullOrEmpty(result.Error))
				{
					Debug.Log("FacebookPlatform: got user friends from facebook.");
					var friends = FacebookUtil.DeserializeAppFriends(result.Text);
					// Drops profiles whose IsUser flag is set. Where and Cast are lazy, so the
					// filter runs when the consumer enumerates the result.
					EventSender.SendEvent(onComplete, friends.Where((f)=> !f.IsUser).Cast<IFacebookProfile>() );
				}
				else
				{
					string error = string.Format("FacebookPlatform: failed get user {0} friends due to {1}!" ,FB.UserId , result.Error);
					Debug.LogWarning(error);
			        EventSender.SendEvent(onError, new SocialErrorResult(error));
				}
			} , null);
		}

		/// <summary>
		/// Logs the message with the class prefix and passes the same text to onError.
		/// </summary>
		private void SendError(string message, Action<SocialErrorResult> onError)
		{
			Debug.LogWarning(string.Format("FacebookPlatform: {0}" ,message));
			EventSender.SendEvent(onError , new SocialErrorResult(message));
		}

		#endregion
	}
}
