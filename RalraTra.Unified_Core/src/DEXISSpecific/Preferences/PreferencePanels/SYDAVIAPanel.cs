/*
 * Moves the DEXIS preference section's values into this panel's controls and back.
 * LoadSettingsInternal copies the stored values into the controls and then clears _loading.
 * LoadDefaultsInternal fills the same controls from GetSettingsDefault, key by key.
 * SaveSettingsInternal writes the control state back to DEXISPreferences.DEXIS. The change
 * handlers report edits through OnIsDirty while _loading is false, and the reset button writes
 * three overview ratio defaults straight to the preferences, outside the save path.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
	/// <summary>
	///   This is the SYDAVIA preference panel, built on the
	///   <see cref="PreferencePanelBase"/> base class.
	/// </summary>
	public partial class SYDAVIAPanel : PreferencePanelBase
	{
		/// <summary>
		///   Simple constructor which initializes the component visually for this class.
		/// </summary>
		public SYDAVIAPanel() : base()
		{
			InitializeComponent();
		}

		#region PreferencePanelBase methods implementation

		/// <summary>
		///   This method initializes our panel with values from the preferences or
		///   ini file(s)
		/// </summary>
		protected override void LoadSettingsInternal()
		{
			// bring all of the controls on the form into the default state
			base.LoadSettingsInternal();

			// set the ini-file settings
			checkBoxSinglePatientOnScreen.Checked = DEXISPreferences.DEXIS.SinglePatientOnScreen;

			checkBoxNavigator.Checked = DEXISPreferences.DEXIS.UseNavigator;

			switch (DEXISPreferences.DEXIS.ImageFormat)
			{
			case DataLayer.FileFormat.Dicom: radioButtonDICOM.Checked = true; break;
			case DataLayer.FileFormat.Tif: radioButtonTIFF.Checked = true; break;
			// Dex shares the default branch, so any value other than Dicom or Tif selects the
			// SYDAVIA button.
			case DataLayer.FileFormat.Dex:
			// Any format other than DICOM or TIFF, including unknown enum values, selects the
			// SYDAVIA button.
			default: radioButtonSYDAVIA.Checked = true; break;
			}

			// NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
			// each stored size must fit its control's range; the designer sets the minimum to 5.
			numericUpDownIntraoralGraySize.Value = DEXISPreferences.DEXIS.IntraoralGraySize;
			numericUpDownExtraoralGraySize.Value = DEXISPreferences.DEXIS.ExtraoralGraySize;
			numericUpDownIntraoralColorSize.Value = DEXISPreferences.DEXIS.IntraoralColorSize;
			numericUpDownExtraoralColorSize.Value = DEXISPreferences.DEXIS.ExtraoralColorSize;

			_numericUpDownHideImagesExceeding.Value = DEXISPreferences.DEXIS.MaximumDexImageThumbnails;
			_numericUpDownHideMoviesExceeding.Value = DEXISPreferences.DEXIS.MaximumDexMovieThumbnails;

			checkBoxFiveAnteriorFMX.Checked = DEXISPreferences.DEXIS.FiveAnteriorFMX;
			_checkBoxFlippedView.Checked = DEXISPreferences.DEXIS.FlippedView;

			// A stored count of 0 means "no limit": the check box is checked only for a nonzero
			// count. For example, 3 checks it and shows 3, while 0 unchecks it and shows 0.
			checkBoxLimitShownBWSeries.Checked = DEXISPreferences.DEXIS.ShownBitewingSeries != 0;
			numericUpDownShownBWSeries.Value = DEXISPreferences.DEXIS.ShownBitewingSeries;

			// Each button's BackColor is the colour it shows and also where the chosen colour is
			// kept until SaveSettingsInternal reads it back.
			_buttonDEXrayBackgroundColor.BackColor = DEXISPreferences.DEXIS.DEXrayBackgroundColor;
			_buttonDEXimageBackgroundColor.BackColor = DEXISPreferences.DEXIS.DEXimageBackgroundColor;

			_maskedTextBoxInitials.Text = DEXISPreferences.DEXIS.Initials;

			// Clearing _loading only after every control is filled keeps these assignments from
			// reporting the panel dirty, if the flag was set on entry; later user edits then do
			// call OnIsDirty.
			_loading = false; // important as this flag is used throughout this base class
		}

		/// <summary>
		///   The default settings for our controls
		/// </summary>
		protected override void LoadDefaultsInternal()
		{
			// bring all of the controls on the form into the default state
			base.LoadDefaultsInternal();

			// Unlike LoadSettingsInternal, this never touches _loading, so while it is false each
			// change below reaches OnIsDirty through the handlers. Every unboxing cast needs the
			// default to be stored with exactly that type, or it throws InvalidCastException.
			checkBoxSinglePatientOnScreen.Checked = (bool)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "SinglePatientOnScreen");

			checkBoxNavigator.Checked = (bool)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "UseNavigator");

			// The boxed default is unboxed to FileFormat, which needs a FileFormat or its
			// underlying integer type.
			switch ((DataLayer.FileFormat)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "ImageFormat"))
			{
			case DataLayer.FileFormat.Dicom: radioButtonDICOM.Checked = true; break;

			case DataLayer.FileFormat.Tif: radioButtonTIFF.Checked = true; break;

			case DataLayer.FileFormat.Dex:
			// Mirrors the load mapping, so an unrecognised default format also falls back to
			// SYDAVIA.
			default: radioButtonSYDAVIA.Checked = true; break;
			}

			numericUpDownIntraoralGraySize.Value = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "IntraoralGraySize");

			numericUpDownExtraoralGraySize.Value = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "ExtraoralGraySize");

			numericUpDownIntraoralColorSize.Value = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "IntraoralColorSize");

			numericUpDownExtraoralColorSize.Value = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "ExtraoralColorSize");

			_numericUpDownHideImagesExceeding.Value = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "MaximumDexImageThumbnails");
			_numericUpDownHideMoviesExceeding.Value = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "MaximumDexMovieThumbnails");

			checkBoxFiveAnteriorFMX.Checked = (bool)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "FiveAnteriorFMX");

			_checkBoxFlippedView.Checked = (bool)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "FlippedView");

			// The same key is read twice, once for the check box (nonzero means checked) and once
			// for the count.
			checkBoxLimitShownBWSeries.Checked = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "ShownBitewingSeries") != 0;
			numericUpDownShownBWSeries.Value = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "ShownBitewingSeries");

			_buttonDEXrayBackgroundColor.BackColor =
				(System.Drawing.Color)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "DEXrayBackgroundColor");

			_buttonDEXimageBackgroundColor.BackColor =
				(System.Drawing.Color)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "DEXimageBackgroundColor");

			_maskedTextBoxInitials.Text = (string)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "Initials");
		}

		/// <summary>
		///   This method saves the selected settings
		/// </summary>
		protected override void SaveSettingsInternal()
		{
			// bring all of the controls on the form in synch with the state of the
			// underlying PreferenceSettings object
			base.SaveSettingsInternal();

			DEXISPreferences.DEXIS.SinglePatientOnScreen = checkBoxSinglePatientOnScreen.Checked;

			DEXISPreferences.DEXIS.UseNavigator = checkBoxNavigator.Checked;

			// If no format button is checked, ImageFormat keeps its previous value.
			if (radioButtonSYDAVIA.Checked)
			{ DEXISPreferences.DEXIS.ImageFormat = DataLayer.FileFormat.Dex; }
			else if (radioButtonDICOM.Checked)
			{ DEXISPreferences.DEXIS.ImageFormat = DataLayer.FileFormat.Dicom; }
			else if (radioButtonTIFF.Checked)
			{ DEXISPreferences.DEXIS.ImageFormat = DataLayer.FileFormat.Tif; }

			// The (int) cast drops any fractional part of the decimal Value.
			DEXISPreferences.DEXIS.IntraoralGraySize = (int)numericUpDownIntraoralGraySize.Value;
			DEXISPreferences.DEXIS.ExtraoralGraySize = (int)numericUpDownExtraoralGraySize.Value;
			DEXISPreferences.DEXIS.IntraoralColorSize = (int)numericUpDownIntraoralColorSize.Value;
			DEXISPreferences.DEXIS.ExtraoralColorSize = (int)numericUpDownExtraoralColorSize.Value;

			DEXISPreferences.DEXIS.MaximumDexImageThumbnails = (int)_numericUpDownHideImagesExceeding.Value;
			DEXISPreferences.DEXIS.MaximumDexMovieThumbnails = (int)_numericUpDownHideMoviesExceeding.Value;

			DEXISPreferences.DEXIS.FiveAnteriorFMX = checkBoxFiveAnteriorFMX.Checked;

			DEXISPreferences.DEXIS.FlippedView = _checkBoxFlippedView.Checked;

			// When the limit box is unchecked, 0 is saved whatever count the spin box shows, so
			// the next load leaves the box unchecked.
			DEXISPreferences.DEXIS.ShownBitewingSeries = (checkBoxLimitShownBWSeries.Checked)
				? (int)numericUpDownShownBWSeries.Value : 0;

			DEXISPreferences.DEXIS.DEXrayBackgroundColor = _buttonDEXrayBackgroundColor.BackColor;

			DEXISPreferences.DEXIS.DEXimageBackgroundColor = _buttonDEXimageBackgroundColor.BackColor;

			DEXISPreferences.DEXIS.Initials = _maskedTextBoxInitials.Text;
		}

		#endregion // PreferencePanelBase methods implementation

		#region Control event handlers

		/// <summary>
		/// Every check box shares this handler, so the count spin box's Enabled state is recomputed
		/// on any check box change, even while loading, before the dirty check.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification
			= "Microsoft.CodeQuality, Microsoft.Maintainability, Microsoft.Performance, "
			+ "Microsoft.Reliability, Microsoft.Security and Microsoft.Usage analysis "
			+ "rules are either not applicable to this particular project or "
			+ "not implemented by this design.")]
		private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// special case follows:
			numericUpDownShownBWSeries.Enabled = checkBoxLimitShownBWSeries.Checked;

			// need to repeat this step for every control
			if (!_loading)
			{ OnIsDirty(); }
		}

		/// <summary>
		/// A switch between radio buttons raises CheckedChanged on the button losing the check and
		/// on the one gaining it, so OnIsDirty runs twice per switch.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification
			= "Microsoft.CodeQuality, Microsoft.Maintainability, Microsoft.Performance, "
			+ "Microsoft.Reliability, Microsoft.Security and Microsoft.Usage analysis "
			+ "rules are either not applicable to this particular project or "
			+ "not implemented by this design.")]
		private void RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// need to repeat this step for every group of buttons
			if (!_loading)
			{ OnIsDirty(); }
		}

		private void NumericUpDown_ValueChanged(object sender, EventArgs e)
		{
			if (!_loading)
			{ OnIsDirty(); }
		}

		/// <summary>
		/// Typed digits only reach ValueChanged once the text is committed, so a key press marks
		/// the panel dirty right away.
		/// </summary>
		private void NumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!_loading)
			{ OnIsDirty(); }
		}

		/// <summary>
		/// Shared by both background colour buttons, so sender is always one of them and the Button
		/// cast succeeds.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification
			= "Microsoft.CodeQuality, Microsoft.Maintainability, Microsoft.Performance, "
			+ "Microsoft.Reliability, Microsoft.Security and Microsoft.Usage analysis "
			+ "rules are either not applicable to this particular project or "
			+ "not implemented by this design.")]
		private void _buttonBackgroundColor_Click(object sender, EventArgs e)
		{
			using (ColorDialog colorDialog = new ColorDialog())
			{
				// CustomColors takes COLORREF integers, so both preset colours pass through
				// ColorToColorref.
				colorDialog.CustomColors = new int[] { ColorToColorref
					(System.Drawing.Color.FromArgb(0, 88, 64)), ColorToColorref
					(System.Drawing.Color.FromArgb(0, 0, 80)) };
				// The dialog opens on the button's current colour; if it is cancelled, the button
				// keeps that colour.
				colorDialog.Color = (sender as Button).BackColor;
				// Setting BackColor raises _buttonBackgroundColor_BackColorChanged, which marks
				// the panel dirty.
				if (colorDialog.ShowDialog(this) == DialogResult.OK)
				{ (sender as Button).BackColor = colorDialog.Color; }
			}
		}

		/// <summary>
		/// Packs a colour into the 0x00BBGGRR COLORREF layout and drops alpha. For example, (0, 88,
		/// 64) gives 0 + 88·256 + 64·65536 = 4216832.
		/// </summary>
		private static int ColorToColorref(System.Drawing.Color clr)
		{
			return clr.R + (clr.G << 8) + (clr.B << 16);
		}

		private void _buttonBackgroundColor_BackColorChanged(object sender, EventArgs e)
		{
			if (!_loading)
			{ OnIsDirty(); }
		}

		private void _maskedTextBox_TextChanged(object sender, EventArgs e)
		{
			if (!_loading)
			{ OnIsDirty(); }
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification
			= "Microsoft.CodeQuality, Microsoft.Maintainability, Microsoft.Performance, "
			+ "Microsoft.Reliability, Microsoft.Security and Microsoft.Usage analysis "
			+ "rules are either not applicable to this particular project or "
			+ "not implemented by this design.")]
		private void _buttonResetOverview_Click(object sender, EventArgs e)
		{
			// Answering No returns before any preference is touched.
			if (MessageBox.Show(this, Resources.StringOverviewResetWarning,
				Resources.StringWarning, MessageBoxButtons.YesNo) == DialogResult.No)
			{ return; }

			// These three ratios are written to the preferences at once, not held in controls, so
			// they bypass SaveSettingsInternal and the dirty flag.
			DEXISPreferences.DEXIS.OverviewGrayColorRatio = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "OverviewGrayColorRatio");

			DEXISPreferences.DEXIS.OverviewGrayGrayRatio = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "OverviewGrayGrayRatio");

			DEXISPreferences.DEXIS.OverviewColorColorRatio = (int)DEXISPreferences.GetSettingsDefault
				(typeof(DEXISSection), "OverviewColorColorRatio");

			// Confirms the reset after all three ratios have been written.
			MessageBox.Show(this, Resources.StringOverviewPanelReset);
		}

		#endregion // Control event handlers
	}
}
