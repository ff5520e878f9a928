namespace UnityLibrary.Social.Analytics
{
    /// <summary>
    /// A timed analytics measure, as handed to IAnalytic.StartTrackTimingData and StopTrackTimingData.
    /// </summary>
    public sealed class TimingData
    {
    }
}
