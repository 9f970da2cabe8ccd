/*
 * Card entry carrying a bitmap and its ImageFormat. Its string Kind hides the base byte Kind, so
 * which one is read depends on the variable's type.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace App.DeviceSetup
{
	internal sealed class ImageItem : CardItem
	{
		private string kind;

		private Bitmap image;

		private ImageFormat format;

		public new string Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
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

		public ImageFormat Format
		{
			get
			{
				return format;
			}
			set
			{
				format = value;
			}
		}
	}
}
