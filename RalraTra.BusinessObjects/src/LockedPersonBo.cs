using System;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// This class will act as a bussiness object for the sublication of the Locked Person table.
    /// </summary>
    public class LockedPersonBo
    {
        // The presentation object
        private readonly RalraTra.DataLayer.LockedPersonData lockedPerson;

        /// <summary>
        /// The wrapper holds a reference to the data object, so every property reflects that
        /// object's current values.
        /// </summary>
        public LockedPersonBo(RalraTra.DataLayer.LockedPersonData lockedPers)
        {
            lockedPerson = lockedPers;
        }
        /// <summary>
        /// This is the identity column in the locked person table in the 
        /// SQL compact database.  This number is not used for anything in the client applications.
        /// </summary>
        public int Id
        {
            get
            {
                // The values are read-only here; this business object never changes the underlying
                // lock row.
                return lockedPerson.Id;
            }
        }

        /// <summary>
        /// This is a string that identifies the ID of the Provider/Support that owns the lock.
        /// If this is a child window (NO ID) then it inherits the owner of the parent window
        /// This is how we are able to serialize the child windows.
        /// </summary>
        public string OwnerId
        {
            get
            {
                // Child windows share their parent's owner, so one lock covers a whole window
                // group.
                return lockedPerson.OwnerId;
            }
        }

        /// <summary>
        /// This is the expiration date of the tag field.
        /// </summary>
        public DateTime Expires
        {
            get
            {
                // The value is returned exactly as stored, with no time zone conversion.
                return lockedPerson.Expires;
            }
        }
    }
}
