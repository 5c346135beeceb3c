/*
 * Collects file names and version strings into two parallel arrays, filled once by the constructor
 * according to the update type. RELEASE reads every file in a directory, UPDATER reads a single
 * file, and LOADER leaves both arrays null. A file gets the version "0" when its extension is not
 * exe, dll or the loader extension, or when its version info can't be read.
 */
using System;
using System.IO;
using System.Diagnostics;
using AutoUpdate.Configuration;

namespace AutoUpdate.HelperFunctions
{
	public class Updater
	{
		/// <summary>
		/// Entry i is the bare file name, without its directory, whose version is stored at
		/// _versions[i].
		/// </summary>
		private string[] _files;
		private string[] _versions;
		private string _dir;

		public string[] Files
		{
			get{ return _files; }
		}
		
		public string[] Versions
		{
			get{ return _versions; }
		}

		public Updater(UpdateType updateType, string path)
		{
			try
			{
				switch (updateType)
				{
					case UpdateType.RELEASE:
						this._dir = path;
						this.GetFileListAndVersionsByDirectory();
						break;
					case UpdateType.UPDATER:
						this.PollUpdaterVersion(path);
						break;
					case UpdateType.LOADER:
						break;
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		private void PollUpdaterVersion(string filePath)
		{
			this._files = new string[1];
			this._versions = new string[1];

			FileInfo fi = new FileInfo(filePath);
			this._files[0] = fi.Name;
			this._versions[0] = this.GetSpecificFileVersion(filePath);
		}

		private void GetFileListAndVersionsByDirectory()
		{
			string[] files = null;
			try
			{				
				// Only files directly in the folder are listed; subfolders are not searched.
				files = Directory.GetFiles(this._dir);
			}
			catch(Exception e)
			{
				throw e;
			}

			if(files != null)
			{
				this._files = new string[files.Length];
				this._versions = new string[files.Length];
				int index = 0;
				FileInfo fi;
				foreach(string file in files)
				{
					fi = new FileInfo(file);
					this._files[index] = fi.Name;
					this._versions[index] = this.GetSpecificFileVersion(file);
					index++;
				}
			}
		}

		private void GetFileVersions()
		{
			this._versions = new string[this._files.Length];
			int index = 0;
			foreach(string file in this._files)
			{
				this._versions[index] = this.GetSpecificFileVersion(file);
				index++;
			}
		}

		private string GetSpecificFileVersion(string filePath)
		{
			// Returned unchanged when the file type is not versioned or the version can't be read.
			string fileVersion = "0";
			FileInfo fildInfoObj = new FileInfo(filePath);
			
			// The extension is lowercased first, so names like .EXE or .Dll also match.
			if(fildInfoObj.Extension.ToLowerInvariant() == ".exe"
				|| fildInfoObj.Extension.ToLowerInvariant() == ".dll" 
				|| fildInfoObj.Extension.ToLowerInvariant() == Constants.LOADER_EXTENSION)
			{
				try
				{
					FileVersionInfo fileVersionInfoObj = FileVersionInfo.GetVersionInfo(filePath);
					fileVersion = fileVersionInfoObj.FileMajorPart
						+ "." + fileVersionInfoObj.FileMinorPart
						+ "." + fileVersionInfoObj.FileBuildPart;
				}
				catch(Exception)
				{
				}
			}
			return fileVersion;
		}

		public enum UpdateType
		{
			RELEASE,
			UPDATER,
			LOADER
		}
	}
}
