using System;
using System.Collections.Generic;
using System.Linq;
using RalraTra.BusinessObjects;
using RalraTra.DexBusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
	/// <summary>
	/// Thin wrapper over ReportBo, with every datastore call routed through the default factory.
	/// </summary>
	public class DexReport
	{
		readonly ReportBo _report;

		#region Constructors

		/// <summary> Constructer used internally by enumerators </summary>
		/// <param name="report">ReportBO object to create DexReport from</param>
		public DexReport(ReportBo report)
		{
			_report = report;
		}

		/// <summary> Constructer used to create new DexReports from a patientID and Extension </summary>
		/// <param name="patientID">PatientID to associate with this DexReport</param>
		/// <param name="extension">Extension/MIMEtype to associate with this DexReport</param>
		public DexReport(int patientID, string extension)
		{
			// Creates an unsaved report; it reaches the datastore only through AddToDatastore.
			_report = new ReportBo(patientID, extension);	
		}

		#endregion

		#region Properities

		/// <summary> A unique integer ID for this report per local database </summary>
		public int ID { get { return _report.Id; } }

		/// <summary> The patientID for patient associated with this report </summary>
		/// <value>The patientI ID of the patient associated with Report</value>
		public int PatientID { get { return _report.PatientID; } }

		/// <summary> A guaranteed unique GUID for this report to identify across distributed databases </summary>
		public Guid GlobalID { get { return _report.GlobalID; } }

		/// <summary> The extension/MIMEtype of the report (TIF,PDF,DOC,etc.) </summary>
		public string Extension { get { return _report.Extension; } }

		/// <summary> The last time the report was modified before being added to the datastore </summary>
		public DateTime? LastModifiedDate { get { return _report.LastModifiedDate; } }

		/// <summary> Get/Sets the filename associated with this report </summary>
		/// <value>The filename associated with this report <see langword="null"/> if no file associated with this report</value>
		public string FileName 
		{ 
			get
			{
                var uri = _report.Uri;
				// Returns null when the report has no URI; otherwise the local file-system path of
				// that URI.
				return (uri == null) ? null : uri.LocalPath;
			} 
		}

		#endregion

		#region Methods

		public static void AddToDatastore(DexReport newReport)
		{
			// Static so that a report built with the patient and extension constructor can be
			// persisted afterwards.
			ReportBo.AddToDatastore(newReport._report, DexLayer.DefaultFactory);
		}

		public static DexReport GetReportByID(int reportID)
		{
			ReportBo result = ReportBo.GetReportByID(reportID, DexLayer.DefaultFactory);
			// Returns null when no report has the id, rather than an empty wrapper.
			return (result == null ? null : new DexReport(result));
		}

		/// <summary> Deletes the Report with the given reportID </summary>
		/// <param name="reportID">ReportID of the report to delete</param>
		public static void Delete(int reportID)
		{
			ReportBo.Delete(reportID, DexLayer.DefaultFactory);
		}

		/// <summary> Enumerates all of the reports in the current datastore </summary>
		/// <returns>Returns an enumeration of all reports in the current datastore</returns>
		public static IEnumerable<DexReport> GetAllReports()
		{
			// Lazy projection: the query result is wrapped only as the sequence is enumerated.
			return ReportBo.GetAllReports(DexLayer.DefaultFactory).Select(r => new DexReport(r));
		}

		/// <summary> Enumerates all of the reports in the current datastore associated with patID </summary>
		/// <param name="patID">PatientID to filter returned reports</param>
		/// <returns> Returns an enumeration of all the reports in current datastore associated with patID </returns>
		public static IEnumerable<DexReport> GetAllReportsForPatient(int patID)
		{
			return ReportBo.GetAllReportsForPatient(patID, DexLayer.DefaultFactory).Select(r => new DexReport(r));
		}

        public static DexReport GetReportByGlobalID(Guid globalID)
        {
            var report = ReportBo.GetReportByGlobalID(globalID, DexLayer.DefaultFactory);

            return report == null ? null : new DexReport(report);
        }

        /// <summary>
        /// Returns a collection of reports added, modified, or removed since the specified date.
        /// </summary>
        /// <param name="newerThan">Include only reports that were added, modified, or
        /// removed after this date.  Use null to include all reports.</param>
        /// <returns><see cref="T:System.Collections.Generic.IEnumerable`1" /> containing IdAndModDate structures
        /// that uniquely identify reports and the last time they were added, modified, or removed.</returns>
        public static IEnumerable<IdAndModDate<Guid>> GetModifiedReports(DateTime? newerThan)
        {
            // Returns ids and modification dates only, not report objects; passing null includes
            // every report.
            return ReportBo.GetModifiedReports(newerThan, DexLayer.DefaultFactory);
        }

		/// <summary> Reads the data from the filename and associates it with this report in the datastore </summary>
		/// <param name="filename">Filename to associate with this report in the datastore</param>
        public bool CopyFromFile(string filename)
        {
            // new Uri throws on relative paths, so a full path is needed; the boolean comes
            // straight from CopyFromUri.
            return _report.CopyFromUri(new Uri(filename));
        }

        #endregion
	}
}
