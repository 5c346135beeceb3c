namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// DentrixGeneralSettings accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.DentrixGeneralSettings")]
    public class DentrixGeneralSettings_Accessor : Microsoft.VisualStudio.TestTools.UnitTesting.BaseShadow
    {

        #region Fields
        /// <summary>
        /// Holds information about a private type.
        /// </summary>
        protected static Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType m_privateType;

        #endregion

        #region Initialization
        /// <summary>
        /// Initializes static members of the DentrixGeneralSettings_Accessor class.
        /// </summary>
        static DentrixGeneralSettings_Accessor()
        {
            // Settings are reached only through static members, so instance construction is seldom
            // needed here.
            m_privateType = new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral, PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixGeneralSettings");
        }

        /// <summary>
        /// Initializes a new instance of the DentrixGeneralSettings_Accessor class.
        /// </summary>
        /// <param name="a">Private object </param>
        public DentrixGeneralSettings_Accessor(Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject a) :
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
        public static DentrixGeneralSettings_Accessor AttachShadow(object a)
        {
            return new DentrixGeneralSettings_Accessor(new Microsoft.VisualStudio.TestTools.UnitTesting.PrivateObject(a, m_privateType));
        }

        #region Shadowed Methods

        /// <summary>
        /// TryReadStringValue.
        /// </summary>
        /// <param name="valueName"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("TryReadStringValue@2")]
        public static bool TryReadStringValue(string valueName, out string versionStr)
        {
            // The attribute says two parameters although the summary lists one; the second is an
            // out string.
            System.Type[] paramTypes35 = new System.Type[2];
            object[] parameters35 = new object[2];
            paramTypes35[0] = typeof(string);
            // The out parameter has to be described as a by-ref type, or no method matches the
            // signature.
            paramTypes35[1] = Microsoft.VisualStudio.TestTools.UnitTesting.BaseShadow.MakeByRefType(typeof(string));
            parameters35[0] = valueName;
            // InvokeStatic writes the out value back into the parameters array at index 1.
            bool returnValue = ((bool)(m_privateType.InvokeStatic("TryReadStringValue", paramTypes35, parameters35)));
            // Reads the out value only after the call; if the call throws, versionStr is never
            // assigned and the exception propagates.
            versionStr = ((string)(parameters35[1]));
            return returnValue;
        }

        #endregion

        #region Shadowed Fields

        /// <summary>
        /// Gets KeyName.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("KeyName")]
        public static string KeyName
        {
            get
            {
                // KeyName is a static field read on each access, not cached here.
                return ((string)(m_privateType.GetStaticField("KeyName")));
            }
        }

        #endregion
    }
}
