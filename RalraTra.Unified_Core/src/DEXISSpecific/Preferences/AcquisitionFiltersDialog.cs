/*
 * Edits four filter settings (equalize, gamma, sharpen, smooth) and exchanges them with callers as
 * one string through the Tools property. The getter copies the check boxes and controls into an
 * AcquisitionFilterTools and returns its ToString text. The setter parses such text with
 * AcquisitionFilterToolsConverter and pushes the values back into the controls. CheckedChanged
 * handlers enable or disable each group's controls, and ValueChanged handlers copy track bar
 * positions into read-only text boxes. The OK and Cancel buttons set DialogResult and are the
 * form's accept and cancel buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    public class AcquisitionFiltersDialog : Form
    {
        public AcquisitionFiltersDialog()
        {
            InitializeComponent();
            // Set after InitializeComponent, so this color wins over anything the resource-driven
            // designer code applies to the form.
            this.BackColor = DexisColors.DexisBackColor;
        }

        /// <summary>
        /// The getter and setter are inverses only for enabled filters: a disabled filter's numeric
        /// fields are not copied, so they keep whatever AcquisitionFilterTools holds by default.
        /// </summary>
        public string Tools
        {
            get
            {
                AcquisitionFilterTools tools = new AcquisitionFilterTools();

                tools.PerformEqualize = checkBoxEqualize.Checked;
                tools.PerformGamma = checkBoxGamma.Checked;
                tools.PerformSharpen = checkBoxSharpen.Checked;
                tools.PerformSmooth = checkBoxSmooth.Checked;

                if (tools.PerformEqualize)
                {
                    // Both spin boxes are limited to 1..10 and are read-only, so only the spin
                    // buttons change them and the cast to int loses nothing.
                    tools.EqualizeLowPercentage = (int)numericUpDownLowPercentage.Value;
                    tools.EqualizeHightPercentage = (int)numericUpDownHighPercentage.Value;
                }

                if (tools.PerformGamma)
                    tools.GammaValue = trackBarGammaAmount.Value * 10;

                if (tools.PerformSharpen)
                {
                    // Sharpen amount comes from a 10..300 bar, and sharpen radius and smooth
                    // radius from 3..50 bars.
                    tools.SharpenAmount = (int)trackBarSharpenAmount.Value;
                    tools.SharpenRadius = (int)trackBarSharpenRadius.Value;
                }

                if (tools.PerformSmooth)
                    tools.SmoothRadius = (int)trackBarSmoothRadius.Value;

                return tools.ToString();
            }
            set
            {
                // A failed parse or an out-of-range value aborts the rest of the assignment:
                // controls set before the failure keep their new values, later ones keep their old
                // values, and only the message goes to debug output.
                try
                {
                    AcquisitionFilterToolsConverter Converter = new AcquisitionFilterToolsConverter();
                    AcquisitionFilterTools tools = (AcquisitionFilterTools)Converter.ConvertFromString(value);

                    checkBoxEqualize.Checked = tools.PerformEqualize;
                    // When a filter is off in the string, its value controls are left untouched,
                    // so earlier positions survive while the box is unchecked.
                    if (tools.PerformEqualize)
                    {
                        numericUpDownLowPercentage.Value = (decimal)tools.EqualizeLowPercentage;
                        numericUpDownHighPercentage.Value = (decimal)tools.EqualizeHightPercentage;
                    }

                    checkBoxGamma.Checked = tools.PerformGamma;
                    if (tools.PerformGamma)
                        trackBarGammaAmount.Value = tools.GammaValue / 10;

                    checkBoxSharpen.Checked = tools.PerformSharpen;
                    if (tools.PerformSharpen)
                    {
                        trackBarSharpenAmount.Value = tools.SharpenAmount;
                        trackBarSharpenRadius.Value = tools.SharpenRadius;
                    }

                    checkBoxSmooth.Checked = tools.PerformSmooth;
                    if (tools.PerformSmooth)
                        trackBarSmoothRadius.Value = tools.SmoothRadius;
                }
                catch (Exception ex) { System.Diagnostics.Debug.WriteLine(ex.Message); }
            }
        }

        /// <summary>
        /// Assigning Checked from the Tools setter raises this handler only when the value actually
        /// changes.
        /// </summary>
        private void CheckBoxEqualize_CheckedChanged(object sender, EventArgs e)
        {
            labelLowPercentage.Enabled = checkBoxEqualize.Checked;
            labelHighPercentage.Enabled = checkBoxEqualize.Checked;
            numericUpDownLowPercentage.Enabled = checkBoxEqualize.Checked;
            numericUpDownHighPercentage.Enabled = checkBoxEqualize.Checked;
        }

        private void CheckBoxGamma_CheckedChanged(object sender, EventArgs e)
        {
            labelGammaAmount.Enabled = checkBoxGamma.Checked;
            trackBarGammaAmount.Enabled = checkBoxGamma.Checked;
            textBoxGammaAmount.Enabled = checkBoxGamma.Checked;
        }

        private void CheckBoxSharpen_CheckedChanged(object sender, EventArgs e)
        {
            labelSharpenAmount.Enabled = checkBoxSharpen.Checked;
            labelSharpenRadius.Enabled = checkBoxSharpen.Checked;
            trackBarSharpenAmount.Enabled = checkBoxSharpen.Checked;
            trackBarSharpenRadius.Enabled = checkBoxSharpen.Checked;
            textBoxSharpenAmount.Enabled = checkBoxSharpen.Checked;
            textBoxSharpenRadius.Enabled = checkBoxSharpen.Checked;
        }

        private void CheckBoxSmooth_CheckedChanged(object sender, EventArgs e)
        {
            labelSmoothRadius.Enabled = checkBoxSmooth.Checked;
            trackBarSmoothRadius.Enabled = checkBoxSmooth.Checked;
            textBoxSmoothRadius.Enabled = checkBoxSmooth.Checked;
        }

        /// <summary>
        /// Shows the bar position as gamma with one decimal: position 15 becomes 15 / 10 = 1.5,
        /// displayed as "1.5".
        /// </summary>
        private void TrackBarGammaAmount_ValueChanged(object sender, EventArgs e)
        {
            textBoxGammaAmount.Text = ((decimal)trackBarGammaAmount.Value / 10).ToString("F1");
        }

        /// <summary>
        /// Shows the raw bar value; unlike gamma, the sharpen and smooth values are used unscaled
        /// in Tools.
        /// </summary>
        private void TrackBarSharpenAmount_ValueChanged(object sender, EventArgs e)
        {
            textBoxSharpenAmount.Text = trackBarSharpenAmount.Value.ToString();
        }

        private void TrackBarSharpenRadius_ValueChanged(object sender, EventArgs e)
        {
            textBoxSharpenRadius.Text = trackBarSharpenRadius.Value.ToString();
        }

        private void TrackBarSmoothRadius_ValueChanged(object sender, EventArgs e)
        {
            textBoxSmoothRadius.Text = trackBarSmoothRadius.Value.ToString();
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxEqualization;
        private System.Windows.Forms.CheckBox checkBoxEqualize;
        private System.Windows.Forms.Label labelHighPercentage;
        private System.Windows.Forms.NumericUpDown numericUpDownLowPercentage;
        private System.Windows.Forms.Label labelLowPercentage;
        private System.Windows.Forms.NumericUpDown numericUpDownHighPercentage;
        private System.Windows.Forms.GroupBox groupBoxGamma;
        private System.Windows.Forms.TrackBar trackBarGammaAmount;
        private System.Windows.Forms.CheckBox checkBoxGamma;
        private System.Windows.Forms.TextBox textBoxGammaAmount;
        private System.Windows.Forms.Label labelGammaAmount;
        private System.Windows.Forms.GroupBox groupBoxSharpen;
        private System.Windows.Forms.TextBox textBoxSharpenRadius;
        private System.Windows.Forms.Label labelSharpenRadius;
        private System.Windows.Forms.TrackBar trackBarSharpenRadius;
        private System.Windows.Forms.TextBox textBoxSharpenAmount;
        private System.Windows.Forms.Label labelSharpenAmount;
        private System.Windows.Forms.TrackBar trackBarSharpenAmount;
        private System.Windows.Forms.CheckBox checkBoxSharpen;
        private System.Windows.Forms.GroupBox groupBoxSmooth;
        private System.Windows.Forms.TrackBar trackBarSmoothRadius;
        private System.Windows.Forms.TextBox textBoxSmoothRadius;
        private System.Windows.Forms.Label labelSmoothRadius;
        private System.Windows.Forms.CheckBox checkBoxSmooth;
        /// <summary>
        /// Every control in this form is given the same PDF bookmark, so help from any control
        /// opens one shared section.
        /// </summary>
        private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider AcquisitionFiltersHelp;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form disposal also disposes the child controls added to Controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DEXISSpecific.Preferences.AcquisitionFiltersDialog));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxEqualization = new System.Windows.Forms.GroupBox();
            this.numericUpDownHighPercentage = new System.Windows.Forms.NumericUpDown();
            this.labelHighPercentage = new System.Windows.Forms.Label();
            this.numericUpDownLowPercentage = new System.Windows.Forms.NumericUpDown();
            this.labelLowPercentage = new System.Windows.Forms.Label();
            this.checkBoxEqualize = new System.Windows.Forms.CheckBox();
            this.groupBoxGamma = new System.Windows.Forms.GroupBox();
            this.textBoxGammaAmount = new System.Windows.Forms.TextBox();
            this.labelGammaAmount = new System.Windows.Forms.Label();
            this.trackBarGammaAmount = new System.Windows.Forms.TrackBar();
            this.checkBoxGamma = new System.Windows.Forms.CheckBox();
            this.groupBoxSharpen = new System.Windows.Forms.GroupBox();
            this.textBoxSharpenRadius = new System.Windows.Forms.TextBox();
            this.labelSharpenRadius = new System.Windows.Forms.Label();
            this.trackBarSharpenRadius = new System.Windows.Forms.TrackBar();
            this.textBoxSharpenAmount = new System.Windows.Forms.TextBox();
            this.labelSharpenAmount = new System.Windows.Forms.Label();
            this.trackBarSharpenAmount = new System.Windows.Forms.TrackBar();
            this.checkBoxSharpen = new System.Windows.Forms.CheckBox();
            this.groupBoxSmooth = new System.Windows.Forms.GroupBox();
            this.trackBarSmoothRadius = new System.Windows.Forms.TrackBar();
            this.textBoxSmoothRadius = new System.Windows.Forms.TextBox();
            this.labelSmoothRadius = new System.Windows.Forms.Label();
            this.checkBoxSmooth = new System.Windows.Forms.CheckBox();
            this.AcquisitionFiltersHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.groupBoxEqualization.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHighPercentage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowPercentage)).BeginInit();
            this.groupBoxGamma.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGammaAmount)).BeginInit();
            this.groupBoxSharpen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpenRadius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpenAmount)).BeginInit();
            this.groupBoxSmooth.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSmoothRadius)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = null;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = null;
            this.buttonOK.Name = "buttonOK";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.buttonOK, "AcquisitionFiltersDialog");
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.buttonCancel, "AcquisitionFiltersDialog");
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // groupBoxEqualization
            // 
            this.groupBoxEqualization.AccessibleDescription = null;
            this.groupBoxEqualization.AccessibleName = null;
            resources.ApplyResources(this.groupBoxEqualization, "groupBoxEqualization");
            this.groupBoxEqualization.BackgroundImage = null;
            this.groupBoxEqualization.Controls.Add(this.numericUpDownHighPercentage);
            this.groupBoxEqualization.Controls.Add(this.labelHighPercentage);
            this.groupBoxEqualization.Controls.Add(this.numericUpDownLowPercentage);
            this.groupBoxEqualization.Controls.Add(this.labelLowPercentage);
            this.groupBoxEqualization.Controls.Add(this.checkBoxEqualize);
            this.groupBoxEqualization.Font = null;
            this.groupBoxEqualization.Name = "groupBoxEqualization";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.groupBoxEqualization, "AcquisitionFiltersDialog");
            this.groupBoxEqualization.TabStop = false;
            // 
            // numericUpDownHighPercentage
            // 
            this.numericUpDownHighPercentage.AccessibleDescription = null;
            this.numericUpDownHighPercentage.AccessibleName = null;
            resources.ApplyResources(this.numericUpDownHighPercentage, "numericUpDownHighPercentage");
            this.numericUpDownHighPercentage.Font = null;
            this.numericUpDownHighPercentage.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownHighPercentage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownHighPercentage.Name = "numericUpDownHighPercentage";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.numericUpDownHighPercentage, "AcquisitionFiltersDialog");
            this.numericUpDownHighPercentage.ReadOnly = true;
            this.numericUpDownHighPercentage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelHighPercentage
            // 
            this.labelHighPercentage.AccessibleDescription = null;
            this.labelHighPercentage.AccessibleName = null;
            resources.ApplyResources(this.labelHighPercentage, "labelHighPercentage");
            this.labelHighPercentage.Font = null;
            this.labelHighPercentage.Name = "labelHighPercentage";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.labelHighPercentage, "AcquisitionFiltersDialog");
            // 
            // numericUpDownLowPercentage
            // 
            this.numericUpDownLowPercentage.AccessibleDescription = null;
            this.numericUpDownLowPercentage.AccessibleName = null;
            resources.ApplyResources(this.numericUpDownLowPercentage, "numericUpDownLowPercentage");
            this.numericUpDownLowPercentage.Font = null;
            this.numericUpDownLowPercentage.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownLowPercentage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownLowPercentage.Name = "numericUpDownLowPercentage";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.numericUpDownLowPercentage, "AcquisitionFiltersDialog");
            this.numericUpDownLowPercentage.ReadOnly = true;
            this.numericUpDownLowPercentage.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelLowPercentage
            // 
            this.labelLowPercentage.AccessibleDescription = null;
            this.labelLowPercentage.AccessibleName = null;
            resources.ApplyResources(this.labelLowPercentage, "labelLowPercentage");
            this.labelLowPercentage.Font = null;
            this.labelLowPercentage.Name = "labelLowPercentage";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.labelLowPercentage, "AcquisitionFiltersDialog");
            // 
            // checkBoxEqualize
            // 
            this.checkBoxEqualize.AccessibleDescription = null;
            this.checkBoxEqualize.AccessibleName = null;
            resources.ApplyResources(this.checkBoxEqualize, "checkBoxEqualize");
            this.checkBoxEqualize.BackgroundImage = null;
            this.checkBoxEqualize.Font = null;
            this.checkBoxEqualize.Name = "checkBoxEqualize";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.checkBoxEqualize, "AcquisitionFiltersDialog");
            this.checkBoxEqualize.UseVisualStyleBackColor = true;
            this.checkBoxEqualize.CheckedChanged += new System.EventHandler(this.CheckBoxEqualize_CheckedChanged);
            // 
            // groupBoxGamma
            // 
            this.groupBoxGamma.AccessibleDescription = null;
            this.groupBoxGamma.AccessibleName = null;
            resources.ApplyResources(this.groupBoxGamma, "groupBoxGamma");
            this.groupBoxGamma.BackgroundImage = null;
            this.groupBoxGamma.Controls.Add(this.textBoxGammaAmount);
            this.groupBoxGamma.Controls.Add(this.labelGammaAmount);
            this.groupBoxGamma.Controls.Add(this.trackBarGammaAmount);
            this.groupBoxGamma.Controls.Add(this.checkBoxGamma);
            this.groupBoxGamma.Font = null;
            this.groupBoxGamma.Name = "groupBoxGamma";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.groupBoxGamma, "AcquisitionFiltersDialog");
            this.groupBoxGamma.TabStop = false;
            // 
            // textBoxGammaAmount
            // 
            this.textBoxGammaAmount.AccessibleDescription = null;
            this.textBoxGammaAmount.AccessibleName = null;
            resources.ApplyResources(this.textBoxGammaAmount, "textBoxGammaAmount");
            this.textBoxGammaAmount.BackgroundImage = null;
            this.textBoxGammaAmount.Font = null;
            this.textBoxGammaAmount.Name = "textBoxGammaAmount";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.textBoxGammaAmount, "AcquisitionFiltersDialog");
            this.textBoxGammaAmount.ReadOnly = true;
            // 
            // labelGammaAmount
            // 
            this.labelGammaAmount.AccessibleDescription = null;
            this.labelGammaAmount.AccessibleName = null;
            resources.ApplyResources(this.labelGammaAmount, "labelGammaAmount");
            this.labelGammaAmount.Font = null;
            this.labelGammaAmount.Name = "labelGammaAmount";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.labelGammaAmount, "AcquisitionFiltersDialog");
            // 
            // trackBarGammaAmount
            // 
            this.trackBarGammaAmount.AccessibleDescription = null;
            this.trackBarGammaAmount.AccessibleName = null;
            resources.ApplyResources(this.trackBarGammaAmount, "trackBarGammaAmount");
            this.trackBarGammaAmount.BackgroundImage = null;
            this.trackBarGammaAmount.Font = null;
            this.trackBarGammaAmount.Maximum = 20;
            this.trackBarGammaAmount.Minimum = 1;
            this.trackBarGammaAmount.Name = "trackBarGammaAmount";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.trackBarGammaAmount, "AcquisitionFiltersDialog");
            this.trackBarGammaAmount.Value = 10;
            this.trackBarGammaAmount.ValueChanged += new System.EventHandler(this.TrackBarGammaAmount_ValueChanged);
            // 
            // checkBoxGamma
            // 
            this.checkBoxGamma.AccessibleDescription = null;
            this.checkBoxGamma.AccessibleName = null;
            resources.ApplyResources(this.checkBoxGamma, "checkBoxGamma");
            this.checkBoxGamma.BackgroundImage = null;
            this.checkBoxGamma.Font = null;
            this.checkBoxGamma.Name = "checkBoxGamma";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.checkBoxGamma, "AcquisitionFiltersDialog");
            this.checkBoxGamma.UseVisualStyleBackColor = true;
            this.checkBoxGamma.CheckedChanged += new System.EventHandler(this.CheckBoxGamma_CheckedChanged);
            // 
            // groupBoxSharpen
            // 
            this.groupBoxSharpen.AccessibleDescription = null;
            this.groupBoxSharpen.AccessibleName = null;
            resources.ApplyResources(this.groupBoxSharpen, "groupBoxSharpen");
            this.groupBoxSharpen.BackgroundImage = null;
            this.groupBoxSharpen.Controls.Add(this.textBoxSharpenRadius);
            this.groupBoxSharpen.Controls.Add(this.labelSharpenRadius);
            this.groupBoxSharpen.Controls.Add(this.trackBarSharpenRadius);
            this.groupBoxSharpen.Controls.Add(this.textBoxSharpenAmount);
            this.groupBoxSharpen.Controls.Add(this.labelSharpenAmount);
            this.groupBoxSharpen.Controls.Add(this.trackBarSharpenAmount);
            this.groupBoxSharpen.Controls.Add(this.checkBoxSharpen);
            this.groupBoxSharpen.Font = null;
            this.groupBoxSharpen.Name = "groupBoxSharpen";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.groupBoxSharpen, "AcquisitionFiltersDialog");
            this.groupBoxSharpen.TabStop = false;
            // 
            // textBoxSharpenRadius
            // 
            this.textBoxSharpenRadius.AccessibleDescription = null;
            this.textBoxSharpenRadius.AccessibleName = null;
            resources.ApplyResources(this.textBoxSharpenRadius, "textBoxSharpenRadius");
            this.textBoxSharpenRadius.BackgroundImage = null;
            this.textBoxSharpenRadius.Font = null;
            this.textBoxSharpenRadius.Name = "textBoxSharpenRadius";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.textBoxSharpenRadius, "AcquisitionFiltersDialog");
            this.textBoxSharpenRadius.ReadOnly = true;
            // 
            // labelSharpenRadius
            // 
            this.labelSharpenRadius.AccessibleDescription = null;
            this.labelSharpenRadius.AccessibleName = null;
            resources.ApplyResources(this.labelSharpenRadius, "labelSharpenRadius");
            this.labelSharpenRadius.Font = null;
            this.labelSharpenRadius.Name = "labelSharpenRadius";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.labelSharpenRadius, "AcquisitionFiltersDialog");
            // 
            // trackBarSharpenRadius
            // 
            this.trackBarSharpenRadius.AccessibleDescription = null;
            this.trackBarSharpenRadius.AccessibleName = null;
            resources.ApplyResources(this.trackBarSharpenRadius, "trackBarSharpenRadius");
            this.trackBarSharpenRadius.BackgroundImage = null;
            this.trackBarSharpenRadius.Font = null;
            this.trackBarSharpenRadius.LargeChange = 3;
            this.trackBarSharpenRadius.Maximum = 50;
            this.trackBarSharpenRadius.Minimum = 3;
            this.trackBarSharpenRadius.Name = "trackBarSharpenRadius";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.trackBarSharpenRadius, "AcquisitionFiltersDialog");
            this.trackBarSharpenRadius.TickFrequency = 3;
            this.trackBarSharpenRadius.Value = 3;
            this.trackBarSharpenRadius.ValueChanged += new System.EventHandler(this.TrackBarSharpenRadius_ValueChanged);
            // 
            // textBoxSharpenAmount
            // 
            this.textBoxSharpenAmount.AccessibleDescription = null;
            this.textBoxSharpenAmount.AccessibleName = null;
            resources.ApplyResources(this.textBoxSharpenAmount, "textBoxSharpenAmount");
            this.textBoxSharpenAmount.BackgroundImage = null;
            this.textBoxSharpenAmount.Font = null;
            this.textBoxSharpenAmount.Name = "textBoxSharpenAmount";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.textBoxSharpenAmount, "AcquisitionFiltersDialog");
            this.textBoxSharpenAmount.ReadOnly = true;
            // 
            // labelSharpenAmount
            // 
            this.labelSharpenAmount.AccessibleDescription = null;
            this.labelSharpenAmount.AccessibleName = null;
            resources.ApplyResources(this.labelSharpenAmount, "labelSharpenAmount");
            this.labelSharpenAmount.Font = null;
            this.labelSharpenAmount.Name = "labelSharpenAmount";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.labelSharpenAmount, "AcquisitionFiltersDialog");
            // 
            // trackBarSharpenAmount
            // 
            this.trackBarSharpenAmount.AccessibleDescription = null;
            this.trackBarSharpenAmount.AccessibleName = null;
            resources.ApplyResources(this.trackBarSharpenAmount, "trackBarSharpenAmount");
            this.trackBarSharpenAmount.BackgroundImage = null;
            this.trackBarSharpenAmount.Font = null;
            this.trackBarSharpenAmount.LargeChange = 10;
            this.trackBarSharpenAmount.Maximum = 300;
            this.trackBarSharpenAmount.Minimum = 10;
            this.trackBarSharpenAmount.Name = "trackBarSharpenAmount";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.trackBarSharpenAmount, "AcquisitionFiltersDialog");
            this.trackBarSharpenAmount.TickFrequency = 10;
            this.trackBarSharpenAmount.Value = 50;
            this.trackBarSharpenAmount.ValueChanged += new System.EventHandler(this.TrackBarSharpenAmount_ValueChanged);
            // 
            // checkBoxSharpen
            // 
            this.checkBoxSharpen.AccessibleDescription = null;
            this.checkBoxSharpen.AccessibleName = null;
            resources.ApplyResources(this.checkBoxSharpen, "checkBoxSharpen");
            this.checkBoxSharpen.BackgroundImage = null;
            this.checkBoxSharpen.Font = null;
            this.checkBoxSharpen.Name = "checkBoxSharpen";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.checkBoxSharpen, "AcquisitionFiltersDialog");
            this.checkBoxSharpen.UseVisualStyleBackColor = true;
            this.checkBoxSharpen.CheckedChanged += new System.EventHandler(this.CheckBoxSharpen_CheckedChanged);
            // 
            // groupBoxSmooth
            // 
            this.groupBoxSmooth.AccessibleDescription = null;
            this.groupBoxSmooth.AccessibleName = null;
            resources.ApplyResources(this.groupBoxSmooth, "groupBoxSmooth");
            this.groupBoxSmooth.BackgroundImage = null;
            this.groupBoxSmooth.Controls.Add(this.trackBarSmoothRadius);
            this.groupBoxSmooth.Controls.Add(this.textBoxSmoothRadius);
            this.groupBoxSmooth.Controls.Add(this.labelSmoothRadius);
            this.groupBoxSmooth.Controls.Add(this.checkBoxSmooth);
            this.groupBoxSmooth.Font = null;
            this.groupBoxSmooth.Name = "groupBoxSmooth";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.groupBoxSmooth, "AcquisitionFiltersDialog");
            this.groupBoxSmooth.TabStop = false;
            // 
            // trackBarSmoothRadius
            // 
            this.trackBarSmoothRadius.AccessibleDescription = null;
            this.trackBarSmoothRadius.AccessibleName = null;
            resources.ApplyResources(this.trackBarSmoothRadius, "trackBarSmoothRadius");
            this.trackBarSmoothRadius.BackgroundImage = null;
            this.trackBarSmoothRadius.Font = null;
            this.trackBarSmoothRadius.LargeChange = 3;
            this.trackBarSmoothRadius.Maximum = 50;
            this.trackBarSmoothRadius.Minimum = 3;
            this.trackBarSmoothRadius.Name = "trackBarSmoothRadius";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.trackBarSmoothRadius, "AcquisitionFiltersDialog");
            this.trackBarSmoothRadius.TickFrequency = 3;
            this.trackBarSmoothRadius.Value = 3;
            this.trackBarSmoothRadius.ValueChanged += new System.EventHandler(this.TrackBarSmoothRadius_ValueChanged);
            // 
            // textBoxSmoothRadius
            // 
            this.textBoxSmoothRadius.AccessibleDescription = null;
            this.textBoxSmoothRadius.AccessibleName = null;
            resources.ApplyResources(this.textBoxSmoothRadius, "textBoxSmoothRadius");
            this.textBoxSmoothRadius.BackgroundImage = null;
            this.textBoxSmoothRadius.Font = null;
            this.textBoxSmoothRadius.Name = "textBoxSmoothRadius";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.textBoxSmoothRadius, "AcquisitionFiltersDialog");
            this.textBoxSmoothRadius.ReadOnly = true;
            // 
            // labelSmoothRadius
            // 
            this.labelSmoothRadius.AccessibleDescription = null;
            this.labelSmoothRadius.AccessibleName = null;
            resources.ApplyResources(this.labelSmoothRadius, "labelSmoothRadius");
            this.labelSmoothRadius.Font = null;
            this.labelSmoothRadius.Name = "labelSmoothRadius";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.labelSmoothRadius, "AcquisitionFiltersDialog");
            // 
            // checkBoxSmooth
            // 
            this.checkBoxSmooth.AccessibleDescription = null;
            this.checkBoxSmooth.AccessibleName = null;
            resources.ApplyResources(this.checkBoxSmooth, "checkBoxSmooth");
            this.checkBoxSmooth.BackgroundImage = null;
            this.checkBoxSmooth.Font = null;
            this.checkBoxSmooth.Name = "checkBoxSmooth";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this.checkBoxSmooth, "AcquisitionFiltersDialog");
            this.checkBoxSmooth.UseVisualStyleBackColor = true;
            this.checkBoxSmooth.CheckedChanged += new System.EventHandler(this.CheckBoxSmooth_CheckedChanged);
            // 
            // AcquisitionFiltersDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBoxSmooth);
            this.Controls.Add(this.groupBoxSharpen);
            this.Controls.Add(this.groupBoxGamma);
            this.Controls.Add(this.groupBoxEqualization);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AcquisitionFiltersDialog";
            this.AcquisitionFiltersHelp.SetPDFBookmark(this, "AcquisitionFiltersDialog");
            this.ShowInTaskbar = false;
            this.groupBoxEqualization.ResumeLayout(false);
            this.groupBoxEqualization.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHighPercentage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownLowPercentage)).EndInit();
            this.groupBoxGamma.ResumeLayout(false);
            this.groupBoxGamma.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarGammaAmount)).EndInit();
            this.groupBoxSharpen.ResumeLayout(false);
            this.groupBoxSharpen.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpenRadius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSharpenAmount)).EndInit();
            this.groupBoxSmooth.ResumeLayout(false);
            this.groupBoxSmooth.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSmoothRadius)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}
