/*
 * Maps rows of the Capture table to CaptureData objects and writes them back, adding
 * capture-specific columns on top of the visual record that the SqlVisual base handles. A static
 * constructor builds the update and insert SQL once from one shared column list, so both
 * statements always name the same columns. BuildCapture gets the visual part from the base's
 * BuildVisual and then reads the six capture columns. Update and Add first call the base method
 * for the visual part. They then run the capture statement on the same connection and transaction,
 * keyed by VisualData.Id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RalraTra.DataLayer;

namespace RalraTra.SQLDataAccess
{
    internal class SqlCapture : SqlVisual
    {
        #region Internal/Private Instance Variables
        /// <summary>
        /// Each constant is a Capture column name, a key used when reading the record, and the name
        /// of its SQL parameter. Renaming one changes the generated SQL and the reader lookups
        /// together.
        /// </summary>
        private const string AnnotationsColumn = "Annotations";
        private const string UnitSizeColumn = "UnitSize";
        private const string ExposureColumn = "Exposure";
        private const string AcquisitionTypeColumn = "AcquisitionType";
        private const string SourceSystemColumn = "SourceSystem";
        private const string DicomTagsColumn = "DicomTags";
        #endregion

        #region Constructor
        public SqlCapture(ISqlAccessFactory sqlAccessFact)
            : base(sqlAccessFact)
        {
        }
        #endregion //Constructor

        #region Internal/Private Properties
        #region Capture Table SQL Queries

        private static readonly string UpdateCaptureQuery;
        private static readonly string AddCaptureNoDateQuery;

        static SqlCapture()
        {
            // The insert takes both its column list and its value list from this one array, so the
            // columns and values always line up in the same order.
            string[] columns = new string[]{ AnnotationsColumn,
                                             UnitSizeColumn,
                                             ExposureColumn,
                                             AcquisitionTypeColumn,
                                             SourceSystemColumn,
                                             DicomTagsColumn};

            // Each column becomes "name=@name", giving
            // "Annotations=@Annotations,UnitSize=@UnitSize,...,DicomTags=@DicomTags" for the set
            // clause of the update.
            string paramsString = string.Join(",", columns.Select(s => s + "=@" + s).ToArray());
            string columnsString = String.Join(",",columns);
            // This gives "@Annotations,@UnitSize,...", so the insert reads "insert into Capture
            // (VisualID,Annotations,...,DicomTags) values
            // (@VisualID,@Annotations,...,@DicomTags)".
            string valuesString = string.Join(",", columns.Select(s => "@" + s).ToArray());

            // Update SQL query string
            UpdateCaptureQuery = "update Capture Set " + paramsString + " where VisualID=@VisualID";

            // Add SQL query string
            AddCaptureNoDateQuery = "insert into Capture (VisualID," + columnsString + ") values (@VisualID," + valuesString + ")";
        }
        #endregion
        #endregion

        #region Internal/Private Methods
        
        /// <summary>
        /// Creates a CaptureDate object from the DataRecord
        /// </summary>
        /// <param name="dataRecord">DataRecord object for capture</param>              
        /// <returns>CaptureData object</returns>
        public CaptureData BuildCapture(ISqlAccessFactory sqlFactory, IDataRecord dataRecord)
        {
            // The same record is passed to BuildVisual, so it must hold the columns that method
            // reads as well as the six Capture columns.
            CaptureData tempCapture = CaptureData.Create();

            // Get visualData
            tempCapture.VisualData = BuildVisual(sqlFactory, dataRecord);

            // Get AcquisitionType, UnitSize, Exposure, Annotations           
            tempCapture.AcquisitionType = SQLEntity.ConvertFromDBNullToInt(dataRecord[AcquisitionTypeColumn]);
            // UnitSize and Exposure are stored as text and parsed back by FromString, matching the
            // ToString calls in Update and Add. DicomTags likewise makes a round trip through
            // Serialize and DBSettings.Deserialize.
            tempCapture.UnitSize = DBUnitSize.FromString(SQLEntity.ConvertFromDBNullValue<string>(dataRecord[UnitSizeColumn]));
            tempCapture.Exposure = DBExposure.FromString(SQLEntity.ConvertFromDBNullValue<string>(dataRecord[ExposureColumn]));
            tempCapture.Annotations = SQLEntity.ConvertFromDBNullValue<string>(dataRecord[AnnotationsColumn]);
            tempCapture.SourceSystem = SQLEntity.ConvertFromDBNullValue<string>(dataRecord[SourceSystemColumn]);
            tempCapture.DicomTags = DBSettings.Deserialize(SQLEntity.ConvertFromDBNullValue<string>(dataRecord[DicomTagsColumn]));

            return tempCapture;
        }

        /// <summary>
        /// Upated moddified Capture to SQLDB
        /// </summary>        
        /// <param name="capture">Capture data to update</param>
        /// <param name="conn">SQL connection to use</param>
        /// <param name="trans">SQL transaction to use for commit/rollback of database operation</param>
        public void Update(CaptureData capture, SqlConnection conn, SqlTransaction trans)
        {
            //Update base visual
            base.Update(capture.VisualData, conn, trans);

            // Update capture specific attributes
            SqlCommand updateCommand = new SqlCommand(UpdateCaptureQuery, conn, trans);
            // The Id is read after base.Update has run, and it picks the Capture row that the
            // where clause changes.
            updateCommand.Parameters.AddWithValue(VisualIDColumn, capture.VisualData.Id);
            updateCommand.Parameters.AddWithValue(AcquisitionTypeColumn, capture.AcquisitionType);
            // The unit size string is passed as it is, while the other text values go through
            // DBConvertNullableParam.
            updateCommand.Parameters.AddWithValue(UnitSizeColumn, capture.UnitSize.ToString());
            updateCommand.Parameters.AddWithValue(ExposureColumn, DBConvertNullableParam(capture.Exposure.ToString()));
            updateCommand.Parameters.AddWithValue(AnnotationsColumn, DBConvertNullableParam(capture.Annotations));
            updateCommand.Parameters.AddWithValue(SourceSystemColumn, DBConvertNullableParam(capture.SourceSystem));
            updateCommand.Parameters.AddWithValue(DicomTagsColumn, DBConvertNullableParam(capture.DicomTags.Serialize()));
            // The scalar result is not used. The command runs inside trans, so committing or
            // rolling back is left to the caller.
            updateCommand.ExecuteScalar();
        }

        /// <summary>
        /// Add new Capture Data
        /// </summary>        
        /// <param name="newCapture">Capture data to add</param>
        /// <param name="conn">SQL connection to use</param>
        /// <param name="trans">SQL transaction to use for commit/rollback of database operation</param>
        public void Add(CaptureData newCapture, SqlConnection conn, SqlTransaction trans)
        {
            //Add visual data
            base.Add(newCapture.VisualData, conn, trans);

            // Add capture specific attributes
            SqlCommand insertCommand = new SqlCommand(AddCaptureNoDateQuery, conn, trans);
            // VisualData.Id is read only after base.Add has run for the visual row in the same
            // transaction, and it becomes the key of the new Capture row.
            insertCommand.Parameters.AddWithValue(VisualIDColumn, newCapture.VisualData.Id);
            insertCommand.Parameters.AddWithValue(AcquisitionTypeColumn, newCapture.AcquisitionType);
            insertCommand.Parameters.AddWithValue(UnitSizeColumn, newCapture.UnitSize.ToString());
            insertCommand.Parameters.AddWithValue(ExposureColumn, DBConvertNullableParam(newCapture.Exposure.ToString()));
            insertCommand.Parameters.AddWithValue(AnnotationsColumn, DBConvertNullableParam(newCapture.Annotations));
            insertCommand.Parameters.AddWithValue(SourceSystemColumn, DBConvertNullableParam(newCapture.SourceSystem));
            insertCommand.Parameters.AddWithValue(DicomTagsColumn, DBConvertNullableParam(newCapture.DicomTags.Serialize()));
            // As in Update, the returned value is ignored, and the caller's transaction decides
            // whether the visual and capture rows are kept.
            insertCommand.ExecuteScalar();
        }
        #endregion
    }
}
