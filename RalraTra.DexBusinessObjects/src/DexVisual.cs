/*
 * Wraps a VisualBo and exposes its dates, description, device data, orientation, teeth and
 * category as properties that read and write the business object directly. Layout values are kept
 * as keyed entries in its Settings. The patient ID lives on the study, which is found lazily
 * through the series and cached in _study until OnAddVisual clears it or CreateNewStudy replaces
 * it. Update saves the visual and then the study when there is one. Protected static helpers let
 * derived classes create a default series before a visual is added and remove an emptied series
 * and study afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;
using Sd = System.Drawing;
using RalraTra;

namespace RalraTra.DexBusinessObjects
{
    public class DexVisual : ICloneable
    {
        /// <summary>
        /// Together these give ThumbnailSize, 320 by 240.
        /// </summary>
        public const int ThumbnailSizeX = 320;
        public const int ThumbnailSizeY = 240;

        /// <summary>
        /// Keys into the visual's Settings store. Changing one would leave values already saved
        /// under the old key unread.
        /// </summary>
        public const string DexThumbnailPosKey = "DEXThumbPos";
        public const string DexThumbnailSizeRatioKey = "DEXThumbSzRatio";
        public const string DexPresentationPanelOrder = "DEXPresPanOrd";

        public const string DexSequenceNum = "DEXSeqNum";

        private readonly VisualBo _visual;
        /// <summary>
        /// Filled on first read of Study. Null means not yet looked up, invalidated, or no series
        /// to look it up from.
        /// </summary>
        private StudyBo _study;

        public DexVisual(VisualBo visBo)
        {
            _visual = visBo;
            _study = null;
        }

        private StudyBo Study
        {
            get
            {
                // When SeriesId is 0, UpdateStudy leaves _study null, so every read repeats the
                // check and returns null.
                if (_study == null) UpdateStudy();
                return _study;
            }
            set
            {
                _study = value;
            }
        }

        public static Size ThumbnailSize { get { return new Size(ThumbnailSizeX, ThumbnailSizeY); } }

        public int ID { get { return _visual.Id; } }

        /// <summary>
        /// Needs a study behind it, either one found from a stored SeriesId or one made by
        /// CreateNewStudy. The setter changes the study's patient, which Update then saves.
        /// </summary>
        public int PatientID
        {
            get { return Study.PatientId; }
            set { Study.PatientId = value; }
        }

        public int SeriesID
        {
            get { return _visual.SeriesId; }
            set { _visual.SeriesId = value; }
        }

        /// <summary>
        /// Stored as a UtcDateTimeWithOffset and handed back converted to local time. Null passes
        /// through unchanged in both directions.
        /// </summary>
        public DateTime? AcquisitionDate
        {
            get
            {
                return _visual.AcquisitionDate == null ? (DateTime?)null : _visual.AcquisitionDate.LocalDateTime;
            }
            set
            {
                _visual.AcquisitionDate = value == null ? null : new UtcDateTimeWithOffset(value.Value);
            }
        }

        /// <summary>
        /// Gets or sets the created date.
        /// </summary>
        /// <value>The created date.</value>
        public DateTime? CreatedDate
        {
            get { return _visual.CreatedDate; }
            set { _visual.CreatedDate = value; }
        }

        public DateTime? ModifiedDate { get { return _visual.ModifiedDate; } }

        public string Description
        {
            get { return _visual.Description; }
            set { _visual.Description = value; }
        }

        public string DeviceTechnology
        {
            get { return _visual.Device.Technology; }
            set { _visual.Device.Technology = value; }
        }

        public DBDevice.Modalities DeviceModality
        {
            get { return _visual.Device.Modality; }
            set { _visual.Device.Modality = value; }
        }

        public string DeviceManufacturer
        {
            get { return _visual.Device.Manufacturer; }
            set { _visual.Device.Manufacturer = value; }
        }

        public string DeviceModelName
        {
            get { return _visual.Device.ModelName; }
            set { _visual.Device.ModelName = value; }
        }

        public string DeviceSerialNumber
        {
            get { return _visual.Device.SerialNumber; }
            set { _visual.Device.SerialNumber = value; }
        }

        public string DeviceSoftwareVersion
        {
            get { return _visual.Device.SoftwareVersion; }
            set { _visual.Device.SoftwareVersion = value; }
        }

        public string DeviceFirmwareVersion
        {
            get { return _visual.Device.FirmwareVersion; }
            set { _visual.Device.FirmwareVersion = value; }
        }

        /// <summary>
        /// Inverted onto Hidden: true here means the visual is not hidden, and setting false hides
        /// it.
        /// </summary>
        public bool SydaviaThumbnailShown
        {
            get { return !_visual.Hidden; }
            set { _visual.Hidden = !value; }
        }

        public DateTime? RemovedDate { get { return _visual.RemovedDate; } }

        public PointF SydaviaThumbnailPosition
        {
            get { return _visual.Settings.GetString(DexThumbnailPosKey).DeserializePointF(); }
            set { _visual.Settings.SetString(DexThumbnailPosKey, value.Serialize()); }
        }

        public double SydaviaThumbnailSizeRatio
        {
            get { return _visual.Settings.GetDouble(DexThumbnailSizeRatioKey); }
            set { _visual.Settings.SetDouble(DexThumbnailSizeRatioKey, value); }
        }

        /// <summary>
        /// Presence of the key is the null marker. The getter first reads the key as a string with
        /// a null default and returns null when it is missing, otherwise it reads it as an int.
        /// Setting null removes the key, so null round-trips as absence.
        /// </summary>
        public int? SydaviaPresentationPanelOrder
        {
            get { return _visual.Settings.GetString(DexPresentationPanelOrder, (string)null) == null ? (int?)null : _visual.Settings.GetInt(DexPresentationPanelOrder); }
            set
            {
                if (value != null)
                {
                    _visual.Settings.SetInt(DexPresentationPanelOrder, value.Value);
                }
                else
                {
                    _visual.Settings.Remove(DexPresentationPanelOrder);
                }
            }
        }

        /// <summary>
        /// Gets or sets the presentation panel sequence number.
        /// </summary>
        /// <value>The sequence number. -1 = unknown, 0 is first.</value>
        [Obsolete]
        public int SydaviaSequenceNumber
        {
            // Returns -1 when nothing has been stored under DexSequenceNum.
            get { return _visual.Settings.GetInt(DexSequenceNum, -1); }
            set { _visual.Settings.SetInt(DexSequenceNum, value); }
        }

        public SydaviaOrientation Orientation
        {
            get { return _visual.Orientation; }
            set { _visual.Orientation = value; }
        }

        /// <summary>
        /// Converted by DataLayer.DexTeeth between the visual's Teeth data and a single int, in
        /// both directions.
        /// </summary>
        public int DexTeeth
        {
            get { return RalraTra.DataLayer.DexTeeth.GetDexTeeth(_visual.Teeth); }
            set { RalraTra.DataLayer.DexTeeth.SetDexTeeth(_visual.Teeth, value); }
        }

        public ImageCategory ImageCategory
        {
            get { return _visual.ImageCategory; }
            set { _visual.ImageCategory = value; }
        }

        public static void EmptyRecycleBin()
        {
            RecycleBin.Empty(0, DexLayer.DefaultFactory);
        }

        /// <summary>
        /// Saves the visual first, then the study. Reading Study here can trigger the lazy lookup,
        /// so a visual with SeriesId 0 and no created study saves only itself.
        /// </summary>
        public virtual void Update()
        {
            ((BusinessObject)_visual).Update();
            if (Study != null)
            {
                ((BusinessObject)Study).Update();
            }
        }

        /// <summary>
        /// Remove and Restore share RemoveRestore and differ only in the flag, true to remove and
        /// false to restore.
        /// </summary>
        public void Remove()
        {
            _visual.RemoveRestore(DexLayer.DefaultFactory, true);
        }

        public void Restore()
        {
            _visual.RemoveRestore(DexLayer.DefaultFactory, false);
        }

        public object Clone()
        {
            return CloneInternal();
        }

        /// <summary>
        /// Returns null, so Clone on a plain DexVisual yields null. The method is virtual so
        /// derived types can supply the copy.
        /// </summary>
        protected virtual object CloneInternal()
        {
            return null;
        }

        /// <summary>
        /// If SeriesID already names a stored series, nothing changes and true is returned.
        /// Otherwise it loads the patient, returning false if none is found, takes the current
        /// study for that patient and acquisition date, and stores a "Default Series" under it
        /// dated by the acquisition date. Reading PatientID goes through Study, so a visual whose
        /// series is not stored needs a study from CreateNewStudy first.
        /// </summary>
        protected static bool AddSeriesToDatastore(DexVisual newVisual)
        {
            SeriesBo existingSeries = SeriesBo.GetSeriesById(newVisual.SeriesID, DexLayer.DefaultFactory);

            if (existingSeries == null)
            {
                PatientBo patient = PatientBo.GetPatientById(DexLayer.DefaultFactory, newVisual.PatientID,
                                                                        PersonAccessType.None);

                if (patient == null)
                {
                    // Should NEVER happen.
                    return false;
                }

                StudyBo study = StudyBo.GetCurrentStudy(DexLayer.DefaultFactory,
                                                        newVisual.PatientID,
                                                        newVisual.AcquisitionDate);

                SeriesBo series = new SeriesBo
                {
                    AcquisitionDate = newVisual.AcquisitionDate,
                    Name = "Default Series",
                    StudyRecordId = study.Id,
                    CreatedDate = newVisual.AcquisitionDate
                };

                SeriesBo.AddToDatastore(DexLayer.DefaultFactory, series);

                // Reads the Id the series carries after AddToDatastore, so the visual now points
                // at the new series.
                newVisual.SeriesID = series.Id;
            }

            return true;
        }

        /// <summary>
        /// Does nothing while the series still has any image or movie. Otherwise it deletes the
        /// series and, if its study then has no series left, the study too.
        /// </summary>
        protected static void DeleteSeries(int seriesId)
        {
            if (ImageBo.GetAllImagesForSeries(seriesId, DexLayer.DefaultFactory).Any() ||
                MovieBo.GetAllMoviesForSeries(DexLayer.DefaultFactory, seriesId).Any())
            {
                // There are still images and/or movies in this series.
                return;
            }

            // No images or movies left in this series, delete the series and its parent study
            // if it too becomes empty.

            int studyId = SeriesBo.GetSeriesById(seriesId, DexLayer.DefaultFactory).StudyRecordId;

            // The study ID was read just above, before this delete, because the series record is
            // what leads to it.
            SeriesBo.Delete(DexLayer.DefaultFactory, seriesId);

            if (!SeriesBo.GetAllSeriesForStudy(studyId, DexLayer.DefaultFactory).Any())
            {
                // Delete the study also.
                StudyBo.Delete(DexLayer.DefaultFactory, studyId);
            }
        }

        /// <summary>
        /// Clearing the cache makes the next Study read run UpdateStudy again, which picks up a
        /// series ID assigned while adding.
        /// </summary>
        protected void OnAddVisual()
        {
            // Just clear out the cached Study.  The next time its accessed it will be updated.
            Study = null;
        }

        private void UpdateStudy()
        {
            // Invalidate the Study.
            Study = null;

            // Find a study key with care since SeriesId is 0 
            // when DexPreviewedVisual -- which is a DexVisual -- is constructed.
            if (_visual.SeriesId != 0)
            {
                // Follows SeriesId to the series record, takes its StudyRecordId, then loads that
                // study.
                Study = StudyBo.GetStudyById
                    (SeriesBo.
                            GetSeriesById(_visual.SeriesId, DexLayer.DefaultFactory).StudyRecordId,
                        DexLayer.DefaultFactory);
            }
        }

        /// <summary>
        /// Gives the visual a blank study so PatientID can be set before any series exists. Update
        /// later passes it to BusinessObject.Update.
        /// </summary>
        protected void CreateNewStudy()
        {
            Study = new StudyBo();
        }


    }
}
