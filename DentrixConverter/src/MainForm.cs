/*
 * The startup window. The user picks a practice management system here, then opens the settings
 * dialog or the conversion dialog for that choice, the log viewer, or help. On load, the window
 * closes itself if another process with the same name is running. Conversion is refused while the
 * shared handle Global._mDexisDb is zero.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DentrixConverter.Conversion;
using DentrixConverter.Misc;
using DentrixConverter.Properties;

namespace DentrixConverter
{
    /// <summary>
    ///     The main window: the practice management system choice and the buttons that open the
    ///     settings, the conversion, the log viewer and the help file.
    /// </summary>
    public class MainForm : Form
    {
        private Label practiceLabel;
        private ComboBox practiceComboBox;
        private Button settingsButton;
        private Button convertButton;
        private Button logButton;
        private Button helpButton;
        private Button exitButton;

        public MainForm()
        {
            InitializeComponent();
            // The list holds every enum value in declaration order; with a non-empty enum the
            // first value is preselected.
            practiceComboBox.DataSource = Enum.GetValues(typeof(PracticeManagementSystemEnum));
            // F1 raises HelpRequested on the focused control; Mono does not pass it on to the form.
            foreach (Control control in Controls)
                control.HelpRequested += MainFormHelpRequested;
        }

        private PracticeManagementSystemEnum PracticeManagementSystem
        {
            // The unboxing cast throws if no item is selected.
            get { return (PracticeManagementSystemEnum)practiceComboBox.SelectedItem; }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MainForm));
            practiceLabel = new Label();
            practiceComboBox = new ComboBox();
            settingsButton = new Button();
            convertButton = new Button();
            logButton = new Button();
            helpButton = new Button();
            exitButton = new Button();
            SuspendLayout();
            // 
            // practiceLabel
            // 
            resources.ApplyResources(practiceLabel, "practiceLabel");
            practiceLabel.Name = "practiceLabel";
            // 
            // practiceComboBox
            // 
            resources.ApplyResources(practiceComboBox, "practiceComboBox");
            practiceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            practiceComboBox.Name = "practiceComboBox";
            // 
            // settingsButton
            // 
            resources.ApplyResources(settingsButton, "settingsButton");
            settingsButton.Name = "settingsButton";
            settingsButton.Click += SettingsButtonClick;
            // 
            // convertButton
            // 
            resources.ApplyResources(convertButton, "convertButton");
            convertButton.Name = "convertButton";
            convertButton.Click += ConvertButtonClick;
            // 
            // logButton
            // 
            resources.ApplyResources(logButton, "logButton");
            logButton.Name = "logButton";
            logButton.Click += LogButtonClick;
            // 
            // helpButton
            // 
            resources.ApplyResources(helpButton, "helpButton");
            helpButton.Name = "helpButton";
            helpButton.Click += HelpButtonClick;
            // 
            // exitButton
            // 
            resources.ApplyResources(exitButton, "exitButton");
            exitButton.DialogResult = DialogResult.Cancel;
            exitButton.Name = "exitButton";
            exitButton.Click += ExitButtonClick;
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = exitButton;
            Controls.Add(practiceLabel);
            Controls.Add(practiceComboBox);
            Controls.Add(settingsButton);
            Controls.Add(convertButton);
            Controls.Add(logButton);
            Controls.Add(helpButton);
            Controls.Add(exitButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "MainForm";
            Load += MainFormLoad;
            HelpRequested += MainFormHelpRequested;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        ///     Only one copy of the program may run: a second one would write into the same imaging
        ///     database and log folder.
        /// </summary>
        private void MainFormLoad(object sender, EventArgs e)
        {
            var current = Process.GetCurrentProcess();
            // Any other process with the same name counts, whatever folder it was started from.
            if (Process.GetProcessesByName(current.ProcessName).Any(p => p.Id != current.Id))
            {
                MessageBox.Show(this, Resources.StringProcessRunning, Resources.StringErrorTitle);
                // Close runs only after the user dismisses the message box.
                Close();
            }
        }

        private void SettingsButtonClick(object sender, EventArgs e)
        {
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // disposes it.
            using (var configurationForm = new ConfigurationForm(PracticeManagementSystem))
            {
                configurationForm.ShowDialog(this);
            }
        }

        /// <summary>
        ///     The conversion writes into the imaging database that the settings dialog opened when
        ///     its settings were accepted; until then the user is sent to the settings.
        /// </summary>
        private void ConvertButtonClick(object sender, EventArgs e)
        {
            // Zero means no imaging database handle exists yet.
            if (Global._mDexisDb == IntPtr.Zero)
            {
                MessageBox.Show(this, Resources.StringNoPath, Resources.StringErrorTitle);
                return;
            }

            // Like the settings dialog, this one is modal and gets the current system choice.
            using (var convertForm = new ConvertForm(PracticeManagementSystem))
            {
                convertForm.ShowDialog(this);
            }
        }

        private void LogButtonClick(object sender, EventArgs e)
        {
            // The viewer is modeless: every click opens another window with a fresh read of the
            // logs, and several can be open at once.
            var viewer = new LogViewer();
            viewer.Show();
            viewer.Activate();
        }

        private void HelpButtonClick(object sender, EventArgs e)
        {
            // The button and F1 open the same help path, so changing the help file needs only the
            // resource.
            new HelpLauncher(this).ShowHelp(Resources.StringHelpPath);
        }

        private void MainFormHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            new HelpLauncher(this).ShowHelp(Resources.StringHelpPath);
        }

        private void ExitButtonClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
