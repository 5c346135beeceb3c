using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RalraTra.Dicom.Iod;
using RalraTra.Dicom.VR;

namespace RalraTra.Dicom.Dcmtk
{
    /// <summary>
    /// A DICOM data set with its file meta information. Reads and writes Part 10 files in
    /// implicit or explicit VR little endian. Gets and sets act on the top level, or on the
    /// sequence item last entered with <see cref="PushSequenceItem"/>.
    /// </summary>
    public class CDataSet : IDisposable
    {
        private readonly DicomItem _meta = new DicomItem();
        private readonly DicomItem _root = new DicomItem();
        private readonly Stack<DicomItem> _sequenceStack = new Stack<DicomItem>();
        private string _transferSyntax = CStdUids.ExplicitVRLittleEndian;

        /// <summary>
        /// An empty data set; it is saved in explicit VR little endian.
        /// </summary>
        public CDataSet()
        {
        }

        /// <summary>
        /// The data set of a file; it is saved in the transfer syntax it was read in.
        /// </summary>
        /// <exception cref="DicomException">The file is not DICOM data that can be read.</exception>
        public CDataSet(string path)
        {
            _transferSyntax = DicomFile.Read(path, _meta, _root);
            DecodeText(_root, Encoding);
        }

        /// <summary>
        /// Turns the text values read from the file into strings, so that they are saved right
        /// even after the character set of the data set changes.
        /// </summary>
        private static void DecodeText(DicomItem item, Encoding encoding)
        {
            foreach (var element in item.Values)
            {
                if (element.Items != null)
                    element.Items.ForEach(i => DecodeText(i, encoding));
                else if (element.Bytes != null && DicomElement.IsText(element.VR))
                {
                    element.Text = element.GetString(encoding);
                    element.Bytes = null;
                }
            }
        }

        /// <summary>
        /// True when the file has the Part 10 preamble and "DICM" prefix.
        /// </summary>
        public static bool IsDicomFile(string path)
        {
            var head = new byte[132];
            using (var stream = File.OpenRead(path))
            {
                int read = 0, n;
                while (read < head.Length && (n = stream.Read(head, read, head.Length - read)) > 0)
                    read += n;
                return read == head.Length && DicomFile.HasPreamble(head);
            }
        }

        private DicomItem Current => _sequenceStack.Count > 0 ? _sequenceStack.Peek() : _root;

        /// <summary>
        /// The character set named by Specific Character Set (0008,0005); ISO 8859-1 when it is
        /// missing or not known here, which keeps the default repertoire and any 8-bit bytes.
        /// </summary>
        internal Encoding Encoding
        {
            get
            {
                var element = _root.Find(0x00080005);
                var name = element == null ? string.Empty : element.GetString(Encoding.ASCII).Split('\\')[0].Trim();
                if (name == "ISO_IR 192")
                    return new UTF8Encoding(false);
                var match = Regex.Match(name, @"^ISO(_| 2022 )IR (\d+)$");
                int[,] pages = { { 100, 28591 }, { 101, 28592 }, { 109, 28593 }, { 110, 28594 }, { 144, 28595 }, { 127, 28596 }, { 126, 28597 }, { 138, 28598 }, { 148, 28599 }, { 203, 28605 } };
                for (int i = 0; match.Success && i < pages.GetLength(0); i++)
                {
                    if (pages[i, 0] != int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture))
                        continue;
                    try { return Encoding.GetEncoding(pages[i, 1]); }
                    catch (Exception) { break; }
                }
                return Encoding.GetEncoding(28591);
            }
        }

        public bool ExistsWithValue(CTagID tag)
        {
            var element = Current.Find(tag.Value);
            return element != null && element.HasValue(Encoding);
        }

        public bool MetaTagExistsWithValue(CTagID tag)
        {
            var element = _meta.Find(tag.Value);
            return element != null && element.HasValue(Encoding);
        }

        /// <exception cref="DicomException">The element is missing.</exception>
        public string GetString(CTagID tag)
        {
            var value = GetStringOrNull(tag);
            if (value == null)
                throw new DicomException("Missing DICOM element " + tag);
            return value;
        }

        /// <summary>
        /// The value as text, or null when the element is missing; several values are
        /// joined by '\'.
        /// </summary>
        public string GetStringOrNull(CTagID tag)
        {
            var element = (tag.Group == 0x0002 ? _meta : Current).Find(tag.Value);
            return element == null ? null : element.GetString(Encoding);
        }

        /// <summary>
        /// The first value as an integer.
        /// </summary>
        public int GetInteger(CTagID tag)
        {
            var text = GetString(tag).Split('\\')[0].Trim();
            int value;
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                throw new DicomException(string.Format("Element {0} is not an integer: {1}", tag, text));
            return value;
        }

        public DecimalString GetDS(CTagID tag)
        {
            return DecimalString.Parse(GetString(tag));
        }

        /// <summary>
        /// The number of items of a sequence; 0 when it is missing.
        /// </summary>
        public int GetSequenceCount(CTagID tag)
        {
            var element = Current.Find(tag.Value);
            return element == null || element.Items == null ? 0 : element.Items.Count;
        }

        /// <summary>
        /// Makes an item of a sequence the place where later gets and sets act.
        /// </summary>
        public void PushSequenceItem(CTagID tag, int index)
        {
            var element = Current.Find(tag.Value);
            if (element == null || element.Items == null || index < 0 || index >= element.Items.Count)
                throw new DicomException(string.Format("Sequence {0} has no item {1}", tag, index));
            _sequenceStack.Push(element.Items[index]);
        }

        public void PopSequenceItem()
        {
            if (_sequenceStack.Count == 0)
                throw new DicomException("No sequence item to leave");
            _sequenceStack.Pop();
        }

        public void ClearSequenceStack()
        {
            _sequenceStack.Clear();
        }

        /// <summary>
        /// A module (e.g. <see cref="ImagePixel"/> or a <see cref="Code"/>) filled from the
        /// elements of the current item.
        /// </summary>
        public T GetNewModule<T>() where T : new()
        {
            return (T)ModuleIO.Read(typeof(T), Current, Encoding);
        }

        /// <summary>
        /// Sets an element of the current item from text; numeric binary VRs (US, SS, ...) are
        /// parsed from their decimal text.
        /// </summary>
        /// <exception cref="DicomException">The tag is not known, or the value does not fit its VR.</exception>
        public void Set(CTagID tag, string value)
        {
            var item = tag.Group == 0x0002 ? _meta : Current;
            var element = item.Find(tag.Value);
            if (element == null)
            {
                var vr = DicomDictionary.GetVR(tag.Value);
                if (vr == null || vr == "SQ")
                    throw new DicomException("Cannot set element " + tag + " from text");
                element = new DicomElement(tag.Value, vr);
            }
            element.SetString(value);
            item[tag.Value] = element;
        }

        /// <summary>
        /// Writes every module of an image into the current item; elements the modules leave
        /// unset keep their values.
        /// </summary>
        public void SetModuleElements(ICompositeImage image)
        {
            ModuleIO.WriteComposite(image, Current);
        }

        /// <summary>
        /// Saves as a Part 10 file, with new meta information for the SOP class and instance of
        /// the data set.
        /// </summary>
        public void SaveAs(string path)
        {
            _meta[0x00020001] = new DicomElement(0x00020001, "OB") { Bytes = new byte[] { 0, 1 } };
            Set(new CTagID(0x0002, 0x0002), _root.Find(CStdTags.SOPClassUID.Value)?.GetString(Encoding) ?? string.Empty);
            Set(new CTagID(0x0002, 0x0003), _root.Find(CStdTags.SOPInstanceUID.Value)?.GetString(Encoding) ?? string.Empty);
            Set(CStdTags.TransferSyntaxUID, _transferSyntax);
            Set(new CTagID(0x0002, 0x0012), CStdUids.ImplementationClassUid);
            Set(new CTagID(0x0002, 0x0013), CStdUids.ImplementationVersionName);
            DicomFile.Write(path, _meta, _root, _transferSyntax, Encoding);
        }

        public void Dispose()
        {
            _sequenceStack.Clear();
        }
    }
}
