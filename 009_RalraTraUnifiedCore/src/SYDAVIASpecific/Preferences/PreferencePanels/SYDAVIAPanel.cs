using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.SYDAVIASpecific.Help;
using RalraTra.Unified_Core.SYDAVIASpecific.Preferences;
using RalraTra.Unified_Core.SYDAVIASpecific.Preferences.IniSections;

namespace RalraTra.Unified_Core.SYDAVIASpecific.Preferences.PreferencePanels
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
			checkBoxSinglePatientOnScreen.Checked = SYDAVIAPreferences.SYDAVIA.SinglePatientOnScreen;

			checkBoxNavigator.Checked = SYDAVIAPreferences.SYDAVIA.UseNavigator;

			switch (SYDAVIAPreferences.SYDAVIA.ImageFormat)
			{
			case DataLayer.FileFormat.Dicom: radioButtonDICOM.Checked = true; break;
			case DataLayer.FileFormat.Tif: radioButtonTIFF.Checked = true; break;
			case DataLayer.FileFormat.Dex:
			// Any format other than DICOM or TIFF, including unknown enum values, selects the
			// SYDAVIA button.
			default: radioButtonSYDAVIA.Checked = true; break;
			}

			// The size spin boxes have a minimum of 5. A stored value below that throws instead of
			// being clamped.
			numericUpDownIntraoralGraySize.Value = SYDAVIAPreferences.SYDAVIA.IntraoralGraySize;
			numericUpDownExtraoralGraySize.Value = SYDAVIAPreferences.SYDAVIA.ExtraoralGraySize;
			numericUpDownIntraoralColorSize.Value = SYDAVIAPreferences.SYDAVIA.IntraoralColorSize;
			numericUpDownExtraoralColorSize.Value = SYDAVIAPreferences.SYDAVIA.ExtraoralColorSize;

			// These spin boxes accept 0 to 9999. Values outside that range throw.
			_numericUpDownHideImagesExceeding.Value = SYDAVIAPreferences.SYDAVIA.MaximumDexImageThumbnails;
			_numericUpDownHideMoviesExceeding.Value = SYDAVIAPreferences.SYDAVIA.MaximumDexMovieThumbnails;

			checkBoxFiveAnteriorFMX.Checked = SYDAVIAPreferences.SYDAVIA.FiveAnteriorFMX;
			_checkBoxFlippedView.Checked = SYDAVIAPreferences.SYDAVIA.FlippedView;

			// A stored ShownBitewingSeries of 0 means no limit, so the checkbox is unchecked.
			// Checking it fires CheckBox_CheckedChanged, which also enables or disables the spin
			// box.
			checkBoxLimitShownBWSeries.Checked = SYDAVIAPreferences.SYDAVIA.ShownBitewingSeries != 0;
			// The spin box range is 0 to 9, so a stored value above 9 makes NumericUpDown throw
			// ArgumentOutOfRangeException.
			numericUpDownShownBWSeries.Value = SYDAVIAPreferences.SYDAVIA.ShownBitewingSeries;

			_buttonDEXrayBackgroundColor.BackColor = SYDAVIAPreferences.SYDAVIA.DEXrayBackgroundColor;
			_buttonDEXimageBackgroundColor.BackColor = SYDAVIAPreferences.SYDAVIA.DEXimageBackgroundColor;

			_maskedTextBoxInitials.Text = SYDAVIAPreferences.SYDAVIA.Initials;

			// The control assignments above raise change events. While _loading is still set, the
			// handlers skip OnIsDirty, so loading does not mark the panel dirty. Clearing the flag
			// must stay the last step.
			_loading = false; // important as this flag is used throughout this base class
		}

		/// <summary>
		///   The default settings for our controls
		/// </summary>
		protected override void LoadDefaultsInternal()
		{
			// bring all of the controls on the form into the default state
			base.LoadDefaultsInternal();

			// Each default is unboxed with a cast, so the default's runtime type must match
			// exactly. For example, a boxed long here would throw InvalidCastException.
			checkBoxSinglePatientOnScreen.Checked = (bool)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "SinglePatientOnScreen");

			checkBoxNavigator.Checked = (bool)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "UseNavigator");

			switch ((DataLayer.FileFormat)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "ImageFormat"))
			{
			case DataLayer.FileFormat.Dicom: radioButtonDICOM.Checked = true; break;

			case DataLayer.FileFormat.Tif: radioButtonTIFF.Checked = true; break;

			case DataLayer.FileFormat.Dex:
			// Mirrors the load mapping, so an unrecognised default format also falls back to
			// SYDAVIA.
			default: radioButtonSYDAVIA.Checked = true; break;
			}

			numericUpDownIntraoralGraySize.Value = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "IntraoralGraySize");

			numericUpDownExtraoralGraySize.Value = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "ExtraoralGraySize");

			numericUpDownIntraoralColorSize.Value = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "IntraoralColorSize");

			numericUpDownExtraoralColorSize.Value = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "ExtraoralColorSize");

			_numericUpDownHideImagesExceeding.Value = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "MaximumDexImageThumbnails");
			_numericUpDownHideMoviesExceeding.Value = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "MaximumDexMovieThumbnails");

			checkBoxFiveAnteriorFMX.Checked = (bool)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "FiveAnteriorFMX");

			_checkBoxFlippedView.Checked = (bool)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "FlippedView");

			// The same default is read twice, once for the checkbox state and once for the count.
			// A default of 0 leaves the limit off.
			checkBoxLimitShownBWSeries.Checked = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "ShownBitewingSeries") != 0;
			numericUpDownShownBWSeries.Value = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "ShownBitewingSeries");

			_buttonDEXrayBackgroundColor.BackColor =
				(System.Drawing.Color)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "DEXrayBackgroundColor");

			_buttonDEXimageBackgroundColor.BackColor =
				(System.Drawing.Color)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "DEXimageBackgroundColor");

			_maskedTextBoxInitials.Text = (string)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "Initials");
		}

		/// <summary>
		///   This method saves the selected settings
		/// </summary>
		protected override void SaveSettingsInternal()
		{
			// bring all of the controls on the form in synch with the state of the
			// underlying PreferenceSettings object
			base.SaveSettingsInternal();

			SYDAVIAPreferences.SYDAVIA.SinglePatientOnScreen = checkBoxSinglePatientOnScreen.Checked;

			SYDAVIAPreferences.SYDAVIA.UseNavigator = checkBoxNavigator.Checked;

			// If no format button is checked, ImageFormat keeps its previous value.
			if (radioButtonSYDAVIA.Checked)
			{ SYDAVIAPreferences.SYDAVIA.ImageFormat = DataLayer.FileFormat.Dex; }
			else if (radioButtonDICOM.Checked)
			{ SYDAVIAPreferences.SYDAVIA.ImageFormat = DataLayer.FileFormat.Dicom; }
			else if (radioButtonTIFF.Checked)
			{ SYDAVIAPreferences.SYDAVIA.ImageFormat = DataLayer.FileFormat.Tif; }

			SYDAVIAPreferences.SYDAVIA.IntraoralGraySize = (int)numericUpDownIntraoralGraySize.Value;
			SYDAVIAPreferences.SYDAVIA.ExtraoralGraySize = (int)numericUpDownExtraoralGraySize.Value;
			SYDAVIAPreferences.SYDAVIA.IntraoralColorSize = (int)numericUpDownIntraoralColorSize.Value;
			SYDAVIAPreferences.SYDAVIA.ExtraoralColorSize = (int)numericUpDownExtraoralColorSize.Value;

			SYDAVIAPreferences.SYDAVIA.MaximumDexImageThumbnails = (int)_numericUpDownHideImagesExceeding.Value;
			SYDAVIAPreferences.SYDAVIA.MaximumDexMovieThumbnails = (int)_numericUpDownHideMoviesExceeding.Value;

			SYDAVIAPreferences.SYDAVIA.FiveAnteriorFMX = checkBoxFiveAnteriorFMX.Checked;

			SYDAVIAPreferences.SYDAVIA.FlippedView = _checkBoxFlippedView.Checked;

			// When the limit box is unchecked, 0 is stored whatever the spin box shows, keeping 0
			// as the "no limit" value that loading relies on.
			SYDAVIAPreferences.SYDAVIA.ShownBitewingSeries = (checkBoxLimitShownBWSeries.Checked)
				? (int)numericUpDownShownBWSeries.Value : 0;

			SYDAVIAPreferences.SYDAVIA.DEXrayBackgroundColor = _buttonDEXrayBackgroundColor.BackColor;

			SYDAVIAPreferences.SYDAVIA.DEXimageBackgroundColor = _buttonDEXimageBackgroundColor.BackColor;

			SYDAVIAPreferences.SYDAVIA.Initials = _maskedTextBoxInitials.Text;
		}

		#endregion // PreferencePanelBase methods implementation

		#region Control event handlers

		/// <summary>
		/// Every checkbox on the panel shares this handler, so the bitewing spin box enable state
		/// is refreshed on any checkbox change, including those made while loading.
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
		/// Typing into a spin box does not raise ValueChanged until the value is committed, so
		/// keystrokes mark the panel dirty on their own. Only the size and bitewing spin boxes are
		/// wired to this handler.
		/// </summary>
		private void NumericUpDown_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!_loading)
			{ OnIsDirty(); }
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification
			= "Microsoft.CodeQuality, Microsoft.Maintainability, Microsoft.Performance, "
			+ "Microsoft.Reliability, Microsoft.Security and Microsoft.Usage analysis "
			+ "rules are either not applicable to this particular project or "
			+ "not implemented by this design.")]
		private void _buttonBackgroundColor_Click(object sender, EventArgs e)
		{
			// The using block disposes the dialog whichever way it is closed.
			using (ColorDialog colorDialog = new ColorDialog())
			{
				// Offers these two colours as the dialog's custom colours every time it opens.
				// Each colour is converted to COLORREF because CustomColors takes ints in that
				// format, not ARGB values.
				colorDialog.CustomColors = new int[] { ColorToColorref
					(System.Drawing.Color.FromArgb(0, 88, 64)), ColorToColorref
					(System.Drawing.Color.FromArgb(0, 0, 80)) };
				// Both background colour buttons share this handler, so the sender decides which
				// colour is edited. Assigning BackColor raises BackColorChanged, which is what
				// marks the panel dirty.
				colorDialog.Color = (sender as Button).BackColor;
				// On Cancel the button colour, and so the dirty state, is left unchanged.
				if (colorDialog.ShowDialog(this) == DialogResult.OK)
				{ (sender as Button).BackColor = colorDialog.Color; }
			}
		}

		private static int ColorToColorref(System.Drawing.Color clr)
		{
			// Packs the colour into the Win32 COLORREF layout (red in the low byte, then green,
			// then blue) that ColorDialog.CustomColors expects. Alpha is dropped. For example,
			// FromArgb(0, 88, 64) gives 0 + (88 << 8) + (64 << 16) = 22528 + 4194304 = 4216832.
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
			// Answering No leaves the ratios untouched.
			if (MessageBox.Show(this, Resources.StringOverviewResetWarning,
				Resources.StringWarning, MessageBoxButtons.YesNo) == DialogResult.No)
			{ return; }

			// The three ratios are written straight into the preferences here, not through
			// SaveSettingsInternal. The panel is not marked dirty, and the reset is not undone by
			// cancelling the panel.
			SYDAVIAPreferences.SYDAVIA.OverviewGrayColorRatio = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "OverviewGrayColorRatio");

			SYDAVIAPreferences.SYDAVIA.OverviewGrayGrayRatio = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "OverviewGrayGrayRatio");

			SYDAVIAPreferences.SYDAVIA.OverviewColorColorRatio = (int)SYDAVIAPreferences.GetSettingsDefault
				(typeof(SYDAVIASection), "OverviewColorColorRatio");

			// Confirms the reset only after all three ratios have been written.
			MessageBox.Show(this, Resources.StringOverviewPanelReset);
		}

		#endregion // Control event handlers
	}
}
