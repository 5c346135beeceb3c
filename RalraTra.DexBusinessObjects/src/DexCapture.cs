/*
 * Exposes the capture-specific data of a stored image: acquisition type, source system, pixel
 * size, exposure values, annotations, DICOM tags and an image-bounds rectangle. Each value is read
 * and written straight through to the wrapped CaptureBo, which is also handed to DexVisual for the
 * shared visual data. Nothing is cached here, so every change lands on the CaptureBo at once, and
 * writing it back is left to DexVisual.Update.
 */
using System.Drawing;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// Represents an incoming image or an existing image that was added to the data store previously.
    /// </summary>
    /// <remarks>This class subclasses <see cref="DexVisual" />.  Most methods and properties are contained in
    /// <see cref="DexVisual" />.</remarks>
    public class DexCapture : DexVisual
    {
        // Defined only for backwards compatibility.
        public const string DexImageBoundsKey = "DexImageBounds";

        /// <summary>
        /// The same object the base class holds as a VisualBo, kept here with its CaptureBo type so
        /// the capture members need no cast.
        /// </summary>
        private readonly CaptureBo _capture;

        public DexCapture(CaptureBo capture)
            : base(capture)
        {
            _capture = capture;
        }

        public AcquisitionType AcquisitionType
        {
            get { return _capture.AcquisitionType; }
            set { _capture.AcquisitionType = value; }
        }

        public string SourceSystem
        {
            get { return _capture.SourceSystem; }
            set { _capture.SourceSystem = value; }
        }

        /// <summary>
        /// PixelSizeX and PixelSizeY map onto the X and Y of the capture's UnitSize.
        /// </summary>
        public double PixelSizeX
        {
            get { return _capture.UnitSize.X; }
            set { _capture.UnitSize.X = value; }
        }

        public double PixelSizeY
        {
            get { return _capture.UnitSize.Y; }
            set { _capture.UnitSize.Y = value; }
        }

        public double ExposurePeakKilovoltage
        {
            get { return _capture.Exposure.PeakKilovoltage; }
            set { _capture.Exposure.PeakKilovoltage = value; }
        }

        public double ExposureMilliamps
        {
            get { return _capture.Exposure.Milliamps; }
            set { _capture.Exposure.Milliamps = value; }
        }

        public double ExposureMilliseconds
        {
            get { return _capture.Exposure.Milliseconds; }
            set { _capture.Exposure.Milliseconds = value; }
        }

        public double ExposureMicrograys
        {
            get { return _capture.Exposure.Micrograys; }
            set { _capture.Exposure.Micrograys = value; }
        }

        public double ExposureDAP
        {
            get { return _capture.Exposure.DAP; }
            set { _capture.Exposure.DAP = value; }
        }

        /// <summary>
        /// Not a CaptureBo field: the rectangle is serialized to a string and kept under
        /// DexImageBoundsKey in the Settings reached through the VisualBo view of the capture.
        /// Renaming the key would hide bounds already saved.
        /// </summary>
        public RectangleF SYDAVIA_ImageBounds
        {
            get { return ((VisualBo)_capture).Settings.GetString(DexImageBoundsKey).DeserializeRectangleF(); }
            set { ((VisualBo)_capture).Settings.SetString(DexImageBoundsKey, value.Serialize()); }
        }

        public string Annotations
        {
            get { return _capture.Annotations; }
            set { _capture.Annotations = value; }
        }

        /// <summary>
        /// DICOM tags live in the capture's own keyed string store, separate from the visual
        /// Settings used by the layout properties.
        /// </summary>
        public void SetDicomTag(string key, string value)
        {
            _capture.DicomTags.SetString(key, value);
        }

        public string GetDicomTag(string key)
        {
            return _capture.DicomTags.GetString(key);
        }
    }
}
