/*
 * Builds file-system paths for stored files from a root directory, an optional sub-root, an
 * optional image directory and an integer file ID, and creates or deletes the directories and
 * files those paths name. PathName, FilePathNoExtension, GetfullFileName and CreateImageDirectory
 * all build on the virtual RootPathName, so the group subclass changes every derived path by
 * overriding only that property. A writer can call VerifyDirectoryExistence, which needs the root
 * to exist and creates the sub-root, and then CreateImageDirectory before saving a file.
 */
using System.IO;
using RalraTra.DataLayer;

namespace RalraTra.SQLDataAccess
{
    class OnDrivePath : IOnDrivePath
    {
        public OnDrivePath(string imageRootDir, string imageDir, string subRootDir, int fileID)
        {
            _imageRootDir = imageRootDir;
            _imageDir = imageDir;
            _subRootDir = subRootDir;

            FileID = fileID;
        }

        public int FileID { get; set; }

        /// <summary>
        /// A null sub-root means the root itself; for example, root C:\img with sub-root archive
        /// gives C:\img\archive.
        /// </summary>
        public virtual string RootPathName
        {
            get
            {
                return _subRootDir == null ? _imageRootDir : Path.Combine(_imageRootDir, _subRootDir);
            }
        }

        public virtual string FileNameRoot
        {
            // Lowercase hex padded to eight digits: 255 gives 000000ff and -1 gives ffffffff.
            get { return FileID.ToString("x8"); }
        }

        public string PathName { get { return _imageDir != null ? Path.Combine(RootPathName, _imageDir) : RootPathName; } }

        public string FilePathNoExtension
        {
            get
            {
                return Path.Combine(PathName, FileNameRoot);
            }
        }

        /// <summary>
        /// Its argument order puts the sub-root before the image directory, unlike the constructor;
        /// the call below passes them in constructor order. A file that does not exist is skipped
        /// without error.
        /// </summary>
        public static void Delete(string imageRootDir, string subRootDir, string imageDir, int fileID, string extension)
        {
            var find = new OnDrivePath(imageRootDir, imageDir, subRootDir, fileID);

            string filename = find.GetfullFileName(extension);


            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
        }

        /// <summary>
        /// Path.ChangeExtension appends the extension after a dot: root C:\img, no sub-root, image
        /// dir thumbs, ID 255 and extension jpg give C:\img\thumbs\000000ff.jpg.
        /// </summary>
        public string GetfullFileName(string extension)
        {
            return Path.ChangeExtension(FilePathNoExtension, extension);
        }

        private string _imageRootDir;
        private string _imageDir;
        private string _subRootDir;

        public void CheckForRootDirectory()
        {
            if (!DoesRootDirectoryExist())
            {
                throw new DirectoryNotFoundException("Invalid root directory");
            }
        }

        /// <summary>
        /// Checks only the base root, not the sub-root or the image directory.
        /// </summary>
        public bool DoesRootDirectoryExist()
        {
            return System.IO.Directory.Exists(_imageRootDir);
        }

        /// <summary>
        /// Throws DirectoryNotFoundException when the base root is missing, so it only creates
        /// levels beneath an existing root; the image directory is left to CreateImageDirectory.
        /// </summary>
        public void VerifyDirectoryExistence()
        {
            CheckForRootDirectory();

            if (!System.IO.Directory.Exists(RootPathName))
            {
                System.IO.Directory.CreateDirectory(RootPathName);
            }
        }

        public string CreateImageDirectory()
        {
            // Same path as PathName; Directory.CreateDirectory also creates any missing parent
            // levels.
            string imagePath = _imageDir != null ? Path.Combine(RootPathName, _imageDir) : RootPathName;

            if (!Directory.Exists(imagePath))
            {
                Directory.CreateDirectory(imagePath);
            }

            return imagePath;
        }
    }

    /// <summary>
    /// Puts a sub-path derived from the group ID between the root and the image directory by
    /// overriding RootPathName; the base sub-root is always null here, so base.RootPathName is the
    /// plain root.
    /// </summary>
    internal class OnDriveGroupPath : OnDrivePath
    {
        private DataLayer.SubPathFromIntID _subPathFromID;

        public OnDriveGroupPath(string imageRootDir, string imageDir, int groupID, int fileID)
            : base(imageRootDir, imageDir, null, fileID)
        {
            _subPathFromID = new DataLayer.SubPathFromIntID(groupID);
            GroupID = groupID;
        }

        public int GroupID
        {
            get { return _subPathFromID.ID; }
            set { _subPathFromID.ID = value; }
        }

        public override string RootPathName { get { return Path.Combine(base.RootPathName, _subPathFromID.SubPath); } }

        public static void Delete(string imageRootDir, string imageDir, int groupID, int fileID, string extension)
        {
            var find = new OnDriveGroupPath(imageRootDir, imageDir, groupID, fileID);
            // Same path as GetfullFileName would build, with the group sub-path coming from the
            // overridden RootPathName.
            string filename = Path.ChangeExtension(find.FilePathNoExtension, extension);
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
        }
    }
}
