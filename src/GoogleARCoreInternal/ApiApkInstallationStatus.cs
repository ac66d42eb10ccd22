/*
 * Raw ARCore install status codes, which GoogleARCore.ApkInstallationStatus reuses through int
 * casts.
 */
namespace GoogleARCoreInternal
{
    public enum ApiApkInstallationStatus
    {
        Uninitialized = 0,
        Requested = 1,
        Success = 100,
        Error = 200,
        ErrorDeviceNotCompatible = 201,
        ErrorUserDeclined = 203,
    }
}
