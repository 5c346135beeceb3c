namespace RalraTra.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RalraTra.DataLayer;
    using RalraTra.Dicom.Dcmtk;
    using RalraTra.Logging_Core;

    /// <summary>
    /// A study record for a patient, wrapping StudyData. Property setters mark the object changed
    /// through OnChanged.
    /// </summary>
    public class StudyBo : BusinessObject
    {
        /// <summary>
        /// The static logging object, to log messages related to the study
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(StudyBo));

        /// <summary>
        /// The underlying database representation for the study
        /// </summary>
        private readonly StudyData _study;

        /// <summary>
        /// A new study gets a fresh DICOM study UID at construction, so the UID is never empty
        /// before it is saved.
        /// </summary>
        public StudyBo()
            : this(StudyData.CreateAll())
        {
            // Use the Dicom library to generate a new UID
            UID = CUidStrings.GenerateStudyUid();
        }

        /// <summary>
        /// Initializes a new instance of the StudyBO class.  
        /// </summary>
        /// <param name="study">
        /// The base study from which to construct this object.
        /// </param>
        public StudyBo(StudyData study)
        {
            _study = study;
        }

        /// <summary>
        /// Gets the Database ID (primary key)
        /// </summary>
        public int Id
        {
            get { return _study.ID; }
        }

        /// <summary>
        /// Gets or sets the Database ID of the patient who owns this study (primary key)
        /// </summary>
        public int PatientId
        {
            get
            {
                return _study.PatientID;
            }

            set
            {
                _study.PatientID = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the referrer
        /// </summary>
        public int? ReferrerId
        {
            get
            {
                return _study.ReferrerID;
            }

            set
            {
                _study.ReferrerID = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the provider
        /// </summary>
        public int? ProviderId
        {
            get
            {
                return _study.ProviderID;
            }

            set
            {
                _study.ProviderID = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the name associated with this study
        /// </summary>
        public string Name
        {
            get
            {
                return _study.Name;
            }

            set
            {
                _study.Name = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the date on which this study was created
        /// </summary>
        public DateTime? CreatedDate
        {
            get
            {
                return _study.CreatedDate;
            }

            set
            {
                _study.CreatedDate = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets the date on which this study was last modified
        /// </summary>
        public DateTime? LastModifiedDate
        {
            get
            {
                return _study.LastModifiedDate;
            }
        }

        /// <summary>
        /// Gets or sets the custom StudyInstanceUID assigned to the study.
        /// This is a field that can be recorded from incoming DICOM files
        /// </summary>
        public string UID
        {
            get
            {
                return _study.UID;
            }

            set
            {
                // Allows 1 to 65 characters. A null or empty UID throws rather than being stored.
                if (string.IsNullOrEmpty(value) || value.Length > 65)
                {
                    throw new ArgumentOutOfRangeException("value", "UID length must be at least 1 and no more than 65 characters in length");
                }

                _study.UID = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the custom StudyID assigned to the study.  
        /// This is a field that can be recorded from incoming DICOM files,
        /// and is hence not guaranteed to be unique.
        /// </summary>
        public string StudyID
        {
            get
            {
                return _study.StudyID;
            }

            set
            {
                // A null StudyID is stored as an empty string. Any other value longer than 16
                // characters throws.
                if (value == null)
                {
                    _study.StudyID = string.Empty;
                }
                else
                {
                    if (value.Length > 16)
                    {
                        throw new ArgumentOutOfRangeException("value", "StudyID is limited to 16 characters in length");
                    }

                    _study.StudyID = value;
                }

                OnChanged();
            }
        }

        /// <summary>
        /// Gets or sets the list of Key-Value pairs from DICOM tags from an original DICOM file. 
        /// These prevent loss of file-level DICOM data after a file is split into multiple rows. 
        /// </summary>
        public DBSettings DicomTags
        {
            get
            {
                return _study.DicomTags;
            }

            set
            {
                _study.DicomTags = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Gets a collection of all studies contained in this database
        /// </summary>
        /// <returns>A list of all studies</returns>
        public static IEnumerable<StudyBo> GetAllStudies(IAccessFactory factory)
        {
            return CreateStudies(factory.StudyAccess.GetAllStudies());
        }

        /// <summary>
        /// Gets a collection of all studies have been modified since the given value.
        /// </summary>
        /// <returns>A list of all studies</returns>
        public static IEnumerable<IdAndModDate<string>> GetModifiedStudies(IAccessFactory factory, DateTime? newerThan)
        {
            return factory.StudyAccess.GetModifiedStudies(newerThan);
        }

        /// <summary>
        /// Gets a collection of all studies contained for the given patient
        /// </summary>
        /// <param name="patientId">
        /// The patient of interest
        /// </param>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// A list of studies for the patient
        /// </returns>
        public static IEnumerable<StudyBo> GetAllStudiesForPatient(int patientId, IAccessFactory factory)
        {
            return CreateStudies(factory.StudyAccess.GetAllStudiesForPatient(patientId));
        }

        /// <summary>
        /// Gets a single study based on its Database ID
        /// </summary>
        /// <param name="studyRecordId">
        /// The ID to use to look up the study
        /// </param>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// The study associated with the given ID, or null if there is no match
        /// </returns>
        public static StudyBo GetStudyById(int studyRecordId, IAccessFactory factory)
        {
            StudyData studyData = factory.StudyAccess.GetStudyByID(studyRecordId);
            if (studyData == null)
            {
                return null;
            }

            return new StudyBo(studyData);
        }

        /// <summary>
        /// Searches for a study based on the UID
        /// </summary>
        /// <param name="uid">
        /// THe UID to query
        /// </param>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// The corresponding study, or null if there is no match
        /// </returns>
        public static StudyBo GetStudyByUID(string uid, IAccessFactory factory)
        {
            StudyData studyData = factory.StudyAccess.GetStudyByUID(uid);
            if (studyData == null)
            {
                return null;
            }

            return new StudyBo(studyData);
        }

        /// <summary>
        /// Get a study based on the date of creation. 
        /// </summary>
        /// <param name="studyDate">
        /// Date to search on
        /// </param>
        /// <param name="patientId">
        /// patient ID to search with
        /// </param>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <returns>
        /// The stude for a particular date.
        /// </returns>
        public static StudyBo GetStudyByDate(DateTime? studyDate, int patientId, IAccessFactory factory)
        {
            // Returns the first study whose local creation day matches the given date. The given
            // date is compared as it is, while the stored date is converted to local time first.
            if (!studyDate.HasValue)
            {
                return null;
            }

            var studyOn = studyDate.Value;
            foreach (StudyBo study in GetAllStudiesForPatient(patientId, factory))
            {
                if (study.CreatedDate != null)
                {
                    var createdDate = study.CreatedDate.Value.ToLocalTime();
                    if (studyOn.Year == createdDate.Year &&
                        studyOn.Month == createdDate.Month &&
                        studyOn.Day == createdDate.Day)
                    {
                        return study;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the given study to the datastore.  The study is assumed to be fully populated.
        /// </summary>
        /// <param name="factory">
        /// The data access factory
        /// </param>
        /// <param name="newStudy">
        /// A fully populated study to add
        /// </param>
        public static void AddToDatastore(IAccessFactory factory, StudyBo newStudy)
        {
            factory.StudyAccess.AddStudy(newStudy._study);
            // The record was just written, so it is cleared as changed to avoid a second write.
            newStudy.Changed = false;
            Log.Info("Study " + newStudy.Id + " added to patient " + newStudy.PatientId + ".");
        }

        /// <summary>
        /// Deletes the given study and all child files.
        /// </summary>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <param name="key">
        /// The ID of the study to delete.
        /// </param>
        public static void Delete(IAccessFactory factory, int key)
        {
            // First, delete any child files
            foreach (SeriesBo series in SeriesBo.GetAllSeriesForStudy(key, factory))
            {
                SeriesBo.Delete(factory, series.Id);
            }

            factory.StudyAccess.DeleteStudy(key);

            Log.Info("Study " + key + " deleted.");
        }

        /// <summary>
        /// Default function to add or get the current study for a patient and a given acq date
        /// </summary>
        /// <param name="factory">
        /// The data access factory.
        /// </param>
        /// <param name="patID">
        /// The ID for the patient of interest.
        /// </param>
        /// <param name="acqDate">
        /// The acquisition date of the new file.
        /// </param>
        /// <returns>
        /// If the patient already has a study with an acq date equal to when the new file was taken, return that, otherwise return a new study.
        /// </returns>
        public static StudyBo GetCurrentStudy(IAccessFactory factory, int patID, DateTime? acqDate)
        {
            // If there is a worklist study, use it
            StudyBo wlStudy = DicomWorklistBo.GetWorklistStudy(factory, patID);
            if (wlStudy != null)
            {
                return wlStudy;
            }

            // otherwise, return the study for the acq date if it exists, or create it
            DateTime date = acqDate ?? DateTime.Now; // Default to now if there is no acq date

            // See if we already have a study for this date
            IEnumerable<StudyBo> studies = GetAllStudiesForPatient(patID, factory);
            foreach (StudyBo study in studies)
            {
                // See if it is a non-worklist study from this date
                if (study.CreatedDate != null && (date.ToLocalTime().Date == study.CreatedDate.Value.ToLocalTime().Date))
                {
                    Log.Info("Non-worklist study exists for this date.");
                    return study;
                }
            }

            // Well, then we need to create a new one

            Log.Info("Creating new non-worklist study for this date.");

            // Find provider, referrer from global patient defaults
            PatientBo patient = PatientBo.GetPatientById(factory, patID, PersonAccessType.None);
            wlStudy = new StudyBo
            {
                Name = "Default Study",
                PatientId = patID,
                ProviderId = patient.DefaultProviderId,
                ReferrerId = patient.DefaultReferrerId,
                CreatedDate = date
            };

            // Add it to the db
            AddToDatastore(factory, wlStudy);

            return wlStudy;
        }

        /// <summary>
        /// Changes the study's modified date to be the given value, including in the database
        /// </summary>
        /// <param name="newModifiedDate">
        /// The new date to put into the database
        /// </param>
        public void SetModifiedDate(DateTime newModifiedDate)
        {
            // Writes the modified date straight to the database, without going through the
            // changed-flag path.
            _study.DBFactory.StudyAccess.UpdateModifiedDate(_study, newModifiedDate);
        }

        /// <summary>
        /// Updates the stored object to match the current values
        /// </summary>
        protected override void UpdateData()
        {
            // The row is written first and the modified date is stamped afterwards, so the stamp
            // reflects this save.
            _study.DBFactory.StudyAccess.UpdateStudy(_study);

            // Cause mod date to be update
            _study.DBFactory.StudyAccess.UpdateModifiedDate(_study);
        }

        /// <summary>
        /// Lazily wraps each row. Enumerating again creates new StudyBo instances.
        /// </summary>
        private static IEnumerable<StudyBo> CreateStudies(IEnumerable<StudyData> stdys)
        {
            foreach (StudyData da in stdys)
            {
                yield return new StudyBo(da);
            }
        }

        /// <summary>
        /// Gets list of studies associated with a given referrer
        /// </summary>
        /// <param name="factory">
        /// The access factory.
        /// </param>
        /// <param name="id">
        /// Referrer ID
        /// </param>
        /// <returns>
        /// List of studies associated with a given referrer ID
        /// </returns>
        public static IEnumerable<StudyBo> GetStudiesByReferrerId(IAccessFactory factory, int id)
        {
            return factory.StudyAccess.GetStudiesByReferrerId(id).Select(s => new StudyBo(s));
        }

        /// <summary>
        /// Used to abtain list of studies associated with a given provider
        /// </summary>
        /// <param name="factory">
        /// The access factory.
        /// </param>
        /// <param name="id">
        /// Provider ID
        /// </param>
        /// <returns>
        /// List of studies associated with a given provider ID
        /// </returns>
        public static IEnumerable<StudyBo> GetStudiesByProviderId(IAccessFactory factory, int id)
        {
            return factory.StudyAccess.GetStudiesByProviderId(id).Select(s => new StudyBo(s));
        }
    }
}
