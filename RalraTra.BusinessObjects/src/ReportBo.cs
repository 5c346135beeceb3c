using System;
using System.Collections.Generic;
using System.Linq;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Creates or accesses a Report
    /// </summary>
    public class ReportBo
    {
        private readonly ReportData _report;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportBo"/> class.
        /// </summary>
        /// <param name="report">The report.</param>
        public ReportBo(ReportData report)
        {
            _report = report;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportBo"/> class.
        /// </summary>
        /// <param name="patientID">The patient ID.</param>
        /// <param name="extension">The extension.</param>
        public ReportBo(int patientID, string extension)
        {
            // New reports get a fresh GlobalID here; ID and modified date stay unset until the
            // record is stored.
            _report = ReportData.Create();
            _report.PatientID = patientID;
            _report.Extension = extension;
            _report.GlobalID = Guid.NewGuid();
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id
        {
            get { return _report.ID; }
        }

        /// <summary>
        /// Gets the patient id.
        /// </summary>
        /// <value>The patient id.</value>
        public int PatientID
        {
            get { return _report.PatientID; }
        }

        /// <summary>
        /// Gets the global id.
        /// </summary>
        /// <value>The global id.</value>
        public Guid GlobalID
        {
            get { return _report.GlobalID; }
        }

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <value>The extension.</value>
        public string Extension
        {
            get { return _report.Extension; }
        }

        /// <summary>
        /// Gets the last modified date.
        /// </summary>
        /// <value>The last modified date.</value>
        public DateTime? LastModifiedDate
        {
            get { return _report.LastModifiedDate; }
        }

        /// <summary>
        /// Gets the report file access.
        /// </summary>
        /// <value>The report file access.</value>
        public IAssociatedFile ReportFileAccess
        {
            get { return _report.Report; }
        }

        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>The URI.</value>
        public Uri Uri
        {
            // Null when the report has no associated file, rather than throwing.
            get { return _report.Report == null ? null : _report.Report.URI; }
        }

        /// <summary>
        /// Adds the specified report to the datastore.
        /// </summary>
        /// <param name="newReport">The new report.</param>
        /// <param name="factory">The factory.</param>
        public static void AddToDatastore(ReportBo newReport, IAccessFactory factory)
        {
            factory.ReportAccess.AddReport(newReport._report);
        }

        /// <summary>
        /// Gets the report by ID.
        /// </summary>
        /// <param name="reportId">The report id.</param>
        /// <param name="factory">The factory.</param>
        /// <returns></returns>
        public static ReportBo GetReportByID(int reportId, IAccessFactory factory)
        {
            var reportData = factory.ReportAccess.GetReportByID(reportId);
            return reportData == null ? null : new ReportBo(reportData);
        }

        /// <summary>
        /// Returns null when no report has that GlobalID.
        /// </summary>
        public static ReportBo GetReportByGlobalID(Guid reportId, IAccessFactory factory)
        {
            var reportData = factory.ReportAccess.GetReportByGlobalID(reportId);
            return reportData == null ? null : new ReportBo(reportData);
        }

        /// <summary>
        /// Gets all reports.
        /// </summary>
        /// <param name="factory">The factory.</param>
        /// <returns></returns>
        public static IEnumerable<ReportBo> GetAllReports(IAccessFactory factory)
        {
            return factory.ReportAccess.GetAllReports().Select(r => new ReportBo(r));
        }

        /// <summary>
        /// Gets all reports for patient.
        /// </summary>
        /// <param name="patID">The patient id.</param>
        /// <param name="factory">The factory.</param>
        /// <returns></returns>
        public static IEnumerable<ReportBo> GetAllReportsForPatient(int patID, IAccessFactory factory)
        {
            return factory.ReportAccess.GetAllReportsForPatient(patID).Select(r => new ReportBo(r));
        }

        /// <summary>
        /// Deletes the report.
        /// </summary>
        /// <param name="reportID">The report ID.</param>
        /// <param name="factory">The factory.</param>
        public static void Delete(int reportID, IAccessFactory factory)
        {
            factory.ReportAccess.DeleteReport(reportID);
        }

        /// <summary>
        /// Returns only identifiers and modification dates, not full reports; a null date is passed
        /// through to the access layer.
        /// </summary>
        public static IEnumerable<IdAndModDate<Guid>> GetModifiedReports(DateTime? newerThan, IAccessFactory factory)
        {
            return factory.ReportAccess.GetModifiedReports(newerThan);
        }

        /// <summary>
        /// Copies the report file from a URI.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        public bool CopyFromUri(Uri file)
        {
            // Returns false without touching the modified date when there is no associated file or
            // the copy fails.
            if (_report.Report == null || !((IAssocFile)_report.Report).CopyFromURI(file))
                return false;

            // A report not yet attached to a database has no factory, so the copy still succeeds
            // but no modified date is recorded.
            if (_report.DbFactory != null)
                _report.DbFactory.ReportAccess.UpdateModifiedDate(_report, null);

            return true;
        }

        /// <summary>
        /// Sets the last modified date.
        /// </summary>
        /// <param name="newModfiedDate">The new modfied date.</param>
        public void SetModifiedDate(DateTime newModfiedDate)
        {
            // Needs a factory on the record; unlike CopyFromUri there is no null check here.
            _report.DbFactory.ReportAccess.UpdateModifiedDate(_report, newModfiedDate);
        }
    }
}
