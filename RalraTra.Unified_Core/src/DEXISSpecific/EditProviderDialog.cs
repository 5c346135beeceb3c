/*
 * A modal dialog for editing one provider through an IEditablePhysicianService, which must be
 * assigned to ProviderService before the form loads. The Load handler copies the physician's name,
 * initials, prefix, suffix, license number and any stored logo into the controls. OK writes the
 * text back and commits. The logo is saved only after a successful commit. Deleting a logo takes
 * effect in storage at once, even if the dialog is later cancelled. A logo can come from the
 * picture acquisition dialog or from a thumbnail dragged onto the logo viewer; both paths end in
 * PictureAcquisitionDialog_ImageSelected.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels;
using RalraTra.Unified_Core.Properties;
using RalraTra.Logging_Core;

namespace RalraTra.Unified_Core.DEXISSpecific {
    public partial class EditProviderDialog : Form {
        private static readonly ILog Log = LogManager.GetLogger(typeof(EditProviderDialog));

        public EditProviderDialog() {
            InitializeComponent();
            BackColor = DexisColors.DexisBackColor;
        }

        /// <summary>
        /// Read by Load, OK and Delete without a null check, so it has to be set before ShowDialog.
        /// </summary>
        public IEditablePhysicianService ProviderService { get; set; }

        private void ButtonOK_Click(object sender, EventArgs e) {
            ProviderService.Physician.FirstName = textBoxFirstName.Text;
            ProviderService.Physician.LastName = textBoxLastName.Text;
            ProviderService.Physician.Initials = textBoxInitials.Text;
            ProviderService.Physician.Prefix = textBoxPrefix.Text;
            ProviderService.Physician.Suffix = textBoxSuffix.Text;
            ProviderService.Physician.LicenseNumber = textBoxLicense.Text;

            // When CommitChanges returns false, the dialog stays open with an error, and no logo
            // is written.
            if (ProviderService.CommitChanges()) {
                // An empty viewer saves nothing here; removing a stored logo is left to
                // ButtonDeleteLogo_Click.
                if (rasterImageViewerLogo.Image != null) {
                    using (DexProvider provider = DexProvider.GetProviderByID(ProviderService.Physician.ID, DataLayer.PersonAccessType.None)) {
                        provider.SaveLogo(rasterImageViewerLogo.Image.CreateDexBitmap());
                    }
                }
                DialogResult = DialogResult.OK;
            } else {
                MessageBox.Show(Resources.StringNeededProviderDetails, Resources.StringError);
            }
        }

        /// <summary>
        /// Opens a picture picker over the data directory, limited to files matching the Logo
        /// pattern. After it closes, changed images are written back to disk. Choosing an image
        /// only updates the viewer, through the ImageSelected handler.
        /// </summary>
        private void ButtonAcquireLogo_Click(object sender, EventArgs e) {
            string dataDirectory = DEXISPreferences.Data.DataDirectory;

            using (var pictureAcquisitionDialog = new PictureAcquisitionDialog()) {
                pictureAcquisitionDialog.NewButtonEnabled = true;
                pictureAcquisitionDialog.BrowseOnNewButton = true;
                pictureAcquisitionDialog.SelectButtonEnabled = true;
                pictureAcquisitionDialog.CloseOnSelect = true;
                pictureAcquisitionDialog.PopulateDexFromFolder(dataDirectory, false, new string[] {"Logo???.DEX"});

                pictureAcquisitionDialog.ImageSelected += PictureAcquisitionDialog_ImageSelected;
                pictureAcquisitionDialog.ShowDialog(this);

                // Existing thumbnails that were edited are normalized and overwritten at their own
                // source path.
                foreach (ThumbnailListView.Thumbnail thumbnail in pictureAcquisitionDialog.Thumbnails.Where(thumbnail => !thumbnail.New && thumbnail.Modified)) {
                    DexImageEncoder encoder = new DexImageEncoder(thumbnail.Source);
                    using (var rasterImage = new DynamicImageObject(thumbnail.Image)) {
                        rasterImage.NormalizeImageForDEXIS();
                        encoder.SaveFile(rasterImage.ProcessedImage.CreateDexBitmap().ToBitmapSource(), null);
                    }
                }

                // New thumbnails get the next free Logo file name in the data directory, so
                // earlier logo files are not overwritten.
                foreach (ThumbnailListView.Thumbnail thumbnail in pictureAcquisitionDialog.Thumbnails.Where(thumbnail => thumbnail.New)) {
                    DexImageEncoder encoder = new DexImageEncoder(PatientAdministrationPanel.GetNextFileNameInSequence(dataDirectory, "Logo"));
                    using (var rasterImage = new DynamicImageObject(thumbnail.Image)) {
                        rasterImage.NormalizeImageForDEXIS();
                        encoder.SaveFile(rasterImage.ProcessedImage.CreateDexBitmap().ToBitmapSource(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the picker's selection event and by EditProviderDialog_DragDrop, which builds
        /// the event args itself.
        /// </summary>
        private void PictureAcquisitionDialog_ImageSelected(object sender, PictureAcquisitionDialog.ImageSelectedEventArgs e) {
            rasterImageViewerLogo.Image = new RasterImage(e.Image);
        }

        private void ButtonDeleteLogo_Click(object sender, EventArgs e) {
            // Returns early when there is no logo or the user does not answer Yes.
            if (rasterImageViewerLogo.Image == null || MessageBox.Show(this, Resources.StringDeleteProviderLogoConfirmationMessage, Resources.StringDeleteProviderLogoConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            rasterImageViewerLogo.Image = null;
            // The stored logo is deleted right away, so Cancel afterwards does not restore it.
            DexProvider provider = DexProvider.GetProviderByID(ProviderService.Physician.ID, DataLayer.PersonAccessType.None);
            if (provider != null && provider.LogoExists) provider.DeleteLogo();
        }

        /// <summary>
        /// Wired to the first and last name boxes only; fixes their capitalization when focus
        /// leaves.
        /// </summary>
        private void TextBox_Leave(object sender, EventArgs e) {
            var t = (TextBox)sender;
            t.Text = Utility.CapitalizeFirstLetter(t.Text);
        }

        private void EditProviderDialog_Load(object sender, EventArgs e) {
            textBoxFirstName.Text = ProviderService.Physician.FirstName;
            textBoxLastName.Text = ProviderService.Physician.LastName;

            textBoxInitials.Text = ProviderService.Physician.Initials;
            textBoxPrefix.Text = ProviderService.Physician.Prefix;
            textBoxSuffix.Text = ProviderService.Physician.Suffix;
            textBoxLicense.Text = ProviderService.Physician.LicenseNumber;

            // The stored logo is loaded only when the physician reports one exists, so new
            // providers open with an empty viewer.
            if (ProviderService.Physician.LogoExists) {
                using (DexProvider provider = DexProvider.GetProviderByID(ProviderService.Physician.ID, DataLayer.PersonAccessType.None)) {
                    rasterImageViewerLogo.Image = new RasterImage(provider.LoadLogo());
                }
            }

            Text = ProviderService.Title;

            // For read-only providers, only Cancel stays usable: OK and both logo buttons are
            // disabled.
            if (ProviderService.Physician.ReadOnly) {
                MessageBox.Show(this, Resources.StringEditProviderDialogProviderReadonly);
                buttonOK.Enabled = buttonAcquireLogo.Enabled = buttonDeleteLogo.Enabled = false;
            }
        }

        private void EditProviderDialog_DragDrop(object sender, DragEventArgs e) {
            // e.X and e.Y are screen coordinates; they are turned into form client coordinates and
            // tested against the logo viewer's Bounds.
            var cursorPoint = PointToClient(new System.Drawing.Point(e.X, e.Y));

            if (e.Data.GetDataPresent(typeof(ThumbnailListView.Thumbnail)) && rasterImageViewerLogo.Bounds.Contains(cursorPoint)) {
                Log.Info("File dragged from picture acquisition dialog dropped on the EditProviderDialog");

                var thumb = (ThumbnailListView.Thumbnail)e.Data.GetData(typeof(ThumbnailListView.Thumbnail));
                PictureAcquisitionDialog_ImageSelected(this, new PictureAcquisitionDialog.ImageSelectedEventArgs() { Image = thumb.Image, Source = thumb.Source });
            }
        }

        /// <summary>
        /// Copy is allowed only for a Thumbnail over the logo viewer; any other data or position
        /// gets None, which refuses the drop.
        /// </summary>
        private void EditProviderDialog_DragOver(object sender, DragEventArgs e) {
            var cursorPoint = PointToClient(new System.Drawing.Point(e.X, e.Y));

            if (e.Data.GetDataPresent(typeof(ThumbnailListView.Thumbnail)) && rasterImageViewerLogo.Bounds.Contains(cursorPoint)) {
                e.Effect = DragDropEffects.Copy;
            }
            else e.Effect = DragDropEffects.None;
        }
    }


}
