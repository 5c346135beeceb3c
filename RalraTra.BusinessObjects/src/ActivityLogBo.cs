/*
 * Wraps activity-log records from the data layer in read-only objects and offers static calls that
 * add, fetch, list and delete log entries. Every static call goes through the ActivityLogAccess of
 * the IAccessFactory passed in, so the caller chooses the data store. Instances only expose the
 * wrapped record's fields, and AddToDatastore hands that same record back to the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Read-only view over one ActivityLogData; each property reads straight from the wrapped
    /// record.
    /// </summary>
    public class ActivityLogBo
    {
        /// <summary>
        /// Held by reference, so changes the data layer makes to this record show through the
        /// properties.
        /// </summary>
        private readonly ActivityLogData _activityLogEvent;

        public ActivityLogBo(ActivityLogData alogData)
        {
            _activityLogEvent = alogData;
        }

        public int Id
        {
            get { return _activityLogEvent.ID; }
        }

        public Guid GlobalID
        {
            get { return _activityLogEvent.GlobalID; }
        }

        public DateTime? EventDateTime
        {
            get { return _activityLogEvent.EventDateTime; }
        }

        public string UserName
        {
            get { return _activityLogEvent.UserName; }
        }

        public string Event
        {
            get { return _activityLogEvent.Event; }
        }

        public string ItemID
        {
            get { return _activityLogEvent.ItemID; }
        }

        public string Filename
        {
            get { return _activityLogEvent.Filename; }
        }

        public string Message
        {
            get { return _activityLogEvent.Message; }
        }

        public string Module
        {
            get { return _activityLogEvent.Module; }
        }

        /// <summary>
        /// Returns null rather than throwing when the access layer finds no entry for the id.
        /// </summary>
        public static ActivityLogBo GetLoggedEventByID(int id, IAccessFactory factory)
        {
            var logEntry = factory.ActivityLogAccess.GetLoggedEventByID(id);
            return logEntry == null ? null : new ActivityLogBo(logEntry);
        }

        public static ActivityLogBo GetLoggedEventByGlobalID(Guid globalID, IAccessFactory factory)
        {
            var logEntry = factory.ActivityLogAccess.GetEventByGlobalID(globalID);
            return logEntry == null ? null : new ActivityLogBo(logEntry);
        }

        public static void AddEvent(IAccessFactory factory, string userName, string operation,
          string itemID, string filename, string message, string module)
        {
            // ItemID is cut to its first 50 characters, so an 80-character id keeps characters 0
            // to 49, and a null id is stored as an empty string; the other fields pass through
            // unchanged.
            var a = new ActivityLogData
            {
                UserName = userName,
                Event = operation,
                ItemID = (itemID != null) ? itemID.Substring(0, Math.Min(50, itemID.Length)) : string.Empty,
                Filename = filename,
                Message = message,
                Module = module
            };
            factory.ActivityLogAccess.AddActivity(a);
        }

        public static void AddToDatastore(IAccessFactory factory, ActivityLogBo evt)
        {
            // Passes the wrapped record itself rather than a copy, so any values the store writes
            // to it become visible through this instance.
            factory.ActivityLogAccess.AddActivity(evt._activityLogEvent);
        }

        public static IEnumerable<ActivityLogBo> GetAllEvents(IAccessFactory factory)
        {
            // Select is deferred, so records are wrapped only as the result is enumerated, and
            // each enumeration wraps them again.
            return factory.ActivityLogAccess.GetAllEvents().Select(a => new ActivityLogBo(a));
        }

        public static IEnumerable<ActivityLogBo> GetEventsInRange(IAccessFactory factory, DateTime? startDate, DateTime? endDate)
        {
            return factory.ActivityLogAccess.GetEventsInRange(startDate, endDate).Select(a => new ActivityLogBo(a));
        }

        public static void DeleteEventByID(IAccessFactory factory, int id)
        {
            factory.ActivityLogAccess.DeleteEventByID(id);
        }

        public static void DeleteEventsInRange(IAccessFactory factory, DateTime? startDate, DateTime? endDate)
        {
            factory.ActivityLogAccess.DeleteEventsInRange(startDate, endDate);
        }
    }
}
