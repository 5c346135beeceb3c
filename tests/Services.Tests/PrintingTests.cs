using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;

namespace Services.Tests
{
    /// <summary>
    /// A text file printed (TextFilePrinter, from the licence details dialog). Needs the
    /// file printer that setup-printer.sh makes the default: its jobs land in /tmp/printed/out.prn.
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
            // The licence details dialog prints the licence agreement: the user presses OK in the
            // print dialog; any other window (a missing printer's message) is closed.
            var component = new ComponentLicensingService().GetComponentDexCom();
            component.LicenseAgreementFilePath = text;
            using (var dialog = new LicensedComponentDetailsDialog { Component = component, LicensingService = new ComponentLicensingService() })
            {
                dialog.Show();
                Ui.WhenShown(f => f != dialog, f => { if (f.AcceptButton != null) f.AcceptButton.PerformClick(); else f.Close(); },
                    Ui.Find<Button>(dialog, "buttonPrintLicense").PerformClick);
            }
            var watch = Stopwatch.StartNew();
            while (!(File.Exists(Output) && new FileInfo(Output).Length > 0) && watch.ElapsedMilliseconds < 20000)
                Thread.Sleep(200);
            Assert.IsTrue(File.Exists(Output) && new FileInfo(Output).Length > 0, "Nothing reached " + Output);
        }
    }
}
