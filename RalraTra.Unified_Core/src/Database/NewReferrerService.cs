using System;
using System.Windows.Forms;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.PatientBridge;

namespace RalraTra.Unified_Core.Database 
{
	/// <summary>
	/// Creates a blank Physician and writes it to the database as a new referrer record on commit.
	/// </summary>
	public class NewReferrerService : BaseEditablePhysicianService, IEditablePhysicianService, IDisposable, INewDexReferrerProvider 
	{
		#region ctors
		public NewReferrerService() 
		{
			//new physician 
			PhysicianInternal = new Physician();
			//new name
			Title = Properties.Resources.StringNewReferrer;
		}
		#endregion

		/// <summary>
		/// Saves the new data to the db.
		/// </summary>
		/// <returns>True if the save was successful, false otherwise.</returns>
		public bool CommitChanges() 
		{
			//validate the user data
			if (!ValidateValues()) 
			{
				return false;
			}

			//create a new referrer to populate and save
			try 
			{
				// The physician only gets a database ID after AddToDatastore succeeds; on any
				// failure its ID is left unchanged.
				using ( RalraTra.DexBusinessObjects.DexReferrer DbReferrer = new RalraTra.DexBusinessObjects.DexReferrer() ) 
				{
					//bind the physician to the Db object
					SetNewDataOnPhysician( DbReferrer );
					//save the Db object to the DEXIS db
					RalraTra.DexBusinessObjects.DexReferrer.AddToDatastore( DbReferrer );
					//get the Db id and place it into the domain physician
					PhysicianInternal.ID = DbReferrer.ID;
				}
			}
			catch (Exception e) 
			{
				// Exceptions are logged and reported as a false return rather than rethrown.
				Log.Error( "Failed to create new referrer record!", e );
				return false;
			}

			return true;
		}

		/// <summary>
		/// A referrer named only by its id gets the id as its last name too, as providers do.
		/// </summary>
		public DexReferrer CreateById(string id)
		{
			PhysicianInternal.ExternalID = id;
			PhysicianInternal.LastName = id;
			return CommitChanges() ? DexReferrer.GetReferrerByID(PhysicianInternal.ID, PersonAccessType.None) : null;
		}

		public DexReferrer CreateByName(string firstName, string lastName)
		{
			PhysicianInternal.FirstName = firstName;
			PhysicianInternal.LastName = lastName;
			return CommitChanges() ? DexReferrer.GetReferrerByID(PhysicianInternal.ID, PersonAccessType.None) : null;
		}

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
