/*
 * Gives test code reflective access to DentrixReaderFactory's static members and to its nested
 * DentrixVersion enum. Every factory method here is static, so each packs its arguments into a
 * type array and a value array, calls InvokeStatic on the shared PrivateType and casts the result
 * back; no instance is needed. The nested DentrixVersion shadow has its own PrivateType, which
 * names the nested type with the '+' separator, and it reads the enum members as static fields of
 * that type.
 */
namespace RalraTra.DentrixInterface
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    
    /// <summary>
    ///This is an accessor for the DentrixReaderFactory class
    ///</summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.DentrixReaderFactory")]
    public class DentrixReaderFactory_Accessor : BaseShadow
    {
        /// <summary>
        /// Resolved once in the static constructor and used by every static forwarding method of
        /// the outer class.
        /// </summary>
        protected static PrivateType m_privateType;
        
        static DentrixReaderFactory_Accessor()
        {
            m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixReaderFactory");
        }
        
        public DentrixReaderFactory_Accessor(PrivateObject a) : 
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
        
        public static DentrixReaderFactory_Accessor AttachShadow(object a)
        {
            return new DentrixReaderFactory_Accessor(new PrivateObject(a, m_privateType));
        }

        /// <summary>
        /// Shadows the nested enum. The m_privateType declared inside hides the outer one, so
        /// members of this class resolve against the enum type, not the factory.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.DentrixReaderFactory+DentrixVersion")]
        public class DentrixVersion : BaseShadow
        {
            protected static PrivateType m_privateType;
            
            static DentrixVersion()
            {
                m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixReaderFactory+DentrixVersion");
            }
            
            public DentrixVersion(PrivateObject a) : 
                    base(a)
            {
            }
            
            /// <summary>
            /// Builds a fresh target instance with no constructor arguments; for an enum this
            /// yields the default value, whose underlying number is 0.
            /// </summary>
            public DentrixVersion() : 
                    base(new PrivateObject(m_privateType.ReferencedType, ((object[])(null))))
            {
            }
            
            public static PrivateType ShadowedType
            {
                get
                {
                    return m_privateType;
                }
            }
            
            public static DentrixVersion AttachShadow(object a)
            {
                return new DentrixVersion(new PrivateObject(a, m_privateType));
            }
            /// <summary>
            /// value__ is the runtime's name for the single instance field that holds an enum's
            /// underlying integer, so reading or writing it gets or changes the wrapped value
            /// directly.
            /// </summary>
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("value__")]
            public int value__
            {
                get
                {
                    // Unboxing to int works only when the enum's underlying type is int; any other
                    // boxed type would make this cast throw InvalidCastException.
                    return ((int)(m_privateObject.GetField("value__")));
                }
                set
                {
                    m_privateObject.SetField("value__", value);
                }
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("G5")]
            public static DentrixReaderFactory.DentrixVersion G5
            {
                get
                {
                    // Enum members are static literal fields of the enum type, so GetStaticField
                    // reads them by name. The boxed value is cast back to the real enum type, not
                    // to this shadow class.
                    return ((DentrixReaderFactory.DentrixVersion)(m_privateType.GetStaticField("G5")));
                }
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("G4")]
            public static DentrixReaderFactory.DentrixVersion G4
            {
                get
                {
                    return ((DentrixReaderFactory.DentrixVersion)(m_privateType.GetStaticField("G4")));
                }
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Unknown")]
            public static DentrixReaderFactory.DentrixVersion Unknown
            {
                get
                {
                    return ((DentrixReaderFactory.DentrixVersion)(m_privateType.GetStaticField("Unknown")));
                }
            }
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("None")]
            public static DentrixReaderFactory.DentrixVersion None
            {
                get
                {
                    return ((DentrixReaderFactory.DentrixVersion)(m_privateType.GetStaticField("None")));
                }
            }
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPrivateProfileString@6")]
        public static uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, uint nSize, string lpFileName)
        {
            // The StringBuilder is passed as the same object, so any text the target writes into
            // it is visible to the caller afterwards. nSize travels boxed, which is why its slot
            // is typed uint.
            System.Type[] a1 = new System.Type[6];
            object[] a2 = new object[6];
            a1[0] = typeof(string);
            a1[1] = typeof(string);
            a1[2] = typeof(string);
            a1[3] = typeof(System.Text.StringBuilder);
            a1[4] = typeof(uint);
            a1[5] = typeof(string);
            a2[0] = lpAppName;
            a2[1] = lpKeyName;
            a2[2] = lpDefault;
            a2[3] = lpReturnedString;
            a2[4] = nSize;
            a2[5] = lpFileName;
            // The (uint) cast unboxes the returned object, which must be exactly a boxed uint.
            return ((uint)(m_privateType.InvokeStatic("GetPrivateProfileString", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("CreatePatientOps@1")]
        public static DentrixPatientOps CreatePatientOps(string fileName)
        {
            // Two CreatePatientOps overloads exist. This one-element type array selects the
            // overload that takes only a file name; the form further down also takes a version.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(string);
            a2[0] = fileName;
            return ((DentrixPatientOps)(m_privateType.InvokeStatic("CreatePatientOps", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetInstalledVersion@0")]
        public static DentrixReaderFactory.DentrixVersion GetInstalledVersion()
        {
            // The empty type array makes the lookup match the parameterless overload.
            System.Type[] a1 = new System.Type[0];
            object[] a2 = new object[0];
            return ((DentrixReaderFactory.DentrixVersion)(m_privateType.InvokeStatic("GetInstalledVersion", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("CreatePatientOps@2")]
        public static DentrixPatientOps CreatePatientOps(DentrixReaderFactory.DentrixVersion dentrixVer, string fileName)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(DentrixReaderFactory.DentrixVersion);
            a1[1] = typeof(string);
            // The real enum value, not a DentrixVersion shadow, goes into the argument array,
            // matching the enum type named in a1.
            a2[0] = dentrixVer;
            a2[1] = fileName;
            return ((DentrixPatientOps)(m_privateType.InvokeStatic("CreatePatientOps", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetInstalledVersionString@0")]
        public static string GetInstalledVersionString()
        {
            System.Type[] a1 = new System.Type[0];
            object[] a2 = new object[0];
            return ((string)(m_privateType.InvokeStatic("GetInstalledVersionString", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("CreateDentrixPatientOps@1")]
        public static DentrixPatientOps CreateDentrixPatientOps(IDentrixReader reader)
        {
            // Takes any IDentrixReader, so a test can pass its own reader object and inspect the
            // DentrixPatientOps returned for it.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(IDentrixReader);
            a2[0] = reader;
            return ((DentrixPatientOps)(m_privateType.InvokeStatic("CreateDentrixPatientOps", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("DetermineVersion@1")]
        public static DentrixReaderFactory.DentrixVersion DetermineVersion(string versionStr)
        {
            // Lets tests pass a version string directly and compare the returned enum value with
            // the G5, G4, Unknown and None members read through the nested shadow.
            System.Type[] a1 = new System.Type[1];
            object[] a2 = new object[1];
            a1[0] = typeof(string);
            a2[0] = versionStr;
            return ((DentrixReaderFactory.DentrixVersion)(m_privateType.InvokeStatic("DetermineVersion", a1, a2)));
        }
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("CreateReader@2")]
        public static IDentrixReader CreateReader(DentrixReaderFactory.DentrixVersion version, string fileName)
        {
            System.Type[] a1 = new System.Type[2];
            object[] a2 = new object[2];
            a1[0] = typeof(DentrixReaderFactory.DentrixVersion);
            a1[1] = typeof(string);
            a2[0] = version;
            a2[1] = fileName;
            // The result is typed as the IDentrixReader interface. If it is a DentrixG5Reader, a
            // test can pass it to DentrixG5Reader_Accessor.AttachShadow to reach that class's
            // members.
            return ((IDentrixReader)(m_privateType.InvokeStatic("CreateReader", a1, a2)));
        }
    }
}
