// Stand-in for the imaging toolkit's licence support and error types (Leadtools namespace).
// Unlock takes a licence key and keeps every feature locked: no key is accepted here.
using System;

namespace Leadtools
{
    public enum RasterSupportType
    {
        Document
    }

    public static class RasterSupport
    {
        /// <summary>
        /// A licence check: the stand-in accepts no key, so the feature stays locked.
        /// </summary>
        public static void Unlock(RasterSupportType type, string key)
        {
        }
    }

    /// <summary>
    /// Result codes of the toolkit and of its codec filters; errors are negative.
    /// </summary>
    public enum RasterExceptionCode
    {
        Success = 1,
        FileNotFound = -2,
        InvalidFormat = -3,
        FormatNotSupported = -4
    }

    public class RasterException : Exception
    {
        public RasterException(RasterExceptionCode code)
            : base("Raster error " + code)
        {
            Code = code;
        }

        public RasterExceptionCode Code { get; private set; }
    }
}
