using System;

namespace GoogleARCore
{
    /// <summary>
    /// Flags for TrackableHit.
    /// </summary>
    [Flags]
    public enum TrackableHitFlags
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// Within the front facing side of a plane within the plane's polygon.
        /// </summary>
        PlaneWithinPolygon = 1,

        /// <summary>
        /// Within the bounds of a plane.
        /// </summary>
        PlaneWithinBounds = 1 << 1,

        /// <summary>
        /// On the infinite extension of a plane.
        /// </summary>
        PlaneWithinInfinity = 1 << 2,

        /// <summary>
        /// On a feature point.
        /// </summary>
        FeaturePoint = 1 << 3,

        /// <summary>
        /// On a feature point with an estimated surface normal.
        /// </summary>
        FeaturePointWithSurfaceNormal = 1 << 4
    }
}
