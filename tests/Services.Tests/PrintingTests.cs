using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.Printing;

namespace Services.Tests
{
    /// <summary>
    /// J28: a text file printed. Needs the file printer that setup-printer.sh makes the default:
    /// its jobs land in /tmp/printed/out.prn.
    /// </summary>
    [TestClass]
    public class PrintingTests
    {
        const string Output = "/tmp/printed/out.prn";

        [TestMethod, Timeout(60000)]
        public void TextFile_PrintedToTheDefaultPrinter()
        {
            string text = Path.Combine(Host.Root, "print me.txt");
            File.WriteAllText(text, "First line\n\n" + new string('x', 200) + "\nLast line\n");
            File.Delete(Output);
            // The user presses OK in the print dialog; any other window (a missing printer's
            // message) is closed.
            Ui.WhenShown(f => true, f => { if (f.AcceptButton != null) f.AcceptButton.PerformClick(); else f.Close(); },
                () => new TextFilePrinter(text, null).Print());
            var watch = Stopwatch.StartNew();
            while (!(File.Exists(Output) && new FileInfo(Output).Length > 0) && watch.ElapsedMilliseconds < 20000)
                Thread.Sleep(200);
            Assert.IsTrue(File.Exists(Output) && new FileInfo(Output).Length > 0, "Nothing reached " + Output);
        }
    }
}
