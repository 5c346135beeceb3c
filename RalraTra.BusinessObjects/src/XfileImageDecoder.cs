/*
 * Decodes image files through native Xfile calls and WPF imaging. LoadImageValues fills one
 * TwoDImageValues by running each metadata reader in a fixed order while holding a lock inherited
 * from the base class, then calls the native buffer release once. Most readers allocate unmanaged
 * string buffers, pass them to a native call and copy ANSI strings back only when the call reports
 * success. The buffers are freed in finally blocks. The pixel data is loaded separately by the
 * concrete subclass's LoadImage.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.BusinessObjects
{
  /// <summary>
  /// Subclasses supply only LoadImage; all metadata reading is shared here and keyed on the file
  /// path.
  /// </summary>
  public abstract class XfileImageDecoder : DexImageBase, IImageDecoder, IDisposable
  {
    protected readonly string _path;

    public abstract BitmapSource LoadImage();

    protected XfileImageDecoder(string path)
    {
      _path = path;
    }

    /// <summary>
    /// The lock serializes every metadata read across instances that share the base-class lock
    /// object, so native calls from different decoders never interleave.
    /// </summary>
    public TwoDImageValues LoadImageValues()
    {
      lock (_XfileLock)
        return ReadImageMetadata();
    }

    private TwoDImageValues ReadImageMetadata()
    {
      // Starts from CreateAll, so any field whose reader fails keeps the value CreateAll gave it.
      var imageValues = TwoDImageValues.CreateAll();

      ReadPatientInfo(imageValues);
      ReadPracticeInfo(imageValues);
      ReadComments(imageValues);
      ReadTeeth(imageValues);
      ReadMParams(imageValues);
      ReadAcqDateTime(imageValues);
      ReadUnitSize(imageValues);
      ReadContrastBrightness(imageValues);
      ReadBlackWhite(imageValues);
      ReadCrownPosition(imageValues);
      ReadImageUid(imageValues);
      ReadImageAuthenticity(imageValues);

      // Runs after all twelve readers, once per metadata load, not after each native call.
      XfileMethods.XfileReleaseBuffers();
      return imageValues;
    }

    private void ReadPatientInfo(TwoDImageValues imageValues)
    {
      // The 256-byte sizes equal XfileConstants.BANGLIB_STR_LENGTH, which the native strings must
      // fit.
      var pExternalID = Marshal.AllocHGlobal(256);
      var pPatientName = Marshal.AllocHGlobal(256);
      var pDateOfBirth = Marshal.AllocHGlobal(256);
      var pProviderName = Marshal.AllocHGlobal(256);

      try
      {
        if (XfileMethods.XfileTryReadPatientInfo(_path, pExternalID, pPatientName, pDateOfBirth, pProviderName))
        {
          imageValues.ExternalId = Marshal.PtrToStringAnsi(pExternalID);
          imageValues.PatientName = Marshal.PtrToStringAnsi(pPatientName);

          DateTime dob;

          // A date of birth that fails to parse is skipped, while the other patient fields are
          // still set.
          if (DateTimeUtil.TryParseDate(Marshal.PtrToStringAnsi(pDateOfBirth), out dob))
          {
            imageValues.DateOfBirth = new DBDate(dob);
          }

          imageValues.ProviderName = Marshal.PtrToStringAnsi(pProviderName);
        }
      }
      finally
      {
        // Freed in reverse order of allocation, and inside finally, so the buffers are released
        // even if the native call or a string conversion throws.
        Marshal.FreeHGlobal(pProviderName);
        Marshal.FreeHGlobal(pDateOfBirth);
        Marshal.FreeHGlobal(pPatientName);
        Marshal.FreeHGlobal(pExternalID);
      }
    }

    private void ReadPracticeInfo(TwoDImageValues imageValues)
    {
      var pPracticeName = Marshal.AllocHGlobal(256);
      try
      {
        if (XfileMethods.XfileTryReadPracticeInfo(_path, pPracticeName))
          imageValues.PracticeName = Marshal.PtrToStringAnsi(pPracticeName);
      }
      finally
      {
        Marshal.FreeHGlobal(pPracticeName);
      }
    }

    private void ReadComments(TwoDImageValues imageValues)
    {
      var pDescription = Marshal.AllocHGlobal(32000);
      var pAnnotations = Marshal.AllocHGlobal(32000);

      try
      {
        // Unlike the other readers, this one has no success check: both strings are copied
        // whatever the native call did, and the 32000 capacity is passed so the native side can
        // bound its writes.
        XfileMethods.XfileReadNotes(_path, pDescription, 32000, pAnnotations, 32000);

        imageValues.Description = Marshal.PtrToStringAnsi(pDescription);
        imageValues.Annotations = Marshal.PtrToStringAnsi(pAnnotations);
      }
      finally
      {
        Marshal.FreeHGlobal(pAnnotations);
        Marshal.FreeHGlobal(pDescription);
      }
    }

    private void ReadTeeth(TwoDImageValues imageValues)
    {
      int rawTeethMask = 0;

      // Teeth are created only when the mask is read; otherwise Teeth keeps its initial value.
      if (XfileMethods.XfileTryReadTeeth(_path, ref rawTeethMask))
      {
        imageValues.Teeth = new DBTeeth();
        DexTeeth.SetDexTeeth(imageValues.Teeth, rawTeethMask);
      }
    }

    private void ReadMParams(TwoDImageValues imageValues)
    {
      var pMParams = Marshal.AllocHGlobal(256);

      try
      {
        if (XfileMethods.XfileTryReadImageParams(_path, pMParams))
          DexMParams.DecodeMParams(imageValues, Marshal.PtrToStringAnsi(pMParams));
      }
      finally
      {
        Marshal.FreeHGlobal(pMParams);
      }
    }

    private void ReadAcqDateTime(TwoDImageValues imageValues)
    {
      var pAcqDate = Marshal.AllocHGlobal(256);
      var pAcqTime = Marshal.AllocHGlobal(256);
      // The DateTime.Now start value is never stored; AcquisitionDate is set only when both
      // strings parse.
      DateTime acqDateTime = DateTime.Now;

      try
      {
        if (XfileMethods.XfileTryReadAcquisitionDateTime(_path, pAcqDate, pAcqTime))
        {
          if (DateTimeUtil.TryParseDateTime(Marshal.PtrToStringAnsi(pAcqDate), Marshal.PtrToStringAnsi(pAcqTime), out acqDateTime))
          {
            imageValues.AcquisitionDate = new UtcDateTimeWithOffset(acqDateTime);
          }
        }
      }
      finally
      {
        Marshal.FreeHGlobal(pAcqTime);
        Marshal.FreeHGlobal(pAcqDate);
      }
    }

    private void ReadUnitSize(TwoDImageValues imageValues)
    {
      int width = 0;
      int height = 0;

      // UnitSize is always replaced, even when the read fails; the raw values are divided by 1000,
      // so 25 and 30 become 0.025 and 0.03.
      imageValues.UnitSize = new DBUnitSize();
      if (XfileMethods.XfileTryReadPixelSpacing(_path, ref width, ref height))
      {
        imageValues.UnitSize.X = width / 1000.0;
        imageValues.UnitSize.Y = height / 1000.0;
      }
    }

    private void ReadContrastBrightness(TwoDImageValues imageValues)
    {
      int rotation = 0;
      int lx = 0;
      int ly = 0;
      int ux = 0;
      int uy = 0;
      int hue = 0;
      int sat = 0;

      if (XfileMethods.XfileTryReadOriLux(_path, ref rotation, ref lx, ref ly, ref ux, ref uy, ref hue, ref sat))
      {
        // Rotation codes outside 2 to 8 become OK_Left through ToOrientation's default.
        imageValues.TotalRotation = OrientationHelper.ToOrientation(rotation);
        imageValues.Lx = lx;
        imageValues.Ly = ly;
        imageValues.Ux = ux;
        imageValues.Uy = uy;
        imageValues.Hue = hue;
        imageValues.Sat = sat;
      }
    }

    private void ReadBlackWhite(TwoDImageValues imageValues)
    {
      int black = 0;
      int white = 0;

      if (XfileMethods.XfileTryReadBlackWhite(_path, ref black, ref white))
      {
        imageValues.ClearVuBlack = black;
        imageValues.ClearVuWhite = white;
      }
    }

    private void ReadCrownPosition(TwoDImageValues imageValues)
    {
      var pCrownPos = Marshal.AllocHGlobal(256);
      try
      {
        if (XfileMethods.XfileTryReadCrownPos(_path, pCrownPos))
          imageValues.CrownPosition = Marshal.PtrToStringAnsi(pCrownPos);
      }
      finally
      {
        Marshal.FreeHGlobal(pCrownPos);
      }
    }

    private void ReadImageUid(TwoDImageValues imageValues)
    {
      var pUid = Marshal.AllocHGlobal(256);
      try
      {
        if (XfileMethods.XfileTryReadSOPInstanceUID(_path, pUid))
          imageValues.ImageInstanceUID = Marshal.PtrToStringAnsi(pUid);
      }
      finally
      {
        Marshal.FreeHGlobal(pUid);
      }
    }

    private void ReadImageAuthenticity(TwoDImageValues imageValues)
    {
      // Only a return of 0 counts as original, which equals XfileConstants.AUTH_ORIGINAL; any
      // other value, such as 1 or 2, sets false.
      int authType = XfileMethods.XfileCheckCrc(_path);
      imageValues.IsOriginalImage = (authType == 0);
    }

    public void Dispose()
    {
    }
  }

  /// <summary>
  /// Reads pixels with WPF's TIFF decoder and takes its metadata from the shared native readers in
  /// the base class.
  /// </summary>
  public class XfileTiffImageDecoder : XfileImageDecoder
  {
    private static readonly ILog Log = LogManager.GetLogger(typeof(XfileTiffImageDecoder));

    public XfileTiffImageDecoder(string path)
      : base(path)
    {
    }

    /// <summary>
    /// Returns the first frame only, or null after logging the exception's type name if decoding
    /// fails.
    /// </summary>
    public override BitmapSource LoadImage()
    {
      using (var stream = System.IO.File.OpenRead(_path))
      {
        try
        {
          stream.Seek(0, System.IO.SeekOrigin.Begin);
          BitmapDecoder decoder = new TiffBitmapDecoder(stream,
             BitmapCreateOptions.PreservePixelFormat,
              BitmapCacheOption.OnLoad);
          return decoder.Frames[0];
        }
        catch (Exception e)
        {
          Log.Error(e.GetType().Name, e);
        }
      }
      return null;
    }
  }

  /// <summary>
  /// Integer codes for the native library's results and options.
  /// </summary>
  internal class XfileConstants
  {
    // Must match string lengths returned by bangDicomLib.lib
    public const int BANGLIB_STR_LENGTH = 256;

    public const int TYPE_UNKNOWN = 0;
    public const int TYPE_INTRAORAL = 1;
    public const int TYPE_EXTRAORAL = 2;
    public const int TYPE_XRAY = 4;
    public const int TYPE_PHOTO = 8;
    /// <summary>
    /// Type codes are bit flags that add up: intraoral X-ray is 1 + 4 = 5, extraoral photo is 2 + 8
    /// = 10, and TYPE_PHOTOID takes the next bit, 16.
    /// </summary>
    public const int TYPE_INTRAORAL_XRAY = TYPE_INTRAORAL + TYPE_XRAY;
    public const int TYPE_EXTRAORAL_XRAY = TYPE_EXTRAORAL + TYPE_XRAY;
    public const int TYPE_INTRAORAL_PHOTO = TYPE_INTRAORAL + TYPE_PHOTO;
    public const int TYPE_EXTRAORAL_PHOTO = TYPE_EXTRAORAL + TYPE_PHOTO;
    public const int TYPE_PHOTOID = 0x10;

    public const int GENDER_UNKNOWN = 0;
    public const int GENDER_MALE = 1;
    public const int GENDER_FEMALE = 2;

    public const int AUTH_ORIGINAL = 0;
    public const int AUTH_MODIFIED = 1;
    public const int AUTH_COMPOSED = 2;

    public const int COMP_TIFF = 0;
    public const int COMP_DEXIS_BEST = 1;
    public const int COMP_DEXIS_BETTER = 2;
    public const int COMP_DEXIS_COMPRESSED = 3;
    public const int COMP_DEXIS_HIGH_COMPRESSED = 4;
    public const int COMP_HALF_TIFF = 5;
    public const int COMP_DICOM = 6;

    /// <summary>
    /// ROT_NONE to ROT_FLIP_270 span 1 to 8, the same range OrientationHelper.ToOrientation
    /// handles; ROT_DETECT, 0, falls to that method's default.
    /// </summary>
    public const int ROT_DETECT = 0;
    public const int ROT_NONE = 1;
    public const int ROT_90 = 2;
    public const int ROT_180 = 3;
    public const int ROT_270 = 4;
    public const int ROT_FLIP = 5;
    public const int ROT_FLIP_90 = 6;
    public const int ROT_FLIP_180 = 7;
    public const int ROT_FLIP_270 = 8;
  }
}
