/*
 * A read-only viewer of the logger's eight log files. The constructor asks Logger.Instance for
 * each file name, reads the whole file through ReadLog and puts it in a tab of its own. Each tab
 * is a snapshot taken when the form is built, so later log writes show only in a newly opened
 * viewer.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DentrixConverter.Properties;

namespace DentrixConverter
{
    /// <summary>
    ///     Shows the log files of the logger's session, one tab per file.
    /// </summary>
    public class LogViewer : Form
    {
        private TabControl logTabControl;

        public LogViewer()
        {
            // This must run first, because the loop below adds pages to the logTabControl created
            // here.
            InitializeComponent();
            Text = Resources.StringLogViewerTitle;

            var logger = Logger.Instance;
            // The order of this array sets the tab order; a log that does not exist yet still gets
            // its tab, left empty.
            foreach (var fileName in new[]
                                     {
                                         logger.SummaryLogfilename, logger.ImportLogfilename, logger.ErrorsLogfilename,
                                         logger.WarningLogfilename, logger.ImageErrorLogfilename,
                                         logger.MissingImageLogfilename, logger.SuccessLogfilename, logger.InfoLogfilename
                                     })
            {
                var textBox = new TextBox
                              {
                                  Dock = DockStyle.Fill,
                                  Multiline = true,
                                  ReadOnly = true,
                                  ScrollBars = ScrollBars.Both,
                                  WordWrap = false,
                                  Text = ReadLog(fileName)
                              };
                // The caption drops the folder, so only the file name shows.
                var page = new TabPage(Path.GetFileName(fileName));
                page.Controls.Add(textBox);
                logTabControl.TabPages.Add(page);
            }
        }

        /// <summary>
        ///     The logger keeps its files open while a session runs, so they are read with sharing.
        /// </summary>
        private static string ReadLog(string fileName)
        {
            if (!File.Exists(fileName))
                return string.Empty;

            // With the default share mode this open would fail with an IOException while the
            // logger holds the file for writing.
            using (var reader = new StreamReader(File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(LogViewer));
            logTabControl = new TabControl();
            SuspendLayout();
            // 
            // logTabControl
            // 
            resources.ApplyResources(logTabControl, "logTabControl");
            logTabControl.Name = "logTabControl";
            // 
            // LogViewer
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(logTabControl);
            Name = "LogViewer";
            ResumeLayout(false);
        }

        #endregion
    }
}
