/*
 * Declares the read-only view that a patient record gives tests. Id, Dob, Ssn and DentistId are
 * declared here, and Uid and the name fields are inherited from the search-data and name accessor
 * interfaces. DentrixPatientData_Accessor and IDentrixPatientData_Impl both implement it, so code
 * written against this interface works with either.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// IDentrixPatientData accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.IDentrixPatientData")]
    public interface IDentrixPatientData_Accessor : RalraTra.DentrixInterface.IPatientSearchData_Accessor, IPersonNameData_Accessor
    {

        #region Shadowing Properties

        /// <summary>
        /// Gets Id.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Id")]
        string Id
        {
            // Only getters are declared, so code holding this interface can read these values but
            // not change them.
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Id@0")]
            get;
        }

        /// <summary>
        /// Gets Dob.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Dob")]
        string Dob
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Dob@0")]
            get;
        }

        /// <summary>
        /// Gets Ssn.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("Ssn")]
        string Ssn
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_Ssn@0")]
            get;
        }

        /// <summary>
        /// Gets DentistId.
        /// </summary>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("DentistId")]
        string DentistId
        {
            [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("get_DentistId@0")]
            get;
        }

        #endregion
    }
}
