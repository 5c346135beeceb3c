/*
 * Pixel-level operations on System.Drawing bitmaps. The bitmap methods lock their images with
 * LockBits in a fixed pixel format, walk each row through pointers from the nested BGR and BGRA
 * structs, and unlock the images at the end. In the masked operations, the blue byte of a 24-bit
 * mask selects pixels. The two-image operations first pass the second image through ResizeBitmap,
 * which stretches, rotates and centres a copy on a gray canvas of the first image's size; they
 * then combine both images byte by byte using a shared weight formula. WarpImage maps each
 * destination pixel back through TransformFunc and a perspective divide, then resamples three
 * planes bilinearly via BlendColors4W16IP.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using static RalraTra.Unified_Core.DIOViewer;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core
{
    /// <summary>
    /// Class with different static raster bitmap operations
    /// </summary>
    public static class RasterOperations
    {
        #region Blending operations

        /// <summary>
        /// Image-blend operation for pixel raster clone tool
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="dst">Destination image</param>
        /// <param name="mask">Blend mask</param>
        /// <param name="pct">Blend alpha</param>
        public static unsafe void Blend(
	          	Bitmap src,
				Bitmap dst,
				Bitmap mask,
				float pct
			)
        {
			// For each pixel whose mask blue byte is 255, mixes the average of its eight
			// neighbours with the pixel itself: pct is the share of the neighbour average and 1 -
			// pct the share of the original. Source, destination and mask are all locked with the
			// source's rectangle, so the other two must be at least that size.
			Rectangle	rectange = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData	srcData = src.LockBits (rectange, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData	dstData = dst.LockBits (rectange, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			BitmapData	maskData = mask.LockBits (rectange, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			float		pixelValB, pixelValG, pixelValR;

			// Rows and columns start at 1 and stop one short of the edge, so the 3x3 neighbourhood
			// read at x-1 and x+1 through p0, p1 and p2 never leaves the buffer. As a result, the
			// one-pixel border of dst is never written.
			for (int y = 1; y < rectange.Height - 1; y++)
			{
				// p0, p1 and p2 point at the rows above, at and below y. Only B, G and R are
				// written, never the destination alpha.
				BGRA*	p0 = BGRA.GetDataAtPoint (srcData, 0, y - 1);
				BGRA*	p1 = BGRA.GetDataAtPoint (srcData, 0, y);
				BGRA*	p2 = BGRA.GetDataAtPoint (srcData, 0, y + 1);
				BGRA*	q = BGRA.GetDataAtPoint (dstData, 0, y);
				BGR*	m = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = 1; x < rectange.Width - 1; x++)
				{
					// Only fully selected mask pixels change. Any other mask value, including
					// partial values such as 128, leaves the destination pixel untouched.
					if (m[x].B == 255)
					{
						pixelValB = pixelValG = pixelValR = 0;
						// The centre pixel p1[x] is left out of the sum, so it has eight terms,
						// and dividing by 8 below gives the neighbour mean.
						pixelValB = p0[x-1].B + p0[x].B + p0[x+1].B + p1[x-1].B + p1[x+1].B 
									+ p2[x-1].B + p2[x].B + p2[x+1].B;
						pixelValG = p0[x-1].G + p0[x].G + p0[x+1].G + p1[x-1].G + p1[x+1].G 
									+ p2[x-1].G + p2[x].G + p2[x+1].G;
						pixelValR = p0[x-1].R + p0[x].R + p0[x+1].R + p1[x-1].R + p1[x+1].R 
									+ p2[x-1].R + p2[x].R + p2[x+1].R;
						pixelValB /= 8;	pixelValG /= 8;	pixelValR /= 8;
						// Worked example: neighbours all 100, centre 200 and pct 0.25 give 100 *
						// 0.25 + 200 * 0.75 = 175. With pct between 0 and 1, the result stays
						// within 0..255, so the byte cast after rounding does not wrap.
						pixelValB *= pct;	pixelValG *= pct;	pixelValR *= pct;
						pixelValB += p1[x].B * (1.0f - pct);
						pixelValG += p1[x].G * (1.0f - pct);
						pixelValR += p1[x].R * (1.0f - pct);
						// Math.Round rounds halves to the nearest even number by default, so an
						// exact 2.5 becomes 2 and 3.5 becomes 4.
						q[x].B = (byte) Math.Round(pixelValB);
						q[x].G = (byte) Math.Round(pixelValG);
						q[x].R = (byte) Math.Round(pixelValR);
					}
				}
			}

			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
			mask.UnlockBits (maskData);
		}

        #endregion

        #region Cloning operations

        /// <summary>
        /// Image-clone operation for pixel raster clone tool
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="dst">Destination image</param>
        /// <param name="mask">Blend mask</param>
        public static unsafe void Clone(Bitmap src, Bitmap dst, Bitmap mask, System.Drawing.Size offset )
        {

			// Copies B, G and R from src, shifted by offset, into dst wherever the mask's blue
			// byte is 255. The destination pixel (x, y) takes the source pixel (x - offset.Width,
			// y - offset.Height), while the mask is read at destination coordinates.
			Rectangle	rectange = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData	srcData = src.LockBits (rectange, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData	dstData = dst.LockBits (rectange, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			BitmapData	maskData = mask.LockBits (rectange, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			// These bounds clip the destination loop so that the source column x - offset.Width
			// stays inside the image. For example, width 100 with offset.Width 5 gives x = 5..99,
			// reading source columns 0..94; offset.Width -3 gives x = 0..96, reading source
			// columns 3..99.
			int minOnScreenX = Math.Max(0, offset.Width);
			int maxOnScreenX = offset.Width < 0 ? ( rectange.Width + offset.Width ) : rectange.Width;


			// Rows are clipped the same way: the mask and destination rows use y, and the source
			// row uses y - offset.Height.
			int minOnScreenY = Math.Max(0, offset.Height);
			int maxOnScreenY = offset.Height < 0 ? ( rectange.Height + offset.Height ) : rectange.Height;


			for (int y = minOnScreenY ; y < maxOnScreenY ; y++)
			{
				BGRA*	p = BGRA.GetDataAtPoint (srcData, 0, y - offset.Height );
				BGRA*	q = BGRA.GetDataAtPoint (dstData, 0, y);
				BGR*	m = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = minOnScreenX ; x < maxOnScreenX ; x++)
				{
					// Alpha is not copied. Mask values other than 255 leave the destination pixel
					// as it was.
					if (m[x].B == 255)
					{
						q[x].B = p[(x- offset.Width)].B;
						q[x].G = p[(x- offset.Width)].G;
						q[x].R = p[(x- offset.Width)].R;
					}
				}
			}

			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
			mask.UnlockBits (maskData);
		}

        #endregion

        #region Whitening operations

        /// <summary>
        /// Adjusts color value for white-balancing operation
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="dst">Destination image</param>
        /// <param name="values">White-balancing component correction components</param>
        public static unsafe void Whiten(
			Bitmap	src,
			Bitmap	dst,
			WhitenValues values )
        {
			// Each channel offset is a weighted sum of the values. The multiply-then-divide by 100
			// is integer arithmetic and truncates toward zero. Example: WhitePlusBlueValue 30 with
			// everything else 0 gives bValue 39, gValue 30 and rValue 30;
			// WhitePluseBlueMinusRedValue 30 alone gives 33, 30 and 27.
			int bValue = values.WhiteValue + ( values.WhitePlusBlueValue * 133 / 100 ) + ( values.WhitePluseBlueMinusRedValue * 110 / 100 ) + values.BlueValue;
			int gValue = values.WhiteValue + ( values.WhitePlusBlueValue ) + ( values.WhitePluseBlueMinusRedValue ) + values.YellowValue;
			int rValue = values.WhiteValue + ( values.WhitePlusBlueValue ) + ( values.WhitePluseBlueMinusRedValue * 90 / 100 ) + values.RedValue + values.YellowValue;

			Rectangle	 r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData	 s = src.LockBits (r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData	 d = dst.LockBits (r, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			// Every pixel of src is visited, and dst is locked with the same rectangle, so dst
			// must be at least src's size.
			for (int y = 0 ; y < r.Height ; y++)
			{
				BGRA*	p = BGRA.GetDataAtPoint(s, 0, y);
				BGRA*	q = BGRA.GetDataAtPoint(d, 0, y);
				for (int x = 0 ; x < r.Width ; x++)
				{
					// The offset is added in int, so a negative or large sum is clamped to 0..255
					// before the byte cast: 250 + 39 becomes 255, and 10 - 20 becomes 0. Alpha is
					// not written.
					q[x].B = (byte) Math.Max (0, Math.Min (255, p[x].B + bValue ));
					q[x].G = (byte) Math.Max (0, Math.Min (255, p[x].G + gValue ));
					q[x].R = (byte) Math.Max (0, Math.Min (255, p[x].R + rValue ));
				}
			}
			src.UnlockBits (s);
			dst.UnlockBits (d);
		}

        #endregion

        #region Device image operations

        /// <summary>
        /// Inverts 24-bit RGB intraoral image
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="dst">Destination image</param>
        public static unsafe void InvertImage(Bitmap src, Bitmap dst)
        {
			// Reads 24-bit src and writes the complement 255 - v of each colour channel into
			// 32-bit dst, so 30 becomes 225. Both bitmaps are locked with src's size, and dst
			// alpha is not written.
			Rectangle r = new Rectangle(0, 0, src.Width, src.Height);
			BitmapData sData = src.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			BitmapData dData = dst.LockBits(r, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0; y < r.Height; y++)
			{
				BGR* p = BGR.GetDataAtPoint(sData, 0, y);
				BGRA* q = BGRA.GetDataAtPoint(dData, 0, y);
				for (int x = 0; x < r.Width; x++)
				{
					q[x].B = (byte)(255 - p[x].B);
					q[x].G = (byte)(255 - p[x].G);
					q[x].R = (byte)(255 - p[x].R);
				}
			}

			src.UnlockBits(sData);
			dst.UnlockBits(dData);
		}


        /// <summary>
        /// Subtraction operation for 24-bit RGB intraoral image subtraction
        /// </summary>
        /// <param name="firstImage">Source image</param>
        /// <param name="secondImage">Source image</param>
        /// <param name="destImage">Destination image</param>
        /// <param name="offset">Offset of second image</param>
        /// <param name="stretch">Stretch of second image</param>
        /// <param name="rotAngle">Rotation of second image</param>
        /// <param name="weight">Weight of subtraction</param>
		public static unsafe void Subtraction(
				System.Drawing.Bitmap firstImage,
				System.Drawing.Bitmap secondImage,
				out System.Drawing.Bitmap destImage,
				System.Drawing.Size offset,
				System.Drawing.Size stretch,
				float rotAngle,
				int weight
			)
			{
			// Only 24-bit inputs are accepted because the loop below walks raw bytes and treats
			// every byte of a row the same way.
			if (firstImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
				{ throw new System.ArgumentException(); }
			if (secondImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
				{ throw new System.ArgumentException(); }

			// image subtraction formula: destB = ( B1*b - B2*c ) / 256 + d
			//    if weight <= 256 (default):  b = weight,           c = 256,               d = ( 192 - (weight/4) )
			//    if weight >  256:            b = 256,              c = ((256*2)-weight),   d = (64+(c/4))
			//      B1    = first image B pixel
			//      B2    = second image B pixel
			//      step "d" tends to make the image a little more grey

			int total = 256, b, c, d;
			// Worked values: weight 256 gives b 256, c 256 and d 128, so equal pixels produce
			// mid-gray 128. Weight 128 gives b 128, c 256 and d 160. Weight 384 gives b 256, c 128
			// and d 96. A weight of 512 drives c to 0, and weights above 512 make c negative,
			// which adds the second image instead of subtracting it.
			if (weight <= total)
			{
				b = weight;
				c = total;
				d = 192 - (b / 4);
			}
			else
			{
				b = total;
				c = ((total * 2) - weight);
				d = 64 + (c / 4);
			}

			// size source bitmap (2) to dimensions of destination (1) + resize additions
			ResizeBitmap(ref secondImage, new System.Drawing.Rectangle(System.Drawing.Point.Empty, firstImage.Size), offset, stretch, rotAngle);

			// ResizeBitmap has replaced the local secondImage with a new 24-bit bitmap of
			// firstImage's size. Both inputs and the new output therefore share width and pixel
			// format, and so the same row layout.
			destImage = new System.Drawing.Bitmap(firstImage.Width, firstImage.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, firstImage.Width, firstImage.Height);
			System.Drawing.Imaging.BitmapData s1 = firstImage.LockBits(r, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			System.Drawing.Rectangle r2 = new System.Drawing.Rectangle(0, 0, secondImage.Width, secondImage.Height);
			System.Drawing.Imaging.BitmapData s2 = secondImage.LockBits(r2, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			System.Drawing.Imaging.BitmapData d1 = destImage.LockBits(r, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			// The inner loop runs over the whole stride in bytes, so B, G, R and any row padding
			// are combined by the same formula. With weight 256, a first byte of 200 and a second
			// byte of 150 give 200 - 150 + 128 = 178; results are clamped to 0..255.
			for (int y = 0; y < r.Height; y++)
				{
				byte*	ptr1 = (byte*) s1.Scan0 + y * s1.Stride;
				byte*	ptr2 = (byte*) s2.Scan0 + y * s2.Stride;
				byte*	ptr3 = (byte*) d1.Scan0 + y * d1.Stride;
				for (int x = 0; x < s1.Stride; x++)
					{ ptr3[x] = (byte) System.Math.Max (0, System.Math.Min (255, ( ptr1[x] * b / 256 ) - ( ptr2[x] * c / 256 ) + d)); }
				}

			// destImage is a new bitmap handed out through the out parameter, and the caller is
			// responsible for disposing it.
			firstImage.UnlockBits(s1);
			secondImage.UnlockBits(s2);
			destImage.UnlockBits(d1);
		}


        /// <summary>
        /// Overlay operation for 24-bit RGB intraoral colored gray-scale image creation
        /// </summary>
        /// <param name="firstImage">Source image</param>
        /// <param name="secondImage">Source image</param>
        /// <param name="destImage">Destination image</param>
        /// <param name="offset">Offset of second image</param>
        /// <param name="stretch">Stretch of second image</param>
        /// <param name="rotAngle">Rotation of second image</param>
        /// <param name="weight">Weight of subtraction</param>
		public static unsafe void CreateColoredAddtion(
				Bitmap firstImage,
				Bitmap secondImage,
				out Bitmap destImage,
				Size offset,
				Size stretch,
				float rotAngle,
				int weight
			)
			{
			// The same 24-bit requirement as Subtraction applies, and the b and c weights follow
			// the same formula.
			if (firstImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb) { throw new System.ArgumentException(); }
			if (secondImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb) { throw new System.ArgumentException(); }

			//    if weight <= 256 (default):  b = weight,           c = 256,               d = ( 192 - (weight/4) )
			//    if weight >  256:            b = 256,              c = ((256*2)-weight),   d = (64+(c/4))

			int total = 256, b, c, d;

			// Weight 256 gives b = c = 256. Weight 128 gives b 128 and c 256, and weight 384 gives
			// b 256 and c 128, so the weight shifts brightness between the two images' colours.
			if (weight <= total)
			{
				b = weight;
				c = total;
				d = 192 - (weight / 4);
			}
			else
			{
				b = total;
				c = ((total * 2) - weight);
				d = 64 + (c / 4);
			}

			// RGB 
			RasterOperations.BGR blueScheme;
			RasterOperations.BGR greenScheme;

			// blueScheme turns the first image into red plus blue (magenta), and greenScheme turns
			// the second into green. At weight 256, (255 * 256) / 256 = 255; at weight 128, the
			// magenta factor is (255 * 128) / 256 = 127.
			blueScheme.R = (byte)((255 * b) / 256);
			blueScheme.G = (byte)(0);
			blueScheme.B = (byte)((255 * b) / 256);

			greenScheme.R = (byte)(0);
			greenScheme.G = (byte)((255 * c) / 256);
			greenScheme.B = (byte)(0);


			// size source bitmap (2) to dimensions of destination (1) + resize additions

			ResizeBitmap(ref secondImage, new Rectangle(Point.Empty, firstImage.Size), offset, stretch, rotAngle);

			// The output is a new 24-bit bitmap of the first image's size, owned by the caller.
			destImage = new Bitmap(firstImage.Width, firstImage.Height, PixelFormat.Format24bppRgb);

			Rectangle firstAll = new Rectangle(0, 0, firstImage.Width, firstImage.Height);
			System.Drawing.Imaging.BitmapData firstData = firstImage.LockBits(firstAll, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			Rectangle secondAll = new Rectangle(0, 0, secondImage.Width, secondImage.Height);
			System.Drawing.Imaging.BitmapData secondData = secondImage.LockBits(secondAll, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			System.Drawing.Imaging.BitmapData destData = destImage.LockBits(firstAll, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			// create compare array
			int ptrBuffersize = secondData.Stride * secondData.Height;
			byte[] compareImageBytes = new byte[ptrBuffersize];
			System.Runtime.InteropServices.Marshal.Copy(secondData.Scan0, compareImageBytes, 0, ptrBuffersize);

			// Both images now have the same size and format, so one row offset per image is enough
			// to address them.
			for (int y = 0; y < firstData.Height; y++)
			{
				byte*	pDst = (byte*) destData.Scan0 + y * destData.Stride;
				byte*	pSrc1 = (byte*) firstData.Scan0 + y * firstData.Stride;
				byte*	pScr2 = (byte*) secondData.Scan0 + y * secondData.Stride;


				// Each step covers one 3-byte pixel, but only pSrc1[col] and pScr2[col] (the blue
				// byte of each source pixel) feed all three output channels, so the inputs are
				// treated as gray. At weight 256, first 200 and second 100 give B = 200 * 255 /
				// 256 = 199, G = 100 * 255 / 256 = 99 and R = 199. For weights from 0 to 512, each
				// output channel has one nonzero term of at most 254.
				for (int col = 0; col < firstData.Stride - 3; col += 3)
				{
					// normal pixel addition 
					pDst[col] = (byte) ((( pSrc1[col] * blueScheme.B / 256) + ( pScr2[col] * greenScheme.B / 256)));
					pDst[col + 1] = (byte) (( pSrc1[col] * blueScheme.G / 256) + ( pScr2[col] * greenScheme.G / 256));
					pDst[col + 2] = (byte) (( pSrc1[col] * blueScheme.R / 256) + ( pScr2[col] * greenScheme.R / 256));
				}
			}

			firstImage.UnlockBits(firstData);
			secondImage.UnlockBits(secondData);
			destImage.UnlockBits(destData);
		}


		/// <summary>
		/// Builds a red-green image. After ResizeBitmap aligns the second image to the first, the
		/// first image's blue byte drives the red channel and the second's drives green, with
		/// weight shifting their strength as in CreateColoredAddtion. Inputs must be 24-bit, and a
		/// new 24-bit bitmap is returned through destImage.
		/// </summary>
		public static unsafe void CreateRedGreenStereo(
				Bitmap firstImage,
				Bitmap secondImage,
				out Bitmap destImage,
				Size offset,
				Size stretch,
				float rotAngle,
				int weight
			)
		{
			if (firstImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb) { throw new System.ArgumentException(); }
			if (secondImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb) { throw new System.ArgumentException(); }

			// size source bitmap (2) to dimensions of destination (1) + resize additions
			ResizeBitmap(ref secondImage, new Rectangle(Point.Empty, firstImage.Size), offset, stretch, rotAngle);

			destImage = new Bitmap(firstImage.Width, firstImage.Height, PixelFormat.Format24bppRgb);

			//    if weight <= 256 (default):  b = weight,           c = 256,               d = ( 192 - (weight/4) )
			//    if weight >  256:            b = 256,              c = ((256*2)-weight),   d = (64+(c/4))

			int total = 256, b, c, d;

			if (weight <= total)
			{
				b = weight;
				c = total;
				d = 192 - (weight / 4);
			}
			else
			{
				b = total;
				c = ((total * 2) - weight);
				d = 64 + (c / 4);
			}

			// RGB 
			RasterOperations.BGR redScheme;
			RasterOperations.BGR greenScheme;

			// At weight 256 both factors are 255. At weight 384 red stays 255 and green drops to
			// (255 * 128) / 256 = 127, dimming the second image.
			redScheme.R = (byte)((255 * b) / 256);
			redScheme.G = (byte)(0);
			redScheme.B = (byte)(0);


			greenScheme.R = (byte)(0);
			greenScheme.G = (byte)((255 * c) / 256);
			greenScheme.B = (byte)(0);



			Rectangle firstWhole = new Rectangle(0, 0, firstImage.Width, firstImage.Height);
			System.Drawing.Imaging.BitmapData firstData = firstImage.LockBits(firstWhole,
							System.Drawing.Imaging.ImageLockMode.ReadOnly, 
							System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			Rectangle secondWhole = new Rectangle(0, 0, secondImage.Width, secondImage.Height);
			System.Drawing.Imaging.BitmapData secondData = secondImage.LockBits(secondWhole, 
							System.Drawing.Imaging.ImageLockMode.ReadOnly,
							System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			System.Drawing.Imaging.BitmapData destData = destImage.LockBits(firstWhole, 
							System.Drawing.Imaging.ImageLockMode.WriteOnly, 
							System.Drawing.Imaging.PixelFormat.Format24bppRgb);


			for (int y = 0; y < firstData.Height; y++)
			{
				byte* pDst = (byte*)destData.Scan0 + y * destData.Stride;
				byte* pSrc1 = (byte*)firstData.Scan0 + y * firstData.Stride;
				byte* pScr2 = (byte*)secondData.Scan0 + y * secondData.Stride;
				
				// As in CreateColoredAddtion, each 3-byte step reads only the blue byte of both
				// sources. Both schemes have B = 0, so the blue output is 0; first 200 and second
				// 100 at weight 256 give (B, G, R) = (0, 99, 199).
				for (int col = 0; col < firstData.Stride - 3; col += 3)
				{
					// normal pixel addition 
					pDst[col] = (byte)((pSrc1[col] * redScheme.B / 256) + (pScr2[col] * greenScheme.B / 256) );
					pDst[col + 1] = (byte)((pSrc1[col] * redScheme.G / 256) + (pScr2[col] * greenScheme.G / 256) );
					pDst[col + 2] = (byte)((pSrc1[col] * redScheme.R / 256) + (pScr2[col] * greenScheme.R / 256) );
				}
			}


			firstImage.UnlockBits(firstData);
			secondImage.UnlockBits(secondData);
			destImage.UnlockBits(destData);
		}

        /// <summary>
        /// Object warp operation for 32-bit RGBA intraoral object warp
        /// </summary>
        /// <param name="objectSrc">Source object image</param>
        /// <param name="objectDst">Destination object image</param>
        /// <param name="maskSrc">Source mask</param>
        /// <param name="maskDst">Destination mask</param>
        /// <param name="clipMaskSrc">Source clip mask</param>
        /// <param name="clipMaskDst">Destination clip mask</param>
        /// <param name="rollDirection">Roll direction</param>
        /// <param name="rollAmount">Roll amount</param>
        /// <param name="rotate3DMode">Rotation anchor</param>
		public static unsafe void WarpImage(
				Bitmap objectSrc, Bitmap objectDst, 
				Bitmap maskSrc, Bitmap maskDst, 
				Bitmap clipMaskSrc, Bitmap clipMaskDst, 
				double rollDirection,
				double rollAmount,
				Rotate3DModes rotate3DMode
			)
        {
			// All six bitmaps must share one size, because each is locked with the destination's
			// rectangle and sampled at coordinates derived from it.
			if (objectSrc.Size != objectDst.Size || maskSrc.Size != maskDst.Size || clipMaskSrc.Size != clipMaskDst.Size || objectSrc.Size != maskSrc.Size || maskSrc.Size != clipMaskSrc.Size)
                throw new Exception( Resources.StringInvalidSourceAndDestinationInWarpImage );

			// IEEERemainder reduces an angle to the range -180..180 degrees before the conversion
			// to radians; for example, a rollDirection of 450 becomes 90, giving pi/2 for
			// preRotateZ.
			double rollDirectionRads = Math.IEEERemainder(0, 360.0) * Math.PI / 180;
            double rollAmountNorm = Math.IEEERemainder(rollDirection, 360.0) * Math.PI / 180;
            double angleNorm = Math.IEEERemainder(rollAmount, 360.0);
            // IEEERemainder yields NaN when rollDirection is NaN or infinite. Both derived angles
            // are then reset to 0, so no rotation or tilt is applied.
            if (Double.IsNaN(rollAmountNorm))
            {
                Debug.WriteLine("angle IsNaN!!!");
                rollAmountNorm = 0;
                angleNorm = 0;
            }
            float preRotateZ = (float)rollAmountNorm;
			float postRotateZ = (float) (-rollAmountNorm - rollDirectionRads);
			// tilt = asin(angle / 90), so 45 gives asin(0.5), about 0.524 rad (30 degrees), and 90
			// gives pi/2. The reduced angle must stay within ±90 for Math.Asin to return a number.
			float tilt = (float)Math.Asin(angleNorm / 90);
			
			float x0, y0, z0;
			// TransformFunc is linear in its x and y inputs. Mapping (0,0), (1,0) and (0,1) and
			// subtracting the origin therefore yields the 3-D step per destination column (x1, y1,
			// z1) and per destination row (x2, y2, z2). The loop below moves through the plane by
			// adding these steps instead of calling TransformFunc for every pixel.
			TransformFunc(preRotateZ, postRotateZ, tilt, 0, 0, out x0, out y0, out z0);
			
			float x1, y1, z1;
			TransformFunc(preRotateZ, postRotateZ, tilt, 1, 0, out x1, out y1, out z1);
			x1 -= x0; y1 -= y0; z1 -= z0;

			float x2, y2, z2;
			TransformFunc(preRotateZ, postRotateZ, tilt, 0, 1, out x2, out y2, out z2);

			x2 -= x0; y2 -= y0; z2 -= z0;

			Rectangle canvasSize = new Rectangle(0, 0, objectDst.Width, objectDst.Height);
			Rectangle objectSize = new Rectangle(0, 0, objectSrc.Width, objectSrc.Height);
			int objectSizeX = objectSize.Width - 1;
			int objectSizeY = objectSize.Height - 1;

			// fLength is half the destination diagonal and serves as the viewer distance in the
			// perspective divide below; a 300x400 destination gives 0.5 * 500 = 250.
			float fLength = 0.5f * (float)Math.Sqrt(objectDst.Width * objectDst.Width + objectDst.Height * objectDst.Height);

			float rx, ry, offsetx, offsety;
			// rx and ry place the projected origin in source coordinates, while offsetx and
			// offsety move the zero point of the destination grid, so the tilt pivots around the
			// chosen edge. Rotate3DN pins the bottom row to source row Height, Rotate3DS the top
			// row, Rotate3DE the left column and Rotate3DW the right column; Rotate3DCenter or any
			// other value pivots on the centre.
			switch (rotate3DMode)
			{
				case Rotate3DModes.Rotate3DN:
					rx = objectDst.Width / 2f;
					ry = objectDst.Height;
					offsetx = 0;
					offsety = objectDst.Height / 2f;
					break;
				case Rotate3DModes.Rotate3DS:
					rx = objectDst.Width / 2f;
					ry = 0;
					offsetx = 0;
					offsety = -objectDst.Height / 2f;
					break;
				case Rotate3DModes.Rotate3DE:
					rx = 0;
					ry = objectDst.Height / 2f;
					offsetx = -objectDst.Width / 2f;
					offsety = 0;
					break;
				case Rotate3DModes.Rotate3DW:
					rx = objectDst.Width;
					ry = objectDst.Height / 2f;
					offsetx = objectDst.Width / 2f;
					offsety = 0;
					break;
				case Rotate3DModes.Rotate3DCenter:
				default:
					rx = objectDst.Width / 2f;
					ry = objectDst.Height / 2f;
					offsetx = 0;
					offsety = 0;
					break;
			}


			// Every plane is locked with canvasSize, the destination rectangle, which the size
			// check above makes valid for the sources too. Object planes are 32-bit and masks are
			// 24-bit.
			System.Drawing.Imaging.BitmapData objectSrcData = 
							objectSrc.LockBits(canvasSize, 
							System.Drawing.Imaging.ImageLockMode.ReadOnly, 
							System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			System.Drawing.Imaging.BitmapData objectDstData = 
							objectDst.LockBits(canvasSize, 
							System.Drawing.Imaging.ImageLockMode.WriteOnly,
							System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			System.Drawing.Imaging.BitmapData maskSrcData = 
							maskSrc.LockBits(canvasSize, 
							System.Drawing.Imaging.ImageLockMode.ReadOnly, 
							System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			System.Drawing.Imaging.BitmapData maskDstData = 
							maskDst.LockBits(canvasSize, 
							System.Drawing.Imaging.ImageLockMode.WriteOnly,
							System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			System.Drawing.Imaging.BitmapData clipMaskSrcData = 
							clipMaskSrc.LockBits(canvasSize, 
							System.Drawing.Imaging.ImageLockMode.ReadOnly, 
							System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			System.Drawing.Imaging.BitmapData clipMaskDstData = 
			clipMaskDst.LockBits(canvasSize, 
			System.Drawing.Imaging.ImageLockMode.WriteOnly,
			System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			Rectangle destBounds = canvasSize;
			// Starting vector for the top-left destination pixel: its offset from the pivot, (Left
			// - offsetx - W/2, Top - offsety - H/2), multiplied by the column and row steps. For
			// Rotate3DCenter on a 200-wide canvas, the first column lies -100 column steps from
			// the pivot.
			float xLast = x0 + (destBounds.Left - offsetx - objectDst.Width / 2f) * x1;
			float yLast = y0 + (destBounds.Left - offsetx - objectDst.Width / 2f) * y1;
			float zLast = z0 + (destBounds.Left - offsetx - objectDst.Width / 2f) * z1;
			xLast += (destBounds.Top - offsety - objectDst.Height / 2f) * x2;
			yLast += (destBounds.Top - offsety - objectDst.Height / 2f) * y2;
			zLast += (destBounds.Top - offsety - objectDst.Height / 2f) * z2;

			for (int y = destBounds.Top; y < destBounds.Bottom; y++)
			{
				BGRA*	pObjSrc = BGRA.GetDataAtPoint (objectSrcData, destBounds.Left, y);
				BGRA*	pObjDst = BGRA.GetDataAtPoint (objectDstData, destBounds.Left, y);
				BGR*	pMaskSrc = BGR.GetDataAtPoint (maskSrcData, destBounds.Left, y);
				BGR*	pMaskDst = BGR.GetDataAtPoint (maskDstData, destBounds.Left, y);
				BGR*	pClipMaskSrc = BGR.GetDataAtPoint (clipMaskSrcData, destBounds.Left, y);
				BGR*	pClipMaskDst = BGR.GetDataAtPoint (clipMaskDstData, destBounds.Left, y);
				// xTmp, yTmp and zTmp advance by one column step per pixel and restart from xLast,
				// yLast and zLast at each row; those in turn advance by one row step.
				float xTmp = xLast, yTmp = yLast, zTmp = zLast;
				for (int x = destBounds.Left; x < destBounds.Right ; x++)
				{	
					// Points at or behind the viewer plane (z <= -fLength) would make the divisor
					// fLength + z zero or negative, so they are written black instead.
					if (zTmp > -fLength)
					{
						// Perspective divide: with fLength 250, z = -125 gives scale 2 (nearer,
						// magnified) and z = 250 gives 0.5. Adding rx and ry then moves the result
						// into source pixel coordinates.
						float popupScale = fLength / (fLength + zTmp);
						float popupX = (xTmp * popupScale) + rx;
						float popupY = (yTmp * popupScale) + ry;
						// The accepted range -1..Width and -1..Height lets samples just outside
						// the image still be interpolated by wrapping to the opposite edge, as
						// handled below.
						if (
							popupX >= -1 && popupY >= -1 &&
							popupX <= objectSrc.Width && popupY <= objectSrc.Height
							)
						{
							// Bilinear weights in 8-bit fixed point: popupX 10.25 gives xi 10, wxi
							// 64 and iwxi 192; popupY 5.5 gives yi 5, wyi 128 and iwyi 128. Then
							// w1 = 24576, w2 = 8192, w3 = 24576 and w4 = 8192. Since each weight
							// pair sums to 256, the four products sum to 65536, as
							// BlendColors4W16IP requires.
							int xi = (int) Math.Floor (popupX);
							uint wxi = (uint) (256 * (popupX - xi));
							uint iwxi = 256 - wxi;
							int yi = (int) Math.Floor (popupY);
							uint wyi = (uint) (256 * (popupY - yi));
							uint iwyi = 256 - wyi;
							uint w1 = iwxi * iwyi;
							uint w2 = wxi * iwyi;
							uint w3 = iwxi * wyi;
							uint w4 = wxi * wyi;
							uint wx1 = 0, wy1 = 0, wx2 = 0, wy2 = 0;
							int xi1 = xi, xi2, yi1 = yi, yi2;
							// Because popupX is at least -1, xi ranges from -1 to Width. An index
							// of -1 wraps to (0 % Width) + Width - 1, the last column, and an
							// index equal to Width wraps to 0, the first column; rows wrap the
							// same way.
							if (xi1 < 0)
							{
								xi1 = (xi1 + 1) % objectSrc.Width + objectSizeX;
							}
							else if (xi1 > objectSizeX)
							{
								xi1 = xi1 % objectSrc.Width;
							}
							else
							{
								wx1 = 0xffffff;
							}
							if (yi1 < 0)
							{
								yi1 = (yi1 + 1) % objectSrc.Height + objectSizeY;
							}
							else if (yi1 > objectSizeY)
							{
								yi1 = yi1 % objectSrc.Height;
							}
							else
							{
								wy1 = 0xffffff;
							}
							// The right-hand neighbour of the last column is column 0, so a sample
							// between the last and first columns blends across the wrap; otherwise
							// the neighbour is simply the next column. Rows are handled the same
							// way below.
							if (xi1 == objectSizeX)
							{
								xi2 = 0;
								wx2 = (xi == -1 ? unchecked((uint)(-1)) : (uint) 0);
							}
							else
							{
								xi2 = xi1 + 1;
								wx2 = wx1 & 0xffffff;
							}
							if (yi1 == objectSizeY)
							{
								yi2 = 0;
								wy2 = (yi == -1 ? unchecked((uint)(-1)) : (uint) 0);
							}
							else
							{
								yi2 = yi1 + 1;
								wy2 = wy1 & 0xffffff;
							}
							uint wx = (wx1 & wy1);
							uint wy = (wx2 & wy1);
							uint wz = (wx1 & wy2);
							uint ww = (wx2 & wy2);
							// Four neighbours are read from each source plane at (xi1,yi1),
							// (xi2,yi1), (xi1,yi2) and (xi2,yi2), matching w1..w4 in that order.
							// Object, mask and clip mask are thus resampled identically.
							BGRA exy = *BGRA.GetDataAtPoint (objectSrcData, xi1, yi1);
							BGR bxy = *BGR.GetDataAtPoint (maskSrcData, xi1, yi1);
							BGR cxy = *BGR.GetDataAtPoint (clipMaskSrcData, xi1, yi1);
							BGRA exY = *BGRA.GetDataAtPoint (objectSrcData, xi2, yi1);
							BGR bxY = *BGR.GetDataAtPoint (maskSrcData, xi2, yi1);
							BGR cxY = *BGR.GetDataAtPoint (clipMaskSrcData, xi2, yi1);
							BGRA eXy = *BGRA.GetDataAtPoint (objectSrcData, xi1, yi2);
							BGR bXy = *BGR.GetDataAtPoint (maskSrcData, xi1, yi2);
							BGR cXy = *BGR.GetDataAtPoint (clipMaskSrcData, xi1, yi2);
							BGRA eXY = *BGRA.GetDataAtPoint (objectSrcData, xi2, yi2);
							BGR bXY = *BGR.GetDataAtPoint (maskSrcData, xi2, yi2);
							BGR cXY = *BGR.GetDataAtPoint (clipMaskSrcData, xi2, yi2);
							*pObjDst = BGRA.BlendColors4W16IP(exy, w1, exY, w2, eXy, w3, eXY, w4);
							*pMaskDst = BGR.BlendColors4W16IP(bxy, w1, bxY, w2, bXy, w3, bXY, w4);
							*pClipMaskDst = BGR.BlendColors4W16IP(cxy, w1, cxY, w2, cXy, w3, cXY, w4);
						}
						else
						{
							// Samples outside the accepted range become black in all three
							// outputs; the alpha of the object pixel is not written here.
							pObjDst->R = 0;
							pObjDst->G = 0;
							pObjDst->B = 0;
							pMaskDst->R = 0;
							pMaskDst->G = 0;
							pMaskDst->B = 0;
							pClipMaskDst->R = 0;
							pClipMaskDst->G = 0;
							pClipMaskDst->B = 0;
						}
					}
					else
					{
						pObjDst->R = 0;
						pObjDst->G = 0;
						pObjDst->B = 0;
						pMaskDst->R = 0;
						pMaskDst->G = 0;
						pMaskDst->B = 0;
						pClipMaskDst->R = 0;
						pClipMaskDst->G = 0;
						pClipMaskDst->B = 0;
					}
					// Moves to the next destination column. Each destination pointer steps one
					// pixel in its own format: 4 bytes for BGRA, 3 for BGR.
					xTmp += x1; yTmp += y1; zTmp += z1;
					++pObjDst;
					++pObjSrc;
					++pMaskDst;
					++pMaskSrc;
					++pClipMaskDst;
					++pClipMaskSrc;
				}
				// For the next row, the row start vector moves by one row step, and the pointers
				// are rebuilt from the row index at the top of the loop.
				xLast += x2; yLast += y2; zLast += z2;
			}
			objectSrc.UnlockBits(objectSrcData);
			objectDst.UnlockBits(objectDstData);
			maskSrc.UnlockBits(maskSrcData);
			maskDst.UnlockBits(maskDstData);
			clipMaskSrc.UnlockBits(clipMaskSrcData);
			clipMaskDst.UnlockBits(clipMaskDstData);
		}

		/// <summary>
		/// A 3-byte pixel holding luma and two chroma values, laid out explicitly so it spans the
		/// same three bytes as a 24-bit pixel.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct YCbCr
		{
			public const int SizeOf = 3;
			[FieldOffset(0)]
			public byte Y;
			[FieldOffset(1)]
			public byte Cb;
			[FieldOffset(2)]
			public byte Cr;

			/// <summary>
			/// Converts a BGR object to YCbCr.
			/// </summary>
			/// <param name="pixel">Pixel value in BGR</param>
			/// <returns>Pixel value in YCbCr</returns>
			public static YCbCr FromBGR(BGR pixel)
			{
				YCbCr value;

				// The luma weights sum to 1, so white maps to Y 255 and black to 0. The chroma
				// terms centre on 128: Cb for gray 100 is 100 * (-0.169 - 0.331 + 0.499) + 128 =
				// 127.9, which rounds to 128. There is no clamp before the byte cast; pure blue
				// gives Cb 0.499 * 255 + 128 = 255.2, which rounds to 255.
				value.Y = (byte) Math.Round((0.299 * pixel.R) + (0.587 * pixel.G) + (0.114 * pixel.B) + (0));
				value.Cb  = (byte) Math.Round((-0.169 * pixel.R) - (0.331 * pixel.G) + (0.499 * pixel.B) + (128));
				value.Cr  = (byte) Math.Round((0.499 * pixel.R) - (0.418 * pixel.G) - (0.0813 * pixel.B) + (128));

				return value;
			}
		}

		/// <summary>
		/// One 24-bit pixel in GDI+ byte order, blue first. SizeOf 3 is the step used for address
		/// arithmetic and must match this layout.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct BGR
		{
			public const int SizeOf = 3;
			[FieldOffset(0)]
			public byte B;
			[FieldOffset(1)]
			public byte G;
			[FieldOffset(2)]
			public byte R;

			public static unsafe BGR* GetDataAtPoint(BitmapData bmd, int x, int y)
			{
				Debug.Assert(x>=0 && y >= 0, "the limits are off");
				// Address = Scan0 + y * Stride + 3 * x. The long cast keeps y * Stride from
				// overflowing int on large images, and Stride is used instead of Width * 3 because
				// GDI+ pads rows to a multiple of 4 bytes. The assert runs only in debug builds,
				// and no upper bound is checked.
				BGR* pixelData = (BGR*)((SizeOf * x) + (byte*)bmd.Scan0 + ((long)y) * bmd.Stride);
				return pixelData;
			}

			/// <summary>
			/// Blends 4 colors together. The sum of weights w1, w2, w3, and w4 must be 65536.
			/// </summary>
			/// <param name="c1">First color</param>
			/// <param name="w1">Weight of first color (maximum 65536)</param>
			/// <param name="c2">Second color</param>
			/// <param name="w2">Weight of second color (maximum 65536)</param>
			/// <param name="c3">Third color</param>
			/// <param name="w3">Weight of third color (maximum 65536)</param>
			/// <param name="c4">Fourth color</param>
			/// <param name="w4">Weight of fourth color (maximum 65536)</param>
			/// <returns>Weighted sum of all four colors</returns>
			public static BGR BlendColors4W16IP(BGR c1, uint w1, BGR c2, uint w2, BGR c3, uint w3, BGR c4, uint w4)
			{
				BGR sum = new BGR();
				// Each product is computed in uint. With weights summing to 65536, the largest sum
				// is 255 * 65536, which fits, and dividing by 65536 returns a value within 0..255.
				// Weights 24576, 8192, 24576, 8192 with colours 0, 255, 0, 255 give 255 * 16384 /
				// 65536 = 63.
				sum.B = (byte)((c1.B * w1 + c2.B * w2 + c3.B * w3 + c4.B * w4) / 65536);
				sum.G = (byte)((c1.G * w1 + c2.G * w2 + c3.G * w3 + c4.G * w4) / 65536);
				sum.R = (byte)((c1.R * w1 + c2.R * w2 + c3.R * w3 + c4.R * w4) / 65536);
				return sum;
			}

			/// <summary>
			/// Converts back with coefficients roughly inverse to FromBGR. Each channel is clamped
			/// to 0..255 before rounding, so combinations outside the colour range saturate instead
			/// of wrapping: Y 255 with Cr 255 gives 255 + 1.402 * 127 = 433 for R, clamped to 255.
			/// </summary>
			public static BGR FromYCbCr(YCbCr pixel)
			{
				BGR value;

				value.R = (byte)Math.Round(Math.Min(Math.Max(0, pixel.Y + 1.402 * (pixel.Cr - 128)), 255));
				value.G = (byte)Math.Round(Math.Min(Math.Max(0, pixel.Y - 0.344 * (pixel.Cb - 128) - 0.714 * (pixel.Cr - 128)), 255));
				value.B = (byte)Math.Round(Math.Min(Math.Max(0, pixel.Y + 1.772 * (pixel.Cb - 128)), 255));

				return value;
			}
		}

		/// <summary>
		/// One 32-bit pixel in Format32bppArgb byte order, with alpha in the fourth byte.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct BGRA
		{
			public const int SizeOf = 4;
			[FieldOffset(0)]
			public byte B;
			[FieldOffset(1)]
			public byte G;
			[FieldOffset(2)]
			public byte R;
			[FieldOffset(3)]
			public byte A;

			public static unsafe BGRA* GetDataAtPoint(BitmapData bmd, int x, int y)
			{
				// Same address arithmetic as BGR.GetDataAtPoint, but with 4 bytes per pixel and no
				// debug assertion.
				return (BGRA*)((SizeOf * x) + (byte*)bmd.Scan0 + ((long)y) * bmd.Stride);
			}

			/// <summary>
			/// Blends 4 colors together. The sum of weights (w1 + w2 + w3 + w4) must equal 65536 exactly.
			/// </summary>
			/// <param name="c1">First color</param>
			/// <param name="w1">Weight of first color</param>
			/// <param name="c2">Second color</param>
			/// <param name="w2">Weight of second color</param>
			/// <param name="c3">Third color</param>
			/// <param name="w3">Weight of third color</param>
			/// <param name="c4">Fourth color</param>
			/// <param name="w4">Weight of fourth color</param>
			/// <returns>Weighted sum of all four colors</returns>
			public static BGRA BlendColors4W16IP(
					BGRA c1, uint w1,
					BGRA c2, uint w2,
					BGRA c3, uint w3,
					BGRA c4, uint w4)
			{
				// Only B, G and R are blended. A keeps its default of 0 in the returned value, so
				// assigning the result to a pixel, as WarpImage does, sets that pixel's alpha to
				// 0.
				return new BGRA
				{
					B = (byte)((c1.B * w1 + c2.B * w2 + c3.B * w3 + c4.B * w4 ) / 65536),
					G = (byte)((c1.G * w1 + c2.G * w2 + c3.G * w3 + c4.G * w4 ) / 65536),
					R = (byte)((c1.R * w1 + c2.R * w2 + c3.R * w3 + c4.R * w4 ) / 65536)
				};
		    }
		}
        #endregion

        // Miscellaneous Color Functions

        #region Color-related pixel functions

        /// <summary>
        /// Maps the gray level of an image onto a pseudo-color palette
        /// </summary>
        /// <param name="src">Source image</param>
        /// <param name="dst">Destination image</param>
        public static unsafe void PseudoColorImage(Bitmap src, Bitmap dst)
        {
			// The palette has 64 rows of 4 entries, 256 in total, so every possible byte value
			// indexes a colour.
			Color[] palette = new Color[]
			{
				Color.FromArgb(173, 74, 173), Color.FromArgb(173, 74, 173), Color.FromArgb(173, 74, 173), Color.FromArgb(173, 66, 173),
				Color.FromArgb(173, 66, 173), Color.FromArgb(173, 66, 173), Color.FromArgb(173, 66, 173), Color.FromArgb(173, 57, 173),
				Color.FromArgb(173, 57, 173), Color.FromArgb(173, 57, 173), Color.FromArgb(173, 57, 173), Color.FromArgb(173, 49, 173),
				Color.FromArgb(173, 49, 173), Color.FromArgb(173, 49, 173), Color.FromArgb(173, 49, 173), Color.FromArgb(173, 41, 173),
				Color.FromArgb(173, 41, 173), Color.FromArgb(173, 41, 173), Color.FromArgb(173, 41, 173), Color.FromArgb(173, 33, 173),
				Color.FromArgb(173, 33, 173), Color.FromArgb(173, 33, 173), Color.FromArgb(173, 33, 173), Color.FromArgb(173, 24, 173),
				Color.FromArgb(173, 24, 173), Color.FromArgb(173, 24, 173), Color.FromArgb(173, 24, 173), Color.FromArgb(173, 16, 173),
				Color.FromArgb(173, 16, 173), Color.FromArgb(173, 16, 173), Color.FromArgb(173, 16, 173), Color.FromArgb(173, 16, 173),
				Color.FromArgb(173, 8, 173), Color.FromArgb(173, 8, 173), Color.FromArgb(173, 8, 173), Color.FromArgb(173, 8, 173),
				Color.FromArgb(173, 0, 173), Color.FromArgb(173, 0, 173), Color.FromArgb(173, 0, 173), Color.FromArgb(173, 0, 173),
				Color.FromArgb(173, 0, 173), Color.FromArgb(165, 0, 173), Color.FromArgb(165, 0, 173), Color.FromArgb(156, 0, 173),
				Color.FromArgb(156, 0, 173), Color.FromArgb(148, 0, 173), Color.FromArgb(148, 0, 173), Color.FromArgb(140, 0, 173),
				Color.FromArgb(140, 0, 173), Color.FromArgb(132, 0, 173), Color.FromArgb(132, 0, 173), Color.FromArgb(123, 0, 173),
				Color.FromArgb(123, 0, 173), Color.FromArgb(115, 0, 173), Color.FromArgb(115, 0, 173), Color.FromArgb(107, 0, 173),
				Color.FromArgb(107, 0, 173), Color.FromArgb(99, 0, 173), Color.FromArgb(99, 0, 173), Color.FromArgb(90, 0, 173),
				Color.FromArgb(90, 0, 173), Color.FromArgb(82, 0, 173), Color.FromArgb(82, 0, 173), Color.FromArgb(74, 0, 173),
				Color.FromArgb(74, 0, 173), Color.FromArgb(66, 0, 173), Color.FromArgb(66, 0, 173), Color.FromArgb(57, 0, 173),
				Color.FromArgb(57, 0, 173), Color.FromArgb(49, 0, 173), Color.FromArgb(49, 0, 173), Color.FromArgb(41, 0, 173),
				Color.FromArgb(41, 0, 173), Color.FromArgb(33, 0, 173), Color.FromArgb(33, 0, 173), Color.FromArgb(24, 0, 173),
				Color.FromArgb(24, 0, 173), Color.FromArgb(16, 0, 173), Color.FromArgb(16, 0, 173), Color.FromArgb(8, 0, 173),
				Color.FromArgb(8, 0, 173), Color.FromArgb(0, 0, 173), Color.FromArgb(0, 0, 173), Color.FromArgb(0, 0, 173),
				Color.FromArgb(0, 0, 165), Color.FromArgb(0, 8, 165), Color.FromArgb(0, 8, 156), Color.FromArgb(0, 16, 156),
				Color.FromArgb(0, 16, 148), Color.FromArgb(0, 24, 148), Color.FromArgb(0, 24, 140), Color.FromArgb(0, 33, 140),
				Color.FromArgb(0, 33, 132), Color.FromArgb(0, 41, 132), Color.FromArgb(0, 41, 123), Color.FromArgb(0, 49, 123),
				Color.FromArgb(0, 49, 115), Color.FromArgb(0, 57, 115), Color.FromArgb(0, 57, 107), Color.FromArgb(0, 66, 107),
				Color.FromArgb(0, 66, 99), Color.FromArgb(0, 74, 99), Color.FromArgb(0, 74, 90), Color.FromArgb(0, 82, 90),
				Color.FromArgb(0, 82, 82), Color.FromArgb(0, 90, 82), Color.FromArgb(0, 90, 74), Color.FromArgb(0, 99, 74),
				Color.FromArgb(0, 99, 66), Color.FromArgb(0, 107, 66), Color.FromArgb(0, 107, 57), Color.FromArgb(0, 115, 57),
				Color.FromArgb(0, 115, 49), Color.FromArgb(0, 123, 49), Color.FromArgb(0, 123, 41), Color.FromArgb(0, 132, 41),
				Color.FromArgb(0, 132, 33), Color.FromArgb(0, 140, 33), Color.FromArgb(0, 140, 24), Color.FromArgb(0, 148, 24),
				Color.FromArgb(0, 148, 16), Color.FromArgb(0, 156, 16), Color.FromArgb(0, 156, 8), Color.FromArgb(0, 165, 8),
				Color.FromArgb(0, 165, 0), Color.FromArgb(0, 173, 0), Color.FromArgb(0, 173, 0), Color.FromArgb(0, 173, 0),
				Color.FromArgb(8, 173, 0), Color.FromArgb(16, 181, 0), Color.FromArgb(24, 181, 8), Color.FromArgb(24, 181, 8),
				Color.FromArgb(33, 181, 8), Color.FromArgb(41, 189, 8), Color.FromArgb(49, 189, 16), Color.FromArgb(49, 189, 16),
				Color.FromArgb(57, 189, 16), Color.FromArgb(66, 198, 16), Color.FromArgb(74, 198, 24), Color.FromArgb(74, 198, 24),
				Color.FromArgb(82, 198, 24), Color.FromArgb(90, 206, 24), Color.FromArgb(99, 206, 33), Color.FromArgb(107, 206, 33),
				Color.FromArgb(107, 206, 33), Color.FromArgb(115, 214, 33), Color.FromArgb(123, 214, 41), Color.FromArgb(132, 214, 41),
				Color.FromArgb(132, 214, 41), Color.FromArgb(140, 222, 41), Color.FromArgb(148, 222, 49), Color.FromArgb(156, 222, 49),
				Color.FromArgb(156, 222, 49), Color.FromArgb(165, 231, 49), Color.FromArgb(173, 231, 57), Color.FromArgb(181, 231, 57),
				Color.FromArgb(181, 231, 57), Color.FromArgb(189, 239, 57), Color.FromArgb(198, 239, 66), Color.FromArgb(206, 239, 66),
				Color.FromArgb(206, 239, 66), Color.FromArgb(214, 247, 66), Color.FromArgb(222, 247, 74), Color.FromArgb(231, 247, 74),
				Color.FromArgb(231, 247, 74), Color.FromArgb(239, 255, 74), Color.FromArgb(247, 255, 82), Color.FromArgb(255, 255, 82),
				Color.FromArgb(255, 255, 82), Color.FromArgb(255, 255, 82), Color.FromArgb(255, 255, 82), Color.FromArgb(255, 247, 82),
				Color.FromArgb(255, 247, 74), Color.FromArgb(247, 239, 74), Color.FromArgb(247, 239, 74), Color.FromArgb(247, 231, 74),
				Color.FromArgb(247, 231, 66), Color.FromArgb(239, 222, 66), Color.FromArgb(239, 222, 66), Color.FromArgb(239, 214, 66),
				Color.FromArgb(239, 214, 57), Color.FromArgb(231, 206, 57), Color.FromArgb(231, 206, 57), Color.FromArgb(231, 198, 57),
				Color.FromArgb(231, 198, 49), Color.FromArgb(222, 189, 49), Color.FromArgb(222, 189, 49), Color.FromArgb(222, 181, 49),
				Color.FromArgb(222, 181, 41), Color.FromArgb(214, 173, 41), Color.FromArgb(214, 173, 41), Color.FromArgb(214, 165, 41),
				Color.FromArgb(214, 165, 33), Color.FromArgb(206, 156, 33), Color.FromArgb(206, 156, 33), Color.FromArgb(206, 148, 33),
				Color.FromArgb(206, 148, 24), Color.FromArgb(198, 140, 24), Color.FromArgb(198, 140, 24), Color.FromArgb(198, 132, 24),
				Color.FromArgb(198, 132, 16), Color.FromArgb(189, 123, 16), Color.FromArgb(189, 123, 16), Color.FromArgb(189, 115, 16),
				Color.FromArgb(189, 115, 8), Color.FromArgb(181, 107, 8), Color.FromArgb(181, 107, 8), Color.FromArgb(181, 99, 8),
				Color.FromArgb(181, 99, 0), Color.FromArgb(173, 90, 0), Color.FromArgb(173, 90, 0), Color.FromArgb(173, 82, 0),
				Color.FromArgb(173, 82, 0), Color.FromArgb(173, 82, 0), Color.FromArgb(173, 82, 0), Color.FromArgb(173, 74, 0),
				Color.FromArgb(173, 74, 0), Color.FromArgb(173, 74, 0), Color.FromArgb(173, 74, 0), Color.FromArgb(173, 66, 0),
				Color.FromArgb(173, 66, 0), Color.FromArgb(173, 66, 0), Color.FromArgb(173, 66, 0), Color.FromArgb(173, 57, 0),
				Color.FromArgb(173, 57, 0), Color.FromArgb(173, 57, 0), Color.FromArgb(173, 57, 0), Color.FromArgb(173, 49, 0),
				Color.FromArgb(173, 49, 0), Color.FromArgb(173, 49, 0), Color.FromArgb(173, 49, 0), Color.FromArgb(173, 41, 0),
				Color.FromArgb(173, 41, 0), Color.FromArgb(173, 41, 0), Color.FromArgb(173, 41, 0), Color.FromArgb(173, 33, 0),
				Color.FromArgb(173, 33, 0), Color.FromArgb(173, 33, 0), Color.FromArgb(173, 33, 0), Color.FromArgb(173, 24, 0),
				Color.FromArgb(173, 24, 0), Color.FromArgb(173, 24, 0), Color.FromArgb(173, 24, 0), Color.FromArgb(173, 16, 0),
				Color.FromArgb(173, 16, 0), Color.FromArgb(173, 16, 0), Color.FromArgb(173, 16, 0), Color.FromArgb(173, 8, 0),
				Color.FromArgb(173, 8, 0), Color.FromArgb(173, 8, 0), Color.FromArgb(173, 8, 0), Color.FromArgb(173, 0, 0),
				Color.FromArgb(173, 0, 0), Color.FromArgb(173, 0, 0), Color.FromArgb(173, 0, 0), Color.FromArgb(173, 0, 0)
			};

			Rectangle r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData srcData = src.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			BitmapData dstData = dst.LockBits (r, 
				ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGR*	p = BGR.GetDataAtPoint (srcData, 0, y);
				BGRA*	q = BGRA.GetDataAtPoint (dstData, 0, y);
				for (int x = 0 ; x < r.Width ; x++)
				{
					// Only the blue byte of each 24-bit source pixel selects the palette entry, so
					// the source is treated as gray. The colour goes to B, G and R, and dst alpha
					// is not written.
					Color color = palette[p[x].B];
					q[x].B = color.B;
					q[x].G = color.G;
					q[x].R = color.R;
				}
			}

			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
        }

        /// <summary>
        /// Converts alpha channel to mask
        /// </summary>
        /// <param name="alpha">Source bitmap with alpha</param>
        /// <param name="mask">Destination bitmap with mask</param>
        public static unsafe void AlphaToMask(Bitmap alpha, Bitmap mask)
        {
			// Copies each pixel's alpha into the blue byte of the 24-bit mask, the byte the masked
			// operations test; the mask's G and R are not written. Alpha 255 thus yields a
			// selected mask pixel and alpha 0 an unselected one.
			Rectangle r = new Rectangle (0, 0, alpha.Width, alpha.Height);
			BitmapData alphaData = alpha.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData maskData = mask.LockBits (r, 
				ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGRA*	pAlpha = BGRA.GetDataAtPoint (alphaData, 0, y);
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = 0 ; x < r.Width ; x++) pMask[x].B = pAlpha[x].A;
			}

			alpha.UnlockBits (alphaData);
			mask.UnlockBits (maskData);
        }

        /// <summary>
        /// Converts mask to alpha channel
        /// </summary>
        /// <param name="mask">Source image with mask</param>
        /// <param name="alpha">Destination image with alpha</param>
        public static unsafe void MaskToAlpha(Bitmap mask, Bitmap alpha)
        {
			// The reverse of AlphaToMask: the mask's blue byte becomes the alpha of the 32-bit
			// bitmap while its colour bytes are not written, so a mask value of 0 makes the pixel
			// fully transparent.
			Rectangle r = new Rectangle (0, 0, mask.Width, mask.Height);
			BitmapData maskData = mask.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			BitmapData alphaData = alpha.LockBits (r, 
				ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				BGRA*	pAlpha = BGRA.GetDataAtPoint (alphaData, 0, y);
				for (int x = 0 ; x < r.Width ; x++) pAlpha[x].A = pMask[x].B;
			}

			mask.UnlockBits (maskData);
			alpha.UnlockBits (alphaData);
        }

        /// <summary>
        /// Removes parts of image that are not bounded by histogram
        /// </summary>
        /// <param name="mask">Mask image</param>
        /// <param name="bmp">Image on which to remove parts</param>
        public static unsafe void HistogramMask(Bitmap mask, Bitmap bmp)
		{
			// Pixels whose mask blue byte is exactly 0 become transparent black. Any other mask
			// value, even 1, leaves the pixel unchanged.
			Rectangle r = new Rectangle (0, 0, mask.Width, mask.Height);
			BitmapData maskData = mask.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			BitmapData bmpData = bmp.LockBits (r, 
				ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				BGRA*	pBmp = BGRA.GetDataAtPoint (bmpData, 0, y);
				for (int x = 0 ; x < r.Width ; x++)
				{
					if (pMask[x].B == 0)
					{
						pBmp[x].A = 0;
						pBmp[x].B = 0; pBmp[x].G = 0; pBmp[x].R = 0;
					}
				}
			}

			mask.UnlockBits (maskData);
			bmp.UnlockBits (bmpData);
        }

        /// <summary>
        /// Uses image to fill a path 
        /// </summary>
        /// <param name="mask">Mask image</param>
        /// <param name="path">Path to fill</param>
        public static unsafe void MaskToPath(Bitmap mask, GraphicsPath path)
        {
			Rectangle r = new Rectangle (0, 0, mask.Width, mask.Height);
			BitmapData maskData = 
				mask.LockBits (r, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			// The path is cleared first and then rebuilt from one-pixel-high rectangles, one per
			// horizontal run of selected mask pixels.
			path.Reset ();
			Rectangle rTmp = new Rectangle (0, 0, 0, 0);
			bool bRunning = false;
			for (int y = 0 ; y < r.Height ; y++)
			{
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = 0 ; x < r.Width ; x++)
				{
					// A run starts only at a blue byte of 255 and ends only at 0; values in
					// between neither start nor end a run. For example, a row of 0, 255, 200, 0
					// yields one rectangle at x 1 with width 2.
					if (!bRunning)
					{
						if (pMask[x].B == 255)
						{
							bRunning = true;
							rTmp.X = x;	rTmp.Y = y;	rTmp.Height = 1;
						}
					}
					else
					{
						if (pMask[x].B == 0)
						{
							bRunning = false;
							rTmp.Width = x - rTmp.X;
							path.AddRectangle (rTmp);
						}
					}
				}
				
				// A run still open at the end of a row is closed at the bitmap's right edge, so no
				// rectangle spans two rows.
				if (bRunning)
				{
					bRunning = false;
					rTmp.Width = maskData.Width - rTmp.X;
					path.AddRectangle (rTmp);
				}
			}
			// All rectangles belong to the same figure in one path. Runs in a row are disjoint and
			// each row has its own y, so the rectangles do not overlap.
			path.CloseFigure ();
			
			mask.UnlockBits (maskData);
        }

        /// <summary>
        /// Removes white balance tooth region
        /// </summary>
        /// <param name="src">Source intraoral image</param>
        /// <param name="dst">Destination white balanced mask</param>
        /// <param name="mask">White balance mask</param>
        /// <param name="bounds">Invalidated bounds</param>
        /// <param name="tolerance">Tolerance parameter</param>
		public static unsafe void AutomaticWhitenMask(Bitmap src, Bitmap dst, Bitmap mask,
			Rectangle bounds, double tolerance)
        {
			// Only the rectangle bounds is locked in each bitmap, so (0,0) below is bounds'
			// top-left corner, and bounds must lie inside all three bitmaps.
			BitmapData srcData = src.LockBits (bounds, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			BitmapData dstData = dst.LockBits (bounds, 
				ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
			BitmapData maskData = mask.LockBits (bounds, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			for (int y = 0 ; y < bounds.Height ; y++)
			{
				BGR*	pSrc = BGR.GetDataAtPoint (srcData, 0, y);
				BGR*	pDst = BGR.GetDataAtPoint (dstData, 0, y);
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = 0 ; x < bounds.Width ; x++)
				{
					// A pixel passes when it is selected in the mask and its red is below (1.65 +
					// tolerance) times green and below (1.45 + tolerance) times blue. With
					// tolerance 0, R 200, G 150, B 140 passes (200 < 247.5 and 200 < 203), while R
					// 210 with the same G and B fails the blue test. The result goes only to dst's
					// blue byte, as 255 or 0.
					if (pMask[x].B == 255 &&
						pSrc[x].R < (pSrc[x].G * (1.65 + tolerance)) &&
						pSrc[x].R < (pSrc[x].B * (1.45 + tolerance))
					)
						pDst[x].B = 255;
					else
						pDst[x].B = 0;
				}
			}
			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
			mask.UnlockBits (maskData);
        }

		/// <summary>
		/// Returns the smallest tolerance on the DIOViewer grid, from WhitenToleranceMin to
		/// WhitenToleranceMax, at which the same test as AutomaticWhitenMask accepts at least the
		/// fraction WhitenToleranceDetect of the selected pixels inside bounds. Returns 0 when no
		/// step reaches that fraction.
		/// </summary>
		public static unsafe double AutomaticWhitenTolerance(Bitmap src, Bitmap mask, Rectangle bounds)
        {
			BitmapData srcData = src.LockBits (bounds, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			BitmapData maskData = mask.LockBits (bounds, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			// calculate the number of tooth pixels
			int	toothPixelCount = 0;
			// The first pass counts the selected pixels once; this count is the reference for
			// every candidate tolerance.
			for (int y = 0 ; y < bounds.Height ; y++)
			{
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = 0 ; x < bounds.Width ; x++)
					if (pMask[x].B == 255) toothPixelCount++;
			}

			Double	result = 0, iterate;
			int		tmp_count;
			
			// The candidate is advanced by repeated floating-point addition, so later steps can
			// drift slightly from exact multiples of the precision.
			for (iterate = DIOViewer.WhitenToleranceMin ; iterate <= DIOViewer.WhitenToleranceMax ; iterate += DIOViewer.WhitenTolerancePrecision)
			{
				tmp_count = 0;
				for (var y = 0 ; y < bounds.Height ; y++)
				{
					BGR*	pSrc = BGR.GetDataAtPoint (srcData, 0, y);
					BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
					for (var x = 0 ; x < bounds.Width ; x++)
						if (pMask[x].B == 255 &&
							pSrc[x].R < (pSrc[x].G * (1.65 + iterate)) &&
							pSrc[x].R < (pSrc[x].B * (1.45 + iterate))
						) tmp_count++;
				}
				// With no selected pixels, a count of 0 already meets 0 * WhitenToleranceDetect,
				// so the first candidate, WhitenToleranceMin, is returned.
				if (tmp_count >= toothPixelCount * DIOViewer.WhitenToleranceDetect)
				{
					result = iterate;
					break;
				}
				else
					tmp_count = 0;
			}

			src.UnlockBits (srcData);
			mask.UnlockBits (maskData);
			
			return (result);
        }
        #endregion

        #region 'Alpha removal' functions

		/// <summary>
		/// Copies the colour bytes of a 24-bit image into a 32-bit image at least as large; dst's
		/// alpha bytes are not written.
		/// </summary>
		public static unsafe void CopyImagePreservingAlpha (Bitmap src, Bitmap dst)
        {
			Rectangle r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData srcData = src.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			BitmapData dstData = dst.LockBits (r, 
				ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
  
			for (int y = 0 ; y < r.Height ; y++)
			{
				BGR*	p = BGR.GetDataAtPoint (srcData, 0, y);
				BGRA*	q = BGRA.GetDataAtPoint (dstData, 0, y);
				for (int x = 0 ; x < r.Width ; x++)
				{
					q[x].B = p[x].B;
					q[x].G = p[x].G;
					q[x].R = p[x].R;
				}
			}
			
			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
        }

		public static unsafe void CopyImageWithDestinationOffsetAndMask (
				Bitmap src, Bitmap dst, Point dstPt, Bitmap mask
			)
		{
			Rectangle r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData srcData = src.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dst.LockBits (new Rectangle (0, 0, dst.Width, dst.Height), 
				ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			BitmapData maskData = mask.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			// These bounds clip the copy so that x + dstPt.X stays within dst. With src 100 wide,
			// dst 80 wide and dstPt.X -10, xMin is 10 and xMax is 90, so source columns 10..89
			// land on destination columns 0..79. Rows are clipped the same way; the mask uses
			// source coordinates, and all four channels are copied where it is 255.
			int xMin = dstPt.X < 0 ? -dstPt.X : 0;
			int xMax = r.Width + dstPt.X > dst.Width ? dst.Width - dstPt.X : r.Width;
			int yMin = dstPt.Y < 0 ? -dstPt.Y : 0;
			int yMax = r.Height + dstPt.Y > dst.Height ? dst.Height - dstPt.Y : r.Height;
			for (int y = yMin ; y < yMax ; y++)
			{
				BGRA*	pSrc = BGRA.GetDataAtPoint (srcData, 0, y);
				BGRA*	pDst = BGRA.GetDataAtPoint (dstData, 0, y + dstPt.Y);
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = xMin ; x < xMax ; x++)
				{
					if (pMask[x].B == 255)
					{
						pDst[x + dstPt.X].B = pSrc[x].B;
						pDst[x + dstPt.X].G = pSrc[x].G;
						pDst[x + dstPt.X].R = pSrc[x].R;
						pDst[x + dstPt.X].A = pSrc[x].A;
					}
				}
			}

			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
			mask.UnlockBits (maskData);
        }

		/// <summary>
		/// Copies colour only, not alpha, from src to dst at the same coordinates wherever the
		/// mask's blue byte is 255. All three bitmaps must be at least src's size.
		/// </summary>
		public static unsafe void CopyImageWithMask (Bitmap src, Bitmap dst, Bitmap mask)
		{
			Rectangle r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData srcData = src.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData dstData = dst.LockBits (r, 
				ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			BitmapData maskData = mask.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGRA*	pSrc = BGRA.GetDataAtPoint (srcData, 0, y);
				BGRA*	pDst = BGRA.GetDataAtPoint (dstData, 0, y);
				BGR*	pMask = BGR.GetDataAtPoint (maskData, 0, y);
				for (int x = 0 ; x < r.Width ; x++)
				{
					if (pMask[x].B == 255)
					{
						pDst[x].B = pSrc[x].B;
						pDst[x].G = pSrc[x].G;
						pDst[x].R = pSrc[x].R;
					}
				}
			}

			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
			mask.UnlockBits (maskData);
        }

		public static unsafe void CopyImageWithSourceOffset (Bitmap src, Bitmap dst, Point srcPt)
        {
			// source image must be larger than destination image
			Rectangle	r = new Rectangle (srcPt.X, srcPt.Y, dst.Width, dst.Height);
			// r is a window of dst's size placed at srcPt in src. There is no clipping, so that
			// window must fit inside src. Destination pixel (x, y) receives source pixel (x +
			// srcPt.X, y + srcPt.Y), colour only.
			BitmapData	srcData = src.LockBits (new Rectangle (0, 0, src.Width, src.Height), 
				ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData	dstData = dst.LockBits (new Rectangle (0, 0, dst.Width, dst.Height), 
				ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			for (int y = r.Top ; y < r.Bottom ; y++)
			{
				BGRA* pSrc = BGRA.GetDataAtPoint (srcData, 0, y);
				BGRA* pDst = BGRA.GetDataAtPoint (dstData, 0, y - r.Top);
				for (int x = r.Left ; x < r.Right ; x++)
				{
					pDst[x - r.Left].B = pSrc[x].B;
					pDst[x - r.Left].G = pSrc[x].G;
					pDst[x - r.Left].R = pSrc[x].R;
				}
			}
			
			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);
        }

		public static unsafe void FullAlpha (Bitmap src)
        {
			Rectangle	r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData	srcData = src.LockBits (r, 
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGRA*	p = BGRA.GetDataAtPoint (srcData, 0, y);
				// Any nonzero alpha becomes opaque while fully transparent pixels stay at 0, so
				// soft edges turn hard: alpha 1 and alpha 200 both become 255.
				for (int x = 0 ; x < r.Width ; x++) if (p[x].A != 0) p[x].A = 255;
			}
			
			src.UnlockBits (srcData);
        }

		public static unsafe void HalfAlpha (Bitmap src)
        {
			Rectangle	r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData	srcData = src.LockBits (r, 
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGRA*	p = BGRA.GetDataAtPoint (srcData, 0, y);
				// Like FullAlpha, but nonzero alpha is set to 128, making the visible area half
				// transparent while empty pixels stay empty.
				for (int x = 0 ; x < r.Width ; x++) if (p[x].A != 0) p[x].A = 128;
			}
			
			src.UnlockBits (srcData);
        }

		public static unsafe void IntersectMask (Bitmap mask, Bitmap intersect)
        {
			Rectangle	r = new Rectangle (0, 0, mask.Width, mask.Height);
			BitmapData	maskData = mask.LockBits (r, 
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			BitmapData	intersectData = intersect.LockBits (r, 
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGR*	pSrc1 = BGR.GetDataAtPoint (maskData, 0, y);
				BGR*	pSrc2 = BGR.GetDataAtPoint (intersectData, 0, y);
				for (int x = 0 ; x < r.Width ; x++)
				{
					// Performs an in-place bitwise AND per channel. For 0/255 masks, the result is
					// 255 only where both masks are 255; other values combine bit by bit, so 200 &
					// 100 gives 64.
					pSrc1[x].B = (byte) (pSrc1[x].B & pSrc2[x].B);
					pSrc1[x].G = (byte) (pSrc1[x].G & pSrc2[x].G);
					pSrc1[x].R = (byte) (pSrc1[x].R & pSrc2[x].R);
				}
			}
			
			mask.UnlockBits (maskData);
			intersect.UnlockBits (intersectData);
        }

		public static unsafe void SetAlpha (Bitmap src, int alpha)
        {
			Rectangle	r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData	srcData = src.LockBits (r, 
				ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

			for (int y = 0 ; y < r.Height ; y++)
			{
				BGRA*	p = BGRA.GetDataAtPoint (srcData, 0, y);
				// The cast keeps the low 8 bits in the default unchecked context, so 256 becomes 0
				// and 300 becomes 44. Values must therefore lie in 0..255 to mean what they say.
				for (int x = 0 ; x < r.Width ; x++) p[x].A = (byte) alpha;
			}
			
			src.UnlockBits (srcData);
        }

        /// <summary>
        /// Removes black areas from header of bitmap
        /// </summary>
        /// <param name="src">Bitmap from which to remove black header</param>
        /// <param name="headerHeight">offset to top of the header</param>
        /// <returns>Source image with black header removed</returns>
        public static unsafe Bitmap RemoveBlackFromBitmap(Bitmap src, int headerHeight)
        {
			// Only 24-bit bitmaps are handled, and at least one row must lie below headerHeight.
			if (src.PixelFormat != PixelFormat.Format24bppRgb) throw new ArgumentException();
			if (src.Height <= headerHeight) throw new ArgumentException();

			List<int>	rowsToDelete = new List<int> (), 
						columnsToDelete = new List<int> ();

			Rectangle	r = new Rectangle (0, 0, src.Width, src.Height);
			BitmapData	srcData = src.LockBits (r, 
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			// removeRow is set when a non-black pixel is found, so the rows collected here are
			// entirely black (all three bytes 0). Rows above headerHeight are never examined.
			for (int y = headerHeight ; y < r.Height ; y++)
			{
				BGR*	p = BGR.GetDataAtPoint (srcData, 0, y);
				bool	removeRow = false;
				for (int x = 0 ; x < r.Width ; x++)
				{
					if (p[x].B != 0 || p[x].G != 0 || p[x].R != 0)
					{
						removeRow = true;
						break;
					}
				}
				if (!removeRow) rowsToDelete.Add (y);
			}

			// Columns are judged only on the rows from headerHeight down; a column is collected
			// when all those pixels are black, whatever the header holds.
			for (int x = 0 ; x < r.Width ; x++)
			{
				bool	removeColumn = false;
				for (int y = headerHeight ; y < r.Height ; y++)
				{
					BGR*	p = BGR.GetDataAtPoint (srcData, x, y);
					if (p->B != 0 || p->G != 0 || p->R != 0)
					{
						removeColumn = true;
						break;
					}
				}
				if (!removeColumn) columnsToDelete.Add (x);
			}

			// Example: a 10x10 image with headerHeight 2, rows 8 and 9 black, and only column 0
			// black below the header gives a 9x8 result.
			Rectangle	rCrop = new Rectangle (0, 0, 
				r.Width - columnsToDelete.Count, r.Height - rowsToDelete.Count);
			Bitmap		dst = 
				new Bitmap (rCrop.Width, rCrop.Height, PixelFormat.Format24bppRgb);
			BitmapData	dstData = dst.LockBits (rCrop, 
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			// Header rows are copied as they are, taking the first rCrop.Width columns without
			// skipping collected ones, so the header is cut on the right side only.
			for (int y = 0 ; y < headerHeight ; y++)
			{
				BGR*	pSrc = BGR.GetDataAtPoint (srcData, 0, y);
				BGR*	pDst = BGR.GetDataAtPoint (dstData, 0, y);
				for (int x = 0 ; x < rCrop.Width ; x++)
				{
					pDst[x].B = pSrc[x].B;
					pDst[x].G = pSrc[x].G;
					pDst[x].R = pSrc[x].R;
				}
			}
			int yDst = headerHeight;
			// Body rows skip every collected row and column, packing the remaining pixels left and
			// upward; yDst and xDst count the rows and columns written so far. The new bitmap is
			// returned and owned by the caller, and src's pixels are not changed.
			for (int y = headerHeight ; y < r.Height ; y++)
			{
				if (rowsToDelete.Contains (y)) continue;
				
				BGR*	pSrc = BGR.GetDataAtPoint (srcData, 0, y);
				BGR*	pDst = BGR.GetDataAtPoint (dstData, 0, yDst);
				int		xDst = 0;
				for (int x = 0 ; x < r.Width ; x++)
					if (!columnsToDelete.Contains (x))
					{
						pDst[xDst].B = pSrc[x].B;
						pDst[xDst].G = pSrc[x].G;
						pDst[xDst].R = pSrc[x].R;
						xDst++;
					}
				yDst++;
			}

			src.UnlockBits (srcData);
			dst.UnlockBits (dstData);

			return(dst);
        }

        /// <summary>
        /// Resize image to fit given bounds, then rotated by given angle
        /// </summary>
        /// <param name="src">Image to size</param>
        /// <param name="sizeRect">Rectangle of destination</param>
        /// <param name="offset">Offset to apply after sizing</param>
        /// <param name="stretch">Stretch to apply after sizing</param>
        /// <param name="rotAngle">Rotation angle to apply after sizing</param>
        private static void ResizeBitmap(ref Bitmap src, Rectangle sizeRect, Size offset, 
			Size stretch, float rotAngle)
        {
			// The stretch is applied first, by resampling to the original size plus the stretch.
			// A copy is sized so that the caller's bitmap stays intact.
			src = (Bitmap) src.Clone ();
			// The working copy is resampled to its size plus stretch, so a negative stretch
			// shrinks it. SizeBitmap disposes the copy it receives and hands back the resampled
			// one.
			SizeBitmap (ref src, new Size (src.Width + stretch.Width, src.Height + stretch.Height));

			System.Drawing.SizeF sizeFRect = new System.Drawing.SizeF (
					(float) sizeRect.Width, (float) sizeRect.Height);
			System.Drawing.SizeF sizeFBitmap = new System.Drawing.SizeF (
					(float) src.Width, (float) src.Height);
			float scale;
			// The scale fits the unstretched size into sizeRect along the limiting axis. For a
			// 100x100 bitmap and a 200x100 target, 200 / 100 * 100 = 200 exceeds 100, so scale =
			// 100 / 100 = 1. Because stretch is subtracted in the divisor, a stretched bitmap is
			// drawn larger than the fit by its stretch times scale.
			if ((sizeFRect.Width / sizeFBitmap.Width) * sizeFBitmap.Height <= sizeFRect.Height)
				scale = sizeFRect.Width / (sizeFBitmap.Width - (float)stretch.Width);
			else
				scale = sizeFRect.Height / (sizeFBitmap.Height - (float)stretch.Height);

			// drawRect centres the scaled bitmap in the target and then shifts it by offset; the
			// 100x100 example in a 200x100 target lands at x 50, y 0. Rectangle.Ceiling rounds
			// each value up.
			System.Drawing.Rectangle drawRect = 
					Rectangle.Ceiling (new RectangleF (
					(float) offset.Width + (sizeFRect.Width - sizeFBitmap.Width * scale) / 2,
					(float) offset.Height + (sizeFRect.Height - sizeFBitmap.Height * scale) / 2,
					sizeFBitmap.Width * scale, sizeFBitmap.Height * scale
					));
			
			// Rotation is about the bitmap's own centre and keeps its size, so drawRect, computed
			// before it, stays valid.
			RotateBitmap (ref src, rotAngle);

			using (Bitmap resizedBitmap = 
							new Bitmap (sizeRect.Width, sizeRect.Height, PixelFormat.Format24bppRgb))
			{
				using (Graphics destination = Graphics.FromImage (resizedBitmap))
				{
					// Areas the drawn bitmap does not cover keep the gray fill of 128. In
					// Subtraction at weight 256, that gray cancels the offset d, since x - 128 +
					// 128 = x.
					destination.InterpolationMode = InterpolationMode.Bicubic;
					using (Brush brush = 
								new SolidBrush (Color.FromArgb (128, 128, 128)))
						destination.FillRectangle (brush, sizeRect);
					destination.DrawImage (src, drawRect);
				}
				// The working copy is disposed and replaced by a clone of the canvas, because
				// resizedBitmap itself is disposed when the using block ends. The ref variable
				// thus ends up holding a new 24-bit bitmap of sizeRect's size.
				src.Dispose ();
				src = (Bitmap) resizedBitmap.Clone ();
			}
		}

        /// <summary>
        /// Rotates image by angle
        /// </summary>
        /// <param name="src">Image to rotate</param>
        /// <param name="angle">Angle to rotate by</param>
        private static void RotateBitmap(ref Bitmap src, float angle)
        {
			// Draws src onto a new bitmap of the same size and format through a matrix that
			// rotates angle degrees about the centre. Corners that rotate out of the frame are
			// lost, and uncovered areas keep the new bitmap's initial content.
			using (Bitmap rotatedBitmap = new Bitmap (src.Width, src.Height, src.PixelFormat))
			{
				using (Matrix transform = new Matrix ())
				{
					transform.RotateAt (angle, new PointF (src.Width / 2f, src.Height / 2f));
					using (Graphics destination = Graphics.FromImage (rotatedBitmap))
					{
						destination.Transform = transform;
						destination.DrawImage (src, new Rectangle (Point.Empty, src.Size));
					}
				}
				// The old bitmap is disposed and the ref variable receives a clone, since
				// rotatedBitmap is disposed when the using block ends.
				src.Dispose ();
				src = (Bitmap) rotatedBitmap.Clone ();
			}
		}

        /// <summary>
        /// Resize image to given size
        /// </summary>
        /// <param name="src">Image to resize</param>
        /// <param name="size">Size to use</param>
        private static void SizeBitmap(ref Bitmap src, Size size)
        {
			// Resamples src to size with the Graphics default interpolation, then disposes the old
			// bitmap and replaces the reference, so callers must not use the bitmap they passed in
			// afterwards.
			using (Bitmap resizedBitmap = new Bitmap (size.Width, size.Height, src.PixelFormat))
			{
				using (Graphics destination = Graphics.FromImage (resizedBitmap))
					destination.DrawImage (src, 
						new Rectangle (Point.Empty, resizedBitmap.Size));
				src.Dispose ();
				src = (Bitmap) resizedBitmap.Clone ();
			}
        }

		/// <summary>
		/// Takes vertical tilt and rotate angles to return vector of modified X and Y
		/// </summary>
		/// <param name="tilt">Vertical tilt</param>
		/// <param name="preRotateZ">One rotate coordinate</param>
		/// <param name="postRotateZ">Another rotate coordinate</param>
		/// <param name="x">X change</param>
		/// <param name="y">Y change</param>
		private static void TransformFunc(
				float preRotateZ, float postRotateZ, 
				float tilt, int x, int y,
				out float sx, out float sy, out float sz
			)
        {
			// Maps a destination offset (x, y) to a 3-D source vector. It rotates by preRotateZ,
			// divides the first axis by cos t, takes the depth from that axis times sin t, and
			// divides the first axis by cos t again. Finally it rotates x and y by postRotateZ,
			// leaving z unchanged. With all angles zero it returns (x, y, 0).
			float pRZ = preRotateZ;
			float rotateZ = postRotateZ;
			float t = -tilt;
			
			float mCosPRZ = (float) Math.Cos (pRZ);
			float mCosT = (float) Math.Cos (t);
			float mCosRZ = (float) Math.Cos (rotateZ);
			float mSinPRZ = (float) Math.Sin (pRZ);
			float mSinT = (float) Math.Sin (t);
			float mSinRZ = (float) Math.Sin (rotateZ);
			
			float sxtmp = (float) x;
			float sytmp = (float) y;
			float sztmp = 0.0f;
			
			// Example with no rotation and a 30-degree tilt: input (1, 0) gives sx = 1 / 0.866 =
			// 1.155, sz = 1.155 * sin(-30 degrees) = -0.577, then sx = 1.333, while input (0, 1)
			// gives (0, 1, 0). A tilt of ±90 degrees makes cos t zero, so the division yields
			// infinity.
			sx = ((sxtmp * mCosPRZ + sytmp * mSinPRZ) / mCosT);
			sy = (float) (-sxtmp * mSinPRZ + sytmp * mCosPRZ);
			sz = sx * mSinT;
			sx = sx / mCosT;
			sxtmp = sx; sytmp = sy; sztmp = sz;
			sx = sxtmp * mCosRZ + sytmp * mSinRZ;
			sy = -sxtmp * mSinRZ + sytmp * mCosRZ;
		}
        #endregion
    }

}
