/*
 * Adds Uid to the name fields inherited from the name accessor interface, giving tests a read-only
 * view of patient search input.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// IPatientSearchData accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.IPatientSearchData")]
    public interface IPatientSearchData_Accessor : IPersonNameData_Accessor
    {

        #region Shadowing Properties

        /// <summary>
        /// Gets Uid.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Uid")]
        string Uid
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Uid@0")]
            get;
        }

        #endregion
    }
}
