/*
 * Raw light estimate validity codes, which LightEstimateState reuses through int casts.
 */
namespace GoogleARCoreInternal
{
    public enum ApiLightEstimateState
    {
        NotValid = 0,
        Valid = 1,
    }
}
