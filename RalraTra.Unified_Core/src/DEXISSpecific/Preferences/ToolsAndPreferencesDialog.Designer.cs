using System;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;
using static RalraTra.Unified_Core.Utility;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    partial class ToolsAndPreferencesDialog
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolsAndPreferencesDialog));
            this.buttonPageDefaults = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelSettingContainer = new System.Windows.Forms.Panel();
            this.listBoxSettingPanel = new System.Windows.Forms.ListBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ToolsAndPreferencesHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.SuspendLayout();
            // 
            // buttonPageDefaults
            // 
            this.buttonPageDefaults.AccessibleDescription = null;
            this.buttonPageDefaults.AccessibleName = null;
            resources.ApplyResources(this.buttonPageDefaults, "buttonPageDefaults");
            this.buttonPageDefaults.BackgroundImage = null;
            this.buttonPageDefaults.CausesValidation = false;
            this.ToolsAndPreferencesHelp.SetPDFBookmark(this.buttonPageDefaults, "ToolsAndPreferencesDialog");
            this.buttonPageDefaults.Font = null;
            this.buttonPageDefaults.Name = "buttonPageDefaults";
            this._toolTip.SetToolTip(this.buttonPageDefaults, resources.GetString("buttonPageDefaults.ToolTip"));
            this.buttonPageDefaults.UseVisualStyleBackColor = true;
            this.buttonPageDefaults.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // buttonApply
            // 
            this.buttonApply.AccessibleDescription = null;
            this.buttonApply.AccessibleName = null;
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.BackgroundImage = null;
            this.ToolsAndPreferencesHelp.SetPDFBookmark(this.buttonApply, "ToolsAndPreferencesDialog");
            this.buttonApply.Font = null;
            this.buttonApply.Name = "buttonApply";
            this._toolTip.SetToolTip(this.buttonApply, resources.GetString("buttonApply.ToolTip"));
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.CausesValidation = false;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ToolsAndPreferencesHelp.SetPDFBookmark(this.buttonCancel, "ToolsAndPreferencesDialog");
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            this._toolTip.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = null;
            this.ToolsAndPreferencesHelp.SetPDFBookmark(this.buttonOK, "ToolsAndPreferencesDialog");
            this.buttonOK.Font = null;
            this.buttonOK.Name = "buttonOK";
            this._toolTip.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ProtectedButtonClick);
            // 
            // panelSettingContainer
            // 
            this.panelSettingContainer.AccessibleDescription = null;
            this.panelSettingContainer.AccessibleName = null;
            resources.ApplyResources(this.panelSettingContainer, "panelSettingContainer");
            this.panelSettingContainer.BackgroundImage = null;
            this.panelSettingContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ToolsAndPreferencesHelp.SetPDFBookmark(this.panelSettingContainer, "ToolsAndPreferencesDialog");
            this.panelSettingContainer.Font = null;
            this.panelSettingContainer.Name = "panelSettingContainer";
            this._toolTip.SetToolTip(this.panelSettingContainer, resources.GetString("panelSettingContainer.ToolTip"));
            // 
            // listBoxSettingPanel
            // 
            this.listBoxSettingPanel.AccessibleDescription = null;
            this.listBoxSettingPanel.AccessibleName = null;
            resources.ApplyResources(this.listBoxSettingPanel, "listBoxSettingPanel");
            this.listBoxSettingPanel.BackgroundImage = null;
            this.ToolsAndPreferencesHelp.SetPDFBookmark(this.listBoxSettingPanel, "ToolsAndPreferencesDialog");
            this.listBoxSettingPanel.Font = null;
            this.listBoxSettingPanel.FormattingEnabled = true;
            this.listBoxSettingPanel.Name = "listBoxSettingPanel";
            this._toolTip.SetToolTip(this.listBoxSettingPanel, resources.GetString("listBoxSettingPanel.ToolTip"));
            this.listBoxSettingPanel.SelectedIndexChanged += new System.EventHandler(this.ListBoxSettingPanel_SelectedIndexChanged);
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            // 
            // ToolsAndPreferencesDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonPageDefaults);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.panelSettingContainer);
            this.Controls.Add(this.listBoxSettingPanel);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToolsAndPreferencesDialog";
            this.ToolsAndPreferencesHelp.SetPDFBookmark(this, "ToolsAndPreferencesDialog");
            this.ShowInTaskbar = false;
            this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);

		}
   
		#endregion

        private System.Windows.Forms.Button buttonPageDefaults;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Panel panelSettingContainer;
        private System.Windows.Forms.ListBox listBoxSettingPanel;
        private System.Windows.Forms.ToolTip _toolTip;
        private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider ToolsAndPreferencesHelp;
    }
}
