/*
 * Exposes the capture-specific fields of a CaptureData record as properties on top of the shared
 * visual fields that VisualBo handles. Every setter here writes straight through to the data
 * object and then calls OnChanged. The constructor also subscribes OnChanged to change
 * notifications from the unit-size and exposure objects.
 */
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
	public class CaptureBo : VisualBo
	{
		protected readonly CaptureData Capture;

		/// <summary>
		/// The base constructor runs on capture.VisualData before Capture is assigned, so capture
		/// must be non-null when this is called.
		/// </summary>
		public CaptureBo(CaptureData capture)
			: base(capture.VisualData)
		{
			Capture = capture;

			// Ensure the exposure, just in case it wasn't filled in already
			if (Capture.Exposure == null)
			{
				// Exposure must be non-null before SetOnChanged is called on it below.
				Capture.Exposure = new DBExposure();
			}

			// Link the events
			Capture.UnitSize.SetOnChanged(OnChanged);
			Capture.Exposure.SetOnChanged(OnChanged);
		}

		public AcquisitionType AcquisitionType
		{
			get { return (AcquisitionType)Capture.AcquisitionType; }
			set
			{
				Capture.AcquisitionType = (int)value;
				OnChanged();
			}
		}

		public string SourceSystem
		{
			get { return Capture.SourceSystem; }
			set
			{
				Capture.SourceSystem = value;
				OnChanged();
			}
		}

		public DBUnitSize UnitSize
		{
			get { return Capture.UnitSize; }
			set
			{
				Capture.UnitSize = value;
				OnChanged();
			}
		}

		public DBExposure Exposure
		{
			get { return Capture.Exposure; }
		}

		public string Annotations
		{
			get { return Capture.Annotations; }
			set
			{
				Capture.Annotations = value;
				OnChanged();
			}
		}

		public DBSettings DicomTags
		{
			get { return Capture.DicomTags; }
			set
			{
				Capture.DicomTags = value;
				OnChanged();
			}
		}
	}
}
