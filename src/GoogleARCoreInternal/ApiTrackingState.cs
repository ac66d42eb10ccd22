/*
 * Raw tracking state codes, which TrackingState mirrors one-to-one through int casts.
 */
namespace GoogleARCoreInternal
{
    public enum ApiTrackingState
    {
        Tracking = 0,
        Paused = 1,
        Stopped = 2,
    }
}
