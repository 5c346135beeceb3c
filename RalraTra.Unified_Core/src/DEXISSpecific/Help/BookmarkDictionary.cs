using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RalraTra.Unified_Core.DEXISSpecific.Help
{
    /// <summary>
    /// Maps help topics to pages in the pdf manual.
    /// </summary>
    public class BookmarkDictionary : Dictionary<string, int>, IXmlSerializable
    {
        /// <summary>
        /// Gets corresponding page in pdf manual for topic or returns 1 (default page) if topic is not present.
        /// </summary>
        /// <param name="key">value that sorted bookmarks</param>
        /// <returns>page in pdf for the topic. if topic is not present - returns 1</returns>
        public new int this[string key]
        {
            // This indexer hides the base one and has no setter. Through a Dictionary<string, int>
            // reference, a missing key throws KeyNotFoundException instead of returning 1.
            get { return ContainsKey(key) ? base[key] : 1; }
        }

        public static BookmarkDictionary DeSerialize(Stream file)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(BookmarkDictionary));
            return serializer.Deserialize(file) as BookmarkDictionary;
        }

        #region IXmlSerializable Members

        /// <summary>
        /// IXmlSerializable Implementation stub.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        [Serializable]
        public class Destination
        {
            private string _name;
            private int _page;

            /// <summary>
            /// XmlSerializer needs this parameterless constructor to create Destination items.
            /// </summary>
            public Destination() : this(String.Empty, 0) {}
            public Destination(string n, int p)
            {
                Name = n;
                Page = p;
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public int Page
            {
                get { return _page; }
                set { _page = value; }
            }
        }

        public void ReadXml(XmlReader reader)
        {
            // Expects a wrapper element named BookmarkDictionary that holds one serialized
            // List<Destination>.
            reader.ReadStartElement(typeof(BookmarkDictionary).Name);

            XmlSerializer serializer = new XmlSerializer(typeof(List<Destination>));

            List<Destination> dictionary = serializer.Deserialize(reader) as List<Destination>;

            foreach (Destination destination in dictionary) 
            {
                // When a name appears more than once, the first page wins. Existing entries are
                // kept, not cleared.
                if (!ContainsKey(destination.Name))
                {
                    Add(destination.Name, destination.Page);
                }
            }

            reader.ReadEndElement();

            // Leaves the reader on the next content node after the end tag.
            reader.MoveToContent();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<Destination>));
            List<Destination> planeDictionary = new List<Destination>();
            foreach (KeyValuePair<string, int> pair in this)
            {
                planeDictionary.Add(new Destination(pair.Key, pair.Value));
            }

            // Only the list is written; XmlSerializer writes the outer BookmarkDictionary element
            // itself.
            serializer.Serialize(writer, planeDictionary);
        }
        #endregion

        /// <summary>
        /// Serializes this object and write file.
        /// </summary>
        /// <param name="file">Destination Stream for this object.</param>
        public void Serialize(Stream file)
        {
            // A null stream writes nothing and raises no error.
            if (file == null) { return; }

            XmlSerializer serializer = new XmlSerializer(typeof(BookmarkDictionary));

            serializer.Serialize(file, this);
        }
    }
}
