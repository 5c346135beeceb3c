using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;
using RalraTra.Dicom;
using RalraTra.Dicom.Dcmtk;
using RalraTra.Logging_Core;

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
        // PatientBo.GetPatientById returns null for a patient that is already gone; such a
        // patient is skipped.
        using (PatientBo patient = PatientBo.GetPatientById(factory, personId.Key, PersonAccessType.None))
        {
          // Only a patient already marked removed and with no studies and no reports is deleted;
          // active patients stay even when empty.
          if ((patient != null) && (patient.Removed) && (StudyBo.GetAllStudiesForPatient(personId.Key, factory).Count() == 0) && (ReportBo.GetAllReportsForPatient(personId.Key, factory).Count() == 0))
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

    /**\~English	\details ImageBo is used to access information about a Image element in the database.
     */
    /**\~Japanese	\details 	ImageBo クラスは、データベース内の画像関連データにアクセスするために提供されています。
     */
    public class ImageBo : CaptureBo
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ImageBo));

        /**\English	\brief The region of interest ( ROI) left x-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection"of this image.
         * \details ROI will be the default image size. ( 0, 0) is starting position of ROI left side.
         */
        /**\~Japanese	\brief この画像の \ref BusinessObjects.SettingsBag "設定"内の関心領域 (ROI) の左 X 座標ビットです。
         * \details ROI がデフォルトの画像サイズになります。 ( 0, 0) は ROI 左側のスタート位置です。
         */
        public const string LxKey = "Lx";

        /**\English	\brief The region of interest ( ROI) left y-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         * \details ROI will be the default image size. ( 0, 0) is starting position of ROI upper.
         */
        /**\~Japanese	\brief この画像の \ref BusinessObjects.SettingsBag "設定"内の関心領域 (ROI) の左 Y 座標ビットです。
         * \details ROI がデフォルトの画像サイズになります。 ( 0, 0) は ROI 上部のスタート位置です。
         */
        public const string LyKey = "Ly";

        /**\English	\brief The region of interest ( ROI) right x-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         * \details ROI will be the default image size. ( 255, 255) is ending position of ROI right side.
         */
        /**\~Japanese	\brief この画像の \ref BusinessObjects.SettingsBag　"設定"内の関心領域 (ROI) の右 X 座標ビットです。
         * \details ROI がデフォルトの画像サイズになります。 ( 255, 255) は ROI 右側の終了位置です。
         */
        public const string UxKey = "Ux";

        /**\English	\brief The region of interest ( ROI) right y-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         * \details ROI will be the default image size. ( 255, 255) is ending position of ROI lower.
         */
        /**\~Japanese	\brief この画像の \ref BusinessObjects.SettingsBag "設定"内の関心領域 (ROI) の右 Y 座標ビットです。
         * \details ROI がデフォルトの画像サイズになります。 ( 255, 255) は ROI 下部の終了位置です。
         */
        public const string UyKey = "Uy";

        /**\English	\brief The clear visual technology left x-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の高画質テクノロジーの左 x 座標ビットです。
         */
        public const string ClearVuLxKey = "CvLx";

        /**\English	\brief The clear visual technology left y-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の高画質テクノロジーの左 y 座標ビットです。
         */
        public const string ClearVuLyKey = "CvLy";

        /**\English	\brief The clear visual technology right x-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の高画質テクノロジーの右 x 座標ビットです。
         */
        public const string ClearVuUxKey = "CvUx";

        /**\English	\brief The clear visual technology right y-coordinate bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の高画質テクノロジーの右 y 座標ビットです。
         */
        public const string ClearVuUyKey = "CvUy";

        /**\English	\brief The saturation hue bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の彩度ヒュービットです。
         */
        public const string HueKey = "Hue";

        /**\English	\brief The brightness sat bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の明度彩度ビットです。
         */
        public const string SatKey = "Sat";

        /**\English	\brief The clear visual technique black bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image. 
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の高画質テクノロジーの黒色ビットです。 
         */
        public const string ClearVuBlackKey = "CVBlack";

        /**\English	\brief The clear visual technique white bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image. 
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の高画質テクノロジーの白色ビットです。 
         */
        public const string ClearVuWhiteKey = "CVWhite";

        /**\English	\brief The crown position bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内の歯冠位置ビットです。
         */
        public const string CrownPosKey = "CrownPos";

        /**\English	\brief The raw minimum bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内のローデータ最小ビットです。
         */
        public const string RawMinKey = "RawMin";

        /**\English	\brief The raw maximum bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内のローデータ最大ビットです。
         */
        public const string RawMaxKey = "RawMax";

        /**\English	\brief The raw gamma bits in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内のガンマシグナルです。
         */
        public const string RawGammaKey = "RawGamma";

        /**\English	\brief The is original bit in the \ref BusinessObjects.SettingsBag "Settings Collection" of this image.
         */
        /**\~Japanese \brief この画像の \ref BusinessObjects.SettingsBag "設定"内のオリジナルビットです。
         */
        public const string IsOriginalKey = "IsOrig";

        
        private readonly TwoDImageData _image;

        /**\English	\brief New instance of ImageBo.
         */
        /**\~Japanese	\brief ImageBo の新しいインスタンス。
         */
        public ImageBo()
            : this(TwoDImageData.CreateAll())
        {
            // The parameterless constructor always assigns a fresh SOP Instance UID, so every new
            // image carries a non-empty UID before any values are applied;
            // TryAssignImageParameters replaces it only with a non-empty UID from the tag values.
            UID = CUidStrings.GenerateSopInstanceUid();
        }

        /**\English	\brief ImageBo with a capture data image.
         * \details When creating a new instance of ImageBo, set the member variable based on the argument value.
         * \param[in] imageData	Image data ::TwoDImageData
         */
        /**\~Japanese	\brief TwoDImageData を取得します。 
         * \details　ImageBo の新しいインスタンスが作成される時、引数値を基に、メンバー変数を設定します。 
         * \param[in] imageData	Image データ :: TwoDImageData 
         */
        public ImageBo(TwoDImageData imageData)
            : base(imageData.CaptureData)
        {
            // All properties read and write through this shared data object, so changes made here
            // are visible to anyone else holding the same TwoDImageData.
            _image = imageData;
        }

        /**\English	\brief Get/Set SHA1 Hash string image data.
         * \details Get/Set SHA1 Hash string image data.
         */
        /**\~Japanese	\brief SHA1 Hash string image データを取得/設定します。 
         * \details SHA1 Hash string image データを取得/設定します。 
         */
        public string SecurityHash
        {
            get { return _image.SecurityHash; }
            // The hash is set only by this class, after the image file is written, copied or
            // deleted, so it stays tied to the file contents on disk.
            private set { _image.SecurityHash = value; }
        }

        /**\English	\brief 画像の一意画像 ID ／Unique Object Identifier（UID）
         */
        /**\~Japanese	\brief 画像の一意画像 ID ／Unique Object Identifier（UID）
         */
        public string UID
        {
            get
            {
                return _image.UID;
            }
            set
            {
                // The length check runs before the null check, so a null value throws
                // NullReferenceException rather than ArgumentOutOfRangeException. Accepted lengths
                // are 1 to 65 characters.
                if (value.Length > 65 || string.IsNullOrEmpty(value))
                    throw new ArgumentOutOfRangeException("value", "UID length must be at least 1 and no more than 65 characters in length");
                _image.UID = value;
                // OnChanged marks the record as modified so that the next update writes the new
                // UID.
                OnChanged();
            }
        }

        /**\English	\brief Sequential image number.
         * \details If using study groups, this will be the image number relative to the study group.
         */
        /**\~Japanese	\brief 連番の画像番号。
         * \details　study group を利用する場合、これは study groupの他の image と比較して image number となります。
         */
        public int ImageNum
        {
            get { return _image.ImageNum; }
            set
            {
                // Zero and negative numbers are rejected. This is why TryAssignImageParameters
                // skips an ImageNumber that is not positive instead of assigning it.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value", "ImageNum must be a positive non-zero integer.");
                _image.ImageNum = value;
                OnChanged();
            }
        }

        /**\English	\brief Tells if the image is the original image.
         */
        /**\~Japanese	\brief 画像がオリジナルのものであるかどうか記す。
         */
        public bool IsOriginal
        {
            // The flag lives in the settings bag under IsOriginalKey, and a missing key reads as
            // false. Setting it does not call OnChanged, unlike UID and ImageNum.
            get { return _image.CaptureData.VisualData.Settings.GetBoolean(IsOriginalKey, false); }
            set { _image.CaptureData.VisualData.Settings.SetBoolean(IsOriginalKey, value); }
        }

        /**\English	\brief Determine whether the image file exists.
         */
        /**\~Japanese	\brief 画像ファイルが存在するかどうかを決定する。
         */
        public bool ImageFileExists
        {
            // A null file reference and a missing file on disk both count as not existing.
            get { return _image.Image != null && _image.Image.Exists; }
        }

        /**\English	\brief Image format.
         * \details Returns the FileFormat of the image file, or null if the file does not exist.
         */
        /**\~Japanese	\brief 画像フォーマット。
         * \details 画像ファイルの FileFormat を返します。ファイルが存在しない場合は null を返します。
         */
        public FileFormat? ImageFormat
        {
            get
            {
                // GetFormat is called only when the file exists, so a missing file gives null here
                // instead of a format.
                return ImageFileExists ? _image.Image.GetFormat() : (FileFormat?)null;
            }
        }

        /**\English	\brief Image URI.
         * \details ::System::Uri member
         */
        /**\~Japanese	\brief 画像 URI。
         * \details :: System :: Uri メンバー 
         */
        public Uri ImageUri
        {
            get { return _image.Image != null ? _image.Image.GetURI() : null; }
        }

        /**\English	\brief Thumbnail image URI.
         */
        /**\~Japanese	\brief サムネイル画像 URI。
         */
        public Uri ThumbnailImageUri
        {
            get { return _image.ThumbnailImage != null ? _image.ThumbnailImage.GetURI() : null; }
        }

        /**\English	\brief    Verifies whether the thumbnail image file exists.
         */
        /**\~Japanese	\brief    サムネイル画像ファイルが存在するかどうかを確認します。
         */
        public bool ThumbnailImageFileExists
        {
            get { return _image.ThumbnailImage != null && _image.ThumbnailImage.Exists; }
        }

        /**\English	\brief Thumbnail image file format.
         * \details Returns the FileFormat of the thumbnail file, or null if the file does not exist.
         */
        /**\~Japanese	\brief サムネイル画像ファイルフォーマット。
         * \details サムネイルファイルの FileFormat を返します。ファイルが存在しない場合は null を返します。
         */
        public FileFormat? ThumbnailImageFormat
        {
            get 
            { 
                return ThumbnailImageFileExists ? _image.ThumbnailImage.GetFormat() : (FileFormat?) null; 
            }
        }
        
        /**\English	\brief image audio file URI.
         * \details ::System::Uri member
         */
        /**\~Japanese	\brief イメージオーディオファイル URI。
         * \details :: System :: Uri member 
         */
        public Uri AudioFileUri
        {
            // Unlike the other file accessors, this has no null check on the audio file, so a null
            // AudioFile throws here while AudioFileExists returns false.
            get { return _image.AudioFile.URI; }
        }
        
        /**\English	\brief Verifies whether the audio file exists.
         */
        /**\~Japanese	\brief オーディオファイルが存在するかどうかを確認します。
         */
        public bool AudioFileExists
        {
            get { return _image.AudioFile != null && _image.AudioFile.Exists; }
        }
        

        /**\English	\brief Get the full list Images from the data store
         * \details Get the full list Images from the data store.
         * \param[in] factory	Data access factory ::RalraTra::DataLayer::IAccessFactory
         * \retval	List<ImageBo> Returns an instance of List<ImageBo> containing each image from data store.
         */
        /**\~Japanese	\brief データストアから、全体的な画像リストを得る。
         * \details データストアから、全体的な画像リストを得ます。
         * \param[in] factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	List<ImageBo>	List<ImageBo>  のインスタンスを返します。 データストアから、それぞれの画像を含んでいます。
         */
        public static IEnumerable<ImageBo> GetAllImages(IAccessFactory factory)
        {
            // CreateList is lazy, so each enumeration of the result wraps the records again and
            // creates new ImageBo instances.
            return CreateList(factory.ImageAccess.GetAllImages());
        }


        /**\English	\brief Get the full list Images of a patient from the data store
         * \details Get the full list Images of a patient from the data store.
         * \param[in] patientId	Patient id.
         * \param[in] factory	Data access factory ::RalraTra::DataLayer::IAccessFactory
         * \retval	List<ImageBo> Returns an instance of List<ImageBo> containing each image from data store.
         */
        /**\~Japanese	\brief データストアから、患者の全体的な画像リストを得る。
         * \details データストアから、患者の全体的な画像リストを得ます。
         * \param[in] patientId	患者の id.
         * \param[in] factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	List<ImageBo>	List<ImageBo>  のインスタンスを返します。 データストアから、それぞれの画像を含んでいます。
         */
        public static IEnumerable<ImageBo> GetAllImagesForPatient(int patientId, IAccessFactory factory)
        {
            return CreateList(factory.ImageAccess.GetAllImagesForPatient(patientId));
        }

        /**\English	\brief Get a non-removed list of Images from the data store.
         * \details Get a non-removed list for Images from the data store.
         * \param[in] patientId	Patient's ID
         * \param[in] factory	User access factory. ::RalraTra.DataLayer.IAccessFactory
         * \retval	List<ImageBo> Returns an instance of List<ImageBo> containing each image from data store.
         */
        /**\~Japanese	\brief データストアから、非除去状態である画像リストを得る。
         * \details データストアから、非除去状態である画像リストを得ます。
         * \param[in] patientId	患者のID
         * \param[in] factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	List<ImageBo> List<ImageBo>  のインスタンスを返します。 データストアから、それぞれの画像を含んでいます。
         */
        public static IEnumerable<ImageBo> GetNonRemovedImagesForPatient(int patientId, IAccessFactory factory)
        {
            return CreateList(factory.ImageAccess.GetNonRemovedImagesForPatient(patientId));
        }

        /**\English	\brief Are there any images with modified DateTime later than a specified date for a patient
         * \details Are there any images with modified DateTime later than a specified date for a patient
         * \param[in] patientId	Patient's ID
         * \param[in] modifiedDate	Modified date ::System::DateTime
         * \param[in] factory	User access factory ::RalraTra::DataLayer::IAccessFactory
         * \retval	bool Returns whether any image of the patient was modified after the date.
         */
        /**\~Japanese	\brief 患者のために特定の日付の後で、修正した時を伴うどんな画像があるか?
         * \details 患者のために特定の日付の後で、修正した時を伴うどんな画像があるか?
         * \param[in] patientId	患者のID
         * \param[in] modifiedDate	修正された日付 ::System::DateTime 
         * \param[in] factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	bool 日付以降に修正された患者の画像があるかどうかを返します。
         */
        public static bool AreAnyImagesModifiedSinceDateForPatient(int patientId, DateTime modifiedDate, IAccessFactory factory)
        {
            return factory.ImageAccess.AreAnyImagesModifiedSinceDateForPatient(patientId, modifiedDate);
        }

        /**\English	\brief Get the image list of a series from the data store.
         * \details Get a list of the images with the series id from data store.
         * \param[in] seriesId	Series id.
         * \param[in] factory	 User access factory ::RalraTra::DataLayer::IAccessFactory
         * \retval	List<ImageBo> Returns an instance of List<ImageBo> containing each image from data store.
         */
        /**\~Japanese	\brief データストアから得るシリーズの画像リスト
         * \details データストアからシリーズ id の画像一覧を得ます。
         * \param[in] seriesId	series Id.
         * \param[in] factory	 データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	List<ImageBo>	List<ImageBo>  のインスタンスを返します。 データストアから、それぞれの画像を含んでいます。
         */
        public static IEnumerable<ImageBo> GetAllImagesForSeries(int seriesId, IAccessFactory factory)
        {
            return CreateList(factory.ImageAccess.GetAllImagesForSeries(seriesId));
        }


        /**\English	\brief Get the ids and modified dates of images modified after a given date.
         * \details Get the ids and modified dates of images from the data store, limited to those newer than the given date.
         * \param[in] factory	Data access factory ::RalraTra::DataLayer::IAccessFactory
         * \param[in] newerThan	DateTime? ::System::DateTime
         * \retval	IEnumerable<IdAndModDate<string>>	Returns an instance of IEnumerable<IdAndModDate<string>>.
         */
        /**\~Japanese	\brief 指定日付以降に修正された画像のリストを得る。
         * \details 指定日付以降に修正された画像の ID と修正日付のリストを得ます。
         * \param[in]	factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \param[in] newerThan	DateTime? :: System :: DateTime 
         * \retval	IEnumerable<IdAndModDate<string>>	IEnumerable<IdAndModDate<string> >のインスタンスを返します。
         */
        public static IEnumerable<IdAndModDate<string>> GetModifiedImages(IAccessFactory factory, DateTime? newerThan)
        {
            return factory.ImageAccess.GetModifiedImages(newerThan);
        }


        /**\English	\brief Get an image from the ImageId key.
         * \details Get image data ::TwoDImageData using the image id as a key and create a ImageBo
         * \param[in] imageId	Image id.
         * \param[in] factory	Data access factory ::RalraTra::DataLayer::IAccessFactory
         * \retval	ImageBo ImageBo.
         */
        /**\~Japanese	\brief ImageId キーから、一つの画像を得ます。
         * \details 画像データ ::TwoDImageData 取得し、画像 ID　キーを使うことにより ImageBo を作成します。
         * \param[in]	imageId	画像のID
         * \param[in]	factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	ImageBo ImageBo を返します
         */
        public static ImageBo GetImageById(int imageId, IAccessFactory factory)
        {
            var imgData = factory.ImageAccess.GetImageById(imageId);
            if (imgData == null)
            {
                // An unknown id gives null, not an exception, so callers must check the result.
                return null;
            }

            return new ImageBo(imgData);
        }

        /**\English	\brief Get an image with the Unique object identifier.
         * \details Get image data ::TwoDImageData using the unique identifier as a key and create a ImageBo.
         */
        /**\~Japanese	\brief 一つの固有の OBject ID をもつ画像を得る。
         */
        public static ImageBo GetImageByUID(string uid, IAccessFactory factory)
        {
            var imgData = factory.ImageAccess.GetImageByUID(uid);
            if (imgData == null)
            {
                return null;
            }

            return new ImageBo(imgData);
        }
        
        /**\English	\brief Retrieve the number of hidden images are in the data store.
         * \details ::RalraTra.DataLayer.IAccessFactory member IImageAccess data store.
         * \param[in]	factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	int int
         */
        /**\~Japanese	\brief データストアに存在する隠れた画像数を取得する。
         * \details :: System :: int 型のデータストアに、隠れたデータエレメントの数を取得します。
         * \param[in]	factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	int　	int　
         */
        public static int GetHiddenCount(IAccessFactory factory)
        {
            return factory.ImageAccess.CountHiddenImages();
        }

        /**\English	\brief Retrieve the number of images are in the data store.
         * \details Retrieve the number of images for a given patient in a specific category.
         * \param[in]	patientId	患者のID
         * \param[in] category	イメージカテゴリ ::RalraTra.DataLayer.ImageCategory
         * \param[in] factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	int int
         */
        /**\~Japanese	\brief データストア中にある画像の数を検索する。
         * \details 特定のカテゴリでの所定患者のための多くの画像を検索する
         * \param[in] patientId	Patient ID.
         * \param[in] カテゴリ	image カテゴリ ::RalraTra.DataLayer.ImageCategory
         * \param[in]	factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \retval	int　	画像の数を返す
         */
        public static int CountForPatientInCategory(int patientId, ImageCategory category, IAccessFactory factory)
        {
            return factory.ImageAccess.CountImagesForPatientInCategory(patientId, (int) category);
        }

        /**\English	\brief Insert new image instance into data store..
         * \details Add the image to the data store.
         * \param[in]	factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \param[in] newImage	New ImageBo instance.
         */
        /**\~Japanese	\brief Data store に、新しい image　インスタンスを挿入する。
         * \details 画像をデータストアに追加
         * \param[in]	factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \param[in] newImage　新しい ImageBo　instance.
         */
        public static void AddToDatastore(IAccessFactory factory, ImageBo newImage)
        {
            factory.ImageAccess.AddImage(newImage._image);
            // Clearing Changed after the insert stops the next save from writing the same
            // unchanged record again as an update.
            newImage.Changed = false;
            // Id is read after AddImage, so the log shows the id the data store assigned.
            Log.Info("Image " + newImage.Id + " added to series " + newImage.SeriesId + ".");
        }
        /**\English	\brief Delete the image instance from data store..
         * \details Delete the image instance by image id.
         * \param[in] factory	Data access factory ::RalraTra::DataLayer::IAccessFactory
         * \param[in] key	Data key.
         */
        /**\~Japanese	\brief データストアから、 Image　インスタンスを削除する。
         * \details image id により、image インスタンスを削除する。
         * \param[in] factory	データ操作上のファクトリー ::RalraTra::DataLayer::IAccessFactory
         * \param[in] key	データキー。
         */
        public static void Delete(IAccessFactory factory, int key)
        {
            factory.ImageAccess.DeleteImage(key);
            Log.Info("Image " + key + " deleted.");
        }
    
        /// <summary>
        /// Encodes the image in the given format into the given file, including the tag values.
        /// Returns false if the file or the image is null.
        /// </summary>
        /// <param name="file">Target image file.</param>
        /// <param name="image">Image to write.</param>
        /// <param name="format">File format used to choose the encoder.</param>
        /// <param name="tagValues">Tag values written with the image.</param>
        public static bool WriteImage(IAssociatedImage file, BitmapSource image, FileFormat format, TwoDImageValues tagValues)
        {
            if (file == null || image == null)
            {
                // A false result means nothing was written; SaveImage and SaveThumbnailImage then
                // skip the hash and modified-date updates.
                return false;
            }

            //Set the encoder based on file format
            var encoder = WPFImageEncoderBase.GetEncoder(file, format, format.GetExtension());

            //Encode the image into the file including the tag values.
            encoder.SaveFile(image, tagValues);
            
            return true;
        }
        
        /**\English	\brief Create a new instance of ImageBo creates using given image parameters.
         * \details Create a new instance and let it inherit the value of TwoDImageValues.
         * \param[in] values Image parameter.
         * \param[in] acqType acquisition type ::RalraTra.BusinessObjects::AcquisitionType.
         * \retval	ImageBo ImageBo	Returns a new instance of ImageBo instance.
         */
        /**\~Japanese	\brief 指定された画像パラメータを使って、新しい ImageBo のインスタンスを作成します。
         * \details 新しいインスタンスを作成し、TwoDImageValues の値を作ります。
         * \param[in] values　画像パラメータ。
         * \param[in] acqType 獲得タイプ :: RalraTra.BusinessObjects.AcquisitionType 
         * \retval	ImageBo ImageBo ImageBo　インスタンスの新しいインスタンスを返します。
         */
        public static ImageBo NewFromTwoDImageValues(TwoDImageValues values, AcquisitionType acqType)
        {
            // The parameterless constructor has already generated a UID at this point, so the
            // record keeps a valid UID even when values carry none.
            var image = new ImageBo {AcquisitionType = acqType};
            image.TryAssignImageParameters(values);

            return image;
        }

        /// <summary>
        /// Updates the given TwoDImageValues object with the properties of the given ImageBo.  If image
        /// is null, then only the given imgParams are attached to the given values (no other values set).
        /// </summary>
        public static TwoDImageValues UpdateImageValues(ImageBo image, ImageParams imgParams, IAccessFactory factory, string practiceName)
        {
            // The values object is created and given imgParams before the null check, so even a
            // null image yields values with the image parameters attached.
            var values = TwoDImageValues.CreateAll();
            values.ImageParams = imgParams;
            if (image == null)
            {
                return values;
            }

            values.AcquisitionDate = image.AcquisitionDate;
            values.Description = image.Description;
            // UnitSize and Teeth are cloned so that later edits to the values do not change this
            // image's state.
            values.UnitSize = image.UnitSize.Clone();
            values.Teeth = image.Teeth.Clone();
            values.TotalRotation = image.Orientation;
            values.ImageCategory = image.ImageCategory;
            values.SourceSystem = image.SourceSystem;
            values.Lx = image.Settings.GetInt(LxKey);
            values.Ly = image.Settings.GetInt(LyKey);
            // The defaults match the 0 to 255 ROI range in the key docs: when nothing is stored,
            // the ROI runs from (0, 0) to (255, 255), and hue and saturation sit at the midpoint
            // 128.
            values.Ux = image.Settings.GetInt(UxKey, 255);
            values.Uy = image.Settings.GetInt(UyKey, 255);
            values.Hue = image.Settings.GetInt(HueKey, 128);
            values.Sat = image.Settings.GetInt(SatKey, 128);
            values.ClearVuBlack = image.Settings.GetInt(ClearVuBlackKey, 0);
            values.ClearVuWhite = image.Settings.GetInt(ClearVuWhiteKey, 255);
            values.Annotations = image.Annotations;
            values.IsOriginalImage = image.IsOriginal;
            // A missing created date falls back to the current time, so the written tag is never
            // empty; the same fallback applies to the series and study dates below.
            values.ImageDate = image.CreatedDate ?? DateTime.Now;
            values.ImageNumber = image.ImageNum;
            values.ImageInstanceUID = image.UID;

            // The lookups go image, then series, then study, then patient. Each one returns early
            // when a record is missing, and the values already filled in are kept.
            var series = SeriesBo.GetSeriesById(image.SeriesId, factory);
            if (series == null)
            {
                return values;
            }

            values.SeriesDate = series.CreatedDate ?? DateTime.Now;
            values.SeriesNumber = series.SeriesNum;
            values.SeriesInstanceUID = series.UID;


            var study = StudyBo.GetStudyById(series.StudyRecordId, factory);
            if (study == null)
            {
                return values;
            }

            values.StudyDate = study.CreatedDate ?? DateTime.Now;
            values.StudyID = study.StudyID;
            values.StudyInstanceUID = study.UID;
            values.DicomTags = study.DicomTags;

            var patient = PatientBo.GetPatientById(factory, study.PatientId, PersonAccessType.None);
            if (patient == null)
            {
                return values;
            }

            // The patient name is set only when a Display name exists; otherwise PatientName keeps
            // its default.
            if (patient.Names.ContainsKey(DBName.NameType.PUBLIC))
            {
                values.PatientName = PersonBo.DicomName(patient.Names[DBName.NameType.PUBLIC]);
            }
            values.ExternalId = patient.ExternalId;
            values.DateOfBirth = patient.DateOfBirth;
            values.Sex = patient.Sex;

            if (study.ProviderId != null)
            {
                var provider = ProviderBo.GetProviderById(study.ProviderId.Value, factory, PersonAccessType.None);
                if (provider != null && provider.Names.ContainsKey(DBName.NameType.PUBLIC))
                {
                    values.ProviderName = PersonBo.DicomName(provider.Names[DBName.NameType.PUBLIC]);
                }
            }
            if (study.ReferrerId != null)
            {
                var referrer = ReferrerBo.GetReferrerById(study.ReferrerId.Value, factory, PersonAccessType.None);
                if (referrer != null && referrer.Names.ContainsKey(DBName.NameType.PUBLIC))
                    values.ReferrerName = PersonBo.DicomName(referrer.Names[DBName.NameType.PUBLIC]);
            }
            // Practice name, device and exposure are set only when the whole chain resolves. An
            // early return leaves them unset even though they do not depend on the series, study
            // or patient.
            values.PracticeName = practiceName;
            values.Device = image.Capture.VisualData.Device;
            values.Exposure = image.Capture.Exposure;

            return values;
        }

        /// <summary>
        /// This is the reverse of UpdateImageValues: it copies tag values back into this image. A
        /// null argument leaves the image unchanged.
        /// </summary>
        public void TryAssignImageParameters(TwoDImageValues values)
        {
            if (values == null) return;

            AcquisitionDate = values.AcquisitionDate;
            Description = values.Description;
            if (values.UnitSize != null) UnitSize = values.UnitSize.Clone();
            // Unlike UnitSize, Teeth is cloned without a null check, so values.Teeth must not be
            // null.
            Teeth = values.Teeth.Clone();
            Orientation = values.TotalRotation;
            ImageCategory = values.ImageCategory;
            SourceSystem = values.SourceSystem;
            CreatedDate = values.ImageDate;
            Annotations = values.Annotations;
            IsOriginal = values.IsOriginalImage;
            if (values.ImageNumber > 0) ImageNum = values.ImageNumber;
            // Only positive numbers and non-empty UIDs are copied, because the setters would throw
            // on anything else.
            if (!string.IsNullOrEmpty(values.ImageInstanceUID)) UID = values.ImageInstanceUID;

            Settings.SetInt(LxKey, values.Lx);
            Settings.SetInt(LyKey, values.Ly);
            Settings.SetInt(UxKey, values.Ux);
            Settings.SetInt(UyKey, values.Uy);
            Settings.SetInt(HueKey, values.Hue);
            Settings.SetInt(SatKey, values.Sat);
            Settings.SetInt(ClearVuBlackKey, values.ClearVuBlack);
            Settings.SetInt(ClearVuWhiteKey, values.ClearVuWhite);
            if (null != values.Device) Capture.VisualData.Device = values.Device;
            if (null != values.Exposure) Capture.Exposure = values.Exposure;
            if (null != values.ImageParams)
            {
                // The raw minimum and maximum are cast to int before storing, so any fractional
                // part is dropped, for example 12.7 is stored as 12.
                Settings.SetInt(RawMinKey, (int)values.ImageParams.RawMin);
                Settings.SetInt(RawMaxKey, (int)values.ImageParams.RawMax);
                Settings.SetDouble(RawGammaKey, values.ImageParams.RawGamma);
            }
        }

        /**\~English	\brief Save the image.
         * \details The image values are built from this image, its series, study and patient, and the image is
         * written to the image file in the given format together with these values. When written, the security hash
         * is recalculated and stored, and the modified date is updated.
         * \param[in] imageBmp　image ::System::Windows::Media::imaging::BitmapSource  
         * \param[in] format　image file format. ::RalraTra.DataLayer.FileFormat
         * \param[in] imgParams　　image parameter ::RalraTra.DataLayer.ImageParams
         * \param[in] factory　data access factory 　::RalraTra.DataLayer.IAccessFactory
         * \param[in] practiceName　practice name：string 
         */
        /**\~Japanese	\brief image を保存する。
         * \details この画像、シリーズ、スタディ、患者から画像値を作成し、指定された形式で画像ファイルに値と一緒に書き込む。
         * 書き込まれると、セキュリティーハッシュを再計算して保存し、修正日付を更新する。
         * \param[in]	imageBmp　画像 ::System::Windows::Media::imaging::BitmapSource
         * \param[in] format　画像 file フォーマット。 ::RalraTra.DataLayer.FileFormat
         * \param[in] imgParams　　画像パラメータ ::RalraTra.DataLayer.ImageParams
         * \param[in] factory　 データ操作上のファクトリー  ::RalraTra.DataLayer.IAccessFactory
         * \param[in]	practiceName　医院名
         */
        public void SaveImage(BitmapSource imageBmp, FileFormat format, ImageParams imgParams, IAccessFactory factory, string practiceName)
        {
            //1.Save Image Properties.
            var values = UpdateImageValues(this, imgParams, factory, practiceName);

            //2.Write the image with the image values to the image file.
            if (!WriteImage(_image.Image, imageBmp, format, values))
            {
                // When the file or bitmap is null nothing was written, so the stored hash and
                // modified date stay as they were.
                return;
            }
                        
            // The hash is computed from the file just written, after the tags are embedded, and
            // stored both on the record and through the data store.
            SecurityHash = CalculateSecurityHash();
            factory.ImageAccess.UpdateImageSecurityHash(Id, SecurityHash);
            UpdateModifiedDate();
            
        }

        private string CalculateSecurityHash()
        {
            // The stream is disposed after hashing so the file is not kept open.
            using (var fileStream = _image.Image.Read())
                return ImageSecurityHash.CalcSHA1(fileStream);
        }

        /**\~English	\brief Create BitmapSource from a TIFF/PNG image file.
         * \details Create BitmapSource from a TIFF/PNG image file using static ReadImage function.
         */
        /**\~Japanese	\brief BitmapSource  を TIFF/PNG Image　ファイルから作る。
         */
        public BitmapSource LoadImage()
        {
            return ReadImage(_image.Image);
        }

        /**\~English	\brief Get the TIFF Image file Values.
         * \details Get the TIFF Image file Values such as Acquisition date, Image Category, Tags etc.,.
         * \retval	TwoDImageValues TwoDImageValues.
         */
        /**\~Japanese	\brief TIFF 画像ファイル値を取得する。
         * \details 獲得日付、image カテゴリ、タグ等などの得る TIFF 画像ファイル値。
         * \retval	TwoDImageValues	TwoDImageValues.
         */
        public TwoDImageValues LoadImageValues()
        {
            var decoder = WPFImageDecoderBase.GetDecoder(_image.Image, _image.Image.GetFormat());

            // A format with no decoder gives null rather than an exception.
            return decoder != null ? decoder.LoadImageValues() : null;
        }

        /**\~English	\brief Deletes the image file, sets security hash to null and updates the database.
         * \details Deletes the image file, sets security hash to null and updates the database.
         */
        /**\~Japanese	\brief 画像ファイルを消去し、セキュリティーハッシュをヌルに合わせてデータベースを更新する。
         * \details 画像ファイルを消去し、セキュリティーハッシュをヌルに合わせてデータベースを更新する。
         */
        public void DeleteImage()
        {
            // The file is deleted first and only then is the hash cleared, so the record never
            // holds a hash for a file that is gone.
            if (_image.Image != null)
            {
                _image.Image.Delete();
                SecurityHash = null;
                // This uses the factory the record was loaded with, not one passed in by the
                // caller.
                _image.CaptureData.VisualData.DbFactory.ImageAccess.UpdateImageSecurityHash(Id, SecurityHash);
                UpdateModifiedDate();
            }
        }

        /**\~English	\brief Copy Image from URI form to file.
         * \details The security hash is recalculated and stored, and the modified date is updated.
         * \param[in] file	file path ::System::Uri
         */
        /**\~Japanese	\brief file へ URI 形式から Image　をコピーする。
         * \details セキュリティーハッシュを再計算して保存し、修正日付を更新する。
         * \param[in] file　file path ::System::Uri
         */
        public bool CopyImageFromUri(Uri file)
        {
            // The hash and modified date are refreshed even when the copy reports failure; the
            // copy result is only passed back to the caller.
            bool ret = _image.Image.CopyFromURI(file);
            SecurityHash = CalculateSecurityHash();
            _image.CaptureData.VisualData.DbFactory.ImageAccess.UpdateImageSecurityHash(Id, SecurityHash);
            UpdateModifiedDate();
            return ret;
        }

        /**\~English	\brief Verification of compromised images.
         * \details Verification of compromised images using compared Hash strings.
         * \retval	SecurityStatus SecurityStatus
         */
        /**\~Japanese	\brief 改ざんされたイメージの検証。
         * \details 比較されたハッシュ文字列を使う改ざんされたイメージの検証。
         * \retval	SecurityStatus　	SecurityStatus
         */
        public SecurityStatus VerifyImage()
        {
            // After DeleteImage the stored hash is null, and this comparison against a newly
            // calculated hash decides the result. CalculateSecurityHash reads the file, so a
            // missing file fails inside Read.
            if (SecurityHash == CalculateSecurityHash())
                return SecurityStatus.Verified;
            return SecurityStatus.Compromised;
        }

        /**\~English	\brief Load thumbnail image from TIFF/PNG file.
         * \details Load the image from the PNG/TIFF thumbnail file and return the image object.
         * \retval	BitmapSource ::System::Windows::Media::Imaging::BitmapSource
         */
        /**\~Japanese	\brief サムネイル画像 を TIFF/PNG ファイルから取得する。
         * \details PNG/TIFF のサムネイルファイルから画像をロードし、画像オブジェクトを返す。　　　
         * \retval	BitmapSource	::System::Windows::Media::Imaging::BitmapSource
         */
        public BitmapSource LoadThumbnailImage()
        {
            return ReadImage(_image.ThumbnailImage);
        }

        /**\~English	\brief Deletes the thumbnail file and also updates the data store.
         * \details　Deletes the thumbnail file and also updates the data store.
         */
        /**\~Japanese	\brief サムネイルファイルを消して、データストアもまた更新する。
         * \details　Deletes the thumbnail file and also updates the data store.
         */
        public void DeleteThumbnailImage()
        {
            if (_image.ThumbnailImage != null)
            {
                _image.ThumbnailImage.Delete();  
                UpdateModifiedDate();
            }
        }

        /**\~English	\brief Copy thumbnail image from URI Form file and also updates data store.
         */
        /**\~Japanese	\brief サムネイル画像を URI 形式ファイルをコピーし、データストアも更新する。
         */
        public bool CopyThumbnailImageFromUri(Uri file)
        {
            // Unlike the delete method, this has no null check on the thumbnail file.
            bool ret = _image.ThumbnailImage.CopyFromURI(file);
            UpdateModifiedDate();
            return ret;
        }
        /**\English	\brief Save the thumbnail image into file and also updates the data store.
         * \details The encoder is chosen by the file format. The modified date is updated when the thumbnail was written.
         */
        /**\~Japanese	\brief ファイルにサムネイル画像を保存し、データストアも更新する。
         * \details ファイルフォーマットによりエンコーダを選ぶ。サムネイルが書き込まれると修正日付を更新する。
         */
        public void SaveThumbnailImage(BitmapSource imageBmp, FileFormat format)
        {
            // A thumbnail is written without tag values and does not affect the security hash.
            if (WriteImage(_image.ThumbnailImage, imageBmp, format, null)) UpdateModifiedDate();
        }

        /**\~English	\brief Delete the audio file.
         * \details Delete the audio file and also updates the data store.
         */
        /**\~Japanese	\brief オーディオファイルを削除します。
        * \details オーディオファイルを削除し、データストアも更新する。
         */
        public void DeleteAudioFile()
        {
            _image.AudioFile.Delete();
            UpdateModifiedDate();
        }


        /**\~English	\brief Copying source audio file to destination by overwriting existing one, if any exists in the file.
         * \details Copying source audio file to destination by overwriting existing one, if any exists in the file.
         * \param[in] path	Source audio file path.
         */
        /**\~Japanese	\brief 存在するその file に時どきあるなら、それを重ねて、目的への源へのオーディオファイルをコピーする。
         * \details 存在するその file に時どきあるなら、それを重ねて、目的への源へのオーディオファイルをコピーする。
         * \param[in] path	ソース音声ファイルパス。
         */
        public bool CopyAudioFile(Uri path)
        {
            // The overload receives the copy result and returns it.
            return UpdateModifiedDate(_image.AudioFile.CopyFromURI(path));
        }

        internal static BitmapSource ReadImage(IAssociatedImage file)
        {
            if (file == null) return null;

            var decoder = WPFImageDecoderBase.GetDecoder(file, file.GetFormat());
            // A null file or an unsupported format gives null instead of an exception.
            return decoder == null ? null : decoder.LoadImage();
        }

        /**\English	\brief Update the data store of the image data.
         * \details Call the ImageAccess interface of data access factory to updates the image data.
         */
        /**\~Japanese	\brief 画像データのデータストアを更新する。
         * \details データストアが画像データを更新すると、データ操作上のファクトリーの ImageAccess インタフェースを呼び出す。
         */
        protected override void UpdateData()
        {
            // The image row is written before base.UpdateData runs, so the image update happens
            // first.
            _image.CaptureData.VisualData.DbFactory.ImageAccess.UpdateImage(_image);
            base.UpdateData();
        }

        private static IEnumerable<ImageBo> CreateList(IEnumerable<TwoDImageData> imgs)
        {
            // This is deferred: the data-layer sequence is enumerated only when the caller
            // iterates the result.
            foreach (TwoDImageData img in imgs)
            {
                yield return new ImageBo(img);
            }
        }
    }
}
