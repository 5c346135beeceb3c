/*
 * Shows an information dialog with an icon, a label and an OK button, whose text and layout come
 * from the form's resource file. InitializeComponent builds the controls and ties each one, and
 * the form itself, to one PDF help bookmark. The constructor then sets the back color.
 */
#region Using Directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.DEXISSpecific.Help;

#endregion

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
  public class SysInfoExportDialog : Form
  {
    #region Private Members
    private Button buttonOK;
    private Label labelDEXIS;
    private PictureBox pictureBox;
    /// <summary>
    /// Shared by all three controls and the form, each mapped to the same bookmark.
    /// </summary>
    private PDFHelpProvider SysInfoExportHelp;

    #endregion

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public SysInfoExportDialog()
    {
      //
      // Windows Form Designer support
      //
      InitializeComponent();
      // Runs after InitializeComponent, so it replaces any back color loaded from resources.
      this.BackColor = DexisColors.DexisBackColor;

    }

    #region Dispose

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Designer components are released only on explicit disposal, not from the finalizer path.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SysInfoExportDialog));
      this.buttonOK = new System.Windows.Forms.Button();
      this.labelDEXIS = new System.Windows.Forms.Label();
      this.pictureBox = new System.Windows.Forms.PictureBox();
      this.SysInfoExportHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // buttonOK
      // 
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Name = "buttonOK";
      this.SysInfoExportHelp.SetPDFBookmark(this.buttonOK, "SysInfoExportDialog");
      this.buttonOK.UseVisualStyleBackColor = true;
      // 
      // labelDEXIS
      // 
      resources.ApplyResources(this.labelDEXIS, "labelDEXIS");
      this.labelDEXIS.Name = "labelDEXIS";
      this.SysInfoExportHelp.SetPDFBookmark(this.labelDEXIS, "SysInfoExportDialog");
      // 
      // pictureBox
      // 
      this.pictureBox.BackgroundImage = global::RalraTra.Unified_Core.Properties.Resources.Info;
      resources.ApplyResources(this.pictureBox, "pictureBox");
      this.pictureBox.Name = "pictureBox";
      this.SysInfoExportHelp.SetPDFBookmark(this.pictureBox, "SysInfoExportDialog");
      this.pictureBox.TabStop = false;
      // 
      // SysInfoExportDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pictureBox);
      this.Controls.Add(this.labelDEXIS);
      this.Controls.Add(this.buttonOK);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SysInfoExportDialog";
      this.SysInfoExportHelp.SetPDFBookmark(this, "SysInfoExportDialog");
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
