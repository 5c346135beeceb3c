using System.ComponentModel;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Help;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    partial class AddressTextDialog
    {
        private IContainer components = null;
        private TextBox _textBox;
        private Button _buttonCancel;
        private Button _buttonOK;
        private PDFHelpProvider AddressTextHelp;
        private ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressTextDialog));
            this._textBox = new System.Windows.Forms.TextBox();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._buttonOK = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.AddressTextHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.SuspendLayout();
            // 
            // _textBox
            // 
            this._textBox.AcceptsReturn = true;
            this._textBox.AcceptsTab = true;
            resources.ApplyResources(this._textBox, "_textBox");
            this._textBox.Name = "_textBox";
            this.AddressTextHelp.SetPDFBookmark(this._textBox, "AddressTextDialog");
            this.toolTip.SetToolTip(this._textBox, resources.GetString("_textBox.ToolTip"));
            // 
            // _buttonCancel
            // 
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.Name = "_buttonCancel";
            this.AddressTextHelp.SetPDFBookmark(this._buttonCancel, "AddressTextDialog");
            this._buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _buttonOK
            // 
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.Name = "_buttonOK";
            this.AddressTextHelp.SetPDFBookmark(this._buttonOK, "AddressTextDialog");
            this.toolTip.SetToolTip(this._buttonOK, resources.GetString("_buttonOK.ToolTip"));
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // AddressTextDialog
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
            this.Name = "AddressTextDialog";
            this.AddressTextHelp.SetPDFBookmark(this, "AddressTextDialog");
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.AddressTextDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
