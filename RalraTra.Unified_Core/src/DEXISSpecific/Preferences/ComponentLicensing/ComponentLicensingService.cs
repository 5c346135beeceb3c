/*
 * Keeps the practice details and the license state of a fixed catalogue of product components in
 * step with a license store reached through XLicenseWrapper. The constructor calls Load, which
 * reads the practice name and phone, rebuilds the component array and applies the stored hide
 * flags. Save writes these back. RegisterComponent, TestRegistration and UseRegistration each call
 * the wrapper for one component, map the returned LicenseStatus onto that component's flags, and
 * then copy the wrapper's practice values into the preferences. GetComponentById and
 * GetSensorComponent look up entries in the current array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing
{
    public class ComponentLicensingService
    {
        #region Private members

        private readonly XLicenseWrapper _regWrapper;
        /// <summary>
        /// Both text-file paths are resolved once, at construction, against the application's
        /// startup folder, and are shared by every component entry.
        /// </summary>
        private readonly string _licenseAgreement = Path.Combine( Application.StartupPath, "License.txt" );
        private readonly string _licenseForm = Path.Combine( Application.StartupPath, "Licform.txt" );
        /// <summary>
        /// Replaced with a new array on each Load, so LicensedComponent references taken before a
        /// reload no longer belong to the service.
        /// </summary>
        private LicensedComponent[] _components;
        private string _practiceName;
        private string _phoneNumber;
        /// <summary>
        /// Set only in the constructor, from whether the data directory existed then; it is not
        /// checked again later.
        /// </summary>
        private bool _canValidate;

        #endregion

        #region Public properties

        public LicensedComponent[] Components {
            get { return _components; }
            private set { _components = value; }
        }

        public string PracticeName {
            get { return _practiceName; }
            set { _practiceName = value; }
        }

        public string PhoneNumber {
            get { return _phoneNumber; }
            set { _phoneNumber = value; }
        }

        public bool CanValidate {
            get { return _canValidate; }
            private set { _canValidate = value; }
        }

        #endregion

        public ComponentLicensingService() {
            _regWrapper = XLicenseWrapper.Instance( ".", DEXISPreferences.Data.DataDirectory );
            CanValidate = Directory.Exists( DEXISPreferences.Data.DataDirectory );
            Load();
        }

        #region Public methods

        /// <summary>
        /// The order matters: the array must exist before GetHideComponent receives it, and each
        /// call makes new component objects, so any license flags set earlier are lost.
        /// </summary>
        public void Load() {
            // The stored preference value is passed to the wrapper, but whatever the wrapper
            // returns is what becomes PracticeName.
            PracticeName = _regWrapper.GetPracticeName( DEXISPreferences.PatientAdministration.PracticeName );
            PhoneNumber = _regWrapper.GetPracticePhone( DEXISPreferences.PatientAdministration.PracticePhoneNumber );
            CreateLicensedComponents();
            DEXISPreferences.Licensing.GetHideComponent( Components );
        }

        /// <summary>
        /// Only the practice details and the hide flags are written back; license state is written
        /// only by the register, test and use calls.
        /// </summary>
        public void Save() {
            _regWrapper.SetPracticeName( PracticeName );
            _regWrapper.SetPracticePhone( PhoneNumber );
            DEXISPreferences.Licensing.SetHideComponent( Components );
        }

        public bool RegisterComponent( LicensedComponent component, string practiceName, string phoneNumber, DateTime? expirationDate, string registrationCode ) {
            // expirationDate is passed by ref, so the wrapper may replace it, and the value after
            // the call is what SetStatus stores on the component. The return value is the
            // IsLicensed flag that SetStatus has just set.
            var result = _regWrapper.RegisterComponent( component.Id, ref expirationDate, registrationCode );
            SetStatus( component, result, expirationDate );
            // After each wrapper call the preferences are overwritten with the wrapper's practice
            // name and phone, so the two stores agree.
            SyncPreferenceValues();
            return component.IsLicensed;
        }

        /// <summary>
        /// Unlike UseRegistration, this goes through the wrapper's TestComponent; both update the
        /// component's flags in the same way.
        /// </summary>
        public void TestRegistration( LicensedComponent component ) {
            DateTime? expirationDate;
            var result = _regWrapper.TestComponent( component.Id, out expirationDate );
            SetStatus( component, result, expirationDate );
            SyncPreferenceValues();
        }

        public void UseRegistration( LicensedComponent component ) {
            DateTime? expirationDate;
            var result = _regWrapper.UseComponent( component.Id, out expirationDate );
            SetStatus( component, result, expirationDate );
            SyncPreferenceValues();
        }

        /// <summary>
        /// The match ignores case, so "dexpan" finds "DEXpan". It returns null when nothing
        /// matches, and returns the first match if a dynamic Id repeats a fixed one.
        /// </summary>
        public LicensedComponent GetComponentById( string id ) {
            return Components.FirstOrDefault( c => String.Compare( c.Id, id, true ) == 0 );
        }

        /// <summary>
        /// It returns null for an empty name and for the listed built-in device plugins. Every
        /// other plugin name maps to the "IO-Sensor" component.
        /// </summary>
        public LicensedComponent GetSensorComponent( string pluginAssemblyName, bool excludeTwain ) {
            if( string.IsNullOrEmpty(pluginAssemblyName) )
                return null;

            switch( pluginAssemblyName.ToLower() ) {
            // With excludeTwain true, the break falls through to the "IO-Sensor" lookup below;
            // with it false, TWAIN gets null.
            case "deviceplugins.twain":
                if(excludeTwain)
                    break; //if twain is to excluded
                return null;  // if not in exclude mode then return null for twain

            case "deviceplugins.dexcam1":
            case "deviceplugins.dexcam2":
            case "deviceplugins.dexcam3":
            case "deviceplugins.dexissensors":
            case "deviceplugins.dexisfusionsensors":
            case "deviceplugins.dexisplatinumsensors":
            case "deviceplugins.dentrixfootpedal_gameport":
            case "deviceplugins.dentrixfootpedal_serial":
            case "deviceplugins.dexbox":
            case "deviceplugins.digitalsensorsimulation":
            case "deviceplugins.imagecam":
            case "deviceplugins.imagecam_hd":
            case "deviceplugins.imagerayi":
            case "deviceplugins.viper_pci_iv_and_v":
                return null; //not license bound
            }

            // This is reached by any plugin name not listed above, for example
            // "deviceplugins.othervendor", and by TWAIN when excludeTwain is true.
            return GetComponentById( "IO-Sensor" );
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Entries that do not set AllowTrialPeriod keep the LicensedComponent default; DEXsync,
        /// DEXcom, DEXcomVA and FiltButton set it to false, which SetStatus uses for Trial results.
        /// </summary>
        private void CreateLicensedComponents() {
            var components = new List<LicensedComponent> {
				new LicensedComponent { Title = "DEXray Intra-oral X-ray", Id = "DEXray10", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXimage Video Imaging", Id = "DEXimage", DemoPresentation = Path.Combine( Application.StartupPath, @"demos\deximage.exe" ), LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXwrite Report Writer", Id = "DEXwrite", HideComponent = false, DemoPresentation = Path.Combine( Application.StartupPath, @"demos\dexwrite.exe" ), LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXimplant Implant Planning", Id = "DEXimplant", HideComponent = false, DemoPresentation = Path.Combine( Application.StartupPath, @"demos\deximplant.exe" ), LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXscan Radiograph Scanning", Id = "DEXscan", HideComponent = false, DemoPresentation = Path.Combine( Application.StartupPath, @"demos\dexscan.exe" ), LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXclaim Insurance Claims", Id = "DEXclaim", HideComponent = false, DemoPresentation = Path.Combine( Application.StartupPath, @"demos\dexclaim.exe" ), LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
                new LicensedComponent { Title = "DEXcosmetic Cosmetic Imaging", Id = "DEXcosmetic", HideComponent = false, LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXpan Digital Panoramic X-ray", Id = "DEXpan", DemoPresentation = Path.Combine( Application.StartupPath, @"demos\DEXpan.exe" ), LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXpsp Phosphor Plate Scanners", Id = "DEXpsp", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "Third Party Intra-oral X-ray", Id = "IO-Sensor", IsLicensed = false, LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXsync Database Synchronisation", Id = "DEXsync", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm, AllowTrialPeriod = false }, 
				new LicensedComponent { Title = "DEXnet Site License", Id = "DEXnet", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXsecurity Execution Control", Id = "DEXsecurity", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXlink Link to PM Software", Id = "DEXlink", DemoPresentation = Path.Combine( Application.StartupPath, @"demos\DEXlink.exe"), LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm },
				new LicensedComponent { Title = "DEXcom: DICOM Networking", Id = "DEXcom", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm, AllowTrialPeriod = false },
				new LicensedComponent { Title = "DEXcomVa: DICOM VA / VistA", Id = "DEXcomVA", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm, AllowTrialPeriod = false },
				new LicensedComponent { Title = "FiltButton: DEXIS filters", Id = "FiltButton", LicenseAgreementFilePath = _licenseAgreement, LicenseFormFilePath = _licenseForm, AllowTrialPeriod = false },
			};

            // The dynamic entries are added after the fixed list, so GetComponentById finds a
            // fixed entry first when the Ids are the same.
            AddDynamicComponents( components );
            Components = components.ToArray();
        }

        /// <summary>
        /// Up to two extra entries are added, and their Ids are taken straight from the preference
        /// values. An empty or null preference adds nothing.
        /// </summary>
        private void AddDynamicComponents( ICollection<LicensedComponent> componentsList ) {
            if( !string.IsNullOrEmpty( DEXISPreferences.DEXIS.Xray3Dprog ) ) {
                componentsList.Add( new LicensedComponent {
                    Title = "External 3D program feature",
                    Id = DEXISPreferences.DEXIS.Xray3Dprog,
                    LicenseAgreementFilePath = _licenseAgreement,
                    LicenseFormFilePath = _licenseForm,
                    AllowTrialPeriod = true
                } );
            }

            if( !string.IsNullOrEmpty( DEXISPreferences.DEXIS.Xprog ) ) {
                componentsList.Add( new LicensedComponent {
                    Title = "Extra program feature",
                    Id = DEXISPreferences.DEXIS.Xprog,
                    LicenseAgreementFilePath = _licenseAgreement,
                    LicenseFormFilePath = _licenseForm,
                    AllowTrialPeriod = true
                } );
            }
        }

        /// <summary>
        /// The expiration date is stored in every case, before the status is mapped.
        /// </summary>
        private void SetStatus( LicensedComponent component, LicenseStatus status, DateTime? expirationDate ) {
            component.ExpriationDate = expirationDate;
            // A Full result with a date is treated as licensed but time-limited: Full with a date
            // gives IsLicensed true and IsTrial true, and Full with null gives IsTrial false.
            if( status == LicenseStatus.Full ) {
                component.IsLicensed = true;
                component.IsTrial = component.ExpriationDate.HasValue;
            }
            else if( status == LicenseStatus.Trial ) {
                component.IsLicensed = false;
                component.IsTrial = component.AllowTrialPeriod;
            }
            else {
                component.IsLicensed = false;
                component.IsTrial = false;
            }
        }

        /// <summary>
        /// An empty string is passed here, unlike in Load, and whatever the wrapper returns
        /// overwrites the preference values.
        /// </summary>
        private void SyncPreferenceValues() {
            DEXISPreferences.PatientAdministration.PracticeName = _regWrapper.GetPracticeName( string.Empty );
            DEXISPreferences.PatientAdministration.PracticePhoneNumber = _regWrapper.GetPracticePhone( string.Empty );
        }

        #endregion
    }
}
