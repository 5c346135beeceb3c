/*
 * Turns a block of text into an array of lines for a PrintDocument, hard-wrapping each source line
 * at a character count chosen by orientation. The wrapped result replaces Text. PageNumber and
 * Offset stay at zero after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DentrixConverter
{
    public class TextDocument : PrintDocument 
    {
        public string[] Text;
        public int PageNumber;
        public int Offset;

        public TextDocument(string documentText, bool isLandscape)
        {   
            Text = documentText.Split(Environment.NewLine.ToCharArray());

            int pageWidth = (isLandscape) ? PrinterOrientation.Landscape : PrinterOrientation.Portrait;

            string[] lines = documentText.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);

            // do word wrap on the string for a page width of approx 80 chars for portrait, 130 chars
            // for landscape
            var newList = new List<string>();
            StringBuilder currentLine = new StringBuilder();

            int charCount = 0;
            // Each source line ends by adding whatever is left in currentLine, even when it is
            // empty. A blank line, or one whose length is an exact multiple of pageWidth,
            // therefore leaves an empty entry.
            for (int i = 0; i <= lines.Length - 1; i++)
            {
                string target = lines[i];
                for (int j = 0; j <= target.Length - 1; j++)
                {
                    char c = target[j];
                    charCount += 1;

                    // The character is appended before the break, so each wrapped piece holds
                    // exactly pageWidth characters and words may be split. A 170-character
                    // portrait line becomes 80 characters, a newline entry, another 80 characters,
                    // a newline entry and a final 10.
                    if (charCount >= pageWidth)
                    {
                        currentLine.Append(c);
                        newList.Add(currentLine.ToString());
                        newList.Add(System.Environment.NewLine);
                        currentLine = new StringBuilder();
                        charCount = 0;
                    }
                    else
                    {
                        currentLine.Append(c);
                    }
                }

                // add remaining unwrapped words to list
                newList.Add(currentLine.ToString());
                currentLine = new StringBuilder();
                charCount = 0;
            }

            Text = newList.ToArray();
        }
    }
}
