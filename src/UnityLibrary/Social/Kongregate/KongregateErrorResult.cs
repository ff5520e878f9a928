/*
 * Carries the reason text for a failed Kongregate call; the text is set once in the constructor
 * and cannot change afterwards.
 */
namespace UnityLibrary.Social.Kongregate
{
    public sealed class KongregateErrorResult
    {
        public KongregateErrorResult(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; private set; }
    }
}
