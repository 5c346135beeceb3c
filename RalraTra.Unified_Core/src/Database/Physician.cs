/*
 * Holds one physician record as a plain in-memory object that implements IPhysician, with each
 * interface property backed by its own private field. A record is built in one of two ways: empty,
 * through the parameterless constructor, or by copying every property of another IPhysician
 * through the copy constructor. The copy constructor is the only route by which code outside this
 * class can give LogoExists a value, because that setter is private. No property validates or
 * transforms its value, and ReadOnly is stored as a flag that none of the setters consult.
 */
using RalraTra.DataLayer;

namespace RalraTra.Unified_Core.Database
{
	/// <summary>
	/// Represents a physician entity.
	/// </summary>
	/// <remarks>
	/// <para>The physician entity contains all the information of a physcian record in the DDS database.</para>
	/// </remarks>
	public class Physician: IPhysician 
	{ 
		#region Private Members
		
		/// <summary>
		/// Fields left unset by the parameterless constructor keep their defaults: null for each
		/// string, zero for ID_Physician and false for the two bool flags.
		/// </summary>
		private string	ExternalID_Physician;
		private int		ID_Physician;
		private string	FirstName_Physician;
		private string	MiddleName_Physician;
		private string	LastName_Physician;
		private string	PracticeName_Physician;
		/// <summary>
		/// The field names do not always mirror the property names: Address_Physician backs
		/// StreetAddress1, Initial_Physician backs Initials and Fax_Physician backs FaxNumber.
		/// </summary>
		private string	Address_Physician;
		private string	Address2_Physician;
		private string	City_Physician;
		private string	State_Physician;
		private string	Zip_Physician;
		private string	PhoneNumber_Physician;
		/// <summary>
		/// Can only be changed from inside this class, which in practice means the copy
		/// constructor, because LogoExists has a private setter.
		/// </summary>
		private bool	LogoExists_Physician;
		private string	Country_Physician;
		private string	Greeting_Physician;
		private string	Initial_Physician;
		private string	Prefix_Physician;
		private string	Suffix_Physician;
		private string	Fax_Physician;
		private string	Email_Physician;
		private string	LicenseNumber_Physician;
		private bool	ReadOnly_Physician;
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Creates an instance of the physician class based upon an instance of a
		///		<see cref="RalraTra.DataLayer.IPhysician"/> object.
		/// </summary>
		/// <param name="physician">An <see cref="RalraTra.DataLayer.IPhysician"/> instance.</param>
		/// <include file='XmlCoreDoc.xml' path='XmlCoreComments/Constructors/IPhysician/*'/>
		public Physician( IPhysician physician )
		{
			// Each value is read from the source and written through this class's own property
			// setters. A null source fails here with a NullReferenceException on the first read.
			// Strings are copied by reference, which is harmless because .NET strings are
			// immutable, so later reassignments on the source object do not show up in this copy.
			ID				= physician.ID;
			ExternalID		= physician.ExternalID;
			FirstName		= physician.FirstName;
			LastName		= physician.LastName;
			MiddleName		= physician.MiddleName;
			PracticeName	= physician.PracticeName;
			StreetAddress1	= physician.StreetAddress1;
			StreetAddress2	= physician.StreetAddress2;
			City			= physician.City;
			State			= physician.State;
			Zip				= physician.Zip;
			PhoneNumber		= physician.PhoneNumber;
			// Assigning through the private setter works because the constructor is inside the
			// class, so a copied record carries over the source's logo flag.
			LogoExists		= physician.LogoExists;
			EMail			= physician.EMail;
			FaxNumber		= physician.FaxNumber;
			Suffix			= physician.Suffix;
			Prefix			= physician.Prefix;
			Initials		= physician.Initials;
			Greeting		= physician.Greeting;
			Country			= physician.Country;
			LicenseNumber	= physician.LicenseNumber;
			ReadOnly		= physician.ReadOnly;
		}
		
		/// <summary>
		/// Creates an instance of the physician class.
		/// </summary>
		/// <include file='XmlCoreDoc.xml' path='XmlCoreComments/Constructors/Physician/*'/>
		public Physician()
		{
		}
		
		#endregion
		
		#region Property Implementations
		
		/// <see cref="RalraTra.DataLayer.IPhysician.ExternalID"/>
		public string	ExternalID
		{
			get { return ExternalID_Physician; }
			set { ExternalID_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.ID"/>
		public int		ID
		{
			get { return ID_Physician; }
			set { ID_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.FirstName"/>
		public string	FirstName
		{
			get { return FirstName_Physician; }
			set { FirstName_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.MiddleName"/>
		public string	MiddleName
		{
			get { return MiddleName_Physician; }
			set { MiddleName_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.LastName"/>
		public string	LastName
		{
			get { return LastName_Physician; }
			set { LastName_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.PracticeName"/>
		public string	PracticeName
		{
			get { return PracticeName_Physician; }
			set { PracticeName_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.StreetAddress1"/>
		public string	StreetAddress1
		{
			// Reads and writes Address_Physician rather than a field named after StreetAddress1.
			get { return Address_Physician; }
			set { Address_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.StreetAddress2"/>		
		public string 	StreetAddress2
		{
			get { return Address2_Physician; }
			set { Address2_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.City"/>
		public string	City
		{
			get { return City_Physician; }
			set { City_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.State"/>
		public string	State
		{
			get { return State_Physician; }
			set { State_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.Zip"/>
		public string	Zip
		{
			get { return Zip_Physician; }
			set { Zip_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.PhoneNumber"/>
		public string	PhoneNumber
		{
			get { return PhoneNumber_Physician; }
			set { PhoneNumber_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.LogoExists"/>
		public bool		LogoExists
		{
			get { return LogoExists_Physician; }
			// Private, so callers outside the class can read the flag but cannot change it once
			// the object is built.
			private set { LogoExists_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.Country"/>
		public string	Country
		{
			get { return Country_Physician; }
			set { Country_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.Greeting"/>
		public string	Greeting
		{
			get { return Greeting_Physician; }
			set { Greeting_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.Initials"/>
		public string	Initials
		{
			get { return Initial_Physician; }
			set { Initial_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.Prefix"/>
		public string	Prefix
		{
			get { return Prefix_Physician; }
			set { Prefix_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.Suffix"/>
		public string	Suffix
		{
			get { return Suffix_Physician; }
			set { Suffix_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.FaxNumber"/>
		public string	FaxNumber
		{
			get { return Fax_Physician; }
			set { Fax_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.EMail"/>
		public string	EMail
		{
			get { return Email_Physician; }
			set { Email_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.LicenseNumber"/>
		public string	LicenseNumber
		{
			get { return LicenseNumber_Physician; }
			set { LicenseNumber_Physician = value; }
		}
		/// <see cref="RalraTra.DataLayer.IPhysician.ReadOnly"/>
		public bool		ReadOnly
		{
			get { return ReadOnly_Physician; }
			// Storing true here changes nothing else in this class; every other setter still
			// accepts new values regardless of this flag.
			set { ReadOnly_Physician = value; }
		}
		#endregion
	}
}
