/*
 * Loads the record-measurement flags and the RC file length from DEXISPreferences.XrayAcquisition
 * into a combo box and a numeric control, lets the user edit them, and writes them back on save.
 * The base class's _loading flag is shared state: both change handlers call OnIsDirty only when it
 * is false, so programmatic fills during loading do not count as edits. The combo box's item order
 * is the contract between loading and saving, because only its index is used to choose which flag
 * values to store.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific;
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
	/// <summary>
	/// Maps one three-entry combo box onto two stored flags (RecordSimpleMeasurements,
	/// RecordCanalMeasurements) and edits the default LengthOfRcFile.
	/// </summary>
	public class MeasurementImplantPanel : PreferencePanelBase
	{
		#region child controls
		/// <summary>
		/// Holds the stored length in the range 0 to 99.5; Minimum keeps the NumericUpDown default
		/// of 0, so a stored negative length would also throw on load.
		/// </summary>
		private NumericUpDown _numericUpDownLengthOfRcFile;
		private Label _labelLengthOfRcFile;
		private Label _labelRecordMeasurements;
		/// <summary>
		/// DropDownList style allows picking only one of the three entries, with no free text, so
		/// SelectedIndex is the only value that matters on save.
		/// </summary>
		private ComboBox _comboBoxRecordMeasurements;
		private Help.PDFHelpProvider PreferencePanelsHelp;
		private Label label1;
		private ToolTip toolTip;
		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementImplantPanel));
			this._numericUpDownLengthOfRcFile = new System.Windows.Forms.NumericUpDown();
			this._labelLengthOfRcFile = new System.Windows.Forms.Label();
			this._labelRecordMeasurements = new System.Windows.Forms.Label();
			this._comboBoxRecordMeasurements = new System.Windows.Forms.ComboBox();
			this.PreferencePanelsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
			this.label1 = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownLengthOfRcFile)).BeginInit();
			this.SuspendLayout();
			// 
			// panelContainer
			// 
			this.panelContainer.AccessibleDescription = null;
			this.panelContainer.AccessibleName = null;
			resources.ApplyResources(this.panelContainer, "panelContainer");
			this.panelContainer.BackgroundImage = null;
			this.panelContainer.Controls.Add(this.label1);
			this.panelContainer.Controls.Add(this._numericUpDownLengthOfRcFile);
			this.panelContainer.Controls.Add(this._labelLengthOfRcFile);
			this.panelContainer.Controls.Add(this._labelRecordMeasurements);
			this.panelContainer.Controls.Add(this._comboBoxRecordMeasurements);
			this.panelContainer.Font = null;
			this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this.panelContainer, resources.GetString("panelContainer.ToolTip"));
			// 
			// labelName
			// 
			this.labelName.AccessibleDescription = null;
			this.labelName.AccessibleName = null;
			resources.ApplyResources(this.labelName, "labelName");
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
			// 
			// _numericUpDownLengthOfRcFile
			// 
			this._numericUpDownLengthOfRcFile.AccessibleDescription = null;
			this._numericUpDownLengthOfRcFile.AccessibleName = null;
			resources.ApplyResources(this._numericUpDownLengthOfRcFile, "_numericUpDownLengthOfRcFile");
			this._numericUpDownLengthOfRcFile.DecimalPlaces = 1;
			this._numericUpDownLengthOfRcFile.Font = null;
			this._numericUpDownLengthOfRcFile.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			this._numericUpDownLengthOfRcFile.Maximum = new decimal(new int[] {
            995,
            0,
            0,
            65536});
			this._numericUpDownLengthOfRcFile.Name = "_numericUpDownLengthOfRcFile";
			this.PreferencePanelsHelp.SetPDFBookmark(this._numericUpDownLengthOfRcFile, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this._numericUpDownLengthOfRcFile, resources.GetString("_numericUpDownLengthOfRcFile.ToolTip"));
			this._numericUpDownLengthOfRcFile.ValueChanged += new System.EventHandler(this._numericUpDownLengthOfRcFile_ValueChanged);
			// 
			// _labelLengthOfRcFile
			// 
			this._labelLengthOfRcFile.AccessibleDescription = null;
			this._labelLengthOfRcFile.AccessibleName = null;
			resources.ApplyResources(this._labelLengthOfRcFile, "_labelLengthOfRcFile");
			this._labelLengthOfRcFile.Font = null;
			this._labelLengthOfRcFile.Name = "_labelLengthOfRcFile";
			this.PreferencePanelsHelp.SetPDFBookmark(this._labelLengthOfRcFile, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this._labelLengthOfRcFile, resources.GetString("_labelLengthOfRcFile.ToolTip"));
			// 
			// _labelRecordMeasurements
			// 
			this._labelRecordMeasurements.AccessibleDescription = null;
			this._labelRecordMeasurements.AccessibleName = null;
			resources.ApplyResources(this._labelRecordMeasurements, "_labelRecordMeasurements");
			this._labelRecordMeasurements.Font = null;
			this._labelRecordMeasurements.Name = "_labelRecordMeasurements";
			this.PreferencePanelsHelp.SetPDFBookmark(this._labelRecordMeasurements, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this._labelRecordMeasurements, resources.GetString("_labelRecordMeasurements.ToolTip"));
			// 
			// _comboBoxRecordMeasurements
			// 
			this._comboBoxRecordMeasurements.AccessibleDescription = null;
			this._comboBoxRecordMeasurements.AccessibleName = null;
			resources.ApplyResources(this._comboBoxRecordMeasurements, "_comboBoxRecordMeasurements");
			this._comboBoxRecordMeasurements.BackgroundImage = null;
			this._comboBoxRecordMeasurements.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBoxRecordMeasurements.Font = null;
			this._comboBoxRecordMeasurements.FormattingEnabled = true;
			this._comboBoxRecordMeasurements.Name = "_comboBoxRecordMeasurements";
			this.PreferencePanelsHelp.SetPDFBookmark(this._comboBoxRecordMeasurements, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this._comboBoxRecordMeasurements, resources.GetString("_comboBoxRecordMeasurements.ToolTip"));
			this._comboBoxRecordMeasurements.SelectedIndexChanged += new System.EventHandler(this.ComboBox_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.label1.Name = "label1";
			this.PreferencePanelsHelp.SetPDFBookmark(this.label1, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
			// 
			// MeasurementImplantPanel
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Font = null;
			this.Name = "MeasurementImplantPanel";
			this.PreferencePanelsHelp.SetPDFBookmark(this, "MeasurementImplantPanel");
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.panelContainer.ResumeLayout(false);
			this.panelContainer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownLengthOfRcFile)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		/// <summary>
		/// Owns the tooltip, created with this container in InitializeComponent, so Dispose
		/// releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Creates a new <see cref="MeasurementImplantPanel"/> intance.
		/// </summary>
		public MeasurementImplantPanel()
		{
			InitializeComponent();
		}

		#region overrides

		/// <summary>
		/// Override to do panel specific functionality when loading settings.
		/// </summary>
		protected override void LoadSettingsInternal()
		{
			base.LoadSettingsInternal();
            PopulateRecordMeasurementsComboBox();
            // Assigning Value throws ArgumentOutOfRangeException outside Minimum..Maximum; Maximum
            // is 99.5 (995 with scale 1) in steps of 0.5.
            _numericUpDownLengthOfRcFile.Value = DEXISPreferences.XrayAcquisition.LengthOfRcFile;
			
			// Cleared only after both controls are filled, so the change events raised while
			// filling them do not mark the panel dirty.
			_loading = false;
		}

		/// <summary>
		/// Override to do panel specific functionality when loading defaults.
		/// </summary>
		protected override void LoadDefaultsInternal()
		{
			base.LoadDefaultsInternal();
            // Needs the three items added by PopulateRecordMeasurementsComboBox; on an empty combo
            // box, index 0 is out of range and throws.
            _comboBoxRecordMeasurements.SelectedIndex = 0;
            // The default 20 lies inside the 99.5 maximum and fits the 0.5 step.
            _numericUpDownLengthOfRcFile.Value = 20;
		}

		/// <summary>
		/// Override to do panel specific functionality when saving settings.
		/// </summary>
		protected override void SaveSettingsInternal()
		{
			base.SaveSettingsInternal();
            // The length is written first and does not depend on the combo box branch below.
            DEXISPreferences.XrayAcquisition.LengthOfRcFile = _numericUpDownLengthOfRcFile.Value;
            // Any other index, such as -1 with nothing selected, leaves both flags unchanged.
            if (_comboBoxRecordMeasurements.SelectedIndex == 0)
            {
                DEXISPreferences.XrayAcquisition.RecordSimpleMeasurements = true;
                DEXISPreferences.XrayAcquisition.RecordCanalMeasurements = true;
            }
            else if (_comboBoxRecordMeasurements.SelectedIndex == 1)
            {
                DEXISPreferences.XrayAcquisition.RecordSimpleMeasurements = false;
                DEXISPreferences.XrayAcquisition.RecordCanalMeasurements = true;
            }
            else if (_comboBoxRecordMeasurements.SelectedIndex == 2)
            {
                DEXISPreferences.XrayAcquisition.RecordSimpleMeasurements = false;
                DEXISPreferences.XrayAcquisition.RecordCanalMeasurements = false;
            }
		}

		#endregion
        #region methods
        private void PopulateRecordMeasurementsComboBox()
        {
            // Item order matters: SaveSettingsInternal and LoadDefaultsInternal use the indices,
            // with 0 for all, 1 for canal only and 2 for none.
            _comboBoxRecordMeasurements.Items.Clear();
            // The order of these adds fixes the indices 0, 1 and 2 that saving and defaults depend
            // on.
            _comboBoxRecordMeasurements.Items.Add(RalraTra.Unified_Core.Properties.Resources.StringRecordMeasurementsAll);
            _comboBoxRecordMeasurements.Items.Add(RalraTra.Unified_Core.Properties.Resources.StringRecordMeasurementsCanal);
            _comboBoxRecordMeasurements.Items.Add(RalraTra.Unified_Core.Properties.Resources.StringRecordMeasurementsNone);

            // Simple on with canal off has no entry of its own, so it shows as index 2, and saving
            // then writes both flags false.
            if (DEXISPreferences.XrayAcquisition.RecordSimpleMeasurements && DEXISPreferences.XrayAcquisition.RecordCanalMeasurements)
                _comboBoxRecordMeasurements.SelectedIndex = 0;
            else if (!DEXISPreferences.XrayAcquisition.RecordSimpleMeasurements && DEXISPreferences.XrayAcquisition.RecordCanalMeasurements)
                _comboBoxRecordMeasurements.SelectedIndex = 1;
            else
                _comboBoxRecordMeasurements.SelectedIndex = 2;
        }
        #endregion

        /// <summary>
        /// Attached to SelectedIndexChanged in InitializeComponent, so it also fires while
        /// PopulateRecordMeasurementsComboBox sets the selection.
        /// </summary>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes count as edits only once loading has finished.
            if(!_loading)
                OnIsDirty();
        }

        /// <summary>
        /// Attached to ValueChanged, which fires on each load or default assignment that changes
        /// the value, whether it is set in code or by the user.
        /// </summary>
        private void _numericUpDownLengthOfRcFile_ValueChanged(object sender, EventArgs e)
        {
            if (!_loading)
                OnIsDirty();
        }
	}
}
