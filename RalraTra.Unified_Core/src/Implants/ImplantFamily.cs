/*
 * Represents a named family of implants whose members are read lazily from an XML file the first
 * time the implant list, an implant lookup or a size maximum is requested. LoadImplants parses the
 * file's Implant elements, builds Implant objects sorted by size, and marks the family deprecated
 * when no implant in the file is active. The size maxima are taken from each implant's model on
 * first use and cached in fields. CollectGarbage forwards to already loaded implants without
 * loading or dropping the list itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace RalraTra.Unified_Core.Implants
{
    public class ImplantFamily
    {
        private readonly Guid _id;
        /// <summary>
        /// Not readonly because LoadImplants can switch it to true, so IsDeprecated may change once
        /// the implants have been read.
        /// </summary>
        private bool _isDeprecated;
        private readonly string _name;
        /// <summary>
        /// Stays null when the constructor without a family id is used.
        /// </summary>
        private readonly string _sydaviaFamilyId;
        private readonly string _version;
        private readonly string _filename;

        /// <summary>
        /// Null means not loaded yet; LoadImplants assigns it only after the whole file has been
        /// read.
        /// </summary>
        private List<Implant> _implants;

        /// <summary>
        /// Zero doubles as "not computed yet", so if a maximum is still zero after a scan, the next
        /// read scans all models again.
        /// </summary>
        private float _maxWidth;
        private float _maxHeight;
        private float _maxImageWidth;
        private float _maxImageHeight;

        public ImplantFamily(Guid id, string name, bool isDeprecated, string version, string filename)
        {
            // Debug.Assert runs only in debug builds, so release builds accept a null name here.
            Debug.Assert(null != name, "Missing xml-attribute!");

            _id = id;
            _isDeprecated = isDeprecated;
            _name = name;
            _version = version;
            _filename = filename;
        }

        public ImplantFamily(Guid id, string name, bool isDeprecated, string sydaviaFamilyId, string version, string filename)
        {
            Debug.Assert(null != name && null != sydaviaFamilyId, "Missing xml-attribute!");

            _id = id;
            _isDeprecated = isDeprecated;
            _name = name;
            _sydaviaFamilyId = sydaviaFamilyId;
            _version = version;
            _filename = filename;
        }

        public Guid Id { get { return _id; } }
        public bool IsDeprecated { get { return _isDeprecated; } }
        public string Name { get { return _name; } }
        public string SydaviaFamilyId { get { return _sydaviaFamilyId; } }
        public string Version { get { return _version; } }
        public string Filename { get { return _filename; } }

        public IEnumerable<Guid> ImplantIds
        {
            get
            {
                LoadImplants();
                // The projection is lazy; ids are produced only as the caller enumerates.
                return _implants.Select(implant => implant.Id);
            }
        }

        public IEnumerable<Implant> Implants
        {
            get
            {
                LoadImplants();
                return _implants;
            }
        }

        public IEnumerable<Implant> ActiveImplants
        {
            get
            {
                LoadImplants();
                // FindAll builds a new list, so callers get a snapshot of the currently active
                // implants.
                return _implants.FindAll(implant => !implant.IsDeprecated);
            }
        }

        public static int CompareByName(ImplantFamily x, ImplantFamily y)
        {
            // Uses culture-sensitive string comparison and throws if x's name is null.
            return x.Name.CompareTo(y.Name);
        }

        public float MaxWidth
        {
            get
            {
                // One pass fills both width and height, so reading either MaxWidth or MaxHeight
                // first caches both; e.g. models of 10x4 and 6x8 give 10 and 8.
                if (_maxWidth == 0 || _maxHeight == 0)
                {
                    foreach (Implant impl in Implants)
                    {
                        ImplantModel model = impl.GetModel();
                        _maxWidth = Math.Max(_maxWidth, model.Width);
                        _maxHeight = Math.Max(_maxHeight, model.Height);
                    }
                }
                return _maxWidth;
            }
        }

        public float MaxHeight
        {
            get
            {
                if (_maxWidth == 0 || _maxHeight == 0)
                {
                    foreach (Implant impl in Implants)
                    {
                        ImplantModel model = impl.GetModel();
                        _maxWidth = Math.Max(_maxWidth, model.Width);
                        _maxHeight = Math.Max(_maxHeight, model.Height);
                    }
                }
                return _maxHeight;
            }
        }

        public float MaxImageWidth
        {
            get
            {
                // Image sizes are cached separately from model sizes, so this scan may run even
                // when MaxWidth was already read.
                if (_maxImageWidth == 0 || _maxImageHeight == 0)
                {
                    foreach (Implant impl in Implants)
                    {
                        ImplantModel model = impl.GetModel();
                        _maxImageWidth = Math.Max(_maxImageWidth, model.ImageWidth);
                        _maxImageHeight = Math.Max(_maxImageHeight, model.ImageHeight);
                    }
                }
                return _maxImageWidth;
            }
        }

        public float MaxImageHeight
        {
            get
            {
                if (_maxImageWidth == 0 || _maxImageHeight == 0)
                {
                    foreach (Implant impl in Implants)
                    {
                        ImplantModel model = impl.GetModel();
                        _maxImageWidth = Math.Max(_maxImageWidth, model.ImageWidth);
                        _maxImageHeight = Math.Max(_maxImageHeight, model.ImageHeight);
                    }
                }
                return _maxImageHeight;
            }
        }

        public Implant GetImplant(Guid implantId)
        {
            LoadImplants();

            // Linear search; an unknown id throws rather than returning null, and the message
            // includes the id and the file name.
            int index = _implants.FindIndex(implant => implant.Id == implantId);
            if (index < 0)
                throw new ApplicationException(string.Format(Properties.Resources.StringUnknownImplant, implantId, Filename));

            return _implants[index];
        }

        public void CollectGarbage()
        {
            // Does nothing before the first load, so calling it never triggers reading the file.
            if (null != _implants)
            {
                foreach (Implant impl in _implants)
                    impl.CollectGarbage();
            }
        }

        private void LoadImplants()
        {
            if (null != _implants) return;

            bool allArtworkEnabled = false;

            // Filled locally and stored only after a successful read, so if opening or parsing
            // throws, the next call tries the load again.
            List<Implant> implants = new List<Implant>();

            using (FileStream srStream = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.Read, 4096))
            {
                srStream.Seek(0, SeekOrigin.Begin);
                // With no resolver, DTDs or external entities referenced by the file are not
                // fetched.
                XmlTextReader sr = new XmlTextReader(srStream) { XmlResolver = null };
                XElement itemXML = XElement.Load(sr);
                // Only direct children named Implant are read; deeper elements are ignored.
                IEnumerable<XElement> implantEls = from el in itemXML.Elements("Implant") select el;
                foreach (XElement implantEl in implantEls)
                {
                    XAttribute xfamilyAttr = implantEl.Attribute("Id");
                    XAttribute xnameAttr = implantEl.Attribute("Name");

                    // Elements lacking an Id or a Name are skipped silently.
                    if (null != xfamilyAttr && null != xnameAttr)
                    {
                        // A malformed Id throws a FormatException, which leaves _implants null so
                        // a later call retries.
                        Guid id = new Guid((string)xfamilyAttr);
                        string name = (string)xnameAttr;
                        // Presence alone counts, so Deprecated="false" still marks the implant
                        // deprecated.
                        bool isDeprecated = (null != implantEl.Attribute("Deprecated"));

                        string sydaviaImplantModelName = (string)implantEl.Attribute("SydaviaModelName");
                        string productCode = (string)implantEl.Attribute("ProductCode");

                        // Becomes true as soon as one non-deprecated implant is seen.
                        allArtworkEnabled |= !isDeprecated;
                        implants.Add(null == sydaviaImplantModelName ?
                            new Implant(id, Id, isDeprecated, name, productCode) :
                            new Implant(id, Id, isDeprecated, name, productCode, sydaviaImplantModelName));
                    }
                }
            }

            // The flag is only ever set, never cleared: a file with no implants, or only
            // deprecated ones, marks the family deprecated, while an already deprecated family
            // stays so.
            _isDeprecated |= !allArtworkEnabled;

            // Sorting before assignment means every getter sees the size order of
            // Implant.CompareBySize.
            implants.Sort(Implant.CompareBySize);
            _implants = implants;
        }
    }
}
