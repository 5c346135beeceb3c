/*
 * Carries one command parameter's name, ODBC type and value; G5Record adds these to its command in
 * array order.
 */
using System.Data.Odbc;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// One parameter of an ODBC command.
    /// </summary>
    internal class OdbcNameAndValue
    {
        public string Name { get; set; }
        public OdbcType Type { get; set; }
        public object Parameter { get; set; }

        public static OdbcNameAndValue VarChar(string name, object param)
        {
            return new OdbcNameAndValue { Name = name, Type = OdbcType.VarChar, Parameter = param };
        }
    }
}
