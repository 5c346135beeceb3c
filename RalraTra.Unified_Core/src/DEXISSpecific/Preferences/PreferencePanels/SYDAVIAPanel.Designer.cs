namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
	partial class SYDAVIAPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SYDAVIAPanel));
			this.checkBoxSinglePatientOnScreen = new System.Windows.Forms.CheckBox();
			this.labelIntraoralGraySize = new System.Windows.Forms.Label();
			this.numericUpDownIntraoralGraySize = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownExtraoralGraySize = new System.Windows.Forms.NumericUpDown();
			this.labelExtraoralGraySize = new System.Windows.Forms.Label();
			this.numericUpDownIntraoralColorSize = new System.Windows.Forms.NumericUpDown();
			this.labelIntraoralColorSize = new System.Windows.Forms.Label();
			this.numericUpDownExtraoralColorSize = new System.Windows.Forms.NumericUpDown();
			this.labelExtraoralColorSize = new System.Windows.Forms.Label();
			this.checkBoxNavigator = new System.Windows.Forms.CheckBox();
			this.labelShowBWSeries = new System.Windows.Forms.Label();
			this.numericUpDownShownBWSeries = new System.Windows.Forms.NumericUpDown();
			this.checkBoxLimitShownBWSeries = new System.Windows.Forms.CheckBox();
			this.checkBoxFiveAnteriorFMX = new System.Windows.Forms.CheckBox();
			this.radioButtonSYDAVIA = new System.Windows.Forms.RadioButton();
			this.radioButtonDICOM = new System.Windows.Forms.RadioButton();
			this.radioButtonTIFF = new System.Windows.Forms.RadioButton();
			this.labelImageFormat = new System.Windows.Forms.Label();
			this._checkBoxFlippedView = new System.Windows.Forms.CheckBox();
			this._numericUpDownHideMoviesExceeding = new System.Windows.Forms.NumericUpDown();
			this._labelHideMoviesExceeding = new System.Windows.Forms.Label();
			this._numericUpDownHideImagesExceeding = new System.Windows.Forms.NumericUpDown();
			this._labelHideImagesExceeding = new System.Windows.Forms.Label();
			this._buttonDEXrayBackgroundColor = new System.Windows.Forms.Button();
			this._buttonDEXimageBackgroundColor = new System.Windows.Forms.Button();
			this._labelDEXrayBackgroundColor = new System.Windows.Forms.Label();
			this._labelDEXimageBackgroundColor = new System.Windows.Forms.Label();
			this._labelInitials = new System.Windows.Forms.Label();
			this._maskedTextBoxInitials = new System.Windows.Forms.MaskedTextBox();
			this.PreferencePanelsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
			this._buttonResetOverview = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntraoralGraySize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownExtraoralGraySize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntraoralColorSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownExtraoralColorSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownShownBWSeries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownHideMoviesExceeding)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownHideImagesExceeding)).BeginInit();
			this.SuspendLayout();
			// 
			// panelContainer
			// 
			this.panelContainer.AccessibleDescription = null;
			this.panelContainer.AccessibleName = null;
			resources.ApplyResources(this.panelContainer, "panelContainer");
			this.panelContainer.BackgroundImage = null;
			this.panelContainer.Controls.Add(this._buttonResetOverview);
			this.panelContainer.Controls.Add(this._maskedTextBoxInitials);
			this.panelContainer.Controls.Add(this._labelInitials);
			this.panelContainer.Controls.Add(this._labelDEXimageBackgroundColor);
			this.panelContainer.Controls.Add(this._labelDEXrayBackgroundColor);
			this.panelContainer.Controls.Add(this._buttonDEXimageBackgroundColor);
			this.panelContainer.Controls.Add(this._buttonDEXrayBackgroundColor);
			this.panelContainer.Controls.Add(this._numericUpDownHideMoviesExceeding);
			this.panelContainer.Controls.Add(this._labelHideMoviesExceeding);
			this.panelContainer.Controls.Add(this._numericUpDownHideImagesExceeding);
			this.panelContainer.Controls.Add(this._labelHideImagesExceeding);
			this.panelContainer.Controls.Add(this._checkBoxFlippedView);
			this.panelContainer.Controls.Add(this.labelImageFormat);
			this.panelContainer.Controls.Add(this.radioButtonTIFF);
			this.panelContainer.Controls.Add(this.radioButtonDICOM);
			this.panelContainer.Controls.Add(this.radioButtonSYDAVIA);
			this.panelContainer.Controls.Add(this.labelShowBWSeries);
			this.panelContainer.Controls.Add(this.numericUpDownShownBWSeries);
			this.panelContainer.Controls.Add(this.checkBoxLimitShownBWSeries);
			this.panelContainer.Controls.Add(this.checkBoxFiveAnteriorFMX);
			this.panelContainer.Controls.Add(this.checkBoxNavigator);
			this.panelContainer.Controls.Add(this.numericUpDownExtraoralColorSize);
			this.panelContainer.Controls.Add(this.labelExtraoralColorSize);
			this.panelContainer.Controls.Add(this.numericUpDownIntraoralColorSize);
			this.panelContainer.Controls.Add(this.labelIntraoralColorSize);
			this.panelContainer.Controls.Add(this.numericUpDownExtraoralGraySize);
			this.panelContainer.Controls.Add(this.labelExtraoralGraySize);
			this.panelContainer.Controls.Add(this.numericUpDownIntraoralGraySize);
			this.panelContainer.Controls.Add(this.labelIntraoralGraySize);
			this.panelContainer.Controls.Add(this.checkBoxSinglePatientOnScreen);
			this.panelContainer.Font = null;
			this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, null);
			this.toolTip.SetToolTip(this.panelContainer, resources.GetString("panelContainer.ToolTip"));
			// 
			// labelName
			// 
			this.labelName.AccessibleDescription = null;
			this.labelName.AccessibleName = null;
			resources.ApplyResources(this.labelName, "labelName");
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
			// 
			// checkBoxSinglePatientOnScreen
			// 
			this.checkBoxSinglePatientOnScreen.AccessibleDescription = null;
			this.checkBoxSinglePatientOnScreen.AccessibleName = null;
			resources.ApplyResources(this.checkBoxSinglePatientOnScreen, "checkBoxSinglePatientOnScreen");
			this.checkBoxSinglePatientOnScreen.BackgroundImage = null;
			this.checkBoxSinglePatientOnScreen.Font = null;
			this.checkBoxSinglePatientOnScreen.Name = "checkBoxSinglePatientOnScreen";
			this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxSinglePatientOnScreen, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.checkBoxSinglePatientOnScreen, resources.GetString("checkBoxSinglePatientOnScreen.ToolTip"));
			this.checkBoxSinglePatientOnScreen.UseVisualStyleBackColor = true;
			this.checkBoxSinglePatientOnScreen.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// labelIntraoralGraySize
			// 
			this.labelIntraoralGraySize.AccessibleDescription = null;
			this.labelIntraoralGraySize.AccessibleName = null;
			resources.ApplyResources(this.labelIntraoralGraySize, "labelIntraoralGraySize");
			this.labelIntraoralGraySize.Font = null;
			this.labelIntraoralGraySize.Name = "labelIntraoralGraySize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelIntraoralGraySize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.labelIntraoralGraySize, resources.GetString("labelIntraoralGraySize.ToolTip"));
			// 
			// numericUpDownIntraoralGraySize
			// 
			this.numericUpDownIntraoralGraySize.AccessibleDescription = null;
			this.numericUpDownIntraoralGraySize.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownIntraoralGraySize, "numericUpDownIntraoralGraySize");
			this.numericUpDownIntraoralGraySize.Font = null;
			this.numericUpDownIntraoralGraySize.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownIntraoralGraySize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownIntraoralGraySize.Name = "numericUpDownIntraoralGraySize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.numericUpDownIntraoralGraySize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.numericUpDownIntraoralGraySize, resources.GetString("numericUpDownIntraoralGraySize.ToolTip"));
			this.numericUpDownIntraoralGraySize.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownIntraoralGraySize.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			this.numericUpDownIntraoralGraySize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
			// 
			// numericUpDownExtraoralGraySize
			// 
			this.numericUpDownExtraoralGraySize.AccessibleDescription = null;
			this.numericUpDownExtraoralGraySize.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownExtraoralGraySize, "numericUpDownExtraoralGraySize");
			this.numericUpDownExtraoralGraySize.Font = null;
			this.numericUpDownExtraoralGraySize.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownExtraoralGraySize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownExtraoralGraySize.Name = "numericUpDownExtraoralGraySize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.numericUpDownExtraoralGraySize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.numericUpDownExtraoralGraySize, resources.GetString("numericUpDownExtraoralGraySize.ToolTip"));
			this.numericUpDownExtraoralGraySize.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownExtraoralGraySize.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			this.numericUpDownExtraoralGraySize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
			// 
			// labelExtraoralGraySize
			// 
			this.labelExtraoralGraySize.AccessibleDescription = null;
			this.labelExtraoralGraySize.AccessibleName = null;
			resources.ApplyResources(this.labelExtraoralGraySize, "labelExtraoralGraySize");
			this.labelExtraoralGraySize.Font = null;
			this.labelExtraoralGraySize.Name = "labelExtraoralGraySize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelExtraoralGraySize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.labelExtraoralGraySize, resources.GetString("labelExtraoralGraySize.ToolTip"));
			// 
			// numericUpDownIntraoralColorSize
			// 
			this.numericUpDownIntraoralColorSize.AccessibleDescription = null;
			this.numericUpDownIntraoralColorSize.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownIntraoralColorSize, "numericUpDownIntraoralColorSize");
			this.numericUpDownIntraoralColorSize.Font = null;
			this.numericUpDownIntraoralColorSize.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownIntraoralColorSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownIntraoralColorSize.Name = "numericUpDownIntraoralColorSize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.numericUpDownIntraoralColorSize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.numericUpDownIntraoralColorSize, resources.GetString("numericUpDownIntraoralColorSize.ToolTip"));
			this.numericUpDownIntraoralColorSize.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownIntraoralColorSize.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			this.numericUpDownIntraoralColorSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
			// 
			// labelIntraoralColorSize
			// 
			this.labelIntraoralColorSize.AccessibleDescription = null;
			this.labelIntraoralColorSize.AccessibleName = null;
			resources.ApplyResources(this.labelIntraoralColorSize, "labelIntraoralColorSize");
			this.labelIntraoralColorSize.Font = null;
			this.labelIntraoralColorSize.Name = "labelIntraoralColorSize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelIntraoralColorSize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.labelIntraoralColorSize, resources.GetString("labelIntraoralColorSize.ToolTip"));
			// 
			// numericUpDownExtraoralColorSize
			// 
			this.numericUpDownExtraoralColorSize.AccessibleDescription = null;
			this.numericUpDownExtraoralColorSize.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownExtraoralColorSize, "numericUpDownExtraoralColorSize");
			this.numericUpDownExtraoralColorSize.Font = null;
			this.numericUpDownExtraoralColorSize.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownExtraoralColorSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownExtraoralColorSize.Name = "numericUpDownExtraoralColorSize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.numericUpDownExtraoralColorSize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.numericUpDownExtraoralColorSize, resources.GetString("numericUpDownExtraoralColorSize.ToolTip"));
			this.numericUpDownExtraoralColorSize.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.numericUpDownExtraoralColorSize.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			this.numericUpDownExtraoralColorSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
			// 
			// labelExtraoralColorSize
			// 
			this.labelExtraoralColorSize.AccessibleDescription = null;
			this.labelExtraoralColorSize.AccessibleName = null;
			resources.ApplyResources(this.labelExtraoralColorSize, "labelExtraoralColorSize");
			this.labelExtraoralColorSize.Font = null;
			this.labelExtraoralColorSize.Name = "labelExtraoralColorSize";
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelExtraoralColorSize, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.labelExtraoralColorSize, resources.GetString("labelExtraoralColorSize.ToolTip"));
			// 
			// checkBoxNavigator
			// 
			this.checkBoxNavigator.AccessibleDescription = null;
			this.checkBoxNavigator.AccessibleName = null;
			resources.ApplyResources(this.checkBoxNavigator, "checkBoxNavigator");
			this.checkBoxNavigator.BackgroundImage = null;
			this.checkBoxNavigator.Font = null;
			this.checkBoxNavigator.Name = "checkBoxNavigator";
			this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxNavigator, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.checkBoxNavigator, resources.GetString("checkBoxNavigator.ToolTip"));
			this.checkBoxNavigator.UseVisualStyleBackColor = true;
			this.checkBoxNavigator.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// labelShowBWSeries
			// 
			this.labelShowBWSeries.AccessibleDescription = null;
			this.labelShowBWSeries.AccessibleName = null;
			resources.ApplyResources(this.labelShowBWSeries, "labelShowBWSeries");
			this.labelShowBWSeries.Font = null;
			this.labelShowBWSeries.Name = "labelShowBWSeries";
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelShowBWSeries, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.labelShowBWSeries, resources.GetString("labelShowBWSeries.ToolTip"));
			// 
			// numericUpDownShownBWSeries
			// 
			this.numericUpDownShownBWSeries.AccessibleDescription = null;
			this.numericUpDownShownBWSeries.AccessibleName = null;
			resources.ApplyResources(this.numericUpDownShownBWSeries, "numericUpDownShownBWSeries");
			this.numericUpDownShownBWSeries.Font = null;
			this.numericUpDownShownBWSeries.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.numericUpDownShownBWSeries.Name = "numericUpDownShownBWSeries";
			this.PreferencePanelsHelp.SetPDFBookmark(this.numericUpDownShownBWSeries, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.numericUpDownShownBWSeries, resources.GetString("numericUpDownShownBWSeries.ToolTip"));
			this.numericUpDownShownBWSeries.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			this.numericUpDownShownBWSeries.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDown_KeyPress);
			// 
			// checkBoxLimitShownBWSeries
			// 
			this.checkBoxLimitShownBWSeries.AccessibleDescription = null;
			this.checkBoxLimitShownBWSeries.AccessibleName = null;
			resources.ApplyResources(this.checkBoxLimitShownBWSeries, "checkBoxLimitShownBWSeries");
			this.checkBoxLimitShownBWSeries.BackgroundImage = null;
			this.checkBoxLimitShownBWSeries.Font = null;
			this.checkBoxLimitShownBWSeries.Name = "checkBoxLimitShownBWSeries";
			this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxLimitShownBWSeries, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.checkBoxLimitShownBWSeries, resources.GetString("checkBoxLimitShownBWSeries.ToolTip"));
			this.checkBoxLimitShownBWSeries.UseVisualStyleBackColor = true;
			this.checkBoxLimitShownBWSeries.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// checkBoxFiveAnteriorFMX
			// 
			this.checkBoxFiveAnteriorFMX.AccessibleDescription = null;
			this.checkBoxFiveAnteriorFMX.AccessibleName = null;
			resources.ApplyResources(this.checkBoxFiveAnteriorFMX, "checkBoxFiveAnteriorFMX");
			this.checkBoxFiveAnteriorFMX.BackgroundImage = null;
			this.checkBoxFiveAnteriorFMX.Font = null;
			this.checkBoxFiveAnteriorFMX.Name = "checkBoxFiveAnteriorFMX";
			this.PreferencePanelsHelp.SetPDFBookmark(this.checkBoxFiveAnteriorFMX, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.checkBoxFiveAnteriorFMX, resources.GetString("checkBoxFiveAnteriorFMX.ToolTip"));
			this.checkBoxFiveAnteriorFMX.UseVisualStyleBackColor = true;
			this.checkBoxFiveAnteriorFMX.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// radioButtonSYDAVIA
			// 
			this.radioButtonSYDAVIA.AccessibleDescription = null;
			this.radioButtonSYDAVIA.AccessibleName = null;
			resources.ApplyResources(this.radioButtonSYDAVIA, "radioButtonSYDAVIA");
			this.radioButtonSYDAVIA.BackgroundImage = null;
			this.radioButtonSYDAVIA.Font = null;
			this.radioButtonSYDAVIA.Name = "radioButtonSYDAVIA";
			this.PreferencePanelsHelp.SetPDFBookmark(this.radioButtonSYDAVIA, "SYDAVIAPanel");
			this.radioButtonSYDAVIA.TabStop = true;
			this.toolTip.SetToolTip(this.radioButtonSYDAVIA, resources.GetString("radioButtonSYDAVIA.ToolTip"));
			this.radioButtonSYDAVIA.UseVisualStyleBackColor = true;
			this.radioButtonSYDAVIA.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// radioButtonDICOM
			// 
			this.radioButtonDICOM.AccessibleDescription = null;
			this.radioButtonDICOM.AccessibleName = null;
			resources.ApplyResources(this.radioButtonDICOM, "radioButtonDICOM");
			this.radioButtonDICOM.BackgroundImage = null;
			this.radioButtonDICOM.Font = null;
			this.radioButtonDICOM.Name = "radioButtonDICOM";
			this.PreferencePanelsHelp.SetPDFBookmark(this.radioButtonDICOM, "SYDAVIAPanel");
			this.radioButtonDICOM.TabStop = true;
			this.toolTip.SetToolTip(this.radioButtonDICOM, resources.GetString("radioButtonDICOM.ToolTip"));
			this.radioButtonDICOM.UseVisualStyleBackColor = true;
			this.radioButtonDICOM.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// radioButtonTIFF
			// 
			this.radioButtonTIFF.AccessibleDescription = null;
			this.radioButtonTIFF.AccessibleName = null;
			resources.ApplyResources(this.radioButtonTIFF, "radioButtonTIFF");
			this.radioButtonTIFF.BackgroundImage = null;
			this.radioButtonTIFF.Font = null;
			this.radioButtonTIFF.Name = "radioButtonTIFF";
			this.PreferencePanelsHelp.SetPDFBookmark(this.radioButtonTIFF, "SYDAVIAPanel");
			this.radioButtonTIFF.TabStop = true;
			this.toolTip.SetToolTip(this.radioButtonTIFF, resources.GetString("radioButtonTIFF.ToolTip"));
			this.radioButtonTIFF.UseVisualStyleBackColor = true;
			this.radioButtonTIFF.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
			// 
			// labelImageFormat
			// 
			this.labelImageFormat.AccessibleDescription = null;
			this.labelImageFormat.AccessibleName = null;
			resources.ApplyResources(this.labelImageFormat, "labelImageFormat");
			this.labelImageFormat.Font = null;
			this.labelImageFormat.Name = "labelImageFormat";
			this.PreferencePanelsHelp.SetPDFBookmark(this.labelImageFormat, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this.labelImageFormat, resources.GetString("labelImageFormat.ToolTip"));
			// 
			// _checkBoxFlippedView
			// 
			this._checkBoxFlippedView.AccessibleDescription = null;
			this._checkBoxFlippedView.AccessibleName = null;
			resources.ApplyResources(this._checkBoxFlippedView, "_checkBoxFlippedView");
			this._checkBoxFlippedView.BackgroundImage = null;
			this._checkBoxFlippedView.Font = null;
			this._checkBoxFlippedView.Name = "_checkBoxFlippedView";
			this.PreferencePanelsHelp.SetPDFBookmark(this._checkBoxFlippedView, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._checkBoxFlippedView, resources.GetString("_checkBoxFlippedView.ToolTip"));
			this._checkBoxFlippedView.UseVisualStyleBackColor = true;
			this._checkBoxFlippedView.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			// 
			// _numericUpDownHideMoviesExceeding
			// 
			this._numericUpDownHideMoviesExceeding.AccessibleDescription = null;
			this._numericUpDownHideMoviesExceeding.AccessibleName = null;
			resources.ApplyResources(this._numericUpDownHideMoviesExceeding, "_numericUpDownHideMoviesExceeding");
			this._numericUpDownHideMoviesExceeding.Font = null;
			this._numericUpDownHideMoviesExceeding.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this._numericUpDownHideMoviesExceeding.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this._numericUpDownHideMoviesExceeding.Name = "_numericUpDownHideMoviesExceeding";
			this.PreferencePanelsHelp.SetPDFBookmark(this._numericUpDownHideMoviesExceeding, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._numericUpDownHideMoviesExceeding, resources.GetString("_numericUpDownHideMoviesExceeding.ToolTip"));
			this._numericUpDownHideMoviesExceeding.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this._numericUpDownHideMoviesExceeding.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			// 
			// _labelHideMoviesExceeding
			// 
			this._labelHideMoviesExceeding.AccessibleDescription = null;
			this._labelHideMoviesExceeding.AccessibleName = null;
			resources.ApplyResources(this._labelHideMoviesExceeding, "_labelHideMoviesExceeding");
			this._labelHideMoviesExceeding.Font = null;
			this._labelHideMoviesExceeding.Name = "_labelHideMoviesExceeding";
			this.PreferencePanelsHelp.SetPDFBookmark(this._labelHideMoviesExceeding, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._labelHideMoviesExceeding, resources.GetString("_labelHideMoviesExceeding.ToolTip"));
			// 
			// _numericUpDownHideImagesExceeding
			// 
			this._numericUpDownHideImagesExceeding.AccessibleDescription = null;
			this._numericUpDownHideImagesExceeding.AccessibleName = null;
			resources.ApplyResources(this._numericUpDownHideImagesExceeding, "_numericUpDownHideImagesExceeding");
			this._numericUpDownHideImagesExceeding.Font = null;
			this._numericUpDownHideImagesExceeding.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this._numericUpDownHideImagesExceeding.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this._numericUpDownHideImagesExceeding.Name = "_numericUpDownHideImagesExceeding";
			this.PreferencePanelsHelp.SetPDFBookmark(this._numericUpDownHideImagesExceeding, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._numericUpDownHideImagesExceeding, resources.GetString("_numericUpDownHideImagesExceeding.ToolTip"));
			this._numericUpDownHideImagesExceeding.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this._numericUpDownHideImagesExceeding.ValueChanged += new System.EventHandler(this.NumericUpDown_ValueChanged);
			// 
			// _labelHideImagesExceeding
			// 
			this._labelHideImagesExceeding.AccessibleDescription = null;
			this._labelHideImagesExceeding.AccessibleName = null;
			resources.ApplyResources(this._labelHideImagesExceeding, "_labelHideImagesExceeding");
			this._labelHideImagesExceeding.Font = null;
			this._labelHideImagesExceeding.Name = "_labelHideImagesExceeding";
			this.PreferencePanelsHelp.SetPDFBookmark(this._labelHideImagesExceeding, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._labelHideImagesExceeding, resources.GetString("_labelHideImagesExceeding.ToolTip"));
			// 
			// _buttonDEXrayBackgroundColor
			// 
			this._buttonDEXrayBackgroundColor.AccessibleDescription = null;
			this._buttonDEXrayBackgroundColor.AccessibleName = null;
			resources.ApplyResources(this._buttonDEXrayBackgroundColor, "_buttonDEXrayBackgroundColor");
			this._buttonDEXrayBackgroundColor.BackgroundImage = null;
			this._buttonDEXrayBackgroundColor.Font = null;
			this._buttonDEXrayBackgroundColor.Name = "_buttonDEXrayBackgroundColor";
			this.PreferencePanelsHelp.SetPDFBookmark(this._buttonDEXrayBackgroundColor, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._buttonDEXrayBackgroundColor, resources.GetString("_buttonDEXrayBackgroundColor.ToolTip"));
			this._buttonDEXrayBackgroundColor.UseVisualStyleBackColor = true;
			this._buttonDEXrayBackgroundColor.BackColorChanged += new System.EventHandler(this._buttonBackgroundColor_BackColorChanged);
			this._buttonDEXrayBackgroundColor.Click += new System.EventHandler(this._buttonBackgroundColor_Click);
			// 
			// _buttonDEXimageBackgroundColor
			// 
			this._buttonDEXimageBackgroundColor.AccessibleDescription = null;
			this._buttonDEXimageBackgroundColor.AccessibleName = null;
			resources.ApplyResources(this._buttonDEXimageBackgroundColor, "_buttonDEXimageBackgroundColor");
			this._buttonDEXimageBackgroundColor.BackgroundImage = null;
			this._buttonDEXimageBackgroundColor.Font = null;
			this._buttonDEXimageBackgroundColor.Name = "_buttonDEXimageBackgroundColor";
			this.PreferencePanelsHelp.SetPDFBookmark(this._buttonDEXimageBackgroundColor, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._buttonDEXimageBackgroundColor, resources.GetString("_buttonDEXimageBackgroundColor.ToolTip"));
			this._buttonDEXimageBackgroundColor.UseVisualStyleBackColor = true;
			this._buttonDEXimageBackgroundColor.BackColorChanged += new System.EventHandler(this._buttonBackgroundColor_BackColorChanged);
			this._buttonDEXimageBackgroundColor.Click += new System.EventHandler(this._buttonBackgroundColor_Click);
			// 
			// _labelDEXrayBackgroundColor
			// 
			this._labelDEXrayBackgroundColor.AccessibleDescription = null;
			this._labelDEXrayBackgroundColor.AccessibleName = null;
			resources.ApplyResources(this._labelDEXrayBackgroundColor, "_labelDEXrayBackgroundColor");
			this._labelDEXrayBackgroundColor.Font = null;
			this._labelDEXrayBackgroundColor.Name = "_labelDEXrayBackgroundColor";
			this.PreferencePanelsHelp.SetPDFBookmark(this._labelDEXrayBackgroundColor, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._labelDEXrayBackgroundColor, resources.GetString("_labelDEXrayBackgroundColor.ToolTip"));
			// 
			// _labelDEXimageBackgroundColor
			// 
			this._labelDEXimageBackgroundColor.AccessibleDescription = null;
			this._labelDEXimageBackgroundColor.AccessibleName = null;
			resources.ApplyResources(this._labelDEXimageBackgroundColor, "_labelDEXimageBackgroundColor");
			this._labelDEXimageBackgroundColor.Font = null;
			this._labelDEXimageBackgroundColor.Name = "_labelDEXimageBackgroundColor";
			this.PreferencePanelsHelp.SetPDFBookmark(this._labelDEXimageBackgroundColor, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._labelDEXimageBackgroundColor, resources.GetString("_labelDEXimageBackgroundColor.ToolTip"));
			// 
			// _labelInitials
			// 
			this._labelInitials.AccessibleDescription = null;
			this._labelInitials.AccessibleName = null;
			resources.ApplyResources(this._labelInitials, "_labelInitials");
			this._labelInitials.Font = null;
			this._labelInitials.Name = "_labelInitials";
			this.PreferencePanelsHelp.SetPDFBookmark(this._labelInitials, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._labelInitials, resources.GetString("_labelInitials.ToolTip"));
			// 
			// _maskedTextBoxInitials
			// 
			this._maskedTextBoxInitials.AccessibleDescription = null;
			this._maskedTextBoxInitials.AccessibleName = null;
			resources.ApplyResources(this._maskedTextBoxInitials, "_maskedTextBoxInitials");
			this._maskedTextBoxInitials.BackgroundImage = null;
			this._maskedTextBoxInitials.Font = null;
			this._maskedTextBoxInitials.Name = "_maskedTextBoxInitials";
			this.PreferencePanelsHelp.SetPDFBookmark(this._maskedTextBoxInitials, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._maskedTextBoxInitials, resources.GetString("_maskedTextBoxInitials.ToolTip"));
			this._maskedTextBoxInitials.TextChanged += new System.EventHandler(this._maskedTextBox_TextChanged);
			// 
			// _buttonResetOverview
			// 
			this._buttonResetOverview.AccessibleDescription = null;
			this._buttonResetOverview.AccessibleName = null;
			resources.ApplyResources(this._buttonResetOverview, "_buttonResetOverview");
			this._buttonResetOverview.BackgroundImage = null;
			this._buttonResetOverview.Font = null;
			this._buttonResetOverview.Name = "_buttonResetOverview";
			this.PreferencePanelsHelp.SetPDFBookmark(this._buttonResetOverview, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this._buttonResetOverview, resources.GetString("_buttonResetOverview.ToolTip"));
			this._buttonResetOverview.UseVisualStyleBackColor = true;
			this._buttonResetOverview.Click += new System.EventHandler(this._buttonResetOverview_Click);
			// 
			// toolTip
			// 
			this.toolTip.IsBalloon = true;
			// 
			// SYDAVIAPanel
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Font = null;
			this.Name = "SYDAVIAPanel";
			this.PreferencePanelsHelp.SetPDFBookmark(this, "SYDAVIAPanel");
			this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.panelContainer.ResumeLayout(false);
			this.panelContainer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntraoralGraySize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownExtraoralGraySize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownIntraoralColorSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownExtraoralColorSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownShownBWSeries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownHideMoviesExceeding)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numericUpDownHideImagesExceeding)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.CheckBox checkBoxSinglePatientOnScreen;
		private System.Windows.Forms.NumericUpDown numericUpDownIntraoralGraySize;
		private System.Windows.Forms.Label labelIntraoralGraySize;
		private System.Windows.Forms.NumericUpDown numericUpDownExtraoralColorSize;
		private System.Windows.Forms.Label labelExtraoralColorSize;
		private System.Windows.Forms.NumericUpDown numericUpDownIntraoralColorSize;
		private System.Windows.Forms.Label labelIntraoralColorSize;
		private System.Windows.Forms.NumericUpDown numericUpDownExtraoralGraySize;
		private System.Windows.Forms.Label labelExtraoralGraySize;
		private System.Windows.Forms.CheckBox checkBoxNavigator;
		private System.Windows.Forms.Label labelShowBWSeries;
		private System.Windows.Forms.NumericUpDown numericUpDownShownBWSeries;
		private System.Windows.Forms.CheckBox checkBoxLimitShownBWSeries;
		private System.Windows.Forms.CheckBox checkBoxFiveAnteriorFMX;
		private System.Windows.Forms.RadioButton radioButtonTIFF;
		private System.Windows.Forms.RadioButton radioButtonDICOM;
		private System.Windows.Forms.RadioButton radioButtonSYDAVIA;
		private System.Windows.Forms.Label labelImageFormat;
		private System.Windows.Forms.CheckBox _checkBoxFlippedView;
		private System.Windows.Forms.NumericUpDown _numericUpDownHideMoviesExceeding;
		private System.Windows.Forms.Label _labelHideMoviesExceeding;
		private System.Windows.Forms.NumericUpDown _numericUpDownHideImagesExceeding;
		private System.Windows.Forms.Label _labelHideImagesExceeding;
		private System.Windows.Forms.Label _labelDEXimageBackgroundColor;
		private System.Windows.Forms.Label _labelDEXrayBackgroundColor;
		private System.Windows.Forms.Button _buttonDEXimageBackgroundColor;
		private System.Windows.Forms.Button _buttonDEXrayBackgroundColor;
		private System.Windows.Forms.MaskedTextBox _maskedTextBoxInitials;
		private System.Windows.Forms.Label _labelInitials;
		private DEXISSpecific.Help.PDFHelpProvider PreferencePanelsHelp;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Button _buttonResetOverview;
	}
}
