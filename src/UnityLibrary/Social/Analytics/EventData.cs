namespace UnityLibrary.Social.Analytics
{
    /// <summary>
    /// An analytics event, as handed to IAnalytic.TrackEventData.
    /// </summary>
    public sealed class EventData
    {
    }
}
