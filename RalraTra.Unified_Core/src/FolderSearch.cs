namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Class that holds data used to search through Destination tab files or folders.
    /// </summary>
    public class FolderSearch
    {
        public FolderSearch(bool mustMatch, string folderName)
        {
            MustMatch = mustMatch;
            FolderName = folderName;
            // Every search starts unmatched. The caller sets FoundMatch once a file or folder
            // matches FolderName.
            FoundMatch = false;
        }

        // Public Properties
        public bool MustMatch { get; private set; }

        public string FolderName { get; private set; }
        public bool FoundMatch { get; set; }
    }
}
