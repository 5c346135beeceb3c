/*
 * Reads and writes the keys of an INI section that describes an external command, and maps them to
 * and from an ExternalCommand object. Each property uses its own accessor name, with the get_ or
 * set_ prefix stripped, as the key. The indexer selects the section by setting _sectionName before
 * touching the properties, inside a lock on the instance, so that the section name and the reads
 * or writes that depend on it are not interleaved.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections
{
    public class ExternalApplicationSection : IniSectionBase
    {
        #region Fields

        #region Methods (private)

        /// <summary>
        /// Accessor names such as get_Cmd or set_Cmd lose their first four characters, giving the
        /// key Cmd.
        /// </summary>
        private static string GetName(MethodBase getCurrentMethod)
        {
            return getCurrentMethod.Name.Substring(4);
        }

        #endregion

        /// <summary>
        /// Set by the indexer and returned by SectionName; the property accessors use whichever
        /// section the last indexer call selected.
        /// </summary>
        private string _sectionName;

        #endregion

        #region Properties (public)

        public string Cmd
        {
            get { return (string)ReadIniValue(GetName(MethodInfo.GetCurrentMethod())); }
            set { WriteIniValue(GetName(MethodInfo.GetCurrentMethod()), value); }
        }

        public string Show
        {
            get { return (string)ReadIniValue(GetName(MethodInfo.GetCurrentMethod())); }
            set { WriteIniValue(GetName(MethodInfo.GetCurrentMethod()), value); }
        }

        public string File
        {
            get { return (string)ReadIniValue(GetName(MethodInfo.GetCurrentMethod())); }
            set { WriteIniValue(GetName(MethodInfo.GetCurrentMethod()), value); }
        }

        public string Output
        {
            get { return (string)ReadIniValue(GetName(MethodInfo.GetCurrentMethod())); }
            set { WriteIniValue(GetName(MethodInfo.GetCurrentMethod()), value); }
        }

        public string Wait
        {
            get { return (string)ReadIniValue(GetName(MethodInfo.GetCurrentMethod())); }
            set { WriteIniValue(GetName(MethodInfo.GetCurrentMethod()), value); }
        }

        public string Interval
        {
            get { return (string)ReadIniValue(GetName(MethodInfo.GetCurrentMethod())); }
            set { WriteIniValue(GetName(MethodInfo.GetCurrentMethod()), value); }
        }

        protected override string SectionName
        {
            get { return _sectionName; }
        }

        #endregion

        #region Types

        public class ExternalCommand
        {
            #region Constructors

            public ExternalCommand(string name)
            {
                Name = name;
            }

            #endregion

            #region Properties (public)

            public string Name { get; private set; }

            public string Command { get; set; }

            public ProcessWindowStyle Show { get; set; }

            public string File { get; set; }

            public string Output { get; set; }

            public bool Wait { get; set; }

            public int Interval { get; set; }

            #endregion
        }

        #endregion

        #region Indexers

        /// <summary>
        /// A null or empty name returns null on get and is ignored on set. An empty Interval reads
        /// as zero; otherwise int.Parse is used, which throws on non-numeric text.
        /// </summary>
        public ExternalCommand this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    return null;

                lock (this)
                {
                    _sectionName = name;
                    return new ExternalCommand(name)
                    {
                        Command = Cmd,
                        File = File,
                        Interval = string.IsNullOrEmpty(Interval) ? 0 : int.Parse(Interval),
                        Output = Output,
                        Show = WindowStateFromString(Show),
                        Wait = BoolFromYesNo(Wait)
                    };
                }
            }
            set
            {
                if (string.IsNullOrEmpty(name))
                    return;
                lock (this)
                {
                    _sectionName = name;
                    Cmd = value.Command;
                    File = value.File;
                    // Written with the invariant culture; Show is written as the enum name, which
                    // WindowStateFromString parses back.
                    Interval = value.Interval.ToString(CultureInfo.InvariantCulture);
                    File = value.File;
                    Show = WindowStateToString(value.Show);
                    Wait = BoolToYesNo(value.Wait);
                    Output = value.Output;
                }
            }
        }

        #endregion

        #region Methods (public)

        /// <summary>
        /// Case-insensitive match against yes; anything else, including null or no, gives false.
        /// </summary>
        public bool BoolFromYesNo(string value)
        {
            return 0 == string.Compare(value, "yes", true);
        }

        public string BoolToYesNo(bool value)
        {
            return value ? "yes" : "no";
        }

        /// <summary>
        /// Empty, null or unparseable text falls back to Normal; Enum.Parse also accepts enum names
        /// in any letter case, as well as numeric strings.
        /// </summary>
        public ProcessWindowStyle WindowStateFromString(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                    return ProcessWindowStyle.Normal;
                else
                    return (ProcessWindowStyle)Enum.Parse(typeof(ProcessWindowStyle), value, true);
            }
            catch
            {
                return ProcessWindowStyle.Normal;
            }
        }

        public string WindowStateToString(ProcessWindowStyle value)
        {
            return value.ToString();
        }

        #endregion
    }
}
