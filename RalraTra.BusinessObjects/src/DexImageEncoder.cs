/*
 * Writes a BitmapSource to _filePath through the native XfileMethods calls, along with patient,
 * device and image metadata taken from a TwoDImageValues that may be null. SaveFile runs three
 * steps under a lock. First the global metadata is set. Then the pixels are copied to unmanaged
 * memory and written with pitch, compression, type, rotation, teeth, dates and description.
 * Finally further values are updated in the written file by path. The small Get helpers turn
 * TwoDImageValues fields into the codes and strings the native calls take, and fall back to
 * defaults when imageValues is null.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
	public class DexImageEncoder : DexImageBase, IImageEncoder
	{
		private readonly string _filePath;
		private readonly int _compression;

		public DexImageEncoder(string filePath)
		{
			_filePath = filePath;
			// GetCompression reads _filePath, so it must run after that field is set; the result
			// then stays fixed for the life of the encoder.
			_compression = GetCompression();
		}

		public void SaveFile(BitmapSource image, TwoDImageValues imageValues)
		{
			// The lock keeps one save's metadata, write and update steps from interleaving with
			// another save that takes the same lock.
			lock (_XfileLock)
			{
				SetImageMetadata(imageValues);

				// Data starts as IntPtr.Zero, so the finally block has a defined pointer to pass
				// even if PopulateXfileImage fails before allocating.
				var img = new IMG { Data = IntPtr.Zero };
				try
				{
					PopulateXfileImage(image, ref img);
					WriteImageToFile(imageValues, ref img);
					// Runs after the write because these calls open the file by path and change
					// values already in it.
					UpdateImageMetadataInFile(imageValues);
				}
				finally
				{
					Marshal.FreeHGlobal(img.Data);
				}
			}
		}

		private static void SetImageMetadata(TwoDImageValues imageValues)
		{
			// With no values, nothing is set and XfileReleaseBuffers is not called.
			if (imageValues == null) return;

			XfileMethods.XfileSetPatientInfo(imageValues.ExternalId, imageValues.PatientName,
				imageValues.DateOfBirth.HasValue
					? DateTimeUtil.FormatDate(imageValues.DateOfBirth.Value)
					: String.Empty, GetXfileGender(imageValues), imageValues.ProviderName);

			if (imageValues.Device != null)
			{
				DBDevice device = imageValues.Device;
				
					XfileMethods.XfileSetDeviceInfo(device.Manufacturer, device.ModelName, device.SerialNumber, device.Technology);
			}

			XfileMethods.XfileSetPracticeInfo(imageValues.PracticeName);

			if (!String.IsNullOrEmpty(imageValues.ImageInstanceUID))
			{
				XfileMethods.XfileSetSOPInstanceUID(imageValues.ImageInstanceUID);
			}

			XfileMethods.XfileSetStationValues(Environment.MachineName, String.Empty);
			XfileMethods.XfileReleaseBuffers();
		}

		private static void PopulateXfileImage(BitmapSource image, ref IMG img)
		{
			img.Width = image.PixelWidth;
			img.Height = image.PixelHeight;
			img.BitsPerPixel = image.Format.BitsPerPixel;
			img.IsGray = image.Format == System.Windows.Media.PixelFormats.Gray8 ||
				image.Format == System.Windows.Media.PixelFormats.Gray16 ||
				image.Format == System.Windows.Media.PixelFormats.Gray2 ||
				image.Format == System.Windows.Media.PixelFormats.Gray4 ||
				image.Format == System.Windows.Media.PixelFormats.Gray32Float ||
				image.Format == System.Windows.Media.PixelFormats.BlackWhite;
			// The row stride in bytes is width times bits per pixel divided by
			// Constants.BitsPerByte, using integer division. The buffer holds exactly Height rows
			// of that stride, and CopyPixels with Int32Rect.Empty copies the whole image into it.
			img.WBys = img.Width * img.BitsPerPixel / Constants.BitsPerByte;
			int bufferLength = img.WBys * img.Height;
			img.Data = Marshal.AllocHGlobal(bufferLength);
			image.CopyPixels(System.Windows.Int32Rect.Empty, img.Data, bufferLength, img.WBys);
		}

		private static int GetXfileGender(TwoDImageValues imageValues)
		{
			switch (imageValues.Sex)
			{
				case SexEnum.Male:
					return 1;
				case SexEnum.Female:
					return 2;
				default:
					return 0;
			}
		}

		private static int GetXfileRotation(TwoDImageValues imageValues)
		{
			return imageValues == null ? 1 : OrientationHelper.ToInt(imageValues.TotalRotation);
		}

		private static string GetDescription(TwoDImageValues imageValues)
		{
			return imageValues == null ? String.Empty : imageValues.Description;
		}

		private static int GetDexTeeth(TwoDImageValues imageValues)
		{
			DBTeeth teeth = imageValues == null ? null : imageValues.Teeth;
			return teeth != null ? DexTeeth.GetDexTeeth(teeth) : 0;
		}

		private static string GetAcquisitionDate(TwoDImageValues imageValues)
		{
			var acquisitionDate = ExtractAcquisitionDateTime(imageValues);
			return DateTimeUtil.FormatDate(acquisitionDate);
		}

		private static string GetAcquisitionTime(TwoDImageValues imageValues)
		{
			var acquisitionDate = ExtractAcquisitionDateTime(imageValues);
			return DateTimeUtil.FormatTime(acquisitionDate);
		}

		private static DateTime? ExtractAcquisitionDateTime(TwoDImageValues imageValues)
		{
			return imageValues == null || imageValues.AcquisitionDate == null ? (DateTime?)null : imageValues.AcquisitionDate.LocalDateTime;
		}

		private static Point GetPitchValues(TwoDImageValues imageValues)
		{
			bool unitSizeExists = imageValues != null && imageValues.UnitSize != null;
			// Unit sizes are scaled by 1000 and truncated to int, so a UnitSize.X of 0.125 becomes
			// 125; a missing unit size gives 0 for both axes.
			return new Point(unitSizeExists ? (int)(imageValues.UnitSize.X * 1000d) : 0,
				unitSizeExists ? (int)(imageValues.UnitSize.Y * 1000d) : 0);
		}

		private static int GetImageType(TwoDImageValues imageValues)
		{
			// A null imageValues is treated as Raw, and any category not listed also maps to code
			// 5.
			var imageCategory = imageValues == null ? ImageCategory.Raw : imageValues.ImageCategory;
			switch (imageCategory)
			{
				case ImageCategory.Raw:
					return 5;
				case ImageCategory.UserDefined:
					return 6;
				case ImageCategory.Superimposition:
					return 9;
				case ImageCategory.Substraction:
					return 10;
				default:
					return 5;
			}
		}

		private void WriteImageToFile(TwoDImageValues imageValues, ref IMG img)
		{
			Point pitchValues = GetPitchValues(imageValues);
			string acquisitionDate = GetAcquisitionDate(imageValues);
			string acquisitionTime = GetAcquisitionTime(imageValues);
			// Called only for original images, and immediately before XfileWrite.
			if (imageValues != null && imageValues.IsOriginalImage) XfileMethods.XfileOriginalImageFollows();

			XfileMethods.XfileWrite(ref img, pitchValues.X, pitchValues.Y, _compression, GetImageType(imageValues), GetXfileRotation(imageValues), GetDexTeeth(imageValues),
				acquisitionDate, acquisitionTime, GetDescription(imageValues), DexMParams.EncodeMParams(imageValues), _filePath);
		}

		private void UpdateImageMetadataInFile(TwoDImageValues imageValues)
		{
			if (imageValues != null)
			{
				XfileMethods.XfileUpdateOriLux(_filePath, GetXfileRotation(imageValues), imageValues.Lx, imageValues.Ly, imageValues.Ux, imageValues.Uy, imageValues.Hue,
					imageValues.Sat);
				XfileMethods.XfileUpdateBlackWhite(_filePath, imageValues.ClearVuBlack, imageValues.ClearVuWhite);
				XfileMethods.XfileUpdateCrownPos(_filePath, imageValues.CrownPosition);

				// Notes are rewritten only when there are annotations, and the description is
				// passed along with them.
				if (!String.IsNullOrEmpty(imageValues.Annotations))
				{
					XfileMethods.XfileUpdateNotes(_filePath, GetDescription(imageValues), imageValues.Annotations);
				}
			}
		}

		private int GetCompression()
		{
			// Png maps to 0, Jpg to 6, and any other format returned by GetFormat to 2.
			switch (_filePath.GetFormat())
			{
				case FileFormat.Png:
					return 0;
				case FileFormat.Jpg:
					return 6;
				default:
					return 2;
			}
		}
	}
}
