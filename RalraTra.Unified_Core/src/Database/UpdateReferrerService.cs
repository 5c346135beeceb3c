/*
 * Loads a referrer by id for read-write access and wraps it in a Physician for editing.
 * CommitChanges validates, passes the referrer to SetNewDataOnPhysician, then saves it, reporting
 * success as a bool. Dispose releases the loaded referrer.
 */
using System;

using RalraTra.DexBusinessObjects;
using RalraTra.Logging_Core;



using RalraTra.Unified_Core;
using RalraTra.DataLayer;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.Database
{
    public class UpdateReferrerService : BaseEditablePhysicianService, RalraTra.Unified_Core.Database.IEditablePhysicianService, IDisposable
    {   
	
		protected DexReferrer Referrer;

		public UpdateReferrerService(int referrerId)
		{
            Referrer = DexReferrer.GetReferrerByID(referrerId, PersonAccessType.ReadWrite);
            this.PhysicianInternal = new Physician(Referrer);

            Title = Properties.Resources.StringEditReferrer;
		}

		public bool CommitChanges()
		{
			// A failed validation returns false before the referrer is touched or saved.
			if (!ValidateValues())
				return false;

            this.SetNewDataOnPhysician(Referrer);

			try
			{
				Referrer.Update();
			}
			catch (Exception e)
			{
				// Any exception from the save is logged and turned into a false result instead of
				// propagating.
				Log.Error("Error committing changes to referrer", e);
				return false;
			}
			return true;
		}

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool isDisposing)
        {
            // Only a call with true releases the referrer.
            if (!isDisposing) return;

            if (Referrer != null)
            {
                Referrer.Dispose();
                // Clearing the field makes later Dispose calls skip the release.
                Referrer = null;
            }
        }
    }
}
