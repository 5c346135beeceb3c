namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels {
    partial class DicomPacsPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DicomPacsPanel));
            this.ModifyServer_comboBox = new System.Windows.Forms.ComboBox();
            this.AddServer_button = new System.Windows.Forms.Button();
            this.MachineName_label = new System.Windows.Forms.Label();
            this.InputPort_label = new System.Windows.Forms.Label();
            this.AETitle_label = new System.Windows.Forms.Label();
            this.MachineName_textBox = new System.Windows.Forms.TextBox();
            this.InputPort_textBox = new System.Windows.Forms.TextBox();
            this.AETitle_textBox = new System.Windows.Forms.TextBox();
            this.ModifyServer_button = new System.Windows.Forms.Button();
            this.DeleteServer_button = new System.Windows.Forms.Button();
            this.DeleteServer_comboBox = new System.Windows.Forms.ComboBox();
            this.ModalityWorklist_checkBox = new System.Windows.Forms.CheckBox();
            this.SelectImages_checkBox = new System.Windows.Forms.CheckBox();
            this.AutoloadImages_checkBox = new System.Windows.Forms.CheckBox();
            this.ModalityWorklist_comboBox = new System.Windows.Forms.ComboBox();
            this.SelectImages_comboBox = new System.Windows.Forms.ComboBox();
            this.SynchronizeWith_checkBox = new System.Windows.Forms.CheckBox();
            this.PreferencePanelsHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.label1 = new System.Windows.Forms.Label();
            this.ConnectionTimeout_textBox = new System.Windows.Forms.TextBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.ConnectionTimeout_textBox);
            this.panelContainer.Controls.Add(this.label1);
            this.panelContainer.Controls.Add(this.SynchronizeWith_checkBox);
            this.panelContainer.Controls.Add(this.SelectImages_comboBox);
            this.panelContainer.Controls.Add(this.ModalityWorklist_comboBox);
            this.panelContainer.Controls.Add(this.AutoloadImages_checkBox);
            this.panelContainer.Controls.Add(this.SelectImages_checkBox);
            this.panelContainer.Controls.Add(this.ModalityWorklist_checkBox);
            this.panelContainer.Controls.Add(this.DeleteServer_comboBox);
            this.panelContainer.Controls.Add(this.DeleteServer_button);
            this.panelContainer.Controls.Add(this.ModifyServer_button);
            this.panelContainer.Controls.Add(this.AETitle_textBox);
            this.panelContainer.Controls.Add(this.InputPort_textBox);
            this.panelContainer.Controls.Add(this.MachineName_textBox);
            this.panelContainer.Controls.Add(this.AETitle_label);
            this.panelContainer.Controls.Add(this.InputPort_label);
            this.panelContainer.Controls.Add(this.MachineName_label);
            this.panelContainer.Controls.Add(this.AddServer_button);
            this.panelContainer.Controls.Add(this.ModifyServer_comboBox);
            this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, "DicomPacsPanel");
            resources.ApplyResources(this.panelContainer, "panelContainer");
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "DicomPacsPanel");
            // 
            // ModifyServer_comboBox
            // 
            this.ModifyServer_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ModifyServer_comboBox.FormattingEnabled = true;
            resources.ApplyResources(this.ModifyServer_comboBox, "ModifyServer_comboBox");
            this.ModifyServer_comboBox.Name = "ModifyServer_comboBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.ModifyServer_comboBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.ModifyServer_comboBox, resources.GetString("ModifyServer_comboBox.ToolTip"));
            this.ModifyServer_comboBox.SelectedIndexChanged += new System.EventHandler(this.ModifyServer_SelectedIndexChanged);
            // 
            // AddServer_button
            // 
            resources.ApplyResources(this.AddServer_button, "AddServer_button");
            this.AddServer_button.Name = "AddServer_button";
            this.PreferencePanelsHelp.SetPDFBookmark(this.AddServer_button, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.AddServer_button, resources.GetString("AddServer_button.ToolTip"));
            this.AddServer_button.UseVisualStyleBackColor = true;
            this.AddServer_button.Click += new System.EventHandler(this.AddServer_Clicked);
            // 
            // MachineName_label
            // 
            resources.ApplyResources(this.MachineName_label, "MachineName_label");
            this.MachineName_label.Name = "MachineName_label";
            this.PreferencePanelsHelp.SetPDFBookmark(this.MachineName_label, "DicomPacsPanel");
            // 
            // InputPort_label
            // 
            resources.ApplyResources(this.InputPort_label, "InputPort_label");
            this.InputPort_label.Name = "InputPort_label";
            this.PreferencePanelsHelp.SetPDFBookmark(this.InputPort_label, "DicomPacsPanel");
            // 
            // AETitle_label
            // 
            resources.ApplyResources(this.AETitle_label, "AETitle_label");
            this.AETitle_label.Name = "AETitle_label";
            this.PreferencePanelsHelp.SetPDFBookmark(this.AETitle_label, "DicomPacsPanel");
            // 
            // MachineName_textBox
            // 
            resources.ApplyResources(this.MachineName_textBox, "MachineName_textBox");
            this.MachineName_textBox.Name = "MachineName_textBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.MachineName_textBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.MachineName_textBox, resources.GetString("MachineName_textBox.ToolTip"));
            // 
            // InputPort_textBox
            // 
            resources.ApplyResources(this.InputPort_textBox, "InputPort_textBox");
            this.InputPort_textBox.Name = "InputPort_textBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.InputPort_textBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.InputPort_textBox, resources.GetString("InputPort_textBox.ToolTip"));
            this.InputPort_textBox.TextChanged += new System.EventHandler(this.InputPort_textChanged);
            // 
            // AETitle_textBox
            // 
            resources.ApplyResources(this.AETitle_textBox, "AETitle_textBox");
            this.AETitle_textBox.Name = "AETitle_textBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.AETitle_textBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.AETitle_textBox, resources.GetString("AETitle_textBox.ToolTip"));
            this.AETitle_textBox.TextChanged += new System.EventHandler(this.AETitle_textChanged);
            // 
            // ModifyServer_button
            // 
            resources.ApplyResources(this.ModifyServer_button, "ModifyServer_button");
            this.ModifyServer_button.Name = "ModifyServer_button";
            this.PreferencePanelsHelp.SetPDFBookmark(this.ModifyServer_button, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.ModifyServer_button, resources.GetString("ModifyServer_button.ToolTip"));
            this.ModifyServer_button.UseVisualStyleBackColor = true;
            this.ModifyServer_button.Click += new System.EventHandler(this.ModifyServer_Clicked);
            // 
            // DeleteServer_button
            // 
            resources.ApplyResources(this.DeleteServer_button, "DeleteServer_button");
            this.DeleteServer_button.Name = "DeleteServer_button";
            this.PreferencePanelsHelp.SetPDFBookmark(this.DeleteServer_button, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.DeleteServer_button, resources.GetString("DeleteServer_button.ToolTip"));
            this.DeleteServer_button.UseVisualStyleBackColor = true;
            this.DeleteServer_button.Click += new System.EventHandler(this.DeleteServer_Clicked);
            // 
            // DeleteServer_comboBox
            // 
            this.DeleteServer_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DeleteServer_comboBox.FormattingEnabled = true;
            resources.ApplyResources(this.DeleteServer_comboBox, "DeleteServer_comboBox");
            this.DeleteServer_comboBox.Name = "DeleteServer_comboBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.DeleteServer_comboBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.DeleteServer_comboBox, resources.GetString("DeleteServer_comboBox.ToolTip"));
            this.DeleteServer_comboBox.SelectedIndexChanged += new System.EventHandler(this.DeleteServer_SelectedIndexChanged);
            // 
            // ModalityWorklist_checkBox
            // 
            resources.ApplyResources(this.ModalityWorklist_checkBox, "ModalityWorklist_checkBox");
            this.ModalityWorklist_checkBox.Name = "ModalityWorklist_checkBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.ModalityWorklist_checkBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.ModalityWorklist_checkBox, resources.GetString("ModalityWorklist_checkBox.ToolTip"));
            this.ModalityWorklist_checkBox.UseVisualStyleBackColor = true;
            this.ModalityWorklist_checkBox.CheckedChanged += new System.EventHandler(this.ModalityWorklist_CheckedChanged);
            // 
            // SelectImages_checkBox
            // 
            resources.ApplyResources(this.SelectImages_checkBox, "SelectImages_checkBox");
            this.SelectImages_checkBox.Name = "SelectImages_checkBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.SelectImages_checkBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.SelectImages_checkBox, resources.GetString("SelectImages_checkBox.ToolTip"));
            this.SelectImages_checkBox.UseVisualStyleBackColor = true;
            this.SelectImages_checkBox.CheckedChanged += new System.EventHandler(this.SelectImages_CheckedChanged);
            // 
            // AutoloadImages_checkBox
            // 
            resources.ApplyResources(this.AutoloadImages_checkBox, "AutoloadImages_checkBox");
            this.AutoloadImages_checkBox.Name = "AutoloadImages_checkBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.AutoloadImages_checkBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.AutoloadImages_checkBox, resources.GetString("AutoloadImages_checkBox.ToolTip"));
            this.AutoloadImages_checkBox.UseVisualStyleBackColor = true;
            this.AutoloadImages_checkBox.CheckedChanged += new System.EventHandler(this.AutoloadImages_CheckedChanged);
            // 
            // ModalityWorklist_comboBox
            // 
            this.ModalityWorklist_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ModalityWorklist_comboBox.FormattingEnabled = true;
            resources.ApplyResources(this.ModalityWorklist_comboBox, "ModalityWorklist_comboBox");
            this.ModalityWorklist_comboBox.Name = "ModalityWorklist_comboBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.ModalityWorklist_comboBox, "DicomPacsPanel");
            this.ModalityWorklist_comboBox.SelectedIndexChanged += new System.EventHandler(this.ModalityWorklist_SelectedIndexChanged);
            // 
            // SelectImages_comboBox
            // 
            this.SelectImages_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SelectImages_comboBox.FormattingEnabled = true;
            resources.ApplyResources(this.SelectImages_comboBox, "SelectImages_comboBox");
            this.SelectImages_comboBox.Name = "SelectImages_comboBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.SelectImages_comboBox, "DicomPacsPanel");
            this.SelectImages_comboBox.SelectedIndexChanged += new System.EventHandler(this.SelectImages_SelectedIndexChanged);
            // 
            // SynchronizeWith_checkBox
            // 
            resources.ApplyResources(this.SynchronizeWith_checkBox, "SynchronizeWith_checkBox");
            this.SynchronizeWith_checkBox.Name = "SynchronizeWith_checkBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.SynchronizeWith_checkBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.SynchronizeWith_checkBox, resources.GetString("SynchronizeWith_checkBox.ToolTip"));
            this.SynchronizeWith_checkBox.UseVisualStyleBackColor = true;
            this.SynchronizeWith_checkBox.CheckedChanged += new System.EventHandler(this.SynchronizeWith_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.PreferencePanelsHelp.SetPDFBookmark(this.label1, "DicomPacsPanel");
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // ConnectionTimeout_textBox
            // 
            resources.ApplyResources(this.ConnectionTimeout_textBox, "ConnectionTimeout_textBox");
            this.ConnectionTimeout_textBox.Name = "ConnectionTimeout_textBox";
            this.PreferencePanelsHelp.SetPDFBookmark(this.ConnectionTimeout_textBox, "DicomPacsPanel");
            this.toolTip.SetToolTip(this.ConnectionTimeout_textBox, resources.GetString("ConnectionTimeout_textBox.ToolTip"));
            // 
            // DicomPacsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "DicomPacsPanel";
            this.PreferencePanelsHelp.SetPDFBookmark(this, "DicomPacsPanel");
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label MachineName_label;
        private System.Windows.Forms.Button AddServer_button;
        private System.Windows.Forms.ComboBox ModifyServer_comboBox;
        private System.Windows.Forms.Label AETitle_label;
        private System.Windows.Forms.Label InputPort_label;
        private System.Windows.Forms.Button DeleteServer_button;
        private System.Windows.Forms.Button ModifyServer_button;
        private System.Windows.Forms.TextBox AETitle_textBox;
        private System.Windows.Forms.TextBox InputPort_textBox;
        private System.Windows.Forms.TextBox MachineName_textBox;
        private System.Windows.Forms.ComboBox DeleteServer_comboBox;
        private System.Windows.Forms.CheckBox AutoloadImages_checkBox;
        private System.Windows.Forms.CheckBox SelectImages_checkBox;
        private System.Windows.Forms.CheckBox ModalityWorklist_checkBox;
        private System.Windows.Forms.CheckBox SynchronizeWith_checkBox;
        private System.Windows.Forms.ComboBox SelectImages_comboBox;
        private System.Windows.Forms.ComboBox ModalityWorklist_comboBox;
        private Help.PDFHelpProvider PreferencePanelsHelp;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ConnectionTimeout_textBox;
    }
}
