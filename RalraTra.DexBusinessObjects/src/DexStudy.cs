/*
 * Presents a StudyBo as a DexStudy with pass-through properties, DICOM tag access and static
 * queries on DexLayer.DefaultFactory. Lookups by id or UID return null when nothing is found.
 * Property changes reach the stored record only when Update or AddToDatastore is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RalraTra.DataLayer;
using RalraTra.BusinessObjects;
using System.Diagnostics.CodeAnalysis;

namespace RalraTra.DexBusinessObjects
{
    public class DexStudy
    {
        //--------------------------------------------------
        // MEMBERS
        //--------------------------------------------------

        private readonly StudyBo _study;

        public DexStudy()
            : this(new StudyBo())
        {
        }

        /// <summary>
        /// Keeps a reference to the business object, so every property reads and writes it
        /// directly.
        /// </summary>
        public DexStudy(StudyBo study)
        {
            _study = study;
        }


        //--------------------------------------------------
        // PROPERTIES
        //--------------------------------------------------

        public int ID { get { return _study.Id; } }
        /// <summary>
        /// Setters change only the in-memory StudyBo until Update or AddToDatastore runs.
        /// </summary>
        public int PatientID { get { return _study.PatientId; } set { _study.PatientId = value; } }
        public int? ProviderId { get { return _study.ProviderId; } set { _study.ProviderId = value; } }
        public int? ReferrerId { get { return _study.ReferrerId; } set { _study.ReferrerId = value; } }
        public string UID { get { return _study.UID; } set { _study.UID = value; } }
        public string StudyID { get { return _study.StudyID; } set { _study.StudyID = value; } }
        public string Name { get { return _study.Name; } set { _study.Name = value; } }
        public DateTime? CreatedDate { get { return _study.CreatedDate; } set { _study.CreatedDate = value; } }
        /// <summary>
        /// Read-only here, so the date cannot be changed through this wrapper.
        /// </summary>
        public DateTime? LastModifiedDate { get { return _study.LastModifiedDate; } }

        //--------------------------------------------------
        // API
        //--------------------------------------------------

        public static IEnumerable<DexStudy> GetAllStudies()
        {
            // The query runs now, and the wrappers are built lazily during enumeration.
            return StudyBo.GetAllStudies(DexLayer.DefaultFactory).Select(s => new DexStudy(s));
        }

        public static IEnumerable<DexStudy> GetAllStudiesForPatient(int patID)
        {
            return StudyBo.GetAllStudiesForPatient(patID, DexLayer.DefaultFactory).Select(s => new DexStudy(s));
        }

        public static DexStudy GetStudyById(int id)
        {
            // CreateStudy turns a missing study into null instead of a wrapper.
            return CreateStudy(StudyBo.GetStudyById(id, DexLayer.DefaultFactory));
        }

        public static DexStudy GetStudyByUID(string uid)
        {
            return CreateStudy(StudyBo.GetStudyByUID(uid, DexLayer.DefaultFactory));
        }

        public static void AddToDatastore(DexStudy newStudy)
        {
            StudyBo.AddToDatastore(DexLayer.DefaultFactory, newStudy._study);
        }

        public static void Delete(int studyId)
        {
            StudyBo.Delete(DexLayer.DefaultFactory, studyId);
        }

        public string GetDicomTag(string key)
        {
            // Reads one tag as a string from the study's DICOM tag collection by key.
            return _study.DicomTags.GetString(key);
        }

        public void SetDicomTag(string key, string value)
        {
            // Changes the tag in memory only; call Update to persist it.
            _study.DicomTags.SetString(key, value);
        }

        public virtual void Update()
        {
            // Virtual so that subclasses can add their own saving around the base update.
            _study.Update();
        }

        private static DexStudy CreateStudy(StudyBo study)
        {
            // Shared null check for the single-study lookups.
            return study == null ? null : new DexStudy(study);
        }

    } //  End class

} //  End namespace DexBusinessObjects
