/*
 * Lets test code call DentrixG5Reader's instance methods through reflection. A real reader object
 * is wrapped in a PrivateObject, and each GetPatient overload forwards its call by method name and
 * parameter types. The single static PrivateType names the target type. AttachShadow or the
 * constructor binds an existing instance, and every overload then packs its arguments into a type
 * array and a value array for Invoke, casting the result back.
 */
namespace RalraTra.DentrixInterface
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;


    /// <summary>
    ///This is an accessor for the DentrixG5Reader class
    ///</summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.DentrixG5Reader")]
    public class DentrixG5Reader_Accessor : BaseShadow, IDentrixReader_Accessor
    {
        /// <summary>
        /// Shared by every instance of this accessor and set once by the static constructor before
        /// any member runs; if that setup throws, the runtime reports a TypeInitializationException
        /// on first use of the class.
        /// </summary>
        protected static PrivateType m_privateType;
        
        static DentrixG5Reader_Accessor()
        {
            m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixG5Reader");
        }
        
        public DentrixG5Reader_Accessor(PrivateObject a) : 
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
        
        public static DentrixG5Reader_Accessor AttachShadow(object a)
        {
            return new DentrixG5Reader_Accessor(new PrivateObject(a, m_privateType));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPatient@1")]
        public IDentrixPatientData GetPatient(string globalId)
        {
            // The type array, not the method name, picks among the GetPatient overloads, so a null
            // globalId still reaches the string overload because its type is given explicitly.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(string);
            a2[0] = globalId;
            return ((IDentrixPatientData)(m_privateObject.Invoke("GetPatient", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPatient@1")]
        public IDentrixPatientData GetPatient(IPersonNameData name)
        {
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            // Typing the slot as IPersonNameData selects the overload that takes a name object
            // rather than the string overload of the same arity.
            a1[0] = typeof(IPersonNameData);
            a2[0] = name;
            return ((IDentrixPatientData)(m_privateObject.Invoke("GetPatient", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPatient@2")]
        public System.Collections.Generic.IEnumerable<IDentrixPatientData> GetPatient(string firstName, string lastName)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(string);
            a1[1] = typeof(string);
            a2[0] = firstName;
            a2[1] = lastName;
            // The cast checks that the target's result can be treated as
            // IEnumerable<IDentrixPatientData>; the sequence object itself is passed through
            // unchanged.
            return ((System.Collections.Generic.IEnumerable<IDentrixPatientData>)(m_privateObject.Invoke("GetPatient", a1, a2)));
        }
    }
}
