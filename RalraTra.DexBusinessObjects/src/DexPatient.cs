/*
 * Wraps a PatientBo so that the rest of the program works with DexPatient objects. Most properties
 * read and write straight through to the wrapped record. View preferences are kept in the
 * patient's Settings store under the string keys declared here. External ids are normalized both
 * when they are assigned and when they are looked up, so the two always compare in the same form.
 * The static queries all run against DexLayer.DefaultFactory and wrap each PatientBo they return,
 * and adding a patient fills in an external id first if it is empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
    public class DexPatient : DexPerson
    {
        /// <summary>
        /// These strings are the keys under which the values are stored in the patient's Settings,
        /// so changing one leaves the values saved under the old key unread.
        /// </summary>
        public const string LastLaunchModeSetting = "SYDAVIA_LastLaunchMode";
        public const string IntraoralXrayMouthViewSetting = "SYDAVIA_IntraXMouthView";
        public const string IntraoralColorMouthViewSetting = "SYDAVIA_IntraColorMouthView";

        /// <summary>
        /// This is the same object handed to the base constructor, so changes made through this
        /// class and through DexPerson land on one record.
        /// </summary>
        private readonly PatientBo _patient;

        public DexPatient()
            : this(new PatientBo())
        {
        }

        public DexPatient(PatientBo patientObj)
            : base(patientObj, false)
        {
            _patient = patientObj;
        }

        public string ExternalID
        {
            get { return _patient.ExternalId; }
            // Only the setter normalizes. For example, " 007 " is stored as "7", while the getter
            // returns whatever the record holds.
            set { _patient.ExternalId = GetNormalizedExternalId(value); }
        }

        public int? ReferrerID
        {
            get { return _patient.DefaultReferrerId; }
            set { _patient.DefaultReferrerId = value; }
        }

        public int? ProviderID
        {
            get { return _patient.DefaultProviderId; }
            set { _patient.DefaultProviderId = value; }
        }

        public bool Hidden
        {
            get { return _patient.Hidden; }
            set { _patient.Hidden = value; }
        }

        public DBDate? DateOfBirth
        {
            get { return _patient.DateOfBirth; }
            set { _patient.DateOfBirth = value; }
        }

        public SexEnum Sex
        {
            get { return _patient.Sex; }
            set { _patient.Sex = value; }
        }

        public string Comments
        {
            get { return _patient.Comments; }
            set { _patient.Comments = value; }
        }

        public int SYDAVIA_LastLaunchMode
        {
            get { return _patient.Settings.GetInt(LastLaunchModeSetting); }
            set { _patient.Settings.SetInt(LastLaunchModeSetting, value); }
        }

        public bool SydaviaIntraoralXrayMouthView
        {
            // When nothing has been stored under the key, the mouth view defaults to on (true);
            // the color view below does the same.
            get { return _patient.Settings.GetBoolean(IntraoralXrayMouthViewSetting, true); }
            set { _patient.Settings.SetBoolean(IntraoralXrayMouthViewSetting, value); }
        }

        public bool SydaviaIntraoralColorMouthView
        {
            get { return _patient.Settings.GetBoolean(IntraoralColorMouthViewSetting, true); }
            set { _patient.Settings.SetBoolean(IntraoralColorMouthViewSetting, value); }
        }

        public string InsuredDicomName
        {
            get { return PersonBo.DicomName(_patient.InsuredName); }
            set
            {
                // The parsed parts are copied into the existing InsuredName object one field at a
                // time rather than replacing that object, so any part that is not copied here
                // keeps its old value.
                DBName name = PersonBo.CreateNameFromDicom(value);
                _patient.InsuredName.Title = name.Title;
                _patient.InsuredName.FirstName = name.FirstName;
                _patient.InsuredName.MiddleName = name.MiddleName;
                _patient.InsuredName.LastName = name.LastName;
                _patient.InsuredName.Suffix = name.Suffix;
                _patient.InsuredName.Greeting = name.Greeting;
                _patient.InsuredName.Initials = name.Initials;
            }
        }

        public Relationship InsuredRelationship
        {
            get { return _patient.InsuredRelationship; }
            set { _patient.InsuredRelationship = value; }
        }

        public string InsuredId
        {
            get { return _patient.InsuredId; }
            set { _patient.InsuredId = value; }
        }

        public string PayorId
        {
            get { return _patient.PayorId; }
            set { _patient.PayorId = value; }
        }

        public string PayorName
        {
            get { return _patient.PayorName; }
            set { _patient.PayorName = value; }
        }

        public bool PatientImageExists
        {
            get { return _patient.PatientImageExists; }
        }

        public string PatientImageFilename
        {
            // This returns the local path of the JPG location whether or not an image exists, so
            // check PatientImageExists first. JPG is also the format SavePatientImage writes.
            get { return _patient.GetPatientImageUri(FileFormat.Jpg).LocalPath; }
        }

        public static string GetNormalizedExternalId(string input)
        {
            // Null becomes empty, and surrounding whitespace is dropped before any other rule is
            // applied.
            string id = (input ?? string.Empty).Trim();
            // Leading zeros are stripped only from ids of five characters or fewer. For example,
            // "00012" becomes "12", but "000012" is kept as it is.
            if (id.Length <= 5)
            {
                bool isAllZero = true;
                for (int i = 0; i < id.Length; i++)
                {
                    if (id[i] != '0')
                    {
                        isAllZero = false;
                        break;
                    }
                }
                // An id made entirely of zeros collapses to a single "0", so "000" gives "0". An
                // empty id skips this branch and comes out as "".
                if (isAllZero && !string.IsNullOrEmpty(id))
                    return id[0].ToString().ToUpper(CultureInfo.InvariantCulture);
                else
                    id = id.TrimStart('0');
            }
            StringBuilder sb = new StringBuilder(id);
            for (int i = 0; i < id.Length; i++)
            {
                char c = sb[i];
                // Any character other than a letter, a digit, '$', '-' or '_' becomes '_'. The
                // Replace call changes every copy of that character at once but keeps the length
                // the same, so the index stays valid. For example, "ab 12#" becomes "AB_12_".
                if (!(char.IsLetterOrDigit(c) || c == '$' || c == '-' || c == '_'))
                {
                    sb.Replace(c, '_');
                }
            }
            return sb.ToString().ToUpper(CultureInfo.InvariantCulture);
        }

        public static IEnumerable<DexPatient> GetAllPatients()
        {
            IEnumerable<PatientBo> patients = PatientBo.GetAllPatients(DexLayer.DefaultFactory);
            return CreateList(patients);
        }

        public static IEnumerable<DexPatient> GetNonRemovedPatients()
        {
            IEnumerable<PatientBo> patients = PatientBo.GetNonRemovedPatients(DexLayer.DefaultFactory);
            return CreateList(patients);
        }

        public static IEnumerable<DexPatient> GetAllNonHiddenPatients()
        {
            IEnumerable<PatientBo> patients = PatientBo.GetAllNonHiddenPatients(DexLayer.DefaultFactory);
            return CreateList(patients);
        }

        public static IEnumerable<LockedPersonBo> GetAllLockedPatients()
        {
            return PatientBo.GetAllLockedPatients(DexLayer.DefaultFactory);
        }

        public static DexPatient GetPatientByID(int patientId, PersonAccessType accessType)
        {
            PatientBo patient = PatientBo.GetPatientById(DexLayer.DefaultFactory, patientId, accessType);
            // Returns null when no patient has that id, and callers such as ConvertIDToExternalID
            // check for it.
            if (patient == null) return null;

            return new DexPatient(patient);
        }

        public static DexPatient GetPatientByExternalId(string externalId, PersonAccessType accessType)
        {
            // The id is normalized the same way the ExternalID setter does it, so input like "
            // 0042" still matches the stored "42".
            PatientBo patient = PatientBo.GetPatientByExternalId(DexLayer.DefaultFactory, GetNormalizedExternalId(externalId), accessType);
            return patient == null ? null : new DexPatient(patient);
        }

        public static DexPatient GetPatientByExternalId(string externalId)
        {
            return GetPatientByExternalId(externalId, PersonAccessType.None);
        }

        public static void AddToDatastore(DexPatient newPatient)
        {
            // The id is filled in before the record is saved, and because it goes through the
            // ExternalID setter, the generated value is normalized too.
            SetExternalIdIfUnassigned(newPatient);
            PatientBo.AddToDatastore(DexLayer.DefaultFactory, newPatient._patient);
        }

        private static void SetExternalIdIfUnassigned(DexPatient newPatient)
        {
            if (String.IsNullOrEmpty(newPatient.ExternalID))
            {
                newPatient.ExternalID = PatientBo.GetNextExternalID(DexLayer.DefaultFactory);
            }
        }

        public static void AddToDatastoreReadOnly(DexPatient newPatient)
        {
            SetExternalIdIfUnassigned(newPatient);
            PatientBo.AddToDatastoreReadOnly(DexLayer.DefaultFactory, newPatient._patient);
        }

        public static void Delete(int patientId)
        {
            PatientBo.Delete(DexLayer.DefaultFactory, patientId);
        }

        public static string ConvertIDToExternalID(int id)
        {
            // The wrapper is disposed after reading the id. An empty string is returned when the
            // patient is not found.
            using (DexPatient patient = GetPatientByID(id, PersonAccessType.None))
            {
                if (patient != null) return patient.ExternalID;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the number of Patients in the datastore; zero if no patients exist
        /// </summary>
        public static int GetPatientCount(bool includeHiddenPatients)
        {
            return PatientBo.GetPatientCount(DexLayer.DefaultFactory, includeHiddenPatients);
        }

        public bool AreAnyImagesHidden()
        {
            // This overload asks the datastore for a count of hidden images.
            return _patient.GetHiddenImageCount(DexLayer.DefaultFactory) > 0;
        }

        public bool AreAnyImagesHidden(ImageCategory category)
        {
            // This overload instead walks every narrow image in the category and checks its
            // thumbnail flag. It asks a different question than the Hidden flag used by
            // GetImagesInCategoryByDate.
            return GetNarrowImagesInCategoryByDate(category).Where(img => !img.SydaviaThumbnailShown).Count() > 0;
        }

        public bool AreAnyMoviesHidden()
        {
            return _patient.GetHiddenMovieCount(DexLayer.DefaultFactory) > 0;
        }

        public IEnumerable<DexImage> GetImagesInCategoryByDate(ImageCategory category)
        {
            // Images marked Hidden are filtered out here, and GetAllImagesInCategoryByDate below
            // keeps them. Both wrap the results lazily as the sequence is enumerated.
            return _patient.GetImagesInCategoryByDate(DexLayer.DefaultFactory, category).
                Where(i => !i.Hidden).
                Select(i => new DexImage(i));
        }

        public IEnumerable<DexImage> GetAllImagesInCategoryByDate(ImageCategory category)
        {
            return _patient.GetImagesInCategoryByDate(DexLayer.DefaultFactory, category).
                Select(i => new DexImage(i));
        }

        public IEnumerable<NarrowDexImage> GetNarrowImagesInCategoryByDate(ImageCategory category)
        {
            return _patient.GetNarrowImagesInCategoryByDate(DexLayer.DefaultFactory, category).
                Select(i => new NarrowDexImage(i));
        }

        public IEnumerable<DexMovie> GetAllMoviesByDate()
        {
            IEnumerable<MovieBo> x = _patient.GetAllMoviesByDate(DexLayer.DefaultFactory);
            return x.Select(m => new DexMovie(m));
        }

        public DexBitmapBase LoadPatientImage()
        {
            // A delegate returning Resource1.ImageDataNotFound is passed to DexBitmap.Create along
            // with the loaded image data.
            return DexBitmap.Create(_patient.LoadPatientImage(), delegate() { return Resource1.ImageDataNotFound; });
        }

        public void SavePatientImage(DexBitmapBase newImage)
        {
            // A null image is ignored. Otherwise the image is converted to a BitmapSource and
            // saved as JPG, the same format that PatientImageFilename points at.
            if (newImage != null)
            {
                _patient.SavePatientImage(newImage.ToBitmapSource(), FileFormat.Jpg);
            }
        }

        public bool DeletePatientImage()
        {
            return _patient.DeletePatientImage();
        }

        /// <summary>
        /// As an iterator, this wraps each patient only when the result is enumerated. Enumerating
        /// it again creates new DexPatient objects around the same PatientBo instances.
        /// </summary>
        private static IEnumerable<DexPatient> CreateList(IEnumerable<PatientBo> patients)
        {
            foreach (PatientBo p in patients)
                yield return new DexPatient(p);
        }
    }
}
