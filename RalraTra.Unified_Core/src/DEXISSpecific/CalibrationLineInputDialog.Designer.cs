namespace RalraTra.Unified_Core.DEXISSpecific
{
   partial class CalibrationLineInputDialog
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationLineInputDialog));
         this.lblInformation = new System.Windows.Forms.Label();
         this.pictureBox = new System.Windows.Forms.PictureBox();
         this.label1 = new System.Windows.Forms.Label();
         this._buttonOK = new System.Windows.Forms.Button();
         this._numericUpDownLength = new System.Windows.Forms.NumericUpDown();
         this.CalibrationLineInputHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this._numericUpDownLength)).BeginInit();
         this.SuspendLayout();
         // 
         // lblInformation
         // 
         resources.ApplyResources(this.lblInformation, "lblInformation");
         this.lblInformation.Name = "lblInformation";
         this.CalibrationLineInputHelp.SetPDFBookmark(this.lblInformation, "CalibrationLineInputDialog");
         // 
         // pictureBox
         // 
         this.pictureBox.Image = global::RalraTra.Unified_Core.Properties.Resources.Exclamation;
         resources.ApplyResources(this.pictureBox, "pictureBox");
         this.pictureBox.Name = "pictureBox";
         this.CalibrationLineInputHelp.SetPDFBookmark(this.pictureBox, "CalibrationLineInputDialog");
         this.pictureBox.TabStop = false;
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         this.CalibrationLineInputHelp.SetPDFBookmark(this.label1, "CalibrationLineInputDialog");
         // 
         // _buttonOK
         // 
         this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         resources.ApplyResources(this._buttonOK, "_buttonOK");
         this._buttonOK.Name = "_buttonOK";
         this.CalibrationLineInputHelp.SetPDFBookmark(this._buttonOK, "CalibrationLineInputDialog");
         this._buttonOK.UseVisualStyleBackColor = true;
         this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
         // 
         // _numericUpDownLength
         // 
         this._numericUpDownLength.DecimalPlaces = 2;
         this._numericUpDownLength.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
         resources.ApplyResources(this._numericUpDownLength, "_numericUpDownLength");
         this._numericUpDownLength.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
         this._numericUpDownLength.Name = "_numericUpDownLength";
         this.CalibrationLineInputHelp.SetPDFBookmark(this._numericUpDownLength, "CalibrationLineInputDialog");
         // 
         // CalibrationLineInputDialog
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._numericUpDownLength);
         this.Controls.Add(this._buttonOK);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.lblInformation);
         this.Controls.Add(this.pictureBox);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "CalibrationLineInputDialog";
         this.CalibrationLineInputHelp.SetPDFBookmark(this, "CalibrationLineInputDialog");
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CalibrationLineInputDialog_FormClosing);
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this._numericUpDownLength)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      private System.Windows.Forms.Label lblInformation;
      private System.Windows.Forms.PictureBox pictureBox;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Button _buttonOK;
      private System.Windows.Forms.NumericUpDown _numericUpDownLength;
      private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider CalibrationLineInputHelp;
   }
}
