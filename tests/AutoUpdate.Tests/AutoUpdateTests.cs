/*
 * Runs AutoUpdate.exe under mono as a separate process against a locally started UpdateServer.exe,
 * then checks what it leaves in a temporary application folder. Setup builds a fresh root for each
 * test and picks a free loopback port. WriteConfig points the updater at that folder and port,
 * AddRelease lays files into numbered release folders, and StartServer launches the server on
 * them. RunAutoUpdate waits for the updater to exit, pressing Return on any OK dialog through
 * xdotool, and the tests then read back the files and the config. Cleanup kills the server if it
 * is still running and deletes the whole root.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using AutoUpdate.HelperFunctions;

namespace AutoUpdate.Tests
{
	/// <summary>
	/// AutoUpdate.exe run as a user runs it, against the update stand-in.
	/// </summary>
	[TestClass]
	public class AutoUpdateTests
	{
		/// <summary>
		/// The test output folder, from which AutoUpdate.exe and the System.*.dll files are copied
		/// and UpdateServer.exe is launched.
		/// </summary>
		static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// _app ends with a directory separator, so file paths are built by plain concatenation, as
		/// in _app + "readme.txt".
		/// </summary>
		string _root, _app, _releases;
		int _port;
		Process _server;

		[TestInitialize]
		public void Setup()
		{
			// A GUID in N format gives each test its own root, so runs never see each other's
			// files.
			_root = Path.Combine(Path.GetTempPath(), "autoupdate-" + Guid.NewGuid().ToString("N"));
			_app = Path.Combine(_root, "app") + Path.DirectorySeparatorChar;
			_releases = Path.Combine(_root, "releases");
			Directory.CreateDirectory(_app);
			Directory.CreateDirectory(_releases);
			// The System.*.dll files are copied so that AutoUpdate.exe finds them beside itself
			// when it runs from the app folder.
			foreach (string file in Directory.GetFiles(Bin, "System.*.dll"))
			{
				File.Copy(file, _app + Path.GetFileName(file));
			}
			File.Copy(Path.Combine(Bin, "AutoUpdate.exe"), _app + "AutoUpdate.exe");
			// readme.txt starts as "old"; the tests compare it with "new" to tell whether a
			// release was written.
			File.WriteAllText(_app + "readme.txt", "old");
			// Binding to port 0 lets the OS choose a free port. The listener is stopped at once so
			// the server can bind that port later, and the config's AutoUpdateUrl is built from
			// it.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			_port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
		}

		[TestCleanup]
		public void Cleanup()
		{
			// _server is null in a test that never calls StartServer, and it may already have
			// exited.
			if (_server != null && !_server.HasExited)
			{
				_server.Kill();
			}
			// The recursive delete removes the app folder, the releases and anything the updater
			// wrote or logged.
			Directory.Delete(_root, true);
		}

		/// <summary>
		/// Replaces AutoUpdate.exe.config in the app folder. appName is the file the updater
		/// starts, releaseId is the release the client reports having, and the URL uses the port
		/// picked in Setup.
		/// </summary>
		void WriteConfig(string appName, int releaseId)
		{
			File.WriteAllText(_app + "AutoUpdate.exe.config",
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
				"<add key=\"AppName\" value=\"" + appName + "\" />" +
				"<add key=\"AppDirectory\" value=\"" + _app + "\" />" +
				"<add key=\"VersionNumber\" value=\"1.0.0\" />" +
				"<add key=\"ReleaseID\" value=\"" + releaseId + "\" />" +
				"<add key=\"EnableErrorLog\" value=\"true\" />" +
				"<add key=\"AutoUpdateUrl\" value=\"http://127.0.0.1:" + _port + "/AutoUpdate.asmx\" />" +
				"</appSettings></configuration>");
		}

		/// <summary>
		/// Each release is a folder named by its id under _releases, holding files under the names
		/// they get in the app folder; calling again with the same id adds to that folder.
		/// </summary>
		void AddRelease(int id, string name, string content)
		{
			Directory.CreateDirectory(Path.Combine(_releases, id.ToString()));
			File.WriteAllText(Path.Combine(_releases, id.ToString(), name), content);
		}

		void StartServer()
		{
			// The server gets the port and the releases folder on its command line; its output is
			// redirected so that its first line can be read.
			_server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "UpdateServer.exe") + "\" --port " + _port + " --releases \"" + _releases + "\"")
			{ UseShellExecute = false, RedirectStandardOutput = true });
			// Blocks until the server prints its first line, so the updater is not run before the
			// server is listening.
			_server.StandardOutput.ReadLine();
		}

		/// <summary>Runs AutoUpdate.exe; answers any message box with Return. True when a message box was shown.</summary>
		bool RunAutoUpdate(string arguments)
		{
			// The working directory is the app folder, so relative paths used by the updater
			// resolve there.
			Process loader = Process.Start(new ProcessStartInfo("mono", "\"" + _app + "AutoUpdate.exe\" " + arguments) { UseShellExecute = false, WorkingDirectory = _app });
			bool shown = false;
			// At most 60 waits of 500 ms each, about 30 seconds, before the assertion below
			// reports that the updater did not exit.
			for (int i = 0; i < 60 && !loader.WaitForExit(500); i++)
			{
				// Lists visible windows whose name is exactly OK; any output counts as a shown
				// message box.
				Process search = Process.Start(new ProcessStartInfo("xdotool", "search --onlyvisible --name ^OK$") { UseShellExecute = false, RedirectStandardOutput = true });
				if (search.StandardOutput.ReadToEnd().Trim().Length > 0)
				{
					shown = true;
					// Pressing Return dismisses the box so the updater can go on and exit.
					Process.Start("xdotool", "key Return").WaitForExit();
				}
				search.WaitForExit();
			}
			Assert.IsTrue(loader.HasExited, "AutoUpdate did not exit");
			return shown;
		}

		/// <summary>
		/// Re-reads the file on every access, so each assertion sees what the updater last wrote.
		/// </summary>
		string Config
		{
			get { return File.ReadAllText(_app + "AutoUpdate.exe.config"); }
		}

		[TestMethod]
		public void UpdateWritesNewerFilesAndReleaseIdThenStartsTheApplication()
		{
			// start.sh writes started.txt beside itself, which leaves a trace when the updater
			// launches the application.
			File.WriteAllText(_app + "start.sh", "#!/bin/sh\necho started > \"$(dirname \"$0\")/started.txt\"\n");
			Process.Start("chmod", "+x \"" + _app + "start.sh\"").WaitForExit();
			// With client release 3, release 2 is older and must not be sent, while release 5 is
			// newer and must be applied.
			WriteConfig("start.sh", 3);
			AddRelease(2, "old.txt", "release 2");
			AddRelease(5, "readme.txt", "new");
			// Release 5 carries a config with VersionNumber 2.0.0, while the local copy holds
			// "local". The assertions expect the version to be merged into AutoUpdate.exe.config
			// and the local file to stay untouched.
			AddRelease(5, "NORSAVIKConfig.config", "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"VersionNumber\" value=\"2.0.0\" /></appSettings></configuration>");
			File.WriteAllText(_app + "NORSAVIKConfig.config", "local");
			StartServer();

			Assert.IsFalse(RunAutoUpdate("UpdateOnly"));
			Assert.AreEqual("new", File.ReadAllText(_app + "readme.txt"));
			Assert.IsFalse(File.Exists(_app + "old.txt"), "a release older than the client's was sent");
			StringAssert.Contains(Config, "key=\"ReleaseID\" value=\"5\"");
			StringAssert.Contains(Config, "key=\"VersionNumber\" value=\"2.0.0\"", "the config update was not merged");
			Assert.AreEqual("local", File.ReadAllText(_app + "NORSAVIKConfig.config"));
			Assert.IsFalse(File.Exists(_app + "started.txt"), "UpdateOnly started the application");

			// Nothing newer: the release id stays; without an argument the application is started.
			Assert.IsFalse(RunAutoUpdate(""));
			StringAssert.Contains(Config, "key=\"ReleaseID\" value=\"5\"");
			// Up to 20 waits of 250 ms, about 5 seconds, since the started application runs apart
			// from the updater.
			for (int i = 0; i < 20 && !File.Exists(_app + "started.txt"); i++)
			{
				System.Threading.Thread.Sleep(250);
			}
			Assert.IsTrue(File.Exists(_app + "started.txt"), "the application was not started");
		}

		[TestMethod]
		public void UnreachableServerOrFaultIsShownLoggedAndExits()
		{
			// No server is running yet, so the connection to the chosen port fails.
			WriteConfig("missing.exe", 3);

			Assert.IsTrue(RunAutoUpdate("UpdateOnly"), "no message was shown");
			StringAssert.Contains(File.ReadAllText(_app + "ErrorLog.txt"), "ConnectFailure");
			Assert.AreEqual("old", File.ReadAllText(_app + "readme.txt"));
			StringAssert.Contains(Config, "key=\"ReleaseID\" value=\"3\"");

			// No release folder: the service's fault is shown and logged; it answers the next request.
			Directory.Delete(_releases);
			StartServer();
			Assert.IsTrue(RunAutoUpdate("UpdateOnly"), "no message was shown for the fault");
			StringAssert.Contains(File.ReadAllText(_app + "ErrorLog.txt"), "SoapException");
			// Once a release folder exists, the same server answers the next request normally.
			AddRelease(5, "readme.txt", "new");
			Assert.IsFalse(RunAutoUpdate("UpdateOnly"));
			Assert.AreEqual("new", File.ReadAllText(_app + "readme.txt"));
		}

		[TestMethod]
		public void FailedWrite_KeepsTheReleaseIdSoTheNextRunWritesTheFile()
		{
			WriteConfig("missing.exe", 3);
			// Release 5 delivers a file named notes, and a folder with that name in the app folder
			// blocks the write.
			AddRelease(5, "notes", "new");
			Directory.CreateDirectory(_app + "notes");
			StartServer();

			// A folder of the file's name stands in the way: the write fails and is logged.
			Assert.IsFalse(RunAutoUpdate("UpdateOnly"));
			// The release id stays at 3, so the next run asks for release 5 again.
			StringAssert.Contains(Config, "key=\"ReleaseID\" value=\"3\"");
			Directory.Delete(_app + "notes");
			Assert.IsFalse(RunAutoUpdate("UpdateOnly"));
			Assert.AreEqual("new", File.ReadAllText(_app + "notes"));
			StringAssert.Contains(Config, "key=\"ReleaseID\" value=\"5\"");
		}

		[TestMethod]
		public void Updater_ListsTopFolderFilesWithMatchingVersions()
		{
			// A separate folder, so only the files made here are listed.
			string folder = Path.Combine(_root, "listed") + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(folder + "sub");
			File.Copy(_app + "AutoUpdate.exe", folder + "AutoUpdate.exe");
			// Loader.ldr is a copy of AutoUpdate.exe and so carries the same version, 1.0.0.
			File.Copy(_app + "AutoUpdate.exe", folder + "Loader.ldr");
			File.WriteAllText(folder + "readme.txt", "");
			File.WriteAllText(folder + "sub" + Path.DirectorySeparatorChar + "inner.txt", "");

			Updater updater = new Updater(Updater.UpdateType.RELEASE, folder);

			// Three files: AutoUpdate.exe, Loader.ldr and readme.txt. The sub folder's inner.txt
			// is not counted.
			Assert.AreEqual(3, updater.Files.Length);
			Assert.AreEqual(updater.Files.Length, updater.Versions.Length);
			for (int i = 0; i < updater.Files.Length; i++)
			{
				// readme.txt has no file version and is expected as "0".
				string expected = updater.Files[i] == "readme.txt" ? "0" : "1.0.0";
				Assert.AreEqual(expected, updater.Versions[i], updater.Files[i]);
			}
			// For a LOADER update over the same folder, Files stays null.
			Assert.IsNull(new Updater(Updater.UpdateType.LOADER, folder).Files);
		}
	}
}
