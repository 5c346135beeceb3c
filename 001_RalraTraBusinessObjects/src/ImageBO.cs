using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;
using RalraTra.Dicom;

namespace RalraTra.BusinessObjects
{
  /// <summary>
  /// Parser and Encoder for the DEX M Parameter attribute from the DICOM header
  /// </summary>
  public static class DexMParams
  {
    /// <summary>
    /// turns given image values into a DEX M string representation for the image values
    /// </summary>
    /// <param name="values">the image values to serialize</param>
    /// <returns> serialized values </returns>
    public static string EncodeMParams(TwoDImageValues values)
    {
      // A null value set encodes to an empty string rather than throwing.
      if (values == null) return string.Empty;

      // The invariant culture keeps decimal separators the same on every machine, so values
      // written on one locale parse on another.
      using (new ThreadTempInvariantCulture())
      {
        return PrivateTags.SerializeImageParameters(values);
      }
    }

    /// <summary>
    /// turns the given serialized Dex M string into the image values
    /// </summary>
    /// <param name="values">values to place all parsed values into, given so existing values can be kept</param>
    /// <param name="mparams">the serialized values to parse</param>
    public static void DecodeMParams(TwoDImageValues values, string mparams)
    {
      // Values must be parsed under the same invariant culture they were written in.
      using (new ThreadTempInvariantCulture())
      {
        // Fields missing from mparams keep whatever the given values object already holds.
        PrivateTags.ParseImageParameters(mparams, values);
      }
    }
  }

  /// <summary>
  /// Methods for manipulating visuals in the deleted state
  /// </summary>
  public static class RecycleBin
  {
    /// <summary>
    /// Empty the recycle bin.
    /// </summary>
    /// <param name="olderThan">Younger items than this number of days stay in the bin.</param>
    /// <param name="factory">Access for objects the the datastore.</param>
    public static void Empty(int olderThan, IAccessFactory factory)
    {
      // Deleting old visuals returns the ids of the series they belonged to, which may now be
      // empty.
      IEnumerable<int> seriesToDelete = VisualBo.DeleteOldVisuals(factory, olderThan);

      // Used as a set, so a study shared by several series is checked only once.
      var studyToCheck = new Dictionary<int, int>();
      foreach (int seriesId in seriesToDelete)
      {
        SeriesBo series = SeriesBo.GetSeriesById(seriesId, factory);
        if (series != null)
        {
          // A series is removed only when both its images and its movies are gone; otherwise it
          // still holds younger items.
          if ((ImageBo.GetAllImagesForSeries(seriesId, factory).Count() == 0) && (MovieBo.GetAllMoviesForSeries(factory, seriesId).Count() == 0))
          {
            studyToCheck[series.StudyRecordId] = series.StudyRecordId;
            SeriesBo.Delete(factory, seriesId);
          }
        }
      }

      // Cleanup moves upward: empty series, then empty studies, then removed patients with nothing
      // left.
      var personToCheck = new Dictionary<int, int>();
      foreach (KeyValuePair<int,int> studyId in studyToCheck)
      {
        StudyBo study = StudyBo.GetStudyById(studyId.Key, factory);
        if (study != null)
        {
          if (SeriesBo.GetAllSeriesForStudy(studyId.Key, factory).Count() == 0)
          {
            personToCheck[study.PatientId] = study.PatientId;
            StudyBo.Delete(factory, studyId.Key);
          }
        }
      }

      foreach (KeyValuePair<int, int> personId in personToCheck)
      {
        // PatientBo.GetPatientById can return null, and patient.Removed is read below without a
        // check.
        using (PatientBo patient = PatientBo.GetPatientById(factory, personId.Key, PersonAccessType.None))
        {
          // Only a patient already marked removed and with no studies and no reports is deleted;
          // active patients stay even when empty.
          if ((patient.Removed) && (StudyBo.GetAllStudiesForPatient(personId.Key, factory).Count() == 0) && (ReportBo.GetAllReportsForPatient(personId.Key, factory).Count() == 0))
          {
            PatientBo.Delete(factory, personId.Key);
          }
        }
      }
    }
  }

  /// <summary>
  /// Image encoder responsible for turning bitmap frames and 2D Image Values into a BMP file and saving it to disk.
  /// </summary>
  class WPFBmpImageEncoder : IImageEncoder
  {
    /// <summary>
    /// Image file to save to
    /// </summary>
    private Stream _imageFile;

    /// <summary>
    /// Each instance holds one encoder, and every SaveFile call adds a frame to it.
    /// </summary>
    public BitmapEncoder Encoder { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="WPFBmpImageEncoder"/> class.
    /// </summary>
    /// <param name="imageFile">Stream of disk file path to save image</param>
    public WPFBmpImageEncoder(Stream imageFile)
    {
      _imageFile = imageFile;
      Encoder = new BmpBitmapEncoder();
    }

    /// <summary>
    /// Encodes the specified values and image and saves it to disk
    /// </summary>
    /// <param name="image">Bitmap image to encode</param>
    /// <param name="imageValues">Values to use while encoding image</param>
    public void SaveFile(BitmapSource image, TwoDImageValues imageValues)
    {
      Encoder.Frames.Add(BitmapFrame.Create(image));

      // The stream passed in is closed and disposed here, so one encoder instance can save only
      // once.
      using (_imageFile)
      {
        Encoder.Save(_imageFile);

        _imageFile.Close();
      }
    }
  }

  /// <summary>
  /// Image encoder responsible for turning bitmap frames and 2D Image Values into a JPEG file and saving it to disk.
  /// </summary>
  class WPFJpegImageEncoder : IImageEncoder
  {
    /// <summary>
    /// Image file to save to
    /// </summary>
    private Stream _imageFile;

    public BitmapEncoder Encoder { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="WPFJpegImageEncoder"/> class.
    /// </summary>
    /// <param name="imageFile">Stream of disk file path to save image</param>
    public WPFJpegImageEncoder(Stream imageFile)
    {
      _imageFile = imageFile;
      Encoder = new JpegBitmapEncoder();
    }

    /// <summary>
    /// Encodes the specified values and image and saves it to disk
    /// </summary>
    /// <param name="image">Bitmap image to encode</param>
    /// <param name="imageValues">Values to use while encoding image</param>
    public void SaveFile(BitmapSource image, TwoDImageValues imageValues)
    {
      Encoder.Frames.Add(BitmapFrame.Create(image));

      // The stream passed in is closed and disposed here, so one encoder instance can save only
      // once.
      using (_imageFile)
      {
        Encoder.Save(_imageFile);

        _imageFile.Close();
      }
    }
  }
}
