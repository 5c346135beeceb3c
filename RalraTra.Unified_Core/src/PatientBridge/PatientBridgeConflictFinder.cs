/*
 * Compares a patient record from the data store with the values a patient bridge supplies, and
 * turns each disagreement into a PatientBridgeConflictEntry. The PatientBridgeConflicts property
 * runs GetConflicts on first read and caches the array. GetConflicts first adds unrecoverable
 * entries for a missing patient, a read-only patient or a missing bridge. When both sides exist,
 * it runs one static comparer per field. Each field entry carries both values, the winner the
 * comparer chose and a Resolved delegate that writes the entry's ResolvedValue back onto the
 * patient.
 */
using RalraTra.DataLayer;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RalraTra.Unified_Core.PatientBridge
{
    public partial class PatientBridgeConflictFinder
    {
        #region Member variables and Properties

        /// <summary>
        /// Data-store side of each comparison and the object every Resolved delegate writes to; a
        /// null patient yields the no-patient entry.
        /// </summary>
        private readonly DexPatient _patient;
        /// <summary>
        /// Bridge side that supplies names, gender, social and birth date as raw values; a null
        /// bridge yields the no-bridge entry and skips all field checks.
        /// </summary>
        private readonly PatientBridgeCommands _patientBridge;
        /// <summary>
        /// Provider and referrer named by the bridge, compared as whole objects with the patient's
        /// current ones; any of the four may be null, which the value formatters show as "Not
        /// assigned."
        /// </summary>
        private readonly DexProvider _bridgeProvider;
        private readonly DexReferrer _bridgeReferrer;
        /// <summary>
        /// The patient's current provider and referrer; resolution writes back only the ID of
        /// whichever object is chosen.
        /// </summary>
        private readonly DexProvider _patientProvider;
        private readonly DexReferrer _patientReferrer;
        /// <summary>
        /// Null until the first read of PatientBridgeConflicts.
        /// </summary>
        private PatientBridgeConflictEntry[] _patientBridgeConflictEntries;

        public PatientBridgeConflictEntry[] PatientBridgeConflicts
        {
            get
            {
                // GetConflicts always assigns an array, even an empty one, so it runs at most once
                // per instance. Later edits to the patient or the bridge are not reflected here.
                if (_patientBridgeConflictEntries == null)
                {
                    GetConflicts();
                }

                return _patientBridgeConflictEntries;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Stores the six references without checks; a null patient or bridge is reported as a
        /// conflict entry instead of being rejected here.
        /// </summary>
        public PatientBridgeConflictFinder(PatientBridgeCommands patientBridge, DexPatient patient, DexProvider bridgeProvider, DexReferrer bridgeReferrer, DexProvider patientProvider, DexReferrer patientReferrer)
        {
            _patientBridge = patientBridge;
            _patient = patient;
            _bridgeProvider = bridgeProvider;
            _bridgeReferrer = bridgeReferrer;
            _patientProvider = patientProvider;
            _patientReferrer = patientReferrer;
        }

        #endregion

        #region Methods
       
        #region Static Methods

        /// <summary>
        /// Date version of the string rules: PracticeManagement only when the store has no date and
        /// the bridge has one. Two different dates give Datastore, and so does a bridge with no
        /// date against a stored date.
        /// </summary>
        private static ConflictWinnerEnum IsBirthDateConflict(DBDate? patientDate, DBDate? bridgeDate)
        {
            if (!patientDate.HasValue && !bridgeDate.HasValue)              return ConflictWinnerEnum.Draw;                 //Nobody has a date, no conflict
            if (!patientDate.HasValue)                                      return ConflictWinnerEnum.PracticeManagement;   //Practice Management not assigned, the bridge takes the win
            if (!bridgeDate.HasValue)                                       return ConflictWinnerEnum.Datastore;            //Bridge has no date, the data store takes the win
            return patientDate.Value == bridgeDate.Value ? ConflictWinnerEnum.Draw : ConflictWinnerEnum.Datastore;
        }

        /// <summary>
        /// Null and empty both count as missing, and the comparison ignores case under the current
        /// culture, so "smith" against "SMITH" is a Draw and yields no entry; any other difference
        /// resolves to Datastore.
        /// </summary>
        private static ConflictWinnerEnum IsStringConflict(string patientString, string bridgeString)
        {
            if (string.IsNullOrEmpty(patientString) && string.IsNullOrEmpty(bridgeString))  return ConflictWinnerEnum.Draw;                 //Nobody has a string, no conflict
            if (string.IsNullOrEmpty(patientString))                                        return ConflictWinnerEnum.PracticeManagement;   //Practice Management not assigned, the bridge takes the win
            if (string.IsNullOrEmpty(bridgeString))                                         return ConflictWinnerEnum.Datastore;            //Bridge has no string, the data store takes the win
            return (string.Compare(patientString, bridgeString, true) == 0) ? ConflictWinnerEnum.Draw : ConflictWinnerEnum.Datastore;
        }

        /// <summary>
        /// Differs from IsStringConflict in one case: a bridge with no name gives Draw, so a blank
        /// bridge first or last name never raises an entry. A blank stored name against a bridge
        /// name still gives PracticeManagement.
        /// </summary>
        private static ConflictWinnerEnum IsNameConflict(string patientName, string bridgePatientName)
        {
            if (string.IsNullOrEmpty(patientName) && string.IsNullOrEmpty(bridgePatientName))   return ConflictWinnerEnum.Draw;                 //Nobody has a name, no conflict
            if (string.IsNullOrEmpty(patientName))                                              return ConflictWinnerEnum.PracticeManagement;   //Practice Management not assigned, the bridge takes the win
            if (string.IsNullOrEmpty(bridgePatientName))                                        return ConflictWinnerEnum.Draw;                 //Bridge has no name, keep the stored one
            return (string.Compare(patientName, bridgePatientName, true) == 0) ? ConflictWinnerEnum.Draw : ConflictWinnerEnum.Datastore;
        }

        /// <summary>
        /// The bridge's gender string is converted to SexEnum first, and Unspecified counts as a
        /// missing value on either side, giving the same winner table as IsStringConflict.
        /// </summary>
        private static ConflictWinnerEnum IsGenderConflict(SexEnum patientGender, string bridgeGender)
        {
            SexEnum bridgePatientGender = PatientBridgeValueConverter.GetGenderFrom(bridgeGender);
            if (patientGender == SexEnum.Unspecified && bridgePatientGender == SexEnum.Unspecified)   return ConflictWinnerEnum.Draw;                 //Neither have a gender, no conflict
            if (patientGender == SexEnum.Unspecified)                                          return ConflictWinnerEnum.PracticeManagement;   //Practice Management not assigned, the bridge takes the win
            if (bridgePatientGender == SexEnum.Unspecified)                                    return ConflictWinnerEnum.Datastore;            //Bridge has no gender, the data store takes the win
            return (patientGender == bridgePatientGender) ? ConflictWinnerEnum.Draw : ConflictWinnerEnum.Datastore;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Entries are added in a fixed order: the three unrecoverable checks, then first, last and
        /// middle name, gender, social, birth date, provider and referrer. The unrecoverable checks
        /// do not stop one another. A missing patient and a missing bridge give two entries, and a
        /// read-only patient with a bridge also gets its field entries.
        /// </summary>
        private void GetConflicts()
        {
            var patientBridgeEntryList = new List<PatientBridgeConflictEntry>();

            if (_patient == null)                                                                       //Check if we have a patient
            {
                patientBridgeEntryList.Add(new PatientBridgeConflictEntry
                {
                    Title = PatientBridgeResources.StringConflictNoPatientTitle,
                    Description = PatientBridgeResources.StringConflictNoPatientDescription,
                    ResolutionAction = PatientBridgeResources.StringConflictNoPatientAction,
                    UnRecoverable = true
                });
            }

            // Needs its own null guard because the no-patient check above does not return; the
            // patient's Owner fills the description's format placeholder.
            if (_patient != null && _patient.ReadOnly)                                                  //Check if our patient is RO
            {
                patientBridgeEntryList.Add(new PatientBridgeConflictEntry
                {
                    Title = PatientBridgeResources.StringConflictPatientReadonlyTitle,
                    Description = String.Format(PatientBridgeResources.StringConflictPatientReadonlyDescription, _patient.Owner),
                    ResolutionAction = PatientBridgeResources.StringConflictPatientReadonlyAction,
                    UnRecoverable = true
                });
            }


            if (_patientBridge == null)                                                                 //Check if we have a bridge
            {
                patientBridgeEntryList.Add(new PatientBridgeConflictEntry
                {
                    Title = PatientBridgeResources.StringConflictNoPatientBridgeTitle,
                    Description = PatientBridgeResources.StringConflictNoPatientBridgeDescription,
                    ResolutionAction = PatientBridgeResources.StringConflictNoPatientBridgeAction,
                    UnRecoverable = true
                });
            }

            // Field checks need both sides. Each check assigns conflictWinner inside its
            // condition, and only a non-Draw result creates an entry, which carries that winner.
            if (_patient != null && _patientBridge != null)
            {
                ConflictWinnerEnum conflictWinner;

                if ((conflictWinner = IsNameConflict(_patient.FirstName, _patientBridge.FirstName)) != ConflictWinnerEnum.Draw)                              //Check if there is a patient's first name conflict
                {
                    // The first and last name entries do not set AllowAutoResolve in their
                    // initializers, unlike every entry after them.
                    var patientBridgeStringConflictEntry = new PatientBridgeConflictEntry<string>
                    {
                        Title = PatientBridgeResources.StringConflictFirstNameTitle,
                        Description = PatientBridgeResources.StringConflictFirstNameDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictFirstNameAction,
                        BridgeValue = _patientBridge.FirstName,
                        DataStoreValue = _patient.FirstName,
                        Winner = conflictWinner
                    };
                    // The lambda captures the entry itself, so it writes whatever ResolvedValue
                    // holds when Resolved is invoked, not the value at construction.
                    patientBridgeStringConflictEntry.Resolved = () => _patient.FirstName = patientBridgeStringConflictEntry.ResolvedValue;
                    patientBridgeEntryList.Add(patientBridgeStringConflictEntry);
                }

                if ((conflictWinner = IsNameConflict(_patient.LastName, _patientBridge.LastName)) != ConflictWinnerEnum.Draw)                                //Check if there is a patient's last name conflict
                {
                    var patientBridgeStringConflictEntry = new PatientBridgeConflictEntry<string>
                    {
                        Title = PatientBridgeResources.StringConflictLastNameTitle,
                        Description = PatientBridgeResources.StringConflictLastNameDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictLastNameAction,
                        BridgeValue = _patientBridge.LastName,
                        DataStoreValue = _patient.LastName,
                        Winner = conflictWinner
                    };
                    patientBridgeStringConflictEntry.Resolved = () => _patient.LastName = patientBridgeStringConflictEntry.ResolvedValue;
                    patientBridgeEntryList.Add(patientBridgeStringConflictEntry);
                }

                // Middle name uses IsStringConflict, so, unlike first and last name, a blank
                // bridge value against a stored one gives Datastore and does create an entry.
                if ((conflictWinner = IsStringConflict(_patient.MiddleName, _patientBridge.MiddleName)) != ConflictWinnerEnum.Draw)                           //Check if there is a patient's middle name conflict
                {
                    var patientBridgeStringConflictEntry = new PatientBridgeConflictEntry<string>
                    {
                        Title = PatientBridgeResources.StringConflictMiddleNameTitle,
                        Description = PatientBridgeResources.StringConflictMiddleNameDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictMiddleNameAction,
                        BridgeValue = _patientBridge.MiddleName,
                        DataStoreValue = _patient.MiddleName,
                        Winner = conflictWinner,
                        AllowAutoResolve = true,
                    };
                    patientBridgeStringConflictEntry.Resolved = () => _patient.MiddleName = patientBridgeStringConflictEntry.ResolvedValue;
                    patientBridgeEntryList.Add(patientBridgeStringConflictEntry);
                }

                // BridgeValue holds the converted SexEnum, not the raw string, so both sides of
                // the entry share one type.
                if ((conflictWinner = IsGenderConflict(_patient.Sex, _patientBridge.Gender)) != ConflictWinnerEnum.Draw)                                     //Check if there is a patient's gender conflict
                {
                    var patientBridgeConflictEntry = new PatientBridgeConflictEntry<SexEnum>
                    {
                        Title = PatientBridgeResources.StringConflictGenderTitle,
                        Description = PatientBridgeResources.StringConflictGenderDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictGenderAction,
                        BridgeValue = PatientBridgeValueConverter.GetGenderFrom(_patientBridge.Gender),
                        DataStoreValue = _patient.Sex,
                        Winner = conflictWinner,
                        AllowAutoResolve = true,
                    };
                    patientBridgeConflictEntry.Resolved = () => _patient.Sex = patientBridgeConflictEntry.ResolvedValue;
                    patientBridgeEntryList.Add(patientBridgeConflictEntry);
                }

                // The bridge's social value goes through GetSocialFrom before the comparison and
                // again for BridgeValue, so the entry shows the same converted form that was
                // compared.
                if ((conflictWinner = IsStringConflict(_patient.SSN, PatientBridgeValueConverter.GetSocialFrom(_patientBridge.SocialSecurity))) != ConflictWinnerEnum.Draw)   //Check if there is a patient's Social conflict
                {
                    var patientBridgeStringConflictEntry = new PatientBridgeConflictEntry<string>
                    {
                        Title = PatientBridgeResources.StringConflictSocialTitle,
                        Description = PatientBridgeResources.StringConflictSocialDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictSocialAction,
                        BridgeValue = PatientBridgeValueConverter.GetSocialFrom(_patientBridge.SocialSecurity),
                        DataStoreValue = _patient.SSN,
                        Winner = conflictWinner,
                        AllowAutoResolve = true,
                    };
                    patientBridgeStringConflictEntry.Resolved = () => _patient.SSN = patientBridgeStringConflictEntry.ResolvedValue;
                    patientBridgeEntryList.Add(patientBridgeStringConflictEntry);
                }

                // The bridge's birth date is converted with GetDateTimeFrom to a nullable DBDate,
                // and both the comparer and BridgeValue use that converted value.
                if ((conflictWinner = IsBirthDateConflict(_patient.DateOfBirth, PatientBridgeValueConverter.GetDateTimeFrom(_patientBridge.DateOfBirth))) != ConflictWinnerEnum.Draw)     //Check if there is a patient's Birth date conflict
                {
                    var patientBridgeBirthDateConflictEntry = new PatientBridgeConflictEntry<DBDate?>
                    {
                        Title = PatientBridgeResources.StringConflictDateOfBirthTitle,
                        Description = PatientBridgeResources.StringConflictDateOfBirthDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictDateOfBirthAction,
                        BridgeValue = PatientBridgeValueConverter.GetDateTimeFrom(_patientBridge.DateOfBirth),
                        DataStoreValue = _patient.DateOfBirth,
                        Winner = conflictWinner,
                        AllowAutoResolve = true,
                    };
            
                    patientBridgeBirthDateConflictEntry.Resolved = () => _patient.DateOfBirth = patientBridgeBirthDateConflictEntry.ResolvedValue;
                    // Display text for either side: null shows "Not assigned.", and a date goes
                    // through ToMmDdYyyyString with the invariant culture, so the text does not
                    // vary with locale.
                    patientBridgeBirthDateConflictEntry.ValueFormatter = new Func<DBDate?, string>(
                        v => v == null ? "Not assigned." : v.Value.ToMmDdYyyyString(CultureInfo.InvariantCulture));
                    patientBridgeEntryList.Add(patientBridgeBirthDateConflictEntry);
                }

                // IsDentistConflict compares the patient's provider with the bridge's provider;
                // any result other than Draw is kept on the entry as its winner.
                if ((conflictWinner = IsDentistConflict(_patientProvider, _bridgeProvider)) != ConflictWinnerEnum.Draw)                                           //Check if there is a patient's dentist conflict
                {
                    var patientBridgeProviderConflictEntry = new PatientBridgeConflictEntry<DexProvider>
                    {
                        Title = PatientBridgeResources.StringConflictDentistTitle,
                        Description = PatientBridgeResources.StringConflictDentistDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictDentistAction,
                        BridgeValue = _bridgeProvider,
                        DataStoreValue = _patientProvider,
                        Winner = conflictWinner,
                        AllowAutoResolve = true,
                    };

                    // Only the ID is written back: resolving to null clears ProviderID, otherwise
                    // it takes the chosen provider's ID.
                    patientBridgeProviderConflictEntry.Resolved = () => _patient.ProviderID = patientBridgeProviderConflictEntry.ResolvedValue == null
                                                                                                    ? (int?)null
                                                                                                    : patientBridgeProviderConflictEntry.ResolvedValue.ID;
                    
                    patientBridgeProviderConflictEntry.ValueFormatter = new Func<DexProvider, string>(
                        v => v == null ? "Not assigned." : v.FullName);

                    patientBridgeEntryList.Add(patientBridgeProviderConflictEntry);
                }

                // The same IsDentistConflict comparison is used for the referrer pair.
                if ((conflictWinner = IsDentistConflict(_patientReferrer, _bridgeReferrer)) != ConflictWinnerEnum.Draw)                                           //Check if there is a patient's referrer conflict
                {
                    var patientBridgeReferrerConflictEntry = new PatientBridgeConflictEntry<DexReferrer>
                    {
                        Title = PatientBridgeResources.StringConflictReferrerTitle,
                        Description = PatientBridgeResources.StringConflictReferrerDescription,
                        ResolutionAction = PatientBridgeResources.StringConflictReferrerAction,
                        BridgeValue = _bridgeReferrer,
                        DataStoreValue = _patientReferrer,
                        Winner = conflictWinner,
                        AllowAutoResolve = true,
                    };

                    // Same as the provider case, applied to ReferrerID.
                    patientBridgeReferrerConflictEntry.Resolved = () => _patient.ReferrerID = patientBridgeReferrerConflictEntry.ResolvedValue == null
                                                                                                ? (int?) null
                                                                                                : patientBridgeReferrerConflictEntry.ResolvedValue.ID;

                    patientBridgeReferrerConflictEntry.ValueFormatter = new Func<DexReferrer, string>(
                        v => v == null ? "Not assigned." : v.FullName);

                    patientBridgeEntryList.Add(patientBridgeReferrerConflictEntry);
                }
            }

            // Assigned even when the list is empty, which keeps the property from calling
            // GetConflicts again.
            _patientBridgeConflictEntries = patientBridgeEntryList.ToArray();
        }

        #endregion

        #endregion

    }
}
