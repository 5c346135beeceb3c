// Stand-in for the imaging toolkit's image-processing commands (Leadtools.ImageProcessing and its
// .Color and .Core namespaces): each Run works on the pixels of the given RasterImage in place.
using System;

namespace Leadtools.ImageProcessing
{
    public enum ColorResolutionCommandMode
    {
        InPlace
    }

    /// <summary>
    /// Changes the bit depth: 8 or 16 bpp give gray, 24 or 32 bpp give BGR(A); colour turns into
    /// gray by its luminance.
    /// </summary>
    public class ColorResolutionCommand
    {
        public int BitsPerPixel { get; set; }

        public ColorResolutionCommandMode Mode { get; set; }

        public RasterByteOrder Order { get; set; }

        /// <summary>
        /// Order and Mode are never read, so the byte order follows from the depth alone: gray up
        /// to 16 bpp, BGR above. LEADTOOLS instead converts to the byte order set in Order.
        /// </summary>
        public void Run(RasterImage image)
        {
            Convert(image, BitsPerPixel, BitsPerPixel <= 16 ? RasterByteOrder.Gray : RasterByteOrder.Bgr);
        }

        internal static void Convert(RasterImage image, int bitsPerPixel, RasterByteOrder order)
        {
            RasterImage target = new RasterImage(image.Width, image.Height, bitsPerPixel, order);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    if (target.IsGray)
                    {
                        int level = image.GetLevel16(x, y);
                        target.SetSample(x, y, 0, bitsPerPixel == 16 ? level : level >> 8);
                        continue;
                    }
                    for (int c = 0; c < 3; c++)
                        target.SetSample(x, y, c, image.IsGray ? image.GetLevel16(x, y) >> 8 : image.GetSample(x, y, c));
                    if (target.Channels == 4)
                        target.SetSample(x, y, 3, image.Channels == 4 ? image.GetSample(x, y, 3) : 255);
                }
            image.TakeFrom(target);
        }
    }

    public class GrayscaleCommand
    {
        private readonly int _bitsPerPixel;

        public GrayscaleCommand(int bitsPerPixel)
        {
            _bitsPerPixel = bitsPerPixel;
        }

        public void Run(RasterImage image)
        {
            if (image.IsGray && image.BitsPerPixel == _bitsPerPixel) return;
            ColorResolutionCommand.Convert(image, _bitsPerPixel, RasterByteOrder.Gray);
        }
    }

    /// <summary>
    /// Resamples to a new size with bicubic (Catmull-Rom) interpolation of every channel.
    /// </summary>
    public class SizeCommand
    {
        private readonly int _width;
        private readonly int _height;

        /// <summary>
        /// The flags argument is ignored, so every resize here is bicubic. In LEADTOOLS the
        /// RasterSizeFlags choose the method, for example Resample for linear interpolation,
        /// Bicubic for bicubic, or none for plain pixel replication.
        /// </summary>
        public SizeCommand(int width, int height, RasterSizeFlags flags)
        {
            _width = width;
            _height = height;
        }

        public void Run(RasterImage image)
        {
            RasterImage target = new RasterImage(_width, _height, image.BitsPerPixel,
                image.IsGray ? RasterByteOrder.Gray : RasterByteOrder.Bgr);
            int[,] xs = Taps(image.Width, _width, out double[,] wx);
            int[,] ys = Taps(image.Height, _height, out double[,] wy);
            for (int y = 0; y < _height; y++)
                for (int x = 0; x < _width; x++)
                    for (int c = 0; c < image.Channels; c++)
                    {
                        double sum = 0;
                        for (int j = 0; j < 4; j++)
                            for (int i = 0; i < 4; i++)
                                sum += wy[y, j] * wx[x, i] * image.GetSample(xs[x, i], ys[y, j], c);
                        target.SetSample(x, y, c, (int)Math.Round(sum));
                    }
            image.TakeFrom(target);
        }

        /// <summary>Source indexes and weights of the four taps for each target position.</summary>
        private static int[,] Taps(int sourceSize, int targetSize, out double[,] weights)
        {
            int[,] taps = new int[targetSize, 4];
            weights = new double[targetSize, 4];
            for (int t = 0; t < targetSize; t++)
            {
                double s = (t + 0.5) * sourceSize / targetSize - 0.5;
                int s0 = (int)Math.Floor(s);
                double f = s - s0;
                for (int i = 0; i < 4; i++)
                {
                    taps[t, i] = Math.Min(sourceSize - 1, Math.Max(0, s0 - 1 + i));
                    double d = Math.Abs(f - (i - 1));
                    weights[t, i] = d < 1 ? 1.5 * d * d * d - 2.5 * d * d + 1
                        : d < 2 ? -0.5 * d * d * d + 2.5 * d * d - 4 * d + 2 : 0;
                }
            }
            return taps;
        }
    }
}

namespace Leadtools.ImageProcessing.Color
{
    public enum HistogramEqualizeType
    {
        Gray
    }

    /// <summary>
    /// Equalizes the gray-level histogram; a colour image maps each channel through the table built
    /// from its luminance.
    /// </summary>
    public class HistogramEqualizeCommand
    {
        public HistogramEqualizeType Type { get; set; }

        /// <summary>
        /// Type is never read, so a colour image is always equalized through the luminance table.
        /// In LEADTOOLS, Type selects the colour space (such as RGB, YUV or gray) in which the
        /// histogram is equalized.
        /// </summary>
        public void Run(RasterImage image)
        {
            int max = image.IsGray ? image.MaxValue : 255;
            long[] cdf = new long[max + 1];
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    cdf[image.IsGray ? image.GetSample(x, y, 0) : image.GetLevel16(x, y) >> 8]++;
            for (int i = 1; i <= max; i++) cdf[i] += cdf[i - 1];
            long total = cdf[max];
            long first = 0;
            foreach (long count in cdf)
                if (count > 0) { first = count; break; }
            if (total == first) return;
            int[] map = new int[max + 1];
            for (int i = 0; i <= max; i++)
                map[i] = (int)(Math.Max(0, cdf[i] - first) * max / (total - first));
            int channels = Math.Min(image.Channels, 3);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    for (int c = 0; c < channels; c++)
                        image.SetSample(x, y, c, map[image.GetSample(x, y, c)]);
        }
    }
}

namespace Leadtools.ImageProcessing.Core
{
    [Flags]
    public enum MultiscaleEnhancementCommandFlags
    {
        Sigmoid = 1
    }

    public enum MultiscaleEnhancementCommandType
    {
        Gaussian
    }

    /// <summary>
    /// Stand-in for the multiscale enhancement: a plain linear contrast stretch of the sample range
    /// to the full range. The tuning values are kept but do not change the result.
    /// </summary>
    public class MultiscaleEnhancementCommand
    {
        public int Contrast { get; set; }

        public int EdgeCoefficient { get; set; }

        public int EdgeLevels { get; set; }

        public MultiscaleEnhancementCommandFlags Flags { get; set; }

        public int LatitudeCoefficient { get; set; }

        public int LatitudeLevels { get; set; }

        public MultiscaleEnhancementCommandType Type { get; set; }

        public void Run(RasterImage image)
        {
            int channels = Math.Min(image.Channels, 3);
            int low = image.MaxValue, high = 0;
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    for (int c = 0; c < channels; c++)
                    {
                        int v = image.GetSample(x, y, c);
                        if (v < low) low = v;
                        if (v > high) high = v;
                    }
            if (high <= low) return;
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    for (int c = 0; c < channels; c++)
                        image.SetSample(x, y, c, (int)((long)(image.GetSample(x, y, c) - low) * image.MaxValue / (high - low)));
        }
    }
}
