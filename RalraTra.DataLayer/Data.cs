/*
 * Plain data holders for the imaging database: persons and the patient, practice, provider and
 * referrer records built on them, plus studies, series, visuals, captures, 2D images, movies,
 * reports and activity log rows. Create methods set only some parts; CreateAll methods also build
 * the nested parts, and the person-based ones put the datastore factory on the inner PersonData.
 * PatientData, ProviderData and ReferrerData derive from ChangeNotifier, so their field-backed
 * setters call the one registered callback after each assignment. The Narrow types have private
 * setters and are filled only through their Create method.
 */
using System;
using System.Collections.Generic;

namespace RalraTra.DataLayer
{
    /// <summary>
    /// Lets a business object hear about edits made on a data object it holds.
    /// </summary>
    public abstract class ChangeNotifier
    {
        /// <summary>
        /// Only one callback is kept: SetOnChanged replaces any earlier one, and passing null turns
        /// notification off.
        /// </summary>
        private Action _onChanged;

        public void SetOnChanged(Action onChanged)
        {
            _onChanged = onChanged;
        }

        protected void NotifyChanged()
        {
            // With no callback set, edits pass silently.
            if (_onChanged != null)
                _onChanged();
        }
    }

    public class PersonData : IDisposable
    {
        public int Id { get; set; }
        public string Ssn { get; set; }
        public bool Removed { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public IDictionary<DBName.NameType, DBName> Names { get; set; }
        public IDictionary<string, DBAddress> Addresses { get; set; }
        public IDictionary<string, string> PhoneNumbers { get; set; }
        public IDictionary<string, string> EMailAddresses { get; set; }
        public PersonLock Lock { get; set; }
        public IAccessFactory DbFactory { get; set; }

        /// <summary>
        /// All four collections start empty rather than null; Lock and DbFactory stay null until
        /// set.
        /// </summary>
        public static PersonData Create()
        {
            return new PersonData
            {
                Names = new Dictionary<DBName.NameType, DBName>(),
                Addresses = new Dictionary<string, DBAddress>(),
                PhoneNumbers = new Dictionary<string, string>(),
                EMailAddresses = new Dictionary<string, string>()
            };
        }

        /// <summary>
        /// Gives back the lock this record holds, if the datastore handed one out.
        /// </summary>
        public void Dispose()
        {
            // The as cast yields null for any factory that is not an ISqlAccessFactory, and then
            // no release takes place.
            var sqlFactory = DbFactory as ISqlAccessFactory;
            // A lock held by another owner (OwnsLock false) is only dropped here, never released.
            if (Lock != null && Lock.OwnsLock && sqlFactory != null && sqlFactory.PersonLockProvder != null)
                sqlFactory.PersonLockProvder.ReleaseLock(Lock);
            // The lock is cleared in every case, so a second Dispose does nothing.
            Lock = null;
        }
    }

    /// <summary>
    /// The lock state of a person record as the reader sees it: a lock it owns, or the lock
    /// another owner holds (then OwnsLock is false).
    /// </summary>
    public class PersonLock
    {
        public PersonLock(int lockId, int personId, PersonAccessType accessType, string lockOwnedBy, bool ownsLock, DateTime expires)
        {
            LockId = lockId;
            PersonId = personId;
            AccessType = accessType;
            LockOwnedBy = lockOwnedBy;
            OwnsLock = ownsLock;
            Expires = expires;
        }

        public int LockId { get; private set; }
        public int PersonId { get; private set; }
        public PersonAccessType AccessType { get; private set; }
        public string LockOwnedBy { get; private set; }
        public bool OwnsLock { get; private set; }
        /// <summary>
        /// Expires is the only value that can change after construction.
        /// </summary>
        public DateTime Expires { get; set; }
    }

    /// <summary>
    /// One row of the person lock table.
    /// </summary>
    public class LockedPersonData
    {
        public int Id { get; set; }
        public string OwnerId { get; set; }
        public DateTime Expires { get; set; }
    }

    public class PatientData : ChangeNotifier
    {
        private string _externalId;
        private bool _hidden;
        private DBDate? _dateOfBirth;
        private bool? _sex;
        private string _comments;
        private int? _defaultReferrerId;
        private int? _defaultProviderId;
        private Relationship _insuredRelationship;
        private string _insuredId;
        private string _payorId;
        private string _payorName;

        /// <summary>
        /// These four do not notify: replacing them, or editing through them, calls no callback.
        /// </summary>
        public PersonData PersonData { get; set; }
        public DBSettings Settings { get; set; }
        public DBName InsuredName { get; set; }
        public IAssociatedImage PatientImage { get; set; }

        /// <summary>
        /// Each setter notifies even when the value does not change; for example, setting Hidden to
        /// false when it is already false still calls the callback.
        /// </summary>
        public string ExternalId { get { return _externalId; } set { _externalId = value; NotifyChanged(); } }
        public bool Hidden { get { return _hidden; } set { _hidden = value; NotifyChanged(); } }
        public DBDate? DateOfBirth { get { return _dateOfBirth; } set { _dateOfBirth = value; NotifyChanged(); } }
        /// <summary>true male, false female, null not given.</summary>
        public bool? Sex { get { return _sex; } set { _sex = value; NotifyChanged(); } }
        public string Comments { get { return _comments; } set { _comments = value; NotifyChanged(); } }
        public int? DefaultReferrerId { get { return _defaultReferrerId; } set { _defaultReferrerId = value; NotifyChanged(); } }
        public int? DefaultProviderId { get { return _defaultProviderId; } set { _defaultProviderId = value; NotifyChanged(); } }
        public Relationship InsuredRelationship { get { return _insuredRelationship; } set { _insuredRelationship = value; NotifyChanged(); } }
        public string InsuredId { get { return _insuredId; } set { _insuredId = value; NotifyChanged(); } }
        public string PayorId { get { return _payorId; } set { _payorId = value; NotifyChanged(); } }
        public string PayorName { get { return _payorName; } set { _payorName = value; NotifyChanged(); } }

        public static PatientData Create()
        {
            // Create leaves PersonData, Settings and InsuredName null; CreateAll fills them.
            return new PatientData();
        }

        /// <summary>
        /// A new patient with every part in place, tied to the given datastore (may be null).
        /// </summary>
        public static PatientData CreateAll(IAccessFactory dbFactory)
        {
            var patient = new PatientData
            {
                PersonData = PersonData.Create(),
                Settings = new DBSettings(),
                InsuredName = new DBName()
            };
            // The factory goes on the nested PersonData, where Dispose uses it; with null, Dispose
            // never releases a lock.
            patient.PersonData.DbFactory = dbFactory;
            return patient;
        }
    }

    public class PracticeData
    {
        public PersonData PersonData { get; set; }
        public string PracticeName { get; set; }
        public string LicenseNum { get; set; }
        public IAssociatedImage LogoImage { get; set; }

        public static PracticeData Create()
        {
            return new PracticeData();
        }
    }

    public class ProviderData : ChangeNotifier
    {
        private string _externalId;

        public PracticeData PracticeData { get; set; }
        /// <summary>
        /// Only ExternalId notifies; changes made through PracticeData do not.
        /// </summary>
        public string ExternalId { get { return _externalId; } set { _externalId = value; NotifyChanged(); } }

        public static ProviderData Create()
        {
            return new ProviderData();
        }

        public static ProviderData CreateAll(IAccessFactory dbFactory)
        {
            // PracticeData.Create leaves PersonData null, so the next line fills it in.
            var provider = new ProviderData { PracticeData = PracticeData.Create() };
            provider.PracticeData.PersonData = PersonData.Create();
            provider.PracticeData.PersonData.DbFactory = dbFactory;
            return provider;
        }
    }

    public class ReferrerData : ChangeNotifier
    {
        private string _externalId;

        public PracticeData PracticeData { get; set; }
        public string ExternalId { get { return _externalId; } set { _externalId = value; NotifyChanged(); } }

        public static ReferrerData Create()
        {
            return new ReferrerData();
        }

        public static ReferrerData CreateAll(IAccessFactory dbFactory)
        {
            // Built the same way as ProviderData.CreateAll: the practice first, then its person,
            // then the factory.
            var referrer = new ReferrerData { PracticeData = PracticeData.Create() };
            referrer.PracticeData.PersonData = PersonData.Create();
            referrer.PracticeData.PersonData.DbFactory = dbFactory;
            return referrer;
        }
    }

    public class StudyData
    {
        public int ID { get; set; }
        public int PatientID { get; set; }
        public int? ReferrerID { get; set; }
        public int? ProviderID { get; set; }
        public string Name { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public string UID { get; set; }
        public string StudyID { get; set; }
        public DBSettings DicomTags { get; set; }
        public IAccessFactory DBFactory { get; set; }

        public static StudyData CreateAll()
        {
            // Only DicomTags is built; DBFactory stays null, unlike the person-based CreateAll
            // methods.
            return new StudyData { DicomTags = new DBSettings() };
        }
    }

    public class SeriesData
    {
        public int ID { get; set; }
        public int StudyRecordID { get; set; }
        public string Name { get; set; }
        public DateTime? AcquisitionDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public string UID { get; set; }
        public int SeriesNum { get; set; }
        public DBSettings DicomTags { get; set; }
        public IAccessFactory DBFactory { get; set; }

        public static SeriesData CreateAll()
        {
            // As with StudyData, only DicomTags is built and DBFactory stays null.
            return new SeriesData { DicomTags = new DBSettings() };
        }
    }

    public class VisualData
    {
        public int Id { get; set; }
        public int SeriesId { get; set; }
        public bool Hidden { get; set; }
        public DateTime? RemovedDate { get; set; }
        public DBDevice Device { get; set; }
        public DateTime? AcquisitionDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Description { get; set; }
        public DBSettings Settings { get; set; }
        public DBTeeth Teeth { get; set; }
        public ImageCategory ImageCategory { get; set; }
        public IAccessFactory DbFactory { get; set; }

        public static VisualData Create()
        {
            // Device, Settings and Teeth are built empty; ImageCategory keeps its default value
            // and DbFactory stays null.
            return new VisualData { Device = new DBDevice(), Settings = new DBSettings(), Teeth = new DBTeeth() };
        }
    }

    public class NarrowVisualData
    {
        public int Id { get; private set; }
        public int SeriesId { get; private set; }
        public DBTeeth Teeth { get; private set; }
        public bool Hidden { get; private set; }
        /// <summary>
        /// Unlike VisualData, these dates are not nullable, so a Create caller must supply real
        /// values.
        /// </summary>
        public DateTime AcquisitionDate { get; private set; }
        public DateTime ModifiedDate { get; private set; }
        public ImageCategory ImageCategory { get; private set; }
        public IAccessFactory DbFactory { get; private set; }

        public static NarrowVisualData Create(int id, int seriesId, DBTeeth teeth, bool hidden, DateTime acquisitionDate,
            DateTime modifiedDate, ImageCategory imageCategory, IAccessFactory dbFactory)
        {
            // The initializer can use the private setters because it runs inside the class.
            return new NarrowVisualData
            {
                Id = id,
                SeriesId = seriesId,
                Teeth = teeth,
                Hidden = hidden,
                AcquisitionDate = acquisitionDate,
                ModifiedDate = modifiedDate,
                ImageCategory = imageCategory,
                DbFactory = dbFactory
            };
        }
    }

    public class CaptureData
    {
        public VisualData VisualData { get; set; }
        public DBExposure Exposure { get; set; }
        public DBUnitSize UnitSize { get; set; }
        /// <summary>The acquisition type as its number (1..6).</summary>
        public int AcquisitionType { get; set; }
        public string SourceSystem { get; set; }
        public string Annotations { get; set; }
        public DBSettings DicomTags { get; set; }

        public static CaptureData Create()
        {
            // VisualData is left null; TwoDImageData.CreateAll supplies it.
            return new CaptureData { Exposure = new DBExposure(), UnitSize = new DBUnitSize(), DicomTags = new DBSettings() };
        }
    }

    public class TwoDImageData
    {
        public CaptureData CaptureData { get; set; }
        public string UID { get; set; }
        public int ImageNum { get; set; }
        public string SecurityHash { get; set; }
        public IAssociatedImage Image { get; set; }
        public IAssociatedImage ThumbnailImage { get; set; }
        public IAssociatedFile AudioFile { get; set; }

        public static TwoDImageData Create()
        {
            // Every member stays null; use CreateAll for a nested capture and visual.
            return new TwoDImageData();
        }

        public static TwoDImageData CreateAll()
        {
            // The capture comes first and the visual goes inside it; Image, ThumbnailImage and
            // AudioFile stay null.
            var capture = CaptureData.Create();
            capture.VisualData = VisualData.Create();
            return new TwoDImageData { CaptureData = capture };
        }
    }

    public class NarrowImageData
    {
        public string UID { get; private set; }
        public IAssociatedImage Image { get; private set; }
        public IAssociatedImage ThumbnailImage { get; private set; }
        public NarrowVisualData Visual { get; private set; }

        public static NarrowImageData Create(string uid, IAssociatedImage image, IAssociatedImage thumbnailImage, NarrowVisualData visual)
        {
            return new NarrowImageData { UID = uid, Image = image, ThumbnailImage = thumbnailImage, Visual = visual };
        }
    }

    public class MovieData
    {
        public VisualData VisualData { get; set; }
        public string UID { get; set; }
        public IAssociatedImage Thumbnail { get; set; }
        public IAssociatedFile Movie { get; set; }

        public static MovieData Create()
        {
            return new MovieData();
        }

        public static MovieData CreateAll()
        {
            // Only VisualData is built; Thumbnail and Movie stay null.
            return new MovieData { VisualData = VisualData.Create() };
        }
    }

    public class ReportData
    {
        public int ID { get; set; }
        public int PatientID { get; set; }
        public Guid GlobalID { get; set; }
        public string Extension { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public IAccessFactory DbFactory { get; set; }
        public IAssociatedFile Report { get; set; }

        public static ReportData Create()
        {
            return new ReportData();
        }
    }

    public class ActivityLogData
    {
        public int ID { get; set; }
        public Guid GlobalID { get; set; }
        public DateTime? EventDateTime { get; set; }
        public string UserName { get; set; }
        public string Event { get; set; }
        public string ItemID { get; set; }
        public string Filename { get; set; }
        public string Message { get; set; }
        public string Module { get; set; }
    }

    /// <summary>
    /// A record's id, its key (uid, external id or global id) and when it last changed; used to
    /// find what changed since a date.
    /// </summary>
    public class IdAndModDate<T>
    {
        /// <summary>
        /// The caller picks the key type T; a null modifiedDate is kept as given.
        /// </summary>
        public IdAndModDate(int id, T key, DateTime? modifiedDate)
        {
            Id = id;
            Key = key;
            ModifiedDate = modifiedDate;
        }

        public int Id { get; private set; }
        public T Key { get; private set; }
        public DateTime? ModifiedDate { get; private set; }
    }
}
