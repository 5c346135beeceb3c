/*
 * Holds one patient's identifier, first name, middle initial and last name, copied from native
 * strings at construction, and exposes them as read-only properties of IPatientSearchData.
 */
namespace DentrixId
{
    class PatientSearchInfo : RalraTra.DentrixInterface.IPatientSearchData
    {
	    private string _uid;
	    private string _firstName;
	    private char _mInitial;
	    private string _lastName;

	    /// <summary>
	    /// Each pointer must reference a valid null-terminated 8-bit string; the bytes are decoded
	    /// with the system default encoding and copied into new managed strings, so the native
	    /// buffers are not used after the constructor returns.
	    /// </summary>
	    public unsafe PatientSearchInfo(sbyte* uid, sbyte* fName, char mInitial, sbyte* lName)
	    {
		    this._uid = new string(uid);
		    this._firstName = new string(fName);
		    this._mInitial = mInitial;
            this._lastName = new string(lName);
	    }
	    public virtual string Uid 
        {
                get 
                {
                    return _uid;
                }
        }

        public virtual string FirstName 
        {
                get 
                {
                    return _firstName;
                }
        }

        public virtual char MiddleInitial 
        {
                get 
                {
                    return _mInitial;
                }
        }

        public virtual string LastName 
        {
                get 
                {
                    return _lastName;
                }
        }
    }
}
