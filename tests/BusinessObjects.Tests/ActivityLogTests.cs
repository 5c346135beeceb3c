/*
 * Points DexLayer at a fresh datastore and checks that its schema version reads 1.0.0. It then
 * logs three events through DexActivityLog and reads them back in full, by id and by time range.
 * Finally it deletes one event by id and the rest with an open range.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RalraTra.DexBusinessObjects;

namespace BusinessObjects.Tests
{
    /// <summary>The activity log and the schema version.</summary>
    [TestClass]
    public class ActivityLogTests
    {
        [TestMethod]
        public void EventsAreLoggedReadBackAndDeleted()
        {
            DexLayer.DefaultFactory = Datastores.Create("Activity");
            var version = DexSchemaVersion.GetVersion();
            Assert.AreEqual("1.0.0", version.Major + "." + version.Minor + "." + version.ServicePack);

            // A minute before now, so the range queries below bracket all three events with room
            // on both sides.
            DateTime before = DateTime.UtcNow.AddMinutes(-1);
            DexActivityLog.IntraOralXRayAcq("7", "img7.png", "Sensor", "60kV", "Acquire");
            DexActivityLog.PatientRenumbered("7", "12", "15", "Patients");
            DexActivityLog.PatientDeleted("8", "Doe^John", "Patients");

            var events = DexActivityLog.GetAllEvents().OrderBy(e => e.ID).ToArray();
            Assert.AreEqual(3, events.Length);
            Assert.AreEqual(DexActivityLog.Events.XRay, events[0].Event);
            Assert.AreEqual("img7.png", events[0].Parameter1);
            // The X-ray event joins the sensor and kV arguments with a pipe into Parameter2.
            Assert.AreEqual("Sensor|60kV", events[0].Parameter2);
            Assert.AreEqual("Patient <12> renumbered to <15>", events[1].Parameter1);
            Assert.AreEqual("8", events[2].ItemID);
            Assert.AreEqual("Patients", DexActivityLog.GetLoggedEventByID(events[2].ID).Module);
            Assert.AreEqual(3, DexActivityLog.GetEventsInRange(before, DateTime.UtcNow.AddMinutes(1)).Count());
            // A null start with an end before the events matches none of them.
            Assert.AreEqual(0, DexActivityLog.GetEventsInRange(null, before).Count());

            DexActivityLog.DeleteEventByID(events[0].ID);
            Assert.IsNull(DexActivityLog.GetLoggedEventByID(events[0].ID));
            // Null on both ends deletes every remaining event.
            DexActivityLog.DeleteEventsInRange(null, null);
            Assert.IsFalse(DexActivityLog.GetAllEvents().Any());
        }
    }
}
