/*
 * Declares the smallest read-only view in this set: first name, middle initial and last name. The
 * search-data and patient-data accessor interfaces both build on it, so their implementations can
 * be passed wherever only a name is needed.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// IPersonNameData accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.IPersonNameData")]
    public interface IPersonNameData_Accessor
    {

        #region Shadowing Properties

        /// <summary>
        /// Gets FirstName.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("FirstName")]
        string FirstName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_FirstName@0")]
            get;
        }

        /// <summary>
        /// Gets MiddleInitial.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("MiddleInitial")]
        char MiddleInitial
        {
            // The middle initial is a single char rather than a string, so it always has a value
            // and can never be null.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_MiddleInitial@0")]
            get;
        }

        /// <summary>
        /// Gets LastName.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("LastName")]
        string LastName
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_LastName@0")]
            get;
        }

        #endregion
    }
}
