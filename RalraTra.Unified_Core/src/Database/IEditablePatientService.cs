using System;
using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.Database {
    /// <summary>
    /// Results of committing changes through an editable patient service.
    /// </summary>
    public enum EditablePatientServiceResult {
        /// <summary>
        /// Only Success means the patient was saved; every other value names why the commit
        /// stopped.
        /// </summary>
        Success,
        ExternalIdAlreadyAssigned,
        ExternalIdRequired,
        ExternalIdTooLong,
        FieldsRequired,
        PatientReadonly,
        NewPatientFailed,
        MergePatientFailed,
        UpdatePatientFailed
    }

    /// <summary>
    /// Interface abstracting away a pseudo view / presenter scenario where a consumer can access, edit or create a patient.
    /// </summary>
    public interface IEditablePatientService : IDisposable {
        /// <summary>
        /// Returns the patient to be edited/created in the editable service.
        /// </summary>
        DexPatient Patient { get; }

        /// <summary>
        /// Indicates how the patient is to be saved, i.e. new or update.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Specifies if the patient is created with an automatic external patient id.
        /// </summary>
        bool AutomaticExternalId { get; }
        /// <summary>
        /// When true, the implementation may skip its last-name check.
        /// </summary>
        bool SkipLastNameCheck { get; }

        /// <summary>
        /// This method constructs the patient based on the data supplied.
        /// </summary>
        /// <returns>
        /// New / Updated patient.
        /// </returns>
        EditablePatientServiceResult CommitChanges();
    }
}
