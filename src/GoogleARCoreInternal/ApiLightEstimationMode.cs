/*
 * Light estimation setting codes: zero disables it, and one selects ambient intensity.
 */
namespace GoogleARCoreInternal
{
    public enum ApiLightEstimationMode
    {
        Disabled = 0,
        AmbientIntensity = 1,
    }
}
