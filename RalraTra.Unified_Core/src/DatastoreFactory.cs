/*
 * Loads SQL connection parameters from the preferences' data directory and connects with them,
 * returning the resulting access factory.
 */
using RalraTra.DataLayer;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.SQLDataAccess;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core
{
	public class DatastoreFactory
	{
		public IAccessFactory Create()
		{
			var parameters = new SqlParamsArchiver(DEXISPreferences.Data.DataDirectory).Load();
			try
			{
				return SQLDataAccessFactory.Connect(parameters);
			}
			catch (DatastoreException)
			{
				// Datastore exceptions pass through unchanged; any other failure is wrapped with
				// the localized connection error text.
				throw;
			}
			catch (System.Exception e)
			{
				throw new DatastoreConnectionException(Resources.StringErrorConnectingToDataStore, e);
			}
		}
	}
}
