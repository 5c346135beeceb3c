   /*
    * Window that mirrors a BackgroundWorker. The constructor subscribes to the worker's events and
    * shows a continuous bar when the worker reports progress, or a marquee otherwise. Progress
    * events update the label and the bar, and the Cancel button requests cancellation. On
    * completion the dialog sets DialogResult to Cancel, to Abort on error, or to OK, which closes
    * the form when it was opened with ShowDialog.
    */
   using System;
   using System.ComponentModel;
   using System.Windows.Forms;

   namespace RalraTra.Unified_Core
   {
      public class ProgressDialog : Form
      {
         private ProgressBar ShowProgressBar;
         private Label ProgressLabel;
         private BackgroundWorker _backgroundWorker;
         private Button _buttonCancel;
         private IContainer components = null;

         public ProgressDialog(BackgroundWorker backgroundWorker)
         {
            // InitializeComponent assigns a new BackgroundWorker to _backgroundWorker, so the
            // caller's worker must be stored after this call.
            InitializeComponent();

            ShowProgressBar.Minimum = 0;
            ShowProgressBar.Maximum = 100;
            ShowProgressBar.Value = 0;
            _backgroundWorker = backgroundWorker;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;

            if (_backgroundWorker.WorkerReportsProgress)
            {
               ShowProgressBar.Style = ProgressBarStyle.Continuous;
               _backgroundWorker.ProgressChanged += _backgroundWorker_ProgressChanged;
            }
            else
            {
               ShowProgressBar.Style = ProgressBarStyle.Marquee;
            }

            // Cancel is shown only when the worker supports cancellation, because otherwise
            // CancelAsync throws InvalidOperationException.
            if (_backgroundWorker.WorkerSupportsCancellation)
               _buttonCancel.Visible = true;
            else
               _buttonCancel.Visible = false;
         }

         private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
         {
            // UserState must be a string or null, or this cast throws.
            ProgressLabel.Text = (string)e.UserState;
            ProgressLabel.Refresh();
            // A ProgressPercentage outside the 0 to 100 range set in the constructor makes this
            // assignment throw ArgumentOutOfRangeException.
            ShowProgressBar.Value = e.ProgressPercentage;

            ShowProgressBar.Refresh();
            this.Refresh();
         }

         private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
         {
            if (e.Cancelled)
               this.DialogResult = DialogResult.Cancel;
            else if (e.Error != null)
               this.DialogResult = DialogResult.Abort;
            else
               this.DialogResult = DialogResult.OK;
         }

         private void _buttonCancel_Click(object sender, EventArgs e)
         {
            _backgroundWorker.CancelAsync();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressDialog));
            ShowProgressBar = new ProgressBar();
            ProgressLabel = new Label();
            _backgroundWorker = new BackgroundWorker();
            _buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // ShowProgressBar
            // 
            resources.ApplyResources(ShowProgressBar, "ShowProgressBar");
            ShowProgressBar.MarqueeAnimationSpeed = 10;
            ShowProgressBar.Name = "ShowProgressBar";
            ShowProgressBar.Style = ProgressBarStyle.Marquee;
            // 
            // ProgressLabel
            // 
            resources.ApplyResources(ProgressLabel, "ProgressLabel");
            ProgressLabel.Name = "ProgressLabel";
            // 
            // _buttonCancel
            // 
            resources.ApplyResources(_buttonCancel, "_buttonCancel");
            _buttonCancel.Name = "_buttonCancel";
            _buttonCancel.UseVisualStyleBackColor = true;
            _buttonCancel.Click += _buttonCancel_Click;
            // 
            // ProgressDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(_buttonCancel);
            this.Controls.Add(ProgressLabel);
            this.Controls.Add(ShowProgressBar);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);
         }
      }
   }
