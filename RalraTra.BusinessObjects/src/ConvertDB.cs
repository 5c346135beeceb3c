/*
 * Copies all providers, referrers, patients, reports, studies, series, images and movies from the
 * DBFrom store into the DBTo store. Each step reads every record of one kind from DBFrom and
 * rewrites its references to parent records. The rewrite uses the id maps filled by earlier steps.
 * The record is then added to DBTo, and where later steps need it, the pairing of old id and DBTo
 * id is recorded. The maps are instance state and are filled with Dictionary.Add, so a second
 * ConvertAll on the same instance throws on the first id that is already mapped.
 */
using System.Collections.Generic;
using System.Linq;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    public class ConvertDB
    {
        public ConvertDB(IAccessFactory from, IAccessFactory to)
        {
            DBFrom = from;
            DBTo = to;
        }
        
        public IAccessFactory DBFrom { get; private set; }
        public IAccessFactory DBTo { get; private set; }
        
        /// <summary>
        /// Each map goes from a record's id in DBFrom to the Id it holds after being added to DBTo.
        /// For example, if provider 7 reads back Id 3 after the add, the entry is 7→3, and a
        /// patient whose default provider is 7 is stored with 3.
        /// </summary>
        private Dictionary<int, int> _providerConvertMap = new Dictionary<int, int>();
        private Dictionary<int, int> _referererConvertMap = new Dictionary<int, int>(); 
        private Dictionary<int, int> _patientConvertMap = new Dictionary<int, int>();
        private Dictionary<int, int> _studyConvertMap = new Dictionary<int, int>();
        private Dictionary<int, int> _seriesConvertMap = new Dictionary<int, int>();
        private Dictionary<int, int> _visualConvertMap = new Dictionary<int, int>();

        /// <summary>
        /// The order is required because each step only looks up maps filled earlier. Patients need
        /// providers and referrers, reports and studies need patients, series need studies, and
        /// images and movies need series. A missing key throws KeyNotFoundException and stops the
        /// run part-way.
        /// </summary>
        public void ConvertAll()
        {
            ConvertAllProviders();
            ConvertAllReferrers();
            ConvertAllPatients();
            ConvertAllReports();
            ConvertAllStudies();
            ConvertAllSeries();
            ConvertAllImages();
            ConvertAllMovies();
        }

        private void ConvertAllProviders()
        {
            var providers = ProviderBo.GetAllProviders(DBFrom);

            foreach (var provider in providers)
            {
                // Kept before the add because provider.Id is read again afterwards as the id in
                // DBTo.
                var oldId = provider.Id;

                ProviderBo.AddToDatastore(DBTo, provider);

                _providerConvertMap.Add(oldId, provider.Id);
            }
        }

        private void ConvertAllReferrers()
        {
            var referrers = ReferrerBo.GetAllReferrers(DBFrom);

            foreach (var referrer in referrers)
            {
                var oldId = referrer.Id;

                ReferrerBo.AddToDatastore(DBTo, referrer);

                _referererConvertMap.Add(oldId, referrer.Id);
            }
        }

        private void ConvertAllPatients()
        {
            var patients = PatientBo.GetAllPatients(DBFrom);

            foreach (var patient in patients)
            {
                var oldId = patient.Id;

                // A null default id stays null, but a non-null id with no mapped provider throws.
                if (patient.DefaultProviderId != null)
                {
                    patient.DefaultProviderId = _providerConvertMap[patient.DefaultProviderId.Value];
                }
                if (patient.DefaultReferrerId != null)
                {
                    patient.DefaultReferrerId = _referererConvertMap[patient.DefaultReferrerId.Value];
                }

                PatientBo.AddToDatastore(DBTo, patient);

                _patientConvertMap.Add(oldId, patient.Id);
            }
        }

        private void ConvertAllReports()
        {
            var reports = ReportBo.GetAllReports(DBFrom);

            foreach (var report in reports)
            {
                // A new ReportBo is built from the remapped patient id and the old extension,
                // rather than adding the loaded object. It is added to DBTo first, and only then
                // is its content copied from the old report's Uri. No map is kept for reports,
                // since no later step refers to them.
                var newReport = new ReportBo(_patientConvertMap[report.PatientID], report.Extension);

                ReportBo.AddToDatastore(newReport, DBTo);

                newReport.CopyFromUri(report.Uri);
            }
        }

        private void ConvertAllStudies()
        {
            var studies = StudyBo.GetAllStudies(DBFrom);

            foreach (var study in studies)
            {
                var oldId = study.Id;

                // PatientId is not nullable here, so it is always remapped, while provider and
                // referrer are remapped only when set.
                study.PatientId = _patientConvertMap[study.PatientId];
                if (study.ProviderId != null)
                {
                    study.ProviderId = _providerConvertMap[study.ProviderId.Value];
                }
                if (study.ReferrerId != null)
                {
                    study.ReferrerId = _referererConvertMap[study.ReferrerId.Value];
                }

                StudyBo.AddToDatastore(DBTo, study);

                _studyConvertMap.Add(oldId, study.Id);
            }
        }

        private void ConvertAllSeries()
        {
            var allSeries = SeriesBo.GetAllSeries(DBFrom);

            foreach (var series in allSeries)
            {
                var oldId = series.Id;

                series.StudyRecordId = _studyConvertMap[series.StudyRecordId];

                SeriesBo.AddToDatastore(DBTo, series);

                _seriesConvertMap.Add(oldId, series.Id);
            }
        }

        private void ConvertAllImages()
        {
            var images = ImageBo.GetAllImages(DBFrom);

            foreach (var visual in images)
            {
                var oldId = visual.Id;

                visual.SeriesId = _seriesConvertMap[visual.SeriesId];

                ImageBo.AddToDatastore(DBTo, visual);

                _visualConvertMap.Add(oldId, visual.Id);
            }
        }

        private void ConvertAllMovies()
        {
            var movies = MovieBo.GetAllMovies(DBFrom);

            foreach (var movie in movies)
            {
                // Movies only need their series id remapped, and no map is kept for them because
                // no step follows.
                movie.SeriesId = _seriesConvertMap[movie.SeriesId];

                MovieBo.AddToDatastore(DBTo, movie);
            }
        }
    }
}
