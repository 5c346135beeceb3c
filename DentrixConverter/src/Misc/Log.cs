using System;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Threading;

namespace DentrixConverter.Misc
{
    /// <summary>
    /// Serializes appends to one log file in the working directory; failures are swallowed so
    /// logging never throws to the caller.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// An unnamed Mutex is local to this process, so it orders writers within it but not across
        /// separate processes.
        /// </summary>
        private static Mutex LogMutex;

        // Lock the I/O
        private static bool Lock()
        {
            bool ret = false;
            try
            {
                // Lazy creation is unguarded, so two threads hitting the first write at once may
                // each create a Mutex.
                if (LogMutex == null) LogMutex = new Mutex();
            }
            catch { LogMutex = null; }
            try
            {
                // If no mutex exists or waiting fails, Lock returns false and Write silently drops
                // the message.
                if (LogMutex != null) ret = LogMutex.WaitOne();
            }
            catch { ret = false; }
            return ret;
        }

        // Unlock the I/O
        private static void Unlock()
        {
            try
            {
                if (LogMutex != null) LogMutex.ReleaseMutex();
            }
            catch { }
        }

        /// <summary>
        /// Appends strMessage to the log file. If the file does not exists it will be created.
        /// Multiple threads can use the same log file.
        /// If strMessage is null or empty the function will not do anything.
        /// </summary>
        public static void Write(String strMessage)
        {
            if (Lock())
            {
                if (String.IsNullOrEmpty(strMessage))
                {
                    // The mutex must be released on this early return, or every later write would
                    // block.
                    Unlock();
                    return;
                }

                ArrayList logMsgArr;
                TextWriter logFile = null;

                try
                {
                    logMsgArr = 
                        new ArrayList {
                           DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", new CultureInfo("en-us")) + " - " + strMessage };

                    // The path is rebuilt on each call from the current directory, so changing it
                    // mid-run splits the log across files.
                    logFile = new StreamWriter(
                        string.Format((Directory.GetCurrentDirectory() + "\\DentrixtoDEX.log")),
                        true);
                    for (int i = 0; i < logMsgArr.Count; i++)
                    {
                        logFile.WriteLine((String)logMsgArr[i]);
                    }
                    logFile.Flush();
                }
                catch { logMsgArr = null; }
                finally
                {
                    if (logFile != null) logFile.Close();
                    // Runs even when the write fails, keeping the mutex from staying held.
                    Unlock();
                }
            } //end if lock
        } //end write
    } //end class log
} //end namespace
