/*
 * A preferences panel for DICOM/PACS settings that loads saved or default values into text boxes,
 * a server list and check boxes, and writes them back on save. One BindingList of servers, with a
 * placeholder entry at index 0, backs four combo boxes through separate BindingSource objects, so
 * each box keeps its own selection while add, modify and delete edits appear in all of them. Event
 * handlers keep the check boxes consistent with the selected servers and report changes through
 * OnIsDirty unless _loading is set. Saving checks the port and timeout, writes every server except
 * the placeholder to the ini file, and stores a server name only for options whose check box is
 * ticked.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    public partial class DicomPacsPanel : PreferencePanelBase
    {
        #region private variables

        /// <summary>
        /// Shared source for all four combo boxes; every path that fills it puts the placeholder
        /// first, and the delete button is disabled while the placeholder is selected.
        /// </summary>
        private BindingList<DexisDicomServer> BoundServerList { get; set; }
        /// <summary>
        /// Limit on the list's count including the placeholder: the loaders set it to the
        /// configured maximum plus one, so a maximum of 3 allows a count of 4, the placeholder plus
        /// 3 servers.
        /// </summary>
        private int MaxNumberOfServers { get; set; }

        #endregion

        #region constructor
        public DicomPacsPanel()
        {
            // Must run first so the combo boxes exist before they are bound below.
            InitializeComponent();
            // Until a load method runs, the list holds only the placeholder and the limit is 1.
            MaxNumberOfServers = 1;
            BoundServerList = 
                new BindingList<DexisDicomServer>
                    {
                        new DexisDicomServer {FriendlyName = EmptyFriendlyName}
                    };

            // All four boxes bind the same list object, so a combo index equals the list index of
            // the same server.
            BindServerListToComboBox(ModifyServer_comboBox, BoundServerList);
            BindServerListToComboBox(DeleteServer_comboBox, BoundServerList);
            BindServerListToComboBox(ModalityWorklist_comboBox, BoundServerList);
            BindServerListToComboBox(SelectImages_comboBox, BoundServerList);
            
        }

        #endregion

        #region base class overrides

        protected override void LoadSettingsInternal()
        {
            base.LoadSettingsInternal();

            // Shows this computer's name rather than a stored value.
            MachineName_textBox.Text = Environment.MachineName;

            InputPort_textBox.Text = DEXISPreferences.DicomPacs.Port.ToString();

            AETitle_textBox.Text = DEXISPreferences.DicomPacs.AETitle;

            ConnectionTimeout_textBox.Text = DEXISPreferences.DicomPacs.ConnectionTimeout.ToString();

            #region ComboBoxes

            // The list must be filled before the lookups below, which search BoundServerList by
            // name; a name that is not found leaves the selection unchanged.
            LoadSavedServerList();
            SetComboBoxIndexToServer(ModalityWorklist_comboBox, DEXISPreferences.DicomPacs.WorklistServer);
            SetComboBoxIndexToServer(SelectImages_comboBox, DEXISPreferences.DicomPacs.QueryRetrieveServer);

            #endregion ComboBoxes

            #region Checkboxes

            // These come after the selection because SelectImages_SelectedIndexChanged unchecks
            // both boxes. Their own handlers make them exclusive: if both names are stored,
            // Autoload is checked, then checking Synchronize clears it, so only Synchronize stays
            // checked.
            AutoloadImages_checkBox.Checked = !string.IsNullOrEmpty(DEXISPreferences.DicomPacs.AutoLoadServer);
            SynchronizeWith_checkBox.Checked = !string.IsNullOrEmpty(DEXISPreferences.DicomPacs.SynchronizeServer);

            // Hidden controls still keep their values, and SaveSettingsInternal still reads them.
            if( DEXISPreferences.DicomPacs.Vista )
            {
                SelectImages_comboBox.Visible = false;
                SelectImages_checkBox.Visible = false;
                AutoloadImages_checkBox.Visible = false;
                SynchronizeWith_checkBox.Visible = false;
            }

            #endregion

            // Cleared at the end so later user edits reach OnIsDirty.
            _loading = false;
        }

        /// <summary>
        /// Same sequence as LoadSettingsInternal, but values come from the section defaults; the
        /// Vista check below still reads the current setting.
        /// </summary>
        protected override void LoadDefaultsInternal()
        {
            base.LoadDefaultsInternal();

            MachineName_textBox.Text = Environment.MachineName;
            
            InputPort_textBox.Text = DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "Port").ToString();

            AETitle_textBox.Text = (string)DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "AETitle");

            ConnectionTimeout_textBox.Text = DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "ConnectionTimeout").ToString();

            #region ComboBoxes

            LoadDefaultServerList();
            SetComboBoxIndexToServer(ModalityWorklist_comboBox, (string)DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "WorklistServer"));
            SetComboBoxIndexToServer(SelectImages_comboBox, (string)DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "QueryRetrieveServer"));

            #endregion ComboBoxes

            #region Checkboxes

            AutoloadImages_checkBox.Checked = !string.IsNullOrEmpty((string) DEXISPreferences.GetSettingsDefault(typeof (DicomPacsSection), "AutoLoadServer"));
            SynchronizeWith_checkBox.Checked = !string.IsNullOrEmpty((string) DEXISPreferences.GetSettingsDefault(typeof (DicomPacsSection), "SynchronizeServer"));

            if (DEXISPreferences.DicomPacs.Vista)
            {
                SelectImages_comboBox.Visible = false;
                SelectImages_checkBox.Visible = false;
                AutoloadImages_checkBox.Visible = false;
                SynchronizeWith_checkBox.Visible = false;
            }

            #endregion
        }

        protected override void SaveSettingsInternal()
        {
            base.SaveSettingsInternal();

            // Shown on every save, before any value is written.
            MessageBox.Show(Resources.StringDicomChangeWarning, Resources.StringWarning);

            int temp;
            
            // Text such as "0", "-5" or "abc" fails this test, so the default port is stored and
            // an error is shown instead.
            if(int.TryParse(InputPort_textBox.Text, out temp) && temp > 0)
                DEXISPreferences.DicomPacs.Port = temp;
            else
            {
                DEXISPreferences.DicomPacs.Port = (int)DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "Port");
                MessageBox.Show(Resources.String_Input_PORT_must_be_a_positive_integer, Resources.StringError);
            }

            // Same rule as the port: non-numeric or non-positive text stores the default timeout.
            if (int.TryParse(ConnectionTimeout_textBox.Text, out temp) && temp > 0)
                DEXISPreferences.DicomPacs.ConnectionTimeout = temp;
            else
            {
                DEXISPreferences.DicomPacs.ConnectionTimeout = (int)DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "ConnectionTimeout");
                MessageBox.Show(Resources.String_Connection_timeout_must_be_a_positive_integer, Resources.StringError);
            }

            DEXISPreferences.DicomPacs.AETitle = AETitle_textBox.Text;

            #region Save Server Info to File

            // The placeholder is a UI-only entry and is left out of the ini file.
            var serversToSave = BoundServerList.Where(server => server.FriendlyName != EmptyFriendlyName).ToList();
            DexisDicomServer.WriteListToIniFile(serversToSave);

            #endregion Save Server Info to File

            #region CheckBoxes

            // Each value is empty unless its check box is ticked and a real server is selected.
            // Synchronize and AutoLoad both take the selection from SelectImages_comboBox, so they
            // always name the query/retrieve server or nothing.
            DEXISPreferences.DicomPacs.WorklistServer = GetComboBoxServer(ModalityWorklist_checkBox, ModalityWorklist_comboBox);
            DEXISPreferences.DicomPacs.QueryRetrieveServer = GetComboBoxServer(SelectImages_checkBox, SelectImages_comboBox);
            DEXISPreferences.DicomPacs.SynchronizeServer = GetComboBoxServer(SynchronizeWith_checkBox, SelectImages_comboBox);
            DEXISPreferences.DicomPacs.AutoLoadServer = GetComboBoxServer(AutoloadImages_checkBox, SelectImages_comboBox);

            #endregion

        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A new BindingSource per box gives each box its own current position over the shared
        /// list, so selecting in one box does not move the others.
        /// </summary>
        private static void BindServerListToComboBox(ComboBox box, BindingList<DexisDicomServer> list)
        {
            box.DataSource = new BindingSource(list, null);
            box.DisplayMember = "FriendlyName";
        }

        /// <summary>
        /// Moves the box to the placeholder if it shows the server being deleted; it has to run
        /// before removal, while the indices still match.
        /// </summary>
        private static void FixComboBoxIndexOnDelete(ComboBox box, int deletedIndex)
        {
            if (box.SelectedIndex == deletedIndex) box.SelectedIndex = 0;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ?:, so the name is returned only when all three conditions
        /// hold; otherwise the result is an empty string.
        /// </summary>
        private static string GetComboBoxServer(CheckBox checkBox, ComboBox comboBox)
        {
            var server = (DexisDicomServer) comboBox.SelectedItem;

            return server != null &&
                   server.FriendlyName != EmptyFriendlyName &&
                   checkBox.Checked ? server.FriendlyName : string.Empty;
        }

        private void LoadSavedServerList()
        {
            // Plus one leaves room for the placeholder, e.g. a configured maximum of 2 gives a
            // limit of 3, which the placeholder plus 2 saved servers reach.
            MaxNumberOfServers = DEXISPreferences.DicomPacs.MaxNumberOfServers + 1;

            // Clearing and re-adding keeps the placeholder at index 0 on every reload.
            BoundServerList.Clear();
            BoundServerList.Add(new DexisDicomServer {FriendlyName = EmptyFriendlyName});

            var list = DexisDicomServer.ReadListFromIniFile();
            foreach (var s in list)
            {
                BoundServerList.Add(s);
            }

            if (BoundServerList.Count >= MaxNumberOfServers)
                AddServer_button.Enabled = false;
        }

        private void LoadDefaultServerList()
        {
            // Same as LoadSavedServerList, but the maximum and the servers come from the defaults.
            MaxNumberOfServers = ((int) DEXISPreferences.GetSettingsDefault(typeof(DicomPacsSection), "MaxNumberOfServers")) + 1;

            BoundServerList.Clear();
            BoundServerList.Add(new DexisDicomServer { FriendlyName = EmptyFriendlyName });

            var list = DexisDicomServer.ReadDefaultsFromIniFile();
            foreach (var s in list)
            {
                BoundServerList.Add(s);
            }

            if (BoundServerList.Count >= MaxNumberOfServers)
                AddServer_button.Enabled = false;
        }

        private void FixComboBoxIndexesOnDelete(int deletedIndex)
        {
            // -1 comes from ServerIndex when the server is null or not in the list.
            if (deletedIndex < 0) return;

            // Select the first item if the combo box references the item being deleted.
            FixComboBoxIndexOnDelete(ModifyServer_comboBox, deletedIndex);
            // The delete box is not handled here because DeleteServer_Clicked resets it to the
            // placeholder itself.
            FixComboBoxIndexOnDelete(ModalityWorklist_comboBox, deletedIndex);
            FixComboBoxIndexOnDelete(SelectImages_comboBox, deletedIndex);
        }

        /// <summary>
        /// An empty name leaves the box on its current item; for duplicate names the first match
        /// wins.
        /// </summary>
        private void SetComboBoxIndexToServer(ComboBox box, string serverName)
        {
            if (box == null || string.IsNullOrEmpty(serverName)) return;

            var server = BoundServerList.Where(s => s.FriendlyName == serverName).FirstOrDefault();

            if (server != null)
                box.SelectedIndex = BoundServerList.IndexOf(server);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// A real server enables and ticks the worklist option; the placeholder clears the tick and
        /// disables it, so a worklist server cannot be ticked without a selection.
        /// </summary>
        private void ModalityWorklist_SelectedIndexChanged(object sender, EventArgs e)
        {
            var server = (DexisDicomServer) ((ComboBox) sender).SelectedItem;

            if ( server == null || server.FriendlyName == EmptyFriendlyName)
            {
                ModalityWorklist_checkBox.Checked = false;
                ModalityWorklist_checkBox.Enabled = false;
            }
            else
            {
                ModalityWorklist_checkBox.Enabled = true;
                ModalityWorklist_checkBox.Checked = true;
            }

            if (!_loading) OnIsDirty();
        }

        /// <summary>
        /// Choosing a real server re-enables Autoload and Synchronize but clears their ticks, which
        /// is why the load methods set those boxes after setting this selection.
        /// </summary>
        private void SelectImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            var server = (DexisDicomServer)((ComboBox)sender).SelectedItem;

            if (server == null || server.FriendlyName == EmptyFriendlyName)
            {
                SelectImages_checkBox.Enabled = false;
                SelectImages_checkBox.Checked = false;
            }
            else
            {
                SelectImages_checkBox.Enabled = true;
                SelectImages_checkBox.Checked = true;
                AutoloadImages_checkBox.Enabled = true;
                AutoloadImages_checkBox.Checked = false;
                SynchronizeWith_checkBox.Enabled = true;
                SynchronizeWith_checkBox.Checked = false;
            }

            if (!_loading) OnIsDirty();
        }

        /// <summary>
        /// Modify is enabled only for a real server, so ModifyServer_Clicked does not get the
        /// placeholder through the button.
        /// </summary>
        private void ModifyServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            var server = (DexisDicomServer)((ComboBox)sender).SelectedItem;

            if (server == null || server.FriendlyName == EmptyFriendlyName)
                ModifyServer_button.Enabled = false;
            else
                ModifyServer_button.Enabled = true;
        }

        /// <summary>
        /// Delete is enabled only for a real server, so the placeholder cannot be removed through
        /// the button.
        /// </summary>
        private void DeleteServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            var server = (DexisDicomServer)((ComboBox)sender).SelectedItem;

            if (server == null || server.FriendlyName == EmptyFriendlyName)
                DeleteServer_button.Enabled = false;
            else
                DeleteServer_button.Enabled = true;
        }

        private void AddServer_Clicked(object sender, EventArgs e)
        {
            // The check covers every name in the list, including the placeholder, so "--" also
            // counts as taken.
            var test = new DicomServerDialog.DuplicateTest(friendlyName =>
                BoundServerList.Any(s => s.FriendlyName == friendlyName));

            using (var dialog = new DicomServerDialog(test))
            {
                // Port and Timeout come back from the dialog as strings and are parsed to ints
                // here.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    BoundServerList.Add(
                        new DexisDicomServer
                        {
                            FriendlyName = dialog.FriendlyName,
                            Peer = dialog.Peer,
                            Port = int.Parse(dialog.Port),
                            AETitle = dialog.AETitle,
                            Timeout = int.Parse(dialog.Timeout),
                            AutoStore = dialog.AutoStore
                        });

                    // The Add button stays disabled until a delete brings the count below the
                    // limit.
                    if (BoundServerList.Count >= MaxNumberOfServers)
                        AddServer_button.Enabled = false;

                    if (!_loading) OnIsDirty();
                }
            }
        }

        private void ModifyServer_Clicked(object sender, EventArgs e)
        {
            var value = (DexisDicomServer) ModifyServer_comboBox.SelectedItem;

            // The server's own current name is accepted, so it can be saved unchanged without
            // counting as a duplicate.
            var test = new DicomServerDialog.DuplicateTest(friendlyName =>
            {
                if (friendlyName == value.FriendlyName)
                    return false;
                return BoundServerList.Any(s => s.FriendlyName == friendlyName);
            });

            using( var dialog = new DicomServerDialog(test)
                                    {
                                        FriendlyName = value.FriendlyName,
                                        Peer = value.Peer,
                                        Port = value.Port.ToString(),
                                        AETitle = value.AETitle,
                                        Timeout = value.Timeout.ToString(),
                                        AutoStore = value.AutoStore
                                    })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    value.FriendlyName = dialog.FriendlyName;
                    value.Peer = dialog.Peer;
                    value.Port = int.Parse(dialog.Port);
                    value.AETitle = dialog.AETitle;
                    value.Timeout = int.Parse(dialog.Timeout);
                    value.AutoStore = dialog.AutoStore;
                    // The server object is edited in place, so the list raises no change by
                    // itself; ResetItem makes the bound combo boxes redraw the new name.
                    BoundServerList.ResetItem(ServerIndex(value));
                    OnIsDirty();
                }
            }
        }

        private void InputPort_textChanged(object sender, EventArgs e)
        {
            if (!_loading) OnIsDirty();
        }

        private void AETitle_textChanged(object sender, EventArgs e)
        {
            if (!_loading) OnIsDirty();
        }

        private DexisDicomServer FindServer(string friendlyName)
        {
            // Returns the first server with that name, or null if none matches.
            return BoundServerList
                .Where(s => s.FriendlyName == friendlyName)
                .FirstOrDefault();
        }

        private int ServerIndex(DexisDicomServer server)
        {
            // Returns -1 for null, which FixComboBoxIndexesOnDelete ignores.
            if (server == null) return -1;

            return BoundServerList.IndexOf(server);
        }

        private void DeleteServer_Clicked(object sender, EventArgs e)
        {
            var server = (DexisDicomServer)DeleteServer_comboBox.SelectedItem;

            // The confirmation text includes the server's name.
            var result = MessageBox.Show(
                string.Format(Resources.StringDicomPacsPanel_DeleteServer_Confirmation_Question, server.FriendlyName),
                Resources.StringDicomPacsPanel_DeleteServer_Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                // Other boxes are moved off the server while its index is still valid, before
                // Remove shifts the later entries down.
                FixComboBoxIndexesOnDelete(ServerIndex(server));
                BoundServerList.Remove(server);
                // Going back to the placeholder also disables the Delete button through
                // DeleteServer_SelectedIndexChanged.
                DeleteServer_comboBox.SelectedIndex = 0;

                // Deleting frees a slot, so Add is re-enabled once the count drops below the
                // limit.
                if (BoundServerList.Count < MaxNumberOfServers)
                    AddServer_button.Enabled = true;

                OnIsDirty();
            }
        }

        private void ModalityWorklist_CheckedChanged(object sender, EventArgs e)
        {
            if (!_loading) OnIsDirty();
        }

        /// <summary>
        /// Both branches clear Autoload and Synchronize; the only difference is whether the user
        /// can then tick them.
        /// </summary>
        private void SelectImages_CheckedChanged(object sender, EventArgs e)
        {
            if (SelectImages_checkBox.Checked)
            {
                AutoloadImages_checkBox.Enabled = SynchronizeWith_checkBox.Enabled = true;
                AutoloadImages_checkBox.Checked = SynchronizeWith_checkBox.Checked = false;
            }
            else
            {
                AutoloadImages_checkBox.Enabled = SynchronizeWith_checkBox.Enabled = false;
                AutoloadImages_checkBox.Checked = SynchronizeWith_checkBox.Checked = false;
            }

            if (!_loading) OnIsDirty();
        }

        /// <summary>
        /// Autoload and Synchronize are mutually exclusive: ticking one clears the other.
        /// </summary>
        private void AutoloadImages_CheckedChanged(object sender, EventArgs e)
        {
            if (AutoloadImages_checkBox.Checked)
                SynchronizeWith_checkBox.Checked = false;

            if (!_loading) OnIsDirty();
        }

        /// <summary>
        /// Mirror of AutoloadImages_CheckedChanged, so at most one of the two stays ticked.
        /// </summary>
        private void SynchronizeWith_CheckedChanged(object sender, EventArgs e)
        {
            if (SynchronizeWith_checkBox.Checked)
                AutoloadImages_checkBox.Checked = false;

            if (!_loading) OnIsDirty();
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }
        #endregion

        #region Consts and Fields

        /// <summary>
        /// The placeholder's name; a server with this name counts as no selection and is never
        /// written to the ini file.
        /// </summary>
        private const string EmptyFriendlyName = "--";

        #endregion
    }
}
