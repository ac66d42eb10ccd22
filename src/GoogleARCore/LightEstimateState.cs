namespace GoogleARCore
{
    /// <summary>
    /// The validity state of a light estimate.
    /// </summary>
    public enum LightEstimateState : int
    {
        /// <summary>
        /// There is not enough information for a light estimate to be made.
        /// </summary>
        NotValid = (int)GoogleARCoreInternal.ApiLightEstimateState.NotValid,

        /// <summary>
        /// The light estimate should be a valid light estimate.
        /// </summary>
        Valid = (int)GoogleARCoreInternal.ApiLightEstimateState.Valid
    }
}
