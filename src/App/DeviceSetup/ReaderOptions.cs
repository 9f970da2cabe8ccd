/*
 * Holds four integer margins, each a plain get/set pair with no range checks. The copy constructor
 * duplicates another instance's values.
 */
namespace App.DeviceSetup
{
	internal sealed class ReaderOptions
	{
		private int top;

		private int bottom;

		private int right;

		private int left;

		public int Top
		{
			get
			{
				return this.top;
			}
			set
			{
				this.top = value;
			}
		}

		public int Bottom
		{
			get
			{
				return this.bottom;
			}
			set
			{
				this.bottom = value;
			}
		}

		public int Right
		{
			get
			{
				return this.right;
			}
			set
			{
				this.right = value;
			}
		}

		public int Left
		{
			get
			{
				return this.left;
			}
			set
			{
				this.left = value;
			}
		}

		public ReaderOptions()
		{
			// The chained assignment sets all four margins to zero.
			this.Top = (this.Bottom = (this.Right = (this.Left = 0)));
		}

		public ReaderOptions(ReaderOptions other)
		{
			// Throws NullReferenceException if other is null.
			this.Top = other.Top;
			this.Bottom = other.Bottom;
			this.Right = other.Right;
			this.Left = other.Left;
		}
	}
}
