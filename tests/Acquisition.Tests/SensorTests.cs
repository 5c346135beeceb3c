using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Acquisition;
using RalraTra.Unified_Device_Interface;

namespace Acquisition.Tests
{
    /// <summary>
    /// Sensor plug-ins: found by PluginScanner, loaded and acquired through DigitalSensor
    /// (polling) and DigitalSensorAsync (plug-in events), and a plug-in that fails to open.
    /// </summary>
    [TestClass]
    public class SensorTests
    {
        private const string StandIn = "DevicePlugins.StandInSensor";

        private static PluginInformation SensorEntry()
        {
            // Single throws unless the plug-in has exactly one SingleStep entry.
            return PluginScanner.GetPluginInformation(StandIn).Single(p => p.PluginType == PluginType.SingleStep);
        }

        [TestMethod]
        public void ScanForPlugins_FindsTheSensorPluginInTheStartupFolder_OneEntryPerTypeAndModality()
        {
            // The program runs in its own mono process so its console output can be read.
            var program = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Output is read to the end before waiting, so a full pipe cannot hold the child while
            // this thread waits for it to exit.
            string output = program.StandardOutput.ReadToEnd();
            Assert.IsTrue(program.WaitForExit(30000));

            StringAssert.Contains(output, "all: " + StandIn);
            StringAssert.Contains(output, "SingleStep Intraoral: Stand-in X-ray sensor (" + StandIn + ")");
            StringAssert.Contains(output, "TwoStepImaging Extraoral: Stand-in imaging plate (" + StandIn + ")");
            // Each plug-in type is listed under one modality only: SingleStep as intraoral,
            // TwoStepImaging as extraoral.
            Assert.IsFalse(output.Contains("SingleStep Extraoral"), output);
            Assert.IsFalse(output.Contains("TwoStepImaging Intraoral"), output);
        }

        [TestMethod]
        public void DigitalSensor_PollsTriggerPreviewsAndImage_BackupSaveNeedsWpf()
        {
            // The worker reports to the thread that started it, as in the program's window.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var steps = new List<string>();
            var previews = new List<PreviewData>();
            Exception error = null;
            using (var sensor = new DigitalSensor())
            {
                sensor.DeviceInitializing += (s, e) => steps.Add("initializing");
                sensor.DeviceWaitingForImage += (s, e) => steps.Add("waiting");
                sensor.DeviceTriggered += (s, e) => steps.Add("triggered");
                sensor.PreviewGot += (s, e) => previews.Add(e.Data);
                sensor.DeviceGettingImage += (s, e) => steps.Add("getting image");
                sensor.ImageGot += (s, e) => steps.Add("image");
                sensor.Error += (s, e) => error = e.Error;

                sensor.OpenPlugin(SensorEntry());
                sensor.OpenDevice("64x32");
                Assert.AreEqual(DigitalSensor.DeviceState.DeviceOpened, sensor.State);
                sensor.StartAcquisition();
                Assert.AreEqual(DigitalSensor.DeviceState.DeviceAcquiring, sensor.State);
                var timeout = DateTime.Now.AddSeconds(20);
                // Pumping messages lets the worker's reports, posted to this thread's context,
                // run; the state leaves DeviceAcquiring once the run ends.
                while (sensor.State == DigitalSensor.DeviceState.DeviceAcquiring && DateTime.Now < timeout)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Assert.AreEqual(DigitalSensor.DeviceState.DeviceOpened, sensor.State, "the device is open again after the run");
                // "image" is missing from the list because the run ends in the error checked
                // below.
                CollectionAssert.AreEqual(new[] { "initializing", "waiting", "triggered", "getting image" }, steps);
                // The preview bands, left to right, make up the whole exposure.
                using (var preview = new RasterImage(PreviewType.LeftToRight, previews.ToArray()))
                {
                    Assert.AreEqual(64, preview.Width);
                    Assert.AreEqual(32, preview.Height);
                }
                // The image is read, then saved as the backup through a WPF BitmapSource, which
                // Mono does not have: the run ends with that error instead of ImageGot.
                Assert.IsNotNull(error);
                StringAssert.Contains(error.ToString(), "PresentationCore");
            }
        }

        [TestMethod]
        public void DigitalSensorAsync_PluginEventsDeliverTheImage()
        {
            // Plug-in events arrive on other threads; the test thread only waits for
            // AcquisitionComplete to set this.
            var done = new ManualResetEvent(false);
            ImageData image = null;
            int previews = 0;
            bool triggered = false;
            var sensor = new DigitalSensorAsync();
            sensor.DeviceTriggered += (s, e) => triggered = true;
            // Interlocked because previews may be counted from a thread other than the test's.
            sensor.PreviewGot += (s, e) => Interlocked.Increment(ref previews);
            sensor.ImageGot += (s, e) => image = e.ImageData;
            sensor.AcquisitionComplete += (s, e) => done.Set();
            sensor.Error += (s, e) => Assert.Fail(e.Error.ToString());

            sensor.OpenPlugin(SensorEntry());
            sensor.OpenDevice("48x40");
            sensor.StartAcquisition();

            Assert.IsTrue(done.WaitOne(20000), "the acquisition completes");
            Assert.IsTrue(triggered);
            Assert.AreEqual(8, previews);
            Assert.AreEqual(48, image.Width);
            Assert.AreEqual(40, image.Height);
            // At 8 bits one byte holds one pixel: 48 × 40 = 1920 bytes.
            Assert.AreEqual(8, image.BitDepth);
            Assert.AreEqual(48 * 40, image.Data.Length);
            using (var raster = new RasterImage(image))
            using (var dio = new DynamicImageObject(raster))
                Assert.IsTrue(dio.ProcessedImage.IsGray);
        }

        [TestMethod]
        public void DigitalSensorAsync_AfterAnAcquisition_AcquiresAgainAndCloses()
        {
            // AutoResetEvent clears on each wait, so the second wait needs a second
            // AcquisitionComplete.
            var done = new AutoResetEvent(false);
            var errors = new List<string>();
            var sensor = new DigitalSensorAsync();
            sensor.AcquisitionComplete += (s, e) => done.Set();
            sensor.Error += (s, e) => errors.Add(e.Error.Message);

            sensor.OpenPlugin(SensorEntry());
            sensor.OpenDevice("48x40");
            sensor.StartAcquisition();
            Assert.IsTrue(done.WaitOne(20000), "the first acquisition completes");
            sensor.StartAcquisition();
            // A start straight after a completed run is accepted without an error.
            CollectionAssert.AreEqual(new string[0], errors);
            Assert.IsTrue(done.WaitOne(20000), "the second acquisition completes");
            sensor.CloseDevice();
            Assert.AreEqual(DigitalSensorAsync.DeviceState.DeviceClosed, sensor.State);
            CollectionAssert.AreEqual(new string[0], errors);
        }

        [TestMethod]
        public void OpenDevice_PluginReportsAnError_ErrorEventAndDeviceStaysClosed()
        {
            var errors = new List<string>();
            Environment.SetEnvironmentVariable("STANDIN_SENSOR_ERROR", "Sensor cable unplugged");
            try
            {
                using (var sensor = new DigitalSensor())
                {
                    sensor.Error += (s, e) => errors.Add(e.Error.Message);
                    sensor.OpenPlugin(SensorEntry());
                    sensor.OpenDevice(string.Empty);
                    Assert.AreEqual(DigitalSensor.DeviceState.DeviceClosed, sensor.State);

                    // Acquiring on a device that did not open is refused the same way.
                    sensor.StartAcquisition();
                    Assert.AreEqual(DigitalSensor.DeviceState.DeviceClosed, sensor.State);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("STANDIN_SENSOR_ERROR", null);
            }
            // Errors come in order: the plug-in's own message, then the refusal of
            // StartAcquisition.
            CollectionAssert.AreEqual(new[] { "Sensor cable unplugged", RalraTra.Unified_Core.Properties.Resources.StringStartAcquisitionOnAnOpenedDevice }, errors);
        }
    }
}
