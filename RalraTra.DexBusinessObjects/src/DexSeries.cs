/*
 * Pairs a series record with the study record it belongs to, so one object exposes the series
 * fields together with the study's patient id. Every static loader and every store call goes
 * through DexLayer.DefaultFactory. A single series is matched to its study through its
 * StudyRecordId, while loading by patient walks that patient's studies and then each study's
 * series. Adding a series first resolves a current study for the patient and acquisition date and
 * links the series to it. Deleting a series also removes its study once no series remain for it.
 */
namespace RalraTra.DexBusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using RalraTra.BusinessObjects;
    using RalraTra.DataLayer;

    public class DexSeries
    {
        private SeriesBo _series;
        private StudyBo _study;

        /// <summary>
        /// Starts from fresh series and study objects, so a PatientID set on a new instance is held
        /// by that new study object until AddToDatastore replaces it.
        /// </summary>
        public DexSeries() : this(new SeriesBo(), new StudyBo()) { }

        public DexSeries(SeriesBo seriesObj, StudyBo studyObj)
        {
            _series = seriesObj;
            _study = studyObj;
        }

        public int ID
        {
            get { return _series.Id; }
        }
        public int StudyRecordId
        {
            get { return _series.StudyRecordId; }
        }

        public int PatientID
        {
            get { return _study.PatientId; }
            set { _study.PatientId = value; }
        }

        public DateTime? AcquisitionDate
        {
            get { return _series.AcquisitionDate; }
            set { _series.AcquisitionDate = value; }
        }

        public string Name
        {
            get { return _series.Name; }
            set { _series.Name = value; }
        }

        public DateTime? CreatedDate
        {
            get { return _series.CreatedDate; }
            set { _series.CreatedDate = value; }
        }

        public DateTime? LastModifiedDate
        {
            get { return _series.LastModifiedDate; }
        }

        public string UID
        {
            get { return _series.UID; }
            set { _series.UID = value; }
        }

        public int SeriesNum
        {
            get { return _series.SeriesNum; }
            set { _series.SeriesNum = value; }
        }

		public static IEnumerable<DexSeries> GetAllSeries()
		{
			// Each series costs one extra study lookup, and wrappers are built lazily as the
			// caller enumerates.
			foreach (var seriesObj in SeriesBo.GetAllSeries(DexLayer.DefaultFactory))
			{
                var studyObj = StudyBo.GetStudyById(seriesObj.StudyRecordId, DexLayer.DefaultFactory);
				yield return new DexSeries(seriesObj, studyObj);
			}
		}

        public static IEnumerable<DexSeries> GetAllSeriesForPatient(int patientId)
        {
            foreach (StudyBo study in StudyBo.GetAllStudiesForPatient(patientId, DexLayer.DefaultFactory))
            {
                // Series of the same study are yielded with that one shared study object, so
                // PatientID changes through one wrapper show in the others.
                foreach (SeriesBo series in SeriesBo.GetAllSeriesForStudy(study.Id, DexLayer.DefaultFactory))
                {
                    yield return new DexSeries(series, study);
                }
            }
        }

        public static DexSeries GetSeriesByID(int seriesId)
        {
            SeriesBo series = SeriesBo.GetSeriesById(seriesId, DexLayer.DefaultFactory);
            // An unknown id gives null and skips the study lookup entirely.
            if (series == null)
                return null;
            StudyBo study = StudyBo.GetStudyById(series.StudyRecordId, DexLayer.DefaultFactory);
            return new DexSeries(series, study);
        }
        

        public static DexSeries GetSeriesByUID(string uid)
        {
            SeriesBo series = SeriesBo.GetSeriesByUID(uid, DexLayer.DefaultFactory);
            if (series == null)
                return null;
            StudyBo study = StudyBo.GetStudyById(series.StudyRecordId, DexLayer.DefaultFactory);
            return new DexSeries(series, study);
        }
		public static void AddToDatastore(DexSeries newSeries)
		{
            PatientBo patient = PatientBo.GetPatientById(DexLayer.DefaultFactory, newSeries.PatientID, PersonAccessType.ReadWrite);
            // If there isn't a study (patient visit) previously recorded then make it
            newSeries._study = StudyBo.GetCurrentStudy(DexLayer.DefaultFactory, newSeries.PatientID, newSeries.AcquisitionDate);
            // The series takes the resolved study's id before it is stored, replacing whatever
            // StudyRecordId it held, so the saved row points at that study.
            newSeries._series.StudyRecordId = newSeries._study.Id;
            SeriesBo.AddToDatastore(DexLayer.DefaultFactory, newSeries._series);
		}

        public static void Delete(int seriesId)
        {
            // The series is read before deletion because its StudyRecordId is needed afterwards to
            // check whether the study has any series left.
            SeriesBo series = SeriesBo.GetSeriesById(seriesId, DexLayer.DefaultFactory);
			SeriesBo.Delete(DexLayer.DefaultFactory, seriesId);
            // Now check if there are no other series for this study record, if
            // not, delete the study for this series as well
            List<SeriesBo> seriesForStudy = SeriesBo.GetAllSeriesForStudy(series.StudyRecordId, DexLayer.DefaultFactory).ToList();
            if (seriesForStudy.Count == 0)
            {
                // Delete the study as well
                StudyBo.Delete(DexLayer.DefaultFactory, series.StudyRecordId);
            }
		}
		
		public string GetDicomTag(string key)
		{
			return _series.DicomTags.GetString(key);
		}
		
		public void SetDicomTag(string key, string value)
		{
			_series.DicomTags.SetString(key, value);
		}
		
		public virtual void Update()
		{
            // PatientID lives on the study and the other editable fields on the series, so both
            // objects are saved, study first.
            _study.Update();
			_series.Update();
		}
	}
}
