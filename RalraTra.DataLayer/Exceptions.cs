using System;

namespace RalraTra.DataLayer
{
    /// <summary>
    /// A failure of the datastore; the subclasses tell what kind.
    /// </summary>
    public class DatastoreException : Exception
    {
        public DatastoreException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>The connection to the datastore failed or was broken.</summary>
    public class DatastoreConnectionException : DatastoreException
    {
        public DatastoreConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>The query itself was in error.</summary>
    public class DatastoreQueryException : DatastoreException
    {
        public DatastoreQueryException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>The server could not carry out the operation (resources, limits).</summary>
    public class DatastoreOperationException : DatastoreException
    {
        public DatastoreOperationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>A failure outside the database server, in the client code.</summary>
    public class DatastoreClrException : DatastoreException
    {
        public DatastoreClrException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
