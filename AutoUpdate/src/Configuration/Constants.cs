/*
 * Defines the loader file extension that Updater treats as versioned.
 */
namespace AutoUpdate.Configuration
{
	public class Constants
	{
		//Loader extension
		public const string LOADER_EXTENSION = ".ldr";
		
		public Constants()
		{
		}
	}
}
