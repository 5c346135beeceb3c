using System;
using System.Collections.Generic;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.BusinessObjects
{
  /// <summary>
  /// Series Business Object
  /// </summary>
  public class SeriesBo : BusinessObject
  {
    /// <summary>
    /// Series Data Object
    /// </summary>
    private readonly SeriesData _series;
    /// <summary>
    /// Initializes a new instance of the <see cref="SeriesBo"/> class.
    /// </summary>
    public SeriesBo()
      : this(SeriesData.CreateAll())
    {
      // A new series gets a generated DICOM series UID, so UID is never empty after this
      // constructor.
      UID = Dicom.Dcmtk.CUidStrings.GenerateSeriesUid();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SeriesBo"/> class.
    /// </summary>
    /// <param name="series">The series.</param>
    public SeriesBo(SeriesData series)
    {
      _series = series;
    }

    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <value>The id.</value>
    public int Id
    {
      get { return _series.ID; }
    }

    /// <summary>
    /// Gets or sets the study record id.
    /// </summary>
    /// <value>The study record id.</value>
    public int StudyRecordId
    {
      get { return _series.StudyRecordID; }
      set 
      { 
        _series.StudyRecordID = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the name of the series.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
      get { return _series.Name; }
      set 
      {
        _series.Name = value;
        OnChanged();
      }
    }
    
    /// <summary>
    /// Gets or sets the acquisition date.
    /// </summary>
    /// <value>The acquisition date.</value>
    public DateTime? AcquisitionDate
    {
      get { return _series.AcquisitionDate; }
      set { _series.AcquisitionDate = value;
      OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the created date.
    /// </summary>
    /// <value>The created date.</value>
    public DateTime? CreatedDate
    {
      get { return _series.CreatedDate; }
      set { _series.CreatedDate = value;
      OnChanged();
      }
    }

    /// <summary>
    /// Gets the last modified date.
    /// </summary>
    /// <value>The last modified date.</value>
    public DateTime? LastModifiedDate
    {
      get { return _series.LastModifiedDate; }
    }

    /// <summary>
    /// Gets or sets the UID.
    /// </summary>
    /// <value>The UID.</value>
    /// <exception cref="ArgumentOutOfRangeException">UID length must be at least 1 and no more than 65 characters in length</exception>
    public string UID
    {
      get { return _series.UID; }
      set 
      {
        // Null, empty or over 65 characters is rejected before the stored value changes.
        if (string.IsNullOrEmpty(value) || value.Length > 65)
          throw new ArgumentOutOfRangeException("value", "UID length must be at least 1 and no more than 65 characters in length");
        _series.UID = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the series num.
    /// </summary>
    /// <value>The series num.</value>
    /// <exception cref="ArgumentOutOfRangeException">SeriesNum must be a positive non-zero integer.</exception>
    public int SeriesNum
    {
      get { return _series.SeriesNum; }
      set 
      {
        // Zero and negative numbers are rejected; series numbers start at 1.
        if (value <= 0)
          throw new ArgumentOutOfRangeException("value", "SeriesNum must be a positive non-zero integer.");
        _series.SeriesNum = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets or sets the dicom settings.
    /// </summary>
    /// <value>The settings which must be flat name/value pairs.</value>
    public DBSettings DicomTags
    {
      get { return _series.DicomTags; }
      set
      {
        _series.DicomTags = value;
        OnChanged();
      }
    }

    /// <summary>
    /// Gets all series.
    /// </summary>
    /// <param name="factory">The factory.</param>
    /// <returns>All series as business objects.</returns>
    public static IEnumerable<SeriesBo> GetAllSeries(IAccessFactory factory)
    {
      return (CreateList(factory.SeriesAccess.GetAllSeries()));
    }

    public static IEnumerable<IdAndModDate<string>> GetModifiedSeries(IAccessFactory factory, DateTime? newerThan)
    {
      return (factory.SeriesAccess.GetModifiedSeries(newerThan));
    }
   
    /// <summary>
    /// Gets all series for study.
    /// </summary>
    /// <param name="studyRecordId">The study record id.</param>
    /// <param name="factory">The factory.</param>
    /// <returns>The series of the study as business objects.</returns>
    public static IEnumerable<SeriesBo> GetAllSeriesForStudy(int studyRecordId, IAccessFactory factory)
    {
      return (CreateList(factory.SeriesAccess.GetAllSeriesForStudy(studyRecordId)));
    }

    /// <summary>
    /// Gets the series by number.
    /// </summary>
    /// <param name="seriesNum">The series num.</param>
    /// <param name="studyRecordId">The study record id.</param>
    /// <param name="factory">The factory.</param>
    /// <returns>The series or null.</returns>
    public static SeriesBo GetSeriesByNumber(int seriesNum, int studyRecordId, IAccessFactory factory)
    {
      // Scans every series of the study and returns the first match, so with duplicate numbers the
      // first one wins.
      foreach (SeriesBo series in GetAllSeriesForStudy(studyRecordId, factory))
      {
        if (series.SeriesNum == seriesNum)
          return series;
      }
      return null;
    }

    /// <summary>
    /// Gets the series by id.
    /// </summary>
    /// <param name="seriesId">The series id.</param>
    /// <param name="factory">The factory.</param>
    /// <returns>The series or null.</returns>
    public static SeriesBo GetSeriesById(int seriesId, IAccessFactory factory)
    {
      var series = factory.SeriesAccess.GetSeriesByID(seriesId);
      if (series == null)
      {
        return null;
      }
      return new SeriesBo(series);
    }

    /// <summary>
    /// Gets the series by UID.
    /// </summary>
    /// <param name="uid">The uid.</param>
    /// <param name="factory">The factory.</param>
    /// <returns>The series or null.</returns>
    public static SeriesBo GetSeriesByUID(string uid, IAccessFactory factory)
    {
      var series = factory.SeriesAccess.GetSeriesByUID(uid);
      if (series == null)
      {
        return null;
      }
      return new SeriesBo(series);
    }

    /// <summary>
    /// Adds the series to datastore.
    /// </summary>
    /// <param name="factory">The factory.</param>
    /// <param name="newSeries">The new series.</param>
    public static void AddToDatastore(IAccessFactory factory, SeriesBo newSeries)
    {
      factory.SeriesAccess.AddSeries(newSeries._series);
      // Id is read after AddSeries, so the log shows the id assigned in the store.
      Log.Info("Series " + newSeries.Id + " added to study " + newSeries.StudyRecordId + ".");
      newSeries.Changed = false;
    }

    /// <summary>
    /// Deletes the specified series.
    /// </summary>
    /// <param name="factory">The factory.</param>
    /// <param name="key">The key.</param>
    public static void Delete(IAccessFactory factory, int key)
    {
      // Images and movies are deleted before the series row, so none is left pointing at the
      // deleted series.
      foreach (ImageBo image in ImageBo.GetAllImagesForSeries(key, factory))
      {
        ImageBo.Delete(factory, image.Id);
      }

      foreach (MovieBo movie in MovieBo.GetAllMoviesForSeries(factory, key))
      {
        MovieBo.Delete(factory, movie.Id);
      }

      factory.SeriesAccess.DeleteSeries(key);
      Log.Info("Series " + key + " deleted.");
    }

    /// <summary>
    /// Writes the given modified date straight to the store without saving the other fields.
    /// </summary>
    public void SetModifiedDate(DateTime newModifiedDate)
    {
      _series.DBFactory.SeriesAccess.UpdateModifiedDate(_series, newModifiedDate);
    }

    /// <summary>
    /// Updates this series data in the datastore.
    /// </summary>
    protected override void UpdateData()
    {
      // After the fields are written, a null date lets the access layer set the modified date
      // itself.
      _series.DBFactory.SeriesAccess.UpdateSeries(_series);

      //Triggers the ModDate update
      _series.DBFactory.SeriesAccess.UpdateModifiedDate(_series, null);
    }

    /// <summary>
    /// Creates the list.
    /// </summary>
    /// <param name="srs">The series.</param>
    /// <returns>The series as business objects.</returns>
    private static IEnumerable<SeriesBo> CreateList(IEnumerable<SeriesData> srs)
    {
      // The list is built lazily, so each enumeration re-reads the source sequence.
      foreach (var series in srs)
      {       
        yield return new SeriesBo(series);       
      }
    }
    private static readonly ILog Log = LogManager.GetLogger(typeof(SeriesBo));
  }
}
