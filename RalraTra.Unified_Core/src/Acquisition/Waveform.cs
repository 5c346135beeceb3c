/*
 * Drives one Windows MCI waveaudio device through text command strings, so the host can record,
 * play, edit and save WAV audio. Every command is sent to the fixed alias, so only one device can
 * be open at a time, and OpenExistingWav or OpenNewWav must succeed before the other commands have
 * anything to act on. Each command stores its MCI result code in the shared _lastError, which
 * GetLastError later turns into text. Both open paths switch the time format to milliseconds, so
 * the positions used by Seek and Delete and the values from the status getters are all in
 * milliseconds.
 */
using System;
using System.Text;
using RalraTra.Unified_Core.WinAPI;

namespace RalraTra.Unified_Core.Acquisition
{
    public static class Waveform
    {
        public enum StatusMode
        {
            None,
            Stopped,
            Playing,
            Recording
        }

        /// <summary>
        /// Every command string names this alias, so opening a second file under it needs Close
        /// first.
        /// </summary>
        private const string Alias = "AudioFile";

        /// <summary>
        /// Holds the code from the most recent MCI call, with zero meaning success; each command
        /// overwrites it.
        /// </summary>
        private static int _lastError;

        #region -- Public Functions --

        /// <summary>
        /// GetLastError
        /// </summary>
        /// <param name="errorString"></param>
        /// <returns></returns>
        public static bool GetLastError(out string errorString)
        {
            // Looks up the text for the stored code and then replaces _lastError with the lookup's
            // own return value, so the result reports whether that lookup returned nonzero, not
            // the original command's outcome.
            var buffer = new StringBuilder(256);
            _lastError = WinMM.mciGetErrorString(_lastError, buffer, buffer.Capacity);
            errorString = buffer.ToString();
            return _lastError != 0;
        }

        /// <summary>
        /// OpenExistingWav
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool OpenExistingWav(string filename)
        {
            var buffer = new StringBuilder(256);
            // MCI command strings are split on spaces, so the 8.3 short form keeps a path that
            // contains spaces in one token.
            Kernel32.GetShortPathName(filename, buffer, buffer.Capacity);

            const string format1 = "open {0} type waveaudio alias {1}";
            if (!SendMciString(format1, buffer.ToString(), Alias))
                return false;

            // If this step fails the method returns false, but the device stays open under the
            // alias and still needs Close.
            const string format2 = "set {0} time format milliseconds";
            return SendMciString(format2, Alias);
        }

        /// <summary>
        /// OpenNewWav
        /// </summary>
        /// <returns></returns>
        public static bool OpenNewWav()
        {
            // Opens an empty waveaudio device with no file behind it, which Record fills and Save
            // writes out.
            const string format1 = "open new type waveaudio alias {0}";
            if (!SendMciString(format1, Alias))
                return false;

            const string format2 = "set {0} time format milliseconds";
            return SendMciString(format2, Alias);
        }

        /// <summary>
        /// Close
        /// </summary>
        /// <returns></returns>
        public static bool Close()
        {
            return SendMciString("close {0}", Alias);
        }

        /// <summary>
        /// Play
        /// </summary>
        /// <returns></returns>
        public static bool Play()
        {
            return SendMciString("play {0}", Alias);
        }

        /// <summary>
        /// Pause
        /// </summary>
        /// <returns></returns>
        public static bool Pause()
        {
            return SendMciString("pause {0}", Alias);
        }

        /// <summary>
        /// Resume
        /// </summary>
        /// <returns></returns>
        public static bool Resume()
        {
            return SendMciString("resume {0}", Alias);
        }

        /// <summary>
        /// Record
        /// </summary>
        /// <returns></returns>
        public static bool Record()
        {
            return SendMciString("record {0}", Alias);
        }

        /// <summary>
        /// Stop
        /// </summary>
        /// <returns></returns>
        public static bool Stop()
        {
            return SendMciString("stop {0}", Alias);
        }

        /// <summary>
        /// Seek
        /// </summary>
        /// <param name="seekPosition"></param>
        /// <returns></returns>
        public static bool Seek(int seekPosition)
        {
            // For example Seek(1500) sends "seek AudioFile to 1500", which is 1.5 seconds in
            // because of the millisecond time format.
            return SendMciString("seek {0} to {1}", Alias, seekPosition.ToString());
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="endPosition"></param>
        /// <returns></returns>
        public static bool Delete(int startPosition, int endPosition)
        {
            // For example Delete(1000, 2500) sends "delete AudioFile from 1000 to 2500", cutting
            // the span from 1.0 to 2.5 seconds.
            return SendMciString("delete {0} from {1} to {2}", Alias, startPosition.ToString(), endPosition.ToString());
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool Save(string filename)
        {
            var buffer = new StringBuilder(256);
            Kernel32.GetShortPathName(filename, buffer, buffer.Capacity);

            // Uses the same short-path conversion as opening; a file that does not exist yet has
            // no short path, so the full name is passed in quotes instead.
            var path = buffer.Length == 0 ? "\"" + filename + "\"" : buffer.ToString();
            return SendMciString("save {0} {1}", Alias, path);
        }

        /// <summary>
        /// GetStatusMode
        /// </summary>
        /// <returns></returns>
        public static StatusMode GetStatusMode()
        {
            // A failed query and any reply other than the three below, such as a paused device,
            // both give None.
            var result = StatusMode.None;

            string statusString;
            if (GetStatus("mode", out statusString))
            {
                switch (statusString)
                {
                    case "stopped":
                        result = StatusMode.Stopped;
                        break;

                    case "playing":
                        result = StatusMode.Playing;
                        break;

                    case "recording":
                        result = StatusMode.Recording;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// GetStatusLength
        /// </summary>
        /// <returns></returns>
        public static int GetStatusLength()
        {
            string statusString;
            // Gives 0 when the query fails, which is the same value an empty recording gives;
            // int.Parse throws if the reply is not a whole number.
            return GetStatus("length", out statusString) ? int.Parse(statusString) : 0;
        }

        /// <summary>
        /// GetStatusPosition
        /// </summary>
        /// <returns></returns>
        public static int GetStatusPosition()
        {
            string statusString;
            return GetStatus("position", out statusString) ? int.Parse(statusString) : 0;
        }

        #endregion -- Public Functions --

        #region -- Private Functions --

        /// <summary>
        /// GetStatus 
        /// </summary>
        /// <param name="statusType"></param>
        /// <param name="statusString"></param>
        /// <returns></returns>
        private static bool GetStatus(string statusType, out string statusString)
        {
            // For example GetStatus("length", ...) sends "status AudioFile length" and receives
            // the length as text.
            var finalString = string.Format("status {0} {1}", Alias, statusType);

            // The reply text is written into this 256-character buffer, unlike plain commands,
            // which pass no buffer.
            var buffer = new StringBuilder(256);
            _lastError = WinMM.mciSendString(finalString, buffer, buffer.Capacity, IntPtr.Zero);
            statusString = buffer.ToString();
            return (_lastError == 0);
        }

        /// <summary>
        /// SendMciString
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static bool SendMciString(string format, params string[] args)
        {
            var finalString = string.Format(format, args);

            // No reply buffer is passed, so plain commands report only through the result code.
            _lastError = WinMM.mciSendString(finalString, IntPtr.Zero, 0, IntPtr.Zero);
            return (_lastError == 0);
        }

        #endregion -- Private Functions --
    }
}
