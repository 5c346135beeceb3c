using System;
using System.IO;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Logging_Core;
using RalraTra.Unified_Core.DEXISSpecific;
using static RalraTra.Unified_Core.InterProcessCommunication.DexisIpcServer;

namespace RalraTra.Unified_Core.PatientBridge
{
	/// <summary>
	/// Captures all information about the current patient bridge session
	/// after the patient bridge file has been processed and the bridge
	/// command line parameters have been parsed.
	/// </summary>
	public class PatientBridgeSession
	{
		/// <summary>
		/// Logger for this class.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(typeof(PatientBridgeSession));

		private SYDAVIALaunchMode _currentLaunchMode;

		/// <summary>
		/// Initializes a new instance of the <see cref="PatientBridgeSession"/> class.
		/// </summary>
		/// <param name="patient">The patient.</param>
		/// <param name="parameters">The parameters.</param>
		/// <param name="provider">The provider.</param>
		/// <param name="referrer">The referrer.</param>
		/// <param name="dexisLaunchMode">The dexis launch mode.</param>
		public PatientBridgeSession(DexPatient patient, PatientBridgeCommands parameters, DexProvider provider, DexReferrer referrer, SYDAVIALaunchMode dexisLaunchMode, RemoteServerType serverType)
		{
			Patient = patient;
			Parameters = parameters;
			Provider = provider;
			Referrer = referrer;
			DexisLaunchMode = dexisLaunchMode;
			// DexisLaunchMode keeps the mode the session was launched with, while this field
			// follows later changes made through UpdatePatientAccess.
			_currentLaunchMode = dexisLaunchMode;
			IpcServerType = serverType;
		}

		/// <summary>
		/// Gets the patient.
		/// </summary>
		public DexPatient Patient { get; private set; }

		/// <summary>
		/// Gets the parameters.
		/// </summary>
		public PatientBridgeCommands Parameters { get; private set; }

		/// <summary>
		/// Gets the provider.
		/// </summary>
		public DexProvider Provider { get; private set; }

		/// <summary>
		/// Gets the referrer.
		/// </summary>
		public DexReferrer Referrer { get; private set; }

		/// <summary>
		/// Dexis launch mode
		/// </summary>
		public SYDAVIALaunchMode DexisLaunchMode { get; private set; }

		public bool LaunchPatientAdminOnExit { get; set; }

		/// <summary>
		/// Remote server interface this session is using.
		/// </summary>
		public RemoteServerType IpcServerType { get; private set; }

		/// <summary>
		/// Closes this instance.
		/// </summary>
		public void Close()
		{
			if (Patient != null)
			{
				Patient.Dispose();
			}
		}

		/// <summary>
		/// Starts this instance.
		/// </summary>
		public void Start()
		{
			// The bridge file is removed once the session starts; a failed delete is only logged,
			// so startup still goes ahead.
			if (Parameters.BridgeFileUsed)
			{
				try
				{
					File.Delete(Parameters.BridgeFile);
				}
				catch (Exception ex)
				{
					Log.Error("Delete: " + Parameters.BridgeFile, ex);
				}
			}
		}

		/// <summary>
		/// Reloads the patient under the access type for the given imaging mode, so the record lock
		/// matches the mode in use.
		/// </summary>
		public void UpdatePatientAccess(SYDAVIALaunchMode mode)
		{
			// Acquire-only patients never switch access type.
			if (Patient.AcquireOnly)
			{
				return;
			}

			// Reloading is skipped only when the mode is unchanged and the current lock already
			// covers it.
			if (mode == _currentLaunchMode && Patient.OwnsLockFor(LaunchModeToAccessType(mode)))
			{
				return;
			}

			_currentLaunchMode = mode;

			PersonAccessType accessType;
			switch (_currentLaunchMode)
			{
				case SYDAVIALaunchMode.IntraoralGray:
					accessType = PersonAccessType.IntraoralGrayscaleImageLaunch;
					break;

				case SYDAVIALaunchMode.ExtraoralGray:
					accessType = PersonAccessType.ExtraoralGrayscaleImageLaunch;
					break;

				case SYDAVIALaunchMode.IntraoralColor:
					accessType = PersonAccessType.IntraoralColorImageLaunch;
					break;

				case SYDAVIALaunchMode.ExtraoralColor:
					accessType = PersonAccessType.ExtraoralColorImageLaunch;
					break;

				default:
					return;	// Can't lock for this mode, so do nothing.
			}

			try
			{
				// The new patient is fetched before the old one is disposed, so a failed fetch
				// leaves the existing Patient in place.
				DexPatient dexPatient = DexPatient.GetPatientByID(Patient.ID, accessType);
				Patient.Dispose();
				Patient = dexPatient;
			}
			catch (Exception ex)
			{
				Log.Error("Error updating patient access type.", ex);
			}
		}

		/// <summary>
		/// Must stay in step with the switch in UpdatePatientAccess. A mode with no imaging lock
		/// maps to no access, for which UpdatePatientAccess does nothing.
		/// </summary>
		private PersonAccessType LaunchModeToAccessType(SYDAVIALaunchMode mode)
		{
			switch (mode)
			{
				case SYDAVIALaunchMode.IntraoralGray:
					return PersonAccessType.IntraoralGrayscaleImageLaunch;

				case SYDAVIALaunchMode.ExtraoralGray:
					return PersonAccessType.ExtraoralGrayscaleImageLaunch;

				case SYDAVIALaunchMode.IntraoralColor:
					return PersonAccessType.IntraoralColorImageLaunch;

				case SYDAVIALaunchMode.ExtraoralColor:
					return PersonAccessType.ExtraoralColorImageLaunch;

				default:
					return PersonAccessType.None;
			}
		}
	}
}
