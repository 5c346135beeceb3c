/*
 * Records the IDs of changed patients with a UTC time and keeps at most the 13 most recently
 * changed. NotifyChanges then writes one change file per recorded ID through PatChangeFileManager
 * and clears the list. Every member locks the same dictionary.
 */
using System;
using System.Linq;

namespace RalraTra.BusinessObjects
{
    public class PatientChangeNotifier
    {
        readonly System.Collections.Generic.Dictionary<string, DateTime> _patList = new System.Collections.Generic.Dictionary<string, DateTime>();
        readonly PatChangeFileManager _patChgManager;

        public PatientChangeNotifier(string dataDirectory)
        {
            _patChgManager = new PatChangeFileManager(dataDirectory);
        }

        public void PatientChanged(string patientID)
        {
            lock (_patList)
            {
                // Assigning through the indexer makes a repeated ID refresh its time instead of
                // adding a second entry.
                _patList[patientID] = DateTime.UtcNow;

                // A fourteenth distinct ID pushes the count to 14, so the entry with the oldest
                // time is removed.
                while (_patList.Count > 13)
                {
                    _patList.Remove(
                        _patList
                            .OrderBy(p => p.Value)
                            .First()
                            .Key);
                }
            }
        }

        public void NotifyChanges()
        {
            lock (_patList)
            {
                foreach (var patient in _patList)
                {
                    _patChgManager.CreatePatChgFile(patient.Key);
                }

                // This takes the same lock again, which is allowed because C# locks are re-entrant
                // on the same thread.
                EmptyPatientList();
            }
        }

        public void EmptyPatientList()
        {
            lock (_patList)
            {
                _patList.Clear();
            }
        }
    }
}
