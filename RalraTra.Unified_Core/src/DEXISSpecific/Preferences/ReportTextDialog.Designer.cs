namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    partial class ReportTextDialog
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportTextDialog));
            this._buttonOK = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._textBox = new System.Windows.Forms.TextBox();
            this.ReportTextHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _buttonOK
            // 
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.Name = "_buttonOK";
            this.ReportTextHelp.SetPDFBookmark(this._buttonOK, "ReportTextDialog");
            this.toolTip.SetToolTip(this._buttonOK, resources.GetString("_buttonOK.ToolTip"));
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.Name = "_buttonCancel";
            this.ReportTextHelp.SetPDFBookmark(this._buttonCancel, "ReportTextDialog");
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _textBox
            // 
            this._textBox.AcceptsReturn = true;
            this._textBox.AcceptsTab = true;
            resources.ApplyResources(this._textBox, "_textBox");
            this._textBox.Name = "_textBox";
            this.ReportTextHelp.SetPDFBookmark(this._textBox, "ReportTextDialog");
            this.toolTip.SetToolTip(this._textBox, resources.GetString("_textBox.ToolTip"));
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // ReportTextDialog
            // 
            this.AcceptButton = this._buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._textBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportTextDialog";
            this.ReportTextHelp.SetPDFBookmark(this, "ReportTextDialog");
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ReportTextDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _buttonOK;
        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.TextBox _textBox;
        private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider ReportTextHelp;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
