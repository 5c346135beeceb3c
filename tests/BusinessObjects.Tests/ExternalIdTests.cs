using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;

namespace BusinessObjects.Tests
{
    /// <summary>
    /// ExternalIDGenerator over the patients of a datastore. (DexBitmap's pixel buffers
    /// carry WPF types, which Mono lacks; they are followed through the code, not run.)
    /// </summary>
    [TestClass]
    public class ExternalIdTests
    {
        [TestMethod]
        public void TheGeneratorSkipsIdsThatAreTaken()
        {
            DexLayer.DefaultFactory = Datastores.Create("ExternalIds");
            foreach (var id in new[] { "1", "002", "5" })
                using (var patient = new DexPatient { LastName = "P" + id, ExternalID = id })
                    DexPatient.AddToDatastoreReadOnly(patient);

            var generator = new ExternalIDGenerator(() => DexPatient.GetAllPatients().Select(p => p.ExternalID),
                id => DexPatient.GetPatientByExternalId(id, PersonAccessType.None) != null);
            Assert.AreEqual("4", generator.GetNewID());

            // An id the list does not show but the datastore holds is skipped too.
            var hidden = new ExternalIDGenerator(() => new[] { "1", "2" }, id => DexPatient.GetPatientByExternalId(id, PersonAccessType.None) != null);
            Assert.AreEqual("3", hidden.GetNewID());
            using (var patient = new DexPatient { LastName = "P3", ExternalID = "3" })
                DexPatient.AddToDatastoreReadOnly(patient);
            Assert.AreEqual("4", hidden.GetNewID());
        }
    }
}
