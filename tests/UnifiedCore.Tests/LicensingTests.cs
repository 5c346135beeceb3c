/*
 * Checks component licensing and security gating while no component is licensed. Every test starts
 * from fresh INI files and data folder made by Settings.Fresh. Tests that enforce a command run it
 * inside Settings.CloseWhenShown, which closes and counts each LicensedComponentDetailsDialog that
 * opens, so the count shows whether the licensing dialog was asked for. The last two tests follow
 * the Permissions folder in the data directory: with no folder no licence is asked, with a folder
 * the security licence is asked, and once the licence is given the user's permissions file decides
 * each action.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.ComponentLicensing;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;

namespace UnifiedCore.Tests
{
    /// <summary>
    /// Component licensing (the licence stand-in refuses every component) and security
    /// gating through CommandEnforcer.
    /// </summary>
    [TestClass]
    public class LicensingTests
    {
        [TestInitialize]
        public void Init()
        {
            // A new folder per test, so a Permissions folder or INI value from one test never
            // reaches the next.
            Settings.Fresh();
        }

        [TestMethod]
        public void PanelAndDetailsDialogShowEveryComponentUnlicensed()
        {
            var panel = new ComponentLicensingPanel();
            panel.LoadSettings();
            var items = Settings.Find<ListView>(panel, "listViewComponents").Items.Cast<ListViewItem>().ToList();
            // The panel lists 17 components; the count fails if that set changes.
            Assert.AreEqual(17, items.Count);
            Assert.IsTrue(items.All(i => !i.Checked), "no component is licensed");
            // Each row's Tag holds its LicensedComponent, which the details dialog is then opened
            // on.
            var component = (LicensedComponent)items.First().Tag;
            Assert.IsFalse(component.IsLicensed || component.IsTrial);

            using (var dialog = new LicensedComponentDetailsDialog { Component = component, LicensingService = new ComponentLicensingService() })
            {
                dialog.Show();
                Assert.AreEqual(component.Id, Settings.Find<TextBox>(dialog, "textBoxComponentName").Text);
                Assert.AreEqual(string.Empty, Settings.Find<TextBox>(dialog, "textBoxPrevExpirationDate").Text, "no expiry date");
            }
        }

        [TestMethod]
        public void RegistrationCodeIsRefused()
        {
            var service = new ComponentLicensingService();
            var component = service.GetComponentDexCom();
            // The refused registration returns false and leaves the component neither licensed nor
            // trial.
            Assert.IsFalse(service.RegisterComponent(component, "Practice", "5555555555", DateTime.Today.AddDays(30), "1234-5678"));
            Assert.IsFalse(component.IsLicensed || component.IsTrial);
        }

        [TestMethod]
        public void GatedCommandStopsWithTheLicensingDialog()
        {
            var service = new ComponentLicensingService();
            bool ran = false, refused = false;
            var command = new ComponentLicensingSecurityCommand(service.GetComponentDexCom(), service, null, () => ran = true, () => refused = true);
            bool result = true;
            // result starts true, so the next assert proves Enforce returned false; exactly one
            // licensing dialog opened, and only the refusal callback ran.
            Assert.AreEqual(1, Settings.CloseWhenShown("LicensedComponentDetailsDialog", () => result = command.Enforce()));
            Assert.IsFalse(result);
            Assert.IsFalse(ran);
            Assert.IsTrue(refused);
        }

        [TestMethod]
        public void EnforcerStopsAtTheFirstRefusedCommand()
        {
            var service = new ComponentLicensingService();
            bool second = false;
            var element = new Button();
            var enforcer = new CommandEnforcer();
            // The licensing command is first, so its refusal stops Check before the second command
            // can run its callback and set second.
            enforcer.Set(element, new ISecurityCommand[]
            {
                new ComponentLicensingSecurityCommand(service.GetComponentDexImplant(), service, null),
                new DexSecurityCommand(ProtectedActions.DexImplant, null, () => second = true),
            });
            Assert.AreEqual(1, Settings.CloseWhenShown("LicensedComponentDetailsDialog", () => enforcer.Check(element)));
            Assert.IsFalse(second);

            // an element that was never set is not checked
            enforcer.Check(new Button());
        }

        [TestMethod]
        public void PermissionsFolderAsksForTheSecurityLicenceWhichIsRefused()
        {
            bool ran = false;
            var command = new DexSecurityCommand(ProtectedActions.Preferences, null, () => ran = true);
            // With no Permissions folder, no licensing dialog opens and the action runs.
            Assert.AreEqual(0, Settings.CloseWhenShown("LicensedComponentDetailsDialog", () => command.Enforce()), "no Permissions folder: no licence asked");
            Assert.IsTrue(ran);

            ran = false;
            Directory.CreateDirectory(Path.Combine(DEXISPreferences.Data.DataDirectory, "Permissions"));
            // Once the folder exists the security licence is asked for and refused; the action
            // still runs.
            Assert.AreEqual(1, Settings.CloseWhenShown("LicensedComponentDetailsDialog", () => command.Enforce()));
            Assert.IsTrue(ran, "security is not active without its licence");
        }

        [TestMethod]
        public void PermissionsOfTheUserDecideOnceSecurityIsActive()
        {
            var folder = Path.Combine(DEXISPreferences.Data.DataDirectory, "Permissions");
            // behind the licence gate: the test itself says the licence is there
            var details = new DexSecurityDetails(folder) { IsLicensed = () => true };
            // The result is a nullable bool: null while security is not active, then true or false
            // from the user's file.
            Assert.IsNull(details.UserIsAuthorizedForAction(ProtectedActions.Preferences), "no folder: not active");

            Directory.CreateDirectory(folder);
            Assert.AreEqual(false, details.UserIsAuthorizedForAction(ProtectedActions.Preferences), "a user with no file may do nothing");
            // The file is named after the user; " deleteimages " with spaces and lower case still
            // grants DeleteImages, so entries match after trimming and regardless of case.
            File.WriteAllLines(Path.Combine(folder, Environment.UserName + ".txt"), new[] { "Preferences", " deleteimages " });
            Assert.AreEqual(true, details.UserIsAuthorizedForAction(ProtectedActions.Preferences));
            Assert.AreEqual(true, details.UserIsAuthorizedForAction(ProtectedActions.DeleteImages));
            Assert.AreEqual(false, details.UserIsAuthorizedForAction(ProtectedActions.PracticeData));
            // PracticeData is not in the file, so both the details and DexSecurityAuthorization
            // refuse it.
            Assert.IsFalse(new DexSecurityAuthorization(details).IsAuthorized(ProtectedActions.PracticeData, null));
        }
    }
}
