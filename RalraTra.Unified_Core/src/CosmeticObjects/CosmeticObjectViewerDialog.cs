/*
 * Shows PNG images from the smile library folder as paged thumbnails so the user can pick exactly
 * one, and the caller reads the chosen path from SelectedSmileObjectFilename. Load adds one tab
 * per library subfolder after the designer's All tab, fills the thumbnail viewer for the selected
 * tab and then refreshes the controls. Each tab change refills the viewer, while selection and
 * page events only refresh the page label, the selection count, the scroller and the OK button.
 * The _updatingGUI flag stops the scroller from writing its value back to the viewer while
 * UpdateGUI is setting it.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Help;

#endregion

namespace RalraTra.Unified_Core.CosmeticObjects
{
  public class CosmeticObjectViewerDialog : Form
  {
    #region Private Members
    private TrackBar trackBarScroller;
    private Button buttonForwardAll;
    private Button buttonForward;
    private Button buttonBack;
    private Button buttonBackAll;
    private Label labelRange;
    private TabControl tabControl;
    private Label labelSelection;
    private GroupBox groupBoxDivider3;
    private Button buttonOK;
    private Button buttonCancel;
    private TabPage tabPageAll;
    /// <summary>
    /// Set up in InitializeComponent with a paged view starting at page 1 and multi-select turned
    /// off; every paging control acts only on its Page property.
    /// </summary>
    private SmileObjectThumbnailViewer thumbnailViewer;
    private PDFHelpProvider CosmeticObjectViewerHelp;
    /// <summary>
    /// True only inside UpdateGUI, and cleared again at its end.
    /// </summary>
    private bool _updatingGUI = false;

    #endregion

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public CosmeticObjectViewerDialog()
    {
      //
      // Windows Form Designer support
      //
      InitializeComponent();
    }

    #region Properties

    /// <summary>
    /// Empty unless exactly one thumbnail is selected.
    /// </summary>
    public string SelectedSmileObjectFilename
    {
      get
      {
        // This is the same test that enables OK, so a caller that reads this after the dialog
        // closes with OK gets a filename.
        if (thumbnailViewer.Selection.Length == 1)
          return thumbnailViewer.Selection[0].Filename;
        return string.Empty;
      }
    }

    #endregion

    #region Event Handlers
    private void CosmeticObjectViewer_Load(object sender, EventArgs e)
    {
			using ( new Utility.BusyCursor() )
			{
				// Only the folders directly under the library folder become tabs. They are
				// appended after the All tab, so tab index 1 and later map to these folders in the
				// order they are returned.
				string[] directories = Directory.GetDirectories(DEXISPreferences.PatientAdministration.SmileLibraryFolder);
				string directory;

				for ( int i = 0; i < directories.Length; i++ )
				{
					directory = directories[i];

					// The tab text is the folder name, and it is combined with the library folder
					// again when the tab is shown.
					tabControl.TabPages.Add(Path.GetFileName(directory));
				}
			}

      // The designer already selects tab 0, so adding tabs is not relied on to fill the viewer.
      // The viewer is filled here directly, and then the controls are refreshed.
      UpdateThunbailViewer();
      UpdateGUI();
    }
    private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The viewer is refilled first, because UpdateGUI reads TotalPages and Page from the new
      // content.
      UpdateThunbailViewer();
      UpdateGUI();
    }
    private void ThumbnailViewer_SelectionChanged(object sender, EventArgs e)
    {
      UpdateGUI();
    }
    private void ThumbnailViewer_PageChanged(object sender, EventArgs e)
    {
      UpdateGUI();
    }
    private void ThumbnailViewer_DoubleClick(object sender, EventArgs e)
    {
      // Double-click accepts only while OK is enabled, which means exactly one thumbnail is
      // selected.
      if (buttonOK.Enabled)
        buttonOK.PerformClick();
    }
    private void ButtonBackAll_Click(object sender, EventArgs e)
    {
      // Pages are numbered from 1, which matches the scroller's Minimum of 1.
      thumbnailViewer.Page = 1;
    }
    private void ButtonBack_Click(object sender, EventArgs e)
    {
      thumbnailViewer.Page--;
    }
    private void TrackBarScroller_Scroll(object sender, EventArgs e)
    {
      if(!_updatingGUI)
        thumbnailViewer.Page = trackBarScroller.Value;
    }
    private void ButtonForward_Click(object sender, EventArgs e)
    {
      thumbnailViewer.Page++;
    }
    private void ButtonForwardAll_Click(object sender, EventArgs e)
    {
      // The last page is TotalPages. For example, with 4 pages this sets Page to 4, and UpdateGUI
      // then shows "Page 4 of 4".
      thumbnailViewer.Page = thumbnailViewer.TotalPages;
    }

    #endregion

    #region Private Methods

    private void UpdateThunbailViewer()
    {
      // Detached while the thumbnails are cleared and refilled, so the rebuild does not run
      // UpdateGUI part-way through. Callers run UpdateGUI once afterwards.
      thumbnailViewer.SelectionChanged -= new EventHandler(ThumbnailViewer_SelectionChanged);
      thumbnailViewer.ClearThumbnails();

      string[] filenames = null;

      // Index 0 is the designer's All tab and lists PNGs from every subfolder. Later tabs each
      // list the top level of one folder. With no tab selected, the viewer stays empty.
      if (tabControl.SelectedIndex == 0)
      {
        // AllDirectories also takes in PNGs nested deeper than the tab folders, so the All tab can
        // show files that no single folder tab lists.
        filenames = Directory.GetFiles(DEXISPreferences.PatientAdministration.SmileLibraryFolder, "*.png", SearchOption.AllDirectories);
      }
      else if (tabControl.SelectedIndex != -1)
      {
        string mode = Path.Combine(DEXISPreferences.PatientAdministration.SmileLibraryFolder, tabControl.SelectedTab.Text);
        filenames = Directory.GetFiles(mode, "*.png", SearchOption.TopDirectoryOnly);
      }

      if (filenames != null)
        thumbnailViewer.AddThumbnails(filenames);

      thumbnailViewer.SelectionChanged += new EventHandler(ThumbnailViewer_SelectionChanged);
    }
    private void UpdateGUI()
    {
      // Raised while the scroller is set here, so TrackBarScroller_Scroll does not write the page
      // back to the viewer.
      _updatingGUI = true;

      // The range is set before Value, because the TrackBar rejects a Value outside
      // Minimum..Maximum.
      trackBarScroller.Minimum = 1;
      trackBarScroller.Maximum = thumbnailViewer.TotalPages;

      // A newly selected tab can have fewer pages than the current one. For example, if the viewer
      // is on page 5 and the new tab has 2 pages, both viewer and scroller move to page 2.
      if (thumbnailViewer.Page <= thumbnailViewer.TotalPages)
        trackBarScroller.Value = thumbnailViewer.Page;
      else
      {
        thumbnailViewer.Page = thumbnailViewer.TotalPages;
        trackBarScroller.Value = thumbnailViewer.TotalPages;
      }

      labelRange.Text = string.Format("Page {0} of {1}", thumbnailViewer.Page, thumbnailViewer.TotalPages);
      labelSelection.Text = string.Format("Selected: {0}", thumbnailViewer.Selection.Length);
      // The OK button is enabled only when exactly one thumbnail is selected. With no selection,
      // OK stays disabled.
      bool bSelected = thumbnailViewer.Selection.Length == 1;

      buttonOK.Enabled = bSelected;

      _updatingGUI = false;
    }
    #endregion

    #region Dispose

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The components container is released only on an explicit Dispose call, not when the form
      // is finalized.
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CosmeticObjectViewerDialog));
      this.trackBarScroller = new System.Windows.Forms.TrackBar();
      this.buttonForwardAll = new System.Windows.Forms.Button();
      this.buttonForward = new System.Windows.Forms.Button();
      this.buttonBack = new System.Windows.Forms.Button();
      this.buttonBackAll = new System.Windows.Forms.Button();
      this.labelRange = new System.Windows.Forms.Label();
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tabPageAll = new System.Windows.Forms.TabPage();
      this.labelSelection = new System.Windows.Forms.Label();
      this.groupBoxDivider3 = new System.Windows.Forms.GroupBox();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.thumbnailViewer = new RalraTra.Unified_Core.CosmeticObjects.SmileObjectThumbnailViewer();
      this.CosmeticObjectViewerHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
      ((System.ComponentModel.ISupportInitialize)(this.trackBarScroller)).BeginInit();
      this.tabControl.SuspendLayout();
      this.SuspendLayout();
      // 
      // trackBarScroller
      // 
      this.trackBarScroller.AccessibleDescription = null;
      this.trackBarScroller.AccessibleName = null;
      resources.ApplyResources(this.trackBarScroller, "trackBarScroller");
      this.trackBarScroller.BackgroundImage = null;
      this.trackBarScroller.Font = null;
      this.trackBarScroller.Name = "trackBarScroller";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.trackBarScroller, "CosmeticObjectViewerDialog");
      this.trackBarScroller.TickStyle = System.Windows.Forms.TickStyle.None;
      this.trackBarScroller.Scroll += new System.EventHandler(this.TrackBarScroller_Scroll);
      // 
      // buttonForwardAll
      // 
      this.buttonForwardAll.AccessibleDescription = null;
      this.buttonForwardAll.AccessibleName = null;
      resources.ApplyResources(this.buttonForwardAll, "buttonForwardAll");
      this.buttonForwardAll.BackgroundImage = null;
      this.buttonForwardAll.Font = null;
      this.buttonForwardAll.ForeColor = System.Drawing.SystemColors.Control;
      this.buttonForwardAll.Image = global::RalraTra.Unified_Core.Properties.Resources.ForwardAll24;
      this.buttonForwardAll.Name = "buttonForwardAll";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.buttonForwardAll, "CosmeticObjectViewerDialog");
      this.buttonForwardAll.Click += new System.EventHandler(this.ButtonForwardAll_Click);
      // 
      // buttonForward
      // 
      this.buttonForward.AccessibleDescription = null;
      this.buttonForward.AccessibleName = null;
      resources.ApplyResources(this.buttonForward, "buttonForward");
      this.buttonForward.BackgroundImage = null;
      this.buttonForward.Font = null;
      this.buttonForward.ForeColor = System.Drawing.SystemColors.Control;
      this.buttonForward.Image = global::RalraTra.Unified_Core.Properties.Resources.Forward24;
      this.buttonForward.Name = "buttonForward";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.buttonForward, "CosmeticObjectViewerDialog");
      this.buttonForward.Click += new System.EventHandler(this.ButtonForward_Click);
      // 
      // buttonBack
      // 
      this.buttonBack.AccessibleDescription = null;
      this.buttonBack.AccessibleName = null;
      resources.ApplyResources(this.buttonBack, "buttonBack");
      this.buttonBack.BackgroundImage = null;
      this.buttonBack.Font = null;
      this.buttonBack.ForeColor = System.Drawing.SystemColors.Control;
      this.buttonBack.Image = global::RalraTra.Unified_Core.Properties.Resources.Back24;
      this.buttonBack.Name = "buttonBack";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.buttonBack, "CosmeticObjectViewerDialog");
      this.buttonBack.Click += new System.EventHandler(this.ButtonBack_Click);
      // 
      // buttonBackAll
      // 
      this.buttonBackAll.AccessibleDescription = null;
      this.buttonBackAll.AccessibleName = null;
      resources.ApplyResources(this.buttonBackAll, "buttonBackAll");
      this.buttonBackAll.BackgroundImage = null;
      this.buttonBackAll.Font = null;
      this.buttonBackAll.ForeColor = System.Drawing.SystemColors.Control;
      this.buttonBackAll.Image = global::RalraTra.Unified_Core.Properties.Resources.BackAll24;
      this.buttonBackAll.Name = "buttonBackAll";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.buttonBackAll, "CosmeticObjectViewerDialog");
      this.buttonBackAll.Click += new System.EventHandler(this.ButtonBackAll_Click);
      // 
      // labelRange
      // 
      this.labelRange.AccessibleDescription = null;
      this.labelRange.AccessibleName = null;
      resources.ApplyResources(this.labelRange, "labelRange");
      this.labelRange.BackColor = System.Drawing.SystemColors.Control;
      this.labelRange.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.labelRange.Font = null;
      this.labelRange.Name = "labelRange";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.labelRange, "CosmeticObjectViewerDialog");
      // 
      // tabControl
      // 
      this.tabControl.AccessibleDescription = null;
      this.tabControl.AccessibleName = null;
      resources.ApplyResources(this.tabControl, "tabControl");
      this.tabControl.BackgroundImage = null;
      this.tabControl.Controls.Add(this.tabPageAll);
      this.tabControl.Name = "tabControl";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.tabControl, "CosmeticObjectViewerDialog");
      this.tabControl.SelectedIndex = 0;
      this.tabControl.SelectedIndexChanged += new System.EventHandler(this.TabControl_SelectedIndexChanged);
      // 
      // tabPageAll
      // 
      this.tabPageAll.AccessibleDescription = null;
      this.tabPageAll.AccessibleName = null;
      resources.ApplyResources(this.tabPageAll, "tabPageAll");
      this.tabPageAll.BackgroundImage = null;
      this.tabPageAll.Font = null;
      this.tabPageAll.Name = "tabPageAll";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.tabPageAll, "CosmeticObjectViewerDialog");
      this.tabPageAll.UseVisualStyleBackColor = true;
      // 
      // labelSelection
      // 
      this.labelSelection.AccessibleDescription = null;
      this.labelSelection.AccessibleName = null;
      resources.ApplyResources(this.labelSelection, "labelSelection");
      this.labelSelection.BackColor = System.Drawing.SystemColors.Control;
      this.labelSelection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.labelSelection.Font = null;
      this.labelSelection.Name = "labelSelection";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.labelSelection, "CosmeticObjectViewerDialog");
      // 
      // groupBoxDivider3
      // 
      this.groupBoxDivider3.AccessibleDescription = null;
      this.groupBoxDivider3.AccessibleName = null;
      resources.ApplyResources(this.groupBoxDivider3, "groupBoxDivider3");
      this.groupBoxDivider3.BackgroundImage = null;
      this.groupBoxDivider3.Font = null;
      this.groupBoxDivider3.Name = "groupBoxDivider3";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.groupBoxDivider3, "CosmeticObjectViewerDialog");
      this.groupBoxDivider3.TabStop = false;
      // 
      // buttonOK
      // 
      this.buttonOK.AccessibleDescription = null;
      this.buttonOK.AccessibleName = null;
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.BackgroundImage = null;
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Font = null;
      this.buttonOK.Name = "buttonOK";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.buttonOK, "CosmeticObjectViewerDialog");
      this.buttonOK.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      this.buttonCancel.AccessibleDescription = null;
      this.buttonCancel.AccessibleName = null;
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.BackgroundImage = null;
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Font = null;
      this.buttonCancel.Name = "buttonCancel";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.buttonCancel, "CosmeticObjectViewerDialog");
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // thumbnailViewer
      // 
      this.thumbnailViewer.AccessibleDescription = null;
      this.thumbnailViewer.AccessibleName = null;
      this.thumbnailViewer.AllowDrag = false;
      this.thumbnailViewer.AllowMultiSelect = false;
      resources.ApplyResources(this.thumbnailViewer, "thumbnailViewer");
      this.thumbnailViewer.BackgroundImage = null;
      this.thumbnailViewer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.thumbnailViewer.Font = null;
      this.thumbnailViewer.LimitMultiSelect = false;
      this.thumbnailViewer.MultiSelectLimit = 2;
      this.thumbnailViewer.Name = "thumbnailViewer";
      this.thumbnailViewer.Page = 1;
      this.thumbnailViewer.PagedView = true;
      this.thumbnailViewer.PageSelected = false;
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this.thumbnailViewer, "CosmeticObjectViewerDialog");
      this.thumbnailViewer.DoubleClick += new System.EventHandler(this.ThumbnailViewer_DoubleClick);
      this.thumbnailViewer.SelectionChanged += new System.EventHandler(this.ThumbnailViewer_SelectionChanged);
      this.thumbnailViewer.PageChanged += new System.EventHandler(this.ThumbnailViewer_PageChanged);
      // 
      // CosmeticObjectViewerDialog
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.thumbnailViewer);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonOK);
      this.Controls.Add(this.trackBarScroller);
      this.Controls.Add(this.buttonForwardAll);
      this.Controls.Add(this.buttonForward);
      this.Controls.Add(this.buttonBack);
      this.Controls.Add(this.buttonBackAll);
      this.Controls.Add(this.labelRange);
      this.Controls.Add(this.tabControl);
      this.Controls.Add(this.labelSelection);
      this.Controls.Add(this.groupBoxDivider3);
      this.Font = null;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CosmeticObjectViewerDialog";
      this.CosmeticObjectViewerHelp.SetPDFBookmark(this, "CosmeticObjectViewerDialog");
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.CosmeticObjectViewer_Load);
      ((System.ComponentModel.ISupportInitialize)(this.trackBarScroller)).EndInit();
      this.tabControl.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
