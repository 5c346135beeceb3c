using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific.Help
{
    /// <summary>
    /// Gives controls help from the PDF manual: help requested on a control (F1, or a click in
    /// help mode, see HelpButtonEmulator) opens the manual at the page that the bookmark file
    /// gives for the control's topic. Both files sit in the application folder.
    /// </summary>
    public class PDFHelpProvider : Component
    {
        public const string ManualFileName = "Manual.pdf";
        public const string BookmarkFileName = "Bookmarks.xml";

        private readonly Dictionary<Control, string> _topics = new Dictionary<Control, string>();

        /// <summary>
        /// Registers the control under topic; a null topic gives the manual's first page.
        /// </summary>
        public void SetPDFBookmark(Control control, string topic)
        {
            if (!_topics.ContainsKey(control))
                control.HelpRequested += Control_HelpRequested;
            _topics[control] = topic;
        }

        public string GetPDFBookmark(Control control)
        {
            string topic;
            return _topics.TryGetValue(control, out topic) ? topic : null;
        }

        private void Control_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp(GetPDFBookmark((Control)sender));
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Opens the manual at the topic's page (page 1 for an unknown or null topic).
        /// </summary>
        public static void ShowHelp(string topic)
        {
            BookmarkDictionary bookmarks;
            try
            {
                using (var file = File.OpenRead(Path.Combine(Application.StartupPath, BookmarkFileName)))
                    bookmarks = BookmarkDictionary.DeSerialize(file);
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.StringCantOpenBookmarkFile, Resources.StringError);
                return;
            }

            var manual = new Uri(Path.Combine(Application.StartupPath, ManualFileName)).AbsoluteUri;
            try
            {
                Process.Start(new ProcessStartInfo(manual + "#page=" + bookmarks[topic ?? string.Empty]) { UseShellExecute = true });
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.StringAcrobatReaderNotFound, Resources.StringError);
            }
        }
    }
}
