namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// How a search ended. The numbers are what the native DentrixId_Find returns to the converter
    /// (0 match, 1 renamed, 2 and 3 orphan, anything else an error).
    /// </summary>
    public enum FindResult
    {
        Success = 0,
        SuccessPatientNotMatched = 1,
        SuccessUidNotFound = 2,
        PatientNotInDatabase = 3,
        Error = 4
    }

    /// <summary>
    /// The outcome of a search and the patient found, if any.
    /// </summary>
    public class DentrixPatientResult
    {
        public IDentrixPatientData PatientData { get; set; }
        public FindResult Result { get; set; }
    }
}
