using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Leadtools.Codecs;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Acquisition;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels;
using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Device_Interface;

namespace Example
{
    /// <summary>
    /// The main window: a menu that opens the libraries' dialogs.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "Example";
            Width = 640;
            Height = 400;
            var menu = new MenuStrip();
            var file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add(new ToolStripMenuItem("&Open image...", null, (s, e) => OpenImage()) { Name = "OpenImage" });
            file.DropDownItems.Add(new ToolStripMenuItem("&Export image...", null, (s, e) => ExportFile()) { Name = "ExportImage" });
            file.DropDownItems.Add(new ToolStripMenuItem("&Import image...", null, (s, e) => ImportFile(false)) { Name = "ImportImage" });
            file.DropDownItems.Add(new ToolStripMenuItem("&Search folder for patient...", null, (s, e) => ImportFile(true)) { Name = "SearchFolder" });
            menu.Items.Add(file);
            var acquire = new ToolStripMenuItem("&Acquire");
            acquire.DropDownItems.Add(new ToolStripMenuItem("&X-ray from sensor", null, (s, e) => AcquireXray()) { Name = "AcquireXray" });
            acquire.DropDownItems.Add(new ToolStripMenuItem("&Picture (TWAIN)...", null, (s, e) => AcquirePicture()) { Name = "AcquirePicture" });
            acquire.DropDownItems.Add(Host.AudioNoteMenu(this));
            menu.Items.Add(acquire);
            var tools = new ToolStripMenuItem("&Tools");
            tools.DropDownItems.Add(new ToolStripMenuItem("&Preferences...", null, (s, e) => ShowPreferences()) { Name = "Preferences" });
            menu.Items.Add(tools);
            Host.AddMenus(menu, this);
            ViewerMenus.AddMenus(menu, () => _viewer);
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        /// <summary>
        /// The preference panels that the host hands to the dialog, in the order shown.
        /// </summary>
        public static PreferencePanelBase[] CreatePreferencePanels()
        {
            return new PreferencePanelBase[]
            {
                new GeneralPanel(),
                new SYDAVIAPanel(),
                new DataPanel(),
                new PatientAdministrationPanel(),
                new XrayAcquisitionPanel(),
                new VideoAcquisitionPanel(),
                new DigitalCameraAcquisitionPanel(),
                new MeasurementImplantPanel(),
                new DicomPacsPanel(),
                new ComponentLicensingPanel(),
            };
        }

        /// <summary>
        /// The image being shown, as the imaging core holds it.
        /// </summary>
        public DynamicImageObject Image { get; private set; }

        /// <summary>
        /// Opens a picture file (BMP, PNG, JPEG, GIF, TIFF) into a DynamicImageObject and shows it.
        /// The toolkit decodes it, so a palette picture comes in with its colours.
        /// </summary>
        public void OpenImage(string fileName)
        {
            using (var bitmap = new Bitmap(fileName))
            using (var codecs = new RasterCodecs())
            using (var raster = codecs.Load(fileName))
            using (var decoded = (Bitmap)raster.ConvertToGdiPlusImage())
            {
                var image = new DynamicImageObject(decoded);
                image.NormalizeImageForDEXIS();
                ShowImage(image, PixelSize(bitmap));
            }
        }

        /// <summary>
        /// Acquires an X-ray from the intraoral sensor plug-in chosen in the preferences (X-ray
        /// acquisition panel) and shows it when the plug-in delivers it.
        /// </summary>
        public void AcquireXray()
        {
            var plugin = DEXISPreferences.XrayAcquisition.IntraoralXrayPlugin;
            if (plugin.PluginType != PluginType.SingleStep)
            {
                MessageBox.Show(this, Resources.StringDeviceNotSet, Resources.StringError);
                return;
            }
            var sensor = new DigitalSensorAsync();
            sensor.Error += (s, e) => BeginInvoke((Action)(() => MessageBox.Show(this, e.Error.Message, Resources.StringError)));
            sensor.ImageGot += (s, e) => BeginInvoke((Action)(() =>
            {
                using (var raster = new RasterImage(e.ImageData))
                    ShowImage(new DynamicImageObject(raster), e.ImageData.PixelSizeX);
            }));
            sensor.OpenPlugin(plugin);
            sensor.OpenDevice(DevicePluginPreferences.ReadPluginDeviceConfiguration(plugin));
            if (sensor.State == DigitalSensorAsync.DeviceState.DeviceOpened)
                sensor.StartAcquisition();
        }

        /// <summary>
        /// Opens the picture acquisition dialog: New scans a picture from the TWAIN device chosen
        /// in the preferences (digital camera panel), Select shows the chosen picture.
        /// </summary>
        private void AcquirePicture()
        {
            using (var dialog = new PictureAcquisitionDialog { NewButtonEnabled = true, SelectButtonEnabled = true, CloseOnSelect = true })
            {
                dialog.ImageSelected += (s, e) =>
                {
                    var image = new DynamicImageObject(e.Image);
                    image.NormalizeImageForDEXIS();
                    ShowImage(image, PixelSize(e.Image));
                };
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Shows the image in the viewer, with a new image record of the given pixel size that
        /// holds its annotations; the one shown before keeps its own.
        /// </summary>
        private void ShowImage(DynamicImageObject image, double pixelSize)
        {
            if (_viewer == null)
            {
                _viewer = new DIOViewer { Dock = DockStyle.Fill, BackColor = SystemColors.AppWorkspace };
                ViewerMenus.ShowResults(_viewer, this);
                Controls.Add(_viewer);
                _viewer.BringToFront();
            }
            _viewer.DIO = null;
            _viewer.DexImage = new DexImage { PixelSizeX = pixelSize, PixelSizeY = pixelSize };
            _viewer.DIO = image;
            if (Image != null) Image.Dispose();
            Image = image;
        }

        private DIOViewer _viewer;

        /// <summary>
        /// Micrometres a pixel from the picture's resolution (dots per inch); one without a
        /// resolution (libgdiplus reports 0) counts as 96 dpi, as Windows reports it.
        /// </summary>
        private static double PixelSize(Bitmap picture)
        {
            return 25400 / (picture.HorizontalResolution > 0 ? picture.HorizontalResolution : 96);
        }

        private void OpenImage()
        {
            using (var dialog = new OpenFileDialog { Filter = "Pictures|*.bmp;*.png;*.jpg;*.jpeg;*.gif;*.tif;*.tiff|All files|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenImage(dialog.FileName);
            }
        }

        /// <summary>
        /// Exports the open image's record through the library's exporter, in the chosen format.
        /// </summary>
        public void ExportFile(string fileName, FileFormat format)
        {
            Try("Export", () => new ImageExporter { OutputFileFormat = format }.ExportFile(_viewer.DexImage, fileName));
        }

        private void ExportFile()
        {
            using (var dialog = new SaveFileDialog { Filter = "PNG|*.png|JPEG|*.jpg|Bitmap|*.bmp|DICOM|*.dcm" })
            {
                if (_viewer != null && dialog.ShowDialog(this) == DialogResult.OK)
                    ExportFile(dialog.FileName, new[] { FileFormat.Png, FileFormat.Jpg, FileFormat.Bmp, FileFormat.Dicom }[dialog.FilterIndex - 1]);
            }
        }

        /// <summary>
        /// Imports a picture file into the datastore for the first patient, or (search) looks
        /// through a folder for files of that patient with the library's progress dialog.
        /// </summary>
        private void ImportFile(bool search)
        {
            if (!Host.Connect(this)) return;
            DexPatient patient = DexPatient.GetNonRemovedPatients().FirstOrDefault();
            if (patient == null)
                MessageBox.Show(this, "There is no patient yet.", "Import");
            else if (search)
                using (var dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        Try("Import", () => MessageBox.Show(this, new ImportImage(patient, string.Empty).TestFolderForPatient_WithDialog(true, dialog.SelectedPath) ? "Found." : "Not found.", patient.FullName));
                }
            else
                using (var dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        Try("Import", () => MessageBox.Show(this, new ImportImage(patient, ImageCategory.Photo, AcquisitionType.FileImport, null, dialog.FileName).Import() ? "Imported." : "Not imported.", patient.FullName));
                }
        }

        /// <summary>
        /// Shows why a library job failed (under Mono, export and import stop at WPF).
        /// </summary>
        private void Try(string job, Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, job);
            }
        }

        private void ShowPreferences()
        {
            using (var dialog = new ToolsAndPreferencesDialog(CreatePreferencePanels()))
            {
                // A changed culture applies to the windows opened after it.
                if (dialog.ShowDialog(this) == DialogResult.OK && dialog.SettingsChanged)
                    DEXISPreferences.SetCulture();
            }
            Host.ConnectConfigured(this);
        }
    }
}
