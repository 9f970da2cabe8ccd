/*
 * Holds a scanned bitmap beside a black-and-white copy of it, plus fields for whoever processes
 * that copy. Wrap is the one method: it keeps the bitmap and its size, then fills Bytes with one
 * thresholded byte per pixel and sets Length to match. Count, Index, Options and Result are only
 * stored here.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace App.DeviceSetup
{
	internal sealed class ImageData
	{
		private byte[] bytes;

		private int length;

		private int count;

		private int index;

		private int height;

		private int width;

		private Bitmap image;

		private ReaderOptions options;

		private double result;

		public byte[] Bytes
		{
			get
			{
				return bytes;
			}
			set
			{
				bytes = value;
			}
		}

		public int Length
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
			}
		}

		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				count = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public Bitmap Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}

		public ReaderOptions Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		/// <summary>
		/// Wraps the bitmap: one byte a pixel, row after row, 0 where it is dark, 255 elsewhere.
		/// </summary>
		public void Wrap(Bitmap a)
		{
			Image = a;
			Width = a.Width;
			Height = a.Height;
			// Locking as 32bpp ARGB fixes each pixel at 4 bytes in blue, green, red, alpha order,
			// whatever the bitmap's own format is.
			BitmapData bitmapData = a.LockBits(new Rectangle(0, 0, a.Width, a.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			// Rows may be padded, so the buffer is sized by Stride, which can exceed Width * 4.
			byte[] pixels = new byte[bitmapData.Stride * a.Height];
			Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
			// The pixels are already copied into the array, so the bitmap can be unlocked before
			// the loop.
			a.UnlockBits(bitmapData);
			Bytes = new byte[Width * Height];
			for (int y = 0; y < Height; y++)
			{
				for (int x = 0; x < Width; x++)
				{
					// Row start comes from Stride, not Width * 4, so padding bytes are skipped.
					int offset = y * bitmapData.Stride + x * 4;
					// Blue, green and red are weighted and summed; a pixel of (100, 100, 100)
					// gives 100.
					double gray = 0.114 * pixels[offset] + 0.587 * pixels[offset + 1] + 0.299 * pixels[offset + 2];
					// Gray 126.9 becomes 0, while exactly 127 becomes 255.
					Bytes[y * Width + x] = (byte)((gray < 127) ? 0 : 255);
				}
			}
			Length = Bytes.Length;
		}

		public double Result
		{
			get
			{
				return result;
			}
			set
			{
				result = value;
			}
		}
	}
}
