/*
 * Describes how one card type is scanned: its identity, card orientation, an offset and margin,
 * named rectangles, colour samples and image filters. Every member is a plain get/set property,
 * and no value is checked or linked to another here. The nested types carry the rectangles:
 * ScanRegion can be copied with Clone, ColorSample adds a Low/High byte pair, and ImageFilter adds
 * a threshold mode and a tolerance.
 */
using System;
using System.ComponentModel;

namespace App.DeviceSetup
{
	internal sealed class ScanSettings2
	{
		/// <summary>
		/// Rectangle given by its top-left corner and its size.
		/// </summary>
		internal sealed class ScanRegion : System.ICloneable
		{
			private int left;

			private int top;

			private int width;

			private int height;

			public int Left
			{
				get
				{
					return left;
				}
				set
				{
					left = value;
				}
			}

			public int Top
			{
				get
				{
					return top;
				}
				set
				{
					top = value;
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

			/// <summary>
			/// MemberwiseClone copies the four ints, so changing the copy leaves the original as it
			/// was; callers must cast the returned object back to ScanRegion.
			/// </summary>
			public object Clone()
			{
				return MemberwiseClone();
			}
		}

		/// <summary>
		/// Rectangle plus a Low and a High byte, each limited by its type to 0 through 255.
		/// </summary>
		internal sealed class ColorSample
		{
			private int left;

			private int top;

			private int width;

			private int height;

			private byte low;

			private byte high;

			public int Left
			{
				get
				{
					return left;
				}
				set
				{
					left = value;
				}
			}

			public int Top
			{
				get
				{
					return top;
				}
				set
				{
					top = value;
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

			public byte Low
			{
				get
				{
					return low;
				}
				set
				{
					low = value;
				}
			}

			public byte High
			{
				get
				{
					return high;
				}
				set
				{
					high = value;
				}
			}
		}

		internal sealed class ImageFilter
		{
			/// <summary>
			/// The explicit numbers 0 to 3 let stored values keep their meaning if members are
			/// reordered; the Description texts are display labels.
			/// </summary>
			public enum ThresholdMode
			{
				[Description("Everything White")]
				AllWhite = 0,
				[Description("Everything Black")]
				AllBlack = 1,
				[Description("Half Black / White")]
				HalfBlackWhite = 2,
				[Description("Everything White with tollerance")]
				WhiteWithTolerance = 3
			}

			private int left;

			private int top;

			private int width;

			private int height;

			private ThresholdMode mode;

			/// <summary>
			/// Any double is accepted; no range is applied here.
			/// </summary>
			private double tolerance;

			public int Left
			{
				get
				{
					return left;
				}
				set
				{
					left = value;
				}
			}

			public int Top
			{
				get
				{
					return top;
				}
				set
				{
					top = value;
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

			public ThresholdMode Mode
			{
				get
				{
					return mode;
				}
				set
				{
					mode = value;
				}
			}

			public double Tolerance
			{
				get
				{
					return tolerance;
				}
				set
				{
					tolerance = value;
				}
			}
		}

		private string name;

		private string description;

		private int id;

		/// <summary>
		/// Orientation uses the card orientation type from the scanner API.
		/// </summary>
		private Custom.CeScannerAPI.CeScannerAPI.CardOrientation orientation;

		private int offset;

		private int margin;

		/// <summary>
		/// The setters store references, so a region shared between two settings changes in both;
		/// Clone gives an independent copy.
		/// </summary>
		private ScanRegion primaryRegion;

		private ScanRegion secondaryRegion;

		/// <summary>
		/// These arrays stay null until assigned, so readers must allow for null as well as for
		/// empty.
		/// </summary>
		private ScanRegion[] regions;

		private ColorSample[] colorSamples;

		private ImageFilter[] filters;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public Custom.CeScannerAPI.CeScannerAPI.CardOrientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		public int Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		public int Margin
		{
			get
			{
				return margin;
			}
			set
			{
				margin = value;
			}
		}

		public ScanRegion PrimaryRegion
		{
			get
			{
				return primaryRegion;
			}
			set
			{
				primaryRegion = value;
			}
		}

		public ScanRegion SecondaryRegion
		{
			get
			{
				return secondaryRegion;
			}
			set
			{
				secondaryRegion = value;
			}
		}

		public ScanRegion[] Regions
		{
			get
			{
				return regions;
			}
			set
			{
				regions = value;
			}
		}

		public ColorSample[] ColorSamples
		{
			get
			{
				return colorSamples;
			}
			set
			{
				colorSamples = value;
			}
		}

		public ImageFilter[] Filters
		{
			get
			{
				return filters;
			}
			set
			{
				filters = value;
			}
		}
	}
}
