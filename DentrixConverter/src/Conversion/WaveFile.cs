using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DentrixConverter.Conversion
{
    /// <summary>
    /// Joins RIFF/WAVE files of one format into a single file, one after the other.
    /// </summary>
    internal class WaveFile
    {
        /// <summary>
        /// Writes target with the format of the first source and the sound data of every source in
        /// list order. Throws InvalidDataException when a source is not a WAVE file or its format
        /// differs from the first one.
        /// </summary>
        public void Merge(List<string> sources, string target)
        {
            byte[] format = null;
            var data = new List<byte[]>();

            foreach (string source in sources)
            {
                byte[] sourceFormat;
                data.Add(ReadChunks(source, out sourceFormat));
                if (format == null)
                    format = sourceFormat;
                else if (!format.SequenceEqual(sourceFormat))
                    throw new InvalidDataException(source + " has another sound format than " + sources[0]);
            }

            int dataLength = data.Sum(d => d.Length);
            using (var writer = new BinaryWriter(File.Create(target)))
            {
                writer.Write("RIFF".ToCharArray());
                writer.Write(4 + 8 + format.Length + (format.Length & 1) + 8 + dataLength + (dataLength & 1));
                writer.Write("WAVE".ToCharArray());
                WriteChunk(writer, "fmt ", format.Length);
                writer.Write(format);
                if ((format.Length & 1) != 0) writer.Write((byte)0);
                WriteChunk(writer, "data", dataLength);
                foreach (byte[] part in data) writer.Write(part);
                if ((dataLength & 1) != 0) writer.Write((byte)0);
            }
        }

        private static void WriteChunk(BinaryWriter writer, string id, int length)
        {
            writer.Write(id.ToCharArray());
            writer.Write(length);
        }

        /// <summary>
        /// Returns the "data" chunk of a WAVE file and gives its "fmt " chunk.
        /// </summary>
        private static byte[] ReadChunks(string fileName, out byte[] format)
        {
            format = null;
            byte[] data = null;
            using (var reader = new BinaryReader(File.OpenRead(fileName), Encoding.ASCII))
            {
                if (new string(reader.ReadChars(4)) != "RIFF")
                    throw new InvalidDataException(fileName + " is not a RIFF file");
                reader.ReadInt32();
                if (new string(reader.ReadChars(4)) != "WAVE")
                    throw new InvalidDataException(fileName + " is not a WAVE file");

                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = new string(reader.ReadChars(4));
                    int length = reader.ReadInt32();
                    byte[] body = reader.ReadBytes(length);
                    // Chunks are padded to an even length.
                    if ((length & 1) != 0 && reader.BaseStream.Position < reader.BaseStream.Length) reader.ReadByte();
                    if (id == "fmt ") format = body;
                    else if (id == "data") data = body;
                }
            }
            if (format == null || data == null)
                throw new InvalidDataException(fileName + " has no format or no sound data");
            return data;
        }
    }
}
