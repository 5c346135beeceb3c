using System;
using RalraTra.DataLayer;

namespace RalraTra.Unified_Core.Database {
    /// <summary>
    /// Interface abstracting away a pseudo view / presenter scenario where a consumer can access, edit or create a physician.
    /// </summary>
    public interface IEditablePhysicianService : IDisposable {
        /// <summary>
        /// Returns the physician to be edited/created in the editable service.
        /// </summary>
        IPhysician Physician { get; }

        /// <summary>
        /// Indicates how the physician is to be saved, i.e. new or update.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// This method constructs the physician based on the data supplied.
        /// </summary>
        /// <returns>
        /// New / Updated physician.
        /// </returns>
        bool CommitChanges();
    }
}
