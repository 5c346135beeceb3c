/*
 * Lets tests call the patient lookup operations through reflection. The instance lookups
 * (FindPatient, GetPatientByUid, FindPatientByName and FindPatientByFirstLastName) go through the
 * wrapped PrivateObject, so an accessor must first be attached to a real operations object with
 * AttachShadow. DoNamesMatch is static and goes through the shared PrivateType, so it needs no
 * instance. The _dentrixReader property reads the reader field the target holds, which shows a
 * test the reader its lookups use.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// DentrixPatientOps accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.DentrixPatientOps")]
    public class DentrixPatientOps_Accessor : Microsoft.VisualStudio.TestTools.UnitTesting.BaseShadow
    {

        #region Fields
        /// <summary>
        /// Holds information about a private type.
        /// </summary>
        protected static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType m_privateType;

        #endregion

        #region Initialization
        /// <summary>
        /// Initializes static members of the DentrixPatientOps_Accessor class.
        /// </summary>
        static DentrixPatientOps_Accessor()
        {
            // Built once for the whole class. Both the static DoNamesMatch call and every
            // AttachShadow wrap depend on it.
            m_privateType = new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixPatientOps");
        }

        /// <summary>
        /// Initializes a new instance of the DentrixPatientOps_Accessor class.
        /// </summary>
        /// <param name="a">Private object </param>
        public DentrixPatientOps_Accessor(Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject a) :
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
        public static DentrixPatientOps_Accessor AttachShadow(object a)
        {
            // All the instance lookups below run against the object passed in here.
            return new DentrixPatientOps_Accessor(new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(a, m_privateType));
        }

        #region Shadowed Methods

        /// <summary>
        /// FindPatient.
        /// </summary>
        /// <param name="searchData"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("FindPatient@1")]
        public DentrixPatientResult FindPatient(IPatientSearchData searchData)
        {
            // The parameter type is given as the search-data interface rather than the argument's
            // runtime type, so Invoke selects the FindPatient overload declared with that
            // interface.
            System.Type[] paramTypes25 = new System.Type[1];
            object[] parameters25 = new object[1];
            paramTypes25[0] = typeof(IPatientSearchData);
            parameters25[0] = searchData;
            // The result comes back through this cast. A test can wrap it with
            // DentrixPatientResult_Accessor.AttachShadow to read or set its properties.
            return ((DentrixPatientResult)(m_privateObject.Invoke("FindPatient", paramTypes25, parameters25)));
        }

        /// <summary>
        /// GetPatientByUid.
        /// </summary>
        /// <param name="uidString"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPatientByUid@1")]
        public IDentrixPatientData GetPatientByUid(string uidString)
        {
            System.Type[] paramTypes26 = new System.Type[1];
            object[] parameters26 = new object[1];
            // The UID is passed as a plain string, and this accessor does no parsing or checking
            // of it.
            paramTypes26[0] = typeof(string);
            parameters26[0] = uidString;
            return ((IDentrixPatientData)(m_privateObject.Invoke("GetPatientByUid", paramTypes26, parameters26)));
        }

        /// <summary>
        /// FindPatientByName.
        /// </summary>
        /// <param name="searchData"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("FindPatientByName@1")]
        public DentrixPatientResult FindPatientByName(IPatientSearchData searchData)
        {
            System.Type[] paramTypes27 = new System.Type[1];
            object[] parameters27 = new object[1];
            paramTypes27[0] = typeof(IPatientSearchData);
            parameters27[0] = searchData;
            return ((DentrixPatientResult)(m_privateObject.Invoke("FindPatientByName", paramTypes27, parameters27)));
        }

        /// <summary>
        /// DoNamesMatch.
        /// </summary>
        /// <param name="searchData"></param>
        /// <param name="patData"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("DoNamesMatch@2")]
        public static bool DoNamesMatch(IPatientSearchData searchData, IDentrixPatientData patData)
        {
            // Static call: both argument types are named explicitly so the two-parameter
            // DoNamesMatch is found on the type itself. The search data and the patient data are
            // passed in that order.
            System.Type[] paramTypes28 = new System.Type[2];
            object[] parameters28 = new object[2];
            paramTypes28[0] = typeof(IPatientSearchData);
            paramTypes28[1] = typeof(IDentrixPatientData);
            parameters28[0] = searchData;
            parameters28[1] = patData;
            // InvokeStatic needs no target object, so tests can compare names without constructing
            // an operations instance.
            return ((bool)(m_privateType.InvokeStatic("DoNamesMatch", paramTypes28, parameters28)));
        }

        /// <summary>
        /// FindPatientByFirstLastName.
        /// </summary>
        /// <param name="searchData"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("FindPatientByFirstLastName@1")]
        public IDentrixPatientData FindPatientByFirstLastName(IPersonNameData searchData)
        {
            // This lookup takes the name-only interface, so the type array names IPersonNameData
            // rather than IPatientSearchData.
            System.Type[] paramTypes29 = new System.Type[1];
            object[] parameters29 = new object[1];
            paramTypes29[0] = typeof(IPersonNameData);
            parameters29[0] = searchData;
            return ((IDentrixPatientData)(m_privateObject.Invoke("FindPatientByFirstLastName", paramTypes29, parameters29)));
        }

        #endregion

        #region Shadowed Fields

        /// <summary>
        /// Gets _dentrixReader.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("_dentrixReader")]
        public IDentrixReader _dentrixReader
        {
            get
            {
                // Reads the field directly with GetField rather than through a property getter, so
                // the test sees the reader instance the target holds at that moment.
                return ((IDentrixReader)(m_privateObject.GetField("_dentrixReader")));
            }
        }

        #endregion
    }
}
