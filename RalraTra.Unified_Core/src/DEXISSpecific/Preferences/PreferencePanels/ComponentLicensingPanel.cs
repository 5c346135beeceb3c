/*
 * Edits the practice name, phone number and per-component licensing shown on this preferences
 * panel, with each list row holding its LicensedComponent in Tag. Loading defaults, loading
 * settings and saving all end in LoadData, which reloads the shared licensing service and rebuilds
 * the list. Checking a row, opening the context menu and committing a text edit each first enforce
 * the PracticeData security command, and a denial leaves or restores the previous value. Accepted
 * text edits are written into the service by ValidateData, and reach storage only when
 * SaveSettingsInternal calls Save.
 */
using System;
using System.Windows.Forms;

using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels
{
    public partial class ComponentLicensingPanel : PreferencePanelBase
    {
        /// <summary>
        /// Used as subitem Name so handlers can look up the expiry and hide cells by key instead of
        /// column index.
        /// </summary>
        private const string SubitemHideKey = "subitem hide";
        private const string SubitemExpiresKey = "subitem expires";

        /// <summary>
        /// One service instance is shared by every handler; edits made through it stay in memory
        /// until Save, and LoadData reloads it.
        /// </summary>
        private readonly ComponentLicensingService _licensingService = new ComponentLicensingService();

        public ComponentLicensingPanel()
        {
            InitializeComponent();
        }

        protected override void LoadDefaultsInternal()
        {
            base.LoadDefaultsInternal();
            // Unlike LoadSettingsInternal, this does not clear _loading.
            LoadData();
        }

        protected override void LoadSettingsInternal()
        {
            base.LoadSettingsInternal();
            LoadData();
            // Cleared only after the first fill, so the text assignments made by LoadData before
            // this point do not mark the panel dirty.
            _loading = false;
        }

        protected override void SaveSettingsInternal()
        {
            base.SaveSettingsInternal();
            _licensingService.Save();
            // Reloads after saving so the rows show the registration state recomputed by
            // TestRegistration.
            LoadData();
        }

        private void LoadData()
        {
            _licensingService.Load();
            textBoxPracticeName.Text = _licensingService.PracticeName;
            textBoxPhoneNumber.Text = _licensingService.PhoneNumber;
            // Detached while rebuilding so any ItemCheck raised while adding pre-checked rows does
            // not run the security and licensing commands.
            listViewComponents.ItemCheck -= ListViewComponentsItemCheck;
            listViewComponents.Items.Clear();
            foreach (LicensedComponent licensedComponent in _licensingService.Components)
            {
                // Refreshes the component's state before its row is built from IsLicensed and
                // IsTrial.
                _licensingService.TestRegistration(licensedComponent);
                listViewComponents.Items.Add(CreateListViewItem(licensedComponent));
            }
            listViewComponents.ItemCheck += ListViewComponentsItemCheck;
        }

        private ListViewItem CreateListViewItem(LicensedComponent licensedComponent)
        {
            // The box is checked only for a full license: a licensed trial shows unchecked.
            var listViewItem = new ListViewItem(licensedComponent.Title)
                                   {
                                       Tag = licensedComponent,
                                       Checked  = licensedComponent.IsLicensed && !licensedComponent.IsTrial
                                   };
            ListViewItem.ListViewSubItem listViewSubItem = listViewItem.SubItems.Add(licensedComponent.ExpriationDateAsString);
            listViewSubItem.Name = SubitemExpiresKey;
            // The hide column stays blank when HideComponent has no value, matching the disabled
            // hide menu item in ContextMenuStrip1Opening.
            listViewSubItem = listViewItem.SubItems.Add(licensedComponent.HideComponent.HasValue ?
                licensedComponent.HideComponent.Value ? Resources.StringComponentLicensingPanelHideComponentYes : Resources.StringComponentLicensingPanelHideComponentNo : null);
            listViewSubItem.Name = SubitemHideKey;

            return listViewItem;
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            if (_loading)
                return;

            OnIsDirty();
        }

        private void ListViewComponentsItemCheck(object sender, ItemCheckEventArgs e)
        {
            // On denial, setting NewValue back to CurrentValue cancels the toggle.
            if (!new DexSecurityCommand(ProtectedActions.PracticeData, this).Enforce())
            {
                e.NewValue = e.CurrentValue;
                return;
            }

            ListViewItem listViewItem = listViewComponents.Items[e.Index];
            var licensedComponent = (LicensedComponent)listViewItem.Tag;
            // The result of Enforce is not used; the new check state is recomputed from the
            // component afterwards, so if it is still unlicensed or a trial the box stays
            // unchecked.
            new ComponentLicensingSecurityCommand(licensedComponent, _licensingService, this).Enforce();
            e.NewValue = licensedComponent.IsLicensed && !licensedComponent.IsTrial ? CheckState.Checked : CheckState.Unchecked;
            // The command may change the expiry, so the cell is refreshed by its key.
            listViewItem.SubItems[SubitemExpiresKey].Text = licensedComponent.ExpriationDateAsString;
        }

        private void ContextMenuStrip1Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // MultiSelect is off, so when the menu opens SelectedItems[0] is the only selected
            // row.
            if (!new DexSecurityCommand(ProtectedActions.PracticeData, this).Enforce() ||
                listViewComponents.SelectedItems.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            ListViewItem listViewItem = listViewComponents.SelectedItems[0];
            var licensedComponent = (LicensedComponent)listViewItem.Tag;
            _licensingService.TestRegistration(licensedComponent);
            
            // The row is passed to the click handler through Tag; with no hide value the item is
            // disabled and Tag is null.
            if (licensedComponent.HideComponent.HasValue)
            {
                hideComponentToolStripMenuItem.Checked = licensedComponent.HideComponent.Value;
                hideComponentToolStripMenuItem.Enabled = true;
                hideComponentToolStripMenuItem.Tag = listViewItem;
            }
            else
            {
                hideComponentToolStripMenuItem.Checked = false;
                hideComponentToolStripMenuItem.Enabled = false;
                hideComponentToolStripMenuItem.Tag = null;
            }

            // Registering is offered only for unlicensed or trial components.
            registerComponentToolStripMenuItem.Enabled = !licensedComponent.IsLicensed || licensedComponent.IsTrial;
            registerComponentToolStripMenuItem.Tag = listViewItem;
        }

        private void HideComponentToolStripMenuItemClick(object sender, EventArgs e)
        {
            var menuItem = (ToolStripMenuItem)sender;
            var listViewItem = (ListViewItem)menuItem.Tag;
            var licensedComponent = (LicensedComponent)listViewItem.Tag;
            // Checked still holds the value set in ContextMenuStrip1Opening, so negating it gives
            // the new hide value.
            licensedComponent.HideComponent = !menuItem.Checked;
            listViewItem.SubItems[SubitemHideKey].Text = licensedComponent.HideComponent.Value ? Resources.StringComponentLicensingPanelHideComponentYes : Resources.StringComponentLicensingPanelHideComponentNo;
            if (!_loading)
                OnIsDirty();
        }

        private void RegisterComponentToolStripMenuItemClick(object sender, EventArgs e)
        {
            var menuItem = (ToolStripMenuItem)sender;
            var listViewItem = (ListViewItem)menuItem.Tag;
            // Changing Checked raises ItemCheck, so registration runs through
            // ListViewComponentsItemCheck and its security checks.
            listViewItem.Checked = !listViewItem.Checked;
        }

        private void TextBoxPhoneNumberValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The comparison ignores case, so changing only the case of the text counts as no
            // change and is not stored.
            if (string.Compare(textBoxPhoneNumber.Text, _licensingService.PhoneNumber, true) == 0)
                return;

            // A true result cancels Validating, which keeps focus in the box until the text is
            // valid or Escape restores it.
            e.Cancel = ValidateData((TextBox)sender, XLicenseWrapper.ValidatePhoneDigits, v => _licensingService.PhoneNumber = v,
                _licensingService.PhoneNumber, Resources.StringComponentLicensingPanelInValidPhoneNumber);
        }

        private void TextBoxPracticeNameValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (string.Compare(textBoxPracticeName.Text, _licensingService.PracticeName, true) == 0)
                return;

            e.Cancel = ValidateData((TextBox)sender, XLicenseWrapper.ValidatePracticeName, v => _licensingService.PracticeName = v,
                _licensingService.PracticeName, Resources.StringComponentLicensingPanelInValidPracticeName);
        }

        /// <summary>
        /// Returns the value for e.Cancel; on security denial the text is reverted and false is
        /// returned so focus can move on.
        /// </summary>
        private bool ValidateData(TextBox textBox, Func<string, bool> validate, Action<string> setValue, string currentValue, string message)
        {
            bool cancel = false;
            if (!new DexSecurityCommand(ProtectedActions.PracticeData, this).Enforce())
            {
                textBox.Text = currentValue;
                return false;
            }

            if (!validate(textBox.Text))
            {
                MessageBox.Show(this, message, Resources.StringComponentLicensingPanelChangeDataTitle);
                cancel = true;
            }
            else
            {
                // textBox.Tag holds the field description set in the designer, such as "phone
                // number".
                MessageBox.Show(this, string.Format(Resources.StringComponentLicensingPanelChangeDataMessage, textBox.Tag),
                    Resources.StringComponentLicensingPanelChangeDataTitle, MessageBoxButtons.OK);
                // Stores into the service only; the change is persisted by SaveSettingsInternal.
                setValue(textBox.Text);
            }

            return cancel;
        }

        private void TextBoxPhoneNumberKeyDown(object sender, KeyEventArgs e)
        { 
            if (e.KeyCode != Keys.Escape)
                return;

            // Restoring the service value makes the next Validating see no change and return
            // early.
            textBoxPhoneNumber.Text = _licensingService.PhoneNumber;
            e.SuppressKeyPress = true;
        }

        private void TextBoxPracticeNameKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Escape)
                return;

            textBoxPracticeName.Text = _licensingService.PracticeName;
            e.SuppressKeyPress = true;
        }
    }
}
