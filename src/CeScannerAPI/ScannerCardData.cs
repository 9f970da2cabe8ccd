using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace Custom.CeScannerAPI {
	public class ScannerCardData {
		public ScannerCardData() {
			CardID = 0;
			CardPoints = null;
			CardName = string.Empty;
			ImageRotationAngle = 0.0;
			CardIntegrityCheckPassed = null;
		}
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
				return record.CardName2;
			}
			internal set {
				record.CardName2 = value;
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
				return record.CardIntegrityCheckPassed2;
			}
			internal set {
				record.CardIntegrityCheckPassed2 = value;
			}
		}
		public class ScannerCardDataPoint {
			public ScannerCardDataPoint(int a, int b, int pos, double dbPerc, int iNumBlack, bool bIsIntoStandardDeviation) {
				X = a;
				Y = b;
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
					return statistics.Percentage2;
				}
				internal set {
					statistics.Percentage2 = value;
				}
			}
			public bool IsIntoStandardDeviation {
				get {
					return statistics.IsIntoStandardDeviation2;
				}
				internal set {
					statistics.IsIntoStandardDeviation2 = value;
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
			[StructLayout(LayoutKind.Auto)]
			internal struct CardRecord {
				internal int CardId;
				internal string CardName2;
				internal bool? CardIntegrityCheckPassed2;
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
			internal double Percentage2;
			internal bool IsIntoStandardDeviation2;
		}
		internal int SpareCounterA;
		internal int SpareCounterB;
		private CeScannerAPI.CardOrientation orientation;
		private double imageRotationAngle;
		private ScannerCardData.ScannerCardDataPoint[] cardPoints;
		private ScannerCardData.ScannerCardDataPoint.CardRecord record;
	}
}
