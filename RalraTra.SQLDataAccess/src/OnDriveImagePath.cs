namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// The files of one record: the image root, the folder of its kind, then the id as the file
    /// name.
    /// </summary>
    internal class OnDriveImagePath : OnDrivePath
    {
        public OnDriveImagePath(string imageRootDir, string imageDir, int fileId)
            : base(imageRootDir, imageDir, null, fileId)
        {
        }
    }
}
