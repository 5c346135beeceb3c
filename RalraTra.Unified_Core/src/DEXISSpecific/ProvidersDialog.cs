/*
 * Shows a modal list of providers for one patient, where the user can add, edit or remove
 * providers and pick one for that patient. LoadProviderData fills the rows from the sorted
 * provider store, skipping removed providers, and records each row index against its provider ID;
 * every button handler and the closing handler read that map to find the selected provider.
 * Adding, editing or deleting reloads the whole list, which clears the selection and turns Modify
 * and Delete off until a row is picked again. When the form closes with a row selected, that
 * provider ID is written to the patient record. Typing in the search box takes a separate path
 * through a provider list service that sets the list's virtual size and selection instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    /// <summary>
    /// Localization: Complete
    /// </summary>
    public class ProvidersDialog : Form
    {
        #region Member Variables and Constructors

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Drives the search path and the SelectedReferrerId setter; its Providers array is filled
        /// by its own Load call, not by LoadProviderData.
        /// </summary>
        private readonly ProviderListService _ProviderListService = new ProviderListService();
        private System.Windows.Forms.ListView _listViewProvider;
        private System.Windows.Forms.Button buttonNew;
        private System.Windows.Forms.Button buttonModify;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonDone;
        private System.Windows.Forms.ColumnHeader columnHeaderProvider;
        private System.Windows.Forms.ColumnHeader columnHeaderID;
        private System.Windows.Forms.ToolTip _toolTip;
        private Unified_Core.DEXISSpecific.Help.PDFHelpProvider ProvidersHelp;
        private System.Windows.Forms.TextBox _textBoxSearch;
        private System.Windows.Forms.Label _labelProvider;
        /// <summary>
        /// The patient whose ProviderID is overwritten when the form closes with a row selected.
        /// </summary>
        private int _patientID;
        /// <summary>
        /// Receives the ID of a provider just added or edited, and the selected provider's ID on
        /// closing.
        /// </summary>
        private int providerId;
        /// <summary>
        /// Maps list row index to provider ID; for providers with IDs 42, 7 and 19 loaded in that
        /// order it holds {0:42, 1:7, 2:19}, so selecting row 1 gives 7.
        /// </summary>
        private Dictionary<int, int> _listViewProvidersDictionary = new Dictionary<int, int>();
        /// <summary>
        /// The row most recently reported as selected, used to scroll the list; it is not reset
        /// when a row is deselected.
        /// </summary>
        private System.Windows.Forms.ListViewItem _selectedItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProvidersDialog"/> class.
        /// </summary>
        /// <param name="patientId">The patient id.</param>
        public ProvidersDialog(int patientId)
        {
            // Must run before LoadProviderData, which uses the list view and buttons created here.
            this.InitializeComponent();
            this.BackColor = DexisColors.DexisBackColor;

            _patientID = patientId;

            LoadProviderData();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the selected referrer id.
        /// </summary>
        public int? SelectedReferrerId
        {
            get
            {
                // This reads from the row-to-ID map that the buttons use, so the ID matches the
                // selected row.
                return _listViewProvider.SelectedIndices.Count > 0 ? this._listViewProvidersDictionary[this._listViewProvider.SelectedIndices[0]] : (int?)null;
            }

            // Searches the service's Providers array; with IDs [5, 9], a value of 9 gives index 1,
            // while 3 gives -1, which becomes null so the selection is cleared.
            set
            {
                int? selectedIndex = null;
                if (value.HasValue)
                {
                    selectedIndex = Array.FindIndex(_ProviderListService.Providers, 0, (provider) => provider.ID == value.Value);
                    if (selectedIndex < 0)
                    {
                        selectedIndex = null;
                    }
                }

                SelectItemAndMoveToTop(selectedIndex);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Lists the view provider_ selected index changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ListViewProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so the count is 0 or 1 and both buttons follow whether a row is
            // selected.
            this.buttonModify.Enabled = this._listViewProvider.SelectedIndices.Count > 0;
            this.buttonDelete.Enabled = this._listViewProvider.SelectedIndices.Count > 0;
        }

        /// <summary>
        /// Buttons the new_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ButtonNew_Click(object sender, EventArgs e)
        {
            using (EditProviderDialog dialog = new EditProviderDialog())
            {
                // NewProviderService makes the edit dialog create a provider rather than change
                // one.
                dialog.ProviderService = new NewProviderService();
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The new ID is read only on OK; the reload that follows leaves no row
                    // selected.
                    providerId = dialog.ProviderService.Physician.ID;
                    LoadProviderData();
                }
            }
        }

        /// <summary>
        /// Modifies the provider event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ModifyProviderEventHandler(object sender, EventArgs e)
        {
            // Nothing is hilighted, returning
            if (this._listViewProvider.SelectedIndices.Count == 0)
            {
                return;
            }

            // The update service is built from the selected row's provider ID, and both it and the
            // dialog are disposed when this block ends.
            using (EditProviderDialog dialog = new EditProviderDialog())
            using (UpdateProviderService service = new UpdateProviderService(this._listViewProvidersDictionary[this._listViewProvider.SelectedIndices[0]]))
            {
                dialog.ProviderService = service;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    providerId = dialog.ProviderService.Physician.ID;
                    LoadProviderData();
                }
            }


        }

        /// <summary>
        /// Buttons the delete_ click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            if (this._listViewProvider.SelectedIndices.Count == 0)
            {
                return;
            }

            if (MessageBox.Show(Unified_Core.Properties.Resources.StringProviderDeleteWarning, Unified_Core.Properties.Resources.StringWarning, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Read-write access is asked for; if the returned provider is ReadOnly, removal is
                // skipped and the failure message is shown instead.
                using (var provider = DexProvider.GetProviderByID(this._listViewProvidersDictionary[this._listViewProvider.SelectedIndices[0]], PersonAccessType.ReadWrite))
                {

                    if (!provider.ReadOnly)
                    {
                        provider.Remove();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(this, Unified_Core.Properties.Resources.StringProvidersDialogDeleteProviderFailed);
                    }
                }

                // Runs after any Yes answer, whether or not the provider was removed.
                this.LoadProviderData();
            }
        }

        /// <summary>
        /// Providerses the dialog_ form closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs"/> instance containing the event data.</param>
        private void ProvidersDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether by Done or the title bar; with no row selected the
            // patient record is left unchanged.
            if (this._listViewProvider.SelectedIndices.Count > 0)
            {
                providerId = this._listViewProvidersDictionary[this._listViewProvider.SelectedIndices[0]];
                using (var patient = DexPatient.GetPatientByID(_patientID, PersonAccessType.ReadWrite))
                {
                    // A null patient means no record was found for the stored ID, so nothing is
                    // written.
                    if (patient != null)
                    {
                        patient.ProviderID = providerId;
                        patient.Update();
                    }
                }
            }
        }


        #endregion

        #region Member Variable Methods

        /// <summary>
        /// Loads the provider data into the listview.
        /// </summary>
        private void LoadProviderData()
        {
            // Clearing both together keeps row indices and dictionary keys in step, since keys are
            // assigned from the row count.
            this._listViewProvider.Items.Clear();
            this._listViewProvidersDictionary.Clear();

            // Load Providers
            var providers = DexProvider.GetAllProvidersSorted().Where(provider => !provider.Removed);
            foreach (DexProvider provider in providers)
            {
                this._listViewProvider.Items.Add(new ListViewItem(new[] { provider.FullName, provider.ExternalID }));
                // Items.Count - 1 is the index of the row just added, so keys run 0, 1, 2 in list
                // order.
                this._listViewProvidersDictionary.Add(this._listViewProvider.Items.Count - 1, provider.ID);
            }

            this._listViewProvider.Focus();
            // A fresh load has no selected row, so the buttons start disabled until
            // SelectedIndexChanged turns them on.
            this.buttonDelete.Enabled = false;
            this.buttonModify.Enabled = false;
        }

        private void _textBoxSearch_TextChanged(object sender, EventArgs e)
        {
            LoadProviderDataIntoListView();
        }

        private void ListViewReferrersItemSelectionChanged(object sender, System.Windows.Forms.ListViewItemSelectionChangedEventArgs e)
        {
            // Only selections are stored, so a deselection leaves the previous row in place.
            if (e.IsSelected)
                this._selectedItem = e.Item;
        }

        private void SelectItemAndMoveToTop(int? index)
        {
            // The old selection is cleared first; a null index therefore just leaves nothing
            // selected.
            this._listViewProvider.SelectedIndices.Clear();

            if (index.HasValue)
            {
                this._listViewProvider.SelectedIndices.Add(index.Value);
                if (this._selectedItem != null)
                {
                    // Scrolls so the recorded row is the first one visible.
                    this._listViewProvider.TopItem = this._selectedItem;
                }
            }
        }
        
        /// <summary>
        /// Loads the provider data into list view.
        /// </summary>
        private void LoadProviderDataIntoListView()
        {
            try
            {
                // Reloads the service's providers filtered by the current search text, then sizes
                // the list to the result count and reapplies the service's chosen index.
                this._ProviderListService.Load(this._textBoxSearch.Text);
                this._listViewProvider.VirtualListSize = this._ProviderListService.Providers.Length;
                SelectItemAndMoveToTop(this._ProviderListService.SelectedItemIndex);
            }
            catch (Exception ex)
            {
                // The error text from the exception is shown inside the localized message.
                MessageBox.Show(string.Format(Resources.StringQueryProviderError, ex.Message), Resources.StringError, MessageBoxButtons.OK);
                // The list stays disabled afterwards; nothing in this class turns it back on.
                this._listViewProvider.Enabled = false;
            }
        }

        #endregion

        #region Designer Generated Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components holds the tooltip, which is disposed here along with any other container
            // items.
            if( disposing && components != null )
                components.Dispose();
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProvidersDialog));
            this._listViewProvider = new System.Windows.Forms.ListView();
            this.columnHeaderProvider = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderID = new System.Windows.Forms.ColumnHeader();
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonDone = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._textBoxSearch = new System.Windows.Forms.TextBox();
            this.ProvidersHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this._labelProvider = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _listViewProvider
            // 
            this._listViewProvider.BackColor = System.Drawing.SystemColors.ControlLight;
            this._listViewProvider.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderProvider,
            this.columnHeaderID});
            this._listViewProvider.FullRowSelect = true;
            this._listViewProvider.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._listViewProvider.HideSelection = false;
            resources.ApplyResources(this._listViewProvider, "_listViewProvider");
            this._listViewProvider.MultiSelect = false;
            this._listViewProvider.Name = "_listViewProvider";
            this.ProvidersHelp.SetPDFBookmark(this._listViewProvider, "ProvidersDialog");
            this._toolTip.SetToolTip(this._listViewProvider, resources.GetString("_listViewProvider.ToolTip"));
            this._listViewProvider.UseCompatibleStateImageBehavior = false;
            this._listViewProvider.View = System.Windows.Forms.View.Details;
            this._listViewProvider.SelectedIndexChanged += new System.EventHandler(this.ListViewProvider_SelectedIndexChanged);
            this._listViewProvider.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.ListViewReferrersItemSelectionChanged);
            // 
            // columnHeaderProvider
            // 
            resources.ApplyResources(this.columnHeaderProvider, "columnHeaderProvider");
            // 
            // columnHeaderID
            // 
            resources.ApplyResources(this.columnHeaderID, "columnHeaderID");
            // 
            // buttonNew
            // 
            resources.ApplyResources(this.buttonNew, "buttonNew");
            this.buttonNew.Name = "buttonNew";
            this.ProvidersHelp.SetPDFBookmark(this.buttonNew, "ProvidersDialog");
            this._toolTip.SetToolTip(this.buttonNew, resources.GetString("buttonNew.ToolTip"));
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.ButtonNew_Click);
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Name = "buttonModify";
            this.ProvidersHelp.SetPDFBookmark(this.buttonModify, "ProvidersDialog");
            this._toolTip.SetToolTip(this.buttonModify, resources.GetString("buttonModify.ToolTip"));
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.ModifyProviderEventHandler);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Name = "buttonDelete";
            this.ProvidersHelp.SetPDFBookmark(this.buttonDelete, "ProvidersDialog");
            this._toolTip.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.ButtonDelete_Click);
            // 
            // buttonDone
            // 
            this.buttonDone.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonDone, "buttonDone");
            this.buttonDone.Name = "buttonDone";
            this.ProvidersHelp.SetPDFBookmark(this.buttonDone, "ProvidersDialog");
            this.buttonDone.UseVisualStyleBackColor = true;
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            // 
            // _textBoxSearch
            // 
            resources.ApplyResources(this._textBoxSearch, "_textBoxSearch");
            this._textBoxSearch.Name = "_textBoxSearch";
            this.ProvidersHelp.SetPDFBookmark(this._textBoxSearch, "ProvidersDialog");
            this._toolTip.SetToolTip(this._textBoxSearch, resources.GetString("_textBoxSearch.ToolTip"));
            this._textBoxSearch.TextChanged += new System.EventHandler(this._textBoxSearch_TextChanged);
            // 
            // _labelProvider
            // 
            resources.ApplyResources(this._labelProvider, "_labelProvider");
            this._labelProvider.Name = "_labelProvider";
            this.ProvidersHelp.SetPDFBookmark(this._labelProvider, "ProvidersDialog");
            // 
            // ProvidersDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._textBoxSearch);
            this.Controls.Add(this._labelProvider);
            this.Controls.Add(this.buttonDone);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonModify);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this._listViewProvider);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProvidersDialog";
            this.ProvidersHelp.SetPDFBookmark(this, "ProvidersDialog");
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProvidersDialog_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
