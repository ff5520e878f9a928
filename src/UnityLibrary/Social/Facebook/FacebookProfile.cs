/*
 * Extends Unity's UserProfile with a score and an IsUser flag. It loads its avatar lazily through
 * the Facebook platform that SocialManager supplies. A loaded texture is kept with SetImage, which
 * also raises IconChanged, so later LoadIcon calls return the stored image without a request.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityLibrary.Additions;

namespace UnityLibrary.Social.Facebook
{
	public sealed class FacebookProfile : UserProfile, IFacebookProfile
	{
		public const string INVALID_FACEBOOK_ID = "InvalidFacebookId";

		/// <summary>
		/// An empty default delegate lets SetImage raise the event even when there are no
		/// subscribers.
		/// </summary>
		public event Action<Texture2D> IconChanged = delegate {};

		private int score;
		private bool isUser;

		public FacebookProfile() { }

		/// <summary>
		/// Passes name, id and friend to the base class and sets the score and IsUser flag. It then
		/// calls SetImage(null), which raises IconChanged.
		/// </summary>
		public FacebookProfile(string name, string id, bool friend, bool isUser, int score)
		: base(name, id, friend)
		{
			SetIsUser(isUser);
			SetScore(score);
			SetImage(null);
		}

		#region IFacebookProfile implementation

		/// <summary>
		/// Returns the stored image when there is one. Otherwise it waits for SocialManager to
		/// supply the platform, requests the icon by this profile's id, and stores the texture
		/// before calling onComplete. Errors go to onError, and nothing is stored in that case.
		/// </summary>
		void IFacebookProfile.LoadIcon(Action<Texture2D> onComplete, Action<SocialErrorResult> onError)
		{
			if (image != null)
			{
				EventSender.SendEvent(onComplete, image);
			}
			else
			{
				Singletone<SocialManager>.Instance.GetFacebook((facebook) =>
				                                               {
					                                               facebook.GetUserIcon(id, (texture) =>
					                                                                    {
						                                                                    SetImage(texture);
						                                                                    EventSender.SendEvent(onComplete, texture);
					                                                                    }, onError);
				                                               });
			}
		}

		public void SetScore(int score)
		{
			this.score = score;
		}
		public void SetIsUser(bool isUser)
		{
			this.isUser = isUser;
		}

		/// <summary>
		/// Stores the texture through the base class and then notifies subscribers, including when
		/// the texture is null.
		/// </summary>
		public void SetImage(Texture2D image)
		{
			base.SetImage(image);
			EventSender.SendEvent(IconChanged, image);
		}

		#endregion

		public override string ToString()
		{
			return string.Format("id={0}, name={1}, score={2}, friend={3}, isUser={4}", 
			                     id , userName ,score , isFriend , isUser);
		}

		public int Score {
			get {
				return score;
			}
		}
		public bool IsUser {
			get {
				return isUser;
			}
		}
	}
}
