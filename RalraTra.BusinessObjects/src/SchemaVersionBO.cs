/*
 * Exposes the Major, Minor and ServicePack numbers of an IDBVersion, reading each from the wrapped
 * object on every access. GetVersion builds an instance from the SchemaVersion that a data store's
 * IAccessFactory reports.
 */
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    public class SchemaVersionBO
    {
        private readonly IDBVersion _version;

        public SchemaVersionBO(IDBVersion version)
        {
            _version = version;
        }

        #region from IDBVersion
        public int Major
        {
            get { return _version.Major; }
        }

        public int Minor
        {
            get { return _version.Minor; }
        }
        
        public int ServicePack
        {
            get { return _version.ServicePack; }
        }
        #endregion

        public static SchemaVersionBO GetVersion(IAccessFactory factory)
        {
            var schemaVersion = factory.SchemaVersion;
            return new SchemaVersionBO(schemaVersion);
        }
    }
}
