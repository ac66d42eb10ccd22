namespace GoogleARCore {
    using GoogleARCoreInternal;

    /// <summary>
    /// Determines how a tracked point's orientation is chosen after performing a raycast against it.
    /// </summary>
    public enum TrackedPointOrientationMode {
        /// <summary>
        ///  The orientation will be set to identity.
        /// </summary>
        Identity = (int)GoogleARCoreInternal.ApiTrackedPointOrientationMode.Identity,

        /// <summary>
        /// The orientation of each hit result will be set to the estimated surface normal.
        /// </summary>
        SurfaceNormal = (int)GoogleARCoreInternal.ApiTrackedPointOrientationMode.SurfaceNormal
    }
}
