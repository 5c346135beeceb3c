using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DTI.ImageMan.Twain;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace Acquisition.Tests
{
    /// <summary>
    /// TWAIN pictures: New in the picture acquisition dialog scans from the TWAIN device chosen
    /// in the preferences, takes the frame off and Select hands the picture to the host.
    /// </summary>
    [TestClass]
    public class TwainTests
    {
        [TestMethod]
        public void NewThenSelect_ChosenTwainDevice_PictureLessTheFrameReachesTheHost()
        {
            string folder = Path.Combine(Path.GetTempPath(), "AcquisitionTests", Guid.NewGuid().ToString("N"));
            DEXISPreferences.InitializeIniFilePaths(Path.Combine(folder, "DEXIS.ini"), Path.Combine(folder, "DEXIS_User.ini"));
            DEXISPreferences.DigitalCameraAcquisition.DigitalCameraDevice = TwainControl.SourceName;
            DEXISPreferences.DigitalCameraAcquisition.FrameRemoval = 20;

            PictureAcquisitionDialog.ImageSelectedEventArgs selected = null;
            using (var dialog = new PictureAcquisitionDialog { NewButtonEnabled = true, SelectButtonEnabled = true })
            {
                dialog.ImageSelected += (s, e) => selected = e;
                dialog.Show();
                ((Button)dialog.Controls.Find("_buttonNew", true).Single()).PerformClick();

                var thumbnail = dialog.Thumbnails.Single();
                Assert.IsTrue(thumbnail.New);
                Assert.AreEqual(PictureAcquisitionDialog.TwainSource, thumbnail.Source);

                ((Button)dialog.Controls.Find("_buttonSelect", true).Single()).PerformClick();
            }
            Assert.IsNotNull(selected, "the host receives the picture");
            Assert.AreEqual(PictureAcquisitionDialog.TwainSource, selected.Source);
            // The 640 x 480 page less 20 pixels on every edge.
            Assert.AreEqual(600, selected.Image.Width);
            Assert.AreEqual(440, selected.Image.Height);
        }
    }
}
