using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace RalraTra.DentrixInterface
{
    /// <summary>
    /// One fixed-size patient record of the G4 patient file (PAT_DAT.DAT). The records are
    /// aligned to the end of the file, so whatever stands before the first of them (a header) is
    /// never read as a record.
    /// </summary>
    internal class G4Record
    {
        // The commit holds none of these numbers; this layout is chosen here once, and
        // stubs/PracticeData/make-g4-file.py writes the same. Numbers are little-endian, text is
        // in the system code page, padded with zero bytes.
        private static int RecordSize = 128;
        private static int InternalIdOffset = 0;        // uint; 0 marks a free slot
        private static int GlobalIdOffset = 4;          // 16 bytes of a GUID
        private static int GlobalIdLength = 16;
        private static int LastNameOffset = 20;
        private static int LastNameLength = 24;
        private static int FirstNameOffset = 44;
        private static int FirstNameLength = 20;
        private static int MiddleNameOffset = 64;       // one byte, the initial
        private static int DateOfBirthOffset = 65;      // int, yyyymmdd; 0 if unknown
        private static int SsnOffset = 69;
        private static int SsnLength = 11;
        private static int DentistIdOffset = 80;
        private static int DentistIdLength = 6;

        private byte[] _record;

        public G4Record(Stream fileStream, long offset)
        {
            _record = new byte[RecordSize];
            fileStream.Position = offset;
            int read = 0;
            while (read < RecordSize)
            {
                int count = fileStream.Read(_record, read, RecordSize - read);
                if (count == 0)
                    throw new EndOfStreamException();
                read += count;
            }
            GlobalId = GetGuid();
        }

        public uint InternalId
        {
            get { return GetUint32(InternalIdOffset); }
        }

        public bool IsNotAValidRecord
        {
            get { return InternalId == 0; }
        }

        public string GlobalId { get; private set; }

        public bool IsGlobalId(string globalId)
        {
            return GlobalId.CaseInsensitiveCompare(globalId);
        }

        private string GetGuid()
        {
            var bytes = new byte[GlobalIdLength];
            Array.Copy(_record, GlobalIdOffset, bytes, 0, GlobalIdLength);
            return new Guid(bytes).ToString();
        }

        private string GetString(int offset, int length)
        {
            string text = Encoding.Default.GetString(_record, offset, length);
            int end = text.IndexOf('\0');
            return (end < 0 ? text : text.Substring(0, end)).Trim();
        }

        private int GetInt32(int offset)
        {
            return BitConverter.ToInt32(_record, offset);
        }

        private uint GetUint32(int offset)
        {
            return BitConverter.ToUInt32(_record, offset);
        }

        private string GetDateOfBirth()
        {
            int date = GetInt32(DateOfBirthOffset);
            return date <= 0 ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00}", date / 10000, date / 100 % 100, date % 100);
        }

        private string GetSsn()
        {
            return GetString(SsnOffset, SsnLength);
        }

        public IDentrixPatientData CreatePatientData()
        {
            return new DentrixPatientData
            {
                Id = InternalId.ToString(CultureInfo.InvariantCulture),
                Uid = GlobalId,
                FirstName = GetString(FirstNameOffset, FirstNameLength),
                MiddleInitial = (char)_record[MiddleNameOffset],
                LastName = GetString(LastNameOffset, LastNameLength),
                Dob = GetDateOfBirth(),
                Ssn = GetSsn(),
                DentistId = GetString(DentistIdOffset, DentistIdLength)
            };
        }

        public static long GetLastRecordOffset(Stream fileStream)
        {
            return fileStream.Length - RecordSize;
        }

        public static long MoveBackOneRecord(long currentRecordOffset)
        {
            return currentRecordOffset - RecordSize;
        }
    }
}
