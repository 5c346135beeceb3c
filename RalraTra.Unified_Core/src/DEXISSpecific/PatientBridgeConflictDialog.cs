/*
 * Shows a table of patient conflicts between the bridge and the datastore and lets the user choose
 * a winner for each row. ResolveConflicts feeds the entries in through Conflicts and shows the
 * dialog, which fills its rows on Load. Clicking a bridge or datastore cell sets that side as the
 * winner, and a double-click or key press flips the winner of the selected row. The entries are
 * the same objects that ResolveConflicts later hands to their Resolved callbacks, so winners
 * chosen here are the ones that get applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Properties;
using RalraTra.Unified_Core.PatientBridge;
using RalraTra.Unified_Core.DEXISSpecific.Help;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    public partial class PatientBridgeConflictDialog : Form, IPatientConflictResolver
    {
        /// <summary>
        /// These names are given to the bridge and datastore cells so the mouse-down handler can
        /// tell which column was hit.
        /// </summary>
        private const string BridgeItemName = "bridge";
        private const string DatastoreItemName = "datastore";
        private PDFHelpProvider ResolveConflitsHelp;

        public PatientBridgeConflictDialog()
        {
            InitializeComponent();
            BackColor=DexisColors.DexisBackColor;
        }
  
        public IEnumerable<PatientBridgeConflictEntry> Conflicts
        {
            get { return _conflicts; }
            set { _conflicts = value; }
        }

        /// <summary>
        /// Conflicts that all allow it are resolved to their proposed winners without asking;
        /// otherwise the user picks the winners here. Cancel leaves the patient as it is.
        /// </summary>
        public void ResolveConflicts(IEnumerable<PatientBridgeConflictEntry> conflicts, DexPatient patient, PatientBridgeCommands patientBridge)
        {
            // The sequence is read once, so the check, the dialog and the final loop all work on
            // the same entry objects.
            var entries = conflicts.ToArray();
            if (entries.Length == 0) return;
            // The dialog is skipped only when every entry allows auto-resolve; a single entry that
            // does not forces the user to decide.
            if (!entries.All(entry => entry.AllowAutoResolve))
            {
                Conflicts = entries;
                // Cancel or closing the window returns here, so no callbacks run and the patient
                // is not updated.
                if (ShowDialog() != DialogResult.OK) return;
            }
            // Entries without a Resolved callback are skipped, but the patient is still updated.
            foreach (var entry in entries.Where(entry => entry.Resolved != null))
                entry.Resolved();
            patient.Update();
        }

        private void PatientBridgeConflictDialog_Load(object sender, EventArgs e)
        {
            bool hasError = false;
            foreach (var entry in Conflicts)
            {
                var item =
                    new ListViewItem
                        {
                            Text = entry.Title,
                            Tag = entry,
                            ToolTipText = entry.ResolutionAction,
                        };
                item.SubItems.Add(new ListViewItem.ListViewSubItem {Text = entry.Description});
                item.SubItems.Add(new ListViewItem.ListViewSubItem {Text = entry.BridgeValueText, Name = BridgeItemName});
                item.SubItems.Add(new ListViewItem.ListViewSubItem {Text = entry.DatastoreValueText, Name = DatastoreItemName});
                item.SubItems.Add(new ListViewItem.ListViewSubItem {Text = entry.ResolvedValueText});

                conflictList.Items.Add(item);
                       
                // One unrecoverable entry is enough to show the unresolvable message and disable
                // the OK button.
                if (entry.UnRecoverable) hasError = true;
            }
            if(hasError)
            {
                textBoxMessage.Text = PatientBridgeResources.StringConflictUnresolvableMessage;
                buttonResolved.Enabled = false;
            }
            else
            {
                textBoxMessage.Text = PatientBridgeResources.StringConflictResolvableMessage;
            }
        }
        private IEnumerable<PatientBridgeConflictEntry> _conflicts;

        private void ConflictListMouseDown(object sender, MouseEventArgs e)
        {
            var hitTest = conflictList.HitTest(e.Location);
            // A click on empty space or outside any cell changes nothing.
            if (hitTest.Item == null || hitTest.SubItem == null) return;
            var entry = (PatientBridgeConflictEntry)hitTest.Item.Tag;
            if (hitTest.SubItem.Name == BridgeItemName)
            {
                // The bridge column stands for the practice-management side.
                entry.Winner = ConflictWinnerEnum.PracticeManagement;
            }
            else if (hitTest.SubItem.Name == DatastoreItemName)
            {
                entry.Winner = ConflictWinnerEnum.Datastore;
            }
            else return;
            // Index 4 is the resolved-value cell added last on Load, because the item text counts
            // as subitem 0.
            hitTest.Item.SubItems[4].Text = entry.ResolvedValueText;
        }
        private void ToggleResolvedValue()
        {
            if (conflictList.SelectedItems.Count > 0)
            {
                var item = conflictList.SelectedItems[0];
                var entry = (PatientBridgeConflictEntry) (item.Tag);
                // Any winner other than Datastore becomes Datastore, and Datastore becomes
                // PracticeManagement.
                entry.Winner = (entry.Winner == ConflictWinnerEnum.Datastore)
                                   ? ConflictWinnerEnum.PracticeManagement
                                   : ConflictWinnerEnum.Datastore;
                item.SubItems[4].Text = entry.ResolvedValueText;
            }
        }
        private void ConflictListMouseDoubleClick(object sender, MouseEventArgs e)
        {
            ToggleResolvedValue();
        }

        private void ConflictListKeyPress(object sender, KeyPressEventArgs e)
        {
            // Any key press flips the winner, whichever key it is.
            ToggleResolvedValue();
        }
    }
}
