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

		private int depth;

		private int quality;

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

		public int Depth
		{
			get
			{
				return depth;
			}
			set
			{
				depth = value;
			}
		}

		public int Quality
		{
			get
			{
				return quality;
			}
			set
			{
				quality = value;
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
			Quality = a.Width;
			Depth = a.Height;
			BitmapData bitmapData = a.LockBits(new Rectangle(0, 0, a.Width, a.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] pixels = new byte[bitmapData.Stride * a.Height];
			Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
			a.UnlockBits(bitmapData);
			Bytes = new byte[Quality * Depth];
			for (int y = 0; y < Depth; y++)
			{
				for (int x = 0; x < Quality; x++)
				{
					int offset = y * bitmapData.Stride + x * 4;
					double gray = 0.114 * pixels[offset] + 0.587 * pixels[offset + 1] + 0.299 * pixels[offset + 2];
					Bytes[y * Quality + x] = (byte)((gray < 127) ? 0 : 255);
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
