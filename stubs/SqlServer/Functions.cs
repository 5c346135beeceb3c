// A stand-in for Microsoft SQL Server: the T-SQL functions SQLite lacks, registered on every
// SQLite connection, and the value conversions between TDS and SQLite.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Registers the T-SQL functions len, isnumeric, newid and databasepropertyex with SQLite so
    /// that statements can call them; Values converts between TDS parameter values and what SQLite
    /// stores.
    /// </summary>
    internal static class Functions
    {
        public static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(Len));
            SqliteFunction.RegisterFunction(typeof(IsNumeric));
            SqliteFunction.RegisterFunction(typeof(NewId));
            SqliteFunction.RegisterFunction(typeof(DatabasePropertyEx));
        }

        /// <summary>LEN: characters without trailing blanks.</summary>
        [SqliteFunction(Name = "len", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Len : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] == null || args[0] is DBNull) return DBNull.Value;
                return (long)Values.ToText(args[0]).TrimEnd(' ').Length;
            }
        }

        /// <summary>ISNUMERIC: 1 when the text converts to a number.</summary>
        [SqliteFunction(Name = "isnumeric", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class IsNumeric : SqliteFunction
        {
            private static readonly Regex Number = new Regex(@"^\s*[+-]?\s*\$?\s*(\d+\.?\d*|\.\d+)([eEdD][+-]?\d+)?\s*$");

            public override object Invoke(object[] args)
            {
                object v = args[0];
                if (v == null || v is DBNull) return 0L;
                if (v is string) return Number.IsMatch((string)v) ? 1L : 0L;
                return v is byte[] ? 0L : 1L;
            }
        }

        [SqliteFunction(Name = "newid", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class NewId : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Guid.NewGuid().ToString();
            }
        }

        /// <summary>DATABASEPROPERTYEX for the properties this server has.</summary>
        [SqliteFunction(Name = "databasepropertyex", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class DatabasePropertyEx : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                // The database argument is ignored, so the same fixed collation, ONLINE and
                // READ_WRITE come back for any name, even one that does not exist. SQL Server
                // returns NULL for an unknown database.
                switch (Values.ToText(args[1]).ToLowerInvariant())
                {
                    case "collation": return "SQL_Latin1_General_CP1_CI_AS";
                    case "status": return "ONLINE";
                    case "updateability": return "READ_WRITE";
                    default: return DBNull.Value;
                }
            }
        }
    }

    internal static class Values
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>A TDS parameter value as SQLite stores it (dates and GUIDs as sortable text).</summary>
        public static object ToSqlite(object v)
        {
            if (v == null) return DBNull.Value;
            if (v is DateTime) return ((DateTime)v).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (v is Guid) return v.ToString();
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is byte || v is short || v is int) return Convert.ToInt64(v);
            if (v is float || v is decimal) return Convert.ToDouble(v);
            return v;
        }

        public static bool ToBool(object v)
        {
            if (v is bool) return (bool)v;
            if (v is string) return (string)v == "1" || string.Equals((string)v, "true", StringComparison.OrdinalIgnoreCase);
            return Convert.ToInt64(v) != 0;
        }

        public static DateTime ToDateTime(object v)
        {
            if (v is DateTime) return (DateTime)v;
            return DateTime.Parse(ToText(v), CultureInfo.InvariantCulture);
        }

        public static Guid ToGuid(object v)
        {
            if (v is Guid) return (Guid)v;
            if (v is byte[]) return new Guid((byte[])v);
            return new Guid(ToText(v));
        }

        public static byte[] ToBytes(object v)
        {
            return v as byte[] ?? Encoding.UTF8.GetBytes(ToText(v));
        }

        public static string ToText(object v)
        {
            if (v is DateTime) return ((DateTime)v).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (v is bool) return (bool)v ? "1" : "0";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
