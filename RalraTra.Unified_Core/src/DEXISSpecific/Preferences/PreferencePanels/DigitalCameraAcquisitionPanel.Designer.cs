using System.ComponentModel;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using System.Diagnostics.CodeAnalysis;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    partial class DigitalCameraAcquisitionPanel
    {
        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalCameraAcquisitionPanel));
            this.comboBoxDigitalCamera = new System.Windows.Forms.ComboBox();
            this.labelDigitalCamera = new System.Windows.Forms.Label();
            this.comboBoxFrameRemoval = new System.Windows.Forms.ComboBox();
            this.labelFrameRemoval = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.labelMemoryCardFolder = new System.Windows.Forms.Label();
            this.textBoxMemoryCardFolder = new System.Windows.Forms.TextBox();
            this.PreferencePanelsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.AccessibleDescription = null;
            this.panelContainer.AccessibleName = null;
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.BackgroundImage = null;
            this.panelContainer.Controls.Add(this.buttonBrowse);
            this.panelContainer.Controls.Add(this.labelMemoryCardFolder);
            this.panelContainer.Controls.Add(this.textBoxMemoryCardFolder);
            this.panelContainer.Controls.Add(this.comboBoxFrameRemoval);
            this.panelContainer.Controls.Add(this.labelFrameRemoval);
            this.panelContainer.Controls.Add(this.comboBoxDigitalCamera);
            this.panelContainer.Controls.Add(this.labelDigitalCamera);
            this.panelContainer.Font = null;
            this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.panelContainer, resources.GetString("panelContainer.ToolTip"));
            // 
            // labelName
            // 
            this.labelName.AccessibleDescription = null;
            this.labelName.AccessibleName = null;
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Font = null;
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
            // 
            // comboBoxDigitalCamera
            // 
            this.comboBoxDigitalCamera.AccessibleDescription = null;
            this.comboBoxDigitalCamera.AccessibleName = null;
            resources.ApplyResources(this.comboBoxDigitalCamera, "comboBoxDigitalCamera");
            this.comboBoxDigitalCamera.BackgroundImage = null;
            this.comboBoxDigitalCamera.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDigitalCamera.Font = null;
            this.comboBoxDigitalCamera.FormattingEnabled = true;
            this.comboBoxDigitalCamera.Name = "comboBoxDigitalCamera";
            this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxDigitalCamera, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.comboBoxDigitalCamera, resources.GetString("comboBoxDigitalCamera.ToolTip"));
            this.comboBoxDigitalCamera.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
            // 
            // labelDigitalCamera
            // 
            this.labelDigitalCamera.AccessibleDescription = null;
            this.labelDigitalCamera.AccessibleName = null;
            resources.ApplyResources(this.labelDigitalCamera, "labelDigitalCamera");
            this.labelDigitalCamera.Font = null;
            this.labelDigitalCamera.Name = "labelDigitalCamera";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelDigitalCamera, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.labelDigitalCamera, resources.GetString("labelDigitalCamera.ToolTip"));
            // 
            // comboBoxFrameRemoval
            // 
            this.comboBoxFrameRemoval.AccessibleDescription = null;
            this.comboBoxFrameRemoval.AccessibleName = null;
            resources.ApplyResources(this.comboBoxFrameRemoval, "comboBoxFrameRemoval");
            this.comboBoxFrameRemoval.BackgroundImage = null;
            this.comboBoxFrameRemoval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFrameRemoval.Font = null;
            this.comboBoxFrameRemoval.FormattingEnabled = true;
            this.comboBoxFrameRemoval.Items.AddRange(new object[] {
            resources.GetString("comboBoxFrameRemoval.Items"),
            resources.GetString("comboBoxFrameRemoval.Items1"),
            resources.GetString("comboBoxFrameRemoval.Items2"),
            resources.GetString("comboBoxFrameRemoval.Items3"),
            resources.GetString("comboBoxFrameRemoval.Items4"),
            resources.GetString("comboBoxFrameRemoval.Items5"),
            resources.GetString("comboBoxFrameRemoval.Items6")});
            this.comboBoxFrameRemoval.Name = "comboBoxFrameRemoval";
            this.PreferencePanelsHelp.SetPDFBookmark(this.comboBoxFrameRemoval, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.comboBoxFrameRemoval, resources.GetString("comboBoxFrameRemoval.ToolTip"));
            this.comboBoxFrameRemoval.SelectedIndexChanged += new System.EventHandler(this.ComboBoxSelectedIndexChanged);
            // 
            // labelFrameRemoval
            // 
            this.labelFrameRemoval.AccessibleDescription = null;
            this.labelFrameRemoval.AccessibleName = null;
            resources.ApplyResources(this.labelFrameRemoval, "labelFrameRemoval");
            this.labelFrameRemoval.Font = null;
            this.labelFrameRemoval.Name = "labelFrameRemoval";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelFrameRemoval, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.labelFrameRemoval, resources.GetString("labelFrameRemoval.ToolTip"));
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.AccessibleDescription = null;
            this.buttonBrowse.AccessibleName = null;
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.BackgroundImage = null;
            this.buttonBrowse.Font = null;
            this.buttonBrowse.Name = "buttonBrowse";
            this.PreferencePanelsHelp.SetPDFBookmark(this.buttonBrowse, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.buttonBrowse, resources.GetString("buttonBrowse.ToolTip"));
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.ButtonBrowseClick);
            // 
            // labelMemoryCardFolder
            // 
            this.labelMemoryCardFolder.AccessibleDescription = null;
            this.labelMemoryCardFolder.AccessibleName = null;
            resources.ApplyResources(this.labelMemoryCardFolder, "labelMemoryCardFolder");
            this.labelMemoryCardFolder.Font = null;
            this.labelMemoryCardFolder.Name = "labelMemoryCardFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelMemoryCardFolder, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.labelMemoryCardFolder, resources.GetString("labelMemoryCardFolder.ToolTip"));
            // 
            // textBoxMemoryCardFolder
            // 
            this.textBoxMemoryCardFolder.AccessibleDescription = null;
            this.textBoxMemoryCardFolder.AccessibleName = null;
            resources.ApplyResources(this.textBoxMemoryCardFolder, "textBoxMemoryCardFolder");
            this.textBoxMemoryCardFolder.BackgroundImage = null;
            this.textBoxMemoryCardFolder.Font = null;
            this.textBoxMemoryCardFolder.Name = "textBoxMemoryCardFolder";
            this.PreferencePanelsHelp.SetPDFBookmark(this.textBoxMemoryCardFolder, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this.textBoxMemoryCardFolder, resources.GetString("textBoxMemoryCardFolder.ToolTip"));
            this.textBoxMemoryCardFolder.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // DigitalCameraAcquisitionPanel
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Font = null;
            this.Name = "DigitalCameraAcquisitionPanel";
            this.PreferencePanelsHelp.SetPDFBookmark(this, "DigitalCameraAcquisitionPanel");
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private ComboBox comboBoxFrameRemoval;
        private Label labelFrameRemoval;
        private ComboBox comboBoxDigitalCamera;
        private Label labelDigitalCamera;
        private Button buttonBrowse;
        private Label labelMemoryCardFolder;
        private TextBox textBoxMemoryCardFolder;

		#endregion
        private IContainer components = null;
        private PDFHelpProvider PreferencePanelsHelp;
        private ToolTip toolTip;
    }
}
