using System.Drawing;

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
