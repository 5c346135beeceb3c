/*
 * Exposes G5Record's instance query methods, its static helpers and three of its fields to test
 * code through reflection. Instance calls go through m_privateObject and need an object bound by
 * AttachShadow or the constructor. Static helpers and the UserName and Password fields go through
 * the shared PrivateType instead. Query methods take OdbcNameAndValue_Accessor arrays from the
 * caller and convert them into arrays of the real OdbcNameAndValue type before invoking, because
 * the target signatures name that type.
 */
namespace RalraTra.DentrixInterface
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    
    /// <summary>
    ///This is an accessor for the G5Record class
    ///</summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.G5Record")]
    public class G5Record_Accessor : BaseShadow
    {
        protected static PrivateType m_privateType;
        
        static G5Record_Accessor()
        {
            m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.G5Record");
        }
        
        public G5Record_Accessor(PrivateObject a) : 
                base(a)
        {
        }
        
        public static PrivateType ShadowedType
        {
            get
            {
                return m_privateType;
            }
        }
        
        public static G5Record_Accessor AttachShadow(object a)
        {
            return new G5Record_Accessor(new PrivateObject(a, m_privateType));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetFirstItem@1")]
        public IDentrixPatientData GetFirstItem(params OdbcNameAndValue_Accessor[] parameters)
        {
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            // The declared parameter type is the real OdbcNameAndValue array, so the accessor
            // array must be converted before the call or the argument would not match the
            // looked-up method.
            a1[0] = typeof(OdbcNameAndValue[]);
            System.Array _parameters = parameters;
            // A null array is passed through as null without conversion; a non-null one is copied
            // only when its runtime type differs from the target array type.
            if ((_parameters != null))
            {
                // MakeArrayType with rank 1 turns the shadowed element type into the
                // one-dimensional array type OdbcNameAndValue[].
                System.Type _toType = BaseShadow.MakeArrayType(BaseShadow.GetTargetType(typeof(OdbcNameAndValue_Accessor)), 1);
                if ((_parameters.GetType() != _toType))
                {
                    // TransferArray builds a new array of the target type and fills each slot with
                    // GetTargetObject of the matching element. Two accessor elements become a
                    // two-element OdbcNameAndValue[] holding the wrapped objects, and an empty
                    // accessor array also differs in type, so it becomes an empty target array.
                    _parameters = BaseShadow.TransferArray(_parameters, _toType, new BaseShadow.ElementConverter(BaseShadow.GetTargetObject));
                }
            }
            a2[0] = _parameters;
            return ((IDentrixPatientData)(m_privateObject.Invoke("GetFirstItem", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetList@1")]
        public System.Collections.Generic.IEnumerable<IDentrixPatientData> GetList(params OdbcNameAndValue_Accessor[] parameters)
        {
            // Same argument conversion as GetFirstItem; only the invoked method name and the cast
            // of the result differ.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(OdbcNameAndValue[]);
            System.Array _parameters = parameters;
            if ((_parameters != null))
            {
                System.Type _toType = BaseShadow.MakeArrayType(BaseShadow.GetTargetType(typeof(OdbcNameAndValue_Accessor)), 1);
                if ((_parameters.GetType() != _toType))
                {
                    _parameters = BaseShadow.TransferArray(_parameters, _toType, new BaseShadow.ElementConverter(BaseShadow.GetTargetObject));
                }
            }
            a2[0] = _parameters;
            return ((System.Collections.Generic.IEnumerable<IDentrixPatientData>)(m_privateObject.Invoke("GetList", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RunCommand@1")]
        public System.Collections.Generic.List<IDentrixPatientData> RunCommand(params OdbcNameAndValue_Accessor[] parameters)
        {
            // Converts its arguments the same way, but the result is cast to the concrete List
            // type, so the target must return a List<IDentrixPatientData> or a subclass, not just
            // any sequence.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(OdbcNameAndValue[]);
            System.Array _parameters = parameters;
            if ((_parameters != null))
            {
                System.Type _toType = BaseShadow.MakeArrayType(BaseShadow.GetTargetType(typeof(OdbcNameAndValue_Accessor)), 1);
                if ((_parameters.GetType() != _toType))
                {
                    _parameters = BaseShadow.TransferArray(_parameters, _toType, new BaseShadow.ElementConverter(BaseShadow.GetTargetObject));
                }
            }
            a2[0] = _parameters;
            return ((System.Collections.Generic.List<IDentrixPatientData>)(m_privateObject.Invoke("RunCommand", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("BuildConnectionString@0")]
        public static string BuildConnectionString()
        {
            // A static helper with no arguments, invoked on the PrivateType, so it works without
            // any G5Record instance.
            System.Type[] a1 = new System.Type[0];
            object[] a2 = new object[0];
            return ((string)(m_privateType.InvokeStatic("BuildConnectionString", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetHostName@0")]
        public static string GetHostName()
        {
            System.Type[] a1 = new System.Type[0];
            object[] a2 = new object[0];
            return ((string)(m_privateType.InvokeStatic("GetHostName", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("BuildParameter@2")]
        public static string BuildParameter(string name, object value)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(string);
            a1[1] = typeof(object);
            a2[0] = name;
            object _value = value;
            // A value that is itself an accessor is replaced by the object it wraps, so the target
            // sees the real type. Anything else, including null, is passed unchanged.
            BaseShadow _shadow = _value as BaseShadow;
            if ((_shadow != null))
            {
                _value = _shadow.Target;
            }
            a2[1] = _value;
            return ((string)(m_privateType.InvokeStatic("BuildParameter", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("CreateCommand@2")]
        public System.Data.Odbc.OdbcCommand CreateCommand(System.Data.Odbc.OdbcConnection connection, params OdbcNameAndValue_Accessor[] parameters)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(System.Data.Odbc.OdbcConnection);
            a1[1] = typeof(OdbcNameAndValue[]);
            // The connection is passed as given, and this accessor disposes neither it nor the
            // returned OdbcCommand, so both stay the caller's to close.
            a2[0] = connection;
            System.Array _parameters = parameters;
            if ((_parameters != null))
            {
                System.Type _toType = BaseShadow.MakeArrayType(BaseShadow.GetTargetType(typeof(OdbcNameAndValue_Accessor)), 1);
                if ((_parameters.GetType() != _toType))
                {
                    _parameters = BaseShadow.TransferArray(_parameters, _toType, new BaseShadow.ElementConverter(BaseShadow.GetTargetObject));
                }
            }
            a2[1] = _parameters;
            return ((System.Data.Odbc.OdbcCommand)(m_privateObject.Invoke("CreateCommand", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("BuildPatient@1")]
        public static IDentrixPatientData BuildPatient(System.Data.IDataRecord reader)
        {
            // Takes any IDataRecord, so a test can feed a stub record instead of a live ODBC
            // reader to check how one row becomes patient data.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(System.Data.IDataRecord);
            a2[0] = reader;
            return ((IDentrixPatientData)(m_privateType.InvokeStatic("BuildPatient", a1, a2)));
        }
        /// <summary>
        /// ConvertToString, ConvertToInitial, ConvertToDate and ConvertToSsn share one shape: a
        /// record and a column name go in, one converted value comes out, so each can be tested
        /// with a stub IDataRecord one column at a time.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("ConvertToString@2")]
        public static string ConvertToString(System.Data.IDataRecord reader, string paramName)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(System.Data.IDataRecord);
            a1[1] = typeof(string);
            a2[0] = reader;
            a2[1] = paramName;
            return ((string)(m_privateType.InvokeStatic("ConvertToString", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("ConvertToInitial@2")]
        public static char ConvertToInitial(System.Data.IDataRecord reader, string paramName)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(System.Data.IDataRecord);
            a1[1] = typeof(string);
            a2[0] = reader;
            a2[1] = paramName;
            // The (char) cast unboxes the result, so the target must return a boxed char.
            // ConvertToDate below still yields a string, not a DateTime.
            return ((char)(m_privateType.InvokeStatic("ConvertToInitial", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("ConvertToDate@2")]
        public static string ConvertToDate(System.Data.IDataRecord reader, string paramName)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(System.Data.IDataRecord);
            a1[1] = typeof(string);
            a2[0] = reader;
            a2[1] = paramName;
            return ((string)(m_privateType.InvokeStatic("ConvertToDate", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("ConvertToSsn@2")]
        public static string ConvertToSsn(System.Data.IDataRecord reader, string paramName)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(System.Data.IDataRecord);
            a1[1] = typeof(string);
            a2[0] = reader;
            a2[1] = paramName;
            return ((string)(m_privateType.InvokeStatic("ConvertToSsn", a1, a2)));
        }
        /// <summary>
        /// Read-only view of the instance field _cmdText, fetched by name on each access. With no
        /// setter, tests can inspect it but not replace it through this accessor.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("_cmdText")]
        public string _cmdText
        {
            get
            {
                return ((string)(m_privateObject.GetField("_cmdText")));
            }
        }
        /// <summary>
        /// UserName and Password are static fields read through the PrivateType, so no instance is
        /// needed, and each access reads the current value again.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("UserName")]
        public static string UserName
        {
            get
            {
                return ((string)(m_privateType.GetStaticField("UserName")));
            }
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Password")]
        public static string Password
        {
            get
            {
                return ((string)(m_privateType.GetStaticField("Password")));
            }
        }
    }
}
