/*
 * Lets tests read, through reflection, any object that implements the patient-data interface,
 * whatever its concrete type. The shared PrivateType names the interface itself rather than a
 * class, and each wrapped object is viewed through it, so every getter calls a get_ accessor on
 * that object. The getters are virtual, so a test can derive from this class and override single
 * values while the rest still come from the wrapped object. There are no setters; changes must go
 * through a concrete accessor such as DentrixPatientData_Accessor.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// IDentrixPatientData implementation.
    /// </summary>
    public class IDentrixPatientData_Impl : Microsoft.VisualStudio.TestTools.UnitTesting.BaseShadow, IDentrixPatientData_Accessor, IPatientSearchData_Accessor, IPersonNameData_Accessor
    {

        #region Fields
        /// <summary>
        /// Holds information about a private type.
        /// </summary>
        protected static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType m_privateType;

        #endregion

        #region Initialization
        /// <summary>
        /// Initializes static members of the IDentrixPatientData_Impl class.
        /// </summary>
        static IDentrixPatientData_Impl()
        {
            // Resolves the interface type rather than an implementation, so the same shadow can
            // wrap objects of any class that implements it.
            m_privateType = new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.IDentrixPatientData");
        }

        /// <summary>
        /// Initializes a new instance of the IDentrixPatientData_Impl class.
        /// </summary>
        /// <param name="a">Private object </param>
        public IDentrixPatientData_Impl(Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject a) :
                base(a)
        {
        }

        #endregion

        /// <summary>
        /// Gets a shadow type that can be used for static accessors.
        /// </summary>
        public static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType ShadowedType
        {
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
        public static IDentrixPatientData_Impl AttachShadow(object a)
        {
            // Views the given object through the interface type, and every getter below acts on
            // that object.
            return new IDentrixPatientData_Impl(new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(a, m_privateType));
        }

        #region Shadowed Properties

        /// <summary>
        /// Gets Id.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Id")]
        public virtual string Id
        {
            // Virtual so that a derived test class can return a fixed Id. This base version asks
            // the wrapped object on every read.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Id@0")]
            get
            {
                System.Type[] paramTypes1 = new System.Type[0];
                object[] parameters1 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Id", paramTypes1, parameters1)));
            }
        }

        /// <summary>
        /// Gets Dob.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Dob")]
        public virtual string Dob
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Dob@0")]
            get
            {
                System.Type[] paramTypes2 = new System.Type[0];
                object[] parameters2 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Dob", paramTypes2, parameters2)));
            }
        }

        /// <summary>
        /// Gets Ssn.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Ssn")]
        public virtual string Ssn
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Ssn@0")]
            get
            {
                System.Type[] paramTypes3 = new System.Type[0];
                object[] parameters3 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Ssn", paramTypes3, parameters3)));
            }
        }

        /// <summary>
        /// Gets DentistId.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("DentistId")]
        public virtual string DentistId
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_DentistId@0")]
            get
            {
                System.Type[] paramTypes4 = new System.Type[0];
                object[] parameters4 = new object[0];
                return ((string)(m_privateObject.Invoke("get_DentistId", paramTypes4, parameters4)));
            }
        }

        /// <summary>
        /// Gets Uid.
        /// </summary>
        public virtual string Uid
        {
            // These four members satisfy the inherited search-data and name interfaces. Like the
            // four above, each is a parameterless getter call made through Invoke.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Uid@0")]
            get
            {
                System.Type[] paramTypes5 = new System.Type[0];
                object[] parameters5 = new object[0];
                return ((string)(m_privateObject.Invoke("get_Uid", paramTypes5, parameters5)));
            }
        }

        /// <summary>
        /// Gets FirstName.
        /// </summary>
        public virtual string FirstName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_FirstName@0")]
            get
            {
                System.Type[] paramTypes6 = new System.Type[0];
                object[] parameters6 = new object[0];
                return ((string)(m_privateObject.Invoke("get_FirstName", paramTypes6, parameters6)));
            }
        }

        /// <summary>
        /// Gets MiddleInitial.
        /// </summary>
        public virtual char MiddleInitial
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_MiddleInitial@0")]
            get
            {
                System.Type[] paramTypes7 = new System.Type[0];
                object[] parameters7 = new object[0];
                // Unboxes the result to char, so anything other than a boxed char coming back from
                // Invoke makes this cast throw.
                return ((char)(m_privateObject.Invoke("get_MiddleInitial", paramTypes7, parameters7)));
            }
        }

        /// <summary>
        /// Gets LastName.
        /// </summary>
        public virtual string LastName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_LastName@0")]
            get
            {
                System.Type[] paramTypes8 = new System.Type[0];
                object[] parameters8 = new object[0];
                return ((string)(m_privateObject.Invoke("get_LastName", paramTypes8, parameters8)));
            }
        }

        #endregion
    }
}
