using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace GoogleARCore
{
    /// <summary>
    /// NDK equivalent of the Java android.util.rational.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
#pragma warning disable 109
    [SuppressMessage ("ReSharper", "InconsistentNaming")]
#pragma warning restore 109
    public struct CameraMetadataRational
    {
        /// <summary>
        /// Numerator component of the rational.
        /// </summary>
        public int Numerator;

        /// <summary>
        /// Denominator component of the rational. Must not be 0.
        /// </summary>
        public int Denominator;
    };
}

namespace GoogleARCoreInternal
{
    /// <summary>
    /// Specifies which metadata format has been contained in the ByteBuffer structure.
    /// </summary>
#pragma warning disable 109
    [SuppressMessage ("ReSharper", "InconsistentNaming")]
#pragma warning restore 109
    public enum NdkCameraMetadataType
    {
        /// <summary>
        /// uint8_t values.
        /// </summary>
        Byte = 0,

        /// <summary>
        /// int32_t values.
        /// </summary>
        Int32 = 1,

        /// <summary>
        /// float values.
        /// </summary>
        Float = 2,

        /// <summary>
        /// The values are in int64.
        /// </summary>
        Int64 = 3,

        /// <summary>
        /// double values.
        /// </summary>
        Double = 4,

        /// <summary>
        /// Rational values.
        /// </summary>
        Rational = 5,

        /// <summary>
        /// Count of different metadata types.
        /// </summary>
        NumTypes = 6
    };

    /// <summary>
    /// Return values for NDK camera operations.
    /// Follows "include/camera/NdkCameraError.h".
    /// </summary>
    [SuppressMessage ("ReSharper", "InconsistentNaming")]
    public enum NdkCameraStatus
    {
        /// <summary>
        /// Ok is 0 and every error is negative, counting down from -10000. For example -10001 is an
        /// invalid parameter and -10004 is a metadata entry not found.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// ErrorBase and ErrorUnknown share -10000. C# allows duplicate enum values, so ToString on
        /// -10000 may return either name and a switch cannot list both.
        /// </summary>
        ErrorBase = -10000,

        /// <summary>
        /// Camera operation has failed due to an unspecified cause.
        /// </summary>
        ErrorUnknown = -10000,

        /// <summary>
        /// Camera operation has failed due to an invalid input parameter.
        /// </summary>
        ErrorInvalidParameter = -10001,

        /// <summary>
        /// Metadata entry of given tag cannot be found.
        /// </summary>
        ErrorMetadataNotFound = -10004
    };
}
