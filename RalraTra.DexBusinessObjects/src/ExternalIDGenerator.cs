/*
 * Produces the next free numeric external ID. One delegate lists the existing IDs and the other
 * checks whether a candidate already exists.
 */
using System;
using System.Linq;
namespace RalraTra.DexBusinessObjects {
    public class ExternalIDGenerator {
        public delegate System.Collections.Generic.IEnumerable<string> GetAllExternalIDsDelegate();
        public delegate bool DoesIdExistDelegate(string id);
        readonly GetAllExternalIDsDelegate _getAllIds;
        readonly DoesIdExistDelegate _doesIDExist;
        public ExternalIDGenerator(GetAllExternalIDsDelegate getAllIds, DoesIdExistDelegate doesIDExist){
            _getAllIds = getAllIds;
            _doesIDExist = doesIDExist;
        }
        public string GetNewID() {
            // IDs are trimmed and stripped of leading zeros, so "007" matches the candidate "7",
            // and a null ID becomes empty.
            var ids = _getAllIds().Select(s => (s ?? string.Empty).Trim().TrimStart('0'));
            // The search starts above the count of existing IDs, e.g. {"1","2","5"} gives a count
            // of 3 and a first candidate of "4".
            var newID = ids.Count();
            do {
                var newIDstr = (++newID).ToString();
                while (ids.Any(id => id == newIDstr)) {
                    newIDstr = (++newID).ToString();
                }
            } while (_doesIDExist(newID.ToString()));
            return newID.ToString();
        }
    }
}
