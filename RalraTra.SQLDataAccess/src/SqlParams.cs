/*
 * Holds where the datastore lives and how to log in to it. ToXml and FromXml store and restore
 * these values as XML, and ConnectionString turns them into a SQL Server connection string for the
 * data layer.
 */
using System;
using System.Data.SqlClient;
using System.Xml.Linq;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// Where the datastore is: the SQL Server and database, how to log in, and the folder the
    /// image files lie in. Kept as XML (data.config in the data folder).
    /// </summary>
    public class SqlParams
    {
        /// <summary>
        /// The strings start out empty rather than null; ImageRootDir and InstanceId keep their
        /// default values.
        /// </summary>
        public SqlParams()
        {
            ServerName = string.Empty;
            InitialCatalog = string.Empty;
            UserId = string.Empty;
            PasswordClear = string.Empty;
        }

        public string ServerName { get; set; }
        public string InitialCatalog { get; set; }
        public string UserId { get; set; }
        public string PasswordClear { get; set; }
        public bool UseWindowsAuth { get; set; }
        public string ImageRootDir { get; set; }
        public Guid InstanceId { get; set; }

        public string ToXml()
        {
            return new XElement("SqlParams",
                new XElement("ServerName", ServerName ?? string.Empty),
                new XElement("InitialCatalog", InitialCatalog ?? string.Empty),
                new XElement("UserId", UserId ?? string.Empty),
                new XElement("Password", PasswordClear ?? string.Empty),
                new XElement("UseWindowsAuth", UseWindowsAuth),
                new XElement("InstanceId", InstanceId)).ToString();
        }

        /// <summary>
        /// Reads the values ToXml wrote; a value missing from the text keeps its current one.
        /// </summary>
        public void FromXml(string xml)
        {
            var root = XElement.Parse(xml);
            // A missing element casts to null, so the ?? operator keeps the current value; an
            // element that is present but empty overwrites the value with an empty string.
            ServerName = (string)root.Element("ServerName") ?? ServerName;
            InitialCatalog = (string)root.Element("InitialCatalog") ?? InitialCatalog;
            UserId = (string)root.Element("UserId") ?? UserId;
            PasswordClear = (string)root.Element("Password") ?? PasswordClear;
            // The nullable casts throw a FormatException when an element holds text that is not a
            // valid boolean or Guid; XElement.Parse throws on malformed XML.
            UseWindowsAuth = (bool?)root.Element("UseWindowsAuth") ?? UseWindowsAuth;
            InstanceId = (Guid?)root.Element("InstanceId") ?? InstanceId;
        }

        internal string ConnectionString
        {
            get
            {
                var builder = new SqlConnectionStringBuilder
                {
                    DataSource = ServerName,
                    InitialCatalog = InitialCatalog,
                    IntegratedSecurity = UseWindowsAuth
                };
                // With Windows authentication no user id or password is added, so the stored
                // values are ignored.
                if (!UseWindowsAuth)
                {
                    builder.UserID = UserId;
                    builder.Password = PasswordClear;
                }
                return builder.ConnectionString;
            }
        }
    }
}
