using System;
using System.IO;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects.ImageEditing
{
    /// <summary>
    /// An image file at a plain path outside the datastore, as the target of an export: the
    /// encoders write through it like through a datastore image file.
    /// </summary>
    public class ExportImageWriter : IAssociatedImage
    {
        private readonly string _path;

        public ExportImageWriter(string path)
        {
            _path = path;
        }

        public bool Exists
        {
            get { return File.Exists(_path); }
        }

        public Stream Read()
        {
            return File.OpenRead(_path);
        }

        public bool Delete()
        {
            if (!Exists) return false;
            File.Delete(_path);
            return true;
        }

        public bool CopyFromURI(Uri path)
        {
            File.Copy(path.LocalPath, _path, true);
            return true;
        }

        public Uri GetURI()
        {
            return new Uri(Path.GetFullPath(_path));
        }

        public Uri GetURI(string extension)
        {
            return new Uri(Path.GetFullPath(Path.ChangeExtension(_path, extension)));
        }

        public Stream Overwrite(FileFormat fmt)
        {
            return File.Create(_path);
        }

        public string GetExtension()
        {
            return Path.GetExtension(_path).TrimStart('.');
        }

        public string[] GetFileList()
        {
            return Exists ? new[] { _path } : new string[0];
        }
    }
}
