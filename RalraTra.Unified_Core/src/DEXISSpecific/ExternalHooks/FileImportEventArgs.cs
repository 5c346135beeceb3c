using System;
using ExternalCommand = RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections.ExternalApplicationSection.ExternalCommand;

namespace RalraTra.Unified_Core.DEXISSpecific.ExternalHooks
{
    /// <summary>
    /// The output files of an external program to import: the folder and the file pattern taken
    /// from the command's Output setting.
    /// </summary>
    public class FileImportEventArgs : EventArgs
    {
        public FileImportEventArgs(ExternalCommand command, string directory, string pattern)
        {
            Command = command;
            Directory = directory;
            Pattern = pattern;
        }

        public ExternalCommand Command { get; private set; }
        public string Directory { get; private set; }
        public string Pattern { get; private set; }
    }
}
