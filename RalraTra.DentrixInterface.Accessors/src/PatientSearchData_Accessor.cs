/*
 * Wraps objects that implement the IPersonNameData and IPatientSearchData interfaces so tests can
 * read their name and id properties by reflection. Each property getter calls the interface's get_
 * method by name on the bound object, with empty type and value arrays. IPatientSearchData_Impl
 * repeats the three name properties, so one wrapper satisfies both accessor interfaces it
 * declares.
 */
namespace RalraTra.DentrixInterface
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;


    /// <summary>
    ///This is an accessor for the IPersonNameData interface
    ///</summary>
    public class IPersonNameData_Impl : BaseShadow, IPersonNameData_Accessor
    {
        /// <summary>
        /// Points at the IPersonNameData interface type rather than a class, so the getters looked
        /// up below belong to that interface.
        /// </summary>
        protected static PrivateType m_privateType;

        static IPersonNameData_Impl()
        {
            m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.IPersonNameData");
        }

        public IPersonNameData_Impl(PrivateObject a) : 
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

        public static IPersonNameData_Impl AttachShadow(object a)
        {
            return new IPersonNameData_Impl(new PrivateObject(a, m_privateType));
        }
        /// <summary>
        /// The properties are declared virtual, so a derived test wrapper can override the
        /// forwarding for a single member.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("FirstName")]
        public virtual string FirstName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_FirstName@0")]
            get
            {
                // Empty arrays select the parameterless getter. Each read makes a fresh reflective
                // call, so a value changed on the target shows up on the next read.
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                return ((string)(m_privateObject.Invoke("get_FirstName", a1, a2)));
            }
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("MiddleInitial")]
        public virtual char MiddleInitial
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_MiddleInitial@0")]
            get
            {
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                // The (char) cast unboxes the result, so MiddleInitial must come back as a boxed
                // char; a null return would throw NullReferenceException here.
                return ((char)(m_privateObject.Invoke("get_MiddleInitial", a1, a2)));
            }
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("LastName")]
        public virtual string LastName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_LastName@0")]
            get
            {
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                return ((string)(m_privateObject.Invoke("get_LastName", a1, a2)));
            }
        }
    }
    /// <summary>
    /// Implements both IPatientSearchData_Accessor and IPersonNameData_Accessor, so one wrapper can
    /// be passed wherever either accessor interface is expected.
    /// </summary>
    public class IPatientSearchData_Impl : BaseShadow, IPatientSearchData_Accessor, IPersonNameData_Accessor
    {
        
        protected static PrivateType m_privateType;
        
        static IPatientSearchData_Impl()
        {
            m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.IPatientSearchData");
        }
        
        public IPatientSearchData_Impl(PrivateObject a) : 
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
        
        public static IPatientSearchData_Impl AttachShadow(object a)
        {
            return new IPatientSearchData_Impl(new PrivateObject(a, m_privateType));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Uid")]
        public virtual string Uid
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Uid@0")]
            get
            {
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                // Uid exists only on this search-data wrapper; the name getters below mirror
                // IPersonNameData_Impl call for call.
                return ((string)(m_privateObject.Invoke("get_Uid", a1, a2)));
            }
        }
        /// <summary>
        /// Repeated here rather than inherited, because this class derives from BaseShadow, not
        /// from IPersonNameData_Impl.
        /// </summary>
        public virtual string FirstName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_FirstName@0")]
            get
            {
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                return ((string)(m_privateObject.Invoke("get_FirstName", a1, a2)));
            }
        }
        public virtual char MiddleInitial
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_MiddleInitial@0")]
            get
            {
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                return ((char)(m_privateObject.Invoke("get_MiddleInitial", a1, a2)));
            }
        }
        public virtual string LastName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_LastName@0")]
            get
            {
                System.Type[] a1 = new System.Type[0];
                object[] a2 = new object[0];
                return ((string)(m_privateObject.Invoke("get_LastName", a1, a2)));
            }
        }
    }
}
