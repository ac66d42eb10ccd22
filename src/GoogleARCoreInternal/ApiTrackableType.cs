/*
 * Trackable type codes: Invalid is zero, and Plane and Point are the two values after
 * BaseTrackable.
 */
namespace GoogleARCoreInternal
{
    public enum ApiTrackableType
    {
        Invalid = 0,
        BaseTrackable = 0x41520100,
        Plane = 0x41520101,
        Point = 0x41520102,
    }
}
