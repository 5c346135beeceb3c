/*
 * Static helpers that translate between CLR nulls and DBNull.Value for ADO.NET parameters and
 * column values, and that give DateTime values the UTC kind in both directions.
 */
using System;

namespace RalraTra.SQLDataAccess
{
    internal class SQLEntity
    {
        public static object DBConvertNullableParam<T>(T value) where T : class
        {
            return (value == null) ? DBNull.Value : (object)value;
        }

        public static object DBConvertNullableParam<T>(T? value) where T : struct
        {
            return (!value.HasValue) ? DBNull.Value : (object)value;
        }

        public static object DbConvertNullableDateTime(DateTime? value)
        {
            if (!value.HasValue)
            {
                return DBNull.Value;
            }
            else
            {
                // Local and Unspecified values are shifted as if they were local time; values
                // already of Utc kind pass through unchanged.
                return value.Value.ToUniversalTime();
            }
        }
        public static T ConvertFromDBNullValue<T>(object value) where T : class
        {
            return (value is DBNull) ? default(T) : (T)value;
        }

        public static T? ConvertFromDBNullNullableValue<T>(object value) where T : struct
        {
            return (value is DBNull) ? default(T?) : (T?)value;
        }

        public static int ConvertFromDBNullToInt(object value)
        {
            // DBNull and a stored zero both come back as 0, so callers cannot tell them apart.
            return (value is DBNull) ? 0 : (int)value;
        }

        public static int? ConvertFromDBNullToNInt(object value)
        {
            return (value is DBNull) ? default(int?) : new int?((int)value);
        }

        public static DateTime? ConvertFromDBNull2DateTime(object value)
        {
            // Only the kind is set to Utc; the stored clock value is not shifted, which pairs with
            // the UTC conversion used when writing.
            return (value is DBNull) ? default(DateTime?) : new DateTime?(DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc));
        }
    }
}
