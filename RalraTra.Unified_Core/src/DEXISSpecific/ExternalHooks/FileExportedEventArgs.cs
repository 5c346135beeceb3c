using System;
using System.IO;

namespace RalraTra.Unified_Core.DEXISSpecific.ExternalHooks
{
	/// <summary>
	/// Exported File Event Arguments
	/// </summary>
	public class FileExportedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new FileExportedEventArgs with the specified file name and success state
		/// </summary>
		/// <param name="exportFile">The name of the file that was exported</param>
		/// <param name="success">If the export was successfully performed</param>
		public FileExportedEventArgs(string exportFile, bool success)
		{
			// Both values are set once here. The private setters keep them fixed for every handler
			// that receives this event.
			this.ExportedFile = exportFile;
			this.Success = success;
		}

		/// <summary>
		/// Gets the exported file name
		/// </summary>
		public string ExportedFile { get; private set; }

		/// <summary>
		/// Gets the success state of the export
		/// </summary>
		public bool Success { get; private set; }
	}
}
