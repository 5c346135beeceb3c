/*
 * Prints a text file on a printer the user picks, with the file name centred at the top of each
 * page and a page number at the bottom. Print resets the page state, shows the dialog, sets
 * margins and opens the reader, then calls PrintDocument.Print, which raises PrintPage once per
 * page. PrintPage pulls lines from GetLine, which reads from the shared reader and keeps the
 * unprinted tail of a long line in _wrappedLine. The reader is open only during Print, so
 * PrintPage and GetLine work only inside that call.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.Printing
{
    /// <summary>Prints a text file.</summary>
    public class TextFilePrinter
    {
        private readonly string _filePath;
        private readonly IWin32Window _owner;
        /// <summary>
        /// Opened and disposed inside Print; GetLine reads from it only while printDoc.Print runs.
        /// </summary>
        private StreamReader _streamToPrint;
        private int _currentPage;
        /// <summary>
        /// Rest of a source line not yet printed; null means the next GetLine call reads a new line
        /// from the file.
        /// </summary>
        private string _wrappedLine;
        private readonly Font _printFont = new Font("Lucida Console", 10);

        public TextFilePrinter(string filePath, IWin32Window owner)
        {
            _filePath = filePath;
            _owner = owner;
        }

        /// <summary>Displays the print dialog and prints the text file.</summary>
        public void Print()
        {
            // Reset so that a reused instance starts at page 1 and drops any tail left from an
            // earlier print.
            _currentPage = 1;
            _wrappedLine = null;

            PrintDialog printDialog = new PrintDialog();

            if (printDialog.ShowDialog(_owner) == DialogResult.OK)
            {
                PrinterSettings printerSettings = printDialog.PrinterSettings;

                // Margins are in hundredths of an inch: one inch at top and bottom, three quarters
                // of an inch at the sides.
                printerSettings.DefaultPageSettings.Margins.Bottom = 100;
                printerSettings.DefaultPageSettings.Margins.Left = 75;
                printerSettings.DefaultPageSettings.Margins.Right = 75;
                printerSettings.DefaultPageSettings.Margins.Top = 100;

                using (PrintDocument printDoc = new PrintDocument
                                                    {
                                                        PrinterSettings = printerSettings,
                                                        DocumentName = Path.GetFileName(_filePath)
                                                    })
                {
                    printDoc.PrintPage += PrintPage;

                    // Code page 1252 is the fallback encoding; the true flag lets a byte order
                    // mark in the file override it.
                    using (_streamToPrint = new StreamReader(_filePath, Encoding.GetEncoding(1252), true))
                    {
                        printDoc.Print();
                    }
                }
            }
        }

        /// <summary>Called when a page is being rendered.</summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap)
                                            {
                                                Alignment = StringAlignment.Center,
                                                LineAlignment = StringAlignment.Center
                                            };

            // The header box spans the full page width and the height of the top margin.
            RectangleF headerRect = new RectangleF(0, 0, e.PageBounds.Width, e.MarginBounds.Y);

            e.Graphics.DrawString(Path.GetFileName(_filePath), _printFont, Brushes.Black, headerRect, stringFormat);

            // The result is fractional; if it is 57.3, the loop below prints 58 lines, because 57
            // < 57.3 still holds.
            var linesPerPage = e.MarginBounds.Height / _printFont.GetHeight(e.Graphics);
            int linesPrinted = 0;
            string line = null;

            // The count test comes first, so no line is taken from the reader once the page is
            // full.
            while (linesPrinted < linesPerPage && (line = GetLine()) != null)
            {
                float y = e.MarginBounds.Top + (linesPrinted * _printFont.GetHeight(e.Graphics));
                e.Graphics.DrawString(line, _printFont, Brushes.Black, e.MarginBounds.Left, y, StringFormat.GenericTypographic);
                linesPrinted++;
            }

            stringFormat = new StringFormat(StringFormatFlags.NoWrap)
                               {
                                   Alignment = StringAlignment.Center,
                                   LineAlignment = StringAlignment.Center
                               };

            RectangleF footerRect = new RectangleF(0, e.MarginBounds.Bottom, e.PageBounds.Width, e.PageBounds.Bottom - e.MarginBounds.Bottom);

            // Post-increment prints the current number, then advances it for the next page.
            e.Graphics.DrawString("Page " + _currentPage++, _printFont, Brushes.Black, footerRect, stringFormat);

            // line is null only when GetLine reported end of file; if the loop stopped on the line
            // count, another page is requested.
            e.HasMorePages = line != null;
        }

        /// <summary>Returns a line of wrapped text to print.</summary>
        /// <returns>A line of wrapped text to print or <see langword="null"/> at the end of the file.</returns>
        private string GetLine()
        {
            const int max = 85;
            string next;

            // Reads only when no tail remains; an empty line in the file comes back as an empty
            // string, not null.
            if (_wrappedLine == null && (_wrappedLine = _streamToPrint.ReadLine()) == null)
            {
                return null;
            }

            // If the remainder of the line exceeds the max line length
            // then trim off the text up to the max line length at a good breaking point
            // and leave the remainder still in _wrappedLine for the next line.
            if (_wrappedLine.Length > max)
            {
                // Searches backward from index 84 across the first 85 characters for the last
                // space or tab.
                var lastIndexOfAny = _wrappedLine.LastIndexOfAny(new[] { ' ', '\t' }, max - 1, max);
                // The break keeps the whitespace at the end of the returned piece; with none, it
                // cuts at exactly 85. For a 100-character line with a space at index 40, it
                // returns 41 characters and keeps 59.
                var nextLength = lastIndexOfAny != -1 ? lastIndexOfAny + 1 : max;
                next = _wrappedLine.Substring(0, nextLength);
                _wrappedLine = _wrappedLine.Substring(next.Length);
            }
            else
            {
                next = _wrappedLine;
                _wrappedLine = null;
            }

            return next;
        }
    }
}
