/*
 * Declares analytics that track single events and start and stop timing measurements.
 */
using UnityLibrary.Services;

namespace UnityLibrary.Social.Analytics
{
    public interface IAnalytic
    {
        void TrackEventData(EventData eventData);
        void StartTrackTimingData(TimingData timingData);
        void StopTrackTimingData(TimingData timingData);
    }
}
