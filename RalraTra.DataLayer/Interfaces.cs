/*
 * Declares the contracts the rest of the data layer is written against, with no behaviour of its
 * own. A caller starts from an IAccessFactory and takes one access object per record kind. The
 * SQL-backed access classes get their connection string, image root folder and person lock
 * provider through ISqlAccessFactory. Person lookups by id or external id take a PersonAccessType,
 * so opening a patient, provider or referrer record and locking it happen in one call;
 * IPersonLockProvider then extends and releases that lock. Files kept beside records are reached
 * through IAssocFile and its two sub-interfaces, and their folder through IOnDrivePath.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RalraTra.DataLayer
{
    /// <summary>
    /// Entry point to a datastore: one access object per kind of record.
    /// </summary>
    public interface IAccessFactory
    {
        IPatientAccess PatientAccess { get; }
        IStudyAccess StudyAccess { get; }
        ISeriesAccess SeriesAccess { get; }
        IVisualAccess VisualAccess { get; }
        IImageAccess ImageAccess { get; }
        IMovieAccess MovieAccess { get; }
        IPersonAccess PersonAccess { get; }
        IProviderAccess ProviderAccess { get; }
        IReferrerAccess ReferrerAccess { get; }
        IReportAccess ReportAccess { get; }
        IActivityLogAccess ActivityLogAccess { get; }
        IDBVersion SchemaVersion { get; }

        /// <summary>Name/value pairs that describe the connection, for system reports.</summary>
        IEnumerable<KeyValuePair<string, string>> Settings { get; }
    }

    /// <summary>
    /// What the SQL access classes need from their factory.
    /// </summary>
    public interface ISqlAccessFactory : IAccessFactory
    {
        /// <summary>
        /// Connection string the SQL access classes open their connections with.
        /// </summary>
        string ConnectStr { get; }
        /// <summary>
        /// Root folder, handed to the access classes through the factory, for the files kept beside
        /// records.
        /// </summary>
        string ImageRootDir { get; }
        /// <summary>
        /// Lock provider the SQL access classes reach through the factory to take the locks that a
        /// PersonAccessType other than None asks for.
        /// </summary>
        IPersonLockProvider PersonLockProvder { get; }
    }

    /// <summary>
    /// Multi-user locking of person records.
    /// </summary>
    public interface IPersonLockProvider
    {
        /// <summary>Takes a lock of the given kind, or describes the lock another owner holds.</summary>
        PersonLock AcquireLock(int personId, PersonAccessType accessType);

        /// <summary>Pushes the expiry of an owned lock forward; default(DateTime) when a given lock is not held (no lock, null, is no failure).</summary>
        DateTime ExtendLock(PersonLock personLock);

        /// <summary>
        /// Gives up a lock that AcquireLock returned; pair each acquired lock with one release once
        /// the caller is done with the record.
        /// </summary>
        void ReleaseLock(PersonLock personLock);

        /// <summary>
        /// Takes only a person id, so a caller that holds no PersonLock can still ask whether the
        /// record is locked.
        /// </summary>
        bool IsLocked(int personId);
    }

    /// <summary>
    /// Version numbers of the database schema plus a Guid naming the database instance, read
    /// through IAccessFactory.SchemaVersion.
    /// </summary>
    public interface IDBVersion
    {
        int Major { get; }
        int Minor { get; }
        int ServicePack { get; }
        Guid InstanceId { get; }
    }

    /// <summary>
    /// Operations shared by every kind of person record. Remove and Restore take the whole record
    /// rather than an id, and UpdateModifiedDate takes a nullable date.
    /// </summary>
    public interface IPersonAccess
    {
        void Restore(PersonData person);
        void Remove(PersonData person);
        void UpdateModifiedDate(PersonData person, DateTime? newModifiedDate);
    }

    /// <summary>
    /// Patient records come back whole as PatientData, as LockedPersonData for the locked ones, as
    /// id and modification date pairs, or narrow as INarrowPatientData for lists.
    /// </summary>
    public interface IPatientAccess
    {
        IEnumerable<PatientData> GetAllPatients();
        IEnumerable<PatientData> GetAllNonRemovedPatients();
        IEnumerable<PatientData> GetAllNonHiddenPatients();
        IEnumerable<LockedPersonData> GetAllLockedPatients();
        /// <summary>
        /// Returns only ids and modification dates, so a caller can find changed records without
        /// loading them; the id type is string here and Guid for reports.
        /// </summary>
        IEnumerable<IdAndModDate<string>> GetModifiedPatients(DateTime? newerThan);
        IEnumerable<PatientData> GetPatientsByReferrerID(int referrerId);
        IEnumerable<PatientData> GetPatientsByProviderID(int providerId);
        /// <summary>
        /// The access type decides whether the lookup also takes a lock of that kind; None reads
        /// without one (see PersonAccessType).
        /// </summary>
        PatientData GetPatientByID(int id, PersonAccessType accessType);
        PatientData GetPatientByExternalID(string externalId, PersonAccessType accessType);
        void AddPatient(PatientData newPatient);
        /// <summary>
        /// A second add path beside AddPatient; both take a PatientData that the caller built.
        /// </summary>
        void AddPatientReadOnly(PatientData newPatient);
        void UpdatePatient(PatientData patient);
        void DeletePatient(int key);
        int GetPatientCount(bool includeHidden);
        string GetNextExternalID();
        /// <summary>
        /// The narrow lookups serve patient lists. GetNarrowPatientsInRange returns up to count
        /// rows starting at startIndex. The index lookups take the same includeHidden flag and
        /// return an int?, so a caller must handle a missing position.
        /// </summary>
        IEnumerable<INarrowPatientData> GetAllNonRemovedNarrowPatients(DBName.NameType nameType);
        IEnumerable<INarrowPatientData> GetNarrowPatientsInRange(bool includeHidden, int startIndex, int count);
        int? GetNarrowPatientIndexById(bool includeHidden, int id);
        int? GetNarrowPatientIndexByExternalId(bool includeHidden, string externalId);
        int? GetNarrowPatientIndexByFullName(bool includeHidden, string fullName);
    }

    public interface IStudyAccess
    {
        IEnumerable<StudyData> GetAllStudies();
        IEnumerable<IdAndModDate<string>> GetModifiedStudies(DateTime? newerThan);
        IEnumerable<StudyData> GetAllStudiesForPatient(int patientId);
        IEnumerable<StudyData> GetStudiesByReferrerId(int referrerId);
        IEnumerable<StudyData> GetStudiesByProviderId(int providerId);
        StudyData GetStudyByID(int id);
        StudyData GetStudyByUID(string uid);
        void AddStudy(StudyData newStudy);
        void UpdateStudy(StudyData study);
        void DeleteStudy(int key);
        /// <summary>
        /// Unlike the other UpdateModifiedDate methods, newModifiedDate here defaults to null, so
        /// callers may leave it out.
        /// </summary>
        void UpdateModifiedDate(StudyData study, DateTime? newModifiedDate = null);
    }

    public interface ISeriesAccess
    {
        IEnumerable<SeriesData> GetAllSeries();
        IEnumerable<IdAndModDate<string>> GetModifiedSeries(DateTime? newerThan);
        IEnumerable<SeriesData> GetAllSeriesForStudy(int studyRecordId);
        SeriesData GetSeriesByID(int id);
        SeriesData GetSeriesByUID(string uid);
        void AddSeries(SeriesData newSeries);
        void UpdateSeries(SeriesData series);
        void DeleteSeries(int key);
        void UpdateModifiedDate(SeriesData series, DateTime? newModifiedDate);
    }

    public interface IVisualAccess
    {
        void Restore(VisualData visual);
        void Remove(VisualData visual);
        void UpdateModifiedDate(VisualData visual, DateTime? newModifiedDate);
    }

    /// <summary>
    /// Still images, returned either as full TwoDImageData or as NarrowImageData. Most queries come
    /// in both forms.
    /// </summary>
    public interface IImageAccess
    {
        IEnumerable<TwoDImageData> GetAllImages();
        IEnumerable<NarrowImageData> GetAllNarrowImages();
        IEnumerable<NarrowImageData> GetAllRemovedNarrowImages();
        IEnumerable<NarrowImageData> GetNonRemovedNarrowImagesForPatient(int patientId);
        IEnumerable<NarrowImageData> GetAllNarrowImagesForSeries(int seriesId);
        IEnumerable<NarrowImageData> GetNarrowImagesInCategoryByDate(int patientId, ImageCategory imageCategory);
        IEnumerable<TwoDImageData> GetAllImagesForPatient(int patientId);
        IEnumerable<TwoDImageData> GetNonRemovedImagesForPatient(int patientId);
        bool AreAnyImagesModifiedSinceDateForPatient(int patientId, DateTime modifiedDate);
        IEnumerable<TwoDImageData> GetAllImagesForSeries(int seriesId);
        TwoDImageData GetImageById(int id);
        TwoDImageData GetImageByUID(string uid);
        /// <summary>
        /// Takes the category as an int, while the ByDate lookups take ImageCategory; a caller
        /// casts the enum, which is stored as an int.
        /// </summary>
        int CountImagesForPatientInCategory(int patientId, int imageCategory);
        int CountHiddenImages();
        int CountHiddenImagesForPatient(int patientID);
        IEnumerable<TwoDImageData> GetImagesInCategoryByDate(int patientID, ImageCategory imageCategory);
        void DeleteImage(int key);
        /// <summary>
        /// Removed images come back as ids only, unlike the lookups that return records.
        /// </summary>
        IEnumerable<int> GetAllRemovedImages();
        IEnumerable<int> GetOldRemovedImages(int olderThan);
        IEnumerable<IdAndModDate<string>> GetModifiedImages(DateTime? newerThan);
        void UpdateImage(TwoDImageData image);
        void AddImage(TwoDImageData newImage);
        /// <summary>
        /// Writes one hash by record key without an UpdateImage of the whole record; the working
        /// hash has its own method.
        /// </summary>
        void UpdateImageSecurityHash(int key, string securityHash);
        void UpdateWorkingImageSecurityHash(int key, string workingSecurityHash);
    }

    /// <summary>
    /// Movies, with lookups that parallel those of IImageAccess but without a narrow form.
    /// </summary>
    public interface IMovieAccess
    {
        IEnumerable<MovieData> GetAllMovies();
        IEnumerable<MovieData> GetAllMoviesForPatient(int patientId);
        IEnumerable<MovieData> GetNonRemovedMoviesForPatient(int patientId);
        IEnumerable<MovieData> GetAllMoviesForSeries(int seriesId);
        IEnumerable<MovieData> GetAllMoviesForPatientByDate(int patientID);
        int CountHiddenMovies();
        int CountHiddenMoviesForPatient(int patientID);
        MovieData GetMovieById(int id);
        MovieData GetMovieByUID(string uid);
        void DeleteMovie(int key);
        IEnumerable<int> GetAllRemovedMovies();
        IEnumerable<int> GetOldRemovedMovies(int olderThan);
        IEnumerable<IdAndModDate<string>> GetModifiedMovies(DateTime? newerThan);
        void UpdateMovie(MovieData movie);
        void AddMovie(MovieData newMovie);
    }

    /// <summary>
    /// Providers and referrers follow the patient pattern: lookups by id or external id take a
    /// PersonAccessType, and GetNextExternalID returns a string id for a new record.
    /// </summary>
    public interface IProviderAccess
    {
        IEnumerable<ProviderData> GetAllProviders();
        ProviderData GetProviderByID(int id, PersonAccessType accessType);
        ProviderData GetProviderByExternalID(string externalID, PersonAccessType accessType);
        void DeleteProvider(int key);
        IEnumerable<IdAndModDate<string>> GetModifiedProviders(DateTime? newerThan);
        string GetNextExternalID();
        void UpdateProvider(ProviderData provider);
        void AddProvider(ProviderData newProvider);
    }

    public interface IReferrerAccess
    {
        IEnumerable<ReferrerData> GetAllReferrers();
        ReferrerData GetReferrerByID(int id, PersonAccessType accessType);
        ReferrerData GetReferrerByExternalID(string externalId, PersonAccessType accessType);
        void DeleteReferrer(int key);
        IEnumerable<IdAndModDate<string>> GetModifiedReferrers(DateTime? newerThan);
        string GetNextExternalID();
        void UpdateReferrer(ReferrerData referrer);
        void AddReferrer(ReferrerData newReferrer);
    }

    /// <summary>
    /// Reports can be found by int id or by Guid, and their change list is keyed by Guid rather
    /// than string.
    /// </summary>
    public interface IReportAccess
    {
        IEnumerable<ReportData> GetAllReports();
        IEnumerable<ReportData> GetAllReportsForPatient(int patientID);
        ReportData GetReportByID(int reportId);
        ReportData GetReportByGlobalID(Guid globalID);
        void AddReport(ReportData newReport);
        void UpdateModifiedDate(ReportData report, DateTime? newModifiedDate);
        void DeleteReport(int id);
        IEnumerable<IdAndModDate<Guid>> GetModifiedReports(DateTime? newerThan);
    }

    /// <summary>
    /// Activity log events; the range methods take a nullable date for each bound.
    /// </summary>
    public interface IActivityLogAccess
    {
        ActivityLogData GetLoggedEventByID(int id);
        ActivityLogData GetEventByGlobalID(Guid id);
        void AddActivity(ActivityLogData newEvent);
        void DeleteEventByID(int id);
        void DeleteEventsInRange(DateTime? startDate, DateTime? endDate);
        IEnumerable<ActivityLogData> GetAllEvents();
        IEnumerable<ActivityLogData> GetEventsInRange(DateTime? startDate, DateTime? endDate);
    }

    /// <summary>
    /// A file kept beside a record.
    /// </summary>
    public interface IAssocFile
    {
        /// <summary>
        /// Delete and CopyFromURI return a bool the caller must check; Exists can be asked before
        /// Read.
        /// </summary>
        bool Exists { get; }
        Stream Read();
        bool Delete();
        bool CopyFromURI(Uri path);
    }

    /// <summary>
    /// A file of fixed extension kept beside a record (audio, movie, report).
    /// </summary>
    public interface IAssociatedFile : IAssocFile
    {
        /// <summary>
        /// Unlike IAssociatedImage, the file has one fixed extension, so its URI is a property and
        /// Overwrite needs no format.
        /// </summary>
        Uri URI { get; }
        Stream Overwrite();
    }

    /// <summary>
    /// An image file kept beside a record, in whichever format it was written.
    /// </summary>
    public interface IAssociatedImage : IAssocFile
    {
        /// <summary>
        /// The image's format can vary. GetURI(extension) names the file for a given extension,
        /// Overwrite takes the FileFormat to write, and GetExtension and GetFileList report what is
        /// on the drive.
        /// </summary>
        Uri GetURI();
        Uri GetURI(string extension);
        Stream Overwrite(FileFormat fmt);
        string GetExtension();
        string[] GetFileList();
    }

    /// <summary>
    /// Where the files of one record lie on the drive.
    /// </summary>
    public interface IOnDrivePath
    {
        /// <summary>
        /// Location of one record's files, with a path given without extension because an
        /// associated image may be written in several formats; CreateImageDirectory returns a path
        /// as a string.
        /// </summary>
        string PathName { get; }
        string FileNameRoot { get; }
        string FilePathNoExtension { get; }
        string CreateImageDirectory();
    }

    /// <summary>
    /// The few patient fields a patient list shows.
    /// </summary>
    public interface INarrowPatientData
    {
        /// <summary>
        /// Only these fields are loaded for patient lists. Name is a single DBName, of the NameType
        /// passed to GetAllNonRemovedNarrowPatients.
        /// </summary>
        int Id { get; }
        string ExternalId { get; }
        bool Hidden { get; }
        DBName Name { get; }
        IAssociatedImage PatientImage { get; }
    }

    /// <summary>
    /// A provider or referrer as the editing dialogs see it.
    /// </summary>
    public interface IPhysician
    {
        /// <summary>
        /// ID and the two flags are read-only and every text field is settable, so one editing
        /// dialog can serve both providers and referrers through this interface.
        /// </summary>
        int ID { get; }
        string ExternalID { get; set; }
        string FirstName { get; set; }
        string MiddleName { get; set; }
        string LastName { get; set; }
        string Prefix { get; set; }
        string Suffix { get; set; }
        string Greeting { get; set; }
        string Initials { get; set; }
        string PracticeName { get; set; }
        string StreetAddress1 { get; set; }
        string StreetAddress2 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string Zip { get; set; }
        string Country { get; set; }
        string PhoneNumber { get; set; }
        string FaxNumber { get; set; }
        string EMail { get; set; }
        string LicenseNumber { get; set; }
        bool LogoExists { get; }
        bool ReadOnly { get; }
    }
}
