namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    partial class DeviceModeColorsDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceModeColorsDialog));
            this.comboBoxDeviceModes = new System.Windows.Forms.ComboBox();
            this.labelSensor = new System.Windows.Forms.Label();
            this.labelColor = new System.Windows.Forms.Label();
            this.buttonColor = new System.Windows.Forms.Button();
            this.buttonDone = new System.Windows.Forms.Button();
            this.DeviceModeColorsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // comboBoxDeviceModes
            // 
            this.comboBoxDeviceModes.AccessibleDescription = null;
            this.comboBoxDeviceModes.AccessibleName = null;
            resources.ApplyResources(this.comboBoxDeviceModes, "comboBoxDeviceModes");
            this.comboBoxDeviceModes.BackgroundImage = null;
            this.comboBoxDeviceModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDeviceModes.Font = null;
            this.comboBoxDeviceModes.FormattingEnabled = true;
            this.comboBoxDeviceModes.Name = "comboBoxDeviceModes";
            this.DeviceModeColorsHelp.SetPDFBookmark(this.comboBoxDeviceModes, "DeviceModeColorsDialog");
            this._toolTip.SetToolTip(this.comboBoxDeviceModes, resources.GetString("comboBoxDeviceModes.ToolTip"));
            this.comboBoxDeviceModes.SelectedIndexChanged += new System.EventHandler(this.ComboBoxDeviceModes_SelectedIndexChanged);
            // 
            // labelSensor
            // 
            this.labelSensor.AccessibleDescription = null;
            this.labelSensor.AccessibleName = null;
            resources.ApplyResources(this.labelSensor, "labelSensor");
            this.labelSensor.Font = null;
            this.labelSensor.Name = "labelSensor";
            this.DeviceModeColorsHelp.SetPDFBookmark(this.labelSensor, "DeviceModeColorsDialog");
            this._toolTip.SetToolTip(this.labelSensor, resources.GetString("labelSensor.ToolTip"));
            // 
            // labelColor
            // 
            this.labelColor.AccessibleDescription = null;
            this.labelColor.AccessibleName = null;
            resources.ApplyResources(this.labelColor, "labelColor");
            this.labelColor.Font = null;
            this.labelColor.Name = "labelColor";
            this.DeviceModeColorsHelp.SetPDFBookmark(this.labelColor, "DeviceModeColorsDialog");
            this._toolTip.SetToolTip(this.labelColor, resources.GetString("labelColor.ToolTip"));
            // 
            // buttonColor
            // 
            this.buttonColor.AccessibleDescription = null;
            this.buttonColor.AccessibleName = null;
            resources.ApplyResources(this.buttonColor, "buttonColor");
            this.buttonColor.BackgroundImage = null;
            this.buttonColor.Font = null;
            this.buttonColor.Name = "buttonColor";
            this.DeviceModeColorsHelp.SetPDFBookmark(this.buttonColor, "DeviceModeColorsDialog");
            this._toolTip.SetToolTip(this.buttonColor, resources.GetString("buttonColor.ToolTip"));
            this.buttonColor.UseVisualStyleBackColor = true;
            this.buttonColor.Click += new System.EventHandler(this.ButtonColor_Click);
            // 
            // buttonDone
            // 
            this.buttonDone.AccessibleDescription = null;
            this.buttonDone.AccessibleName = null;
            resources.ApplyResources(this.buttonDone, "buttonDone");
            this.buttonDone.BackgroundImage = null;
            this.buttonDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonDone.Font = null;
            this.buttonDone.Name = "buttonDone";
            this.DeviceModeColorsHelp.SetPDFBookmark(this.buttonDone, "DeviceModeColorsDialog");
            this._toolTip.SetToolTip(this.buttonDone, resources.GetString("buttonDone.ToolTip"));
            this.buttonDone.UseVisualStyleBackColor = true;
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            // 
            // DeviceModeColorsDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonDone);
            this.Controls.Add(this.buttonColor);
            this.Controls.Add(this.labelColor);
            this.Controls.Add(this.labelSensor);
            this.Controls.Add(this.comboBoxDeviceModes);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceModeColorsDialog";
            this.DeviceModeColorsHelp.SetPDFBookmark(this, "DeviceModeColorsDialog");
            this.ShowInTaskbar = false;
            this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
