/*
 * Builds and removes the environment that every test in the assembly shares. Start runs once
 * before any test. It makes a fresh temporary root, generates the practice data with a Python
 * script, links the native SDK library into the start folder under a DLL name, writes a
 * credentials file for integrated security, starts the SQL server process on a free loopback port,
 * and sets ConnectionString and the current directory. Stop kills that process and deletes the
 * root. Run, Answering and Find are helpers for the tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DentrixConverter.Tests
{
    /// <summary>
    /// What every job test runs on: the practice data of stubs/PracticeData served by the SQL Server
    /// stand-in (Integrated Security through NTLM_USER_FILE), and a start folder with the database
    /// SDK library (the stand-in, which refuses the access key) under the name LoadDll looks for.
    /// Needs LD_LIBRARY_PATH=stubs/native/lib and MONO_IOMAP=all, like the program.
    /// </summary>
    [TestClass]
    public static class PracticeFixture
    {
        /// <summary>
        /// The stubs folder is reached by going four levels up from this folder.
        /// </summary>
        public static readonly string Bin = Path.GetDirectoryName(typeof(PracticeFixture).Assembly.Location);
        /// <summary>
        /// Set only by Start, so these are null until assembly initialization has run.
        /// </summary>
        public static string Root, Data, StartFolder, ConnectionString;
        static Process _server;

        [AssemblyInitialize]
        public static void Start(TestContext context)
        {
            // A GUID in the name gives each test run its own root.
            Root = Path.Combine(Path.GetTempPath(), "dentrixconverter-" + Guid.NewGuid().ToString("N"));
            Data = Path.Combine(Root, "practice");
            StartFolder = Path.Combine(Root, "start");
            Directory.CreateDirectory(StartFolder);
            // The generated data includes the sql folder that the server is started on below.
            Run("python3", "\"" + Path.Combine(Bin, "..", "..", "..", "..", "stubs", "PracticeData", "make-converter-data.py") + "\" \"" + Data + "\"");
            string sdk = Path.Combine(Bin, "..", "..", "..", "..", "stubs", "native", "lib", "libxdb.so");
            // The symbolic link makes the shared library appear as dexxdb.dll in the start folder.
            Run("ln", "-s \"" + Path.GetFullPath(sdk) + "\" \"" + Path.Combine(StartFolder, "dexxdb.dll") + "\"");
            string ntlm = Path.Combine(Root, "ntlm.txt");
            File.WriteAllText(ntlm, "WORKGROUP:tester:secret\n");
            // The server process started below inherits this variable and reads the credentials
            // file from it.
            Environment.SetEnvironmentVariable("NTLM_USER_FILE", ntlm);

            // Binding to port 0 lets the system choose a free port; the listener is stopped so the
            // server can bind that port.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "SqlServer.exe") + "\" --port " + port + " --data \"" + Path.Combine(Data, "sql") + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server writes its first line, so no test connects before it is
            // listening.
            _server.StandardOutput.ReadLine();
            ConnectionString = "Data Source=127.0.0.1," + port + ";Initial Catalog=ViperData;Integrated Security=True;Connect Timeout=5";
            // Tests run with the start folder as the current directory, where the linked library
            // lies.
            Environment.CurrentDirectory = StartFolder;
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            // Kills the server only if it is still running.
            if (_server != null && !_server.HasExited) _server.Kill();
            // Leaves the root before the whole tree under it is deleted.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Root, true);
        }

        public static void Run(string file, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                // A nonzero exit fails the run, with the command line as the message.
                Assert.AreEqual(0, process.ExitCode, file + " " + arguments);
            }
        }

        /// <summary>
        /// Runs an action that shows message boxes: each box is read and closed as it opens.
        /// Returns the texts in the order shown.
        /// </summary>
        public static List<string> Answering(Action action)
        {
            var texts = new List<string>();
            // A Windows Forms timer ticks through the message loop, so it fires while a modal
            // message box runs its own loop inside action.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Message boxes are found by the type name MessageBoxForm and read through the
                // private field msgbox_text. The list is copied first because closing a box
                // changes OpenForms.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    texts.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                action();
                // Lets any pending tick run once the action has returned.
                Application.DoEvents();
            }
            finally
            {
                // Disposing stops the timer even when action throws.
                timer.Dispose();
            }
            return texts;
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            // Searches nested controls as well; Single throws if no control, or more than one, has
            // the name.
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
