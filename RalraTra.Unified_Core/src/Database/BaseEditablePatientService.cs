using System;
using System.Linq;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Logging_Core;

namespace RalraTra.Unified_Core.Database
{
    /// <summary>
    /// Keeps track of whether or not an external id is being given to a patient manually or not, and handles all external validations.
    /// </summary>
    public class BaseEditablePatientService
    {
        /// <summary>
        /// The logger used for this class.
        /// </summary>
        protected readonly ILog Log = LogManager.GetLogger(typeof (BaseEditablePatientService));

        /// <summary>
        /// Gets a value indicating whether the external id is generated automatically, or manually. This does not need to be set before calling AddPatientToDatabase; however, it must be set before calling EditPatientInDatabase.
        /// </summary>
        public bool AutomaticExternalId { get; protected set; }

        /// <summary>
        /// Whether to check if the last name field is blank.
        /// </summary>
        public bool SkipLastNameCheck { get; set; }

        /// <summary>
        /// The patient being added to/edited in the database. Any changes to this Patient's fields will only be recorded in the database after they are committed with PersistToDatabase.
        /// It is technically protected but made public because it is needed to get information out of a Patient.
        /// Patient MUST not be nulled through this field, any attempt by us should go through Dispose first.
        /// </summary>
        public DexPatient Patient { get; protected set; }

        /// <summary>
        /// Calls Dispose on the actual object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the current patient.
        /// </summary>
        protected void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (Patient != null)
                {
                    Patient.Dispose();
                    // Nulling after disposing makes a second Dispose call a no-op instead of
                    // disposing the patient twice.
                    Patient = null;
                }
            }
        }

        /// <summary>
        /// Used to check if an external id is already assigned to another record.
        /// </summary>
        /// <param name="externalId">The external id to check.</param>
        /// <param name="id">The internal id to check against.</param>
        protected bool ExternalIdAlreadyAssigned(string externalId, int id)
        {
            // The looked-up patient is disposed before returning, whichever branch is taken.
            using (var patient = DexPatient.GetPatientByExternalId(externalId, default(PersonAccessType)))
            {
                // A match on the same internal id is the record itself, so editing a patient
                // without changing its external id is not reported as a conflict. A null result
                // means no patient holds the id.
                if (patient != null && patient.ID != id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates that the Patient can be added or edited in the database.
        /// </summary>
        protected virtual EditablePatientServiceResult ValidateValues()
        {
            // Patient is dereferenced without a null check, so validating after Dispose throws
            // NullReferenceException.
            if (!SkipLastNameCheck && IsNullOrWhiteSpace(Patient.LastName))
            {
                Log.Error("Last name check failed.");
                return EditablePatientServiceResult.FieldsRequired;
            }

            // Automatically generated ids skip both the presence and length checks.
            if (!AutomaticExternalId)
            {
                if (IsNullOrWhiteSpace(Patient.ExternalID))
                {
                    Log.Error("Manual external id used but id not provided.");
                    return EditablePatientServiceResult.ExternalIdRequired;
                }
                // Safe to read Length here because the blank check above already rejected null.
                // Ids longer than 64 characters are rejected.
                if (Patient.ExternalID.Length > 64)
                {
                    Log.Error("Patient external id too long: " + Patient.ExternalID);
                    return EditablePatientServiceResult.ExternalIdTooLong;
                }
            }

            return EditablePatientServiceResult.Success;
        }

        private static bool IsNullOrWhiteSpace(string value)
        {
            // Null, empty or all-whitespace strings all count as blank.
            return string.IsNullOrEmpty(value) || value.All(Char.IsWhiteSpace);
        }
    }
}
