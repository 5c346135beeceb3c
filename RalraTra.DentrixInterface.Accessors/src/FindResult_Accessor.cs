namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// FindResult accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.FindResult")]
    public class FindResult_Accessor : Microsoft.VisualStudio.TestTools.UnitTesting.BaseShadow
    {

        #region Fields
        /// <summary>
        /// Holds information about a private type.
        /// </summary>
        protected static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType m_privateType;

        #endregion

        #region Initialization
        /// <summary>
        /// Initializes static members of the FindResult_Accessor class.
        /// </summary>
        static FindResult_Accessor()
        {
            // FindResult is shadowed as an enum; value__ below is the field that holds an enum's
            // underlying number.
            m_privateType = new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.FindResult");
        }

        /// <summary>
        /// Initializes a new instance of the FindResult_Accessor class.
        /// </summary>
        /// <param name="a">Private object </param>
        public FindResult_Accessor(Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject a) :
                base(a)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FindResult_Accessor class.
        /// </summary>
        public FindResult_Accessor() :
                base(new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(m_privateType.ReferencedType))
        {
        }

        #endregion

        /// <summary>
        /// Gets a shadow type that can be used for static accessors.
        /// </summary>
        public static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType ShadowedType
        {
            // Use this type to read the named enum members below without an instance.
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
        public static FindResult_Accessor AttachShadow(object a)
        {
            return new FindResult_Accessor(new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(a, m_privateType));
        }

        #region Shadowing Fields

        /// <summary>
        /// Gets or sets value__.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("value__")]
        public int value__
        {
            get
            {
                // Reads the boxed enum's underlying integer; on a boxed copy, writes change only
                // that copy.
                return ((int)(m_privateObject.GetField("value__")));
            }
            set
            {
                m_privateObject.SetField("value__", value);
            }
        }

        #endregion

        /// <summary>
        /// Gets Success.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Success")]
        public static FindResult Success
        {
            get
            {
                // Each member is read as a static field of the enum type and unboxed to the public
                // FindResult.
                return ((FindResult)(m_privateType.GetStaticField("Success")));
            }
        }

        /// <summary>
        /// Gets SuccessPatientNotMatched.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("SuccessPatientNotMatched")]
        public static FindResult SuccessPatientNotMatched
        {
            get
            {
                return ((FindResult)(m_privateType.GetStaticField("SuccessPatientNotMatched")));
            }
        }

        /// <summary>
        /// Gets SuccessUidNotFound.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("SuccessUidNotFound")]
        public static FindResult SuccessUidNotFound
        {
            get
            {
                return ((FindResult)(m_privateType.GetStaticField("SuccessUidNotFound")));
            }
        }

        /// <summary>
        /// Gets PatientNotInDatabase.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("PatientNotInDatabase")]
        public static FindResult PatientNotInDatabase
        {
            get
            {
                return ((FindResult)(m_privateType.GetStaticField("PatientNotInDatabase")));
            }
        }

        /// <summary>
        /// Gets Error.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Error")]
        public static FindResult Error
        {
            get
            {
                // Error is one of five listed outcomes; tests compare against these rather than
                // raw numbers.
                return ((FindResult)(m_privateType.GetStaticField("Error")));
            }
        }
    }
}
