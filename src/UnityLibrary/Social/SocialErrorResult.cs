namespace UnityLibrary.Social
{
    /// <summary>
    /// Why a social request (Facebook, purchases) failed.
    /// </summary>
    public sealed class SocialErrorResult
    {
        public SocialErrorResult(string reason)
        {
            this.Reason = reason;
        }

        public string Reason { get; private set; }
    }
}
