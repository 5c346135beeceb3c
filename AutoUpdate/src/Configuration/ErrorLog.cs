/*
 * Appends exception details to a text log in the application folder, but only while
 * ConfigurationControl's EnableErrorLog flag is set. Any failure while writing the log is
 * swallowed, so logging never throws back to the caller.
 */
using System;
using System.IO;

namespace AutoUpdate.Configuration
{
	public class ErrorLog
	{
		static string _ErrorLogFileName = "ErrorLog.txt";

		public static void AddToLocalErrorLog(string sAppPath, string sClassName, string sMethod, Exception e)
		{
			if(ConfigurationControl.instance.EnableErrorLog == true)
			{
				// sAppPath is joined without a separator, so it must already end with one.
				string fullpath = sAppPath + _ErrorLogFileName;
				try
				{
					if (!System.IO.File.Exists(fullpath))
					{
						System.IO.File.Create(fullpath).Close();
					}
		
					//create error message to log
					string errlogmsg;
	
					// The trailing blank line keeps successive entries visually separated in the
					// file.
					errlogmsg = "Date:\t\t" + System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString() + System.Environment.NewLine +
						"Message:\t" + e.Message + System.Environment.NewLine +
						"Class:\t\t" + sClassName + System.Environment.NewLine +
						"Method:\t\t" + sMethod + System.Environment.NewLine +
						"Exception:\t" + e.GetBaseException() + System.Environment.NewLine +
						System.Environment.NewLine;
		    
					// Passing true appends to earlier entries instead of overwriting the file.
					System.IO.StreamWriter mysr = new System.IO.StreamWriter(fullpath, true);
					mysr.Write(errlogmsg);
					mysr.Flush();
					mysr.Close();
				}
				catch (System.Exception){}
			}
		}
	}
}
