using System;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.Acquisition;

namespace Acquisition.Tests
{
    /// <summary>
    /// Audio notes: Waveform over MCI, on the sound device of the winmm stand-in and on a
    /// machine with no sound device (STANDIN_NO_SOUND_DEVICE).
    /// </summary>
    [TestClass]
    public class WaveformTests
    {
        [TestMethod]
        public void Note_RecordedSavedReopenedPlayedAndCut()
        {
            // A unique temp name keeps runs from writing over each other's files.
            string file = Path.Combine(Path.GetTempPath(), "WaveformTests-" + Guid.NewGuid().ToString("N") + ".wav");
            Assert.IsTrue(Waveform.OpenNewWav());
            Assert.IsTrue(Waveform.Record());
            Assert.AreEqual(Waveform.StatusMode.Recording, Waveform.GetStatusMode());
            Thread.Sleep(500);
            Assert.IsTrue(Waveform.Stop());
            int length = Waveform.GetStatusLength();
            // Lengths are in milliseconds; recording ran for at least the 500 ms sleep.
            Assert.IsTrue(length >= 500, "recorded " + length + " ms");
            Assert.IsTrue(Waveform.Save(file));
            Assert.IsTrue(Waveform.Close());
            // A WAV file starts with the four bytes "RIFF".
            Assert.AreEqual("RIFF", Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 4));

            Assert.IsTrue(Waveform.OpenExistingWav(file));
            Assert.AreEqual(length, Waveform.GetStatusLength(), "the saved file holds the recorded time");
            Assert.IsTrue(Waveform.Seek(100));
            Assert.IsTrue(Waveform.Play());
            Assert.AreEqual(Waveform.StatusMode.Playing, Waveform.GetStatusMode());
            Thread.Sleep(200);
            // Play started at 100 ms and ran about 200 ms, so the position is at least 300.
            Assert.IsTrue(Waveform.GetStatusPosition() >= 300);
            Assert.IsTrue(Waveform.Delete(0, 100));
            // Deleting 0 to 100 ms shortens the note by 100: a 520 ms note becomes 420.
            Assert.AreEqual(length - 100, Waveform.GetStatusLength());
            Assert.IsTrue(Waveform.Close());
            File.Delete(file);
        }

        [TestMethod]
        public void Save_NewFileWithABlankInItsName_IsWritten()
        {
            // The blank in the path must still reach the device as one file name.
            string file = Path.Combine(Path.GetTempPath(), "WaveformTests " + Guid.NewGuid().ToString("N") + ".wav");
            Assert.IsTrue(Waveform.OpenNewWav());
            Assert.IsTrue(Waveform.Record());
            Thread.Sleep(100);
            Assert.IsTrue(Waveform.Stop());
            Assert.IsTrue(Waveform.Save(file));
            Assert.IsTrue(Waveform.Close());
            Assert.AreEqual("RIFF", Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 4));
            File.Delete(file);
        }

        [TestMethod]
        public void OpenNewWav_NoSoundDevice_FailsAndTellsWhy()
        {
            Environment.SetEnvironmentVariable("STANDIN_NO_SOUND_DEVICE", "1");
            try
            {
                Assert.IsFalse(Waveform.OpenNewWav());
                string message;
                Waveform.GetLastError(out message);
                Assert.AreEqual("No sound device is installed on this machine.", message);
                // After the failed open nothing is open.
                Assert.AreEqual(Waveform.StatusMode.None, Waveform.GetStatusMode());
            }
            finally
            {
                Environment.SetEnvironmentVariable("STANDIN_NO_SOUND_DEVICE", null);
            }
        }
    }
}
