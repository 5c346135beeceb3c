using System.ComponentModel;
using System.Windows.Forms;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// A BackgroundWorker that shows its progress in a ProgressDialog while it works.
    /// </summary>
    public class ProgressBackgroundWorker : BackgroundWorker
    {
        public string DialogTitle { get; set; }

        public string DialogMessage { get; set; }

        /// <summary>
        /// Starts the work once the dialog is shown and returns when the work has finished:
        /// OK, Cancel when cancelled, Abort on an error.
        /// </summary>
        public DialogResult ShowDialogAndDoWork(object argument)
        {
            using (var dialog = new ProgressDialog(this) { Text = DialogTitle })
            {
                dialog.Shown += (sender, e) =>
                {
                    OnProgressChanged(new ProgressChangedEventArgs(0, DialogMessage));
                    RunWorkerAsync(argument);
                };
                return dialog.ShowDialog();
            }
        }
    }
}
