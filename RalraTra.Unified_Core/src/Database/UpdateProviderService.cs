/*
 * Edits an existing provider record. The constructor loads the provider with read-write access and
 * wraps it for the base class. CommitChanges validates, copies the edited values back and saves.
 * Dispose releases the loaded provider.
 */
using System;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.Database
{
	public class UpdateProviderService : BaseEditablePhysicianService, IEditablePhysicianService, IDisposable
	{
		protected DexProvider Provider;

		public UpdateProviderService(int providerId)
		{
			Provider = DexProvider.GetProviderByID(providerId, PersonAccessType.ReadWrite);
			PhysicianInternal = new Physician(Provider);
			Title = Properties.Resources.StringEditProvider;
		}

		public bool CommitChanges()
		{
			if (!ValidateValues()) return false;
			SetNewDataOnPhysician(Provider);

			try
			{
				Provider.Update();
			}
			catch (Exception ex)
			{
				Log.Error("Error committing changes to provider", ex);
				// Update failures are logged and returned as false rather than rethrown, so
				// callers must check the result.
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
			if (isDisposing)
			{
				if (null != Provider)
				{
					Provider.Dispose();
					// Clearing the field makes a second Dispose call do nothing.
					Provider = null;
				}
			}
		}
	}
}
