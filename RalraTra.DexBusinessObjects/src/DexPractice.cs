using System;
using System.Drawing;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
	public class DexPractice : DexPerson
	{
		private readonly PracticeBo _practice;

		public DexPractice(PracticeBo practice)
			: base(practice, true)
		{
			_practice = practice;
		}

		public string PracticeName
		{
			get { return _practice.PracticeName; }
			set { _practice.PracticeName = value; }
		}

		public bool LogoExists { get { return _practice.LogoExists; } }

		/// <summary>
		/// Returns null when there is no logo URI or when the URI does not point to a local file.
		/// </summary>
		public string LogoPath { get { var uri = _practice.LogoUri; return uri != null && uri.IsFile ? _practice.LogoUri.LocalPath : null; } }

		/// <summary>
		/// Returns the "WorkFax" phone number as the core fax number, therefore in Dex we always refer to the "FaxNumber" field.  We don't provide a FaxType-enabled get/set accessor for this field as there is no need, we only ever use the "WorkFax" number.
		/// </summary>
		public string FaxNumber
		{
			get { return base.GetPhoneNumber("WorkFax"); }
			// Writes straight to the "WorkFax" entry, so setting a value always adds or replaces
			// that key.
			set { _practice.PhoneNumbers["WorkFax"] = value; }
		}

		public string LicenseNumber
		{
			get { return _practice.LicenseNum; }
			set { _practice.LicenseNum = value; }
		}


		/// <summary>
		/// When the stored logo can't be loaded, the fallback image from the resources is used.
		/// </summary>
		public DexBitmapBase LoadLogo() { return DexBitmap.Create(_practice.LoadLogo(), () => Resource1.ImageDataNotFound); }

		public void SaveLogo(DexBitmapBase newImage)
		{
			// A null image is ignored, so the saved logo stays as it was.
			if (newImage != null)
			{
				_practice.SaveLogo(newImage.ToBitmapSource(), FileFormat.Png);
			}
		}


		/// <summary>
		/// Change the Logo Image for the practice.
		/// </summary>
		/// <param name="path"></param>
		public void CopyLogo(string path)
		{
			// Any failure is swallowed, including an invalid or relative path that the Uri
			// constructor rejects, and the logo stays as it was.
			try { _practice.CopyLogo(new Uri(path)); }
			catch { }
		}


		public void DeleteLogo() { _practice.DeleteLogo(); }
	}
}
