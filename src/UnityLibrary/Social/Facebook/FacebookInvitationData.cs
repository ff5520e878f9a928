using System.Collections.Generic;

namespace UnityLibrary.Social.Facebook
{
    /// <summary>
    /// Arguments of an app request (invite), passed as they are to FB.AppRequest. Null leaves a choice to
    /// the dialog (recipients, filters, limit).
    /// </summary>
    public sealed class FacebookInvitationData
    {
        public string Message { get; set; }
        public string[] To { get; set; }
        public List<object> Filters { get; set; }
        public string[] ExcludeIds { get; set; }
        public int? MaxRecipients { get; set; }
        public string Data { get; set; }
        public string Title { get; set; }
    }
}
