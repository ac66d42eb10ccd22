namespace GoogleARCore
{
    /// <summary>
    /// Determines the set of trackable objects that a trackable query returns.
    /// </summary>
    public enum TrackableQueryFilter
    {
        /// <summary>
        /// Return all Trackables.
        /// </summary>
        All,

        /// <summary>
        /// Return only Trackables that are newly-detected.
        /// </summary>
        New,

        /// <summary>
        /// Return only Trackables that have had their tracking state updated.
        /// </summary>
        Updated
    }
}
