/*
 * Holds one patient's fields as plain settable properties. The G4 record fills them from fixed
 * byte fields, with Dob as yyyy-MM-dd or empty.
 */
namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// One patient read from the practice data.
    /// </summary>
    internal class DentrixPatientData : IDentrixPatientData
    {
        public string FirstName { get; set; }
        public char MiddleInitial { get; set; }
        public string LastName { get; set; }
        public string Uid { get; set; }
        public string Id { get; set; }
        public string Dob { get; set; }
        public string Ssn { get; set; }
        public string DentistId { get; set; }
    }
}
