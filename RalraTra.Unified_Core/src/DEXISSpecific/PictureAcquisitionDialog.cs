/*
 * A Windows Forms dialog that gathers images into a thumbnail strip and shows the selected one
 * scaled to fit the image panel. Images come from a folder of ordinary image files or of .dex
 * files, from a file browser, or from a TWAIN device. The user can rotate, crop, delete or select
 * the current thumbnail. Select raises ImageSelected with the thumbnail's image and source, then
 * optionally deletes it and closes the dialog. Cropping is a toggle: checking the box lays a
 * DIOViewer over the image for rectangle selection, and unchecking it turns an adjusted rectangle
 * into a new thumbnail. Window bounds and state are restored from preferences in the constructor
 * and saved again on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

using RalraTra.BusinessObjects;
using RalraTra.DexBusinessObjects;
using RalraTra.Logging_Core;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.Properties;
using DTI.ImageMan.Twain;
using Leadtools;

using Drawing2D = System.Drawing.Drawing2D;

namespace RalraTra.Unified_Core.DEXISSpecific
{
	public class PictureAcquisitionDialog : Form
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(PictureAcquisitionDialog));

		/// <summary>
		/// Source is a file path for file-backed thumbnails, or TwainSource or CroppedSource for
		/// images that have no file.
		/// </summary>
		public class ImageSelectedEventArgs : EventArgs
		{
			public Bitmap Image;
			public string Source;
		}

		public event EventHandler<ImageSelectedEventArgs> ImageSelected;

		public const string TwainSource = "TWAIN";
		public const string CroppedSource = "Cropped";

		private System.Windows.Forms.Panel _panelImages;
		private Panel _panelToolbar;
		private Button _buttonSelect;
		private Button _buttonNew;
		private Button _buttonDone;
		private Button _buttonDelete;
		private Button _buttonRotate;
		private ToolTip _toolTip;
		private PDFHelpProvider _pictureAcquisitionHelp;
		private CheckBox _checkBoxCrop;
		private ThumbnailListView _thumbnailListView;

		/// <summary>
		/// Bounds and window state read here are written back in
		/// PictureAcquisitionDialog_FormClosing, so the dialog reopens where it was last closed.
		/// </summary>
		public PictureAcquisitionDialog()
		{
			InitializeComponent();
			BackColor = DexisColors.DexisBackColor;

			Utility.SetInitialBoundsAndWindowState(this, DEXISPreferences.DigitalCameraAcquisition.Bounds, DEXISPreferences.DigitalCameraAcquisition.WindowState);

			// Docking makes the crop overlay, once it is added to _panelImages, cover the same
			// area the paint handler draws into.
			_dioViewer.Dock = DockStyle.Fill;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(PictureAcquisitionDialog));
			this._panelImages = new System.Windows.Forms.Panel();
			this._panelToolbar = new System.Windows.Forms.Panel();
			this._checkBoxCrop = new System.Windows.Forms.CheckBox();
			this._buttonDone = new System.Windows.Forms.Button();
			this._buttonDelete = new System.Windows.Forms.Button();
			this._buttonRotate = new System.Windows.Forms.Button();
			this._buttonSelect = new System.Windows.Forms.Button();
			this._buttonNew = new System.Windows.Forms.Button();
			this._thumbnailListView = new RalraTra.Unified_Core.ThumbnailListView();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._pictureAcquisitionHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
			this._panelToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panelImages
			// 
			this._panelImages.BackColor = System.Drawing.SystemColors.ControlDark;
			resources.ApplyResources(this._panelImages, "_panelImages");
			this._panelImages.Name = "_panelImages";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._panelImages, "PictureAcquisitionDialog");
			this._panelImages.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelImages_Paint);
			this._panelImages.Layout += new System.Windows.Forms.LayoutEventHandler(this._panelImages_Layout);
			// 
			// _panelToolbar
			// 
			this._panelToolbar.Controls.Add(this._checkBoxCrop);
			this._panelToolbar.Controls.Add(this._buttonDone);
			this._panelToolbar.Controls.Add(this._buttonDelete);
			this._panelToolbar.Controls.Add(this._buttonRotate);
			this._panelToolbar.Controls.Add(this._buttonSelect);
			this._panelToolbar.Controls.Add(this._buttonNew);
			resources.ApplyResources(this._panelToolbar, "_panelToolbar");
			this._panelToolbar.Name = "_panelToolbar";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._panelToolbar, "PictureAcquisitionDialog");
			// 
			// _checkBoxCrop
			// 
			resources.ApplyResources(this._checkBoxCrop, "_checkBoxCrop");
			this._checkBoxCrop.Name = "_checkBoxCrop";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._checkBoxCrop, "PictureAcquisitionDialog");
			this._toolTip.SetToolTip(this._checkBoxCrop, resources.GetString("_checkBoxCrop.ToolTip"));
			this._checkBoxCrop.UseVisualStyleBackColor = true;
			this._checkBoxCrop.CheckedChanged += new System.EventHandler(this._checkBoxCrop_CheckedChanged);
			// 
			// _buttonDone
			// 
			resources.ApplyResources(this._buttonDone, "_buttonDone");
			this._buttonDone.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._buttonDone.Name = "_buttonDone";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._buttonDone, "PictureAcquisitionDialog");
			this._buttonDone.UseVisualStyleBackColor = true;
			// 
			// _buttonDelete
			// 
			resources.ApplyResources(this._buttonDelete, "_buttonDelete");
			this._buttonDelete.Name = "_buttonDelete";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._buttonDelete, "PictureAcquisitionDialog");
			this._toolTip.SetToolTip(this._buttonDelete, resources.GetString("_buttonDelete.ToolTip"));
			this._buttonDelete.UseVisualStyleBackColor = true;
			this._buttonDelete.Click += new System.EventHandler(this._buttonDelete_Click);
			// 
			// _buttonRotate
			// 
			resources.ApplyResources(this._buttonRotate, "_buttonRotate");
			this._buttonRotate.Name = "_buttonRotate";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._buttonRotate, "PictureAcquisitionDialog");
			this._toolTip.SetToolTip(this._buttonRotate, resources.GetString("_buttonRotate.ToolTip"));
			this._buttonRotate.UseVisualStyleBackColor = true;
			this._buttonRotate.Click += new System.EventHandler(this._buttonRotate_Click);
			// 
			// _buttonSelect
			// 
			resources.ApplyResources(this._buttonSelect, "_buttonSelect");
			this._buttonSelect.Name = "_buttonSelect";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._buttonSelect, "PictureAcquisitionDialog");
			this._toolTip.SetToolTip(this._buttonSelect, resources.GetString("_buttonSelect.ToolTip"));
			this._buttonSelect.UseVisualStyleBackColor = true;
			this._buttonSelect.Click += new System.EventHandler(this._buttonSelect_Click);
			// 
			// _buttonNew
			// 
			resources.ApplyResources(this._buttonNew, "_buttonNew");
			this._buttonNew.Name = "_buttonNew";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._buttonNew, "PictureAcquisitionDialog");
			this._toolTip.SetToolTip(this._buttonNew, resources.GetString("_buttonNew.ToolTip"));
			this._buttonNew.UseVisualStyleBackColor = true;
			this._buttonNew.Click += new System.EventHandler(this._buttonNew_Click);
			// 
			// _thumbnailListView
			// 
			resources.ApplyResources(this._thumbnailListView, "_thumbnailListView");
			this._thumbnailListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._thumbnailListView.Name = "_thumbnailListView";
			this._pictureAcquisitionHelp.SetPDFBookmark(this._thumbnailListView, "PictureAcquisitionDialog");
			this._thumbnailListView.SelectedThumbnail = null;
			this._thumbnailListView.ShowThumbnailCloseGlyph = false;
			this._thumbnailListView.SelectionChanged += new System.EventHandler(this._thumbnailListView_SelectionChanged);
			// 
			// _toolTip
			// 
			this._toolTip.IsBalloon = true;
			// 
			// PictureAcquisitionDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._panelImages);
			this.Controls.Add(this._panelToolbar);
			this.Controls.Add(this._thumbnailListView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PictureAcquisitionDialog";
			this._pictureAcquisitionHelp.SetPDFBookmark(this, "PictureAcquisitionDialog");
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PictureAcquisitionDialog_FormClosing);
			this._panelToolbar.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// One viewer is reused for every crop. It sits inside _panelImages only while the crop box
		/// is checked.
		/// </summary>
		private DIOViewer _dioViewer = new DIOViewer();

		public bool NewButtonEnabled
		{
			set { _buttonNew.Enabled = value; }
		}

		/// <summary>
		/// When true, New opens a file browser. When false, it scans from the TWAIN device named in
		/// preferences.
		/// </summary>
		public bool BrowseOnNewButton { private get; set; }

		public bool SelectButtonEnabled
		{
			set { _buttonSelect.Enabled = value; }
		}

		public bool CloseOnSelect { private get; set; }

		public bool DeleteOnSelect { private get; set; }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			// The viewer is released outside the disposing check because it is not held in
			// components.
			if (_dioViewer != null)
			{
				_dioViewer.Dispose();
				_dioViewer = null;
			}

			base.Dispose(disposing);
		}

		public IEnumerable<ThumbnailListView.Thumbnail> Thumbnails
		{
			get { return _thumbnailListView.Thumbnails; }
		}

		/// <summary>
		/// Returns true when the strip holds any thumbnail afterwards, including ones added before
		/// this call. A missing folder shows a message and returns false. An exception while
		/// listing files is only written to debug output and still falls through to that count.
		/// </summary>
		public bool PopulateFromFolder(string folder, bool flagAsNew, params string[] fileFilters)
		{
			if (!Directory.Exists(folder))
			{
				MessageBox.Show(this, Resources.StringDirectoryNotFound, Resources.StringError);
				return false;
			}

			if (fileFilters.Length == 0)
				fileFilters = new[] { "*.bmp", "*.jpg", "*.jpeg", "*.png", "*.tif", "*.tiff" };

			try
			{
				// Each filter is searched separately, and a file matching two filters is loaded
				// only once. One unreadable file is logged and skipped without stopping the rest.
				foreach (string path in fileFilters.Select(fileFilter => Directory.GetFiles(folder, fileFilter)).SelectMany(paths => paths).Distinct())
				{
					try
					{
						Bitmap bitmap = Utility.LoadBitmapFromFile(path);
						var thumbnail = new ThumbnailListView.Thumbnail(bitmap)
											{
												Footer = Path.GetFileNameWithoutExtension(path),
												Source = path,
												New = flagAsNew
											};
						_thumbnailListView.AddThumbnail(thumbnail);
					}
					catch (Exception ex)
					{
						Log.Error("Error loading file " + path, ex);
					}
				}
				// Selects index 0 so the image panel has something to paint.
				if (_thumbnailListView.Thumbnails.Length > 0)
					_thumbnailListView.SelectedThumbnail = _thumbnailListView.Thumbnails[0];
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}

			return _thumbnailListView.Thumbnails.Length > 0;
		}

		/// <summary>
		/// Works like PopulateFromFolder but decodes .dex files and returns nothing. Without
		/// Distinct, a file that matches two filters is added twice.
		/// </summary>
		public void PopulateDexFromFolder(string folder, bool flagAsNew, params string[] fileFilters)
		{
			if (!Directory.Exists(folder))
			{
				MessageBox.Show(this, Resources.StringDirectoryNotFound, Resources.StringError);
				return;
			}

			if (fileFilters.Length == 0)
				fileFilters = new [] { "*.dex" };

			try
			{
				using (new Utility.BusyCursor())
					foreach (string path in fileFilters.Select(fileFilter => Directory.GetFiles(folder, fileFilter)).SelectMany(paths => paths))
					try
					{
						var decoder = new DexImageDecoder(path);
						// The decoded image passes through DexBitmap so the thumbnail holds a GDI+
						// bitmap.
						var bitmap = DexBitmap.Create(decoder.LoadImage()).ToGdiBitmap();
						var thumbnail = new ThumbnailListView.Thumbnail(bitmap)
											{
												Footer = Path.GetFileNameWithoutExtension(path),
												Source = path,
												New = flagAsNew
											};
						_thumbnailListView.AddThumbnail(thumbnail);
					}
					catch (Exception ex)
					{
						Log.Error("Error loading file " + path, ex);
					}

				if (_thumbnailListView.Thumbnails.Length > 0)
					_thumbnailListView.SelectedThumbnail = _thumbnailListView.Thumbnails[0];
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// The device is matched by exact ProductName, and one page is scanned with the client
		/// interface. A null scan adds nothing. FrameRemoval trims that many pixels from every
		/// edge: a 1000x800 scan with 20 becomes the rectangle (20,20,960,760).
		/// </summary>
		public void AcquireFromTWAIN(string twainSource)
		{
			var twain = new TwainControl { UseTwainVersion = TwainVersion.V2 };

			var current = twain.Sources.Cast<Identity>().FirstOrDefault((identity => identity.ProductName == twainSource));
			if (current == null)
			{
				MessageBox.Show(Resources.StringTWAINSourceNotFound, Resources.StringError);
				return;
			}
			twain.CurrentSource = current;
			twain.UserInterface = UserInterfaces.UseClientOnly;
			Image acquired_image = twain.ScanPage();
			if (acquired_image == null)
				return;

			var temp_image = new RasterImage((Bitmap)acquired_image);

			try
			{
				int cropping = DEXISPreferences.DigitalCameraAcquisition.FrameRemoval;
				if (cropping != 0)
				{
					var rect = new Rectangle(cropping, cropping, temp_image.Width - (cropping * 2), temp_image.Height - (cropping * 2));
					RasterImage croppedImage = temp_image.ExtractRectangle(rect);
					// The uncropped raster is released here, so the finally block releases only
					// the cropped one.
					temp_image.Dispose();
					temp_image = croppedImage;
				}

				// The GDI+ bitmap is created before the finally block disposes the raster it came
				// from.
				var thumbnail = new ThumbnailListView.Thumbnail(temp_image.CreateGdiPlusBitmap()) { New = true, Footer = string.Empty, Source = TwainSource };
				_thumbnailListView.AddThumbnail(thumbnail);
				_thumbnailListView.SelectedThumbnail = _thumbnailListView.Thumbnails[0];
			}
			finally
			{
				if (temp_image != null)
					temp_image.Dispose();
			}
		}

		private void PictureAcquisitionDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			DEXISPreferences.DigitalCameraAcquisition.Bounds = this.Bounds;
			DEXISPreferences.DigitalCameraAcquisition.WindowState = this.WindowState;
		}

		#region UI handling functions

		/// <summary>
		/// Scales the image to fit while keeping its aspect ratio, then centers it. Panel 400x300
		/// with an 800x400 image: 400/800*400=200 fits, so zoom is 0.5 and dest is (0,50,400,200).
		/// With a 400x800 image the height limits instead: zoom is 0.375 and dest is
		/// (125,0,150,300).
		/// </summary>
		private void PanelImages_Paint(object sender, PaintEventArgs e)
		{
			if (_thumbnailListView.SelectedThumbnail == null)
				return;

			Rectangle dest;
			var bounds = _panelImages.ClientSize;
			var image = _thumbnailListView.SelectedThumbnail.Image;
			float zoom;
			if ((bounds.Width / (float)image.Width) * image.Height <= bounds.Height)
			{
				zoom = bounds.Width / (float)image.Width;
				dest = Rectangle.Round(new RectangleF(0, (bounds.Height - (image.Height * zoom)) / 2, bounds.Width, image.Height * zoom));
			}
			else
			{
				zoom = bounds.Height / (float)image.Height;
				dest = Rectangle.Round(new RectangleF((bounds.Width - (image.Width * zoom)) / 2, 0, image.Width * zoom, bounds.Height));
			}

			e.Graphics.InterpolationMode = Drawing2D.InterpolationMode.HighQualityBicubic;
			e.Graphics.DrawImage(image, dest);
		}

		private void _buttonNew_Click(object sender, EventArgs e)
		{
			if (BrowseOnNewButton)
			{
				using (var dialog = new OpenFileDialog())
				{
					dialog.Filter = "Image Files|*.BMP;*.JPG;*.JPEG;*.PNG;*.TIF;*.TIFF";
					if (dialog.ShowDialog(this) != DialogResult.OK)
						return;
					try
					{
						Bitmap bitmap = Utility.LoadBitmapFromFile(dialog.FileName);
						var thumbnail = new ThumbnailListView.Thumbnail(bitmap)
											{
												Footer = Path.GetFileNameWithoutExtension(dialog.FileName),
												New = true,
												Source = dialog.FileName
											};
						_thumbnailListView.AddThumbnail(thumbnail);
					}
					catch (Exception ex)
					{
						Log.Error("Error loading file " + dialog.FileName, ex);
					}
					// Index 0 is selected even when this load failed, as long as other thumbnails
					// exist.
					if (_thumbnailListView.Thumbnails.Length > 0)
						_thumbnailListView.SelectedThumbnail = _thumbnailListView.Thumbnails[0];
				}
			}
			else
				AcquireFromTWAIN(DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice);
		}

		private void _buttonSelect_Click(object sender, EventArgs e)
		{
			if (_thumbnailListView.SelectedThumbnail == null)
				return;

			// Unchecking first commits any adjusted crop as a new thumbnail and reselects index 0.
			// The event then reports whatever is selected after that.
			if (_checkBoxCrop.Checked)
				_checkBoxCrop.Checked = false;

			if (ImageSelected != null)
				ImageSelected(this, new ImageSelectedEventArgs()
										{
											Image = _thumbnailListView.SelectedThumbnail.Image,
											Source = _thumbnailListView.SelectedThumbnail.Source
										});

			// This goes through the delete handler, so a file-backed thumbnail not flagged New
			// also loses its file on disk.
			if (DeleteOnSelect)
				_buttonDelete.PerformClick();

			// Setting DialogResult closes a modal dialog.
			if (CloseOnSelect)
				DialogResult = DialogResult.OK;
		}

		private void _checkBoxCrop_CheckedChanged(object sender, EventArgs e)
		{
			if (_checkBoxCrop.Checked)
			{
				if (_thumbnailListView.SelectedThumbnail == null)
					return;
				// The viewer works on a DynamicImageObject built from the selected bitmap. All
				// cosmetic tools are switched off, leaving only rectangle selection.
				_dioViewer.DIO = new DynamicImageObject(_thumbnailListView.SelectedThumbnail.Image);
				_dioViewer.SetCosmeticProperties(false, false, false, false, false);
				_dioViewer.CosmeticMode = DIOViewer.CosmeticModes.Selection;
				_dioViewer.SelectionMode = DIOViewer.SelectionModes.RectangleSelection;
				_panelImages.Controls.Add(_dioViewer);
			}
			else
			{
				if (_dioViewer.DIO != null)
				{
					// A thumbnail is added only once the viewer has reached RectangleAdjustment.
					// If it is still in the starting RectangleSelection mode, unchecking just
					// removes the overlay.
					if (_dioViewer.SelectionMode == DIOViewer.SelectionModes.RectangleAdjustment)
					{
						// The float selection is rounded to whole pixels and cut from the
						// processed image. The bitmap is created before the using block disposes
						// the raster.
						using (RasterImage image = _dioViewer.DIO.ProcessedImage.ExtractRectangle(Rectangle.Round(_dioViewer.SelectionRectangle)))
						{
							var thumbnail = new ThumbnailListView.Thumbnail(image.CreateGdiPlusBitmap())
												{
													Footer = Resources.StringCroppedImage,
													New = true,
													Source = CroppedSource
												};
							_thumbnailListView.AddThumbnail(thumbnail);
							// Changing the selection here raises SelectionChanged, which sets
							// Checked to false again. Checked is already false at this point, so
							// the handler does not re-enter.
							_thumbnailListView.SelectedThumbnail = _thumbnailListView.Thumbnails[0];
						}
					}

					// The viewer is detached and reset before its DIO is disposed and cleared. The
					// next check then builds a fresh DIO from the current selection.
					_panelImages.Controls.Remove(_dioViewer);
					_dioViewer.CosmeticMode = DIOViewer.CosmeticModes.None;
					_dioViewer.DIO.Dispose();
					_dioViewer.DIO = null;
				}
			}
		}

		/// <summary>
		/// Rotates the selected bitmap in place by 90 degrees clockwise and marks it Modified.
		/// Width and height swap, so the strip is laid out again and both views are repainted.
		/// </summary>
		private void _buttonRotate_Click(object sender, EventArgs e)
		{
			if (_thumbnailListView.SelectedThumbnail == null)
				return;
			_checkBoxCrop.Checked = false;
			_thumbnailListView.SelectedThumbnail.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
			_thumbnailListView.SelectedThumbnail.Modified = true;
			_thumbnailListView.PerformLayout();
			_thumbnailListView.Refresh();
			_panelImages.Refresh();
		}

		/// <summary>
		/// Only thumbnails not flagged New have their file deleted from disk. TWAIN, cropped and
		/// browsed images, and folder loads with flagAsNew, are only removed from the strip.
		/// </summary>
		private void _buttonDelete_Click(object sender, EventArgs e)
		{
			if (_thumbnailListView.SelectedThumbnail == null)
				return;
			_checkBoxCrop.Checked = false;
			string path = _thumbnailListView.SelectedThumbnail.Source;
			if (!_thumbnailListView.SelectedThumbnail.New && File.Exists(path))
				File.Delete(path);
			_thumbnailListView.RemoveThumbnail(_thumbnailListView.SelectedThumbnail);
			if (_thumbnailListView.Thumbnails.Length > 0)
				_thumbnailListView.SelectedThumbnail = _thumbnailListView.Thumbnails[0];
		}

		private void _thumbnailListView_SelectionChanged(object sender, EventArgs e)
		{
			// Leaving crop mode on a selection change commits or discards the crop for the image
			// it was started on.
			_checkBoxCrop.Checked = false;
			_panelImages.Refresh();
		}

		private void _panelImages_Layout(object sender, LayoutEventArgs e)
		{
			// Repaints on resize so the fitted image is recomputed for the new panel size.
			_panelImages.Refresh();
		}

		#endregion
	}
}
