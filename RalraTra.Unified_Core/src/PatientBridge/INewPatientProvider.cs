/*
 * Creates a patient from names, sex and identifiers; birth date, provider and referrer ids may be
 * null.
 */
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.PatientBridge
{
    public interface INewPatientProvider {
        DexPatient CreateNewPatient(string firstName, string lastName, string middleName, SexEnum sex, DBDate? dateOfBirth, string externalPatientId, int? providerId, int? referrerId, string socialSecurity);
    }
}
