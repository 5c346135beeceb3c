/*
 * Gives test code reflective access to the members of the patient record type. A static
 * PrivateType, built once from an assembly-qualified name, identifies the target type, and each
 * instance wraps one target object in the PrivateObject kept by the BaseShadow base. Every
 * property call builds a parameter-type array and an argument array and passes them to Invoke, so
 * each get or set is a separate reflective call and no value is cached here. The class also
 * implements the three name and search accessor interfaces, so one instance can be passed wherever
 * any of them is expected.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// DentrixPatientData accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.DentrixPatientData")]
    public class DentrixPatientData_Accessor : Microsoft.VisualStudio.TestTools.UnitTesting.BaseShadow, IDentrixPatientData_Accessor, IPatientSearchData_Accessor, IPersonNameData_Accessor
    {

        #region Fields
        /// <summary>
        /// Holds information about a private type.
        /// </summary>
        protected static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType m_privateType;

        #endregion

        #region Initialization
        /// <summary>
        /// Initializes static members of the DentrixPatientData_Accessor class.
        /// </summary>
        static DentrixPatientData_Accessor()
        {
            // Runs once, before the class is first used. The assembly and type names are plain
            // strings, so if building the PrivateType throws, the type initializer fails and no
            // member of this class can be used afterwards in that process.
            m_privateType = new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixPatientData");
        }

        /// <summary>
        /// Initializes a new instance of the DentrixPatientData_Accessor class.
        /// </summary>
        /// <param name="a">Private object </param>
        public DentrixPatientData_Accessor(Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject a) :
                base(a)
        {
        }

        #endregion

        /// <summary>
        /// Gets a shadow type that can be used for static accessors.
        /// </summary>
        public static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType ShadowedType
        {
            // Returns the same PrivateType the static constructor built, so tests can reach static
            // members of the patient type without holding an instance.
            get
            {
                return m_privateType;
            }
        }

        /// <summary>
        /// Shadow attaching function.
        /// </summary>
        /// <param name="a">Object to attach</param>
        /// <returns>The attached shadow object</returns>
        public static DentrixPatientData_Accessor AttachShadow(object a)
        {
            // The PrivateObject is told to view the object through the shadowed type. Every
            // property below then calls get_ and set_ methods on the object passed in here.
            return new DentrixPatientData_Accessor(new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(a, m_privateType));
        }

        #region Shadowing Properties

        /// <summary>
        /// Gets or sets FirstName.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("FirstName")]
        public string FirstName
        {
            // The getter passes zero-length type and argument arrays, which selects the
            // parameterless get_FirstName. The @0 in the attribute matches that parameter count,
            // as the @1 on the setter matches its single argument.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_FirstName@0")]
            get
            {
                System.Type[] paramTypes9 = new System.Type[0];
                object[] parameters9 = new object[0];
                // Invoke returns object, so the result is cast back to string, and a null from the
                // target stays null through the cast.
                return ((string)(m_privateObject.Invoke("get_FirstName", paramTypes9, parameters9)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_FirstName@1")]
            set
            {
                // The new value goes into a one-element argument array, and its type is named as
                // string so Invoke can find set_FirstName by exact signature. Whatever Invoke
                // returns is ignored.
                System.Type[] paramTypes10 = new System.Type[1];
                object[] parameters10 = new object[1];
                paramTypes10[0] = typeof(string);
                parameters10[0] = value;
                m_privateObject.Invoke("set_FirstName", paramTypes10, parameters10);
            }
        }

        /// <summary>
        /// Gets or sets MiddleInitial.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("MiddleInitial")]
        public char MiddleInitial
        {
            // MiddleInitial is a char, not a string, so both of its accessors name typeof(char).
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_MiddleInitial@0")]
            get
            {
                System.Type[] paramTypes11 = new System.Type[0];
                object[] parameters11 = new object[0];
                // The cast unboxes the result. Unboxing needs a boxed char, so a null or a value
                // of another type coming back from Invoke would throw here instead of being
                // converted.
                return ((char)(m_privateObject.Invoke("get_MiddleInitial", paramTypes11, parameters11)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_MiddleInitial@1")]
            set
            {
                System.Type[] paramTypes12 = new System.Type[1];
                object[] parameters12 = new object[1];
                paramTypes12[0] = typeof(char);
                // The char is boxed into the object array, and typeof(char) in the type array lets
                // Invoke match set_MiddleInitial.
                parameters12[0] = value;
                m_privateObject.Invoke("set_MiddleInitial", paramTypes12, parameters12);
            }
        }

        /// <summary>
        /// Gets or sets LastName.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("LastName")]
        public string LastName
        {
            // Follows the same pattern as FirstName: no arguments, and the result is cast to
            // string.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_LastName@0")]
            get
            {
                System.Type[] paramTypes13 = new System.Type[0];
                object[] parameters13 = new object[0];
                return ((string)(m_privateObject.Invoke("get_LastName", paramTypes13, parameters13)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_LastName@1")]
            set
            {
                System.Type[] paramTypes14 = new System.Type[1];
                object[] parameters14 = new object[1];
                paramTypes14[0] = typeof(string);
                parameters14[0] = value;
                m_privateObject.Invoke("set_LastName", paramTypes14, parameters14);
            }
        }

        /// <summary>
        /// Gets or sets Uid.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Uid")]
        public string Uid
        {
            // Uid is passed through reflection as a plain string, and this accessor neither parses
            // nor checks its format.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Uid@0")]
            get
            {
                System.Type[] paramTypes15 = new System.Type[0];
                object[] parameters15 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Uid", paramTypes15, parameters15)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_Uid@1")]
            set
            {
                System.Type[] paramTypes16 = new System.Type[1];
                object[] parameters16 = new object[1];
                paramTypes16[0] = typeof(string);
                parameters16[0] = value;
                m_privateObject.Invoke("set_Uid", paramTypes16, parameters16);
            }
        }

        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Id")]
        public string Id
        {
            // Id is forwarded to get_Id and set_Id, which are different accessor names from the
            // get_Uid and set_Uid pair above.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Id@0")]
            get
            {
                System.Type[] paramTypes17 = new System.Type[0];
                object[] parameters17 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Id", paramTypes17, parameters17)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_Id@1")]
            set
            {
                System.Type[] paramTypes18 = new System.Type[1];
                object[] parameters18 = new object[1];
                paramTypes18[0] = typeof(string);
                parameters18[0] = value;
                m_privateObject.Invoke("set_Id", paramTypes18, parameters18);
            }
        }

        /// <summary>
        /// Gets or sets Dob.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Dob")]
        public string Dob
        {
            // Dob is carried as a string in both directions, and no date parsing or formatting
            // happens here, so a test sets exactly the text the target receives.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Dob@0")]
            get
            {
                System.Type[] paramTypes19 = new System.Type[0];
                object[] parameters19 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Dob", paramTypes19, parameters19)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_Dob@1")]
            set
            {
                System.Type[] paramTypes20 = new System.Type[1];
                object[] parameters20 = new object[1];
                paramTypes20[0] = typeof(string);
                parameters20[0] = value;
                m_privateObject.Invoke("set_Dob", paramTypes20, parameters20);
            }
        }

        /// <summary>
        /// Gets or sets Ssn.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Ssn")]
        public string Ssn
        {
            // The accessor stores nothing itself, so each read of Ssn asks the target again and
            // shows any change made since the last read.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Ssn@0")]
            get
            {
                System.Type[] paramTypes21 = new System.Type[0];
                object[] parameters21 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Ssn", paramTypes21, parameters21)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_Ssn@1")]
            set
            {
                System.Type[] paramTypes22 = new System.Type[1];
                object[] parameters22 = new object[1];
                paramTypes22[0] = typeof(string);
                parameters22[0] = value;
                m_privateObject.Invoke("set_Ssn", paramTypes22, parameters22);
            }
        }

        /// <summary>
        /// Gets or sets DentistId.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("DentistId")]
        public string DentistId
        {
            // This class declares setters, while the accessor interfaces it implements declare
            // only getters, so tests must use this class to change DentistId on a live target
            // object.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_DentistId@0")]
            get
            {
                System.Type[] paramTypes23 = new System.Type[0];
                object[] parameters23 = new object[0];
                return ((string)(m_privateObject.Invoke("get_DentistId", paramTypes23, parameters23)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_DentistId@1")]
            set
            {
                System.Type[] paramTypes24 = new System.Type[1];
                object[] parameters24 = new object[1];
                paramTypes24[0] = typeof(string);
                parameters24[0] = value;
                m_privateObject.Invoke("set_DentistId", paramTypes24, parameters24);
            }
        }

        #endregion
    }
}
