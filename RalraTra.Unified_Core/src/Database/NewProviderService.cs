/*
 * Creates provider records. The constructor starts an empty Physician and the new-provider title;
 * CommitChanges checks ValidateValues, builds a DexProvider, passes it to SetNewDataOnPhysician,
 * stores it with AddToDatastore and copies the generated ID back, logging any exception and
 * returning false. CreateById and CreateByName fill names, commit, then reload the stored provider
 * by that ID, or return null when the commit failed.
 */
using System;
using RalraTra.DexBusinessObjects;
using RalraTra.DataLayer;
using RalraTra.Unified_Core.PatientBridge;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.Database {
    public class NewProviderService : BaseEditablePhysicianService, IEditablePhysicianService, INewDexProviderProvider {
        public NewProviderService() {
            PhysicianInternal = new Physician();
            Title = Resources.StringNewProvider;
        }

        public bool CommitChanges() {
            if (!ValidateValues()) {
                return false;
            }

            try {
                // The in-memory record is disposed once stored; callers get a freshly loaded copy
                // through GetProviderByID.
                using (var newProvider = new DexProvider()) {
                    SetNewDataOnPhysician(newProvider);
                    DexProvider.AddToDatastore(newProvider);
                    // The ID copied back here is what CreateById and CreateByName use to reload
                    // the record.
                    PhysicianInternal.ID = newProvider.ID;
                }
            }
            catch (Exception ex) {
                Log.Error("Failed to create new provider record!", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A provider that practice management names only by its id gets the id as its last name
        /// too, so that it passes the last-name check and shows in the lists.
        /// </summary>
        public DexProvider CreateById(string id) {
            PhysicianInternal.ExternalID = id;
            PhysicianInternal.LastName = id;
            return CommitChanges() ? DexProvider.GetProviderByID(PhysicianInternal.ID, PersonAccessType.None) : null;
        }

        public DexProvider CreateByName(string firstName, string lastName) {
            PhysicianInternal.FirstName = firstName;
            PhysicianInternal.LastName = lastName;
            return CommitChanges() ? DexProvider.GetProviderByID(PhysicianInternal.ID, PersonAccessType.None) : null;
        }

        /// <summary>
        /// Nothing is owned by this instance, so disposal has no work to do.
        /// </summary>
        public void Dispose() {
        }
    }
}
