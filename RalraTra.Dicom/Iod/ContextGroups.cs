using System;
using System.Collections.Generic;
using System.Linq;

namespace RalraTra.Dicom.Iod
{
    /// <summary>
    /// A DICOM context group (PS3.16): coded concepts of one coding scheme.
    /// </summary>
    public abstract class ContextGroup
    {
        private readonly Dictionary<string, string> _valuesByMeaning;

        /// <param name="codes">"code value|code meaning" pairs.</param>
        protected ContextGroup(IEnumerable<string> codes)
        {
            _valuesByMeaning = codes.Select(c => c.Split('|')).ToDictionary(c => c[1], c => c[0], StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The coding scheme designator written into new codes. The codes here are SNOMED RT
        /// codes, whose designator is "SRT" ("SNM3" in older data sets).
        /// </summary>
        public string DefaultDesignator { get; set; } = "SRT";

        /// <exception cref="DicomException">The group has no concept of that meaning.</exception>
        public T NewCodeByMeaning<T>(string meaning) where T : Code, new()
        {
            string value;
            if (meaning == null || !_valuesByMeaning.TryGetValue(meaning, out value))
                throw new DicomException(string.Format("{0} has no code for '{1}'", GetType().Name, meaning));
            var known = _valuesByMeaning.Keys.First(k => string.Equals(k, meaning, StringComparison.OrdinalIgnoreCase));
            return new T { CodeValue = value, CodingSchemeDesignator = DefaultDesignator, CodeMeaning = known };
        }
    }

    /// <summary>
    /// CID 4009 DX Anatomy Imaged: the dental entries.
    /// </summary>
    public class Cid4009DXAnatomyImaged : ContextGroup
    {
        /// <summary>
        /// "Maxilla and mandible" is not in the present edition of CID 4009; its code value
        /// T-11190 is a choice made here.
        /// </summary>
        public Cid4009DXAnatomyImaged()
            : base(new[] { "T-11100|Skull", "T-11170|Maxilla", "T-11180|Mandible", "T-11190|Maxilla and mandible", "T-D1213|Jaw region" })
        {
        }
    }

    /// <summary>
    /// CID 4016 Anatomic Region for Intra-oral Radiography.
    /// </summary>
    public class Cid4016IoAnatomicRegion : ContextGroup
    {
        public Cid4016IoAnatomicRegion()
            : base(new[] { "T-D1213|Jaw region", "T-11170|Maxilla", "T-11180|Mandible", "T-54000|Teeth, gums and supporting structures" })
        {
        }
    }

    /// <summary>
    /// CID 4018 Primary Anatomic Structure for Intra-oral Radiography: the teeth, numbered by
    /// ISO 3950. The deciduous teeth of CID 4019 are included, since callers use this group for
    /// every tooth.
    /// </summary>
    public class Cid4018IoPrimaryAnatomicStructure : ContextGroup
    {
        private static readonly Dictionary<int, string[]> Teeth = BuildTeeth();

        public Cid4018IoPrimaryAnatomicStructure()
            : base(Teeth.Values.Select(t => t[0] + "|" + t[1]))
        {
        }

        /// <exception cref="DicomException">Not an ISO 3950 tooth number.</exception>
        public T NewCodeByIsoToothNumber<T>(int isoToothNumber) where T : Code, new()
        {
            string[] tooth;
            if (!Teeth.TryGetValue(isoToothNumber, out tooth))
                throw new DicomException("Not an ISO tooth number: " + isoToothNumber);
            return NewCodeByMeaning<T>(tooth[1]);
        }

        /// <exception cref="DicomException">The code is not a tooth of this group.</exception>
        public int GetIsoToothNumber(Code code)
        {
            var value = code == null ? null : (code.CodeValue ?? string.Empty).Trim();
            foreach (var tooth in Teeth)
                if (tooth.Value[0] == value)
                    return tooth.Key;
            throw new DicomException("Not a tooth code: " + value);
        }

        private static Dictionary<int, string[]> BuildTeeth()
        {
            var teeth = new Dictionary<int, string[]>();
            string[] jaws = { "", "Maxillary right", "Maxillary left", "Mandibular left", "Mandibular right" };
            string[] permanent = { "", "central incisor", "lateral incisor", "canine", "first premolar", "second premolar", "first molar", "second molar", "third molar" };
            string[] deciduous = { "", "central incisor", "lateral incisor", "canine", "first molar", "second molar" };
            // Permanent teeth run T-54210 .. T-54520 in steps of 10, from 18 round the upper jaw to
            // 28 and from 38 round the lower jaw to 48.
            int[] order = { 18, 17, 16, 15, 14, 13, 12, 11, 21, 22, 23, 24, 25, 26, 27, 28, 38, 37, 36, 35, 34, 33, 32, 31, 41, 42, 43, 44, 45, 46, 47, 48 };
            for (int k = 0; k < order.Length; k++)
                teeth[order[k]] = new[] { "T-54" + (210 + 10 * k), jaws[order[k] / 10] + " " + permanent[order[k] % 10] + " tooth" };
            string[] primary = { "51 T-54611", "52 T-54621", "53 T-54630", "54 T-54641", "55 T-54650", "61 T-54660", "62 T-54670", "63 T-54680", "64 T-54690", "65 T-54700",
                                 "71 T-54760", "72 T-54770", "73 T-54781", "74 T-54790", "75 T-54800", "81 T-54710", "82 T-54720", "83 T-54730", "84 T-54741", "85 T-54750" };
            foreach (var entry in primary)
            {
                int iso = int.Parse(entry.Substring(0, 2));
                teeth[iso] = new[] { entry.Substring(3), "Deciduous " + jaws[iso / 10 - 4].ToLowerInvariant() + " " + deciduous[iso % 10] + " tooth" };
            }
            return teeth;
        }
    }
}
