/*
 * Runs one image acquisition from a sensor on a BackgroundWorker and keeps the last acquired image
 * as a TIFF backup in the local application data folder. OpenDevice opens the sensor
 * synchronously. The base then calls StartAcquisitionInternal, whose worker steps through
 * initializing, waiting, optional trigger polling, preview polling and reading the image. Each
 * stage is reported through ProgressChanged, which raises the matching base event. Calls on the
 * sensor are made under ObjectLock, which OpenDevice also takes. The static backup helpers check,
 * read and delete the file the worker writes, tagged with PatientId.
 */
using System;
using System.ComponentModel;
using System.IO;
using RalraTra.BusinessObjects;
using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Device_Interface.v1;
using RalraTra.Unified_Core.Properties;
using RalraTra.DataLayer;
using Environment = System.Environment;

namespace RalraTra.Unified_Core.Acquisition
{
	/// <summary>
	/// Wrapper class around a digital sensor object. Handles creating the DigitalSensor object defined
    /// in app.config, and providing common event wiring and error handling.
	/// </summary>
	public class DigitalSensor : DigitalSensorBase<IDigitalSensor>, IDisposable
	{

        /// <summary>
        /// Runs WorkerDoWork away from the calling thread; its progress and completion events bring
        /// stage reports and the result back to the base's event methods.
        /// </summary>
        private readonly BackgroundWorker _worker;
        /// <summary>
        /// Base name of the backup file. Every backup helper builds the path as the local
        /// application data folder, a backslash, this name and ".tiff", so with this value the path
        /// ends in \LastImage.tiff; changing it moves where all of them read and write.
        /// </summary>
        public static string BackupFileName = "LastImage";
        /// <summary>
        /// Written into the backup image's ExternalId by SaveBackupImage; it is 0 until PatientId
        /// is set.
        /// </summary>
        private int _patientID;

        /// <summary>
        /// Only checks that the file is present, not that it can be decoded.
        /// </summary>
        public static bool BackupImageExists()
        {
            return File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + BackupFileName + ".tiff");
        }
        /// <summary>
        /// Returns -1 when there is no backup, or when decoding the file or converting its
        /// ExternalId to an integer throws, for example when ExternalId holds "abc".
        /// </summary>
        public static int GetBackupImagePatientID()
        {
            if (BackupImageExists())
            {
                try
                {
                    IImageDecoder reader = WPFImageDecoderBase.GetDecoder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + BackupFileName + ".tiff");
                    // The image is loaded first, then its stored values are read from the same
                    // decoder.
                    reader.LoadImage();
                    return Convert.ToInt32(reader.LoadImageValues().ExternalId);
                }
                catch (Exception)
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns null both when the file is missing and when any exception occurs while decoding
        /// it.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource GetBackupImage()
        {
            if (BackupImageExists())
            {
                try
                {
                    IImageDecoder reader = WPFImageDecoderBase.GetDecoder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + BackupFileName + ".tiff");
                    return reader.LoadImage();
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Deletes the backup only when it exists; the next acquisition that reaches
        /// SaveBackupImage writes it again.
        /// </summary>
        public static void DeleteBackupImage()
        {
            if (BackupImageExists())
                File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\" + BackupFileName + ".tiff");
        }

        /// <summary>
        /// WorkerSupportsCancellation is needed for CancelAcquisitionInternal's CancelAsync, and
        /// WorkerReportsProgress for every stage report in WorkerDoWork.
        /// </summary>
        public DigitalSensor()
        {
            _worker = new BackgroundWorker{WorkerReportsProgress = true, WorkerSupportsCancellation = true};
            
            _worker.DoWork += WorkerDoWork;
            _worker.ProgressChanged += WorkerProgressChanged;
            _worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
        }

        /// <summary>
        /// SaveBackupImage reads this when the image arrives, so the backup carries whatever value
        /// is current at that moment.
        /// </summary>
        public Int32 PatientId
        {
            get { return _patientID; }
            set { _patientID = value; }
        }
		#region DigitalSensorBaseMembers

		/// <summary>
		/// Opens device synchronously.
		/// </summary>
		/// <param name="configuration">Concatenation of all elements, separated by object separators. 
		/// Element order is significant here.</param>
		public override void OpenDevice(string configuration)
		{
			// Opening a device that is not closed is reported through OnError instead of an
			// exception, and the state is left unchanged.
			if (State != DeviceState.DeviceClosed)
                OnError(new Exception(Resources.StringCanOnlyOpenAClosedDevice));
			else
			{
				try
				{
				    lock(ObjectLock)
				    {
				        // Taken under ObjectLock so it cannot overlap sensor calls from a running
				        // worker; the state becomes DeviceOpened only if this returns without
				        // throwing.
				        DigitalSensor.OpenSensor(PluginInformation.Modality, configuration);
				    }
				    State = DeviceState.DeviceOpened;
				}
				catch (Exception e)
				{
					// A failed open leaves the device closed, so OpenDevice can be called again.
					State = DeviceState.DeviceClosed;
					OnError(e);
				}
			}
		}

		#endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Disposes only the worker; the sensor object is not touched here.
            _worker.Dispose();
        }

        #endregion

        #region DigitalSensorBaseMembers

        /// <summary>
        /// Called by the base to start acquisition
        /// </summary>
        protected override void StartAcquisitionInternal()
        {
            // RunWorkerAsync throws InvalidOperationException if the worker is still busy with an
            // earlier acquisition.
            _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Called by the base to cancel acquisition.
        /// </summary>
        protected override void CancelAcquisitionInternal()
        {
            // CancelAsync only sets CancellationPending, which WorkerDoWork polls between stages;
            // a second request while one is pending goes to OnError instead.
            if (_worker.CancellationPending)
                OnError(new Exception(Resources.StringCancellationIsAlreadyPending));
            else
                _worker.CancelAsync();
        }
        #endregion

        /// <summary>
        /// Work done while acquiring.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Cancellation checks before WaitForImage simply stop, while later checks also call
            // the sensor's CancelAcquisition. Any exception thrown here reaches
            // WorkerRunWorkerCompleted as e.Error.
            BackgroundWorker worker = (BackgroundWorker)sender;

            // One status object is reused for every report, with Type and PreviewData overwritten
            // before each ReportProgress.
            WorkerStatus status = new WorkerStatus();

            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // Initialize sensor
            status.Type = WorkerStatus.StatusType.Initializing;
            status.PreviewData = new PreviewData();
            worker.ReportProgress(0, status);
            lock (ObjectLock)
                DigitalSensor.InitializeSensor();

            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            // Wait for patient to expose sensor
            lock(ObjectLock)
                DigitalSensor.WaitForImage();
		    // The waiting stage is reported only after WaitForImage has returned.
		    status.Type = WorkerStatus.StatusType.WaitingForImage;
            status.PreviewData = new PreviewData();
            worker.ReportProgress(0, status);

            if (worker.CancellationPending)
            {
                lock (ObjectLock)
                    DigitalSensor.CancelAcquisition();
                e.Cancel = true;
                return;
            }

            // Is the sensor triggered?
            // If it doesn't support triggering, isTriggered becomes false and we'll wait for the preview or image instead.
            bool isTriggered;
            // When triggering is not supported, isTriggered stays false and the trigger loop is
            // skipped.
            lock(ObjectLock)
                isTriggered = DigitalSensor.SupportsTriggered;
            if (isTriggered)
            {
                // Polls IsTriggered every 100 ms, checking for cancellation before each poll; when
                // the loop ends isTriggered is true, which disables cancellation in the loop
                // below.
                do
                {
                    if (worker.CancellationPending)
                    {
                        lock (ObjectLock)
                            DigitalSensor.CancelAcquisition();
                        e.Cancel = true;
                        return;
                    }
                    System.Threading.Thread.Sleep(100);
                    lock (ObjectLock)
                        isTriggered = DigitalSensor.IsTriggered();
                } while (!isTriggered);

                status.Type = WorkerStatus.StatusType.Triggered;
                status.PreviewData = new PreviewData();
                worker.ReportProgress(0, status);
            }
		    #region Can Read Preview
		    bool sensorImageReady = false;
		    bool suppportsPreview;
		    lock (ObjectLock)
		        suppportsPreview = ((IPreview)DigitalSensor).SupportsPreview;

		    // Repeats until the final image is ready. When a preview is ready it is reported, and
		    // continue jumps to the while test with sensorImageReady still false, so the next pass
		    // starts at once without sleeping. The image is checked only in a pass with no preview
		    // ready, and an image that is not ready costs a 100 ms sleep.
		    do
		    {
		        if (!isTriggered && worker.CancellationPending) // don't cancel if we are triggered, we can go until image is captured
		        {
		            lock (ObjectLock)
		                DigitalSensor.CancelAcquisition();
		            e.Cancel = true;
		            return;
		        }

		        if (suppportsPreview)
		        {
		            bool previewReadyy;
		            lock (ObjectLock)
		                previewReadyy = ((IPreview)DigitalSensor).IsPreviewReady();

		            if (previewReadyy)
		            {
		                status.Type = WorkerStatus.StatusType.PreviewGot;
		                lock (ObjectLock)
		                    status.PreviewData = ((IPreview)DigitalSensor).GetPreviewData();
		                worker.ReportProgress(0, status);
		                continue;
		            }
		        }
                
                lock (ObjectLock)
                    sensorImageReady = DigitalSensor.IsSensorImageReady();

                if (!sensorImageReady)
                    System.Threading.Thread.Sleep(100);
            } while (!sensorImageReady);

		    #endregion

            // Get the sensor image data
		    status.Type = WorkerStatus.StatusType.GettingImage;
            status.PreviewData = new PreviewData();
            worker.ReportProgress(0, status);
		    ImageData imageData;
            lock (ObjectLock)
                imageData = DigitalSensor.GetSensorImage();
            // The result is set before the backup is saved, but if SaveBackupImage throws, the
            // completion handler sees an error and OnImageGot is not raised.
            e.Result = imageData;

            SaveBackupImage(imageData);

        }
        /// <summary>
        /// Writes the acquired image as a TIFF at the backup path with PatientId as ExternalId, the
        /// current UTC time as acquisition date and the image's pixel sizes as unit size;
        /// GetBackupImagePatientID reads that ExternalId back.
        /// </summary>
        private void SaveBackupImage(ImageData imageData)
        {
            RasterImage ri = new RasterImage(imageData);

            IImageEncoder encoder = WPFImageEncoderBase.GetEncoder(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + 
                @"\" + BackupFileName + ".tiff", FileFormat.Tif);
            TwoDImageValues vals = new TwoDImageValues();
            vals.ExternalId = PatientId.ToString();
            vals.AcquisitionDate = new UtcDateTimeWithOffset(DateTime.UtcNow);
            vals.UnitSize = new DBUnitSize();
            vals.UnitSize.X = imageData.PixelSizeX;
            vals.UnitSize.Y = imageData.PixelSizeY;
            // The raw sensor data passes through RasterImage and its bitmap so the encoder
            // receives a BitmapSource.
            System.Windows.Media.Imaging.BitmapSource s = ri.CreateDexBitmap().ToBitmapSource();
            encoder.SaveFile(s, vals);
        }
        /// <summary>
        /// Performed while acquiring to report to UI thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState is the WorkerStatus given to ReportProgress; only PreviewGot passes data
            // on, and the other stages raise events without arguments.
            WorkerStatus status = (WorkerStatus) e.UserState;

            switch (status.Type)
            {
                case WorkerStatus.StatusType.Initializing:
                    OnDeviceInitializing();
                    break;

                case WorkerStatus.StatusType.WaitingForImage:
                    OnDeviceWaitingForImage();
                    break;

                case WorkerStatus.StatusType.Triggered:
                    OnDeviceTriggered();
                    break;

                case WorkerStatus.StatusType.GettingImage:
                    OnDeviceGettingImage();
                    break;

                case WorkerStatus.StatusType.PreviewGot:
                    OnPreviewGot(status.PreviewData);
                    break;
            }
        }

        /// <summary>
        /// Performed when we're done acquiring (worker complete) to report to UI thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The state returns to DeviceOpened on every outcome: cancellation, error or image.
            State = DeviceState.DeviceOpened;
            // Cancellation is tested first, then errors, so e.Result is read only after a run that
            // ended without either.
            if (e.Cancelled)
            {
                OnAcquistionCanceled();
            }
            else if (e.Error != null)
                OnError(e.Error);
            else
            {
                OnImageGot(new ImageReadyEventArgs((ImageData) e.Result));
            }
        }
    }
}
