/*
 * Raw orientation mode codes, which TrackedPointOrientationMode casts to int one-to-one.
 */
namespace GoogleARCoreInternal
{
    public enum ApiTrackedPointOrientationMode
    {
        Identity = 0,
        SurfaceNormal = 1,
    }
}
