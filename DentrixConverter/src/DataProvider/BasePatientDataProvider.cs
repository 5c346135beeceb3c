using System;
using System.Data.SqlClient;
using DentrixConverter.Conversion;
using DentrixConverter.DataProvider.DataObject;
using DentrixConverter.Misc;

namespace DentrixConverter.DataProvider
{
  internal abstract class BasePatientDataProvider : IPatientDataProvider, IDisposable
  {
    /// <summary>
    /// The logger used to report progress and problems.
    /// </summary>
    protected readonly ILogger Logger;

    #region Abstract Methods
    /// <summary>
    /// Called to dispose of an instance.
    /// </summary>
    public abstract void Dispose();
    #endregion

    #region Abstract Properties
    /// <summary>
    /// Gets the patients.
    /// </summary>
    public abstract System.Collections.Generic.IEnumerable<Patient> Patients { get; }
    /// <summary>
    /// Gets the number of patients.
    /// </summary>
    public abstract int PatientCount { get; }
    /// <summary>
    /// Gets the number of studies.
    /// </summary>
    public abstract int StudyCount { get; }
    /// <summary>
    /// Gets the number of series.
    /// </summary>
    public abstract int SeriesCount { get; }
    /// <summary>
    /// Gets the number of images.
    /// </summary>
    public abstract int ImageCount { get; }
    /// <summary>
    /// Get the number of tooth numbers
    /// </summary>
    public abstract int ToothNumberCount { get; }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="BasePatientDataProvider"/> class.
    /// </summary>
    protected BasePatientDataProvider(string connectionString, string dentrixDataFile, PracticeManagementSystemEnum pmsType, ILogger logger)
    {
      DentrixDataFile = dentrixDataFile;
      Logger = logger;
      PracticeManagementType = pmsType;
      ConnectionString = connectionString;
    }

    #region Public Properties
    /// <summary>
    /// Gets the Dentrix Database Connection String
    /// </summary>
    public string ConnectionString { get; private set; }
    /// <summary>
    /// Gets the Tooth Numbering Scheme
    /// </summary>
    public ToothNumberingSchemeEnum ToothNumberingScheme { get; private set; }
    /// <summary>
    /// Gets the PMS Type
    /// </summary>
    public PracticeManagementSystemEnum PracticeManagementType { get; private set; }
    /// <summary>
    /// Gets the path to the Dentrix data files
    /// </summary>
    public string DentrixDataFile { get; private set; }
    #endregion

    #region Protected Methods
    /// <summary>
    /// This method peforms any initializtion
    /// </summary>
    public virtual void Initialize()
    {
      // Clears the pooled connections for this connection string so that later opens get new
      // physical connections.
      using (var connection = new SqlConnection(ConnectionString))
        SqlConnection.ClearPool(connection);

      // Runs after the pool clear, and it needs a reachable database because it opens a connection
      // and queries it.
      DetermineToothNumberingScheme();
    }
    /// <summary>
    /// Normalize Gender
    /// </summary>
    protected static SydaviaGenderType GetSydaviaGender(string gender)
    {
      // The match is exact: surrounding spaces, full words, null or empty input all map to
      // Unknown.
      switch (gender)
      {
        case "M" :
        case "m":
          return SydaviaGenderType.Male;
        case "F" :
        case "f":
          return SydaviaGenderType.Female;
        default :
          return SydaviaGenderType.Unknown;
      }
    }
    /// <summary>
    /// Remove the hyphenation from a Social Security Number
    /// </summary>
    protected static string GetNormalizedSocialSecurityNumber(string ssn)
    {
      // Keeps only the ASCII digits and takes at most the first 9; for example "123-45-6789x0"
      // gives "123456789" and "12-3" gives "123". A null input throws.
      var numbers = string.Empty;

      for (int i = 0; i < ssn.Length; i++)
      {
        if (ssn[i] >= '0' && ssn[i] <= '9')
          numbers += ssn[i];
      }

      var idx = numbers.Length >= 9 ? 9 : numbers.Length;
      return numbers.Substring(0, idx);
    }
    /// <summary>
    /// Update the patient data from other sources.
    /// </summary>
    /// <param name="thePatient">The target patient</param>
    protected void UpdatePatientData(Patient thePatient)
    {
      if (PracticeManagementType == PracticeManagementSystemEnum.Dentrix || PracticeManagementSystemEnum.EasyDental == PracticeManagementType)
      {
        // Only IDs longer than 12 characters are resolved; shorter IDs stay as they are.
        if (thePatient.PatientId.Length > 12)
        {
          uint hID = 0;

          try
          {
            // When the flag is not 1, the ID library is never called and the patient always gets
            // an orphan ID.
            if (Misc.Global.checkDentrixIDDLL == 1)
            {
              // First thing we need to do is to open an instance of Dentrix ID
              hID = DentrixIDClass.DentrixId_Open(new System.Text.StringBuilder(DentrixDataFile));
              // A zero handle means the open failed, so the patient is left unchanged; the finally
              // block still runs but skips the close.
              if (hID == 0)
                return;

              // Each output buffer is given a capacity of 256 before the find call fills it.
              var id = new System.Text.StringBuilder(256);
              var uid = new System.Text.StringBuilder(string.Empty, 256);
              if (thePatient.PatientId.Length > 12)
                uid.Append(thePatient.PatientId);

              var last = new System.Text.StringBuilder(thePatient.LastName, 256);
              var first = new System.Text.StringBuilder(thePatient.FirstName, 256);
              var middle = new System.Text.StringBuilder(thePatient.MiddleName, 256);

              var dob = new System.Text.StringBuilder(256);
              var gender = new System.Text.StringBuilder(256);
              var ssn = new System.Text.StringBuilder(256);
              
              int err = DentrixIDClass.DentrixId_Find(hID, id, uid, last, first, middle, dob, ssn, gender);
              switch (err)
              {
                // On a match the ID is always replaced, but birthday and SSN are filled only when
                // empty, so values the source already holds win.
                case 0:
                  // Found a valid match
                  thePatient.PatientId = id.ToString();

                  if (string.IsNullOrEmpty(thePatient.Birthday))
                    thePatient.Birthday = dob.ToString();

                  if (string.IsNullOrEmpty(thePatient.SocialSecurityNumber))
                    thePatient.SocialSecurityNumber = GetNormalizedSocialSecurityNumber(ssn.ToString());

                  break;
                // A rename replaces the ID and all three name parts, and fills birthday and SSN
                // only when they are empty.
                case 1:
                  // Found a rename in "Patient ID Central"
                  thePatient.PatientId = id.ToString();
                  thePatient.LastName = last.ToString();
                  thePatient.FirstName = first.ToString();
                  thePatient.MiddleName = middle.ToString();

                  if (string.IsNullOrEmpty(thePatient.Birthday))
                    thePatient.Birthday = dob.ToString();

                  if (string.IsNullOrEmpty(thePatient.SocialSecurityNumber))
                    thePatient.SocialSecurityNumber = GetNormalizedSocialSecurityNumber(ssn.ToString());
                  break;
                case 2:
                case 3:
                  // The "O_" prefix plus the internal ID makes an orphan ID that stays stable
                  // across runs for the same internal record.
                  thePatient.PatientId = "O_" + thePatient.PatientInternalId;
                  string infoStr =
                    "Dentrix Patient ID (internal) not found! Creating orphaned patient UID = " + uid +
                    " ID = " + thePatient.PatientId + " Last = " + last +
                    " First = " + first + " Middle = " + middle +
                    " Birthdate = " + thePatient.Birthday +
                    " Gender = " + thePatient.Gender;

                  Logger.Log(LogType.Warning, infoStr);
                  break;
                default:
                  string errorStr = "General error in DentrixId_Find: UID=" + uid + ", Last=" + last + ", First=" + first + ", Middle=" + middle;
                  Logger.Log(LogType.Error, errorStr);
                  break;
              }
            }
            else
            {
              var uid = new System.Text.StringBuilder(256);
              var id = new System.Text.StringBuilder(string.Empty, 256);
              if (thePatient.PatientId.Length > 12)
                id.Append(thePatient.PatientId);

              var last = new System.Text.StringBuilder(thePatient.LastName, 256);
              var first = new System.Text.StringBuilder(thePatient.FirstName, 256);
              var middle = new System.Text.StringBuilder(thePatient.MiddleName, 256);

              var dob = new System.Text.StringBuilder(256);
              var gender = new System.Text.StringBuilder(256);
              var ssn = new System.Text.StringBuilder(256);

              // Without the library, every long ID becomes an orphan ID; this is logged as Info,
              // whereas the library's not-found cases log a Warning.
              thePatient.PatientId = "O_" + thePatient.PatientInternalId;
              string infoStr =
                "Dentrix Patient ID (internal) not found! Creating orphaned patient UID = " + id +
                " ID = " + thePatient.PatientId + " Last = " + last +
                " First = " + first + " Middle = " + middle +
                " Birthdate = " + thePatient.Birthday +
                " Gender = " + thePatient.Gender;

              Logger.Log(LogType.Info, infoStr);

            }
          }
          catch (Exception ex)
          {
            // Exceptions are logged and swallowed, so the import carries on with whatever the
            // patient held when the error happened.
            Logger.Log(LogType.Error, "Error in DentrixId_Find! (" + ex.Message + ")");
          }
          finally
          {
            // The handle is closed on every path once open returned a nonzero handle, including
            // early returns and exceptions.
            if (hID != 0)
              DentrixIDClass.DentrixId_Close(hID);
          }
        }
      }
    }
    /// <summary>
    /// determines the type of tooth numbering this installation is using
    /// </summary>
    void DetermineToothNumberingScheme()
    { 
      // detect if the Dentrix install is using US or Universal tooth mapping
      using (var conn = new SqlConnection(ConnectionString)) {
        conn.Open();
        using(var cmd = new SqlCommand())
        {
          cmd.Connection = conn;
          cmd.CommandText = "SELECT DATABASEPROPERTYEX(db_name(), 'Collation') AS 'DB_Collaction'";
          string toothScheme;
          using (var reader = cmd.ExecuteReader()) {
            toothScheme = string.Empty;
            // If the query returns no row, the scheme falls back to Universal.
            if (reader != null && reader.Read())
              toothScheme = reader.GetString(0);
          }

          // if we get ""SQL_Latin..."" in the STR1 - this is US numbering sceeme
          ToothNumberingScheme = toothScheme == "SQL_Latin1_General_CP1_CI_AS" ? ToothNumberingSchemeEnum.UnitedStates : ToothNumberingSchemeEnum.International;
        }
      }
    }
    #endregion
  }
}
