/*
 * Checks that a second run of the example program, started under mono with a command line, passes
 * that command line to the server registered in the test process. The test registers as primary
 * server, subscribes to the second-instance event, waits for the child to exit with code 0 and
 * then for the event, and compares the arguments. The server is unregistered in finally, so a
 * failed assert still frees the name for later tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.InterProcessCommunication;

namespace Services.Tests
{
    /// <summary>
    /// A second start of the program hands its command line to the first over IPC.
    /// </summary>
    [TestClass]
    public class IpcTests
    {
        [TestMethod]
        public void SecondInstance_CommandLine_ReachesTheFirst()
        {
            Assert.IsTrue(DexisIpcServer.RegisterServer(DexisIpcServer.ServerName.DexisStandalone, DexisIpcServer.RemoteServerType.Primary, null));
            try
            {
                string[] received = null;
                var got = new ManualResetEvent(false);
                // received is only read after got is set, so the final comparison sees what the
                // handler stored.
                DexisIpcServer.Server.StartupSecondInstance += (s, e) => { received = e.CommandLine; got.Set(); };

                string exe = Path.Combine(Path.GetDirectoryName(typeof(IpcTests).Assembly.Location), "Example.exe");
                // The quotes keep each path one argument even with spaces; the expected array
                // starts at the root, so the exe path is not part of what arrives.
                using (var second = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Host.Root + "\" -P 12 IntraoralColor") { UseShellExecute = false }))
                {
                    Assert.IsTrue(second.WaitForExit(60000), "the second start ends after handing over");
                    Assert.AreEqual(0, second.ExitCode);
                }
                Assert.IsTrue(got.WaitOne(10000));
                CollectionAssert.AreEqual(new[] { Host.Root, "-P", "12", "IntraoralColor" }, received);
            }
            finally
            {
                DexisIpcServer.UnRegisterServer();
            }
        }
    }
}
