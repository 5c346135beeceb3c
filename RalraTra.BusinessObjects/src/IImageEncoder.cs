/*
 * Writes a WPF bitmap together with its TwoDImageValues to the encoder's output.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    public interface IImageEncoder
    {
        void SaveFile(BitmapSource image, TwoDImageValues imageValues);
    }
}
