/*
 * Decodes a stored image into a WPF bitmap and its TwoDImageValues, and can be disposed.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
  public interface IImageDecoder : IDisposable
  {
    BitmapSource LoadImage();
    TwoDImageValues LoadImageValues();
  }
}
