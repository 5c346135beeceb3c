using System;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.PatientBridge;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.Database
{
    /// <summary>
    /// Creates a patient not yet stored; CommitChanges adds it to the datastore. With an automatic
    /// external id the datastore assigns the next free one.
    /// </summary>
    public class NewPatientService : BaseEditablePatientService, IEditablePatientService, INewPatientProvider
    {
        public NewPatientService(bool automaticExternalId)
        {
            AutomaticExternalId = automaticExternalId;
            Patient = new DexPatient();
        }

        public string Title { get { return Resources.StringNewPatient; } }

        public EditablePatientServiceResult CommitChanges()
        {
            EditablePatientServiceResult result = ValidateValues();
            if (result != EditablePatientServiceResult.Success)
                return result;

            try
            {
                if (!AutomaticExternalId && ExternalIdAlreadyAssigned(Patient.ExternalID, Patient.ID))
                    return EditablePatientServiceResult.ExternalIdAlreadyAssigned;

                DexPatient.AddToDatastore(Patient);
            }
            catch (Exception ex)
            {
                Log.Error("NewPatientService - Failed to add the patient to the data store!", ex);
                return EditablePatientServiceResult.NewPatientFailed;
            }

            return EditablePatientServiceResult.Success;
        }

        /// <summary>
        /// The patient named by the bridge. On success the caller owns the returned patient; on
        /// failure null is returned.
        /// </summary>
        public DexPatient CreateNewPatient(string firstName, string lastName, string middleName, SexEnum sex, DBDate? dateOfBirth, string externalPatientId, int? providerId, int? referrerId, string socialSecurity)
        {
            Patient.FirstName = firstName;
            Patient.LastName = lastName;
            Patient.MiddleName = middleName;
            Patient.Sex = sex;
            Patient.DateOfBirth = dateOfBirth;
            Patient.ExternalID = externalPatientId;
            Patient.ProviderID = providerId;
            Patient.ReferrerID = referrerId;
            Patient.SSN = socialSecurity;

            if (CommitChanges() != EditablePatientServiceResult.Success)
                return null;

            DexPatient patient = Patient;
            Patient = null;
            return patient;
        }
    }
}
