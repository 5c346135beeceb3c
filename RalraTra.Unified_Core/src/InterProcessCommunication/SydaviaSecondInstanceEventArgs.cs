using System;

namespace RalraTra.Unified_Core.InterProcessCommunication
{

    /// <summary>
    /// Represents a notice from a secondary instance attempt to the primary instance of SYDAVIA.exe
    /// </summary>
    [Serializable]
    public class SydaviaSecondInstanceEventArgs : EventArgs
    {
        /// <summary>
        /// Create a new instance of <see cref="SydaviaSecondInstanceEventArgs"/>
        /// </summary>
        /// <param name="commandLine">The command line arguments for the second instance attempt.</param>
        public SydaviaSecondInstanceEventArgs(string[] commandLine)
        {
            // The array is kept as given, not copied; it may be null or empty when the second
            // launch had no arguments.
            CommandLine = commandLine;
        }

        /// <summary>
        /// Gets or sets the command line arguments for the second instance attempt
        /// </summary>
        public string[] CommandLine { get; private set; }
    }
}
