/*
 * Wraps a VisualData record, exposing its fields as properties whose setters write through and
 * call OnChanged. Some values are kept in the record's Settings under string keys, namely the
 * acquisition-date offset and the orientation. The constructor makes sure Settings exists and
 * subscribes OnChanged to the device, settings and teeth objects. Static helpers purge removed
 * images and movies through an IAccessFactory. Modified-date updates, including the one in the
 * UpdateData override, go through the record's own DbFactory.
 */
using System;
using System.Linq;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
	public class VisualBo : BusinessObject
	{
		public const string RotationKey = "DEXRot";
		public const string AcqDateLocalOffsetKey = "AcqOffset";

		protected readonly VisualData Visual;

		public VisualBo(VisualData visual)
		{
			Visual = visual;

			// Ensure the settings, just in case they weren't filled in already
			if (Visual.Settings == null)
			{
				Visual.Settings = new DBSettings();
			}

			// Link the events
			Visual.Device.SetOnChanged(OnChanged);
			Visual.Settings.SetOnChanged(OnChanged);
			Visual.Teeth.SetOnChanged(OnChanged);
		}

		public int Id
		{
			get { return Visual == null ? 0 : Visual.Id; }
		}

		public int SeriesId
		{
			get { return Visual.SeriesId; }
			set
			{
				Visual.SeriesId = value;
				OnChanged();
			}
		}

		public bool Hidden
		{
			get { return Visual.Hidden; }
			set
			{
				Visual.Hidden = value;
				OnChanged();
			}
		}

		public DateTime? RemovedDate
		{
			get { return Visual.RemovedDate; }
			set { Visual.RemovedDate = value; }
		}

		public DBDevice Device
		{
			get { return Visual.Device; }
		}

		public UtcDateTimeWithOffset AcquisitionDate
		{
			get
			{
				// The date is held in UTC on the record and its offset in Settings; a missing
				// offset is read as NaN.
				if (!Visual.AcquisitionDate.HasValue) return null;

				double offset = Visual.Settings.GetDouble(AcqDateLocalOffsetKey, double.NaN);
				return new UtcDateTimeWithOffset(Visual.AcquisitionDate.Value, offset);
			}
			set
			{
				if (value == null)
				{
					// Clearing the date leaves any stored offset in Settings untouched.
					Visual.AcquisitionDate = null;
				}
				else
				{
					Visual.AcquisitionDate = value.UtcDateTime;
					Visual.Settings.SetDouble(AcqDateLocalOffsetKey, value.Offset);
				}
				OnChanged();
			}
		}

		public DateTime? CreatedDate
		{
			get { return Visual.CreatedDate; }
			set
			{
				Visual.CreatedDate = value;
				OnChanged();
			}
		}

		public DateTime? ModifiedDate
		{
			get { return Visual.ModifiedDate; }
		}

		public String Description
		{
			get { return Visual.Description; }
			set
			{
				Visual.Description = value;
				OnChanged();
			}
		}

		public DBSettings Settings
		{
			get { return Visual.Settings; }
		}

		public DBTeeth Teeth
		{
			get { return Visual.Teeth; }
			set
			{
				Visual.Teeth = value;
				OnChanged();
			}
		}

		public ImageCategory ImageCategory
		{
			get { return Visual.ImageCategory; }
			set
			{
				Visual.ImageCategory = value;
				OnChanged();
			}
		}

		public SydaviaOrientation Orientation
		{
			get
			{
				try
				{
					string rotation = Settings.GetString(RotationKey);
					// An empty setting, or a name that does not parse case-insensitively as a
					// SydaviaOrientation, gives OK_Left. The setter stores the enum name, so a
					// value set here reads back the same.
					if (String.IsNullOrEmpty(rotation))
						return SydaviaOrientation.OK_Left;

					return (SydaviaOrientation)Enum.Parse(typeof(SydaviaOrientation), rotation, true);
				}
				catch
				{
					return SydaviaOrientation.OK_Left;
				}
			}

			set
			{
				Settings.SetString(RotationKey, value.ToString());
			}
		}

		public static void DeleteAllRemovedVisuals(IAccessFactory factory)
		{
			foreach (int id in factory.ImageAccess.GetAllRemovedImages())
			{
				factory.ImageAccess.DeleteImage(id);
			}

			foreach (int id in factory.MovieAccess.GetAllRemovedMovies())
			{
				factory.MovieAccess.DeleteMovie(id);
			}
		}

		public static System.Collections.Generic.IEnumerable<int> DeleteOldVisuals(IAccessFactory factory, int olderThan)
		{
			var series = new System.Collections.Generic.Dictionary<int, int>();
			// ToList takes all IDs before any deletion starts. Each image is read first only to
			// learn its series, and it is deleted even when that read returns null.
			foreach (int id in factory.ImageAccess.GetOldRemovedImages(olderThan).ToList())
			{
				var img = factory.ImageAccess.GetImageById(id);
				if (img != null)
				{
					int seriesId =  img.CaptureData.VisualData.SeriesId;
					// The dictionary serves as a set, so images from series 3, 3 and 7 yield
					// series 3 and 7 once each.
					series[seriesId] = seriesId;
				}
				factory.ImageAccess.DeleteImage(id);
			}

			foreach (int id in factory.MovieAccess.GetOldRemovedMovies(olderThan).ToList())
			{
				var mov= factory.MovieAccess.GetMovieById(id);
				if (mov != null)
				{
					var seriesId = mov.VisualData.SeriesId; ;
					series[seriesId] = seriesId;
				}
				factory.MovieAccess.DeleteMovie(id);
			}
			// Returns the distinct series IDs that held deleted images or movies, evaluated lazily
			// over the dictionary.
			return series.Select(id => id.Key);
		}

		public void RemoveRestore(IAccessFactory factory, bool isRemoving)
		{
			if (isRemoving)
			{
				factory.VisualAccess.Remove(Visual);
			}
			else
			{
				factory.VisualAccess.Restore(Visual);
			}
			UpdateModifiedDate();
		}

		public void SetModifiedDate(DateTime newModifiedDate)
		{
			Visual.DbFactory.VisualAccess.UpdateModifiedDate(Visual, newModifiedDate);
		}

		protected override void UpdateData()
		{
			UpdateModifiedDate();
		}

		protected void UpdateModifiedDate()
		{
			Visual.DbFactory.VisualAccess.UpdateModifiedDate(Visual, null);
		}

		/// <summary>
		/// Lets a caller update the modified date and return a value in one expression.
		/// </summary>
		protected T UpdateModifiedDate<T>(T rc)
		{
			UpdateModifiedDate();
			return rc;
		}
	}
}
