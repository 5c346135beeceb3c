/*
 * Lets tests reach PatientList's Patients property, its Add method and its _patients field by
 * reflection on a bound instance. Add forwards a patient to the target object. The two getters
 * read the collection back, one through the property's get_Patients method and one straight from
 * the _patients field.
 */
namespace RalraTra.DentrixInterface
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;


    /// <summary>
    ///This is an accessor for the PatientList class
    ///</summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.PatientList")]
    public class PatientList_Accessor : BaseShadow
    {
        protected static PrivateType m_privateType;
        
        static PatientList_Accessor()
        {
            m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.PatientList");
        }
        
        public PatientList_Accessor(PrivateObject a) : 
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
        
        public static PatientList_Accessor AttachShadow(object a)
        {
            return new PatientList_Accessor(new PrivateObject(a, m_privateType));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Patients")]
        public System.Collections.Generic.IEnumerable<IDentrixPatientData> Patients
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Patients@0")]
            get
            {
                // A property's getter is the method get_Patients, so invoking it by that name with
                // empty type and value arrays runs whatever logic the getter has, unlike the
                // _patients accessor below, which reads the field directly.
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                return ((System.Collections.Generic.IEnumerable<IDentrixPatientData>)(m_privateObject.Invoke("get_Patients", a1, a2)));
            }
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Add@1")]
        public void Add(IDentrixPatientData patient)
        {
            // The parameter is typed as the interface, so any IDentrixPatientData implementation,
            // including a test double, can be added; a null patient is passed through unchanged.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(IDentrixPatientData);
            a2[0] = patient;
            m_privateObject.Invoke("Add", a1, a2);
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("_patients")]
        public System.Collections.Generic.List<IDentrixPatientData> _patients
        {
            get
            {
                // Reads the field by name. For a reference-typed field, reflection returns the
                // target's own list object, so changes made to it here are seen by the
                // PatientList.
                object value = m_privateObject.GetField("_patients");
                System.Type _from = typeof(System.Collections.Generic.List<IDentrixPatientData>);
                if (_from.IsSubclassOf(typeof(BaseShadow)))
                {
                    object[] args = new object[]{value};
                    value = _from.GetMethod("AttachShadow").Invoke(null, args);
                }
                return ((System.Collections.Generic.List<IDentrixPatientData>)((System.Collections.Generic.List<IDentrixPatientData>)(value)));
            }
        }
    }
}
