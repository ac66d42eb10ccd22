namespace GoogleARCore
{
    /// <summary>
    /// The tracking state of a GoogleARCore.Trackable.
    /// </summary>
    public enum TrackingState : int
    {
        /// <summary>
        ///  The Trackable is tracking.
        /// </summary>
        Tracking = (int)GoogleARCoreInternal.ApiTrackingState.Tracking,

        /// <summary>
        ///  The tracking system is having issues locating the Trackable. For instance, a significant number
        ///  of visual features have suddenly been obstructed, or the device's image sensor is blinded.
        ///  Pausing is a temporary condition that usually resolves itself without requiring the app to
        ///  intervene.
        /// </summary>
        Paused = (int)GoogleARCoreInternal.ApiTrackingState.Paused,

        /// <summary>
        /// The Trackable is no longer tracking and will never resume tracking.
        /// </summary>
        Stopped = (int)GoogleARCoreInternal.ApiTrackingState.Stopped,
    }
}
