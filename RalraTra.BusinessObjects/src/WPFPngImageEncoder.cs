/*
 * Saves a BitmapSource as a single-frame PNG into the stream given to the constructor, then closes
 * and disposes that stream once the save is done.
 */
using System.IO;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
	internal class WPFPngImageEncoder : IImageEncoder
	{
		private Stream _imageFile;

		public WPFPngImageEncoder(Stream imageFile)
		{
			_imageFile = imageFile;
			Encoder = new PngBitmapEncoder();
		}

		public BitmapEncoder Encoder { get; private set; }

		public void SaveFile(BitmapSource image, TwoDImageValues imageValues)
		{
			Encoder.Frames.Add(BitmapFrame.Create(image));
			using (_imageFile)
			{
				Encoder.Save(_imageFile);
				_imageFile.Close();
			}
		}
	}
}
