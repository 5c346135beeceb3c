using System;
using System.IO;
using RalraTra.DataLayer;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// This is a file retriever class that opens a datastore_version_files
    /// associated with a given object.  It works by using the objects GUID to find
    /// the file in a directory path that matches the GUID setup by
    /// SQLVersionMap.
    /// </summary>
    internal class AssociatedImgFileManager : IAssociatedImage, IAssocFile
    {
        protected readonly IOnDrivePath _PathHandler;

        /// <summary>
        /// Constructs an AssociatedImgFileManager.
        /// </summary>
        /// <param name="imageRootDir">string.</param>
        /// <param name="subDir">string.</param>
        /// <param name="fileID">int.</param>
        public AssociatedImgFileManager(string imageRootDir, string subDir, int fileID) 
        {
            _PathHandler = new OnDriveImagePath(imageRootDir, subDir, fileID);
        }

        /// <summary>
        /// True when at least one file of any extension exists for this record; a failure listing
        /// the directory counts as not existing.
        /// </summary>
        public bool Exists
        {
            get { return GetFileList().Length > 0;}
        }

        /// <summary>
        /// Remove the passed in file from the disk.
        /// </summary>
        /// <param name="imageRootDir">string.</param>
        /// <param name="subDir">string.</param>
        /// <param name="fileID">int.</param>
        public static void Delete(string imageRootDir, string subDir, int fileID)
        { 
            var image = new AssociatedImgFileManager(imageRootDir, subDir, fileID);
            string[] files = image.GetFileList();
            foreach( string file in files )
            {
                File.Delete( file );                
            }
        }

        /// <summary>
        /// Returns an empty string array if we have an exception retrieving the files.
        /// </summary>
        public string[] GetFileList()
        {
            try
            {
                // Matches the root name with any extension, so a record whose image was stored as
                // different formats over time returns all of them, in no guaranteed order.
                return Directory.GetFiles(_PathHandler.PathName, Path.ChangeExtension(_PathHandler.FileNameRoot,"*"),SearchOption.TopDirectoryOnly);
            }
            catch (Exception)
            {
                // A missing directory or any I/O error yields an empty list, so callers treat it
                // as no files.
                return new string[0];
            }
        }

        /// <summary>
        /// Create an Uri to an all on-drive image file or an all-off drive image file.
        /// </summary>
        /// <param name="extension">file extension to use for the image file. Do not include the '.'</param>
        public Uri GetURI(string extension)
        {
            _PathHandler.CreateImageDirectory();
            return new Uri( Path.ChangeExtension(_PathHandler.FilePathNoExtension,extension));
        }

        /// <summary>
        /// Attempt to locate a valid version file(for this imagemanager) and return its URI.
        /// In the event a valid file can't be found, return the URI for a target file that
        /// should be overwritten with image data.
        /// </summary>
        /// <returns>Uri.</returns>
        public Uri GetURI()
        {
            string[] files = GetFileList();
            if (files.Length == 0)
            {
                // No file exists yet, so this Uri keeps the "*" wildcard extension and does not
                // point at a real file.
                return new Uri(Path.Combine(_PathHandler.PathName, Path.ChangeExtension(_PathHandler.FileNameRoot, "*")));
            }
            else return new Uri(files[0]);
        }

        /// <summary>
        /// Copy given on-drive file to our storage. Files are identified by their extension.
        /// </summary>
        /// <param name="path">Uri.</param>
        /// <returns>bool.</returns>
        public bool CopyFromURI(Uri path)
        {
            try
            {
                _PathHandler.CreateImageDirectory();
                string sourcename = path.LocalPath;
                string extension = FileExtensions.GetInternalExtension(sourcename);
                // Sources whose extension has no internal mapping are refused rather than copied
                // under an unknown extension.
                if( string.Empty == extension) return false;

                // File.Copy does not overwrite; if a file with this extension already exists, the
                // exception becomes a false result.
                File.Copy(sourcename, Path.ChangeExtension(_PathHandler.FilePathNoExtension, extension));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool Delete()
        {
            var files = GetFileList();
            if (files.Length == 0)
            {
                return false;
            }
            else
            {
                foreach(var file in files)
                {
                    File.Delete(file);
                }
                return true;
            }
        }
        

        public Stream Overwrite(FileFormat fmt)
        {
            // Removes all existing extensions first, so after writing only one file remains and
            // GetFileList finds the new format.
            Delete();
            _PathHandler.CreateImageDirectory();
            var filePath = Path.ChangeExtension(_PathHandler.FilePathNoExtension, FileExtensions.GetExtension(fmt));
            // The caller owns the returned stream and must dispose it for the file to be complete
            // and unlocked.
            return File.Create(filePath);
        }

        /// <summary>
        /// Retrieves a FileStream stream open for read access from the path.
        /// </summary>
        /// <returns>FileStream open for read, null if the file does not exist.</returns>
        public Stream Read()
        {
            try
            {
               var files = GetFileList();
                if (files.Length == 0)
                {
                    return null;   
                }

                // FileShare.Read lets other readers open the file at the same time but blocks
                // writers while the stream is open.
                return File.Open(files[0], FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception)
            {
                return null;
            }
        }


        public string GetExtension()
        {
            var files = GetFileList();
            // With several files, the extension of the first one listed is returned.
            if (files.Length == 0) return string.Empty;
            return FileExtensions.GetInternalExtension(files[0]);
        }
    }
}
