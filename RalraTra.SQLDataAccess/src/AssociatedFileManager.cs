/*
 * Manages one file on disk whose location comes from a root directory, an image directory and a
 * numeric id, plus a caller-chosen extension. Each member rebuilds the full path from the path
 * handler and the stored extension, so nothing else is cached. Overwrite and CopyFromURI create
 * the image directory before writing. Read, Delete and CopyFromURI report failure by returning
 * null or false rather than throwing.
 */
using System;
using System.IO;
using RalraTra.DataLayer;

namespace RalraTra.SQLDataAccess
{
    internal class AssociatedFileManager : IAssociatedFile, IAssocFile
    {
        public AssociatedFileManager(string imageRootDir, string imageDir, int fileId, string fileExtension)
        {
            _fileExt = fileExtension;
            _pathHandler = new OnDriveImagePath(imageRootDir, imageDir, fileId);
        }

        public Uri URI
        {
            get
            {
                return new Uri(FullPathName);
            }
        }

        public bool Exists
        {
            get
            {
                return File.Exists(FullPathName);
            }
        }

        protected string FullPathName
        {
            get
            {
                // Path.ChangeExtension replaces any extension already on the handler's path, and a
                // null extension removes it.
                return Path.ChangeExtension(_pathHandler.FilePathNoExtension, _fileExt);
            }
        }

        public static void Delete(string imageRootDir, string imageDir, int fileId, string fileExt)
        {
            new AssociatedFileManager(imageRootDir, imageDir, fileId, fileExt).Delete();
        }

        public Stream Overwrite()
        {
            //  blows out if we don't have a directory where the image is located.  This should be okay since we are overwriting anyway	
            string subDir = _pathHandler.CreateImageDirectory();
            // When FullPathName is rooted, Path.Combine returns it unchanged, so subDir only
            // matters for a relative path.
            string path = Path.Combine(subDir, FullPathName);
            return File.Create(path);
        }


        public Stream Read()
        {
            try
            {
                return File.Open(FullPathName, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                // Any failure to open, including a missing file, yields null, so callers must
                // check for null.
                return null;
            }
        }

        public bool Delete()
        {
            string target = FullPathName;
            if (File.Exists(target))
            {
                try
                {
                    File.Delete(target);
                }
                catch
                {
                    return false;
                }
            }

            // A file that was never there counts as deleted.
            return true;
        }

        public bool CopyFromURI(Uri path)
        {
            try
            {
                _pathHandler.CreateImageDirectory();
                // File.Copy does not overwrite, so an existing target makes this return false.
                File.Copy(path.LocalPath, FullPathName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private readonly string _fileExt;
        private readonly IOnDrivePath _pathHandler;
    }


}
