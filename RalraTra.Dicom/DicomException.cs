using System;
using System.Globalization;
using System.Threading;

namespace RalraTra.Dicom
{
    /// <summary>
    /// Raised for data that does not follow the DICOM rules the library reads and writes.
    /// </summary>
    public class DicomException : Exception
    {
        public DicomException(string message) : base(message) { }

        public DicomException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Raised by the network (PACS) services.
    /// </summary>
    public class DicomPacsException : DicomException
    {
        public DicomPacsException(string message) : base(message) { }

        public DicomPacsException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Switches the current thread to the invariant culture until disposed, so numbers written
    /// into DICOM text values use '.' as decimal separator on every machine.
    /// </summary>
    public sealed class ThreadTempInvariantCulture : IDisposable
    {
        private readonly CultureInfo _culture;

        public ThreadTempInvariantCulture()
        {
            _culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
        }
    }
}
