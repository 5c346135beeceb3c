using System;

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
}
