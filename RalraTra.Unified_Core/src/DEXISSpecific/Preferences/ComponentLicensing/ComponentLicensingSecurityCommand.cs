/*
 * Gates an action behind a component's license. Enforce runs the available callback and returns
 * true at once when there is no component, or when the component is fully licensed and not a
 * trial. Otherwise it shows a modal details dialog and checks again. After the dialog, a licensed
 * or trial component counts as available; anything else runs the not-available callback and
 * returns false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
	public class ComponentLicensingSecurityCommand : ISecurityCommand
	{
		private readonly LicensedComponent _licensedComponent;
		private readonly ComponentLicensingService _licensingService;
		private readonly IWin32Window _owner;

		private Action m_WhenAvailable;
		private Action m_WhenNotAvailable;

		public ComponentLicensingSecurityCommand( LicensedComponent licensedComponent, ComponentLicensingService licensingService, IWin32Window owner, Action whenAvailable = null, Action whenNotAvailable = null )
		{
			_licensedComponent = licensedComponent;
			_licensingService = licensingService;
			_owner = owner;
			WhenAvailable = whenAvailable;
			WhenNotAvailable = whenNotAvailable;
		}

		public Action WhenAvailable { get { return m_WhenAvailable; } private set { m_WhenAvailable = value;} }
		public Action WhenNotAvailable { get { return m_WhenNotAvailable; } private set { m_WhenNotAvailable = value; } }

		public bool Enforce()
		{
			// This means the command has no licensed component and should not try and enforce anything.
			if ( _licensedComponent == null )
			{
				if( WhenAvailable != null )
					WhenAvailable();
				return true;
			}

			// Runs before every flag check below; a null component never reaches it, because the
			// branch above returns first.
			_licensingService.UseRegistration( _licensedComponent );

			if ( _licensedComponent.IsLicensed && !_licensedComponent.IsTrial )
			{
				if( WhenAvailable != null )
					WhenAvailable();
				return true;
			}

			using ( var licensingDialog = new LicensedComponentDetailsDialog() )
			{
				licensingDialog.Component = _licensedComponent;
				licensingDialog.LicensingService = _licensingService;
				licensingDialog.ShowDialog( _owner );
			}

			// The flags are read again after the dialog closes, so changes made in it count;
			// unlike the first check, a trial alone is enough here.
			if ( _licensedComponent.IsLicensed || _licensedComponent.IsTrial )
			{
				if( WhenAvailable != null )
					WhenAvailable();
				return true;
			}

			if( WhenNotAvailable != null )
				WhenNotAvailable();
			return false;
		}
	}
}
