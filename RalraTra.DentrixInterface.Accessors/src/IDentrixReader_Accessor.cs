namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// IDentrixReader accessor.
    /// </summary>
    [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("RalraTra.DentrixInterface.IDentrixReader")]
    public interface IDentrixReader_Accessor
    {

        #region Shadowed Methods

        /// <summary>
        /// GetPatient.
        /// </summary>
        /// <param name="globalId"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPatient@1")]
        IDentrixPatientData GetPatient(string globalId);

        /// <summary>
        /// GetPatient.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPatient@1")]
        IDentrixPatientData GetPatient(IPersonNameData name);

        /// <summary>
        /// GetPatient.
        /// </summary>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <returns></returns>
        [Microsoft.VisualStudio.TestTools.UnitTesting.ShadowingAttribute("GetPatient@2")]
        System.Collections.Generic.IEnumerable<IDentrixPatientData> GetPatient(string firstName, string lastName);

        #endregion
    }
}
