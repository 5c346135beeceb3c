// Stand-in for an X-ray sensor device plug-in: there is no sensor hardware here. PluginScanner
// finds it as DevicePlugins.StandInSensor.dll in the start-up folder, type
// RalraTra.DevicePlugins.StandInSensor.Device. Once armed (WaitForImage / StartAcquisitionAsync) it
// "exposes" after ExposureDelayMs, or at once on TriggerSimulation, and reads out a generated 8-bit
// gray image of a tooth on a gradient: first PreviewBands vertical preview bands, the first band
// leftmost, then the whole image. Its configuration is the image size "WIDTHxHEIGHT". When the
// environment variable STANDIN_SENSOR_ERROR holds a message, opening the sensor fails with it.
using System;
using System.Threading;
using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Device_Interface.v1;

namespace RalraTra.DevicePlugins.StandInSensor
{
    public class Device : IPlugin, IDigitalSensorAsync, IPreview, ISimulation, IMultipleModes, IImagingPlate
    {
        public const string ErrorVariable = "STANDIN_SENSOR_ERROR";
        private const int DefaultWidth = 640;
        private const int DefaultHeight = 480;
        private const int PreviewBands = 8;
        private const int ExposureDelayMs = 500;
        private const double PixelSizeMicrometres = 20.0;

        private readonly object _lock = new object();
        private bool _open;
        private int _width = DefaultWidth;
        private int _height = DefaultHeight;
        private DateTime? _armedAt;
        private byte[] _image;
        private int _bandsRead;
        private volatile bool _cancelRequested;

        public event EventHandler AcquisitionComplete;

        public event EventHandler<ImageReadyEventArgs> ImageReady;

        public event EventHandler Triggered;

        public event EventHandler<PreviewEventArgs> PreviewReady;

        #region IPlugin

        public string Description
        {
            get { return "Stand-in X-ray sensor (generated images)"; }
        }

        public PluginInformation[] PluginInformation
        {
            get
            {
                var assembly = GetType().Assembly.GetName().Name;
                return new[]
                {
                    new PluginInformation { Name = "Stand-in X-ray sensor", Assembly = assembly, PluginType = PluginType.SingleStep, Modality = Modality.Intraoral },
                    new PluginInformation { Name = "Stand-in imaging plate", Assembly = assembly, PluginType = PluginType.TwoStepImaging, Modality = Modality.Extraoral }
                };
            }
        }

        #endregion

        #region IDigitalSensor, IImagingPlate

        public bool SupportsConfiguration
        {
            get { return true; }
        }

        public bool SupportsTriggered
        {
            get { return true; }
        }

        public void OpenSensor(Modality modality, string configuration)
        {
            var error = Environment.GetEnvironmentVariable(ErrorVariable);
            if (!string.IsNullOrEmpty(error))
                throw new InvalidOperationException(error);
            lock (_lock)
            {
                ParseSize(configuration, out _width, out _height);
                _open = true;
            }
        }

        public void CloseSensor()
        {
            lock (_lock)
            {
                CancelAcquisition();
                _open = false;
            }
        }

        /// <summary>
        /// There is no dialog: the configuration is brought to the form "WIDTHxHEIGHT" (the default
        /// size when it cannot be read), and true is returned when that changed it.
        /// </summary>
        public bool ConfigureSensor(Modality modality, ref string configuration)
        {
            int width, height;
            ParseSize(configuration, out width, out height);
            var normalized = width + "x" + height;
            var changed = normalized != configuration;
            configuration = normalized;
            return changed;
        }

        public void OpenScanner(Modality modality, string configuration)
        {
            OpenSensor(modality, configuration);
        }

        public bool ConfigureScanner(Modality modality, ref string configuration)
        {
            return ConfigureSensor(modality, ref configuration);
        }

        public void CloseScanner()
        {
            CloseSensor();
        }

        public void InitializeSensor()
        {
            lock (_lock)
            {
                CheckOpen();
                CancelAcquisition();
            }
        }

        public void WaitForImage()
        {
            lock (_lock)
            {
                CheckOpen();
                _armedAt = DateTime.UtcNow;
            }
        }

        public bool IsTriggered()
        {
            lock (_lock)
                return CheckExposed();
        }

        public bool IsSensorImageReady()
        {
            lock (_lock)
                return CheckExposed();
        }

        public ImageData GetSensorImage()
        {
            lock (_lock)
            {
                if (!CheckExposed())
                    throw new InvalidOperationException("No image has been exposed.");
                return new ImageData
                {
                    Width = _width,
                    Height = _height,
                    BitDepth = 8,
                    IsGray = true,
                    Data = _image,
                    PixelSizeX = PixelSizeMicrometres,
                    PixelSizeY = PixelSizeMicrometres
                };
            }
        }

        public void CancelAcquisition()
        {
            lock (_lock)
            {
                _armedAt = null;
                _image = null;
                _bandsRead = 0;
            }
        }

        #endregion

        #region IDigitalSensorAsync

        public void StartAcquisitionAsync()
        {
            _cancelRequested = false;
            WaitForImage();
            new Thread(AcquireAsync) { IsBackground = true, Name = "Stand-in sensor" }.Start();
        }

        public void CancelAcquisitionAsync()
        {
            _cancelRequested = true;
        }

        private void AcquireAsync()
        {
            try
            {
                while (!_cancelRequested && IsWaiting())
                    Thread.Sleep(50);
                if (_cancelRequested || !IsTriggered())
                    return;
                if (Triggered != null)
                    Triggered(this, EventArgs.Empty);
                while (!_cancelRequested && IsPreviewReady())
                {
                    var preview = GetPreviewData();
                    if (PreviewReady != null)
                        PreviewReady(this, new PreviewEventArgs(preview));
                }
                if (!_cancelRequested)
                {
                    var image = GetSensorImage();
                    if (ImageReady != null)
                        ImageReady(this, new ImageReadyEventArgs(image));
                }
            }
            catch (InvalidOperationException)
            {
                // The sensor was cancelled or closed meanwhile: the acquisition just ends.
            }
            finally
            {
                if (_cancelRequested)
                    CancelAcquisition();
                if (AcquisitionComplete != null)
                    AcquisitionComplete(this, EventArgs.Empty);
            }
        }

        private bool IsWaiting()
        {
            lock (_lock)
                return _armedAt.HasValue && !CheckExposed();
        }

        #endregion

        #region IPreview

        public bool SupportsPreview
        {
            get { return true; }
        }

        public bool IsPreviewReady()
        {
            lock (_lock)
                return CheckExposed() && _bandsRead < PreviewBands;
        }

        public PreviewData GetPreviewData()
        {
            lock (_lock)
            {
                if (!IsPreviewReady())
                    throw new InvalidOperationException("No preview is ready.");
                var left = _bandsRead * _width / PreviewBands;
                var bandWidth = (_bandsRead + 1) * _width / PreviewBands - left;
                _bandsRead++;
                var data = new byte[bandWidth * _height];
                for (var y = 0; y < _height; y++)
                    Buffer.BlockCopy(_image, y * _width + left, data, y * bandWidth, bandWidth);
                return new PreviewData { Width = bandWidth, Height = _height, Data = data };
            }
        }

        #endregion

        #region ISimulation

        public string Manufacturer { get; set; }

        public string ModelName { get; set; }

        public string ImagesDirectory { get; set; }

        public int[] TeethWanted { get; set; }

        public void TriggerSimulation()
        {
            lock (_lock)
            {
                if (!_armedAt.HasValue)
                    throw new InvalidOperationException("The sensor is not waiting for an exposure.");
                if (_image == null)
                    Expose();
            }
        }

        #endregion

        #region IMultipleModes

        public bool SupportsMultipleModes
        {
            get { return true; }
        }

        public string[] AvailableModes
        {
            get { return new[] { "Standard", "High resolution" }; }
        }

        #endregion

        private void CheckOpen()
        {
            if (!_open)
                throw new InvalidOperationException("The sensor is not open.");
        }

        /// <summary>
        /// Exposes once the delay since arming has passed; true when an image is there.
        /// </summary>
        private bool CheckExposed()
        {
            if (_image == null && _armedAt.HasValue && (DateTime.UtcNow - _armedAt.Value).TotalMilliseconds >= ExposureDelayMs)
                Expose();
            return _image != null;
        }

        private void Expose()
        {
            _image = GenerateImage(_width, _height);
            _bandsRead = 0;
        }

        private static void ParseSize(string configuration, out int width, out int height)
        {
            width = DefaultWidth;
            height = DefaultHeight;
            var parts = (configuration ?? string.Empty).Split('x');
            int w, h;
            if (parts.Length == 2 && int.TryParse(parts[0], out w) && int.TryParse(parts[1], out h)
                && w >= PreviewBands && w <= 4096 && h > 0 && h <= 4096)
            {
                width = w;
                height = h;
            }
        }

        /// <summary>
        /// Soft-tissue gradient with a tooth: crown with an enamel rim and a pulp chamber, two
        /// tapering roots with canals. Denser parts are brighter.
        /// </summary>
        private static byte[] GenerateImage(int width, int height)
        {
            var data = new byte[width * height];
            for (var y = 0; y < height; y++)
            {
                var v = (double)y / height;
                var t = (v - 0.38) / 0.5;
                var rootHalfWidth = 0.06 * (1 - 0.8 * t);
                var rootOffset = 0.05 * (1 + 0.2 * t);
                for (var x = 0; x < width; x++)
                {
                    var u = (double)x / width;
                    var value = 30 + 50 * v + 20 * u;
                    if (t >= 0 && t <= 1)
                    {
                        var d = Math.Min(Math.Abs(u - 0.5 + rootOffset), Math.Abs(u - 0.5 - rootOffset));
                        if (d <= rootHalfWidth)
                            value = d <= rootHalfWidth * 0.2 ? 130 : 195;
                    }
                    var ex = (u - 0.5) / 0.16;
                    var ey = (v - 0.3) / 0.17;
                    var crown = ex * ex * ex * ex + ey * ey * ey * ey;
                    if (crown <= 1)
                        value = crown > 0.5 ? 235 : 205;
                    var px = (u - 0.5) / 0.06;
                    var py = (v - 0.34) / 0.08;
                    if (px * px + py * py <= 1)
                        value = 120;
                    data[y * width + x] = (byte)value;
                }
            }
            return data;
        }
    }
}
