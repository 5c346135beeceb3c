/*
 * Reads and writes DICOM Part 10 files by moving one cursor, _pos, through a byte buffer that
 * holds the whole file. Read skips the preamble if present and reads group 0002 elements as
 * explicit VR into the meta item. It then picks implicit or explicit VR from the transfer syntax,
 * or guesses it, and reads the rest into the data set, with ReadElement and ReadSequence calling
 * each other for nested sequences. Write builds the meta group in memory first so its group length
 * can be written ahead of it. It then writes the data set with every sequence and item in
 * undefined-length form, closed by delimiters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RalraTra.Dicom.Dcmtk
{
    /// <summary>
    /// Reads and writes DICOM Part 10 files (PS3.10 section 7) whose data set is encoded in
    /// implicit or explicit VR little endian (PS3.5 section 7).
    /// </summary>
    internal sealed class DicomFile
    {
        /// <summary>
        /// 0xFFFFFFFF is the length value meaning undefined length; the three tags mark items and
        /// the ends of items and sequences.
        /// </summary>
        private const uint Undefined = 0xFFFFFFFF;
        private const uint ItemTag = 0xFFFEE000;
        private const uint ItemDelimiterTag = 0xFFFEE00D;
        private const uint SequenceDelimiterTag = 0xFFFEE0DD;

        private readonly byte[] _buffer;
        /// <summary>
        /// Only Take advances the cursor, apart from the reserved-field skip in ReadElement and the
        /// start offset set in Read.
        /// </summary>
        private int _pos;

        private DicomFile(byte[] buffer)
        {
            _buffer = buffer;
        }

        public static bool HasPreamble(byte[] head)
        {
            // 132 is the 128-byte preamble plus the 4-byte "DICM" prefix at offsets 128 to 131.
            return head.Length >= 132 && head[128] == 'D' && head[129] == 'I' && head[130] == 'C' && head[131] == 'M';
        }

        /// <summary>
        /// Reads a file into its meta information and data set; returns the transfer syntax.
        /// A file without the preamble is read as a bare data set (with or without its meta
        /// group), guessing explicit VR from the first element.
        /// </summary>
        public static string Read(string path, DicomItem meta, DicomItem dataset)
        {
            var file = new DicomFile(File.ReadAllBytes(path));
            file._pos = HasPreamble(file._buffer) ? 132 : 0;
            // The first two bytes of a tag are its group in little endian, so meta reading stops
            // at the first element outside group 0002 or when fewer than 6 bytes remain.
            while (file._pos + 6 <= file._buffer.Length && BitConverter.ToUInt16(file._buffer, file._pos) == 0x0002)
                file.ReadElement(meta, true);
            var transferSyntax = meta.Find(CStdTags.TransferSyntaxUID.Value)?.GetString(Encoding.ASCII);
            bool explicitVR;
            if (transferSyntax == null)
                explicitVR = file._pos + 6 <= file._buffer.Length && char.IsUpper((char)file._buffer[file._pos + 4]) && char.IsUpper((char)file._buffer[file._pos + 5]);
            else if (transferSyntax == CStdUids.ImplicitVRLittleEndian || transferSyntax == CStdUids.ExplicitVRLittleEndian)
                explicitVR = transferSyntax == CStdUids.ExplicitVRLittleEndian;
            else
                throw new DicomException("Transfer syntax " + transferSyntax + " is not supported: " + path);
            while (file._pos < file._buffer.Length)
                file.ReadElement(dataset, explicitVR);
            // Without a meta transfer syntax, the guessed encoding is reported.
            return transferSyntax ?? (explicitVR ? CStdUids.ExplicitVRLittleEndian : CStdUids.ImplicitVRLittleEndian);
        }

        /// <summary>
        /// Reads a bare data set, such as a DIMSE command set (implicit VR little endian).
        /// </summary>
        public static DicomItem ReadDataSet(byte[] bytes, bool explicitVR)
        {
            var file = new DicomFile(bytes);
            var dataset = new DicomItem();
            while (file._pos < bytes.Length)
                file.ReadElement(dataset, explicitVR);
            return dataset;
        }

        /// <summary>
        /// Reads one element into the item; returns false at an item delimiter.
        /// </summary>
        private bool ReadElement(DicomItem item, bool explicitVR)
        {
            uint tag = ReadTag();
            // The 4-byte length after a delimiter is consumed so the cursor lands on the next tag.
            // Returning false ends the undefined-length item loop in ReadSequence.
            if (tag == ItemDelimiterTag || tag == SequenceDelimiterTag)
            {
                ReadUInt32();
                return false;
            }
            string vr;
            uint length;
            if (explicitVR)
            {
                vr = Encoding.ASCII.GetString(Take(2));
                if (DicomElement.HasLongLength(vr))
                {
                    // Long-length VRs have two reserved bytes between the VR and the 32-bit
                    // length.
                    _pos += 2;
                    length = ReadUInt32();
                }
                else
                    length = ReadUInt16();
            }
            else
            {
                // Implicit VR carries no VR in the data, so it comes from the dictionary, and
                // unknown tags get "UN".
                vr = DicomDictionary.GetVR(tag) ?? "UN";
                length = ReadUInt32();
            }
            var element = new DicomElement(tag, vr);
            if (vr == "SQ" || length == Undefined)
            {
                // An undefined-length UN element is a sequence in implicit VR (PS3.5 6.2.2).
                element.VR = "SQ";
                // Items of an undefined-length UN element are read as implicit VR, even inside an
                // explicit VR data set.
                element.Items = ReadSequence(length, explicitVR && vr != "UN");
            }
            else
                element.Bytes = Take((int)length);
            // Group lengths other than the meta group's are dropped: they are recomputed by
            // nobody and would be wrong after an edit.
            if ((tag & 0xFFFF) != 0 || (tag >> 16) == 0x0002)
                item[tag] = element;
            return true;
        }

        private List<DicomItem> ReadSequence(uint length, bool explicitVR)
        {
            var items = new List<DicomItem>();
            // A defined length bounds the items by byte count. An undefined length runs until the
            // sequence delimiter, and if that is missing, Take throws at the end of the buffer.
            long end = length == Undefined ? long.MaxValue : _pos + (long)length;
            while (_pos < end)
            {
                uint tag = ReadTag();
                // Item tags and the sequence delimiter are both followed by a 32-bit length.
                uint itemLength = ReadUInt32();
                if (tag == SequenceDelimiterTag)
                    break;
                if (tag != ItemTag)
                    throw new DicomException(string.Format("Unexpected tag ({0:X4},{1:X4}) in a sequence", tag >> 16, tag & 0xFFFF));
                var item = new DicomItem();
                if (itemLength == Undefined)
                    while (ReadElement(item, explicitVR)) { }
                else
                {
                    long itemEnd = _pos + (long)itemLength;
                    while (_pos < itemEnd)
                        ReadElement(item, explicitVR);
                }
                items.Add(item);
            }
            return items;
        }

        private uint ReadTag()
        {
            uint group = ReadUInt16();
            // The group goes in the high 16 bits; bytes 02 00 10 00 give 0x00020010.
            return (group << 16) | ReadUInt16();
        }

        private ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(Take(2), 0);
        }

        private uint ReadUInt32()
        {
            return BitConverter.ToUInt32(Take(4), 0);
        }

        private byte[] Take(int count)
        {
            // The negative check catches lengths that overflowed the int cast.
            if (count < 0 || _pos + count > _buffer.Length)
                throw new DicomException("Unexpected end of DICOM data");
            var bytes = new byte[count];
            Buffer.BlockCopy(_buffer, _pos, bytes, 0, count);
            _pos += count;
            return bytes;
        }

        /// <summary>
        /// Writes the preamble, the meta group (explicit VR, with its group length) and the data
        /// set. Sequences and items are written with undefined length.
        /// </summary>
        public static void Write(string path, DicomItem meta, DicomItem dataset, string transferSyntax, Encoding encoding)
        {
            // The meta elements are encoded first so that their total byte count can become
            // (0002,0000). Any stored group length is skipped so it is not written twice.
            var metaBytes = new MemoryStream();
            foreach (var element in meta.Values)
                if (element.Tag != 0x00020000)
                    WriteElement(new BinaryWriter(metaBytes), element, true, encoding);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // The preamble is 128 zero bytes.
                writer.Write(new byte[128]);
                writer.Write(Encoding.ASCII.GetBytes("DICM"));
                var groupLength = new DicomElement(0x00020000, "UL") { Bytes = BitConverter.GetBytes((uint)metaBytes.Length) };
                WriteElement(writer, groupLength, true, encoding);
                metaBytes.WriteTo(writer.BaseStream);
                // Every transfer syntax string other than implicit VR little endian is written as
                // explicit VR.
                WriteItem(writer, dataset, transferSyntax != CStdUids.ImplicitVRLittleEndian, encoding);
            }
        }

        public static void WriteItem(BinaryWriter writer, DicomItem item, bool explicitVR, Encoding encoding)
        {
            foreach (var element in item.Values)
                WriteElement(writer, element, explicitVR, encoding);
        }

        private static void WriteElement(BinaryWriter writer, DicomElement element, bool explicitVR, Encoding encoding)
        {
            // An element holding items is written as SQ whatever its VR says, and with undefined
            // length.
            if (element.Items != null)
            {
                WriteHeader(writer, element.Tag, "SQ", Undefined, explicitVR);
                foreach (var item in element.Items)
                {
                    // Item and delimiter headers have no VR in either encoding, so they always use
                    // the tag plus 32-bit length form.
                    WriteHeader(writer, ItemTag, null, Undefined, false);
                    WriteItem(writer, item, explicitVR, encoding);
                    WriteHeader(writer, ItemDelimiterTag, null, 0, false);
                }
                WriteHeader(writer, SequenceDelimiterTag, null, 0, false);
                return;
            }
            var value = element.Encode(encoding);
            // The length comes from Encode, which pads the value to an even byte count.
            WriteHeader(writer, element.Tag, element.VR, (uint)value.Length, explicitVR);
            writer.Write(value);
        }

        private static void WriteHeader(BinaryWriter writer, uint tag, string vr, uint length, bool explicitVR)
        {
            writer.Write((ushort)(tag >> 16));
            writer.Write((ushort)tag);
            if (!explicitVR)
            {
                writer.Write(length);
                return;
            }
            writer.Write(Encoding.ASCII.GetBytes(vr));
            // An LO value of 70000 bytes, for example, does not fit the 16-bit length field and
            // throws below.
            if (DicomElement.HasLongLength(vr))
            {
                writer.Write((ushort)0);
                writer.Write(length);
            }
            else if (length > ushort.MaxValue)
                throw new DicomException(string.Format("Value of ({0:X4},{1:X4}) is too long for VR {2}", tag >> 16, tag & 0xFFFF, vr));
            else
                writer.Write((ushort)length);
        }
    }
}
