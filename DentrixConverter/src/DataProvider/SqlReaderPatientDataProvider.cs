/*
 * Reads patients and their imaging records from a SQL Server database and builds each patient's
 * object graph. Patients streams the patient table and, for every row, creates the Patient, calls
 * UpdatePatientData, fills studies, series, images, tooth numbers, annotations and audio files,
 * and then sets the provider name. The fill steps must run in that order because each one walks
 * the arrays set by the one before it. The count properties run one count(*) per table on first
 * read and cache the result. Every query runs on a connection it opens itself, so the patient
 * reader stays open while the child queries run on other connections.
 */
using DentrixConverter.Conversion;
using DentrixConverter.DataProvider.DataObject;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DentrixConverter.DataProvider
{
    internal class SqlReaderPatientDataProvider : BasePatientDataProvider
    {
        public SqlReaderPatientDataProvider(string connectionString, string dentrixDataFile, PracticeManagementSystemEnum pmsType, ILogger logger)
            : base(connectionString, dentrixDataFile, pmsType, logger)
        {
        }

        /// <summary>
        /// Stays null until PatientCount is first read. After that, the cached value is returned
        /// even if the table changes later. The other count fields below follow the same pattern
        /// for their own tables.
        /// </summary>
        private int? _patientCount;
        public override int PatientCount
        {
            get
            {
                if (!_patientCount.HasValue)
                {
                    _patientCount = GetRowCount("patient");
                }
                return _patientCount.Value;
            }
        }

        private int? _studyCount;
        public override int StudyCount
        {
            get
            {
                if (!_studyCount.HasValue)
                {
                    _studyCount = GetRowCount("study");
                }
                return _studyCount.Value;
            }
        }

        private int? _seriesCount;
        public override int SeriesCount
        {
            get
            {
                if (!_seriesCount.HasValue)
                {
                    _seriesCount = GetRowCount("series");
                }
                return _seriesCount.Value;
            }
        }

        private int? _imageCount;
        public override int ImageCount
        {
            get
            {
                if (!_imageCount.HasValue)
                {
                    _imageCount = GetRowCount("image");
                }
                return _imageCount.Value;
            }
        }

        /// <summary>
        /// Counts rows in toothnumber. One image can have several tooth rows, so this is not a
        /// count of images.
        /// </summary>
        private int? _toothNumberCount;
        public override int ToothNumberCount
        {
            get
            {
                if (!_toothNumberCount.HasValue)
                {
                    _toothNumberCount = GetRowCount("toothnumber");
                }
                return _toothNumberCount.Value;
            }
        }

        /// <summary>
        /// This is an iterator, so no query runs until the caller enumerates it. The connection and
        /// reader stay open until enumeration ends or the enumerator is disposed. Enumerating
        /// Patients twice runs every query again and builds new Patient objects.
        /// </summary>
        public override IEnumerable<Patient> Patients
        {
            get
            {
                using (var sqlConnection = new SqlConnection(ConnectionString))
                {
                    sqlConnection.Open();
                    using (var sqlCommand = new SqlCommand())
                    {
                        sqlCommand.CommandText = "select PatientID, ExternalID, LastName, FirstName, MiddleName, SSN, Birthdate, Gender from patient";
                        sqlCommand.Connection = sqlConnection;
                        using (var sqlReader = sqlCommand.ExecuteReader())
                        {
                            while (sqlReader != null && sqlReader.Read())
                            {

                                // CreatePatient must run first because every later step reads
                                // patient.PatientInternalId from the object it builds.
                                var patient = CreatePatient(sqlReader);
                                UpdatePatientData(patient);
                                // Runs about three queries per image for this single patient
                                // before the patient is yielded. A patient with 100 images
                                // therefore costs a few hundred round trips.
                                PopulateImageData(patient);
                                // Opens its own connection and reads only PatientInternalId. It
                                // does not depend on the image data filled in just before it.
                                ADDDoctorName(patient);
                                yield return patient;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No field holds a connection or reader, so there is nothing to release here. An
        /// unfinished enumeration of Patients is closed when its enumerator is disposed.
        /// </summary>
        public override void Dispose()
        {
            //connection is part of using statement
        }

        private Patient CreatePatient(SqlDataReader reader)
        {
            // Null text columns become empty strings. Birthdate drops its time part and is
            // formatted day-month-year, so 7 March 1980 becomes "07-03-1980". When
            // PracticeManagementType is None, PatientId is the internal PatientID. Otherwise it is
            // ExternalID, and a null ExternalID gives DBNull's empty string. PatientInternalId is
            // cast directly to int, so a non-int column throws.
            return new Patient
                       {
                           LastName = reader["LastName"] as string ?? string.Empty,
                           FirstName = reader["FirstName"] as string ?? string.Empty,
                           MiddleName = reader["MiddleName"] as string ?? string.Empty,
                           Birthday = !(reader["Birthdate"] is DBNull) ? ((DateTime)reader["Birthdate"]).ToString("dd-MM-yyyy") : string.Empty, // remove hh:mm:ss that comes by default, ignore time
                           Gender = GetSydaviaGender(!(reader["Gender"] is DBNull) ? reader["Gender"].ToString() : string.Empty),
                           SocialSecurityNumber = GetNormalizedSocialSecurityNumber(!(reader["SSN"] is DBNull) ? reader["SSN"].ToString() : string.Empty),
                           PatientId = PracticeManagementSystemEnum.None == PracticeManagementType ? reader["PatientID"].ToString() : reader["ExternalID"].ToString(),
                           PatientInternalId = (int)reader["PatientID"],
                       };
        }

        /// <summary>
        /// One connection is shared by all six child queries, and each reader is closed before the
        /// next command runs. AddSeries needs Studies, AddImages needs Series, and the last three
        /// steps need Images.
        /// </summary>
        private void PopulateImageData(Patient patient)
        {
            using (var sqlConnection = new SqlConnection(ConnectionString))
            {
                sqlConnection.Open();
                AddStudies(patient, sqlConnection);
                AddSeries(patient.Studies, sqlConnection);
                AddImages(patient, sqlConnection);
                AddImageToothNumbers(patient.Studies, sqlConnection);
                AddImageAnnotations(patient.Studies, sqlConnection);
                AddImageAudioAnnotations(patient.Studies, sqlConnection);
            }
        }

        /// <summary>
        /// Always assigns patient.Studies, even when it is empty, so the nested loops in the later
        /// steps never see a null array. A null studyid is stored as 0.
        /// </summary>
        private static void AddStudies(Patient patient, SqlConnection connection)
        {
            using (var command = new SqlCommand())
            {
                command.CommandText = "select studyid from study where patientid = @patientid";
                command.Connection = connection;
                command.Parameters.AddWithValue("patientid", patient.PatientInternalId);
                var studies = new List<Study>();

                using (var reader = command.ExecuteReader())
                {
                    while (reader != null && reader.Read())
                    {
                        studies.Add(new Study
                        {
                            StudyId = reader["studyid"] is DBNull ? 0 : (int)reader["studyid"]
                        });
                    }
                }

                patient.Studies = studies.ToArray();
            }
        }

        /// <summary>
        /// Runs one query per study. Every study gets a Series array, which may be empty, before
        /// AddImages walks study.Series.
        /// </summary>
        private static void AddSeries(IEnumerable<Study> studies, SqlConnection connection)
        {
            foreach (var study in studies)
            {
                using (var command = new SqlCommand())
                {
                    // The left joins can return null doctor columns; a null DoctorID is read as 0,
                    // while the coalesce calls turn missing template counts into 0.
                    command.CommandText = @"select s.SeriesID, d.doctorid as DoctorID, d.Name as Doctor, d.Practice, coalesce(x.NumberOfRightMaxillaryXrays, 0) as NumberOfRightMaxillaryXrays, coalesce(x.NumberOfCenterMaxillaryXrays, 0) as NumberOfCenterMaxillaryXrays, coalesce(x.NumberOfLeftMaxillaryXrays, 0) as NumberOfLeftMaxillaryXrays, coalesce(x.NumberOfRightBitewingXrays, 0) as NumberOfRightBitewingXrays, coalesce(x.NumberOfLeftBitewingXrays, 0) as NumberOfLeftBitewingXrays, coalesce(x.NumberOfRightMandibularXrays, 0) as NumberOfRightMandibularXrays, coalesce(x.NumberOfCenterMandibularXrays, 0) as NumberOfCenterMandibularXrays, coalesce(x.NumberOfLeftMandibularXrays, 0) as NumberOfLeftMandibularXrays from Series s left join doctor d on (s.performingdoctorid = d.doctorid) left join imagesource i on (s.imagesourceid = i.imagesourceid) left join XraySeriesTemplate as x on (s.XraySeriesTemplateID = x.XraySeriesTemplateID) where studyid = @studyid";

                    command.Connection = connection;
                    command.Parameters.AddWithValue("studyid", study.StudyId);
                    var series = new List<Series>();

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader != null && reader.Read())
                        {
                            // The coalesce calls make the template count columns non-null, so the
                            // int casts hold. SeriesID is read with a plain cast and throws if it
                            // is null.
                            var seriesitem = new Series
                            {
                                SeriesId = (int)reader["SeriesID"],
                                Doctor = reader["Doctor"] as string ?? string.Empty,
                                DoctorID = reader["DoctorID"] is DBNull ? 0 : (int)reader["DoctorID"],
                                Practice = reader["Practice"] as string ?? string.Empty,
                                NumberOfRightMaxillaryXrays = (int)reader["NumberOfRightMaxillaryXrays"],
                                NumberOfCenterMaxillaryXrays = (int)reader["NumberOfCenterMaxillaryXrays"],
                                NumberOfLeftMaxillaryXrays = (int)reader["NumberOfLeftMaxillaryXrays"],
                                NumberOfRightBitewingXrays = (int)reader["NumberOfRightBitewingXrays"],
                                NumberOfLeftBitewingXrays = (int)reader["NumberOfLeftBitewingXrays"],
                                NumberOfRightMandibularXrays = (int)reader["NumberOfRightMandibularXrays"],
                                NumberOfCenterMandibularXrays = (int)reader["NumberOfCenterMandibularXrays"],
                                NumberOfLeftMandibularXrays = (int)reader["NumberOfLeftMandibularXrays"]
                            };
                            series.Add(seriesitem);
                        }
                    }

                    study.Series = series.ToArray();

                }
            }
        }

        /// <summary>
        /// Runs one query per series. The join to series supplies ImageTypeId, and the left join to
        /// imagesource can leave ImpliedModelName null, which becomes an empty string.
        /// </summary>
        private static void AddImages(Patient patient, SqlConnection connection)
        {
            foreach (var study in patient.Studies)
            {
                foreach (var series in study.Series)
                {
                    using (var command = new SqlCommand())
                    {
                        command.CommandText = @"select i.Imageid, i.filename, i.created, i.positioninseries, imgSrc.ImpliedModelName, s.ImageTypeId  from image as i  join series as s on (s.seriesid = i.seriesid)  left join imagesource as imgSrc on (s.ImageSourceID = imgSrc.ImageSourceID) where i.seriesid = @seriesId";

                        command.Connection = connection;
                        command.Parameters.AddWithValue("seriesId", series.SeriesId);
                        var images = new List<DentalImage>();

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader != null && reader.Read())
                            {
                                // NoteFile is filled from the same filename column as FileName.
                                // ImageTypeId is cast to DentrixImageType without a range check,
                                // so an unknown number becomes an unnamed enum value. A null
                                // created value makes the DateTime cast throw.
                                var image = new DentalImage
                                {
                                    Created = (DateTime)reader["created"],
                                    FileName = reader["filename"] as string ?? string.Empty,
                                    SourceSystem = reader["ImpliedModelName"] as string ?? string.Empty,
                                    TypeId = (DentrixImageType)reader["ImageTypeId"],
                                    NoteFile = reader["filename"] as string ?? string.Empty,
                                    ImageId = (int)reader["imageid"],
                                    PositionInSeries = (int)reader["positioninseries"],
                                };
                                images.Add(image);
                            }
                        }

                        // TotalImageCount is added to, not overwritten. After the loops it holds
                        // its earlier value plus the images found across all of this patient's
                        // series, for example 2 series with 4 and 6 images add 10.
                        patient.TotalImageCount += images.Count;
                        series.Images = images.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Runs one query per image. Every image gets a ToothNumbers array, empty when no rows
        /// match. Each Number is stored as its ToString text.
        /// </summary>
        private static void AddImageToothNumbers(IEnumerable<Study> studies, SqlConnection connection)
        {
            foreach (var study in studies)
            {
                foreach (var series in study.Series)
                {
                    foreach (var image in series.Images)
                    {
                        using (var command = new SqlCommand())
                        {
                            command.CommandText = "select Number from toothNumber where imageid = @imageid";
                            command.Connection = connection;
                            command.Parameters.AddWithValue("imageid", image.ImageId);
                            var toothNumbers = new List<string>();

                            using (var reader = command.ExecuteReader())
                            {
                                while (reader != null && reader.Read())
                                {
                                    toothNumbers.Add(reader["number"].ToString());
                                }
                            }

                            image.ToothNumbers = toothNumbers.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one query per image. Color, FontSize and the four coordinates are unboxed as short,
        /// and Hotspot as int, so these columns must have exactly those SQL types or the cast
        /// throws.
        /// </summary>
        private static void AddImageAnnotations(IEnumerable<Study> studies, SqlConnection connection)
        {
            foreach (var study in studies)
            {
                foreach (var series in study.Series)
                {
                    foreach (var image in series.Images)
                    {
                        using (var command = new SqlCommand())
                        {
                            command.CommandText = "select Text, Color, FontSize, XOrigin, YOrigin, XEnd, YEnd, Hotspot from annotation where imageid = @imageid";
                            command.Connection = connection;
                            command.Parameters.AddWithValue("imageid", image.ImageId);
                            var annotations = new List<Annotation>();

                            using (var reader = command.ExecuteReader())
                            {
                                while (reader != null && reader.Read())
                                {
                                    // Text is kept as stored, including any leading control
                                    // character. AnnotationConverter.Convert checks that first
                                    // character for 5 (arrow) or 6 (circle).
                                    var annotation = new Annotation
                                    {
                                        Color = (short)reader["color"],
                                        FontSize = (short)reader["fontsize"],
                                        Hotspot = (int)reader["hotspot"],
                                        Text = reader["text"] as string ?? string.Empty,
                                        XEnd = (short)reader["xend"],
                                        XOrigin = (short)reader["xorigin"],
                                        YEnd = (short)reader["yend"],
                                        YOrigin = (short)reader["yorigin"]
                                    };

                                    annotations.Add(annotation);
                                }
                            }

                            image.Annotations = annotations.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one query per image and stores the audio file names in row order. A null Filename
        /// becomes an empty string.
        /// </summary>
        private static void AddImageAudioAnnotations(IEnumerable<Study> studies, SqlConnection connection)
        {
            foreach (var study in studies)
            {
                foreach (var series in study.Series)
                {
                    foreach (var image in series.Images)
                    {
                        using (var command = new SqlCommand())
                        {
                            command.CommandText = "select Filename from AudioAnnotation where imageid = @imageid";
                            command.Connection = connection;
                            command.Parameters.AddWithValue("imageid", image.ImageId);
                            var audioAnnotationPaths = new List<string>();

                            using (var reader = command.ExecuteReader())
                            {
                                while (reader != null && reader.Read())
                                {
                                    audioAnnotationPaths.Add(reader["filename"] as string ?? string.Empty);
                                }
                            }

                            image.AudioAnnotationFiles = audioAnnotationPaths.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// COUNT(*) returns an SQL int, so unboxing to int matches. Each call opens and closes its
        /// own connection. The table name is joined into the SQL text, and every caller here passes
        /// a fixed literal.
        /// </summary>
        private int GetRowCount(string tableName)
        {
            using (var sqlConnection = new SqlConnection(ConnectionString))
            {
                sqlConnection.Open();
                using (var command = new SqlCommand())
                {
                    command.CommandText = "select count(*) from " + tableName;
                    command.Connection = sqlConnection;
                    return (int)command.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Builds ProviderName as last^rest^middle-initial from each doctor name found. For "First
        /// M Last", the parts are [First, M, Last], the second-to-last part "M" is at most two
        /// characters, and the result is "Last^First^M". "First Last" gives "Last^First". "A B C D"
        /// keeps "D" as the last name and "A B C" as the rest, because "C" is the second-to-last
        /// part and is one character, which makes it the middle initial: the result is "D^A B^C".
        /// </summary>
        private void ADDDoctorName(Patient patient)
        {
            string DoctorName = string.Empty;
            string ProviderName = string.Empty;
            using (SqlConnection connection = new SqlConnection(ConnectionString)) // Pass connection string and open connection
            {
                connection.Open();
                using (SqlCommand command = new SqlCommand())
                {
                    // The joins reach doctors through the performing doctor of each series in the
                    // patient's studies. The WHERE on Patient.PatientID keeps only this patient's
                    // rows. DISTINCT removes repeated doctors, and with no ORDER BY, the order of
                    // several doctors is whatever the server returns.
                    command.CommandText = @"SELECT DISTINCT d.Name AS DoctorName FROM  Patient RIGHT OUTER JOIN Series AS s RIGHT OUTER JOIN Doctor AS d ON s.PerformingDoctorID = d.DoctorID LEFT OUTER JOIN Study ON s.StudyID = Study.StudyID ON Patient.PatientID = Study.PatientID WHERE (Patient.PatientID = @patientid)";

                    command.Connection = connection;
                    command.Parameters.AddWithValue("patientid", patient.PatientInternalId);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader != null && reader.Read())
                        {
                            // This ?? means DoctorName is never null, so the test below only
                            // filters out the "Unspecified DICOM Provider" name.
                            DoctorName = reader["DoctorName"] as string ?? string.Empty;

                            // update lastname firstname middlename is empty because DICM file doesn't contain the prperTag for lastname and firstname
                            if ((DoctorName != null) && (DoctorName != "Unspecified DICOM Provider"))
                            {
                                string docName = DoctorName;
                                string empLastName = string.Empty;
                                string empMiddleName = string.Empty;

                                // Split(' ') keeps empty entries, so a double space gives an empty
                                // part. For "First  Last", the parts are [First, "", Last].
                                string[] docNameParts = docName.Split(' ');
                                int fLen = docNameParts.Length;

                                if (fLen > 0)
                                {
                                    // The last part becomes the family name. Split always returns
                                    // at least one element, so fLen is never zero here.
                                    ProviderName = docNameParts[fLen - 1]; //read LastName
                                }

                                // With three or more parts, a second-to-last part of one or two
                                // characters is taken as a middle name or initial. fLen then
                                // shrinks by two so that part is left out of the joined given
                                // name.
                                if (docNameParts.Length > 2 && docNameParts[fLen - 2].Length <= 2)
                                {
                                    fLen = fLen - 2;
                                    // Protects Substring from an empty part. In the double-space
                                    // case, fLen becomes 1, no middle initial is set, and the
                                    // result is "Last^First".
                                    if (docNameParts[fLen].Length > 0)
                                    {
                                        // Keeps only the first character, so "MN" becomes "M".
                                        empMiddleName = docNameParts[fLen].Substring(0, 1);
                                    }
                                }
                                else
                                {
                                    fLen = fLen - 1;
                                }

                                // Joins parts 0 through fLen-1 with single spaces to form the
                                // given-name component.
                                for (int i = 0; i < fLen; i++)
                                {
                                    if (i == 0)
                                    {
                                        empLastName = docNameParts[i];
                                    }
                                    else
                                    {
                                        empLastName = empLastName + " " + docNameParts[i];
                                    }
                                }

                                if (empLastName != string.Empty)
                                {
                                    // The "^" separators give the family^given^middle order of a
                                    // DICOM person name.
                                    ProviderName = ProviderName + "^" + empLastName;
                                }

                                if (empMiddleName != string.Empty)
                                {
                                    ProviderName = ProviderName + "^" + empMiddleName;
                                }

                            }

                            // Assigned once per row, so with several doctors the last row returned
                            // wins. ProviderName is not reset between rows, so an "Unspecified
                            // DICOM Provider" row re-applies the previous row's value. When the
                            // query returns no rows, patient.ProviderName is left untouched.
                            patient.ProviderName = ProviderName;
                        }
                    }
                }
            }
        }
    }
}
