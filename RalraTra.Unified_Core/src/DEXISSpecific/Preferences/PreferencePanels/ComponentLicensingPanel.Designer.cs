using RalraTra.Unified_Core.DEXISSpecific.Help;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    partial class ComponentLicensingPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentLicensingPanel));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPracticeName = new System.Windows.Forms.TextBox();
            this.textBoxPhoneNumber = new System.Windows.Forms.TextBox();
            this.listViewComponents = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.hideComponentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registerComponentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this.PreferencePanelsHelp = new PDFHelpProvider();
            this.panelContainer.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.AccessibleDescription = null;
            this.panelContainer.AccessibleName = null;
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.BackgroundImage = null;
            this.panelContainer.Controls.Add(this.listViewComponents);
            this.panelContainer.Controls.Add(this.textBoxPhoneNumber);
            this.panelContainer.Controls.Add(this.textBoxPracticeName);
            this.panelContainer.Controls.Add(this.label2);
            this.panelContainer.Controls.Add(this.label1);
            this.panelContainer.Font = null;
            this.PreferencePanelsHelp.SetPDFBookmark(this.panelContainer, "ComponentLicensingPanel");
            this.toolTipProvider.SetToolTip(this.panelContainer, resources.GetString("panelContainer.ToolTip"));
            // 
            // labelName
            // 
            this.labelName.AccessibleDescription = null;
            this.labelName.AccessibleName = null;
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Font = null;
            this.PreferencePanelsHelp.SetPDFBookmark(this.labelName, "ComponentLicensingPanel");
            this.toolTipProvider.SetToolTip(this.labelName, resources.GetString("labelName.ToolTip"));
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            this.PreferencePanelsHelp.SetPDFBookmark(this.label1, "ComponentLicensingPanel");
            this.toolTipProvider.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            this.PreferencePanelsHelp.SetPDFBookmark(this.label2, "ComponentLicensingPanel");
            this.toolTipProvider.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // textBoxPracticeName
            // 
            this.textBoxPracticeName.AccessibleDescription = null;
            this.textBoxPracticeName.AccessibleName = null;
            resources.ApplyResources(this.textBoxPracticeName, "textBoxPracticeName");
            this.textBoxPracticeName.BackgroundImage = null;
            this.textBoxPracticeName.Font = null;
            this.textBoxPracticeName.Name = "textBoxPracticeName";
            this.PreferencePanelsHelp.SetPDFBookmark(this.textBoxPracticeName, "ComponentLicensingPanel");
            this.textBoxPracticeName.Tag = "practice name";
            this.toolTipProvider.SetToolTip(this.textBoxPracticeName, resources.GetString("textBoxPracticeName.ToolTip"));
            this.textBoxPracticeName.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.textBoxPracticeName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxPracticeNameKeyDown);
            this.textBoxPracticeName.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxPracticeNameValidating);
            // 
            // textBoxPhoneNumber
            // 
            this.textBoxPhoneNumber.AccessibleDescription = null;
            this.textBoxPhoneNumber.AccessibleName = null;
            resources.ApplyResources(this.textBoxPhoneNumber, "textBoxPhoneNumber");
            this.textBoxPhoneNumber.BackgroundImage = null;
            this.textBoxPhoneNumber.Font = null;
            this.textBoxPhoneNumber.Name = "textBoxPhoneNumber";
            this.PreferencePanelsHelp.SetPDFBookmark(this.textBoxPhoneNumber, "ComponentLicensingPanel");
            this.textBoxPhoneNumber.Tag = "phone number";
            this.toolTipProvider.SetToolTip(this.textBoxPhoneNumber, resources.GetString("textBoxPhoneNumber.ToolTip"));
            this.textBoxPhoneNumber.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            this.textBoxPhoneNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxPhoneNumberKeyDown);
            this.textBoxPhoneNumber.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxPhoneNumberValidating);
            // 
            // listViewComponents
            // 
            this.listViewComponents.AccessibleDescription = null;
            this.listViewComponents.AccessibleName = null;
            resources.ApplyResources(this.listViewComponents, "listViewComponents");
            this.listViewComponents.BackgroundImage = null;
            this.listViewComponents.CheckBoxes = true;
            this.listViewComponents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listViewComponents.ContextMenuStrip = this.contextMenuStrip1;
            this.listViewComponents.Font = null;
            this.listViewComponents.FullRowSelect = true;
            this.listViewComponents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewComponents.HideSelection = false;
            this.listViewComponents.MultiSelect = false;
            this.listViewComponents.Name = "listViewComponents";
            this.PreferencePanelsHelp.SetPDFBookmark(this.listViewComponents, "ComponentLicensingPanel");
            this.toolTipProvider.SetToolTip(this.listViewComponents, resources.GetString("listViewComponents.ToolTip"));
            this.listViewComponents.UseCompatibleStateImageBehavior = false;
            this.listViewComponents.View = System.Windows.Forms.View.Details;
            this.listViewComponents.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ListViewComponentsItemCheck);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.AccessibleDescription = null;
            this.contextMenuStrip1.AccessibleName = null;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.BackgroundImage = null;
            this.contextMenuStrip1.Font = null;
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideComponentToolStripMenuItem,
            this.registerComponentToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.PreferencePanelsHelp.SetPDFBookmark(this.contextMenuStrip1, null);
            this.toolTipProvider.SetToolTip(this.contextMenuStrip1, resources.GetString("contextMenuStrip1.ToolTip"));
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip1Opening);
            // 
            // hideComponentToolStripMenuItem
            // 
            this.hideComponentToolStripMenuItem.AccessibleDescription = null;
            this.hideComponentToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.hideComponentToolStripMenuItem, "hideComponentToolStripMenuItem");
            this.hideComponentToolStripMenuItem.BackgroundImage = null;
            this.hideComponentToolStripMenuItem.Name = "hideComponentToolStripMenuItem";
            this.hideComponentToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.hideComponentToolStripMenuItem.Click += new System.EventHandler(this.HideComponentToolStripMenuItemClick);
            // 
            // registerComponentToolStripMenuItem
            // 
            this.registerComponentToolStripMenuItem.AccessibleDescription = null;
            this.registerComponentToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.registerComponentToolStripMenuItem, "registerComponentToolStripMenuItem");
            this.registerComponentToolStripMenuItem.BackgroundImage = null;
            this.registerComponentToolStripMenuItem.Name = "registerComponentToolStripMenuItem";
            this.registerComponentToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.registerComponentToolStripMenuItem.Click += new System.EventHandler(this.RegisterComponentToolStripMenuItemClick);
            // 
            // toolTipProvider
            // 
            this.toolTipProvider.IsBalloon = true;
            // 
            // $this
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Font = null;
            this.Name = "ComponentLicensingPanel";
            this.PreferencePanelsHelp.SetPDFBookmark(this, "ComponentLicensingPanel");
            this.toolTipProvider.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.panelContainer, 0);
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView listViewComponents;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.TextBox textBoxPhoneNumber;
        private System.Windows.Forms.TextBox textBoxPracticeName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem hideComponentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem registerComponentToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTipProvider;
        private PDFHelpProvider PreferencePanelsHelp;
    }
}
