/*
 * Holds the result of scanning one card: an ID, a name, an orientation, a rotation angle, a
 * pass/fail integrity result and an array of sampled points. The ID, name and integrity result
 * live in a single CardRecord struct, and each point keeps its pixel figures in a PointStatistics
 * struct. Setters are internal, so only code in this assembly fills a result, and callers outside
 * it only read. Static helpers look up text in a shared table by an integer key and wrap small
 * drawing, math and reflection calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
namespace Custom.CeScannerAPI {
	public class ScannerCardData {
		/// <summary>
		/// Starts with ID 0, an empty name, angle 0.0, no points and an integrity result of null.
		/// </summary>
		public ScannerCardData() {
			CardID = 0;
			CardPoints = null;
			CardName = string.Empty;
			ImageRotationAngle = 0.0;
			CardIntegrityCheckPassed = null;
		}
		/// <summary>
		/// Reads and writes go straight into the record field. Because record is a field and not a
		/// property, the setter changes the stored struct in place instead of a copy.
		/// </summary>
		public int CardID {
			get {
				return record.CardId;
			}
			internal set {
				record.CardId = value;
			}
		}
		public string CardName {
			get {
				return record.CardName;
			}
			internal set {
				record.CardName = value;
			}
		}
		public CeScannerAPI.CardOrientation Orientation {
			get {
				return orientation;
			}
			internal set {
				orientation = value;
			}
		}
		/// <summary>
		/// Holds null until a caller in the assembly assigns an array. Readers must check for null
		/// before indexing.
		/// </summary>
		public ScannerCardData.ScannerCardDataPoint[] CardPoints {
			get {
				return cardPoints;
			}
			internal set {
				cardPoints = value;
			}
		}
		public double ImageRotationAngle {
			get {
				return imageRotationAngle;
			}
			internal set {
				imageRotationAngle = value;
			}
		}
		public bool? CardIntegrityCheckPassed {
			get {
				return record.CardIntegrityCheckPassed;
			}
			internal set {
				record.CardIntegrityCheckPassed = value;
			}
		}
		public class ScannerCardDataPoint {
			/// <summary>
			/// Stores position and pixel figures as given; no range or consistency checks are made
			/// here.
			/// </summary>
			public ScannerCardDataPoint(int x, int y, int pos, double dbPerc, int iNumBlack, bool bIsIntoStandardDeviation) {
				X = x;
				Y = y;
				Position = pos;
				Percentage = dbPerc;
				BlackPixels = iNumBlack;
				IsIntoStandardDeviation = bIsIntoStandardDeviation;
			}
			public int X {
				get {
					return x;
				}
				internal set {
					x = value;
				}
			}
			public int Y {
				get {
					return y;
				}
				internal set {
					y = value;
				}
			}
			public int Position {
				get {
					return position;
				}
				internal set {
					position = value;
				}
			}
			private int x;
			private int y;
			private int position;
			/// <summary>
			/// X, Y and Position are kept in separate fields, while the three pixel figures share
			/// this one struct.
			/// </summary>
			private ScannerCardData.PointStatistics statistics;
			public int BlackPixels {
				get {
					return statistics.BlackPixelCount;
				}
				internal set {
					statistics.BlackPixelCount = value;
				}
			}
			public double Percentage {
				get {
					return statistics.Percentage;
				}
				internal set {
					statistics.Percentage = value;
				}
			}
			public bool IsIntoStandardDeviation {
				get {
					return statistics.IsIntoStandardDeviation;
				}
				internal set {
					statistics.IsIntoStandardDeviation = value;
				}
			}
			internal sealed class IniWriterContext {
				internal Nini.Ini.IniWriteState WriteState;
				internal char QuoteChar;
				internal TextWriter Writer;
				internal string CurrentSection;
				internal StringBuilder Buffer;
				internal Stream BaseStream;
				internal bool HasContent;
				internal IniWriterContext() {
				}
			}
			/// <summary>
			/// Forms the key by XOR of a and b. A key that is not in the table throws
			/// KeyNotFoundException.
			/// </summary>
			internal static string DecodePointString(int a, int b, object c) {
				return ScannerCardData.strings[a ^ b];
			}
			/// <summary>
			/// Picks cosine only when a XOR b equals 84; for example, a = (char)80 and b = 4 give
			/// 84, so cos(value) is returned. Any other pair gives sin(value).
			/// </summary>
			internal static double ComputeMathValue(double value, char a, int b) {
				return ((a ^ b) == 84) ? Math.Cos(value) : Math.Sin(value);
			}
			/// <summary>
			/// The image is scaled to fill the given width and height at (x, y).
			/// </summary>
			internal static void DrawImage<T, U>(Graphics graphics, Image image, int x, int y, int width, int height, char a, int b) {
				graphics.DrawImage(image, x, y, width, height);
			}
			internal static void DisposeImage<T>(Image image, int a, int b) {
				image.Dispose();
			}
			/// <summary>
			/// Throws NullReferenceException when value is null.
			/// </summary>
			internal static string ConvertToString<T>(object value, int a, char b) {
				return value.ToString();
			}
			[StructLayout(LayoutKind.Auto)]
			internal struct CardRecord {
				internal int CardId;
				internal string CardName;
				internal bool? CardIntegrityCheckPassed;
			}
		}
		internal sealed class CardListHolder {
			internal ArrayList Items;
			internal Nini.Ini.IniFileType FileType;
			internal CardListHolder() {
			}
		}
		[StructLayout(LayoutKind.Auto)]
		internal struct PointStatistics {
			internal int BlackPixelCount;
			internal double Percentage;
			internal bool IsIntoStandardDeviation;
		}
		private static readonly Dictionary<int, string> strings = new Dictionary<int, string> {
			{ 846029265, "" },
			{ 846030016, "*" },
			{ 846030221, "Only 1 or 8 bits per pixel are supported" },
			{ 46463694, "bitsPerPixel" },
			{ 846030700, App.DeviceSetup.AppSettings.REGISTRY_PATH },
			{ 46463355, App.DeviceSetup.AppSettings.SETTINGS_KEY },
			{ 46463896, "EdgePoints" },
			{ 846030729, "{A5DCBF10-6530-11D2-901F-00C04FB951ED}" },
			{ 1600852094, "{28D78FAD-5A12-11D1-AE5B-0000F803A8C2}" },
			{ 46463191, "{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}" },
			//product ids: placeholders
			{ 846031276, "VID_0DD4&PID_0216" },
			{ 1600855760, "VID_0DD4&PID_0217" },
			{ 46462511, "VID_0DD4&PID_0200" },
			{ 1600855769, "VID_0DD4&PID_0120" },
			{ 46462516, "VID_0DD4&PID_0300" },
			{ 1600855746, "VID_0DD4&PID_0A40" },
			{ 46462525, "VID_0DD4&PID_0A41" },
			{ 846031269, "VID_0DD4&PID_0A42" },
			{ 846031194, "VID_0DD4&PID_0A60" },
			{ 1600855755, "VID_0DD4&PID_0105" }
		};
		/// <summary>
		/// Only c and d form the key: for example, c = 1 and d = 846030017 give 846030016.
		/// </summary>
		internal static string DecodeString(int a, object b, int c, int d) {
			return strings[c ^ d];
		}
		internal static string DecodeTypeString(int a, int b, Type c) {
			return strings[a ^ b];
		}
		internal static void SetInterpolationMode<T>(Graphics graphics, InterpolationMode mode, int a, char b) {
			graphics.InterpolationMode = mode;
		}
		internal static object GetDictionaryValue(ref DictionaryEntry entry, int a, int b) {
			return entry.Value;
		}
		/// <summary>
		/// Returns -1 when value is absent and 0 when value is empty.
		/// </summary>
		internal static int IndexOfString<T, U>(string text, string value, int a, int b) {
			//registry names ignore case (Mono's registry keeps them in lower case)
			return text.IndexOf(value, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Compares ordinally and case-sensitively; two nulls count as equal, and one null does not
		/// match a non-null string.
		/// </summary>
		internal static bool StringMatches<T, U>(string left, string right, char a, int b) {
			return string.Equals(left, right);
		}
		internal static bool PropertiesDiffer<T, U>(PropertyInfo left, PropertyInfo right, int a, char b) {
			return left != right;
		}
		internal static Type GetPropertyType<T>(PropertyInfo property, char a, int b) {
			return property.PropertyType;
		}
		internal static bool IsGenericType<T>(Type type, int a, int b) {
			return type.IsGenericType;
		}
		internal int SpareCounterA;
		internal int SpareCounterB;
		private CeScannerAPI.CardOrientation orientation;
		private double imageRotationAngle;
		private ScannerCardData.ScannerCardDataPoint[] cardPoints;
		/// <summary>
		/// Backs CardID, CardName and CardIntegrityCheckPassed, so those three are always read and
		/// written together in this one struct.
		/// </summary>
		private ScannerCardData.ScannerCardDataPoint.CardRecord record;
	}
}
