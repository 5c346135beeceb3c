using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.Acquisition;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.ExternalHooks;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.InterProcessCommunication;
using RalraTra.Unified_Core.PatientBridge;

namespace Example
{
    /// <summary>
    /// The host program's part for the services and dialogs: the datastore that data.config in
    /// the data folder names, one instance that takes the command lines of later starts over IPC,
    /// and the patient bridge. After the settings folder the command line is the bridge's, as
    /// practice management passes it: "@bridgefile [mode]", "patientId mode" or "-P id -F first
    /// -L last ...".
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Registers this start as the first instance; a later start hands its command line to
        /// the first and returns true, and then ends.
        /// </summary>
        public static bool HandOverToFirstInstance(string[] args)
        {
            bool secondInstance = false;
            DexisIpcServer.RegisterServer(DexisIpcServer.ServerName.DexisStandalone, DexisIpcServer.RemoteServerType.Primary, () => secondInstance = true);
            if (secondInstance)
                SydaviaIpcClient.SendSecondInstanceNotice(DexisIpcServer.ServerName.DexisStandalone, args);
            return secondInstance;
        }

        /// <summary>
        /// Connects the configured datastore, starts the claims monitor on the data folder and
        /// runs the bridge of this start's command line and of each later start's.
        /// </summary>
        public static void Start(Form mainForm, string[] args)
        {
            mainForm.Shown += (s, e) => ConnectConfigured(mainForm);
            // The claims item says when claims are waiting.
            Directory.CreateDirectory(Path.Combine(DEXISPreferences.Data.DataDirectory, "claims"));
            var monitor = new DEXClaimMonitor(DEXISPreferences.Data.DataDirectory);
            monitor.ClaimModified += (s, e) => mainForm.BeginInvoke((Action)(() => _claims.Text = e.HasClaims ? "&Launch claims program (claims waiting)" : "&Launch claims program"));
            mainForm.Shown += (s, e) => monitor.CheckNow();
            DexisIpcServer.Server.StartupSecondInstance += (s, e) => mainForm.BeginInvoke((Action)(() =>
            {
                mainForm.Activate();
                RunBridge(mainForm, e.CommandLine);
            }));
            if (args.Length > 1)
                mainForm.Shown += (s, e) => RunBridge(mainForm, args);
        }

        /// <summary>
        /// Connects the datastore that data.config in the data folder names, when there is one
        /// that is not connected yet: at start and after the preferences have saved a new one.
        /// </summary>
        public static void ConnectConfigured(IWin32Window owner)
        {
            string file = Path.Combine(DEXISPreferences.Data.DataDirectory, "data.config");
            string config = File.Exists(file) ? File.ReadAllText(file) : null;
            if (config == null || config == _connectedConfig) return;
            _connectedConfig = config;
            DexLayer.DefaultFactory = null;
            Connect(owner);
        }

        private static string _connectedConfig;

        /// <summary>
        /// Connects to the datastore once; false (after saying why) when it cannot.
        /// </summary>
        public static bool Connect(IWin32Window owner)
        {
            if (!DexLayer.IsntConfigured) return true;
            try
            {
                DexLayer.DefaultFactory = new DatastoreFactory().Create();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(owner, ex.Message, "Datastore");
                return false;
            }
        }

        /// <summary>
        /// The last bridge session, for the window's title.
        /// </summary>
        public static PatientBridgeSession Session { get; private set; }

        private static void RunBridge(Form mainForm, string[] commandLine)
        {
            if (commandLine == null || commandLine.Length < 2 || !Connect(mainForm)) return;
            try
            {
                using (var resolver = new PatientBridgeConflictDialog())
                    Session = StartBridge(commandLine, resolver);
                mainForm.Text = "Example - " + Session.Patient.FullName + " (" + Session.Patient.ExternalID + ")";
            }
            catch (Exception ex)
            {
                MessageBox.Show(mainForm, ex.Message, "Patient bridge");
            }
        }

        /// <summary>
        /// Parses the bridge command line (element 0 is not a parameter), finds or creates the
        /// dentist, the referrer and the patient, has the conflicts between the bridge and the
        /// datastore resolved, and starts the session.
        /// </summary>
        public static PatientBridgeSession StartBridge(string[] commandLine, IPatientConflictResolver resolver)
        {
            var parameters = PatientBridgeCommands.Parse(commandLine, new SimpleFileLoader());
            if (!parameters.IsValid)
                throw new ArgumentException(string.Join(Environment.NewLine, parameters.Errors));

            DexProvider provider = string.IsNullOrEmpty(parameters.Dentist) ? null
                : DexProvider.GetProviderByExternalID(parameters.Dentist) ?? new NewProviderService().CreateById(parameters.Dentist);
            DexReferrer referrer = string.IsNullOrEmpty(parameters.ReferringDentist) ? null
                : DexReferrer.GetReferrerByExternalID(parameters.ReferringDentist) ?? new NewReferrerService().CreateById(parameters.ReferringDentist);

            var patient = DexPatient.GetPatientByExternalId(parameters.PatientId, PersonAccessType.ReadWrite);
            if (patient == null)
            {
                patient = new NewPatientService(false).CreateNewPatient(parameters.FirstName, parameters.LastName, parameters.MiddleName,
                    PatientBridgeValueConverter.GetGenderFrom(parameters.Gender), PatientBridgeValueConverter.GetDateTimeFrom(parameters.DateOfBirth),
                    PatientBridgeValueConverter.GetPatientIdFrom(parameters.PatientId), provider == null ? (int?)null : provider.ID,
                    referrer == null ? (int?)null : referrer.ID, PatientBridgeValueConverter.GetSocialFrom(parameters.SocialSecurity));
                if (patient == null)
                    throw new InvalidOperationException(RalraTra.Unified_Core.Properties.Resources.StringNewPatientFailed);
            }
            else
            {
                using (var patientProvider = patient.ProviderID.HasValue ? DexProvider.GetProviderByID(patient.ProviderID.Value, PersonAccessType.None) : null)
                using (var patientReferrer = patient.ReferrerID.HasValue ? DexReferrer.GetReferrerByID(patient.ReferrerID.Value, PersonAccessType.None) : null)
                {
                    var finder = new PatientBridgeConflictFinder(parameters, patient, provider, referrer, patientProvider, patientReferrer);
                    resolver.ResolveConflicts(finder.PatientBridgeConflicts, patient, parameters);
                }
            }

            var session = new PatientBridgeSession(patient, parameters, provider, referrer,
                parameters.DexisLaunchMode ?? SYDAVIALaunchMode.IntraoralGray, DexisIpcServer.RemoteServerType.Primary);
            session.Start();
            return session;
        }

        /// <summary>
        /// The menus of the services and dialogs.
        /// </summary>
        public static void AddMenus(MenuStrip menu, Form owner)
        {
            var people = new ToolStripMenuItem("P&eople");
            people.DropDownItems.Add(new ToolStripMenuItem("&Providers...", null, (s, e) => { if (Connect(owner)) Show(owner, new ProvidersDialog(FirstPatientId() ?? 0)); }) { Name = "Providers" });
            people.DropDownItems.Add(new ToolStripMenuItem("New pro&vider...", null, (s, e) => EditProvider(owner)) { Name = "NewProvider" });
            people.DropDownItems.Add(new ToolStripMenuItem("&New patient...", null, (s, e) => EditPatient(owner, false)) { Name = "NewPatient" });
            people.DropDownItems.Add(new ToolStripMenuItem("Edit first pa&tient...", null, (s, e) => EditPatient(owner, true)) { Name = "EditPatient" });
            people.DropDownItems.Add(new ToolStripMenuItem("New &referrer...", null, (s, e) => EditReferrer(owner, false)) { Name = "NewReferrer" });
            people.DropDownItems.Add(new ToolStripMenuItem("&Edit first referrer...", null, (s, e) => EditReferrer(owner, true)) { Name = "EditReferrer" });
            menu.Items.Add(people);

            var services = new ToolStripMenuItem("&Services");
            services.DropDownItems.Add(_claims = new ToolStripMenuItem("&Launch claims program", null, (s, e) => new ProcessLauncher().LaunchDexClaim()) { Name = "LaunchDexClaim" });
            menu.Items.Add(services);
        }

        /// <summary>
        /// The audio note menu over Waveform: record a new note or open a WAV file, stop, play
        /// from the start, save as a WAV file, close; the title shows the note's state.
        /// </summary>
        public static ToolStripMenuItem AudioNoteMenu(Form owner)
        {
            var note = new ToolStripMenuItem("Audio &note");
            Action<string, Func<bool>> add = (text, action) => note.DropDownItems.Add(new ToolStripMenuItem(text, null, (s, e) =>
            {
                string error;
                if (!action() && Waveform.GetLastError(out error))
                    MessageBox.Show(owner, error, "Audio note");
                owner.Text = string.Format("Example - audio note: {0}, {1} of {2} ms", Waveform.GetStatusMode(), Waveform.GetStatusPosition(), Waveform.GetStatusLength());
            }) { Name = "AudioNote" + text.Replace("&", "").Replace(".", "") });
            add("&Record", () => { Waveform.Close(); return Waveform.OpenNewWav() && Waveform.Record(); });
            add("&Open...", () =>
            {
                string file = AskWaveFile(owner, new OpenFileDialog());
                if (file == null) return true;
                Waveform.Close();
                return Waveform.OpenExistingWav(file);
            });
            add("&Stop", Waveform.Stop);
            add("&Play", () => Waveform.Seek(0) && Waveform.Play());
            add("&Save...", () =>
            {
                string file = AskWaveFile(owner, new SaveFileDialog());
                if (file == null) return true;
                return Waveform.Save(file);
            });
            add("&Close", Waveform.Close);
            return note;
        }

        private static string AskWaveFile(IWin32Window owner, FileDialog dialog)
        {
            using (dialog)
            {
                dialog.Filter = "Wave files|*.wav";
                dialog.InitialDirectory = DEXISPreferences.Data.DataDirectory;
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.FileName : null;
            }
        }

        private static ToolStripMenuItem _claims;

        private static void Show(IWin32Window owner, Form dialog)
        {
            using (dialog)
                dialog.ShowDialog(owner);
        }

        private static int? FirstPatientId()
        {
            return DexPatient.GetNonRemovedPatients().Select(p => (int?)p.ID).FirstOrDefault();
        }

        private static void EditProvider(IWin32Window owner)
        {
            if (!Connect(owner)) return;
            using (var service = new NewProviderService())
            using (var dialog = new EditProviderDialog { ProviderService = service })
                dialog.ShowDialog(owner);
        }

        /// <summary>
        /// A new patient takes the next chart number when the preferences say so.
        /// </summary>
        private static void EditPatient(IWin32Window owner, bool existing)
        {
            if (!Connect(owner)) return;
            int? id = existing ? FirstPatientId() : null;
            if (existing && id == null)
            {
                MessageBox.Show(owner, "There is no patient yet.", "Patients");
                return;
            }
            bool automatic = DEXISPreferences.PatientAdministration.PatientIdAutomatic;
            using (var service = id.HasValue ? (IEditablePatientService)new UpdatePatientService(id.Value, automatic) : new NewPatientService(automatic))
            using (var dialog = new EditPatientDialog { PatientService = service })
                dialog.ShowDialog(owner);
        }

        private static void EditReferrer(IWin32Window owner, bool existing)
        {
            if (!Connect(owner)) return;
            int? id = existing ? DexReferrer.GetAllReferrersSorted().Where(r => !r.Removed).Select(r => (int?)r.ID).FirstOrDefault() : null;
            if (existing && id == null)
            {
                MessageBox.Show(owner, "There is no referrer yet.", "Referrers");
                return;
            }
            using (var service = id.HasValue ? (IEditablePhysicianService)new UpdateReferrerService(id.Value) : new NewReferrerService())
            using (var dialog = new EditReferrerDialog { ReferrerService = service })
                dialog.ShowDialog(owner);
        }
    }
}
