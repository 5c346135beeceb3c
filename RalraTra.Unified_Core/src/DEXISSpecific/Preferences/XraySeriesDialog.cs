using System.Drawing;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    /// <summary>
    /// The X-ray series dialog opened from the X-ray acquisition panel. The series settings
    /// (DEXISPreferences.Series) hold no values yet, so the dialog only offers Done.
    /// </summary>
    public class XraySeriesDialog : Form
    {
        public XraySeriesDialog()
        {
            var buttonDone = new Button
                                 {
                                     Name = "buttonDone",
                                     Text = Properties.Resources.StringOk,
                                     DialogResult = DialogResult.OK,
                                     Location = new Point(214, 12),
                                     Size = new Size(90, 26),
                                     UseVisualStyleBackColor = true
                                 };
            Controls.Add(buttonDone);
            AcceptButton = buttonDone;
            BackColor = DexisColors.DexisBackColor;
            ClientSize = new Size(316, 50);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "XraySeriesDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
