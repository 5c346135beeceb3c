/*
 * Holds the patient, old and new ids, patient image folder, data path and active image that a
 * Details handler fills in, so the launcher can build command lines and export files.
 */
using System;
using RalraTra.DexBusinessObjects;

namespace RalraTra.Unified_Core.DEXISSpecific.ExternalHooks
{
    public class DetailsEventArgs : EventArgs
    {
        public DexPatient Patient { get; set; }
        public string NewId { get; set; }
        public string OldId { get; set; }
        public string PatientImagesPath { get; set; }
        public string DexisDataPath { get; set; }
        public DexImage ActiveImage { get; set; }
    }
}
