using System;

namespace GoogleARCore {

    /// <summary>
    /// The availability of ARCore, and the state of its support installation if applicable.
    /// </summary>
    public enum ApkInstallationStatus {
        /// <summary>
        /// ARCore status has not been checked.
        /// </summary>
        Uninitialized = (int)GoogleARCoreInternal.ApiApkInstallationStatus.Uninitialized,

        /// <summary>
        /// An installation of ARCore is in progress.
        /// </summary>
        Requested = (int)GoogleARCoreInternal.ApiApkInstallationStatus.Requested,

        /// <summary>
        /// ARCore installation and versioning is sufficient.
        /// </summary>
        Success = (int)GoogleARCoreInternal.ApiApkInstallationStatus.Success,

        /// <summary>
        /// An error occurred.
        /// </summary>
        Error = (int)GoogleARCoreInternal.ApiApkInstallationStatus.Error,

        /// <summary>
        /// The ARCore SDK is not supported on the device.
        /// </summary>
        ErrorDeviceNotCompatible = (int)GoogleARCoreInternal.ApiApkInstallationStatus.ErrorDeviceNotCompatible,

        /// <summary>
        /// Merged with ErrorDeviceNotCompatible. Use that instead.
        /// </summary>
        [System.Obsolete("Merged with ErrorDeviceNotCompatible. Use that instead.")]
        ErrorAndroidVersionNotSupported,

        /// <summary>
        /// The user declined to install or update Google Play Services for AR.
        /// </summary>
        ErrorUserDeclined = (int)GoogleARCoreInternal.ApiApkInstallationStatus.ErrorUserDeclined,
    }
}
