using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RalraTra.DentrixInterface.Accessors")]

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// The name parts of a person.
    /// </summary>
    public interface IPersonNameData
    {
        string FirstName { get; }
        char MiddleInitial { get; }
        string LastName { get; }
    }

    /// <summary>
    /// What a caller knows of the patient it searches: the global id (uid) and the name.
    /// </summary>
    public interface IPatientSearchData : IPersonNameData
    {
        string Uid { get; }
    }

    /// <summary>
    /// A patient as the practice data holds it.
    /// </summary>
    public interface IDentrixPatientData : IPatientSearchData
    {
        string Id { get; }
        string Dob { get; }
        string Ssn { get; }
        string DentistId { get; }
    }

    /// <summary>
    /// Reads patients from the practice data of one program version.
    /// </summary>
    public interface IDentrixReader
    {
        IDentrixPatientData GetPatient(string globalId);
        IDentrixPatientData GetPatient(IPersonNameData name);
        IEnumerable<IDentrixPatientData> GetPatient(string firstName, string lastName);
    }
}
