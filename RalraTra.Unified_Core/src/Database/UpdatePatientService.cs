/*
 * Edits an existing patient opened read-write by id and commits the edit either as a plain update
 * or as a merge. When the new external id already belongs to another patient whose first and last
 * names match case-insensitively, this patient's studies move to that patient and this one is
 * deleted. CommitChanges checks base validation, then read-only state, then the id conflict,
 * mapping each failure to a result code. If the external id changed since construction,
 * ExternalApplicationLauncher wraps the write with PreMoveProgram and PostMoveProgram and gets the
 * patient and ids through Details.
 */
using System;
using System.Linq;

using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.DEXISSpecific.ExternalHooks;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.Database
{
    public class UpdatePatientService : BaseEditablePatientService, IEditablePatientService
    {
        /// <summary>
        /// Captured at construction so CommitChanges can tell whether the external id was edited
        /// and Details can report the old value.
        /// </summary>
        private readonly string _originalExternalId;

        public UpdatePatientService(int patientId, bool automaticExternalId)
        {
            AutomaticExternalId = automaticExternalId;
            Patient = DexPatient.GetPatientByID(patientId, PersonAccessType.ReadWrite);
            _originalExternalId = Patient.ExternalID;
        }

        public string Title { get { return Resources.StringEditPatient; } }

        public EditablePatientServiceResult CommitChanges()
        {
            EditablePatientServiceResult result = ValidateValues();
            if (result != EditablePatientServiceResult.Success)
                return result;

            if (Patient.ReadOnly)
                return EditablePatientServiceResult.PatientReadonly;
            
            // Stays null for a plain update; otherwise holds the patient to merge into.
            int? receivingPatientId = null;
            try
            {
                // If we're changing the external id to an id that is already in the database then
                // we need to move all of the patients studies to that patient and remove this one.
                if (ExternalIdAlreadyAssigned(Patient.ExternalID, Patient.ID))
                {
                    DexPatient existingPatient = DexPatient.GetPatientByExternalId(Patient.ExternalID);
                    try
                    {
                        // Names are compared ignoring case, so "ann lee" would merge into "Ann
                        // Lee", but a different name refuses the merge.
                        if ((string.Compare(existingPatient.FirstName, Patient.FirstName, true) != 0) ||
                            (string.Compare(existingPatient.LastName, Patient.LastName, true) != 0))
                        {
                            return EditablePatientServiceResult.ExternalIdAlreadyAssigned;
                        }

                        receivingPatientId = existingPatient.ID;
                    }
                    finally
                    {
                        if (existingPatient != null)
                            existingPatient.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("UpdatePatientService - Failed to determine whether external id was already assigned!", ex);
                return EditablePatientServiceResult.UpdatePatientFailed;
            }
               
            ExternalApplicationLauncher externalApplicationLauncher = null;
            try
            {
                // The launcher is created only when the id changed (ignoring case); the finally
                // block runs PostMoveProgram and unsubscribes even when a failure code is
                // returned.
                if (string.Compare(Patient.ExternalID, _originalExternalId, true) != 0)
                {
                    externalApplicationLauncher = new ExternalApplicationLauncher();
                    externalApplicationLauncher.Details += Details;
                    externalApplicationLauncher.PreMoveProgram();
                }

                if (receivingPatientId != null)
                {
                    // Move the studies (and all of the images of that study) from this patient to the other patient
                    try
                    {
                        MoveStudiesToPatient(receivingPatientId.Value);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("UpdatePatientService - Failed to merge the patients in the data store!", ex);
                        return EditablePatientServiceResult.MergePatientFailed;
                    }
                }
                else
                {
                    try
                    {
                        Patient.Update();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("UpdatePatientService - Failed to update the patient in the data store!", ex);
                        return EditablePatientServiceResult.UpdatePatientFailed;
                    }
                }
            }
            finally
            {
                if (externalApplicationLauncher != null)
                {
                    externalApplicationLauncher.PostMoveProgram();
                    externalApplicationLauncher.Details -= Details;
                }
            }

            return EditablePatientServiceResult.Success;
        }

        private void MoveStudiesToPatient(int receivingPatientId)
        {
            // Studies are collected into an array before the loop reassigns each one's PatientID.
            DexStudy[] studies = DexStudy.GetAllStudiesForPatient(Patient.ID).ToArray();
            foreach (DexStudy study in studies)
            {
                study.PatientID = receivingPatientId;
                study.Update();
            }

            // Id and external id are copied before Patient is disposed and set to null.
            int id = Patient.ID;
            string externalId = Patient.ExternalID;

            Patient.Dispose();
            Patient = null;

            DexPatient.Delete(id);
            // Patient now refers to the receiving record, so later uses such as Details report the
            // merged patient.
            Patient = DexPatient.GetPatientByExternalId(externalId);
        }

        private void Details(object sender, DetailsEventArgs e)
        {
            // Supplies the current patient with old and new external ids when the launcher raises
            // Details.
            e.Patient = Patient;
            e.OldId = _originalExternalId;
            e.NewId = Patient.ExternalID;
        }
    }
}
