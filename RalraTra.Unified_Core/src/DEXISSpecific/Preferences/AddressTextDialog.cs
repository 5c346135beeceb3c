/*
 * Lets the user view and edit a free-text address that is stored one line per entry in a text
 * file, Dentist.txt, in the preferences data directory. On load, the static AddressLines property
 * reads the file into the text box. On OK, the same property writes the edited lines back. Any
 * read or write failure shows a message and turns the dialog result into Cancel.
 */
using RalraTra.Unified_Core.DEXISSpecific.Help;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
    public partial class AddressTextDialog : Form
    {
        public AddressTextDialog()
        {
            InitializeComponent();
            this.BackColor = DexisColors.DexisBackColor;
        }

        private void AddressTextDialog_Load(object sender, EventArgs e)
        {
            try
            {
                // A null result means the file does not exist yet, so the text box keeps the
                // content the designer gave it.
                var addressLines = AddressLines;
                if (addressLines == null) return;
                _textBox.Lines = addressLines.ToArray();
            }
            catch (Exception exception)
            {
                MessageBox.Show(string.Format(Resources.StringFileLoadError, AddressTextFilename, exception.Message));
                // Setting DialogResult on a modal form closes it, so a file that cannot be read
                // never leaves an editable but unloaded dialog open.
                DialogResult = DialogResult.Cancel;
            }
        }

        private void _buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The button's OK result is set on the form before this Click handler runs, so
                // changing it to Cancel in the catch reports the failed write to the caller
                // instead.
                AddressLines = _textBox.Lines.ToList();
            }
            catch (Exception exception)
            {
                MessageBox.Show(string.Format(Resources.StringFileLoadError, AddressTextFilename, exception.Message));
                DialogResult = DialogResult.Cancel;
            }
        }

        public static string AddressTextFilename
        {
            get
            {
                // The path is rebuilt on each access, so a change to the data directory takes
                // effect on the next read or write.
                return Path.Combine(DEXISPreferences.Data.DataDirectory, "Dentist.txt");
            }
        }

        public static List<string> AddressLines
        {
            get
            {
                // A missing file yields null, while an existing empty file yields an empty list.
                if (!File.Exists(AddressTextFilename)) return null;

                TextReader tr = null;
                try
                {
                    tr = new StreamReader(AddressTextFilename);
                    string line;
                    var lines = new List<string>();
                    while ((line = tr.ReadLine()) != null)
                        lines.Add(line);
                    return lines;
                }
                finally
                {
                    // Closing in finally releases the file handle even when ReadLine throws.
                    if (tr != null)
                        tr.Close();
                }
            }
            set
            {
                TextWriter tw = null;
                try
                {
                    // Passing false as the append flag overwrites the whole file, so deleted lines
                    // do not survive a save.
                    tw = new StreamWriter(AddressTextFilename, false);
                    foreach (string line in value)
                        tw.WriteLine(line);
                }
                finally
                {
                    if (tw != null)
                        tw.Close();
                }
            }
        }
    }
}
