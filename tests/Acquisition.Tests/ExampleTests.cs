using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.Acquisition;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Device_Interface;

namespace Acquisition.Tests
{
    /// <summary>
    /// The host acquires an X-ray from the sensor chosen in the preferences into its viewer.
    /// </summary>
    [TestClass]
    public class ExampleTests
    {
        [TestMethod]
        public void AcquireXray_ChosenSensor_ImageIsShown()
        {
            // A fresh folder per run keeps preference files from other runs out of this one.
            string folder = Path.Combine(Path.GetTempPath(), "AcquisitionTests", Guid.NewGuid().ToString("N"));
            DEXISPreferences.InitializeIniFilePaths(Path.Combine(folder, "DEXIS.ini"), Path.Combine(folder, "DEXIS_User.ini"));
            var sensor = PluginScanner.GetPluginInformation("DevicePlugins.StandInSensor").Single(p => p.PluginType == PluginType.SingleStep);
            DEXISPreferences.XrayAcquisition.IntraoralXrayPlugin = sensor;
            DevicePluginPreferences.WritePluginDeviceConfiguration(sensor, "80x60");

            using (var form = new Example.MainForm())
            {
                form.Show();
                form.AcquireXray();
                var timeout = DateTime.Now.AddSeconds(20);
                // The image reaches the form through its message loop, so messages are pumped
                // until it is set or 20 seconds pass.
                while (form.Image == null && DateTime.Now < timeout)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.IsNotNull(form.Image, "the sensor image is shown");
                Assert.AreEqual(80, form.Image.ProcessedImage.Width);
                Assert.AreEqual(60, form.Image.ProcessedImage.Height);
                Assert.IsTrue(form.Image.ProcessedImage.IsGray);
            }
        }
    }
}
