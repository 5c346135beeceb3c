using RalraTra.Unified_Core.DEXISSpecific.Help;
namespace RalraTra.Unified_Core.DEXISSpecific {
    partial class EditProviderDialog {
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

   
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label4;
            System.Windows.Forms.Label label5;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditProviderDialog));
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxProvider = new System.Windows.Forms.GroupBox();
            this.textBoxLicense = new System.Windows.Forms.TextBox();
            this.textBoxInitials = new System.Windows.Forms.TextBox();
            this.textBoxSuffix = new System.Windows.Forms.TextBox();
            this.textBoxPrefix = new System.Windows.Forms.TextBox();
            this.rasterImageViewerLogo = new RalraTra.Unified_Core.RasterImageViewer();
            this.buttonDeleteLogo = new System.Windows.Forms.Button();
            this.buttonAcquireLogo = new System.Windows.Forms.Button();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.labelLastName = new System.Windows.Forms.Label();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.labelFirstName = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.EditProviderHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            this.groupBoxProvider.SuspendLayout();
            this.SuspendLayout();
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            EditProviderHelp.SetPDFBookmark(label3, null);
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            EditProviderHelp.SetPDFBookmark(label2, null);
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            EditProviderHelp.SetPDFBookmark(label4, null);
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            EditProviderHelp.SetPDFBookmark(label5, null);
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            EditProviderHelp.SetPDFBookmark(this.buttonOK, "EditProviderDialog");
            this._toolTip.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // groupBoxProvider
            // 
            this.groupBoxProvider.Controls.Add(this.textBoxLicense);
            this.groupBoxProvider.Controls.Add(label5);
            this.groupBoxProvider.Controls.Add(this.textBoxInitials);
            this.groupBoxProvider.Controls.Add(this.textBoxSuffix);
            this.groupBoxProvider.Controls.Add(this.textBoxPrefix);
            this.groupBoxProvider.Controls.Add(label3);
            this.groupBoxProvider.Controls.Add(label2);
            this.groupBoxProvider.Controls.Add(label4);
            this.groupBoxProvider.Controls.Add(this.rasterImageViewerLogo);
            this.groupBoxProvider.Controls.Add(this.buttonDeleteLogo);
            this.groupBoxProvider.Controls.Add(this.buttonAcquireLogo);
            this.groupBoxProvider.Controls.Add(this.textBoxLastName);
            this.groupBoxProvider.Controls.Add(this.labelLastName);
            this.groupBoxProvider.Controls.Add(this.textBoxFirstName);
            this.groupBoxProvider.Controls.Add(this.labelFirstName);
            resources.ApplyResources(this.groupBoxProvider, "groupBoxProvider");
            this.groupBoxProvider.Name = "groupBoxProvider";
            this.EditProviderHelp.SetPDFBookmark(this.groupBoxProvider, "EditProviderDialog");
            this.groupBoxProvider.TabStop = false;
            // 
            // textBoxLicense
            // 
            resources.ApplyResources(this.textBoxLicense, "textBoxLicense");
            this.textBoxLicense.Name = "textBoxLicense";
            EditProviderHelp.SetPDFBookmark(this.textBoxLicense, null);
            // 
            // textBoxInitials
            // 
            resources.ApplyResources(this.textBoxInitials, "textBoxInitials");
            this.textBoxInitials.Name = "textBoxInitials";
            EditProviderHelp.SetPDFBookmark(this.textBoxInitials, null);
            // 
            // textBoxSuffix
            // 
            resources.ApplyResources(this.textBoxSuffix, "textBoxSuffix");
            this.textBoxSuffix.Name = "textBoxSuffix";
            EditProviderHelp.SetPDFBookmark(this.textBoxSuffix, null);
            // 
            // textBoxPrefix
            // 
            resources.ApplyResources(this.textBoxPrefix, "textBoxPrefix");
            this.textBoxPrefix.Name = "textBoxPrefix";
            EditProviderHelp.SetPDFBookmark(this.textBoxPrefix, null);
            // 
            // rasterImageViewerLogo
            // 
            this.rasterImageViewerLogo.AllowDrop = true;
            this.rasterImageViewerLogo.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.rasterImageViewerLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rasterImageViewerLogo.Image = null;
            resources.ApplyResources(this.rasterImageViewerLogo, "rasterImageViewerLogo");
            this.rasterImageViewerLogo.Name = "rasterImageViewerLogo";
            EditProviderHelp.SetPDFBookmark(this.rasterImageViewerLogo, "EditProviderDialog");
            this.rasterImageViewerLogo.TabStop = false;
            this.rasterImageViewerLogo.UseHighQualityPaint = false;
            // 
            // buttonDeleteLogo
            // 
            resources.ApplyResources(this.buttonDeleteLogo, "buttonDeleteLogo");
            this.buttonDeleteLogo.Name = "buttonDeleteLogo";
            EditProviderHelp.SetPDFBookmark(this.buttonDeleteLogo, "EditProviderDialog");
            this._toolTip.SetToolTip(this.buttonDeleteLogo, resources.GetString("buttonDeleteLogo.ToolTip"));
            this.buttonDeleteLogo.UseVisualStyleBackColor = true;
            this.buttonDeleteLogo.Click += new System.EventHandler(this.ButtonDeleteLogo_Click);
            // 
            // buttonAcquireLogo
            // 
            resources.ApplyResources(this.buttonAcquireLogo, "buttonAcquireLogo");
            this.buttonAcquireLogo.Name = "buttonAcquireLogo";
            EditProviderHelp.SetPDFBookmark(this.buttonAcquireLogo, "EditProviderDialog");
            this._toolTip.SetToolTip(this.buttonAcquireLogo, resources.GetString("buttonAcquireLogo.ToolTip"));
            this.buttonAcquireLogo.UseVisualStyleBackColor = true;
            this.buttonAcquireLogo.Click += new System.EventHandler(this.ButtonAcquireLogo_Click);
            // 
            // textBoxLastName
            // 
            resources.ApplyResources(this.textBoxLastName, "textBoxLastName");
            this.textBoxLastName.Name = "textBoxLastName";
            this.EditProviderHelp.SetPDFBookmark(this.textBoxLastName, "EditProviderDialog");
            this._toolTip.SetToolTip(this.textBoxLastName, resources.GetString("textBoxLastName.ToolTip"));
            this.textBoxLastName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelLastName
            // 
            resources.ApplyResources(this.labelLastName, "labelLastName");
            this.labelLastName.Name = "labelLastName";
            this.EditProviderHelp.SetPDFBookmark(this.labelLastName, "EditProviderDialog");
            // 
            // textBoxFirstName
            // 
            resources.ApplyResources(this.textBoxFirstName, "textBoxFirstName");
            this.textBoxFirstName.Name = "textBoxFirstName";
            this.EditProviderHelp.SetPDFBookmark(this.textBoxFirstName, "EditProviderDialog");
            this._toolTip.SetToolTip(this.textBoxFirstName, resources.GetString("textBoxFirstName.ToolTip"));
            this.textBoxFirstName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelFirstName
            // 
            resources.ApplyResources(this.labelFirstName, "labelFirstName");
            this.labelFirstName.Name = "labelFirstName";
            this.EditProviderHelp.SetPDFBookmark(this.labelFirstName, "EditProviderDialog");
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.EditProviderHelp.SetPDFBookmark(this.buttonCancel, "EditProviderDialog");
            this._toolTip.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            // 
            // EditProviderDialog
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxProvider);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditProviderDialog";
            this.EditProviderHelp.SetPDFBookmark(this, "EditProviderDialog");
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.EditProviderDialog_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.EditProviderDialog_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.EditProviderDialog_DragOver);
            this.groupBoxProvider.ResumeLayout(false);
            this.groupBoxProvider.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox groupBoxProvider;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.Label labelFirstName;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonAcquireLogo;
        private RasterImageViewer rasterImageViewerLogo;
        private System.Windows.Forms.Button buttonDeleteLogo;
        private System.Windows.Forms.ToolTip _toolTip;
        private PDFHelpProvider EditProviderHelp;
        private System.Windows.Forms.TextBox textBoxPrefix;
        private System.Windows.Forms.TextBox textBoxLicense;
        private System.Windows.Forms.TextBox textBoxInitials;
        private System.Windows.Forms.TextBox textBoxSuffix;
    }
}
