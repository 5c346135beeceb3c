using System;
using System.Configuration;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.IO;

using RalraTra.DataLayer;
using RalraTra.Unified_Core;

using DTI.ImageMan.Twain;

using RalraTra.Unified_Core.Properties;
using System.Diagnostics.CodeAnalysis;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
	/// <summary>
	/// Accesses the section labeled "DEXIS" in the unified.ini file.
	/// </summary>
    [SuppressMessage("Microsoft.MaintainabilityRules", "SA1519:BracesMustNotBeOmittedFromMultiStatementBlock", Justification = "Innocuous")]
	public class DEXISSection : IniSectionBase
	{
		#region Public Properties

        /// <summary>
        /// Access to Imaging Window bounds.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0, 0, 0, 0")]
        public Rectangle Bounds
        {
            // Each getter casts the object returned by ReadIniValue straight to the property type,
            // so the stored value must convert to that type; otherwise the cast throws
            // InvalidCastException when the property is read.
            get { return (Rectangle)ReadIniValue("Bounds"); }
            // The key string passed here must match the one in the getter exactly, or a written
            // value would not be read back.
            set { WriteIniValue("Bounds", value); }
        }

        /// <summary>
        /// Access to Imaging Window state.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("Normal")]
        public FormWindowState WindowState
        {
            // The default "Normal" must match a member of FormWindowState by name.
            get { return (FormWindowState)ReadIniValue("WindowState"); }
            set { WriteIniValue("WindowState", value); }
        }

        /// <summary>
        /// Access to Imaging Window presentation panel width.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("125")]
        public int PresentationPanelWidth
        {
            get { return (int)ReadIniValue("PresentationPanelWidth"); }
            set { WriteIniValue("PresentationPanelWidth", value); }
        }

        /// <summary>
        /// Access to the location of the annotation panel
        /// If the image is in the MediaDisplay, it must be within the bounds, so it is not 
        /// as useful.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0, 0")]
        public Point AnnotationPanelLocation
        {
            get { return (Point)ReadIniValue("AnnotationPanelLocation"); }
            set { WriteIniValue("AnnotationPanelLocation", value); }
        }

        /// <summary>
        /// Access to the location of the implant panel
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0, 0")]
        public Point ImplantPanelLocation
        {
            get { return (Point)ReadIniValue("ImplantPanelLocation"); }
            set { WriteIniValue("ImplantPanelLocation", value); }
        }

        /// <summary>
        /// Access to where the enhancement panel should be put next, if it should have been put there in the original setup
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0, 0")]
        public Point EnhancementPanelLocation
        {
            get { return (Point)ReadIniValue("EnhancementPanelLocation"); }
            set { WriteIniValue("EnhancementPanelLocation", value); }
        }

        /// <summary>
        /// Access to where the ruler panel should be put next, if it should have been put there in the original setup
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0, 0")]
        public Point MeasurePanelLocation
        {
            get { return (Point)ReadIniValue("MeasurePanelLocation"); }
            set { WriteIniValue("MeasurePanelLocation", value); }
        }

        /// <summary>
        /// Access to Intraoral Xray Acquisition dialog bounds
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0, 0, 0, 0")]
        public Rectangle IntraoralXrayAcquisitionBounds
        {
            get { return (Rectangle)ReadIniValue("IntraoralXrayAcquisitionBounds"); }
            set { WriteIniValue("IntraoralXrayAcquisitionBounds", value); }
        }

        /// <summary>
        /// Access to default value for the fmx format button
        /// </summary>
        [UserScopedSetting()]
         [DefaultSettingValue("0, 0, 2100,1500")]
        public Rectangle FmxFormat
        {
            // The default rectangle spans 2100 by 1500 starting at the origin, in contrast to the
            // all-zero defaults used for the window and dialog bounds.
            get { return (Rectangle)ReadIniValue("FmxFormat"); }
            set { WriteIniValue("FmxFormat", value); }
        }

        /// <summary>
        /// If true, no patient other that the current patient will appear in the screen, even if they have images
        /// associated with them (ie DirtyImages). If false, when a patient is selected, they appear. Will get reset
        /// after the Patient menu is dropped down or until a new patient is selected
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool SinglePatientOnScreen
        {
            get { return (bool)ReadIniValue("SinglePatientOnScreen"); }
            set { WriteIniValue("SinglePatientOnScreen", value); }
        }

        /// <summary>
        /// If true, menu items for launching Patient Admin are active. If false,
        /// Patient Admin is not available as an option and Patient Finder displays
        /// only the selected patient.
        /// </summary>
        [DefaultSettingValue("True")]
        public bool CanLaunchPatientAdmin
        {
            // Unlike most properties in this class, this one carries only a default value and no
            // UserScopedSetting attribute.
            get { return (bool)ReadIniValue("CanLaunchPatientAdmin"); }
            set { WriteIniValue("CanLaunchPatientAdmin", value); }
        }

        /// <summary>
        /// If true, turn on the Five Anterior FMX feature
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool FiveAnteriorFMX
        {
            get { return (bool)ReadIniValue("FiveAnteriorFMX"); }
            set { WriteIniValue("FiveAnteriorFMX", value); }
        }

        /// <summary>
        /// If true, DEXISTracker will always use Flipped image for Bitewing and Extra-Oral Images
        /// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("False")]
		public bool FlippedView
		{
			get { return (bool)ReadIniValue("FlippedView"); }
			set { WriteIniValue("FlippedView", value); }
		}

        /// <summary>
        /// If true, DEXISTracker will always use FDI notation
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool UseFDINotation
        {
            get { return (bool)ReadIniValue("UseFDINotation"); }
            set { WriteIniValue("UseFDINotation", value); }
        }

        /// <summary>
        /// If true, HookMouse in FixtureHandler will not be called. If false or it's not there, the hook will happen.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool NoHook
        {
            get { return (bool)ReadIniValue("NoHook"); }
            set { WriteIniValue("NoHook", value); }
        }

        /// <summary>
		/// If true, the dialog warning about the machine not being medically approved should be shown
		/// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
		public bool ShowDisclaimerDialog
		{
			get { return (bool)ReadIniValue("ShowDisclaimerDialog"); }
			set { WriteIniValue("ShowDisclaimerDialog", value); }
		}

        /// <summary>
        /// If true, the dialog concerning the implant image
        /// being displayed as a portion of the originally captured image is shown
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool ShowDEXimplantDisclaimerDialog
        {
            get { return (bool)ReadIniValue("ShowDEXimplantDisclaimerDialog"); }
            set { WriteIniValue("ShowDEXimplantDisclaimerDialog", value); }
        }

        /// <summary>
        /// Identifies the number of Bitewings series to show on screen at once
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0")]    // 0 = show any/all (default will be interpeted in TwainForm shorthand properties)
        public int ShownBitewingSeries
        {
            // A value of 0 is the default and is the value whose interpretation the attribute
            // comment places in TwainForm.
            get { return (int)ReadIniValue("ShownBitewingSeries"); }
            set { WriteIniValue("ShownBitewingSeries", value); }
        }

        /// <summary>
        /// Splash screen display setting
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("2")]
        public int ShownSplashScreen
        {
            get { return (int)ReadIniValue("ShownSplashScreen"); }
            set { WriteIniValue("ShownSplashScreen", value); }
        }

        /// <summary>
        /// If true, show Sensor Navigator upon begining to acquire new images.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool UseNavigator
        {
            get { return (bool)ReadIniValue("UseNavigator"); }
            set { WriteIniValue("UseNavigator", value); }

        }

        /// <summary>
        /// Intraoral Gray Size Slider value
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("50")]
        public int IntraoralGraySize
        {
            get { return (int)ReadIniValue("IntraoralGraySize"); }
            set { WriteIniValue("IntraoralGraySize", value); }
        }

        /// <summary>
        /// Extraoral Gray Size Slider value
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("90")]
        public int ExtraoralGraySize
        {
            get { return (int)ReadIniValue("ExtraoralGraySize"); }
            set { WriteIniValue("ExtraoralGraySize", value); }
        }

        /// <summary>
        /// Intraoral Color Size Slider value
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("50")]
        public int IntraoralColorSize
        {
            get { return (int)ReadIniValue("IntraoralColorSize"); }
            set { WriteIniValue("IntraoralColorSize", value); }
        }

        /// <summary>
        /// Extraoral Color Size Slider value
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("70")]
        public int ExtraoralColorSize
        {
            get { return (int)ReadIniValue("ExtraoralColorSize"); }
            set { WriteIniValue("ExtraoralColorSize", value); }
        }

        /// <summary>
        /// File format to save Responsum images to.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("Dex")]
        public FileFormat ImageFormat
        {
            // The default "Dex" must match a member of FileFormat by name.
            get { return (FileFormat)ReadIniValue("ImageFormat"); }
            set { WriteIniValue("ImageFormat", value); }
        }

        /// <summary>
        /// Maximum number of Responsum thumbnails to display in the horizontal scroller
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("50")]
        public int MaximumDexImageThumbnails
        {
            get { return (int)ReadIniValue("MaximumDexImageThumbnails"); }
            set { WriteIniValue("MaximumDexImageThumbnails", value); }
        }

        /// <summary>
        /// Maximum number of Responsum movie thumbnails to show in the scroller
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("10")]
        public int MaximumDexMovieThumbnails
        {
            get { return (int)ReadIniValue("MaximumDexMovieThumbnails"); }
            set { WriteIniValue("MaximumDexMovieThumbnails", value); }
        }

        /// <summary>
        /// Background color for DEXrayBets
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("Black")]
        public Color DEXrayBackgroundColor
        {
            // The default colors are given as known color names, such as Black here and DimGray
            // below.
            get { return (Color)ReadIniValue("DEXrayBackgroundColor"); }
            set { WriteIniValue("DEXrayBackgroundColor", value); }
        }

        /// <summary>
        /// Background color for DEXimages
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("DimGray")]
        public Color DEXimageBackgroundColor
        {
            get { return (Color)ReadIniValue("DEXimageBackgroundColor"); }
            set { WriteIniValue("DEXimageBackgroundColor", value); }
        }

        /// <summary>
        /// Color ratio for Color->Gray overview transform
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("50")]
        public int OverviewGrayColorRatio
        {
            get { return (int)ReadIniValue("OverviewGrayColorRatio"); }
            set { WriteIniValue("OverviewGrayColorRatio", value); }
        }

        /// <summary>
        /// Gray ratio for Gray->Gray overview transform
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("50")]
        public int OverviewGrayGrayRatio
        {
            get { return (int)ReadIniValue("OverviewGrayGrayRatio"); }
            set { WriteIniValue("OverviewGrayGrayRatio", value); }
        }

        /// <summary>
        /// Color ratio for Color->Color overview transform
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("50")]
        public int OverviewColorColorRatio
        {
            get { return (int)ReadIniValue("OverviewColorColorRatio"); }
            set { WriteIniValue("OverviewColorColorRatio", value); }
        }

        /// <summary>
        /// Endodontist's initials - used in ParView export
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string Initials
        {
            // The default value is an empty string.
            get { return (string)ReadIniValue("Initials"); }
            set { WriteIniValue("Initials", value); }
        }

        /// <summary>
        /// UNIT export path and directory if used.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ExportDestinationPath
        {
            // Empty by default; this class does not check that the path exists.
            get { return (string)ReadIniValue("ExportDestinationPath"); }
            set { WriteIniValue("ExportDestinationPath", value); }
        }
     
        
        /// <summary>
        /// Active export file format for UNIT App
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string ExportFileFormat
        {
            get { return (string)ReadIniValue("ExportFileFormat"); }
            set { WriteIniValue("ExportFileFormat", value); }
        }

        /// <summary>
        /// Where to export files to: clipboard, printer or harddisk.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("HardDisk")]
        public string ExportFileDestination
        {
            // The value is a free string, not an enum, so a misspelled destination is stored
            // without complaint.
            get { return (string)ReadIniValue("ExportFileDestination"); }
            set { WriteIniValue("ExportFileDestination", value); }
        }
        
        /// <summary>
        /// Auditing
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ClearVu
        {
            get { return (bool)ReadIniValue("ClearVu"); }
            set { WriteIniValue("ClearVu", value); }
        }

        /// <summary>
        /// Empty the recycle bin without asking
        /// </summary>
        [DefaultSettingValue("False")]
        public bool AutoEmptyRecycleBin
        {
            get { return (bool)ReadIniValue("AutoEmptyRecycleBin"); }
            set { WriteIniValue("AutoEmptyRecycleBin", value); }
        }

        /// <summary>
        /// Move all images from DEXcos to Archive without asking
        /// </summary>
        [DefaultSettingValue("False")]
        public bool AutoArchiveDEXcosImages
        {
            get { return (bool)ReadIniValue("AutoArchiveDEXcosImages"); }
            set { WriteIniValue("AutoArchiveDEXcosImages", value); }
        }

        /// <summary>
        /// Number of days Recycle bin maintains an image before it is deleted
        /// </summary>
        [DefaultSettingValue("30")]
        public int RecycleBinLifetime
        {
            // A whole number of days; the default keeps a recycled image for 30 days. Nothing here
            // rejects zero or negative values.
            get { return (int)ReadIniValue("RecycleBinLifetime"); }
            set { WriteIniValue("RecycleBinLifetime", value); }
        }

        /// <summary>
        /// Minimum required cache in kilobytes
        /// </summary>
        [DefaultSettingValue("8000")]
        public uint MinCacheKB
        {
            // The cache limits are unsigned, so a negative number cannot be stored; nothing in
            // this class checks that MinCacheKB stays at or below MaxCacheKB. With the defaults,
            // the range is 8000 KB to 500000 KB.
            get { return (uint)ReadIniValue("MinCacheKB"); }
            set { WriteIniValue("MinCacheKB", value); }
        }

        /// <summary>
        /// Maximum allowed cache in kilobytes
        /// </summary>
        [DefaultSettingValue("500000")]
        public uint MaxCacheKB
        {
            // This value is read independently of MinCacheKB, so consumers should not assume the
            // pair is ordered.
            get { return (uint)ReadIniValue("MaxCacheKB"); }
            set { WriteIniValue("MaxCacheKB", value); }
        }

        /// <summary>
        /// Number of cache instances to maintain
        /// </summary>
        [DefaultSettingValue("2")]
        public uint CacheInstances
        {
            // Unsigned, so zero is the smallest value that can be stored.
            get { return (uint)ReadIniValue("CacheInstances"); }
            set { WriteIniValue("CacheInstances", value); }
        }

        /// <summary>
        /// The diameter in microns of the last-detected calibration ball
        /// </summary>
        [DefaultSettingValue("5000.0")]
        public double LastCalibrationBallSizeUM
        {
            // The default of 5000.0 microns corresponds to a 5 mm ball.
            get { return (double)ReadIniValue("LastCalibrationBallSizeUM"); }
            set { WriteIniValue("LastCalibrationBallSizeUM", value); }
        }

        /// <summary>
        /// Name of an executable file to run when capture of an image sequence begins.
        /// (e.g. make the X-ray fire)
        /// </summary>
        [DefaultSettingValue("")]
        public string Preludeprog
        {
            // These program settings default to empty, and this class does not check that a stored
            // name exists or can be run.
            get { return (string)ReadIniValue("Preludeprog"); }
            set { WriteIniValue("Preludeprog", value); }
        }

        /// <summary>
        /// Name of an executable file to run when capture of an image sequence ends
        /// (e.g. make the X-ray stop firing)
        /// </summary>
        [DefaultSettingValue("")]
        public string Postludeprog
        {
            get { return (string)ReadIniValue("Postludeprog"); }
            set { WriteIniValue("Postludeprog", value); }
        }

        /// <summary>
        /// Name of an executable file to run when Dose button is pressed.
        /// (e.g. some other way to make the X-ray beam emit a timed emission)
        /// </summary>
        [DefaultSettingValue("")]
        public string Timedprog
        {
            get { return (string)ReadIniValue("Timedprog"); }
            set { WriteIniValue("Timedprog", value); }
        }

        /// <summary>
        /// Xray ProficlearCollimator Script name to run
        /// </summary>
        [DefaultSettingValue("")]
        public string Xprog
        {
            get { return (string)ReadIniValue("Xprog"); }
            set { WriteIniValue("Xprog", value); }
        }

        /// <summary>
        /// Xray ProficlearCollimator Script name to run
        /// </summary>
        [DefaultSettingValue("")]
        public string Xray3Dprog
        {
            get { return (string)ReadIniValue("Xray3Dprog"); }
            set { WriteIniValue("Xray3Dprog", value); }
        }

        /// <summary>
        /// Name of an executable file to run before the fixture restore function is called.
        /// (e.g. reset cone)
        /// </summary>
        [DefaultSettingValue("")]
        public string Premoveprog
        {
            get { return (string)ReadIniValue("Premoveprog"); }
            set { WriteIniValue("Premoveprog", value); }
        }

        /// <summary>
        /// Name of an executable file to run after the fixture restore function is called.
        /// (e.g. reset cone)
        /// </summary>
        [DefaultSettingValue("")]
        public string Postmoveprog
        {
            get { return (string)ReadIniValue("Postmoveprog"); }
            set { WriteIniValue("Postmoveprog", value); }
        }
        /// <summary>
        /// DentistrySpecialty Setting for csac
        /// </summary>
        [DefaultSettingValue("None")]
        public PracticeSpecialtyEnum Specialty
        {
            // The default name "None" must match a member of PracticeSpecialtyEnum for the default
            // to convert.
            get { return (PracticeSpecialtyEnum)ReadIniValue("Specialty"); }
            set { WriteIniValue("Specialty", value); }
        }
        /// <summary>
        /// can laucnh clearvu
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool addclearvu
        {
            get { return (bool)ReadIniValue("addclearvu"); }
            set { WriteIniValue("addclearvu", value); }
        }


        /// <summary>
        /// Point restorion restores image in pristine state on each datetime 
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool prdrawings
        {
            get { return (bool)ReadIniValue("prdrawings"); }
            set { WriteIniValue("prdrawings", value); }
        }
        

        /// <summary>
        /// Reserved for future use
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool prclearvu
        {
            get { return (bool)ReadIniValue("prclearvu"); }
            set { WriteIniValue("prclearvu", value); }
        }

        /// <summary>
        /// Export drawings
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool expdrawings
        {
            get { return (bool)ReadIniValue("expdrawings"); }
            set { WriteIniValue("expdrawings", value); }
        }

        /// <summary>
        /// Export clearvu
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool expclearvu 
        {
            get { return (bool)ReadIniValue("expclearvu"); }
            set { WriteIniValue("expclearvu", value); }
        }

        /// <summary>
        /// Export with the JPEG dialog
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool ExportWithJPEGDialog 
        {
            get { return (bool)ReadIniValue("ExportWithJPEGDialog"); }
            set { WriteIniValue("ExportWithJPEGDialog", value); }
        }
        /// <summary>
        /// User interface culture
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("en-US")]
        public string Culture
        {
            // Reading does not check the stored string against the installed cultures; a value
            // placed in the file by hand comes back as written.
            get { return (string)ReadIniValue("Culture"); }
            set 
            {
                // Only a culture listed by Utility.GetInstalledCultures is applied; any other
                // value leaves both the stored setting and the current UI culture unchanged, and
                // the user is shown a message naming the rejected value and the section's
                // registered default for Culture.
                if(Utility.GetInstalledCultures().Contains(value))
                {
                    // The UI culture is switched before the value is written, so resources loaded
                    // afterwards on this thread use the new language at once. The second argument,
                    // false, makes the CultureInfo ignore any user overrides from the Windows
                    // regional settings, so formatting follows the culture's standard data.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(value, false);
                    // The value is persisted only after it has been applied to the thread, which
                    // keeps the stored culture and the running culture in agreement.
                    WriteIniValue("Culture", value);
                }
                else
                    MessageBox.Show(string.Format(Resources.DEXISSection_Culture_Culture_not_supported, value, (string) DEXISPreferences.GetSettingsDefault(typeof(DEXISSection),"Culture")));
            }
        }

		/// <summary>
        /// Controls ignoring delay logic of sleep/hibernate.upon wait time completion.
        /// </summary>
        [DefaultSettingValue("15")]
        public int SendPatientChgNotifyWhenIdle
        {
            // The default is 15. No range is enforced here.
            get { return (int)ReadIniValue("SendPatientChgNotifyWhenIdle"); }
            set { WriteIniValue("SendPatientChgNotifyWhenIdle", value); }
        }
        #endregion
        #region Convenience methods
        public bool NeedsFlippedView(ImageCategory imageCategory)
        {
            // Both conditions must hold: the image must be a Bitewing or Extra_Oral category, and
            // FlippedView must be on. Every other category returns false even when FlippedView is
            // true, and these two return false when it is off.
            return (ImageCategory.Bitewing == imageCategory || ImageCategory.ExtraoralXray == imageCategory) &&
                    FlippedView;
        }
        #endregion

        #region Protected Methods

        protected override string SectionName
        {
            get 
            { 
                // Every key in this class is read from and written to the section with this name,
                // so changing it moves all of these settings to a different section and existing
                // files would no longer be found under it.
                return "DEXIS";
            }
        }
        #endregion
    }
}
