using System.Windows.Forms;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    partial class DicomServerDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DicomServerDialog));
            this.FriendlyName_label = new System.Windows.Forms.Label();
            this.FriendlyName_textBox = new System.Windows.Forms.TextBox();
            this.Hostname_label = new System.Windows.Forms.Label();
            this.Hostname_textBox = new System.Windows.Forms.TextBox();
            this.InputPort_label = new System.Windows.Forms.Label();
            this.InputPort_textBox = new System.Windows.Forms.TextBox();
            this.AETitle_textBox = new System.Windows.Forms.TextBox();
            this.AETitle_label = new System.Windows.Forms.Label();
            this.Timeout_textBox = new System.Windows.Forms.TextBox();
            this.Timeout_label = new System.Windows.Forms.Label();
            this.StoreNewImages_checkBox = new System.Windows.Forms.CheckBox();
            this.VerifyServer_button = new System.Windows.Forms.Button();
            this.OK_button = new System.Windows.Forms.Button();
            this.Cancel_button = new System.Windows.Forms.Button();
            this.DicomServerHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // FriendlyName_label
            // 
            this.FriendlyName_label.AccessibleDescription = null;
            this.FriendlyName_label.AccessibleName = null;
            resources.ApplyResources(this.FriendlyName_label, "FriendlyName_label");
            this.FriendlyName_label.Font = null;
            this.FriendlyName_label.Name = "FriendlyName_label";
            this.DicomServerHelp.SetPDFBookmark(this.FriendlyName_label, "DicomServerDialog");
            this.toolTip.SetToolTip(this.FriendlyName_label, resources.GetString("FriendlyName_label.ToolTip"));
            // 
            // FriendlyName_textBox
            // 
            this.FriendlyName_textBox.AccessibleDescription = null;
            this.FriendlyName_textBox.AccessibleName = null;
            resources.ApplyResources(this.FriendlyName_textBox, "FriendlyName_textBox");
            this.FriendlyName_textBox.BackgroundImage = null;
            this.FriendlyName_textBox.Font = null;
            this.FriendlyName_textBox.Name = "FriendlyName_textBox";
            this.DicomServerHelp.SetPDFBookmark(this.FriendlyName_textBox, "DicomServerDialog");
            this.toolTip.SetToolTip(this.FriendlyName_textBox, resources.GetString("FriendlyName_textBox.ToolTip"));
            // 
            // Hostname_label
            // 
            this.Hostname_label.AccessibleDescription = null;
            this.Hostname_label.AccessibleName = null;
            resources.ApplyResources(this.Hostname_label, "Hostname_label");
            this.Hostname_label.Font = null;
            this.Hostname_label.Name = "Hostname_label";
            this.DicomServerHelp.SetPDFBookmark(this.Hostname_label, "DicomServerDialog");
            this.toolTip.SetToolTip(this.Hostname_label, resources.GetString("Hostname_label.ToolTip"));
            // 
            // Hostname_textBox
            // 
            this.Hostname_textBox.AccessibleDescription = null;
            this.Hostname_textBox.AccessibleName = null;
            resources.ApplyResources(this.Hostname_textBox, "Hostname_textBox");
            this.Hostname_textBox.BackgroundImage = null;
            this.Hostname_textBox.Font = null;
            this.Hostname_textBox.Name = "Hostname_textBox";
            this.DicomServerHelp.SetPDFBookmark(this.Hostname_textBox, "DicomServerDialog");
            this.toolTip.SetToolTip(this.Hostname_textBox, resources.GetString("Hostname_textBox.ToolTip"));
            // 
            // InputPort_label
            // 
            this.InputPort_label.AccessibleDescription = null;
            this.InputPort_label.AccessibleName = null;
            resources.ApplyResources(this.InputPort_label, "InputPort_label");
            this.InputPort_label.Font = null;
            this.InputPort_label.Name = "InputPort_label";
            this.DicomServerHelp.SetPDFBookmark(this.InputPort_label, "DicomServerDialog");
            this.toolTip.SetToolTip(this.InputPort_label, resources.GetString("InputPort_label.ToolTip"));
            // 
            // InputPort_textBox
            // 
            this.InputPort_textBox.AccessibleDescription = null;
            this.InputPort_textBox.AccessibleName = null;
            resources.ApplyResources(this.InputPort_textBox, "InputPort_textBox");
            this.InputPort_textBox.BackgroundImage = null;
            this.InputPort_textBox.Font = null;
            this.InputPort_textBox.Name = "InputPort_textBox";
            this.DicomServerHelp.SetPDFBookmark(this.InputPort_textBox, "DicomServerDialog");
            this.toolTip.SetToolTip(this.InputPort_textBox, resources.GetString("InputPort_textBox.ToolTip"));
            // 
            // AETitle_textBox
            // 
            this.AETitle_textBox.AccessibleDescription = null;
            this.AETitle_textBox.AccessibleName = null;
            resources.ApplyResources(this.AETitle_textBox, "AETitle_textBox");
            this.AETitle_textBox.BackgroundImage = null;
            this.AETitle_textBox.Font = null;
            this.AETitle_textBox.Name = "AETitle_textBox";
            this.DicomServerHelp.SetPDFBookmark(this.AETitle_textBox, "DicomServerDialog");
            this.toolTip.SetToolTip(this.AETitle_textBox, resources.GetString("AETitle_textBox.ToolTip"));
            // 
            // AETitle_label
            // 
            this.AETitle_label.AccessibleDescription = null;
            this.AETitle_label.AccessibleName = null;
            resources.ApplyResources(this.AETitle_label, "AETitle_label");
            this.AETitle_label.Font = null;
            this.AETitle_label.Name = "AETitle_label";
            this.DicomServerHelp.SetPDFBookmark(this.AETitle_label, "DicomServerDialog");
            this.toolTip.SetToolTip(this.AETitle_label, resources.GetString("AETitle_label.ToolTip"));
            // 
            // Timeout_textBox
            // 
            this.Timeout_textBox.AccessibleDescription = null;
            this.Timeout_textBox.AccessibleName = null;
            resources.ApplyResources(this.Timeout_textBox, "Timeout_textBox");
            this.Timeout_textBox.BackgroundImage = null;
            this.Timeout_textBox.Font = null;
            this.Timeout_textBox.Name = "Timeout_textBox";
            this.DicomServerHelp.SetPDFBookmark(this.Timeout_textBox, "DicomServerDialog");
            this.toolTip.SetToolTip(this.Timeout_textBox, resources.GetString("Timeout_textBox.ToolTip"));
            // 
            // Timeout_label
            // 
            this.Timeout_label.AccessibleDescription = null;
            this.Timeout_label.AccessibleName = null;
            resources.ApplyResources(this.Timeout_label, "Timeout_label");
            this.Timeout_label.Font = null;
            this.Timeout_label.Name = "Timeout_label";
            this.DicomServerHelp.SetPDFBookmark(this.Timeout_label, "DicomServerDialog");
            this.toolTip.SetToolTip(this.Timeout_label, resources.GetString("Timeout_label.ToolTip"));
            // 
            // StoreNewImages_checkBox
            // 
            this.StoreNewImages_checkBox.AccessibleDescription = null;
            this.StoreNewImages_checkBox.AccessibleName = null;
            resources.ApplyResources(this.StoreNewImages_checkBox, "StoreNewImages_checkBox");
            this.StoreNewImages_checkBox.BackgroundImage = null;
            this.StoreNewImages_checkBox.Font = null;
            this.StoreNewImages_checkBox.Name = "StoreNewImages_checkBox";
            this.DicomServerHelp.SetPDFBookmark(StoreNewImages_checkBox, "DicomServerDialog");
            this.toolTip.SetToolTip(this.StoreNewImages_checkBox, resources.GetString("StoreNewImages_checkBox.ToolTip"));
            this.StoreNewImages_checkBox.UseVisualStyleBackColor = true;
            // 
            // VerifyServer_button
            // 
            this.VerifyServer_button.AccessibleDescription = null;
            this.VerifyServer_button.AccessibleName = null;
            resources.ApplyResources(this.VerifyServer_button, "VerifyServer_button");
            this.VerifyServer_button.BackgroundImage = null;
            this.VerifyServer_button.Font = null;
            this.VerifyServer_button.Name = "VerifyServer_button";
            this.DicomServerHelp.SetPDFBookmark(VerifyServer_button, "DicomServerDialog");
            this.toolTip.SetToolTip(this.VerifyServer_button, resources.GetString("VerifyServer_button.ToolTip"));
            this.VerifyServer_button.UseVisualStyleBackColor = true;
            this.VerifyServer_button.Click += new System.EventHandler(this.VerifyServer_Click);
            // 
            // OK_button
            // 
            this.OK_button.AccessibleDescription = null;
            this.OK_button.AccessibleName = null;
            resources.ApplyResources(this.OK_button, "OK_button");
            this.OK_button.BackgroundImage = null;
            this.OK_button.Font = null;
            this.OK_button.Name = "OK_button";
            this.DicomServerHelp.SetPDFBookmark(OK_button, "DicomServerDialog");
            this.toolTip.SetToolTip(this.OK_button, resources.GetString("OK_button.ToolTip"));
            this.OK_button.UseVisualStyleBackColor = true;
            this.OK_button.Click += new System.EventHandler(this.OK_Click);
            // 
            // Cancel_button
            // 
            this.Cancel_button.AccessibleDescription = null;
            this.Cancel_button.AccessibleName = null;
            resources.ApplyResources(this.Cancel_button, "Cancel_button");
            this.Cancel_button.BackgroundImage = null;
            this.Cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_button.Font = null;
            this.Cancel_button.Name = "Cancel_button";
            this.DicomServerHelp.SetPDFBookmark(Cancel_button, "DicomServerDialog");
            this.toolTip.SetToolTip(this.Cancel_button, resources.GetString("Cancel_button.ToolTip"));
            this.Cancel_button.UseVisualStyleBackColor = true;
            // 
            // DicomServerDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.Cancel_button);
            this.Controls.Add(this.OK_button);
            this.Controls.Add(this.VerifyServer_button);
            this.Controls.Add(this.StoreNewImages_checkBox);
            this.Controls.Add(this.Timeout_label);
            this.Controls.Add(this.Timeout_textBox);
            this.Controls.Add(this.AETitle_label);
            this.Controls.Add(this.AETitle_textBox);
            this.Controls.Add(this.InputPort_textBox);
            this.Controls.Add(this.InputPort_label);
            this.Controls.Add(this.Hostname_textBox);
            this.Controls.Add(this.Hostname_label);
            this.Controls.Add(this.FriendlyName_textBox);
            this.Controls.Add(this.FriendlyName_label);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DicomServerDialog";
            DicomServerHelp.SetPDFBookmark(this, "DicomServerDialog");
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form Designer generated code

        private Label FriendlyName_label;
        private TextBox FriendlyName_textBox;
        private Label Hostname_label;
        private TextBox Hostname_textBox;
        private Label InputPort_label;
        private TextBox InputPort_textBox;
        private TextBox AETitle_textBox;
        private Label AETitle_label;
        private TextBox Timeout_textBox;
        private Label Timeout_label;
        private CheckBox StoreNewImages_checkBox;
        private Button VerifyServer_button;
        private Button OK_button;
        private Button Cancel_button;
        private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider DicomServerHelp;
        private ToolTip toolTip;

        string friendlyName;
        string peer;
        string port;
        string aeTitle;
        string timeout;
        bool autoStore;
        DicomServerDialog.DuplicateTest duplicateTest;
    }
}
