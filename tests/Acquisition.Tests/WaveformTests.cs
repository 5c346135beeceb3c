using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.Acquisition;

namespace Acquisition.Tests
{
    /// <summary>
    /// J22 audio notes: Waveform over MCI, on a machine with no sound device.
    /// </summary>
    [TestClass]
    public class WaveformTests
    {
        [TestMethod]
        public void OpenNewWav_NoSoundDevice_FailsAndTellsWhy()
        {
            Assert.IsFalse(Waveform.OpenNewWav());
            string message;
            Waveform.GetLastError(out message);
            Assert.AreEqual("No sound device is installed on this machine.", message);
            Assert.AreEqual(Waveform.StatusMode.None, Waveform.GetStatusMode());
        }
    }
}
