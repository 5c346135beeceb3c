/*
 * Dialog that asks the user for a calibration length through one spin box. UM reads that value
 * multiplied by 1000, and setting UM divides by 1000 and clamps the result into the box's range.
 * The OK click checks the value and records a rejection in invalidValue, which the FormClosing
 * handler then reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using static RalraTra.Unified_Core.DIOViewer;

namespace RalraTra.Unified_Core.DEXISSpecific
{
	public class CalibrationBallInputDialog : MeasurementCalibrationForm
	{
        private Button _buttonOK;
        private Label label1;
        private Label lblInformation;
        private PictureBox pictureBox;
        private NumericUpDown _numericUpDownLength;
        private Help.PDFHelpProvider CalibrationBallInputHelp;

        /// <summary>
        /// Only the OK click sets this flag, and FormClosing reads it and clears it.
        /// </summary>
        private bool invalidValue = false;
        private System.ComponentModel.IContainer components = null;

		public CalibrationBallInputDialog()
		{
			InitializeComponent();
            // Set the back color to the Dexis Background color
            this.BackColor = DexisColors.DexisBackColor;
            // The box starts at 5, so UM reads 5000 until it is changed.
            _numericUpDownLength.Value = 5;
        }

        public override double UM
        {
            get
            {
                // The box value is scaled by 1000. For example, 2.5 in the box reads as 2500.
                return ((double)(double)_numericUpDownLength.Value) * 1000.0;
            }
            set
            {
                System.Diagnostics.Debug.Assert(value >= 0, "Length can't be negative!");
                // The value is clamped rather than rejected. 2500 sets the box to 2.5, and
                // 2,000,000 sets it to Maximum, which is 1000. Where the assert is not compiled, a
                // negative value sets the box to Minimum, which defaults to 0.
                _numericUpDownLength.Value = (decimal)Math.Min(_numericUpDownLength.Maximum, Math.Max(_numericUpDownLength.Minimum, (decimal)(value / 1000.0)));
            }
        }

        #region Events
        private void _buttonOK_Click(object sender, EventArgs e)
        {
            // The box's range allows 0, so a zero value is rejected here and not by the control.
            if (_numericUpDownLength.Value <= 0)
            {
                MessageBox.Show(Properties.Resources.StringErrorInvalidCalibrationValue,
                    Properties.Resources.StringError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // The flag cancels only the close that this click starts.
                invalidValue = true;
            }
            else
                invalidValue = false;
        }

        private void CalibrationLineInputDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The OK button's DialogResult closes the form, so cancelling here keeps it open after
            // a rejected value. The flag is cleared, so Cancel or the close box still close it.
            if (invalidValue)
            {
                e.Cancel = true;
                invalidValue = false;
            }
        }
        #endregion // Events
        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationBallInputDialog));
            this._buttonOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblInformation = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this._numericUpDownLength = new System.Windows.Forms.NumericUpDown();
            this.CalibrationBallInputHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownLength)).BeginInit();
            this.SuspendLayout();
            // 
            // _buttonOK
            // 
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.Name = "_buttonOK";
            this.CalibrationBallInputHelp.SetPDFBookmark(this._buttonOK, "CalibrationBallInputDialog");
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.CalibrationBallInputHelp.SetPDFBookmark(this.label1, "CalibrationBallInputDialog");
            // 
            // lblInformation
            // 
            resources.ApplyResources(this.lblInformation, "lblInformation");
            this.lblInformation.Name = "lblInformation";
            this.CalibrationBallInputHelp.SetPDFBookmark(this.lblInformation, "CalibrationBallInputDialog");
            // 
            // pictureBox
            // 
            this.pictureBox.Image = global::RalraTra.Unified_Core.Properties.Resources.Exclamation;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.CalibrationBallInputHelp.SetPDFBookmark(this.pictureBox, "CalibrationBallInputDialog");
            this.pictureBox.TabStop = false;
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
            this.CalibrationBallInputHelp.SetPDFBookmark(this._numericUpDownLength, "CalibrationBallInputDialog");
            // 
            // CalibrationBallInputDialog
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
            this.Name = "CalibrationBallInputDialog";
            this.CalibrationBallInputHelp.SetPDFBookmark(this, "CalibrationBallInputDialog");
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CalibrationLineInputDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numericUpDownLength)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}

}
