/*
 * Adds providers, referrers and patients through the New services, changes them through the Update
 * services by record id, and reads them back either directly or through the list services. Every
 * test runs against the one datastore that Host connects for the whole assembly, so records made
 * by other tests are also present. For that reason, counts are read before a refused commit and
 * compared afterwards rather than assumed. AddPatient is shared with HooksTests; it makes a
 * patient with a caller-chosen external id and fails the calling test if the commit is refused.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.PreferencePanels;

namespace Services.Tests
{
    /// <summary>
    /// Providers, referrers and patients added and edited through the services that the
    /// edit dialogs use, and found again through the list services.
    /// </summary>
    [TestClass]
    public class PeopleTests
    {
        [TestMethod]
        public void Provider_AddedThenEdited_IsFoundByIdInTheList()
        {
            // Read after the commit and carried into the Update service and the list check, so all
            // three steps act on the same record.
            int id;
            using (var service = new NewProviderService())
            {
                service.Physician.FirstName = "Ada";
                service.Physician.LastName = "Byrne";
                service.Physician.LicenseNumber = "L-1";
                // The ID is read only after CommitChanges returns true, because the record is
                // stored at that point.
                Assert.IsTrue(service.CommitChanges());
                id = service.Physician.ID;
            }
            using (var service = new UpdateProviderService(id))
            {
                Assert.AreEqual("L-1", service.Physician.LicenseNumber);
                service.Physician.Initials = "AB";
                Assert.IsTrue(service.CommitChanges());
            }
            using (var provider = DexProvider.GetProviderByID(id, PersonAccessType.None))
                Assert.AreEqual("AB", provider.Initials);

            var list = new ProviderListService();
            // The search text is "#" followed by the id, for example "#17". The selected index
            // must land on exactly that provider.
            list.Load("#" + id);
            Assert.AreEqual(id, list.Providers[list.SelectedItemIndex.Value].ID);
        }

        [TestMethod]
        public void Referrer_AddedThenEdited_IsFoundByNameInTheList()
        {
            int id;
            using (var service = new NewReferrerService())
            {
                service.Physician.FirstName = "Carl";
                service.Physician.LastName = "Quade";
                service.Physician.City = "Oslo";
                Assert.IsTrue(service.CommitChanges());
                id = service.Physician.ID;
            }
            using (var service = new UpdateReferrerService(id))
            {
                service.Physician.PhoneNumber = "5550100";
                Assert.IsTrue(service.CommitChanges());
            }

            var list = new ReferrerListService();
            // Searching by "first last" selects the referrer. City was set on add and PhoneNumber
            // on update, so both commits are checked.
            list.Load("Carl Quade");
            var referrer = list.Referrers[list.SelectedItemIndex.Value];
            Assert.AreEqual(id, referrer.ID);
            Assert.AreEqual("Oslo", referrer.City);
            Assert.AreEqual("5550100", referrer.PhoneNumber);
        }

        [TestMethod]
        public void Patient_AddedWithAutomaticIdThenEdited_IsPagedAndFound()
        {
            int id;
            string externalId;
            // Made with true, the service is expected to take the external id from the datastore
            // when none is set. AddPatient passes false and supplies one itself.
            using (var service = new NewPatientService(true))
            {
                service.Patient.FirstName = "Dora";
                service.Patient.LastName = "Mayhew";
                service.Patient.DateOfBirth = new DBDate(1970, 5, 6);
                Assert.AreEqual(EditablePatientServiceResult.Success, service.CommitChanges());
                id = service.Patient.ID;
                externalId = service.Patient.ExternalID;
                Assert.IsFalse(string.IsNullOrEmpty(externalId), "the datastore gives the next id");
            }
            using (var service = new UpdatePatientService(id, false))
            {
                service.Patient.SSN = "123456789";
                Assert.AreEqual(EditablePatientServiceResult.Success, service.CommitChanges());
            }
            using (var patient = DexPatient.GetPatientByExternalId(externalId))
                Assert.AreEqual("123456789", patient.SSN);

            var list = new PatientListService();
            // The search text is last name then first name.
            list.SetSearchFilters(false, false, "Mayhew Dora", true);
            int index = list.SelectedItemIndex.Value;
            // Fills the cache for this one row before list[index] is read.
            list.CacheItems(index, index);
            Assert.AreEqual("Dora", list[index].FirstName);
            // The list length is compared with GetPatientCount(false), so it counts every patient
            // that call counts, not just the matches.
            Assert.AreEqual(DexPatient.GetPatientCount(false), list.LengthAtCacheCreation);
            Assert.AreEqual(list.GetPatientIndexById(id), index);
        }

        [TestMethod]
        public void EmptyRequiredField_IsRefusedAndNothingStored()
        {
            // Counted first because the shared datastore already holds providers from other tests.
            int providers = DexProvider.GetAllProviders().Count();
            using (var service = new NewProviderService())
            {
                service.Physician.FirstName = "Nameless";
                // A last name of only spaces is refused like an empty one.
                service.Physician.LastName = "  ";
                Assert.IsFalse(service.CommitChanges());
            }
            Assert.AreEqual(providers, DexProvider.GetAllProviders().Count());

            int patients = DexPatient.GetPatientCount(true);
            using (var service = new NewPatientService(false))
            {
                service.Patient.FirstName = "Eve";
                service.Patient.ExternalID = "E-1";
                // With both a first name and an external id set, the missing last name is reported
                // as FieldsRequired.
                Assert.AreEqual(EditablePatientServiceResult.FieldsRequired, service.CommitChanges());
                service.Patient.LastName = "Orr";
                service.Patient.ExternalID = "";
                // Once the names are filled, an empty external id on a service made with false
                // gives ExternalIdRequired.
                Assert.AreEqual(EditablePatientServiceResult.ExternalIdRequired, service.CommitChanges());
            }
            // Both refused commits must leave the count unchanged.
            Assert.AreEqual(patients, DexPatient.GetPatientCount(true));
        }

        [TestMethod]
        public void ChangedChartNumber_OfAnotherPatient_MergesSameNameAndRefusesOtherName()
        {
            int first = AddPatient("Finn", "Garrow", "FG-1");
            int second = AddPatient("Finn", "Garrow", "FG-2");
            int other = AddPatient("Hal", "Ives", "HI-1");

            // Another patient's chart number with a different name is refused.
            using (var service = new UpdatePatientService(other, false))
            {
                service.Patient.ExternalID = "FG-1";
                Assert.AreEqual(EditablePatientServiceResult.ExternalIdAlreadyAssigned, service.CommitChanges());
            }
            using (var service = new UpdatePatientService(second, false))
            {
                service.Patient.ExternalID = "FG-1";
                // With the same first and last name, the change succeeds by merging into the
                // patient that already held FG-1. The service then shows that record, and both the
                // second record and FG-2 are gone.
                Assert.AreEqual(EditablePatientServiceResult.Success, service.CommitChanges());
                Assert.AreEqual(first, service.Patient.ID, "the record now shown is the one that kept the chart number");
            }
            Assert.IsNull(DexPatient.GetPatientByID(second, PersonAccessType.None));
            Assert.IsNull(DexPatient.GetPatientByExternalId("FG-2"));
        }

        /// <summary>
        /// The host connects the datastore of data.config when it starts, so the Patient
        /// Administration page's Providers... (laid out beside Logo..., not under it) finds it.
        /// </summary>
        [TestMethod]
        public void PatientAdministrationPage_ProvidersOnTheDatastoreTheHostConnected()
        {
            // Cleared so the panel can only find a datastore through what ConnectConfigured sets
            // up.
            DexLayer.DefaultFactory = null;
            Example.Host.ConnectConfigured(null);
            using (var form = new Form())
            using (var panel = new PatientAdministrationPanel())
            {
                form.Controls.Add(panel);
                form.Show();
                panel.LoadSettings();
                var providers = Ui.Find<Button>(panel, "buttonProvider");
                Assert.IsFalse(providers.Bounds.IntersectsWith(Ui.Find<Button>(panel, "buttonLogo").Bounds));
                Form shown = null;
                // Closes the ProvidersDialog once it is visible; shown stays null if the dialog
                // never appears.
                Ui.WhenShown(f => f is ProvidersDialog, f => { shown = f; f.Close(); }, providers.PerformClick);
                Assert.IsNotNull(shown);
            }
        }

        [TestMethod]
        public void ProvidersDialog_Search_ScrollsTheFoundProviderIntoView()
        {
            // Thirty providers so the list is longer than the view. The two-digit suffixes Zeta00
            // to Zeta29 make "Sam Zeta25" match only one provider.
            for (int i = 0; i < 30; i++)
                using (var service = new NewProviderService())
                {
                    service.Physician.FirstName = "Sam";
                    service.Physician.LastName = "Zeta" + i.ToString("00");
                    Assert.IsTrue(service.CommitChanges());
                }
            using (var dialog = new ProvidersDialog(0))
            {
                dialog.Show();
                var list = Ui.Find<ListView>(dialog, "_listViewProvider");
                // Setting Text runs the search, and exactly one item is expected to be selected
                // afterwards.
                Ui.Find<TextBox>(dialog, "_textBoxSearch").Text = "Sam Zeta25";
                var found = list.SelectedItems.Cast<ListViewItem>().Single();
                Assert.AreEqual("Sam Zeta25", found.Text);
                // If the item's bounds overlap the list's client area, the list has scrolled to
                // it.
                Assert.IsTrue(list.ClientRectangle.IntersectsWith(found.Bounds), "the found provider is shown");
            }
        }

        /// <summary>
        /// Commits with a caller-given external id and asserts success, so every caller gets a
        /// stored patient's ID.
        /// </summary>
        internal static int AddPatient(string first, string last, string externalId)
        {
            using (var service = new NewPatientService(false))
            {
                service.Patient.FirstName = first;
                service.Patient.LastName = last;
                service.Patient.ExternalID = externalId;
                Assert.AreEqual(EditablePatientServiceResult.Success, service.CommitChanges());
                return service.Patient.ID;
            }
        }
    }
}
