/*
 * Names a group's on-drive file with a caller-supplied file name instead of the base class's file
 * name root, and deletes that file under a chosen extension when it exists.
 */
using System.IO;

namespace RalraTra.SQLDataAccess
{
    internal class OnDriveGroupNamePath : OnDriveGroupPath
    {
        private readonly string _fileNameRoot;

        public OnDriveGroupNamePath(string imageRootDir, string imageDir, int groupID, string fileName)
            : base(imageRootDir, imageDir, groupID, 0)
        {
            _fileNameRoot = fileName;
        }

        public override string FileNameRoot
        {
            get
            {
                return _fileNameRoot;
            }
        }

        /// <summary>
        /// The path is rebuilt from the same four values a constructor would get, so deleting needs
        /// no existing instance.
        /// </summary>
        public static void Delete(string imageRootDir, string imageDir, int groupID, string fileName, string extension)
        {
            var pathContainer = new OnDriveGroupNamePath(imageRootDir, imageDir, groupID, fileName);
            // Path.ChangeExtension replaces any extension the path already ends with, or appends
            // the given one.
            var currentPathName = Path.ChangeExtension(pathContainer.FilePathNoExtension, extension);

            // A missing file is skipped, so deleting a file that was never written does nothing.
            if (File.Exists(currentPathName))
            {
                File.Delete(currentPathName);
            }
        }
    }
}
