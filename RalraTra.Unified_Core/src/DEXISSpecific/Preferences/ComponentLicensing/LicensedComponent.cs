using System;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
	///<summary>
	/// This class defines the components that can be licensed.
	/// ExpriationDate is nullable because not all components has an expiration date.
	///</summary>
	public class LicensedComponent
	{
		public LicensedComponent()
		{
			// A new component allows a trial unless this is later set to false.
			AllowTrialPeriod = true;
		}

		private string title;
		private string id;
		private DateTime? expirationDate;
		private string licenseAgreementFilePath;
		private string licenseFormFilePath;
		private bool isLicensed;
		private bool isTrial;
		private bool allowTrialPeriod;
		private string demoPresentation;
		/// <summary>
		/// Null is kept apart from false here, and nothing in this class treats an unset value as
		/// either.
		/// </summary>
		private bool? hideComponent;
	
		/// <summary>
		///  Title of the component
		/// </summary>
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		/// <summary>
		/// The component id
		/// </summary>
		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		/// <summary>
		/// The expiration date of the component.
		/// This is nullable because not all components has an expiration date.
		/// </summary>
		public DateTime? ExpriationDate
		{
			get
			{
				return expirationDate;
			}
			set
			{
				expirationDate = value;
			}
		}

		/// <summary>
		/// The expiration date of the component as a short date string.
		/// This is null when the component has no expiration date.
		/// </summary>
		public string ExpriationDateAsString
		{
			get
			{
				// The text follows the current culture's short date pattern, so the same date
				// formats differently on different machines. It is null, not empty, when no date
				// is set.
				if (ExpriationDate.HasValue)
					return ExpriationDate.Value.ToShortDateString();

				return null;
			}

		}

		/// <summary>
		/// Path to the A document describing the license agreement for the component.
		/// </summary>
		public string LicenseAgreementFilePath
		{
			get
			{
				return licenseAgreementFilePath;
			}
			set
			{
				licenseAgreementFilePath = value;
			}
		}

		/// <summary>
		/// Path to the file that contains the licensing form.
		/// </summary>
		public string LicenseFormFilePath
		{
			get
			{
				return licenseFormFilePath;
			}
			set
			{
				licenseFormFilePath = value;
			}
		}


		/// <summary>
		/// Tells if the component has been licensed.
		/// </summary>
		public bool IsLicensed
		{
			get
			{
				return isLicensed;
			}
			set
			{
				isLicensed = value;
			}
		}

		/// <summary>
		/// This is stored apart from IsLicensed, and nothing here stops both from being true at
		/// once.
		/// </summary>
		public bool IsTrial
		{
			get
			{
				return isTrial;
			}
			set
			{
				isTrial = value;
			}
		}
		/// <summary>
		/// Tells if the component allows trail pereiod.
		/// </summary>
		public bool AllowTrialPeriod
		{
			get
			{
				return allowTrialPeriod;
			}
			set
			{
				allowTrialPeriod = value;
			}
		}

		/// <summary>
		/// Tells if the component has introduction (PowerPoint) to be presented to the user.
		/// </summary>
		public bool HasIntroduction
		{
			get
			{
				// An empty path counts the same as null, so an empty string means there is no
				// introduction.
				return !string.IsNullOrEmpty(DemoPresentation);
			}
		}

		/// <summary>
		/// Path to the introduction presentation of the component.
		/// </summary>
		public string DemoPresentation
		{
			get
			{
				return demoPresentation;
			}
			set
			{
				demoPresentation = value;
			}
		}

		public bool? HideComponent
		{
			get
			{
				return hideComponent;
			}
			set
			{
				hideComponent = value;
			}
		}


	}
}
