using System.Linq;

namespace RalraTra.Dicom.VR
{
    /// <summary>
    /// PN (person name) values: "Family^Given^Middle^Prefix^Suffix". Only the first
    /// (alphabetic) component group is read; the ideographic and phonetic groups after '=' are
    /// skipped.
    /// </summary>
    public class PersonName
    {
        public PersonName()
        {
        }

        /// <exception cref="DicomException">More than one value, more than three component
        /// groups or more than five components.</exception>
        public PersonName(string dicomName)
        {
            var text = dicomName ?? string.Empty;
            var groups = text.Split('=');
            if (text.Contains("\\") || groups.Length > 3)
                throw new DicomException("Not a single person name: " + text);
            var parts = groups[0].Split('^');
            if (parts.Length > 5)
                throw new DicomException("A person name has at most five components: " + text);
            parts = parts.Select(p => p.Trim()).Concat(Enumerable.Repeat(string.Empty, 5)).ToArray();
            Family = parts[0];
            Given = parts[1];
            Middle = parts[2];
            Prefix = parts[3];
            Suffix = parts[4];
        }

        public string Family { get; set; }
        public string Given { get; set; }
        public string Middle { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }

        /// <summary>
        /// The components joined with '^'; empty trailing components are left out.
        /// </summary>
        public override string ToString()
        {
            var parts = new[] { Family, Given, Middle, Prefix, Suffix }.Select(p => (p ?? string.Empty).Trim());
            return string.Join("^", parts.ToArray()).TrimEnd('^');
        }
    }
}
