/*
 * Plain data holders. FacebookRequestData carries the parsed outcome flags of login, invite,
 * payment and share responses, plus recipient ids for invites. FacebookShareData carries the link
 * fields of a feed post and defaults each one to an empty string.
 */
using System.Collections.Generic;

namespace UnityLibrary.Social.Facebook
{
	public sealed class FacebookRequestData
	{
	/// <summary>
	/// The two flags are independent. Login checks IsSuccess before IsCancelled, and the invite and
	/// payment paths read only IsSuccess.
	/// </summary>
	public FacebookRequestData(bool isCancelled, bool isSuccess)
		{
			IsCancelled = isCancelled;
			IsSuccess = isSuccess;
	    }

		public bool IsCancelled
		{
			get;
			private set;
		}

		public bool IsSuccess
		{
			get;
			private set;
		}

		/// <summary>
		/// Settable after construction, unlike the flags. The invite path passes it to its
		/// onComplete.
		/// </summary>
		public IEnumerable<double> Ids
		{
			get;
			set;
		}
	}

	public sealed class FacebookShareData
	{
		/// <summary>
		/// Leaves all four link fields as empty strings; Share uses this when it is given null
		/// data.
		/// </summary>
		public FacebookShareData() { }

		public FacebookShareData(string linkName, string linkCaption, string linkPicture, string linkDescription)
		{
			this.linkName = linkName;
			this.linkCaption = linkCaption;
			this.linkPicture = linkPicture;
			this.linkDescription = linkDescription;
		}

		private readonly string linkName = string.Empty;
		public string LinkName {
			get {
				return linkName;
			}
		}

		private readonly string linkCaption = string.Empty;
		public string LinkCaption {
			get {
				return linkCaption;
			}
		}

		private readonly string linkPicture = string.Empty;
		public string LinkPicture {
			get {
				return linkPicture;
			}
		}

		private readonly string linkDescription = string.Empty;
		public string LinkDescription {
			get {
				return linkDescription;
			}
		}
	}
}
