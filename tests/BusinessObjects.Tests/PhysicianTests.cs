/*
 * Works on providers and referrers through DexProvider and DexReferrer on fresh datastores. The
 * first test adds a provider, copies an 8 by 4 PNG in as its logo, reads it back and updates it.
 * It also finds the provider by a lower-cased external id and a referrer by name in other letter
 * cases, then deletes the logo and both records. The second links a provider and a referrer to a
 * patient and shows the provider delete refused while a lock row for that patient is inserted
 * directly through SQL. After the lock row is removed, it deletes both and finds the patient's
 * links cleared.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;

namespace BusinessObjects.Tests
{
    /// <summary>Providers, referrers and their practice with its logo file.</summary>
    [TestClass]
    public class PhysicianTests
    {
        [TestMethod]
        public void ProvidersAndReferrersKeepTheirPracticeAndLogo()
        {
            DexLayer.DefaultFactory = Datastores.Create("Physicians");
            string logo = Path.Combine(Datastores.Root, "logo.png");
            // A real PNG file, so that its bytes can be compared with the stored copy.
            using (var bitmap = new Bitmap(8, 4)) bitmap.Save(logo, ImageFormat.Png);

            int providerId;
            using (var provider = new DexProvider { FirstName = "Grace", LastName = "Hopper", PracticeName = "Harbour Dental", LicenseNumber = "LIC-0123456789-ABCDEFGH", FaxNumber = "555-0100", City = "Arlington" })
            {
                DexProvider.AddToDatastore(provider);
                providerId = provider.ID;
                // The 23-character licence number keeps its first 20 characters.
                Assert.AreEqual("LIC-0123456789-ABCDE", provider.LicenseNumber, "licence numbers are cut to 20 characters");
                Assert.IsFalse(provider.LogoExists);
                // Copies the file to LogoPath; the bytes are compared with the source after
                // reloading.
                provider.CopyLogo(logo);
                Assert.IsTrue(provider.LogoExists);
            }
            using (var provider = DexProvider.GetProviderByID(providerId, PersonAccessType.ReadWrite))
            {
                Assert.AreEqual("Harbour Dental", provider.PracticeName);
                Assert.AreEqual("555-0100", provider.FaxNumber);
                Assert.AreEqual("Arlington", provider.City);
                CollectionAssert.AreEqual(File.ReadAllBytes(logo), File.ReadAllBytes(provider.LogoPath));
                provider.PracticeName = "Harbour Dental Group";
                provider.Update();
            }
            // No external id was given, yet the provider has one after being added.
            string externalId = DexProvider.GetProviderByID(providerId, PersonAccessType.None).ExternalID;
            Assert.IsFalse(string.IsNullOrEmpty(externalId));
            // The lower-cased id still finds the provider, so this lookup ignores case.
            Assert.AreEqual("Harbour Dental Group", DexProvider.GetProviderByExternalID(externalId.ToLowerInvariant()).PracticeName);

            int referrerId;
            using (var referrer = new DexReferrer { FirstName = "Alan", LastName = "Turing", PracticeName = "Bletchley Ortho" })
            {
                DexReferrer.AddToDatastore(referrer);
                referrerId = referrer.ID;
            }
            // Name lookup matches "alan" and "TURING" against the stored mixed-case names.
            Assert.AreEqual(referrerId, DexReferrer.GetReferrerByName("alan", "TURING", DBName.NameType.PUBLIC).ID);
            Assert.AreEqual(1, DexReferrer.GetAllReferrers().Count());

            using (var provider = DexProvider.GetProviderByID(providerId, PersonAccessType.None))
            {
                provider.DeleteLogo();
                Assert.IsFalse(provider.LogoExists);
            }
            DexProvider.Delete(providerId);
            DexReferrer.Delete(referrerId);
            Assert.IsFalse(DexProvider.GetAllProviders().Any());
            Assert.IsFalse(DexReferrer.GetAllReferrersSorted().Any());
        }

        [TestMethod]
        public void ProviderAndReferrerNamedByAPatientAreUnlinkedAndDeleted()
        {
            var factory = Datastores.Create("Unlinked");
            DexLayer.DefaultFactory = factory;
            int providerId, referrerId, patientId;
            using (var provider = new DexProvider { LastName = "Hopper" }) { DexProvider.AddToDatastore(provider); providerId = provider.ID; }
            using (var referrer = new DexReferrer { LastName = "Turing" }) { DexReferrer.AddToDatastore(referrer); referrerId = referrer.ID; }
            using (var patient = new DexPatient { LastName = "Meitner", ProviderID = providerId, ReferrerID = referrerId }) { DexPatient.AddToDatastoreReadOnly(patient); patientId = patient.ID; }

            // While another user holds the patient, the provider stays.
            using (var connection = new SqlConnection(factory.ConnectStr))
            {
                connection.Open();
                // The expiry an hour ahead keeps the lock current while the delete below runs.
                var otherUser = new SqlCommand("insert into PersonLock (PersonID, OwnerId, AccessType, Expires) values (@PersonID, 'nurse@desk2', 1, @Expires)", connection);
                otherUser.Parameters.AddWithValue("@PersonID", patientId);
                otherUser.Parameters.AddWithValue("@Expires", DateTime.UtcNow.AddHours(1));
                otherUser.ExecuteNonQuery();
                // With the patient held by another owner, the provider delete fails with a
                // DatastoreClrException whose inner message contains Lock violation, and the
                // provider is kept.
                StringAssert.Contains(Assert.ThrowsException<DatastoreClrException>(() => DexProvider.Delete(providerId)).InnerException.Message, "Lock violation");
                // Clearing every lock row lets the later deletes go through.
                new SqlCommand("delete from PersonLock", connection).ExecuteNonQuery();
            }
            Assert.AreEqual(providerId, DexProvider.GetAllProviders().Single().ID);

            // Deleting now clears the patient's provider and referrer ids, and the patient itself
            // remains.
            DexProvider.Delete(providerId);
            DexReferrer.Delete(referrerId);
            Assert.IsFalse(DexProvider.GetAllProviders().Any() || DexReferrer.GetAllReferrers().Any());
            using (var patient = DexPatient.GetPatientByID(patientId, PersonAccessType.None))
                Assert.IsFalse(patient.ProviderID.HasValue || patient.ReferrerID.HasValue);
        }
    }
}
