/*
 * Keeps a PatChgComm directory under the data directory in which each file, named by a patient ID,
 * marks that patient as changed. CreatePatChgFile creates the file or refreshes its write time.
 * AgeOutPatients deletes files last accessed more than 673 seconds ago, and GetPatientID recovers
 * the ID from a file path. Failures in setup and in per-file work are logged rather than thrown.
 */
using System;
using RalraTra.Logging_Core;
using System.IO;

namespace RalraTra.BusinessObjects
{
	internal sealed class PatChangeFileManager
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(PatChangeFileManager));

		private string _notificationPath;

		public PatChangeFileManager(string dataDirectory)
		{
			try
			{
				NotificationPath = Path.Combine(dataDirectory, "PatChgComm");
				Directory.CreateDirectory(NotificationPath);
			}
			catch (Exception exception)
			{
				Log.Error("An error occurred setting up the notification path", exception);
			}
		}

		public string NotificationPath
		{
			get { return _notificationPath; }
			private set { _notificationPath = value; }
		}

		public static string GetPatientID(string filePath)
		{
			return Path.GetFileNameWithoutExtension(filePath);
		}

		public void AgeOutPatients()
		{
			string[] files = Directory.GetFiles(NotificationPath);

			foreach (var file in files)
			{
				try
				{
					var fileInfo = new FileInfo(file);
					// For example, a file last accessed 700 seconds ago is deleted and one
					// accessed 600 seconds ago is kept; a failure on one file is logged and the
					// loop moves on.
					if ((DateTime.UtcNow - fileInfo.LastAccessTimeUtc).TotalSeconds > 673d)
						fileInfo.Delete();
				}
				catch (Exception exception)
				{
					Log.Error("An exception was thrown Ageing out the patient notification file", exception);
				}
			}
		}

		public void CreatePatChgFile(string patID)
		{
			string patFile = Path.Combine(NotificationPath, patID);
			try
			{
				var fileInfo = new FileInfo(patFile);
				if (fileInfo.Exists)
				{
					if (fileInfo.IsReadOnly)
						fileInfo.IsReadOnly = false;
					File.SetLastWriteTimeUtc(patFile, DateTime.UtcNow);
				}
				else
					File.Create(patFile).Close();
			}
			catch (Exception exception)
			{
				Log.Error("An exception was thrown creating the patient notification file", exception);
			}
		}
	}
}
