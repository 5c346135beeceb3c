/*
 * Asks for a calibration length and exposes it as UM, 1000 times the control value. Because OK
 * closes the dialog through its DialogResult, its Click handler flags a non-positive value and
 * FormClosing then cancels that close.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Diagnostics;
using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.Properties;

#endregion // Using Directives

namespace RalraTra.Unified_Core.DEXISSpecific
{
   #region Class: CalibrationLineInputDialog

   public partial class CalibrationLineInputDialog : DIOViewer.MeasurementCalibrationForm
   {
      private bool invalidValue = false;

      #region Constructors

      public CalibrationLineInputDialog()
      {
         InitializeComponent();

         this.BackColor = DexisColors.DexisBackColor;
      }

      #endregion

      #region Properties

      public override double UM
      {
         get
         {
            // A control value of 2.5 yields 2500.
            return (double) _numericUpDownLength.Value * 1000.0;
         }
         set
         {
            Debug.Assert(value >= 0.0, "Length can't be negative!");
            // The value is clamped into the control's range because setting Value outside it
            // throws; 2,500,000 becomes 2500, which is then cut to the Maximum of 1000.
            _numericUpDownLength.Value = Math.Min(_numericUpDownLength.Maximum,
                  Math.Max(_numericUpDownLength.Minimum, (decimal) (value / 1000.0)));
         }
      }

      #endregion

      private void _buttonOK_Click(object sender, EventArgs e)
      {
         if (_numericUpDownLength.Value <= 0 )
         {
            MessageBox.Show(Resources.StringErrorInvalidCalibrationValue, Resources.StringError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            invalidValue = true;
         }
         else
            invalidValue = false;
      }

      private void CalibrationLineInputDialog_FormClosing(object sender, FormClosingEventArgs e)
      {
         if (invalidValue)
         {
            e.Cancel = true;
            // Cleared so only the close that follows the failed OK click is cancelled; a later
            // close, from the title bar for instance, goes through.
            invalidValue = false;
         }
      }
   }
   #endregion // public class CalibrationLineInputDialog
}
