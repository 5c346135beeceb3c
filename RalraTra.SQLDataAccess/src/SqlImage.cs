/*
 * Reads and writes two-dimensional image records in a SQL Server database and keeps each record's
 * image, thumbnail and audio files on disk in step with it. Queries join Image with Visual, and
 * often with Capture, Series and Study, to filter by patient, series, category, hidden or removed
 * state. Rows become full TwoDImageData objects or lighter NarrowImageData objects, whose file
 * managers point at per-visual paths under the factory's image root. Each public member hands a
 * private worker to the shared SqlCommandRunner, and list results are materialised with ToArray
 * inside that call. Writes put the base-class capture insert or update and the Image row change in
 * one transaction, and additions copy the associated files before committing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Linq;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
    /// <summary>
    /// Extends the capture data access with the Image table. It relies on inherited helpers such as
    /// BuildCapture, BuildNarrowVisual, Add, Update and the DBNull converters, and on inherited
    /// column-name constants such as VisualIDColumn, SeriesIDColumn and ModifiedDateColumn.
    /// </summary>
    internal class SqlImage : SqlCapture, IImageAccess
    {
        #region Constants

        /// <summary>
        /// Subfolder names passed, together with ImageRootDir and the visual id, to the file
        /// managers for images, thumbnails and audio. Building, copying and deleting all use these
        /// same names, so the three paths must stay consistent with one another.
        /// </summary>
        private const string ImagesDir = "Images";
        private const string ThumbnailsDir = "Thumbnails";
        private const string AudioDir = "Audio";
        /// <summary>
        /// Extension given to the audio file managers only; the image and thumbnail managers are
        /// built without an extension argument here.
        /// </summary>
        private const string AudioExt = "wav";
        /// <summary>
        /// These column names also serve as parameter names: the static constructor builds '@'+name
        /// placeholders from them, and the write and lookup methods add parameters under the same
        /// names.
        /// </summary>
        private const string UIDColumn = "UID";
        private const string ImageNumColumn = "ImageNum";
        private const string SecurityHashColumn = "SecurityHash";
        /// <summary>
        /// Parameter holding the number of days for GetOldRemovedImagesQuery.
        /// </summary>
        private const string AgeParam = "age";

        /// <summary>
        /// Query strings assembled once in the static constructor from the column constants and
        /// shared by every instance.
        /// </summary>
        private static readonly string UpdateImageQuery;
        private static readonly string GetImageByUIDQuery;
        private static readonly string AddImageQuery;
        private static readonly string AddImageAssignImageNumQuery;
        private static readonly string GetRemovedImagesQuery;
        private static readonly string GetOldRemovedImagesQuery;
        /// <summary>
        /// Column list shared by all the narrow queries; BuildNarrowImage reads UID from it
        /// directly.
        /// </summary>
        private static readonly string NarrowSelectCmd;
        #endregion

        /// <summary>
        /// Supplies opened connections and the RunWithRetries wrapper used by every public
        /// data-access member; built in the constructor from the factory's connection string.
        /// </summary>
        private readonly SqlCommandRunner _commandRunner;

        #region Constructor/destructor

        /// <summary>
        /// Runs once before the class is first used and assembles the Image queries from a single
        /// column list, so the column names and their '@' placeholders come out in the same order
        /// in every generated string.
        /// </summary>
        static SqlImage()
        {
            var updateCols = new List<string>()
                                 {
                                     UIDColumn,
                                     SecurityHashColumn,
                                 };
            // Taken before ImageNum is appended, giving 'UID,SecurityHash' and
            // '@UID,@SecurityHash'; these feed the insert that computes ImageNum in SQL.
            var addCols = string.Join(",", updateCols.ToArray());
            var addVals = string.Join(",", updateCols.Select(s => "@" + s).ToArray());

            // get values for the nondefault-assign-image-num query
            updateCols.Add(ImageNumColumn);

            // get value for the default-image-num query
            var updates = string.Join(",", updateCols.Select(s => s + "=@" + s).ToArray());
            // Taken after ImageNum is appended, so it holds 'UID,SecurityHash,ImageNum', matched
            // by '@UID,@SecurityHash,@ImageNum' for the insert that takes ImageNum from the
            // caller.
            var addColsNoImageNum = string.Join(",", updateCols.ToArray());
            var addValsWithImageNum = string.Join(",", updateCols.Select(s => "@" + s).ToArray());
            // Expands to 'update Image Set UID=@UID,SecurityHash=@SecurityHash,ImageNum=@ImageNum
            // where VisualID = @VisualID'. WorkingSecurityHash is not in the list, so UpdateImage
            // leaves that column unchanged.
            UpdateImageQuery = "update Image Set " + updates +
                                                   " where VisualID = @VisualID";

            // Fetches one image by UID together with its capture, its visual and the owning
            // patient. GetImageByUIDInternal reads only the first row, and the query has no order
            // by, so if several images share a UID the one returned is unspecified.
            GetImageByUIDQuery = "select Image.*, Capture.*, Visual.*, Study.PatientID from Image, Capture, Visual, Series, Study" +
                                   " where Image.UID = @UID" +
                                     " and Capture.VisualID = Visual.VisualID" +
                                     " and Image.VisualID = Visual.VisualID" +
                                     " and Series.SeriesID = Visual.SeriesID" +
                                     " and Study.StudyRecordID = Series.StudyRecordID";
            
            // sequence is important! OK since nothing in cols can be part of vals.
            AddImageQuery = "insert into Image (" + 
                    "VisualID," + 
                        addColsNoImageNum +
                   ") values (" +
                    "@VisualID," +
                        addValsWithImageNum +
                    ")" +
                    "; select Study.PatientID, ImageNum" +
                     " from Series, Study, Image where Series.SeriesID = @SeriesID" + 
                     " and VisualID=@VisualID" +
                     " and Study.StudyRecordID = Series.StudyRecordID";

            // Numbers the new image within its series. If the series already holds ImageNums 1, 2
            // and 5, MAX is 5 and @newId is 6. If the series holds no images, ISNULL turns the
            // NULL MAX into 0 and the first image gets 1. The trailing select returns the stored
            // ImageNum so the caller can read it back.
            AddImageAssignImageNumQuery = "declare @newId int; select @newId = ISNULL(MAX(ImageNum),0)+1 from Image, Visual where Visual.VisualID=Image.VisualID and SeriesID=@SeriesID;" +
                   "insert into Image (" + 
                    "VisualID," + 
                        addCols +
                        ",ImageNum" +
                   ") values (" +
                    "@VisualID," +
                        addVals +
                        ",@newId" +
                        ")" +
                    "; select Study.PatientID, ImageNum" +
                     " from Series, Study, Image where Series.SeriesID = @SeriesID" +
                     " and VisualID=@VisualID" +
                     " and Study.StudyRecordID = Series.StudyRecordID";

            // Lists the VisualIDs of every image with a RemovedDate set, however long ago it was
            // removed.
            GetRemovedImagesQuery = "select Visual.VisualID from Image, Visual where Visual.VisualID = Image.VisualID and RemovedDate is not null";
            // In SQL Server, subtracting an integer from the datetime returned by GETUTCDATE()
            // subtracts days. So @age = 30 selects images removed more than 30 days before the
            // current UTC time; rows with a NULL RemovedDate never match the comparison.
            GetOldRemovedImagesQuery = "select Visual.VisualID from Visual, Image where Visual.VisualID = Image.VisualID and RemovedDate<GETUTCDATE()-@age";

            // The trailing space is required because callers append 'from ...' straight after this
            // text.
            NarrowSelectCmd = "select Image.UID, Visual.VisualID, Visual.SeriesID, Teeth, Hidden, Visual.AcquisitionDate, Visual.ModifiedDate, ImageCategory ";
        }

        /// <summary>
        /// Passes the factory to the base class and builds the command runner from the same
        /// factory's connection string, with a logger for this type.
        /// </summary>
        public SqlImage(ISqlAccessFactory sqlAccessFactory)
            : base(sqlAccessFactory)
        {
            _commandRunner = new SqlCommandRunner(sqlAccessFactory.ConnectStr, LogManager.GetLogger(typeof(SqlImage)));
        }

        #endregion

        /// <summary>
        /// Builds the light-weight image from a narrow-query row. The base class supplies the
        /// visual part, and its Id keys the image and thumbnail file managers. Unlike BuildImage,
        /// no audio manager is attached.
        /// </summary>
        protected NarrowImageData BuildNarrowImage(IDataRecord dataRecord)
        {
            var narrowVisual = BuildNarrowVisual(dataRecord);
            return NarrowImageData.Create(ConvertFromDBNullValue<string>(dataRecord[UIDColumn]), new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, ImagesDir, narrowVisual.Id), new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, ThumbnailsDir, narrowVisual.Id), narrowVisual);
        }

        /// <summary>
        /// Reduces a row to VisualID, UID and ModifiedDate for change tracking. VisualID is unboxed
        /// directly, so the row must hold a non-null integer there, while UID and ModifiedDate pass
        /// through the DBNull converters.
        /// </summary>
        protected IdAndModDate<string> BuildIdAndModDate(IDataRecord dataRecord)
        {
            return new IdAndModDate<string>(
                (int)dataRecord[VisualIDColumn],
                ConvertFromDBNullValue<string>(dataRecord[UIDColumn]),
                ConvertFromDBNull2DateTime(dataRecord[ModifiedDateColumn])
                );
        }
        
        /// <summary>
        /// Maps a full 'Image.*, Capture.*, Visual.*, Study.PatientID' row into TwoDImageData. The
        /// capture must be built first, because its VisualData.Id keys all three file managers
        /// below.
        /// </summary>
        protected TwoDImageData BuildImage(IDataRecord dataRecord)
        {
            TwoDImageData twoDImageData = TwoDImageData.Create();
            
            twoDImageData.CaptureData = BuildCapture(SqlAccessFactory, dataRecord);
            twoDImageData.UID = ConvertFromDBNullValue<string>(dataRecord[UIDColumn]);
            // Unboxed directly, so the row must carry a non-null int in ImageNum.
            twoDImageData.ImageNum = (int) dataRecord[ImageNumColumn];
            twoDImageData.SecurityHash = ConvertFromDBNullValue<string>(dataRecord[SecurityHashColumn]);

            twoDImageData.Image = new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, ImagesDir, twoDImageData.CaptureData.VisualData.Id);
            twoDImageData.ThumbnailImage = new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, ThumbnailsDir, twoDImageData.CaptureData.VisualData.Id);
            // Audio uses the 'wav' extension under the Audio folder and is keyed by the same
            // visual id as the image and thumbnail.
            twoDImageData.AudioFile = new AssociatedFileManager(SqlAccessFactory.ImageRootDir, AudioDir, twoDImageData.CaptureData.VisualData.Id, AudioExt);
             
            return twoDImageData;
        }

        #region Data Access Members

        /// <summary>
        /// ToArray forces the iterator to open the connection, read every row and dispose the
        /// reader inside the delegate given to RunWithRetries. Returning the bare iterator would
        /// delay the query until the caller enumerated it, which would happen outside the runner.
        /// </summary>
        public IEnumerable<TwoDImageData> GetAllImages()
        {
            return _commandRunner.RunWithRetries(() => GetAllImagesInternal().ToArray());
        }

        public IEnumerable<NarrowImageData> GetAllNarrowImages()
        {
            return _commandRunner.RunWithRetries(() => GetAllNarrowImagesInternal().ToArray());
        }

        /// <summary>
        /// Covers removed images across all patients, returned in narrow form.
        /// </summary>
        public IEnumerable<NarrowImageData> GetAllRemovedNarrowImages()
        {
            return _commandRunner.RunWithRetries(() => GetAllRemovedNarrowImagesInternal().ToArray());
        }

        public IEnumerable<NarrowImageData> GetNonRemovedNarrowImagesForPatient(int patientId)
        {
            return _commandRunner.RunWithRetries(() => GetNonRemovedNarrowImagesForPatientInternal(patientId).ToArray());
        }

        public IEnumerable<NarrowImageData> GetAllNarrowImagesForSeries(int seriesId)
        {
            return _commandRunner.RunWithRetries(() => GetAllNarrowImagesForSeriesInternal(seriesId).ToArray());
        }

        /// <summary>
        /// Returns only non-removed images in the category, ordered by ascending AcquisitionDate.
        /// </summary>
        public IEnumerable<NarrowImageData> GetNarrowImagesInCategoryByDate(int patientId,
                                                                            ImageCategory imageCategory)
        {
            return
                _commandRunner.RunWithRetries(() => GetNarrowImagesInCategoryByDateInternal(patientId, imageCategory).ToArray());
        }

        /// <summary>
        /// Includes removed images; GetNonRemovedImagesForPatient is the filtered variant.
        /// </summary>
        public IEnumerable<TwoDImageData> GetAllImagesForPatient(int patientId)
        {
            return _commandRunner.RunWithRetries(() => GetAllImagesForPatientInternal(patientId).ToArray());
        }

        public IEnumerable<TwoDImageData> GetNonRemovedImagesForPatient(int patientId)
        {
            return _commandRunner.RunWithRetries(() => GetNonRemovedImagesForPatientInternal(patientId).ToArray());
        }

        /// <summary>
        /// Returns a scalar, so no ToArray is needed. The result is true whenever the worker's date
        /// parameter fails with a SqlTypeException.
        /// </summary>
        public bool AreAnyImagesModifiedSinceDateForPatient(int patientId, DateTime modifiedDate)
        {
            return _commandRunner.RunWithRetries(() => AreAnyImagesModifiedSinceDateForPatientInternal(patientId, modifiedDate));
        }

        public IEnumerable<TwoDImageData> GetAllImagesForSeries(int seriesId)
        {
            return _commandRunner.RunWithRetries(() => GetAllImagesForSeriesInternal(seriesId).ToArray());
        }

        /// <summary>
        /// The id is a VisualID. Returns null when no matching image row is found.
        /// </summary>
        public TwoDImageData GetImageById(int id)
        {
            return _commandRunner.RunWithRetries(() => GetImageByIdInternal(id));
        }

        /// <summary>
        /// Returns null when no image has that UID.
        /// </summary>
        public TwoDImageData GetImageByUID(string uid)
        {
            return _commandRunner.RunWithRetries(() => GetImageByUIDInternal(uid));
        }

        public int CountImagesForPatientInCategory(int patientId, int imageCategory)
        {
            return _commandRunner.RunWithRetries(() => CountImagesForPatientInCategoryInternal(patientId, imageCategory));
        }

        /// <summary>
        /// Passed as a method group because the worker takes no arguments.
        /// </summary>
        public int CountHiddenImages()
        {
            return _commandRunner.RunWithRetries(CountHiddenImagesInternal);
        }

        public int CountHiddenImagesForPatient(int patientID)
        {
            return _commandRunner.RunWithRetries(() => CountHiddenImagesForPatientInternal(patientID));
        }

        public IEnumerable<TwoDImageData> GetImagesInCategoryByDate(int patientID, ImageCategory imageCategory)
        {
            return _commandRunner.RunWithRetries(() => GetImagesInCategoryByDateInternal(patientID, imageCategory).ToArray());
        }

        /// <summary>
        /// Removes the database row first and then the image, thumbnail and audio files; see
        /// DeleteImageInternal for what happens on failure.
        /// </summary>
        public void DeleteImage(int key)
        {
            _commandRunner.RunWithRetries(() => DeleteImageInternal(key));
        }

        public IEnumerable<int> GetAllRemovedImages()
        {
            return _commandRunner.RunWithRetries(() => GetAllRemovedImagesInternal().ToArray());
        }

        public IEnumerable<int> GetOldRemovedImages(int olderThan)
        {
            return _commandRunner.RunWithRetries(() => GetOldRemovedImagesInternal(olderThan).ToArray());
        }

        /// <summary>
        /// A null date returns every image; otherwise only images whose ModifiedDate is strictly
        /// later are returned.
        /// </summary>
        public IEnumerable<IdAndModDate<string>> GetModifiedImages(DateTime? newerThan)
        {
            return _commandRunner.RunWithRetries(() => GetModifiedImagesInternal(newerThan).ToArray());
        }

        public void UpdateImage(TwoDImageData image)
        {
            _commandRunner.RunWithRetries(() => UpdateImageInternal(image));
        }

        /// <summary>
        /// Changes newImage on success: ImageNum is read back from the database, the file managers
        /// are replaced by the copied ones, and the visual's DbFactory is set.
        /// </summary>
        public void AddImage(TwoDImageData newImage)
        {
            _commandRunner.RunWithRetries(() => AddImageInternal(newImage));
        }

        public void UpdateImageSecurityHash(int key, string securityHash)
        {
            _commandRunner.RunWithRetries(() => UpdateImageSecurityHashInternal(key, securityHash));
        }

        public void UpdateWorkingImageSecurityHash(int key, string workingSecurityHash)
        {
            _commandRunner.RunWithRetries(() => UpdateWorkingImageSecurityHashInternal(key, workingSecurityHash));
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Lazily yields every image with its capture and patient id, removed images included. The
        /// implicit inner joins drop any image that lacks a Capture, Visual, Series or Study row.
        /// The connection and reader stay open until enumeration finishes or the enumerator is
        /// disposed.
        /// </summary>
        private IEnumerable<TwoDImageData> GetAllImagesInternal()
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Image.*, Capture.*, Visual.*, Study.PatientID" +
                                               " from Image, Capture, Visual, Series, Study" +
                                                " where Image.VisualID = Capture.VisualID" +
                                                  " and Image.VisualID = Visual.VisualID" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID",
                                                    connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    yield return BuildImage(reader);
                }
            }
        }

        /// <summary>
        /// Joins only Image and Visual, so unlike the full queries it needs no Capture, Series or
        /// Study row, and it includes removed images.
        /// </summary>
        private IEnumerable<NarrowImageData> GetAllNarrowImagesInternal()
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(NarrowSelectCmd +
                                                "from Image, Visual where Image.VisualID = Visual.VisualID",
                                                connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    yield return BuildNarrowImage(reader);
            }
        }

        /// <summary>
        /// Same two-table join as GetAllNarrowImagesInternal, restricted to rows that have a
        /// RemovedDate.
        /// </summary>
        private IEnumerable<NarrowImageData> GetAllRemovedNarrowImagesInternal()
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(NarrowSelectCmd +
                                                "from Image, Visual where Image.VisualID = Visual.VisualID and RemovedDate is not null",
                                                connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    yield return BuildNarrowImage(reader);
            }
        }

        /// <summary>
        /// Walks Visual to Series to Study to match the patient and also requires a Capture row for
        /// each image, so images without a capture are left out even though the narrow columns do
        /// not use it.
        /// </summary>
        private IEnumerable<NarrowImageData> GetNonRemovedNarrowImagesForPatientInternal(int patientId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(NarrowSelectCmd +
                                                "from Image, Capture, Visual, Series, Study" +
                                                " where Image.VisualID = Capture.VisualID" +
                                                  " and Image.VisualID = Visual.VisualID" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID" +
                                                  " and Study.PatientID = @PatientID" +
                                                  " and RemovedDate is null",
                                                    connection))
            {
                command.Parameters.AddWithValue("@PatientID", patientId);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildNarrowImage(reader);
                }
            }
        }

        private IEnumerable<NarrowImageData> GetAllNarrowImagesForSeriesInternal(int seriesId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(NarrowSelectCmd +
                                                "from Image, Capture, Visual, Series" +
                                                " where Image.VisualID = Capture.VisualID" +
                                                  " and Image.VisualID = Visual.VisualID" +
                                                  " and Series.SeriesID = @seriesID" +
                                                  " and Visual.SeriesID = @seriesID",
                                                connection))
            {
                command.Parameters.AddWithValue("@seriesID", seriesId);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildNarrowImage(reader);
                }
            }
        }

        /// <summary>
        /// Narrow form of GetImagesInCategoryByDateInternal: the patient's non-removed images in
        /// one category, oldest AcquisitionDate first.
        /// </summary>
        private IEnumerable<NarrowImageData> GetNarrowImagesInCategoryByDateInternal(int patientId,
                                                                                     ImageCategory imageCategory)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(NarrowSelectCmd +
                                                "from Image, Capture, Visual, Series, Study" +
                                                " where Visual.VisualID = Image.VisualID" +
                                                    " and Visual.VisualID = Capture.VisualId" +
                                                    " and Visual.RemovedDate is null" +
                                                    " and Series.SeriesID = Visual.SeriesID" +
                                                    " and Study.StudyRecordID = Series.StudyRecordID" +
                                                    " and Study.PatientID = @patientID" +
                                                    " and Visual.ImageCategory = @ImageCategory" +
                                                    " order by Visual.AcquisitionDate asc",
                                                connection))
            {
                command.Parameters.AddWithValue("patientID", patientId);
                command.Parameters.AddWithValue("ImageCategory", imageCategory);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildNarrowImage(reader);
                }
            }
        }

        /// <summary>
        /// Returns removed images as well; GetNonRemovedImagesForPatientInternal adds
        /// 'Visual.RemovedDate is null' to the same joins.
        /// </summary>
        private IEnumerable<TwoDImageData> GetAllImagesForPatientInternal(int patientId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Image.*, Capture.*, Visual.*, Study.PatientID" +
                                                " from Image, Capture, Visual, Series, Study" +
                                                " where Image.VisualID = Capture.VisualID" +
                                                  " and Image.VisualID = Visual.VisualID" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID" +
                                                  " and Study.PatientID = @PatientID",
                                                    connection))
            {
                command.Parameters.AddWithValue("@PatientID", patientId);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildImage(reader);
                }
            }
        }

        /// <summary>
        /// Same joins as GetAllImagesForPatientInternal, plus the RemovedDate filter.
        /// </summary>
        private IEnumerable<TwoDImageData> GetNonRemovedImagesForPatientInternal(int patientId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Image.*, Capture.*, Visual.*, Study.PatientID" +
                                                " from Image, Capture, Visual, Series, Study" +
                                                " where Image.VisualID = Capture.VisualID" +
                                                  " and Image.VisualID = Visual.VisualID" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Visual.RemovedDate is null" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID" +
                                                  " and Study.PatientID = @PatientID",
                                                    connection))
            {
                command.Parameters.AddWithValue("@PatientID", patientId);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildImage(reader);
                }
            }
        }

        /// <summary>
        /// Counts matching rows and reports whether any exist. Removed images are included here,
        /// as in GetAllImagesForPatient.
        /// </summary>
        public bool AreAnyImagesModifiedSinceDateForPatientInternal(int patientId, DateTime modifiedDate)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select count(1)" +
                                                " from Image, Capture, Visual, Series, Study" +
                                                " where Image.VisualID = Capture.VisualID" +
                                                  " and Image.VisualID = Visual.VisualID" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Visual.ModifiedDate > @ModifiedDate" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID" +
                                                  " and Study.PatientID = @PatientID ",
                                                    connection))
            {
                command.Parameters.AddWithValue("@ModifiedDate", modifiedDate);
                command.Parameters.AddWithValue("@PatientID", patientId);

                // A SqlTypeException raised while sending the date, for example a DateTime below
                // the SQL datetime range such as DateTime.MinValue, is reported as 'modified'
                // instead of being thrown to the caller.
                try
                {
                    // Any count above zero means at least one of the patient's images has a
                    // ModifiedDate strictly after the given date. An image changed at exactly that
                    // instant does not count.
                    return Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                catch (SqlTypeException)
                {
                    // Sql 2000 does not like DateTime? on a datetime2 column.
                    return true;
                }
            }
        }

        /// <summary>
        /// Full images for one series, removed ones included. As in the narrow variant, Series and
        /// Visual are each matched against the parameter.
        /// </summary>
        private IEnumerable<TwoDImageData> GetAllImagesForSeriesInternal(int seriesId)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Image.*, Capture.*, Visual.*, Study.PatientID" +
                                                " from Image, Capture, Visual, Series, Study" +
                                                " where Image.VisualID = Capture.VisualID" +
                                                  " and Image.VisualID = Visual.VisualID" +
                                                  " and Series.SeriesID = @seriesID" +
                                                  " and Visual.SeriesID = @seriesID" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID",
                                                    connection))
            {
                command.Parameters.AddWithValue("@seriesID", seriesId);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildImage(reader);
                }
            }
        }

        /// <summary>
        /// The id is a VisualID, and Capture, Visual and Image are all pinned to it. Series and
        /// Study are joined only to add PatientID, but their inner joins still mean an image whose
        /// Series or Study row is missing comes back as null.
        /// </summary>
        private TwoDImageData GetImageByIdInternal(int id)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Image.*, Capture.*, Visual.*, Study.PatientID" +
                                                " from Image, Capture, Visual, Series, Study" +
                                                " where Capture.VisualID = @VisualID" +
                                                  " and Visual.VisualID = @VisualID" +
                                                  " and Image.VisualID = @VisualID" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID",
                                                    connection))
            {
                command.Parameters.AddWithValue("@VisualID", id);

                using (var reader = command.ExecuteReader())
                {
                    if (reader != null)
                    {
                        if (reader.Read())
                            return BuildImage(reader);
                    }
                }
                // Reached when no row matched; the using blocks still dispose the command and the
                // connection.
                return null;
            }
        }

        /// <summary>
        /// Produces the same row shape as GetImageByIdInternal, so BuildImage can read it.
        /// </summary>
        private TwoDImageData GetImageByUIDInternal(string uid)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(GetImageByUIDQuery, connection))
            {
                command.Parameters.AddWithValue(UIDColumn, uid);

                using (var reader = command.ExecuteReader())
                {
                    if (reader != null && reader.Read())
                        return BuildImage(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// Counts the patient's non-removed images in the category, counting only images that also
        /// have a Capture row.
        /// </summary>
        private int CountImagesForPatientInCategoryInternal(int patientId, int imageCategory)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select count(Image.VisualID)" +
                                                " from Image, Capture, Visual, Series, Study" +
                                                " where Capture.VisualID = Image.VisualID" +
                                                  " and Visual.VisualID = Image.VisualID and Visual.RemovedDate is null" +
                                                  " and Visual.ImageCategory = @imageCat" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID" +
                                                  " and Study.PatientID = @patientID" ,
                                                    connection))
            {
                command.Parameters.AddWithValue("@patientID", patientId);
                command.Parameters.AddWithValue("@imageCat", imageCategory);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Counts hidden images across all patients, removed ones included, without requiring a
        /// Capture row. SQL Server's COUNT returns int, so the direct cast of the scalar holds.
        /// </summary>
        private int CountHiddenImagesInternal()
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Count(Image.VisualID)" +
                                                " from Image, Visual" +
                                                " where Visual.VisualID = Image.VisualID and Visual.Hidden = 1" ,
                                                connection))
            {
                return (int)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Unlike CountHiddenImagesInternal, this count is limited to one patient and skips removed
        /// images.
        /// </summary>
        private int CountHiddenImagesForPatientInternal(int patientID)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Count(Image.VisualID)" +
                                                " from Image, Visual, Series, Study" +
                                                " where Visual.VisualID = Image.VisualID" +
                                                  " and Visual.RemovedDate is null" +
                                                  " and Series.SeriesID = Visual.SeriesID" +
                                                  " and Study.StudyRecordID = Series.StudyRecordID" +
                                                  " and Study.PatientID = @patientID" +
                                                  " and Visual.Hidden = 1",
                                                connection))
            {
                command.Parameters.AddWithValue("@patientID", patientID);
                return (int)command.ExecuteScalar();
            }
        }

        private IEnumerable<TwoDImageData> GetImagesInCategoryByDateInternal(int patientID, ImageCategory imageCategory)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("select Image.*, Capture.*, Visual.*, Study.PatientID" +
                                               " from Image, Capture, Visual, Series, Study" +
                                                " where Visual.VisualID = Image.VisualID" +
                                                " and Visual.VisualID = Capture.VisualId" +
                                                " and Visual.RemovedDate is null" +
                                                " and Series.SeriesID = Visual.SeriesID" +
                                                " and Study.StudyRecordID = Series.StudyRecordID" +
                                                " and Study.PatientID = @patientID" +
                                                " and Visual.ImageCategory = @ImageCategory" +
                                                " order by Visual.AcquisitionDate asc",
                                                    connection))
            {
                command.Parameters.AddWithValue("@patientID", patientID);
                command.Parameters.AddWithValue("@ImageCategory", imageCategory);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildImage(reader);
                }
            }
        }

        /// <summary>
        /// The key is a VisualID. The row is deleted from Visual, not from Image, and no
        /// transaction is used. The three files are removed only after ExecuteScalar returns, so a
        /// failing delete throws before any file is touched and the files stay in place.
        /// </summary>
        private void DeleteImageInternal(int key)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand("DELETE FROM Visual WHERE VisualID = @VisualID", connection))
            {
                command.Parameters.AddWithValue("@VisualID", key);
                command.ExecuteScalar();

                AssociatedImgFileManager.Delete(SqlAccessFactory.ImageRootDir, ImagesDir, key);
                AssociatedImgFileManager.Delete(SqlAccessFactory.ImageRootDir, ThumbnailsDir, key);
                AssociatedFileManager.Delete(SqlAccessFactory.ImageRootDir, AudioDir, key, AudioExt);
            }
        }

        /// <summary>
        /// Yields only VisualIDs, not image objects.
        /// </summary>
        private IEnumerable<int> GetAllRemovedImagesInternal()
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(GetRemovedImagesQuery, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                    yield return (int)reader["VisualID"];
            }
        }

        private IEnumerable<int> GetOldRemovedImagesInternal(int olderThan)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(GetOldRemovedImagesQuery, connection))
            {
                // Supplies the day count that the query subtracts from the current UTC time.
                command.Parameters.AddWithValue(AgeParam, olderThan);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return (int)reader["VisualID"];
                }
            }
        }

        /// <summary>
        /// Chooses between two query texts so that the ModifiedDate parameter is added only when a
        /// date is given. A null newerThan returns every image with its UID and ModifiedDate.
        /// </summary>
        private IEnumerable<IdAndModDate<string>> GetModifiedImagesInternal(DateTime? newerThan)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var command = new SqlCommand(newerThan.HasValue ? "select Visual.VisualID,UID,ModifiedDate from Image,Visual where Image.VisualID=Visual.VisualID and Visual.ModifiedDate>@ModifiedDate" : "select Visual.VisualID,UID,ModifiedDate from Image,Visual where Image.VisualID=Visual.VisualID", connection))
            {
                if (newerThan.HasValue)
                    command.Parameters.AddWithValue("ModifiedDate", DbConvertNullableDateTime(newerThan));

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return BuildIdAndModDate(reader);
                }
            }
        }

        /// <summary>
        /// Updates the capture through the base class and then the Image row, both on one
        /// transaction. Any exception rolls both back and is rethrown, so neither change is kept
        /// alone.
        /// </summary>
        private void UpdateImageInternal(TwoDImageData image)
        {
            using (SqlConnection connection = _commandRunner.GetOpenedConnection())
            using (SqlTransaction dbTrans = connection.BeginTransaction())
            {
                try
                {
                    Update(image.CaptureData, connection, dbTrans);

                    using (SqlCommand command = new SqlCommand(UpdateImageQuery, connection, dbTrans))
                    {
                        // VisualData.Id selects the row. UID and SecurityHash pass through
                        // DBConvertNullableParam before they are bound, while ImageNum is bound as
                        // given.
                        command.Parameters.AddWithValue(VisualIDColumn, image.CaptureData.VisualData.Id);
                        command.Parameters.AddWithValue(SeriesIDColumn, image.CaptureData.VisualData.SeriesId);
                        command.Parameters.AddWithValue(SecurityHashColumn, DBConvertNullableParam(image.SecurityHash));
                        command.Parameters.AddWithValue(UIDColumn, DBConvertNullableParam(image.UID));
                        command.Parameters.AddWithValue(ImageNumColumn, image.ImageNum);

                        command.ExecuteScalar();
                    }
                    // Committed only after both the capture update and the Image update have
                    // succeeded.
                    dbTrans.Commit();
                }
                catch (Exception)
                {
                    dbTrans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Inserts the capture through the base class and then the Image row in one transaction,
        /// reads back the stored ImageNum, copies the associated files, and only then commits.
        /// </summary>
        private void AddImageInternal(TwoDImageData newImage)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (var dbTrans = connection.BeginTransaction())
            {
                try
                {
                    // Runs on the same connection and transaction as the Image insert, so a later
                    // failure also undoes this step.
                    Add(newImage.CaptureData, connection, dbTrans);

                    // An ImageNum of zero or less selects the insert that numbers the image in
                    // SQL; a positive ImageNum is stored as given. For example, ImageNum 0 in a
                    // series whose highest number is 4 stores 5, which the reader below copies
                    // back into newImage.
                    using (
                        var command =
                            new SqlCommand((newImage.ImageNum <= 0 ? AddImageAssignImageNumQuery : AddImageQuery),
                                           connection, dbTrans))
                    {
                        command.Parameters.AddWithValue(VisualIDColumn, newImage.CaptureData.VisualData.Id);
                        command.Parameters.AddWithValue(SeriesIDColumn, newImage.CaptureData.VisualData.SeriesId);
                        command.Parameters.AddWithValue(UIDColumn, DBConvertNullableParam(newImage.UID));
                        // Added only for the explicit-number insert; the auto-numbering text has
                        // no @ImageNum placeholder.
                        if (newImage.ImageNum > 0)
                        {
                            command.Parameters.AddWithValue(ImageNumColumn, newImage.ImageNum);
                        }
                        command.Parameters.AddWithValue(SecurityHashColumn, DBConvertNullableParam(newImage.SecurityHash));
                        using (var reader = command.ExecuteReader())
                        {
                            // If no row comes back, the method returns without committing.
                            // Disposing the uncommitted transaction rolls back the capture and
                            // image inserts, no files are copied, and the caller receives no
                            // exception.
                            if (reader == null || !reader.Read())
                            {
                                return;
                            }
                            // Overwrites the caller's ImageNum with the stored value, which
                            // matters when the number was assigned in SQL.
                            newImage.ImageNum = (int)reader[ImageNumColumn];
                        }
                    }

                    // The files are copied while the transaction is still open, so a copy failure
                    // rolls back the database rows. The managers returned by the copy replace the
                    // ones the caller passed in.
                    newImage.Image = CopyImageOnAdd(newImage.Image, ImagesDir, newImage.CaptureData.VisualData.Id);
                    newImage.ThumbnailImage = CopyImageOnAdd(newImage.ThumbnailImage, ThumbnailsDir,
                                                             newImage.CaptureData.VisualData.Id);
                    newImage.AudioFile = CopyFileOnAdd(newImage.AudioFile, AudioDir, newImage.CaptureData.VisualData.Id,
                                                       AudioExt);

                    dbTrans.Commit();
                    
                    // Set only after a successful commit.
                    newImage.CaptureData.VisualData.DbFactory = SqlAccessFactory;

                }
                catch (Exception)
                {
                    // Any failure, including a file copy error, rolls back the transaction and is
                    // rethrown.
                    dbTrans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Changes only SecurityHash for one VisualID, in its own transaction. A key with no Image
        /// row changes nothing and raises no error.
        /// </summary>
        private void UpdateImageSecurityHashInternal(int key, string securityHash)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (SqlTransaction dbTrans = connection.BeginTransaction())
            {
                try
                {
                    using (SqlCommand command = new SqlCommand("update Image Set SecurityHash = @SecurityHash" +
                                                        " where VisualID = @VisualID",
                                                          connection, dbTrans))
                    {
                        command.Parameters.AddWithValue("@VisualID", key);
                        command.Parameters.AddWithValue("@SecurityHash", DBConvertNullableParam(securityHash));

                        Convert.ToInt32(command.ExecuteScalar());
                        dbTrans.Commit();
                    }
                }
                catch (Exception)
                {
                    dbTrans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same pattern for WorkingSecurityHash. Within this class only this method writes that
        /// column, because UpdateImageQuery does not include it.
        /// </summary>
        private void UpdateWorkingImageSecurityHashInternal(int key, string workingSecurityHash)
        {
            using (var connection = _commandRunner.GetOpenedConnection())
            using (SqlTransaction dbTrans = connection.BeginTransaction())
            {
                try
                {
                    using (SqlCommand command = new SqlCommand("update Image Set WorkingSecurityHash = @WorkingSecurityHash" +
                                                        " where VisualID = @VisualID",
                                                          connection, dbTrans))
                    {
                        command.Parameters.AddWithValue("@VisualID", key);
                        command.Parameters.AddWithValue("@WorkingSecurityHash", DBConvertNullableParam(workingSecurityHash));

                        Convert.ToInt32(command.ExecuteScalar());
                        dbTrans.Commit();
                    }
                }
                catch (Exception)
                {
                    dbTrans.Rollback();
                    throw;
                }
            }
        }
        
        #endregion
    }
}
