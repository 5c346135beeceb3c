/*
 * Keeps one DICOM worklist entry in shared static state and turns it into a study for a patient.
 * SetWorklistItems parses tag lines into Elements, and the tag properties read from it.
 * GetWorklistStudy checks the entry against the patient before it reuses or creates the study. Any
 * later set or clear changes what every caller sees next.
 */
using System;
using System.Text.RegularExpressions;
using RalraTra.DataLayer;
using RalraTra.Dicom;
using RalraTra.Dicom.Dcmtk;
using RalraTra.Logging_Core;
using System.Collections.Generic;

namespace RalraTra.BusinessObjects
{
  /// <summary>
  /// The DicomWorklistBo class provides services to get items from a DICOM 
  /// RIS Worklist, and to search for and create Studies that match those items.
  /// </summary>
  public static class DicomWorklistBo
  {
    #region Constructor

    static DicomWorklistBo()
    {
      Elements = new Dictionary<string, string>();
    }

    #endregion


    #region Static Data Members

    private static readonly ILog Log = LogManager.GetLogger(typeof(DicomWorklistBo));

    #endregion


    #region Static Properties

    public static Dictionary<string, string> Elements { get; private set; }

    #endregion


    public static void ClearWorklistItems()
    {
      Log.Info("Clearing worklist items");
      // Empties the current dictionary in place, whereas SetWorklistItems swaps in a new one.
      Elements.Clear();
    }

    public static void SetWorklistItems(IEnumerable<string> items)
    {
      Elements = new Dictionary<string, string>();

      // The pattern is not anchored: four hex digits, a comma, four hex digits, one whitespace
      // character, then the rest of the line; "0010,0020 ABC" gives key "0010,0020" and value
      // "ABC".
      var r = new Regex(@"([\da-fA-F]{4},[\da-fA-F]{4})\s(.*)");

      foreach (var item in items)
      {
        var m = r.Match(item);
        // Lines without a match are skipped, and a repeated tag keeps its last value.
        if (m.Success)
          Elements[m.Groups[1].Value] = m.Groups[2].Value;
      }

      foreach (var pair in Elements)
        Log.InfoFormat("{0} {1}", pair.Key, pair.Value);
    }


    #region Static Properties

    public static string PatientId
    {
      get
      {
        var key = CTagID.ToBridgeTag(CStdTags.PatientID);
        // Yields null when the tag is absent; a value is found only if this key has the same form
        // as the keys SetWorklistItems stores.
        return Elements.ContainsKey(key) ? Elements[key] : null;
      }
    }

    public static string StudyId
    {
      get
      {
        var key = CTagID.ToBridgeTag(CStdTags.StudyID);
        return Elements.ContainsKey(key) ? Elements[key] : null;
      }
    }

    public static string StudyInstanceUid
    {
      get
      {
        var key = CTagID.ToBridgeTag(CStdTags.StudyInstanceUID);
        return Elements.ContainsKey(key) ? Elements[key] : null;
      }
    }

    #endregion


    #region Static Methods

    /// <summary>
    /// Returns null when the worklist is empty or lacks a patient ID or study UID, when it names a
    /// different patient (compared ignoring case), or when it matches a study created on another
    /// local day; otherwise it returns the existing study or stores a new one that carries all the
    /// worklist tags.
    /// </summary>
    public static StudyBo GetWorklistStudy(IAccessFactory factory, int patID)
    {
      if (Elements.Count == 0)
      {
        Log.Info("No DICOM Work-list information available.");
        return null;
      }

      var pid = PatientId;
      if (pid == null)
      {
        Log.Error("PatientID is null");
        return null;
      }

      var suid = StudyInstanceUid;
      if (suid == null)
      {
        Log.Error("StudyInstanceUID is null");
        return null;
      }

      var pat = PatientBo.GetPatientById(factory, patID, PersonAccessType.None);
      if (string.Compare(pat.ExternalId, pid, true) != 0)
      {
        Log.Error("Patient ID's don't match: " + pat.ExternalId + " != " + pid);
        return null;
      }

      Log.Info("Worklist information exists for patient.");

      var study = StudyBo.GetStudyByUID(suid, factory);
      if (study != null)
      {
        // A study with no created date is reused without this check.
        if (study.CreatedDate.HasValue && DateTime.Now.ToLocalTime().Date != study.CreatedDate.Value.ToLocalTime().Date)
        {
          Log.Error("Worklist study exists, but the date is not today... " + study.CreatedDate.Value.ToLocalTime().Date);
          return null;
        }

        Log.Info("Worklist study already exists.");
        return study;
      }

      Log.Info("Creating new worklist study");
      study = new StudyBo {
        Name = "DICOM Work-list Study",
        PatientId = patID,
        ProviderId = pat.DefaultProviderId,
        ReferrerId = pat.DefaultReferrerId,
        UID = suid,
        DicomTags = new DBSettings(Elements)
      };
      if (StudyId != null)
        study.StudyID = StudyId;

      StudyBo.AddToDatastore(factory, study);
      return study;
    }

    #endregion

  }
}
