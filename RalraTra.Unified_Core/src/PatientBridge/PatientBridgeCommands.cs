/*
 * Turns a launch argument array into patient and screen settings, optionally reading a bridge file
 * made of "xx=" key lines and DICOM tag lines. Parse builds an instance whose constructor
 * assembles two ordered lists of PatientBridgeParameter, each pairing a match test with an action
 * that writes a property. ParseInternal walks the arguments against the command-line list. The "@"
 * entry loads the named file through FileLoader, passes its lines to the shared DicomWorklistBo,
 * then runs ParseFile over them with the file list. Command-line and file entries write the same
 * properties, so whichever is processed last wins, and IsValid and Errors check the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalraTra.BusinessObjects;
using RalraTra.Dicom;
using RalraTra.Dicom.VR;
using RalraTra.Logging_Core;
using RalraTra.Unified_Core.DEXISSpecific;

namespace RalraTra.Unified_Core.PatientBridge
{
    public class PatientBridgeCommands
    {
        /// <summary>
        /// Logger shared by all instances; it records the bridge file being loaded and failures to
        /// split a DICOM patient name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(PatientBridgeCommands));
        /// <summary>
        /// Only the length of this template, 10, is used: the width of a tag prefix such as
        /// "0010,0020 " that is compared and then stripped.
        /// </summary>
        private const string DICOMFileParameterTemplate = "xxxx,yyyy ";
        /// <summary>
        /// Likewise only its length, 3, is read: the width of a key prefix such as "FN=".
        /// </summary>
        private const string FileParameterTemplate = "xx=";
        /// <summary>
        /// Ordered list: ParseInternal applies only the first entry whose test matches, so position
        /// decides priority.
        /// </summary>
        private readonly List<PatientBridgeParameter> _commandLineParameters;
        /// <summary>
        /// Every entry that matches a bridge-file line is applied, not only the first.
        /// </summary>
        private readonly List<PatientBridgeParameter> _fileParameters;

        /// <summary>
        /// Switches are added before the internal launch entries, so a recognised switch at index 1
        /// is handled as that switch rather than as the positional patient id; order in the file
        /// list only decides which assignment runs last when one line matches several entries.
        /// </summary>
        private PatientBridgeCommands(IFileLoader fileLoader)
        {
            _commandLineParameters = new List<PatientBridgeParameter>();
            _commandLineParameters.AddRange(CreateCommandLineParameters());
            _commandLineParameters.AddRange(CreateInternalLaunchParameters());
            _fileParameters = new List<PatientBridgeParameter>();
            _fileParameters.AddRange(CreateFileParameters());
            _fileParameters.AddRange(CreateDICOMFileParameters());
            FileLoader = fileLoader;
        }

        /// <summary>
        /// Set when an "@" argument was handled; BridgeFile then holds the path that followed the
        /// '@'.
        /// </summary>
        public bool BridgeFileUsed { get; private set; }
        public string BridgeFile { get; private set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string PatientId { get; set; }

        /// <summary>
        /// Both properties rerun ValidateParameters on every read, so they reflect property changes
        /// made after Parse.
        /// </summary>
        public bool IsValid { get { return ValidateParameters().Length == 0; } }
        public string[] Errors { get { return ValidateParameters(); } }

        /// <summary>
        /// Null when no -A switch was seen; 0 when one was given without a readable number.
        /// </summary>
        public int? AcquireTeeth { get; set; }
        public bool LaunchNew { get; set; }
        public bool XRayRoomMode { get; set; }

        public enum ImageScreenEnum
        {
            Default,
            Tooth,
            Facial
        }
        /// <summary>
        /// Null means no -I style switch was given; XRayScreen follows the same rule for the -X
        /// switches.
        /// </summary>
        public ImageScreenEnum? ImageScreen { get; set; }
        public enum XRayScreenEnum
        {
            Default,
            Tooth,
            ExtraOralFrontal
        }
        public XRayScreenEnum? XRayScreen { get; set; }
        public IFileLoader FileLoader { get; private set; }

        /// <summary>
        /// File data
        /// </summary>
        public string DateOfBirth { get; set; }
        public string Dentist { get; set; }
        public string ReferringDentist { get; set; }
        public string SocialSecurity { get; set; }
        public string Gender { get; set; }
        public string WindowTitle { get; set; }
        public bool IsDebug { get; set; }

        /// <summary>
        /// Both are set together by the "&lt;DexisLaunchMode&gt;" entry when an argument parses as
        /// a SYDAVIALaunchMode name.
        /// </summary>
        public bool IsInternalDexisLaunch { get; set; }
        public SYDAVIALaunchMode? DexisLaunchMode { get; set; }

        /// <summary>
        /// Worklist items are static DicomWorklistBo state, so they are cleared before parsing;
        /// within this class only the "@" handler sets them again, and the instance is fully
        /// populated when Parse returns.
        /// </summary>
        public static PatientBridgeCommands Parse(string[] rawParameters, IFileLoader fileLoader)
        {
            var bridgeCommands = new PatientBridgeCommands(fileLoader);
            DicomWorklistBo.ClearWorklistItems();
            bridgeCommands.ParseInternal(rawParameters);
            return bridgeCommands;
        }

        /// <summary>
        /// Needs a '-' or '/' prefix followed by exactly the pattern, ignoring case: "/F" and "-f"
        /// match "f" but "-Fx" does not, which keeps "-I" from catching "-IT".
        /// </summary>
        private static bool MatchesSwitchedCommand(string actual, string pattern)
        {
            if (String.IsNullOrEmpty(actual) || actual.Length < 2) return false;
            if (actual[0] != '-' && actual[0] != '/') return false;
            return String.Compare(actual.Substring(1), pattern, true) == 0;
        }

        /// <summary>
        /// Compares only the first charsToMatch characters after the prefix, so with 1 both "-A4"
        /// and "/a12" match "a" whatever follows.
        /// </summary>
        private static bool MatchesSwitchedCommand(string actual, string pattern, int charsToMatch)
        {
            if (String.IsNullOrEmpty(actual) || actual.Length < 2) return false;
            if (actual[0] != '-' && actual[0] != '/') return false;
            if (charsToMatch > actual.Length) return false;
            return String.Compare(actual.Substring(1, charsToMatch), pattern, true) == 0;
        }

        /// <summary>
        /// Requires a value after the three-character key: "FN=" alone is rejected, while "fn=Ann"
        /// matches "fn=" regardless of case.
        /// </summary>
        private static bool MatchesFileParameter(string actual, string pattern)
        {
            return !String.IsNullOrEmpty(actual) &&
                   actual.Length > FileParameterTemplate.Length && String.Compare(actual.Substring(0, FileParameterTemplate.Length), pattern, true) == 0;
        }

        /// <summary>
        /// Unlike MatchesFileParameter, a line that is exactly the ten-character prefix is accepted
        /// and yields an empty value.
        /// </summary>
        private static bool MatchesDICOMFileParameter(string actual, string pattern)
        {
            return !String.IsNullOrEmpty(actual) &&
                   actual.Length >= DICOMFileParameterTemplate.Length && String.Compare(actual.Substring(0, DICOMFileParameterTemplate.Length), pattern, true) == 0;
        }

        /// <summary>
        /// "0010,0040 M " yields "M": the ten-character prefix is removed and the rest trimmed.
        /// </summary>
        private static string GetDICOMValue(string rawValue)
        {
            return rawValue.Substring(DICOMFileParameterTemplate.Length).Trim();
        }

        /// <summary>
        /// "LN= Smith " yields "Smith".
        /// </summary>
        private static string GetFileValue(string rawValue)
        {
            return rawValue.Substring(FileParameterTemplate.Length).Trim();
        }

        /// <summary>
        /// Returns an empty string when a value switch is the last argument, so a trailing "-F"
        /// sets FirstName to "" instead of failing.
        /// </summary>
        private static string GetValue(IList<string> s, int i)
        {
            return i >= s.Count ? String.Empty : s[i];
        }


        //Method to calculate how many teeth to be exposed to CID
        private static int GetDexTeeth(string s)
        {
            // Reads the digits after the two-character switch: "-A4" gives 4, while "-A" or "-Axy"
            // gives 0 because TryParse leaves 0 on failure.
            int iTeeth = 0;
            if (s.Length > 2)
            {
                Int32.TryParse(s.Substring(2), out iTeeth);
            }
            return iTeeth;

        }


        /// <summary>
        /// Checks only the shape, not a specific tag: four letters or digits, a comma, four letters
        /// or digits, then a space, so "0010,0020 ABC" passes and "0010-0020 ABC" fails; lines that
        /// pass are kept from being taken as a window title.
        /// </summary>
        private static bool MatchesDicomTemplateFormat(string actual)
        {
            bool IsMatch = (!String.IsNullOrEmpty(actual) && !(actual.Length < DICOMFileParameterTemplate.Length));
            if (IsMatch)
            {
                string dicomStub = actual.Substring(0, DICOMFileParameterTemplate.Length);
                for (int i = 0; i < dicomStub.Length; i++)
                {
                    // Stops checking once any position has failed.
                    if (!IsMatch) break;

                    if (i < 4)
                    {
                        IsMatch &= Char.IsLetterOrDigit(actual[i]);
                    }
                    else if (i < 5)
                    {
                        IsMatch &= actual[i] == ',';
                    }
                    else if (i < 9)
                    {
                        IsMatch &= Char.IsLetterOrDigit(actual[i]);
                    }
                    else
                    {
                        IsMatch &= actual[i] == ' ';
                    }
                }
            }

            return IsMatch;
        }

        /// <summary>
        /// Starts at index 1, so rawParameters[0] is never examined. The first matching entry runs
        /// and its returned index becomes the loop position, so an entry that reads a following
        /// value returns that value's index and the loop skips past it. For {"app", "-F", "Ann",
        /// "-K"} FirstName becomes "Ann" at index 2 and LaunchNew is set at index 3. Unmatched
        /// arguments are ignored.
        /// </summary>
        private void ParseInternal(string[] rawParameters)
        {
            for (int i = 1; i < rawParameters.Length; i++)
            {
                string s = rawParameters[i];
                foreach (PatientBridgeParameter p in _commandLineParameters)
                {
                    if (p.IsMatch(s, i))
                    {
                        i = p.EvaluateValue(rawParameters, i);
                        break;
                    }
                }
            }
        }

        
        /// <summary>
        /// The positional patient-id entry takes any argument at index 1 that no switch claimed,
        /// and it comes before the launch-mode entry, so a launch-mode name is only recognised at
        /// index 2 or later.
        /// </summary>
        private IEnumerable<PatientBridgeParameter> CreateInternalLaunchParameters()
        {
            return new List<PatientBridgeParameter>
                {
                    new PatientBridgeParameter(
                        "<PatientId>",
                        (s, i) => i == 1,
                        (s, i) => { PatientId = s[i]; return i; }), 
                    new PatientBridgeParameter(
                        "<DexisLaunchMode>",
                        (s, i) => 
                            { 
                                try
                                {
                                    // Enum.Parse also accepts numeric strings, so tokens longer
                                    // than one character that start with a digit are rejected
                                    // here; a single digit still reaches Enum.Parse.
                                    if (s.Length > 1 && Char.IsDigit(s[0]))
                                        return false;

                                    // Parsed only as a test with the case-sensitive overload; any
                                    // exception, such as an unknown or empty name, makes the test
                                    // false, and the action parses again to store the value.
                                    Enum.Parse(typeof(SYDAVIALaunchMode), s);
                                    return true;
                                }
                                catch
                                {
                                    return false;
                                }
                            },
                        (s, i) => { IsInternalDexisLaunch = true; DexisLaunchMode = (SYDAVIALaunchMode) Enum.Parse(typeof (SYDAVIALaunchMode), s[i]); return i; })
                };
        }

        private IEnumerable<PatientBridgeParameter> CreateCommandLineParameters()
        {
            // Value switches read the next argument via GetValue(s, ++i) and return the advanced
            // index, so that argument is consumed even when it looks like a switch: "-F -L" sets
            // FirstName to "-L". Flag switches return i unchanged, and "Debug" needs no prefix and
            // matches in any case.
            return new List<PatientBridgeParameter>
			    {
                    new PatientBridgeParameter(
                        "@<file name>",
                        (s, i) => s[0] == '@',
                        (s, i) =>
                        {
                            // The file is processed at the argument's position, so values set by
                            // switches before "@file" are overwritten by the file, and switches
                            // after it override the file.
                            BridgeFileUsed = true;
                            BridgeFile = s[i].Substring(1);
                            Log.Info("Loading " + BridgeFile);
                            IEnumerable<string> lines = FileLoader.ReadAllLines(BridgeFile);
                            // The same lines go both to the worklist and to ParseFile for the
                            // patient fields.
                            DicomWorklistBo.SetWorklistItems(lines);
                            ParseFile(lines);
                            return i;
                        }),
                    new PatientBridgeParameter(
                        "Debug", 
                        (s, i) => String.Compare(s, "debug", true) == 0,
                        (s, i) => { IsDebug = true; return i; }),
					new PatientBridgeParameter(
						"-F <first name>", 
                        (s, i) => MatchesSwitchedCommand(s, "f"), 
                        (s, i) => { FirstName = GetValue(s, ++i); return i; }), 
					new PatientBridgeParameter(
						"-L <last name>", 
                        (s, i) => MatchesSwitchedCommand(s, "l"), 
                        (s, i) => { LastName = GetValue(s, ++i); return i; }),
					new PatientBridgeParameter(
						"-M <middle name>", 
                        (s, i) => MatchesSwitchedCommand(s, "m"), 
                        (s, i) => { MiddleName = GetValue(s, ++i); return i; }),
					new PatientBridgeParameter(
						"-P <patient id>", 
                        (s, i) => MatchesSwitchedCommand(s, "p"), 
                        (s, i) => { PatientId = GetValue(s, ++i); return i; }),
                    new PatientBridgeParameter(
						"-A<teeth>",  
                        (s, i) => MatchesSwitchedCommand(s, "a", 1), 
                        (s, i) => { AcquireTeeth = GetDexTeeth(s[i]); return i; }),
                    new PatientBridgeParameter(
                        "-K", 
                        (s, i) => MatchesSwitchedCommand(s, "k"), 
                        (s, i) => { LaunchNew = true; return i; }),
                    new PatientBridgeParameter(
                        "-R",
                        (s, i) => MatchesSwitchedCommand(s, "r"),
                        (s, i) => { XRayRoomMode = true; return i; }),
                    new PatientBridgeParameter(
						"-I", 
                        (s, i) => MatchesSwitchedCommand(s, "i"), 
                        (s, i) => { ImageScreen = ImageScreenEnum.Default; return i; }),
                    new PatientBridgeParameter(
						"-IT | -TI", 
                        (s, i) => MatchesSwitchedCommand(s, "it") || MatchesSwitchedCommand(s, "ti"), 
                        (s, i) => { ImageScreen = ImageScreenEnum.Tooth; return i; }),
                    new PatientBridgeParameter(
						"-IF | -FI", 
                        (s, i) => MatchesSwitchedCommand(s, "if") || MatchesSwitchedCommand(s, "fi"), 
                        (s, i) => { ImageScreen = ImageScreenEnum.Facial; return i; }),
                    new PatientBridgeParameter(
						"-X", 
                        (s, i) => MatchesSwitchedCommand(s, "x"), 
                        (s, i) => { XRayScreen = XRayScreenEnum.Default; return i; }),
                    new PatientBridgeParameter(
						"-XT | -TX", 
                        (s, i) => MatchesSwitchedCommand(s, "xt") || MatchesSwitchedCommand(s, "tx"), 
                        (s, i) => { XRayScreen = XRayScreenEnum.Tooth; return i; }),
                    new PatientBridgeParameter(
						"-XF | -FX", 
                        (s, i) => MatchesSwitchedCommand(s, "xf") || MatchesSwitchedCommand(s, "fx"), 
                        (s, i) => { XRayScreen = XRayScreenEnum.ExtraOralFrontal; return i; })
				};
        }

        /// <summary>
        /// The window-title entry accepts any line whose '=' is not at index 2 and which is not
        /// DICOM-shaped, blank lines included; since ParseFile applies every line, the last such
        /// line sets WindowTitle. A line such as "ZZ=x" with an unknown key matches no entry and is
        /// ignored.
        /// </summary>
        private IEnumerable<PatientBridgeParameter> CreateFileParameters()
        {
            return new List<PatientBridgeParameter>
			    {
                    new PatientBridgeParameter(
                        "Window title",
                        (s, i) => s.IndexOf('=') != 2 && !(MatchesDicomTemplateFormat(s)),
                        (s, i) => { WindowTitle = s[i]; return i; }),
                    new PatientBridgeParameter(
                        "BD=<date of birth>",
                        (s, i) => MatchesFileParameter(s, "bd="), 
                        (s, i) => { DateOfBirth = GetFileValue(s[i]); return i; }),
					new PatientBridgeParameter(
						"DT=<dentist>", 
                        (s, i) => MatchesFileParameter(s, "dt="), 
                        (s, i) => { Dentist = GetFileValue(s[i]); return i; }), 
					new PatientBridgeParameter(
						"FN=<first name>", 
                        (s, i) => MatchesFileParameter(s, "fn="), 
                        (s, i) => { FirstName = GetFileValue(s[i]); return i; }), 
					new PatientBridgeParameter(
						"LN=<last name>", 
                        (s, i) => MatchesFileParameter(s, "ln="), 
                        (s, i) => { LastName = GetFileValue(s[i]); return i; }),
					new PatientBridgeParameter(
						"MI=<middle name>", 
                        (s, i) => MatchesFileParameter(s, "mi="), 
                        (s, i) => { MiddleName = GetFileValue(s[i]); return i; }),
					new PatientBridgeParameter(
						"PN=<patient id>", 
                        (s, i) => MatchesFileParameter(s, "pn="), 
                        (s, i) => { PatientId = GetFileValue(s[i]); return i; }),
                    new PatientBridgeParameter(
						"RD=<referring dentist>", 
                        (s, i) => MatchesFileParameter(s, "rd="), 
                        (s, i) => { ReferringDentist = GetFileValue(s[i]); return i; }),
                    new PatientBridgeParameter(
						"SS=<social security>", 
                        (s, i) => MatchesFileParameter(s, "ss="), 
                        (s, i) => { SocialSecurity = GetFileValue(s[i]); return i; }),
                    new PatientBridgeParameter(
						"SX=<sex>", 
                        (s, i) => MatchesFileParameter(s, "sx="), 
                        (s, i) => { Gender = GetFileValue(s[i]); return i; })
				};
        }

        /// <summary>
        /// These entries write the same properties as the key entries, so in a file holding both
        /// "PN=1" and "0010,0020 2" the later line decides PatientId.
        /// </summary>
        private IEnumerable<PatientBridgeParameter> CreateDICOMFileParameters()
        {
            return new List<PatientBridgeParameter>
			    {
                    new PatientBridgeParameter(
						"0010,0030 <Patient\'s Birth Date>",
                        (s, i) => MatchesDICOMFileParameter(s, "0010,0030 "), 
                        (s, i) => 
                            {
                                // If the value does not convert, DateOfBirth keeps its earlier
                                // value; otherwise it is stored through ToShortDateString, which
                                // formats with the current culture.
                                var dob = DateString.FromDicomString(GetDICOMValue(s[i]));
                                if (dob.HasValue) DateOfBirth = dob.Value.ToShortDateString();
                            return i; 
                            }), 
					new PatientBridgeParameter(
						"0010,0040 <Patient\'s Sex>", 
                        (s, i) => MatchesDICOMFileParameter(s, "0010,0040 "), 
                        (s, i) => { Gender = GetDICOMValue(s[i]); return i; }), 
					new PatientBridgeParameter(
						"0010,0020 <Patient ID>", 
                        (s, i) => MatchesDICOMFileParameter(s, "0010,0020 "), 
                        (s, i) => { PatientId = GetDICOMValue(s[i]).Trim(); return i; }), 
					new PatientBridgeParameter(
						"0010,0010 <Patient\'s Name>", 
                        (s, i) => MatchesDICOMFileParameter(s, "0010,0010 "), 
                        (s, i) => 
                                {
                                    try
                                    {
                                        // The name is split by PersonName; if construction throws
                                        // DicomException, none of the three names changes and the
                                        // error is only logged.
                                        PersonName value = new PersonName(GetDICOMValue(s[i]));
                                        
                                        FirstName = value.Given;
                                        LastName = value.Family;
                                        MiddleName = value.Middle;
                                    }
                                    catch (DicomException ex)
                                    {
                                        Log.Error("DicomException", ex);
                                    }

                                    return i; 
                                }),
					new PatientBridgeParameter(
						"0008,0090 <Referring Physician\'s Name>", 
                        (s, i) => MatchesDICOMFileParameter(s, "0008,0090 "), 
                        (s, i) => { ReferringDentist = GetDICOMValue(s[i]); return i; }), 
					new PatientBridgeParameter(
						"0008,1050 <Performing Physician\'s Name>", 
                        (s, i) => MatchesDICOMFileParameter(s, "0008,1050 "), 
                        (s, i) => { Dentist = GetDICOMValue(s[i]); return i; }) 
                };
        }

        /// <summary>
        /// Unlike ParseInternal, every matching entry runs for each line, and each line is wrapped
        /// in a one-element array so an action's s[i] with i = 0 reads that line; the returned
        /// index is ignored.
        /// </summary>
        private void ParseFile(IEnumerable<string> lines)
        {
            foreach (string s in lines)
            {
                foreach (PatientBridgeParameter p in _fileParameters)
                {
                    if (p.IsMatch(s, 0))
                    {
                        p.EvaluateValue(new[] { s }, 0);
                    }
                }
            }
        }

        /// <summary>
        /// The only rule is a non-empty PatientId, waived in debug mode: {"app", "-F", "Ann"}
        /// yields one error, while {"app", "12345"} yields none because the positional entry fills
        /// PatientId.
        /// </summary>
        private string[] ValidateParameters()
        {
            var errors = new List<string>();
            if (!IsDebug)
            {
                if (String.IsNullOrEmpty(PatientId)) errors.Add("The parameter \"PatientId\" is required but was not provided.");
            }

            return errors.ToArray();
        }

    }
}
