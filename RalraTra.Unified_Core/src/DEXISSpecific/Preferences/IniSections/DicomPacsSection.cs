/*
 * Maps the "Dicom Pacs" INI section to typed properties. Each getter casts what ReadIniValue
 * returns for the key named like the property, and each setter hands its value to WriteIniValue
 * under that same key. DefaultSettingValue carries each key's default as text. The ten ServerN
 * properties are the slots that MaxNumberOfServers counts.
 */
using System;
using System.Configuration;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    /// <summary>
    /// DICOM networking settings and the list of archive servers, stored in the "Dicom Pacs" INI section.
    /// </summary>
    public class DicomPacsSection : IniSectionBase
    {
        /// <summary>
        /// Every key of this class lives under this name, so changing it leaves values stored under
        /// the old name unread.
        /// </summary>
        protected override string SectionName
        {
            get { return "Dicom Pacs"; }
        }

        /// <summary>
        /// Port on which this station takes DICOM associations.
        /// </summary>
        [DefaultSettingValue("104")]
        public int Port
        {
            // The cast unboxes the object from ReadIniValue, so that object must be a boxed int;
            // any other type throws InvalidCastException.
            get { return (int)ReadIniValue("Port"); }
            set { WriteIniValue("Port", value); }
        }

        /// <summary>
        /// This station's DICOM application entity title; the standard allows at most 16
        /// characters.
        /// </summary>
        [DefaultSettingValue("IMAGING")]
        public string AETitle
        {
            get { return (string)ReadIniValue("AETitle"); }
            set { WriteIniValue("AETitle", value); }
        }

        /// <summary>
        /// Seconds.
        /// </summary>
        [DefaultSettingValue("5")]
        public int ConnectionTimeout
        {
            // Read and written as an int, like Port.
            get { return (int)ReadIniValue("ConnectionTimeout"); }
            set { WriteIniValue("ConnectionTimeout", value); }
        }

        /// <summary>
        /// Number of the Server1, Server2 ... slots; each slot holds a server as Name(peer,port,timeout,AETitle,autoStore) or is empty.
        /// </summary>
        [DefaultSettingValue("10")]
        public int MaxNumberOfServers
        {
            // The class declares Server1 to Server10, which matches the default of 10.
            get { return (int)ReadIniValue("MaxNumberOfServers"); }
            set { WriteIniValue("MaxNumberOfServers", value); }
        }

        /// <summary>
        /// Friendly names of the servers used for each service; empty for none.
        /// </summary>
        [DefaultSettingValue("")]
        public string WorklistServer
        {
            // These four service settings name a server by the Name part of a slot, so "Archive"
            // picks the slot whose text starts with "Archive(".
            get { return (string)ReadIniValue("WorklistServer"); }
            set { WriteIniValue("WorklistServer", value); }
        }

        [DefaultSettingValue("")]
        public string QueryRetrieveServer
        {
            get { return (string)ReadIniValue("QueryRetrieveServer"); }
            set { WriteIniValue("QueryRetrieveServer", value); }
        }

        [DefaultSettingValue("")]
        public string SynchronizeServer
        {
            get { return (string)ReadIniValue("SynchronizeServer"); }
            set { WriteIniValue("SynchronizeServer", value); }
        }

        [DefaultSettingValue("")]
        public string AutoLoadServer
        {
            get { return (string)ReadIniValue("AutoLoadServer"); }
            set { WriteIniValue("AutoLoadServer", value); }
        }

        [DefaultSettingValue("False")]
        public bool Vista
        {
            get { return (bool)ReadIniValue("Vista"); }
            set { WriteIniValue("Vista", value); }
        }

        /// <summary>
        /// Class that verifies a server (C-ECHO), created through ScuObjectFactory.
        /// </summary>
        [DefaultSettingValue("RalraTra.Dicom.Pacs.VerificationSimulator")]
        public string VerificationScuClass
        {
            // Holds a type name as text, so it must name a class that ScuObjectFactory can create.
            get { return (string)ReadIniValue("VerificationScuClass"); }
            set { WriteIniValue("VerificationScuClass", value); }
        }

        /// <summary>
        /// An empty string marks the slot free. A filled slot follows the
        /// Name(peer,port,timeout,AETitle,autoStore) layout, such as
        /// "Archive(pacs1,104,5,ARCHIVE,True)".
        /// </summary>
        [DefaultSettingValue("")]
        public string Server1
        {
            get { return (string)ReadIniValue("Server1"); }
            set { WriteIniValue("Server1", value); }
        }

        [DefaultSettingValue("")]
        public string Server2
        {
            get { return (string)ReadIniValue("Server2"); }
            set { WriteIniValue("Server2", value); }
        }

        [DefaultSettingValue("")]
        public string Server3
        {
            get { return (string)ReadIniValue("Server3"); }
            set { WriteIniValue("Server3", value); }
        }

        [DefaultSettingValue("")]
        public string Server4
        {
            get { return (string)ReadIniValue("Server4"); }
            set { WriteIniValue("Server4", value); }
        }

        [DefaultSettingValue("")]
        public string Server5
        {
            get { return (string)ReadIniValue("Server5"); }
            set { WriteIniValue("Server5", value); }
        }

        [DefaultSettingValue("")]
        public string Server6
        {
            get { return (string)ReadIniValue("Server6"); }
            set { WriteIniValue("Server6", value); }
        }

        [DefaultSettingValue("")]
        public string Server7
        {
            get { return (string)ReadIniValue("Server7"); }
            set { WriteIniValue("Server7", value); }
        }

        [DefaultSettingValue("")]
        public string Server8
        {
            get { return (string)ReadIniValue("Server8"); }
            set { WriteIniValue("Server8", value); }
        }

        [DefaultSettingValue("")]
        public string Server9
        {
            get { return (string)ReadIniValue("Server9"); }
            set { WriteIniValue("Server9", value); }
        }

        /// <summary>
        /// The last declared slot; a MaxNumberOfServers above 10 counts slots that have no property
        /// here.
        /// </summary>
        [DefaultSettingValue("")]
        public string Server10
        {
            get { return (string)ReadIniValue("Server10"); }
            set { WriteIniValue("Server10", value); }
        }
    }
}
