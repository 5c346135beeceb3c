using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RalraTra.DentrixInterface;

namespace DentrixId
{
    /// <summary>
    /// The patient searches that DentrixIdExports hands out by handle.
    /// </summary>
    static class PatientFinder
    {
        private static readonly Dictionary<uint, DentrixPatientOps> _patientOps = new Dictionary<uint, DentrixPatientOps>();
        private static uint _lastHandle;

        /// <summary>
        /// The search over the installed practice data; fileName is the G4 patient file, which is
        /// read only on the first search, so a missing one fails here. 0 when nothing can be opened.
        /// </summary>
        public static unsafe uint Open(IntPtr fileName)
        {
            string path = new string((sbyte*)fileName);
            DentrixReaderFactory.DentrixVersion version = DentrixReaderFactory.GetInstalledVersion();
            if (version == DentrixReaderFactory.DentrixVersion.G4 && !File.Exists(path))
                return 0;

            DentrixPatientOps ops = DentrixReaderFactory.CreatePatientOps(version, path);
            if (ops == null)
                return 0;
            lock (_patientOps)
            {
                _patientOps.Add(++_lastHandle, ops);
                return _lastHandle;
            }
        }

        public static void Close(uint handle)
        {
            lock (_patientOps)
                _patientOps.Remove(handle);
        }

        /// <summary>
        /// Searches by uid, last, first and the initial of middle; the patient found is copied
        /// back into all the buffers. Gives the FindResult as a number.
        /// </summary>
        public static unsafe int Find(uint handle, IntPtr id, IntPtr uid, IntPtr last, IntPtr first, IntPtr middle, IntPtr dob, IntPtr ssn, IntPtr dentist)
        {
            DentrixPatientOps ops;
            lock (_patientOps)
                if (!_patientOps.TryGetValue(handle, out ops))
                    return (int)FindResult.Error;

            string middleName = new string((sbyte*)middle);
            var searchInfo = new PatientSearchInfo((sbyte*)uid, (sbyte*)first, middleName.Length > 0 ? middleName[0] : '\0', (sbyte*)last);
            DentrixPatientResult result = ops.FindPatient(searchInfo);

            IDentrixPatientData patient = result.PatientData;
            if (patient != null)
            {
                CopyBack(patient.Id, id);
                CopyBack(patient.Uid, uid);
                CopyBack(patient.LastName, last);
                CopyBack(patient.FirstName, first);
                CopyBack(patient.MiddleInitial == '\0' ? string.Empty : patient.MiddleInitial.ToString(), middle);
                CopyBack(patient.Dob, dob);
                CopyBack(patient.Ssn, ssn);
                CopyBack(patient.DentistId, dentist);
            }
            return (int)result.Result;
        }

        /// <summary>
        /// Writes value, null-terminated, in the system code page (as PatientSearchInfo reads).
        /// </summary>
        private static unsafe void CopyBack(string value, IntPtr buffer)
        {
            byte[] bytes = Encoding.Default.GetBytes(value ?? string.Empty);
            byte* target = (byte*)buffer;
            for (int i = 0; i < bytes.Length; i++)
                target[i] = bytes[i];
            target[bytes.Length] = 0;
        }
    }
}
