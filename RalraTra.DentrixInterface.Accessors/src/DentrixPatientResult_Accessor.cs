/*
 * Exposes the two parts of a patient lookup result to tests through reflection: the patient data
 * and the FindResult outcome. An accessor is attached to an existing result object with
 * AttachShadow. Each get or set then forwards to the result's own get_ or set_ method through the
 * wrapped PrivateObject. The named FindResult values a test compares against can be read from
 * FindResult_Accessor.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// DentrixPatientResult accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.DentrixPatientResult")]
    public class DentrixPatientResult_Accessor : Microsoft.VisualStudio.TestTools.UnitTesting.BaseShadow
    {

        #region Fields
        /// <summary>
        /// Holds information about a private type.
        /// </summary>
        protected static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType m_privateType;

        #endregion

        #region Initialization
        /// <summary>
        /// Initializes static members of the DentrixPatientResult_Accessor class.
        /// </summary>
        static DentrixPatientResult_Accessor()
        {
            // Initialized once. AttachShadow relies on it to tell the PrivateObject which type the
            // wrapped result is.
            m_privateType = new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixPatientResult");
        }

        /// <summary>
        /// Initializes a new instance of the DentrixPatientResult_Accessor class.
        /// </summary>
        /// <param name="a">Private object </param>
        public DentrixPatientResult_Accessor(Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject a) :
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
        public static DentrixPatientResult_Accessor AttachShadow(object a)
        {
            return new DentrixPatientResult_Accessor(new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(a, m_privateType));
        }

        #region Shadowing Properties

        /// <summary>
        /// Gets or sets PatientData.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("PatientData")]
        public IDentrixPatientData PatientData
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_PatientData@0")]
            get
            {
                System.Type[] paramTypes31 = new System.Type[0];
                object[] parameters31 = new object[0];
                // PatientData comes back typed as the patient-data interface. A test can wrap it
                // with IDentrixPatientData_Impl.AttachShadow to read its fields through the same
                // reflective path.
                return ((IDentrixPatientData)(m_privateObject.Invoke("get_PatientData", paramTypes31, parameters31)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_PatientData@1")]
            set
            {
                System.Type[] paramTypes32 = new System.Type[1];
                object[] parameters32 = new object[1];
                paramTypes32[0] = typeof(IDentrixPatientData);
                parameters32[0] = value;
                // Setting PatientData replaces the patient object on the result. The type array
                // names the interface so set_PatientData is matched by that declared parameter
                // type.
                m_privateObject.Invoke("set_PatientData", paramTypes32, parameters32);
            }
        }

        /// <summary>
        /// Gets or sets Result.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Result")]
        public FindResult Result
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Result@0")]
            get
            {
                System.Type[] paramTypes33 = new System.Type[0];
                object[] parameters33 = new object[0];
                // FindResult crosses reflection boxed, so this cast unboxes it.
                return ((FindResult)(m_privateObject.Invoke("get_Result", paramTypes33, parameters33)));
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("set_Result@1")]
            set
            {
                System.Type[] paramTypes34 = new System.Type[1];
                object[] parameters34 = new object[1];
                // The setter boxes the value into the argument array and names typeof(FindResult),
                // so set_Result is matched by exact type.
                paramTypes34[0] = typeof(FindResult);
                parameters34[0] = value;
                m_privateObject.Invoke("set_Result", paramTypes34, parameters34);
            }
        }

        #endregion
    }
}
