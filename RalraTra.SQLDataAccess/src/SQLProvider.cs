/*
 * Reads and writes provider records: each provider is a Person row joined to a Provider row, plus
 * a logo image stored as a file on disk. The public IProviderAccess methods hand their work to
 * private methods through a SqlCommandRunner retry wrapper, and each of those methods opens its
 * own connection. Reads build ProviderData from the joined rows and attach a person lock and an
 * image manager keyed by PersonID. Writes change the Person and Provider rows inside one
 * transaction. ImageFileManager finds a record's image under a root folder, the providers folder
 * and a file-name root, and matches any extension.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RalraTra.DataLayer;

namespace RalraTra.SQLDataAccess
{
    internal class SQLProvider : SqlPerson, IProviderAccess
    {
        /// <summary>
        /// Sub-folder under SqlAccessFactory.ImageRootDir for provider logos; BuildProvider,
        /// AddProviderInternal and DeleteProvider all pass it with a null subRootDir, so they
        /// address the same files.
        /// </summary>
        private const string ProvidersDir = "Providers";

        private readonly SqlCommandRunner _commandRunner;

        #region Construction
        public SQLProvider(ISqlAccessFactory sqlAccessFactory) : base(sqlAccessFactory)
        {
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, Logging_Core.LogManager.GetLogger(typeof(SQLProvider)));
        }
        #endregion

        #region IProviderAccess Members
        public IEnumerable<ProviderData> GetAllProviders()
        {
            // ToArray runs the lazy reader inside the retry wrapper, so the connection is opened,
            // read and closed there rather than when the caller enumerates.
            return _commandRunner.RunWithRetries(() => GetAllProvidersInternal().ToArray());
        }

        public ProviderData GetProviderByID(int id, PersonAccessType accessType)
        {
            return _commandRunner.RunWithRetries(() => GetProviderByIDInternal(id, accessType));
        }

        public ProviderData GetProviderByExternalID(string externalID, PersonAccessType accessType)
        {
            return _commandRunner.RunWithRetries(() => GetProviderByExternalIDInternal(externalID, accessType));
        }

        public void DeleteProvider(int key)
        {
            // A provider that is locked cannot be deleted: the check runs before anything is
            // removed, so neither the row nor the logo files change.
            if(SqlAccessFactory.PersonLockProvder.IsLocked(key))
                throw new Exception("Delete failed!  Lock violation.");
            DeletePerson(key);
            // The logo files go after the database delete; if DeletePerson throws, the files stay.
            ImageFileManager.Delete(SqlAccessFactory.ImageRootDir, SQLProvider.ProvidersDir, null, key);
        }

        public IEnumerable<IdAndModDate<string>> GetModifiedProviders(DateTime? newerThan)
        {
            // As in GetAllProviders, the array is built inside the wrapper because the internal
            // method is an iterator.
            return _commandRunner.RunWithRetries(() => GetModifiedProvidersInternal(newerThan).ToArray());
        }

        public string GetNextExternalID()
        {
            return _commandRunner.RunWithRetries(GetNextExternalIDInternal);
        }

        public void UpdateProvider(ProviderData provider)
        {
            _commandRunner.RunWithRetries(() => UpdateProviderInternal(provider));
        }

        public void AddProvider(ProviderData newProvider)
        {
            _commandRunner.RunWithRetries(() => AddProviderInternal(newProvider));
        }
        #endregion

        #region Convenience functions
        protected IdAndModDate<string> BuildIdAndModDate(IDataRecord dataRecord)
        {
            // PersonID must be non-null because of the direct cast, while ExternalID and
            // ModifiedDate may be DBNull.
            return new IdAndModDate<string>((int)dataRecord["PersonID"],
                ConvertFromDBNullValue<string>(dataRecord["ExternalID"]),
                ConvertFromDBNull2DateTime(dataRecord["ModifiedDate"]));
        }

        /// <summary>
        /// Creates a provider from a dataRecord
        /// </summary>
        protected ProviderData BuildProvider(IDataRecord dataRecord, PersonAccessType accessType)
        {
            // The provider's fields are split between the Provider row (ExternalID, PracticeName,
            // LicenseNum) and the Person row, which BuildPerson reads from the same joined record.
            var ret = ProviderData.Create();
            ret.PracticeData = PracticeData.Create();

            ret.ExternalId = ConvertFromDBNullValue<string>(dataRecord["ExternalID"]);
            ret.PracticeData.PracticeName = ConvertFromDBNullValue<string>(dataRecord["PracticeName"]);
            ret.PracticeData.LicenseNum = ConvertFromDBNullValue<string>(dataRecord["LicenseNum"]);
            ret.PracticeData.PersonData = BuildPerson(dataRecord);
            // No file is read here; the manager only records the path, which is worked out from
            // the person Id.
            ret.PracticeData.LogoImage = new ImageFileManager(SqlAccessFactory.ImageRootDir, SQLProvider.ProvidersDir, null, ret.PracticeData.PersonData.Id);
            // Each provider built from a row takes a lock of the requested access type, so a list
            // read through GetAllProviders asks for PersonAccessType.None on every row.
            ret.PracticeData.PersonData.Lock = SqlAccessFactory.PersonLockProvder.AcquireLock(ret.PracticeData.PersonData.Id, accessType);

            return ret;
        }
        #endregion

        #region Database Calls
        /// <summary>
        /// Iterator: nothing runs until enumeration, and the connection and reader stay open until
        /// enumeration ends or the enumerator is disposed.
        /// </summary>
        IEnumerable<ProviderData> GetAllProvidersInternal()
        {
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select * from Provider, Person where Provider.PersonID = Person.PersonID"))
            {
                command.Connection = connection;
                using (IDataReader reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                    {
                        yield return BuildProvider(reader, PersonAccessType.None);
                    }
            }
        }

        /// <summary>
        /// Returns null when no Provider row joins to the given PersonID; otherwise it builds from
        /// the first row only.
        /// </summary>
        private ProviderData GetProviderByIDInternal(int id, PersonAccessType accessType)
        {
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select * from Provider, Person where Provider.PersonID = Person.PersonID and person.PersonID = @PersonID"))
            {
                command.Connection = connection;
                command.Parameters.AddWithValue("@PersonID", id);
                using (IDataReader reader = command.ExecuteReader())
                    if (reader != null && reader.Read())
                        return BuildProvider(reader, accessType);
            }
            return null;
        }

        private ProviderData GetProviderByExternalIDInternal(string externalID, PersonAccessType accessType)
        {
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select * from Provider, Person where Provider.PersonID = Person.PersonID and ExternalID = @ExternalID"))
            {
                command.Connection = connection;
                // Only the first match is used if several providers share an ExternalID.
                command.Parameters.AddWithValue("ExternalID", externalID);
                using (IDataReader reader = command.ExecuteReader())
                    if (reader != null && reader.Read())
                        return BuildProvider(reader, accessType);
            }
            return null;
        }

        IEnumerable<IdAndModDate<string>> GetModifiedProvidersInternal(DateTime? newerThan)
        {
            // A null newerThan selects every provider; otherwise only rows whose ModifiedDate is
            // strictly later are returned, so a row stamped exactly at newerThan is left out.
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newerThan.HasValue ?
                "select Person.PersonID,ExternalID,ModifiedDate from Provider,Person where Provider.PersonID=Person.PersonID and ModifiedDate>@ModifiedDate" :
                "select Person.PersonID,ExternalID,ModifiedDate from Provider,Person where Provider.PersonID=Person.PersonID", connection))
            {
                if (newerThan.HasValue)
                    command.Parameters.AddWithValue("ModifiedDate", DbConvertNullableDateTime(newerThan));
                using (IDataReader reader = command.ExecuteReader())
                    while (reader != null && reader.Read())
                        yield return BuildIdAndModDate(reader);
            }
        }

        private string GetNextExternalIDInternal()
        {
            // The query takes the highest ExternalID that casts to bigint and adds one. Appending
            // '.0e0' makes isnumeric reject values that already hold a decimal point or an
            // exponent, and len<19 keeps values within bigint's digit range. Example: IDs "5",
            // "12" and "A7" give 13. With no matching rows, isnull turns the result into 0 + 1 =
            // "1".
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select isnull(max(cast(externalid as bigint)), 0) + 1 from provider where len(externalid)<19 and isnumeric(externalid+'.0e0')=1", connection))
            {
                return command.ExecuteScalar().ToString();
            }
        }

        void UpdateProviderInternal(ProviderData provider)
        {
            // Each call opens its own connection and transaction, so a repeated call starts clean.
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (SqlTransaction trans = connection.BeginTransaction())
            {
                try
                {
                    // The Person update runs first in the shared transaction and gets the lock
                    // provider, so a failure there rolls back before the Provider row is touched.
                    Update(provider.PracticeData.PersonData, connection, trans, SqlAccessFactory.PersonLockProvder);

                    var command = new SqlCommand("update Provider " +
                        "Set PracticeName = @PracticeName, " +
                        "LicenseNum = @LicenseNum, " +
                        "ExternalID = @ExternalID " +
                        "where PersonID = @PersonID", connection, trans);

                    command.Parameters.AddWithValue("@PersonID", provider.PracticeData.PersonData.Id);
                    // DBConvertNullableParam is applied to every nullable field so that null
                    // strings are written as database nulls.
                    command.Parameters.AddWithValue("@ExternalID", DBConvertNullableParam(provider.ExternalId));
                    command.Parameters.AddWithValue("@PracticeName", DBConvertNullableParam(provider.PracticeData.PracticeName));
                    command.Parameters.AddWithValue("@LicenseNum", DBConvertNullableParam(provider.PracticeData.LicenseNum));
                    command.ExecuteScalar();

                    trans.Commit();
                }
                catch
                {
                    // Any failure in either statement undoes both, and the exception is rethrown
                    // so that the caller's retry logic sees it.
                    trans.Rollback();
                    throw;
                }
            }
        }

        void AddProviderInternal(ProviderData newProvider)
        {
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (SqlTransaction trans = connection.BeginTransaction())
                try
                {
                    // Add runs first; the Provider insert below uses the PersonData.Id that is
                    // present after it returns.
                    Add(newProvider.PracticeData.PersonData, connection, trans);

                    var command = new SqlCommand("insert into Provider " +
                        "(PersonID, ExternalID, PracticeName, LicenseNum) values " +
                        "(@PersonID, @ExternalID, @PracticeName, @LicenseNum)", connection, trans);

                    command.Parameters.AddWithValue("@PersonID", newProvider.PracticeData.PersonData.Id);
                    command.Parameters.AddWithValue("@ExternalID", DBConvertNullableParam(newProvider.ExternalId));
                    command.Parameters.AddWithValue("@PracticeName", DBConvertNullableParam(newProvider.PracticeData.PracticeName));
                    command.Parameters.AddWithValue("@LicenseNum", DBConvertNullableParam(newProvider.PracticeData.LicenseNum));
                    command.ExecuteScalar();

                    // The manager is bound to the person Id. If the incoming object already has a
                    // logo file elsewhere, the first file found is copied into this provider's
                    // folder.
                    var manager = new ImageFileManager(SqlAccessFactory.ImageRootDir, SQLProvider.ProvidersDir, null, newProvider.PracticeData.PersonData.Id);
                    if (newProvider.PracticeData.LogoImage != null && newProvider.PracticeData.LogoImage.Exists)
                    {
                        manager.CopyFromURI(newProvider.PracticeData.LogoImage.GetURI());
                    }
                    // After the insert the object points at the stored copy in place of the source
                    // image.
                    newProvider.PracticeData.LogoImage = manager;
                    trans.Commit();

                    // Once the commit is done, the old lock is swapped for a ReadWrite lock on the
                    // stored Id, so the caller can go on to edit the new record.
                    SqlAccessFactory.PersonLockProvder.ReleaseLock(newProvider.PracticeData.PersonData.Lock);
                    newProvider.PracticeData.PersonData.Lock = SqlAccessFactory.PersonLockProvder.AcquireLock(newProvider.PracticeData.PersonData.Id, PersonAccessType.ReadWrite);
                    newProvider.PracticeData.PersonData.DbFactory = SqlAccessFactory;
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
        }
        #endregion
    }

    internal class ImageFileManager : IAssociatedImage, IAssocFile
    {
        private static readonly Logging_Core.ILog Log = Logging_Core.LogManager.GetLogger(typeof(ImageFileManager));

        /// <summary>
        /// Gives the folder (PathName), the file-name root (FileNameRoot) and the full path without
        /// an extension (FilePathNoExtension) that every method below builds on.
        /// </summary>
        protected readonly OnDrivePath _PathHandler;

        public ImageFileManager(string imageRootDir, string imageDir, string subRootDir, int fileID)
        {
            _PathHandler = new OnDrivePath(imageRootDir, imageDir, subRootDir, fileID);
        }

        public ImageFileManager(OnDrivePath pathHandler)
        {
            _PathHandler = pathHandler;
        }

        public bool Exists
        {
            // True when at least one file with the root name exists, whatever its extension.
            get { return GetFileList().Length > 0; }
        }

        public static void Delete(string imageRootDir, string imageDir, string subRootDir, int fileID)
        {
            var manager = new ImageFileManager(imageRootDir, imageDir, subRootDir, fileID);
            string[] files = manager.GetFileList();
            foreach (string file in files)
            {
                System.IO.File.Delete(file);
            }
        }

        /// <summary>
        /// Search errors are logged and give an empty array, as does a missing directory, so
        /// callers see "no image" and not an exception.
        /// </summary>
        public string[] GetFileList()
        {
            try
            {
                if (System.IO.Directory.Exists(_PathHandler.PathName))
                    return System.IO.Directory.GetFiles(_PathHandler.PathName, System.IO.Path.ChangeExtension(_PathHandler.FileNameRoot, "*"), System.IO.SearchOption.TopDirectoryOnly);
            }
            catch(Exception ex)
            {
                Log.Error(_PathHandler.PathName, ex);
            }
            return new string[0];
        }

        public Uri GetURI(string extension)
        {
            // Creates the folder so that the caller can write to the returned path; the file
            // itself is not created.
            _PathHandler.CreateImageDirectory();
            return new Uri(System.IO.Path.ChangeExtension(_PathHandler.FilePathNoExtension, extension));
        }

        public Uri GetURI()
        {
            string[] files = GetFileList();
            if (files.Length == 0)
            {
                return null;
            }
            // If several extensions exist, the first one returned by the directory search is used.
            return new Uri(files[0]);
        }

        public bool CopyFromURI(Uri path)
        {
            try
            {
                _PathHandler.CreateImageDirectory();
                string localPath = path.LocalPath;
                // A source whose extension FileExtensions does not recognise gives an empty string
                // and is refused without copying.
                string extension = FileExtensions.GetInternalExtension(localPath);
                if (string.Empty == extension)
                    return false;
                // The target keeps the source's extension and overwrites any existing file of that
                // name. Files with other extensions are left in place.
                System.IO.File.Copy(localPath, System.IO.Path.ChangeExtension(_PathHandler.FilePathNoExtension, extension), true);
            }
            catch (Exception)
            {
                // Any copy or directory error is reported only as false.
                return false; 
            }
            return true;
        }

        public bool Delete()
        {
            string[] fileList = GetFileList();
            if (fileList.Length == 0)
            {
                // False means there was nothing to delete; a failing File.Delete still throws.
                return false;
            }
            foreach (string file in fileList)
            {
                System.IO.File.Delete(file);
            }
            return true;
        }

        public System.IO.Stream Overwrite(FileFormat fmt)
        {
            // Every existing extension is removed first, so that only the newly written format
            // remains.
            Delete();
            _PathHandler.CreateImageDirectory();
            string fileName = System.IO.Path.ChangeExtension(_PathHandler.FilePathNoExtension, FileExtensions.GetExtension(fmt));
            // The caller owns the returned stream and must dispose it to release the file.
            return (System.IO.File.Create(fileName));
        }

        public System.IO.Stream Read()
        {
            try
            {
                string[] fileList = GetFileList();
                if (0 == fileList.Length)
                {
                    return null;
                }
                // The file is opened read-only and shares read access only, so writers are blocked
                // while the stream is open.
                return System.IO.File.Open(fileList[0], System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string GetExtension()
        {
            string[] fileList = GetFileList();
            // Gives an empty string when there is no image file, the same value CopyFromURI treats
            // as an unknown extension.
            return (0 == fileList.Length) ? string.Empty : FileExtensions.GetInternalExtension(fileList[0]);
        }
    }
}
