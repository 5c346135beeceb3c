using System;
using System.Numerics;

namespace RalraTra.Dicom.Dcmtk
{
    /// <summary>
    /// Storage SOP class UIDs (PS3.4 Annex B).
    /// </summary>
    public static class CStdUids
    {
        public const string DigitalXRayImageStorageForPresentation = "1.2.840.10008.5.1.4.1.1.1.1";
        public const string DigitalIntraOralXRayImageStorageForPresentation = "1.2.840.10008.5.1.4.1.1.1.3";
        public const string SecondaryCaptureImageStorage = "1.2.840.10008.5.1.4.1.1.7";
        public const string VLPhotographicImageStorage = "1.2.840.10008.5.1.4.1.1.77.1.4";

        internal const string ImplicitVRLittleEndian = "1.2.840.10008.1.2";
        internal const string ExplicitVRLittleEndian = "1.2.840.10008.1.2.1";
        internal const string VerificationSopClass = "1.2.840.10008.1.1";
        internal const string ApplicationContext = "1.2.840.10008.3.1.1.1";

        /// <summary>
        /// Implementation class UID written into the file meta information; chosen here, a
        /// "2.25." UID made from a fixed UUID (PS3.5 B.2), so it needs no registered root.
        /// </summary>
        internal static readonly string ImplementationClassUid = CUidStrings.FromGuid(new Guid("6f1e9c0a-5b47-4d0e-9a38-2c51d7e40b19"));
        internal const string ImplementationVersionName = "RALRATRA_DICOM";
    }

    /// <summary>
    /// New unique identifiers. Each is a "2.25." UID derived from a random UUID (PS3.5 B.2),
    /// so no organisation root is needed.
    /// </summary>
    public static class CUidStrings
    {
        public static string GenerateStudyUid()
        {
            return FromGuid(Guid.NewGuid());
        }

        public static string GenerateSeriesUid()
        {
            return FromGuid(Guid.NewGuid());
        }

        public static string GenerateSopInstanceUid()
        {
            return FromGuid(Guid.NewGuid());
        }

        internal static string FromGuid(Guid guid)
        {
            // The UUID as a 128-bit unsigned integer in its textual (big-endian) byte order.
            var hex = guid.ToString("N");
            return "2.25." + BigInteger.Parse("0" + hex, System.Globalization.NumberStyles.HexNumber);
        }
    }
}
