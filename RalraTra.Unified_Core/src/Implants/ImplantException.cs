using System;

namespace RalraTra.Unified_Core.Implants
{
    /// <summary>
    /// Raised when implants cannot be written to or read from the annotation text.
    /// </summary>
    public class ImplantException : ApplicationException
    {
        public enum Causes { SerializationCancelled, DeSerializationFailure }

        public ImplantException(Causes cause, string message)
            : base(message)
        {
            Cause = cause;
        }

        public Causes Cause { get; private set; }
    }
}
