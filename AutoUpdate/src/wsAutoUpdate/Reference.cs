/*
 * A SOAP client proxy for the update web service. VersionedApplicationFiles sends the current
 * release id and two string arrays, and maps the reply into ReleaseFileDomain records, each
 * holding a release id, a file name and the file's bytes. WebMethodHelper sets Url before any call
 * is made.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace AutoUpdate.wsAutoUpdate
{
	/// <summary>
	/// Client proxy of the auto-update web service (the form a web reference gives).
	/// </summary>
	[DesignerCategory("code")]
	[WebServiceBinding(Name = "AutoUpdateServiceSoap", Namespace = "http://tempuri.org/")]
	public partial class AutoUpdateService : SoapHttpClientProtocol
	{
		[SoapDocumentMethod("http://tempuri.org/VersionedApplicationFiles", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public ReleaseFileDomain[] VersionedApplicationFiles(long currentReleaseID, string[] fileNames, string[] versions)
		{
			// Invoke matches these values to the operation's parameters by position, so the array
			// order must follow the method signature.
			object[] results = this.Invoke("VersionedApplicationFiles", new object[] { currentReleaseID, fileNames, versions });
			// The wrapped reply carries one return value, which is the first element; an absent
			// result casts to null, not to an empty array.
			return (ReleaseFileDomain[])results[0];
		}
	}

	[Serializable]
	[XmlType(Namespace = "http://tempuri.org/")]
	public partial class ReleaseFileDomain
	{
		private long releaseIDField;
		private string fileNameField;
		private byte[] imageFileField;

		public long releaseID
		{
			get { return this.releaseIDField; }
			set { this.releaseIDField = value; }
		}

		public string fileName
		{
			get { return this.fileNameField; }
			set { this.fileNameField = value; }
		}

		/// <summary>
		/// The file bytes travel as base64 text inside the XML.
		/// </summary>
		[XmlElement(DataType = "base64Binary")]
		public byte[] imageFile
		{
			get { return this.imageFileField; }
			set { this.imageFileField = value; }
		}
	}
}
