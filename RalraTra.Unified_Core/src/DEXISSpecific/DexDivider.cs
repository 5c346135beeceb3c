/*
 * Provides a fixed 2-by-38 pixel divider control that never takes a tab stop. It is not treated as
 * a container for keyboard navigation. Its color is the shared DEXIS back color.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    public class DEXDivider : UserControl
    {
        private IContainer components = null;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Clearing this flag stops dialog keyboard navigation from treating the divider as
                // a parent of tabbable children.
                cp.ExStyle &= (~0x10000);  // Turn off WS_EX_CONTROLPARENT
                return cp;
            }
        }

        public DEXDivider()
        {
            TabStop = false;
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the designer's ControlDarkDark color.
            BackColor = DexisColors.DexisBackColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (DEXDivider));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlDarkDark;
            MaximumSize = new Size(2, 38);
            MinimumSize = new Size(2, 38);
            Name = "DEXDivider";
            ResumeLayout(false);
        }
    }
}
