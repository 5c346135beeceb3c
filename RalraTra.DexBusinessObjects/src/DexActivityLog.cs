/*
 * Wraps one stored activity-log record for reading and writes new records through static helpers.
 * The constructor parses the stored event string into Events and uses that kind to decide which
 * stored fields appear as Parameter1 and Parameter2. Every write helper goes through AddEvent,
 * which adds the current Windows user name and passes the row to ActivityLogBo with
 * DexLayer.DefaultFactory. The static query and delete methods forward to ActivityLogBo with the
 * same factory, and each query result is wrapped in a new instance.
 */
using System;
using System.Linq;

namespace RalraTra.DexBusinessObjects {
    public class DexActivityLog {
        /// <summary>
        /// Stored as the message of Delete events, so on reading it comes back as Parameter1,
        /// because Delete maps Message to Parameter1.
        /// </summary>
        public const string DeletePatientSummary = "Patient deleted";
        /// <summary>
        /// Format with the old ID as {0} and the new ID as {1}, e.g. PatientRenumbered("7", "12",
        /// "15", m) stores "Patient &lt;12&gt; renumbered to &lt;15&gt;".
        /// </summary>
        public const string RenumberPatientSummary = "Patient <{0}> renumbered to <{1}>";
        /// <summary>
        /// Message for both clipboard import and clipboard export, so those rows read back with
        /// Parameter2 equal to "Clipboard".
        /// </summary>
        public const string Clipboard = "Clipboard";
        readonly RalraTra.BusinessObjects.ActivityLogBo _activityLog;
        /// <summary>
        /// Members are written as their names through ToString and parsed back by name in the
        /// constructor, so renaming a member makes rows written under the old name read back as
        /// Unknown.
        /// </summary>
        public enum Events {
            Delete,
            Move,
            XRay,
            Pano,
            Scan,
            Acquire,
            Video,
            DeleteXRay,
            ClipImport,
            DragImport,
            FileImport,
            FileExport,
            ClipExport,
            DeleteMovie,
            /// <summary>
            /// None of the write helpers store this value; it is only assigned when the stored
            /// string cannot be parsed.
            /// </summary>
            Unknown
        }
        public DexActivityLog(RalraTra.BusinessObjects.ActivityLogBo activity) {
            _activityLog = activity;
            try {
                // Enum.Parse is case-sensitive and throws on a null, empty or unmatched name, and
                // the catch turns each of these into Unknown. A numeric string also parses, e.g.
                // "3" gives Pano, while "99" gives an out-of-range value that falls to the default
                // branch.
                Event = (Events)Enum.Parse(typeof(Events), OperationString);
            } catch {
                Event = Events.Unknown;
            }
            // Patient-level events keep their text in Message, and file-level events put the file
            // name first and the detail text second.
            switch (Event) {
                case Events.Delete:
                case Events.Move:
                    Parameter1 = _activityLog.Message;
                    Parameter2 = string.Empty;
                    break;
                case Events.XRay:
                case Events.Pano:
                case Events.Scan:
                case Events.Acquire:
                case Events.Video:
                case Events.DeleteXRay:
                case Events.ClipImport:
                case Events.DragImport:
                case Events.FileImport:
                case Events.FileExport:
                case Events.ClipExport:
                case Events.DeleteMovie:
                    Parameter1 = _activityLog.Filename;
                    Parameter2 = _activityLog.Message;
                    break;
                // Reached for Unknown and for any out-of-range numeric value that Enum.Parse
                // accepted.
                default:
                    Parameter1 = string.Empty;
                    Parameter2 = string.Empty;
                    break;
            }
        }
        public int ID {
            get { return _activityLog.Id; }
        }
        public DateTime? EventDateTime {
            get { return _activityLog.EventDateTime; }
        }
        public string UserName {
            get { return _activityLog.UserName; }
        }
        public Events Event { get; private set; }
        public string OperationString {
            get { return _activityLog.Event; }
        }
        public string ItemID {
            get { return _activityLog.ItemID; }
        }
        public string Parameter1 { get; private set; }
        public string Parameter2 { get; private set; }
        public string Module {
            get { return _activityLog.Module; }
        }
        /// <summary>
        /// Returns null when no row has this ID instead of wrapping a null record.
        /// </summary>
        public static DexActivityLog GetLoggedEventByID(int id) {
            var activityBo = RalraTra.BusinessObjects.ActivityLogBo.GetLoggedEventByID(id, DexLayer.DefaultFactory);
            return activityBo == null ? null : new DexActivityLog(activityBo);
        }
        public static System.Collections.Generic.IEnumerable<DexActivityLog> GetAllEvents() {
            // Select is deferred, so each enumeration of the result creates new wrapper objects.
            return RalraTra.BusinessObjects.ActivityLogBo.GetAllEvents(DexLayer.DefaultFactory).Select(a => new DexActivityLog(a));
        }
        public static System.Collections.Generic.IEnumerable<DexActivityLog> GetEventsInRange(DateTime? startDate, DateTime? endDate) {
            return RalraTra.BusinessObjects.ActivityLogBo.GetEventsInRange(DexLayer.DefaultFactory, startDate, endDate).Select(a => new DexActivityLog(a));
        }
        public static void PatientDeleted(string patID, string patientInfo, string module) {
            // The patient ID becomes ItemID and patientInfo goes into the filename field, which
            // the Delete branch of the constructor does not expose.
            AddEvent(Events.Delete.ToString(), patID, patientInfo, DeletePatientSummary, module);
        }
        public static void PatientRenumbered(string patID, string oldID, string newID, string module) {
            AddEvent(Events.Move.ToString(), patID, string.Empty, string.Format(RenumberPatientSummary, oldID, newID), module);
        }
        public static void IntraOralXRayAcq(string patID, string fileName, string sourceSystem, string parameters, string module) {
            // Source system and parameters are joined with '|', e.g. "S" and "p" are stored as
            // "S|p" and read back as Parameter2.
            AddEvent(Events.XRay.ToString(), patID, fileName, sourceSystem + "|" + parameters, module);
        }
        public static void PanCephAcq(string patID, string fileName, string sourceSystem, string parameters, string module) {
            AddEvent(Events.Pano.ToString(), patID, fileName, sourceSystem + "|" + parameters, module);
        }
        public static void TwainScanAcq(string patID, string fileName, string scannerName, string module) {
            AddEvent(Events.Scan.ToString(), patID, fileName, scannerName, module);
        }
        public static void CameraAcq(string patID, string fileName, string twainName, string module) {
            AddEvent(Events.Acquire.ToString(), patID, fileName, twainName, module);
        }
        public static void VideoAcq(string patID, string fileName, string module) {
            AddEvent(Events.Video.ToString(), patID, fileName, string.Empty, module);
        }
        public static void XRayDeleted(string patID, string fileName, string initials, string module) {
            AddEvent(Events.DeleteXRay.ToString(), patID, fileName, initials, module);
        }
        public static void MovieDeleted(string patID, string fileName, string initials, string module) {
            AddEvent(Events.DeleteMovie.ToString(), patID, fileName, initials, module);
        }
        public static void ClipboardImport(string patID, string fileName, string module) {
            AddEvent(Events.ClipImport.ToString(), patID, fileName, Clipboard, module);
        }
        public static void DragAndDropImport(string patID, string fileName, string module) {
            // The message is the fixed text "Dropped", because a drop has no source name to
            // record.
            AddEvent(Events.DragImport.ToString(), patID, fileName, "Dropped", module);
        }
        public static void FileImport(string patID, string fileName, string sourceFile, string module) {
            AddEvent(Events.FileImport.ToString(), patID, fileName, sourceFile, module);
        }
        public static void FileExport(string patID, string fileName, string destinationFile, string module) {
            AddEvent(Events.FileExport.ToString(), patID, fileName, destinationFile, module);
        }
        public static void ClipboardExport(string patID, string fileName, string module) {
            AddEvent(Events.ClipExport.ToString(), patID, fileName, Clipboard, module);
        }
        public static void DeleteEventByID(int id) {
            RalraTra.BusinessObjects.ActivityLogBo.DeleteEventByID(DexLayer.DefaultFactory, id);
        }
        public static void DeleteEventsInRange(DateTime? startDate, DateTime? endDate) {
            RalraTra.BusinessObjects.ActivityLogBo.DeleteEventsInRange(DexLayer.DefaultFactory, startDate, endDate);
        }
        /// <summary>
        /// ItemID receives each caller's patient ID, and module is passed through unchanged.
        /// </summary>
        static void AddEvent(string evt, string itemID, string filename, string message, string module) {
            var currIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
            // If GetCurrent returns null, an empty user name is stored and the event is still
            // logged.
            var userName = currIdentity != null ? currIdentity.Name : string.Empty;
            RalraTra.BusinessObjects.ActivityLogBo.AddEvent(DexLayer.DefaultFactory, userName, evt, itemID, filename, message, module);
        }
    }
}
