/*
 * Maps rows of the Visual table to and from VisualData objects. The static constructor builds
 * every SQL string once from the column-name constants, including four insert variants that differ
 * only in whether CreatedDate and AcquisitionDate are written. The public restore, remove and
 * modified-date operations each run a private method through the command runner's retry wrapper,
 * open their own connection, and write the stored result back into the VisualData passed in. The
 * protected Add, Update and Build helpers instead work on a connection, transaction or record
 * supplied by the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using RalraTra.DataLayer;
using RalraTra.Logging_Core;

namespace RalraTra.SQLDataAccess
{
	internal class SqlVisual : SQLEntity, IVisualAccess
	{
		/// <summary>
		/// The same constant names both the table column and the command parameter bound to it, so
		/// renaming one changes both the SQL text and the AddWithValue calls.
		/// </summary>
		protected const string VisualIDColumn = "VisualID";
		protected const string SeriesIDColumn = "SeriesID";
		protected const string RemovedDateColumn = "RemovedDate";
		protected const string ModifiedDateColumn = "ModifiedDate";
		private const string HiddenColumn = "Hidden";
		private const string DeviceColumn = "Device";
		private const string AcquisitionDateColumn = "AcquisitionDate";
		private const string CreatedDateColumn = "CreatedDate";
		private const string DescriptionColumn = "Description";
		private const string SettingsColumn = "Settings";
		private const string TeethColumn = "Teeth";
		private const string ImageCategoryColumn = "ImageCategory";

		/// <summary>
		/// Kept after construction so the file-copy helpers can reach ImageRootDir and so built
		/// NarrowVisualData objects receive it.
		/// </summary>
		protected readonly ISqlAccessFactory SqlAccessFactory;
		private readonly SqlCommandRunner _commandRunner;

		private static readonly string UpdateVisualQuery;
		private static readonly string UpdateModDateQuery;
		private static readonly string SetModDateQuery;
		private static readonly string AddVisualNoDateQuery;
		private static readonly string AddVisualWithCreatedDateQuery;
		private static readonly string AddVisualWithAcqDateQuery;
		private static readonly string AddVisualWithAcqAndCreatedDateQuery;

		static SqlVisual()
		{
			// build common string
			string[] paramForCommonQuery = { SeriesIDColumn, HiddenColumn, DeviceColumn, DescriptionColumn, RemovedDateColumn, SettingsColumn, TeethColumn, ImageCategoryColumn };
			string paramsComma = string.Join(",", paramForCommonQuery.Select(s => s + "=@" + s).ToArray());
			string paramsList = string.Join(",", paramForCommonQuery);
			string valuesComma = string.Join(",", paramForCommonQuery.Select(s => "@" + s).ToArray());
			UpdateVisualQuery = "update Visual Set " + paramsComma + ",AcquisitionDate=@AcquisitionDate,CreatedDate=@CreatedDate where VisualID = @VisualID";
			// The first variant stamps the server's UTC time and the second writes a given value.
			// Both end with a select, so ExecuteScalar returns the ModifiedDate actually stored.
			UpdateModDateQuery = "update Visual Set ModifiedDate = getutcdate() where VisualID = @VisualID; select ModifiedDate from Visual where VisualID = @VisualID";
			SetModDateQuery = "update Visual Set ModifiedDate = @ModifiedDate where VisualID = @VisualID; select ModifiedDate from Visual where VisualID = @VisualID";

			// build parts of query for Add
			const string selectPart = "; select " + VisualIDColumn + "," + AcquisitionDateColumn + "," + CreatedDateColumn + ","
				+ ModifiedDateColumn + " from Visual where VisualID=scope_identity()";

			const string columnsPart = ",AcquisitionDate";

			const string valuesPart = ",@AcquisitionDate";

			// build queries
			AddVisualNoDateQuery = "insert into Visual (" + paramsList + ") values (" + valuesComma + ")" + selectPart;
			// A date column appears in an insert only when its value is known; otherwise the row
			// gets whatever the database assigns. The shared trailing select uses scope_identity
			// in the same batch to return the new VisualID and all three stored dates.
			AddVisualWithCreatedDateQuery = "insert into Visual (" + paramsList + ",CreatedDate) values (" + valuesComma + ",@CreatedDate)" + selectPart;
			AddVisualWithAcqDateQuery = "insert into Visual (" + paramsList + columnsPart + ") values (" + valuesComma + valuesPart + ")" + selectPart;
			AddVisualWithAcqAndCreatedDateQuery = "insert into Visual (" + paramsList + ",CreatedDate" + columnsPart + ") values (" + valuesComma + ",@CreatedDate" + valuesPart + ")" + selectPart;
		}
		#region ctor
		public SqlVisual(ISqlAccessFactory sqlAccessFact)
		{
			SqlAccessFactory = sqlAccessFact;
			// The runner gets the factory's connection string and a logger for this class, and
			// supplies every connection the private operations use.
			_commandRunner = new SqlCommandRunner(sqlAccessFact.ConnectStr, LogManager.GetLogger(typeof(SqlVisual)));
		}
		#endregion ctor

		#region IVisualAccess
		public void Restore(VisualData visual)
		{
			// The lambda captures the VisualData, so each retry reruns the whole private method,
			// including opening a fresh connection.
			_commandRunner.RunWithRetries(() => RestoreInternal(visual));
		}

		public void Remove(VisualData visual)
		{
			_commandRunner.RunWithRetries(() => RemoveIntenal(visual));
		}

		public void UpdateModifiedDate(VisualData visual, DateTime? newModifiedDate)
		{
			_commandRunner.RunWithRetries(() => UpdateModifiedDateInternal(visual, newModifiedDate));
		}
		#endregion IVisualAccess

		/// <summary>
		/// AcquisitionDate and ModifiedDate are cast directly, so the record must hold non-null
		/// values there. Teeth and ImageCategory go through the DBNull converters first.
		/// </summary>
		protected NarrowVisualData BuildNarrowVisual(IDataRecord dataRecord)
		{
			return NarrowVisualData.Create(
				(int)dataRecord[VisualIDColumn], (int)dataRecord[SeriesIDColumn],
				DBTeeth.FromString(ConvertFromDBNullValue<string>(dataRecord[TeethColumn])),
				(bool)dataRecord[HiddenColumn],
				(DateTime)dataRecord[AcquisitionDateColumn],
				(DateTime)dataRecord[ModifiedDateColumn],
				(ImageCategory)ConvertFromDBNullToInt(dataRecord[ImageCategoryColumn]),
				SqlAccessFactory);
		}

		/// <summary>
		/// The record must contain every column read here. All four date columns pass through
		/// ConvertFromDBNull2DateTime, so null dates in the database are tolerated. The factory
		/// comes from the parameter rather than the field.
		/// </summary>
		protected VisualData BuildVisual(ISqlAccessFactory sqlFactory, IDataRecord dataRecord)
		{
			VisualData newVisual = VisualData.Create();
			newVisual.Id = (int)dataRecord[VisualIDColumn];
			newVisual.SeriesId = (int)dataRecord[SeriesIDColumn];
			newVisual.Hidden = (bool)dataRecord[HiddenColumn];
			newVisual.RemovedDate = ConvertFromDBNull2DateTime(dataRecord[RemovedDateColumn]);
			newVisual.Device = DBDevice.FromString(ConvertFromDBNullValue<string>(dataRecord[DeviceColumn]));
			newVisual.AcquisitionDate = ConvertFromDBNull2DateTime(dataRecord[AcquisitionDateColumn]);
			newVisual.ModifiedDate = ConvertFromDBNull2DateTime(dataRecord[ModifiedDateColumn]);
			newVisual.CreatedDate = ConvertFromDBNull2DateTime(dataRecord[CreatedDateColumn]);
			newVisual.Description = ConvertFromDBNullValue<string>(dataRecord[DescriptionColumn]);
			newVisual.Settings = DBSettings.Deserialize(ConvertFromDBNullValue<string>(dataRecord[SettingsColumn]));
			newVisual.Teeth = DBTeeth.FromString(ConvertFromDBNullValue<string>(dataRecord[TeethColumn]));
			newVisual.DbFactory = sqlFactory;
			newVisual.ImageCategory = (ImageCategory)ConvertFromDBNullToInt(dataRecord[ImageCategoryColumn]);
			return newVisual;
		}

		/// <summary>
		/// Runs inside the caller's transaction and leaves ModifiedDate alone; that column is
		/// changed only through UpdateModifiedDate. Device, Settings and Teeth are dereferenced
		/// without checks, so they must be set.
		/// </summary>
		protected void Update(VisualData visual, SqlConnection conn, SqlTransaction trans)
		{
			using (SqlCommand command = new SqlCommand(UpdateVisualQuery, conn, trans))
			{
				command.Parameters.AddWithValue(VisualIDColumn, visual.Id);
				command.Parameters.AddWithValue(SeriesIDColumn, visual.SeriesId);
				command.Parameters.AddWithValue(HiddenColumn, visual.Hidden);
				command.Parameters.AddWithValue(DeviceColumn, visual.Device.ToString());
				command.Parameters.AddWithValue(DescriptionColumn, DBConvertNullableParam<string>(visual.Description));
				command.Parameters.AddWithValue(SettingsColumn, DBConvertNullableParam<string>(visual.Settings.Serialize()));
				command.Parameters.AddWithValue(TeethColumn, visual.Teeth.ToString());
				command.Parameters.AddWithValue(ImageCategoryColumn, visual.ImageCategory);
				command.Parameters.AddWithValue(AcquisitionDateColumn, DbConvertNullableDateTime(visual.AcquisitionDate));
				command.Parameters.AddWithValue(RemovedDateColumn, DbConvertNullableDateTime(visual.RemovedDate));
				command.Parameters.AddWithValue(CreatedDateColumn, DbConvertNullableDateTime(visual.CreatedDate));
				command.ExecuteScalar();
			}
		}

		protected void Add(VisualData newVisual, SqlConnection conn, SqlTransaction trans)
		{
			// Example: CreatedDate null and AcquisitionDate set selects AddVisualWithAcqDateQuery.
			// The checks below then add only @AcquisitionDate, matching the placeholders that
			// query contains.
			string cmdStr = newVisual.CreatedDate == null ? (newVisual.AcquisitionDate == null ? AddVisualNoDateQuery : AddVisualWithAcqDateQuery)
				: (newVisual.AcquisitionDate == null ? AddVisualWithCreatedDateQuery : AddVisualWithAcqAndCreatedDateQuery);
			using (SqlCommand command = new SqlCommand(cmdStr, conn, trans))
			{
				command.Parameters.AddWithValue(SeriesIDColumn, newVisual.SeriesId);
				command.Parameters.AddWithValue(HiddenColumn, newVisual.Hidden);
				command.Parameters.AddWithValue(DeviceColumn, newVisual.Device.ToString());
				command.Parameters.AddWithValue(DescriptionColumn, DBConvertNullableParam<string>(newVisual.Description));
				command.Parameters.AddWithValue(SettingsColumn, DBConvertNullableParam<string>(newVisual.Settings.Serialize()));
				command.Parameters.AddWithValue(TeethColumn, newVisual.Teeth.ToString());
				command.Parameters.AddWithValue(ImageCategoryColumn, newVisual.ImageCategory);
				command.Parameters.AddWithValue(RemovedDateColumn, DbConvertNullableDateTime(newVisual.RemovedDate));
				// These conditions must mirror the query choice above, or the command would lack a
				// parameter its SQL references.
				if (newVisual.CreatedDate != null)
				{
					command.Parameters.AddWithValue(CreatedDateColumn, DbConvertNullableDateTime(newVisual.CreatedDate));
				}
				if (newVisual.AcquisitionDate != null)
				{
					command.Parameters.AddWithValue(AcquisitionDateColumn, DbConvertNullableDateTime(newVisual.AcquisitionDate));
				}

				using (SqlDataReader rdr = command.ExecuteReader())
				{
					// On success the object takes the new identity and the dates as stored. If no
					// row is read, Id and the dates keep their previous values.
					if (rdr != null && rdr.Read())
					{
						newVisual.Id = (int)rdr[VisualIDColumn];
						newVisual.AcquisitionDate = ConvertFromDBNull2DateTime(rdr[AcquisitionDateColumn]);
                        newVisual.ModifiedDate = ConvertFromDBNull2DateTime(rdr[ModifiedDateColumn]);
                        newVisual.CreatedDate = ConvertFromDBNull2DateTime(rdr[CreatedDateColumn]);
					}
				}
			}
		}

		/// <summary>
		/// Always returns a manager for rootDir/dir/id. The existing image is copied into it only
		/// when that image is present and exists, so callers may get a manager for a file that does
		/// not exist yet.
		/// </summary>
		protected IAssociatedImage CopyImageOnAdd(IAssociatedImage existingImage, string dir, int id)
		{
			AssociatedImgFileManager img = new AssociatedImgFileManager(SqlAccessFactory.ImageRootDir, dir, id);
			if (existingImage != null && existingImage.Exists)
			{
				img.CopyFromURI(existingImage.GetURI());
			}
			return img;
		}

		/// <summary>
		/// Same pattern as CopyImageOnAdd, with the file extension also passed to the manager.
		/// </summary>
		protected IAssociatedFile CopyFileOnAdd(IAssociatedFile existingFile, string dir, int id, string ext)
		{
			AssociatedFileManager file = new AssociatedFileManager(SqlAccessFactory.ImageRootDir, dir, id, ext);
			if (existingFile != null && existingFile.Exists)
			{
				file.CopyFromURI(existingFile.URI);
			}
			return file;
		}

		#region private functions

		/// <summary>
		/// Runs without a transaction because it is a single update. The in-memory RemovedDate is
		/// cleared only after the command returns, so a thrown error leaves the object unchanged.
		/// </summary>
		private void RestoreInternal(VisualData visual)
		{
			using (SqlConnection conn = _commandRunner.GetOpenedConnection())
			{
				using (SqlCommand command = new SqlCommand("update Visual Set RemovedDate = null where VisualID = @VisualID", conn))
				{
					command.Parameters.AddWithValue("@VisualID", visual.Id);
					command.ExecuteScalar();             // no result expected

					visual.RemovedDate = null;
				}
			}
		}

		private void RemoveIntenal(VisualData visual)
		{
			using (SqlConnection conn = _commandRunner.GetOpenedConnection())
			{
				// Soft delete: the row stays and RemovedDate is stamped with the server's UTC
				// time, which the second statement reads back for the object.
				using (SqlCommand command = new SqlCommand("update Visual Set RemovedDate = getutcdate() where VisualID = @VisualID; select RemovedDate from Visual where VisualID = @VisualID", conn))
				{
					command.Parameters.AddWithValue("@VisualID", visual.Id);
					var removedDate = command.ExecuteScalar();

					visual.RemovedDate = ConvertFromDBNull2DateTime(removedDate);
				}
			}
		}

		private void UpdateModifiedDateInternal(VisualData visual, DateTime? newModifiedDate)
		{
			using (SqlConnection conn = _commandRunner.GetOpenedConnection())
			{
				// The transaction spans the update and the read-back. On any error it is rolled
				// back and the exception rethrown, so the retry wrapper still sees the failure.
				using (var trans = conn.BeginTransaction())
				{
					try
					{
						// A null newModifiedDate means "use the server clock", so the query
						// without @ModifiedDate is chosen and that parameter is not added.
						using (SqlCommand command = new SqlCommand(newModifiedDate == null ? UpdateModDateQuery : SetModDateQuery, conn, trans))
						{
							command.Parameters.AddWithValue(VisualIDColumn, visual.Id);
							if (newModifiedDate != null)
							{
								command.Parameters.AddWithValue(ModifiedDateColumn, DbConvertNullableDateTime(newModifiedDate));
							}
							var modDate = command.ExecuteScalar();

							// Assigned before Commit, so if Commit throws, the object already
							// holds the date read inside the rolled-back transaction.
							visual.ModifiedDate = ConvertFromDBNull2DateTime(modDate);
						}
						trans.Commit();
					}
					catch
					{
						trans.Rollback();
						throw;
					}
				}
			}
		}
		#endregion private functions
	}
}
