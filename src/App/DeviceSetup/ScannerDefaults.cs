using System;
using Custom.CeScannerAPI;
using Nini.Util;

namespace App.DeviceSetup
{
	internal static class ScannerDefaults
	{
		public static int MaxItems;

		public static int MinItems;

		public static int DefaultPageSize;

		public static int DefaultBufferSize;

		public static double HalfPi;

		public static double Pi;

		public static double TwoPi;

		public static int BaseOffset;

		public static double Half;

		public static int ScanDelay;

		public static int MaxRetries;

		public static int DefaultQuality;

		public static int ThreadCount;

		public static int Precision;

		public static string PrimaryLabel;

		public static string PrimaryTypeName;

		public static string SecondaryLabel;

		public static string TertiaryLabel;

		public static string TertiaryTypeName;

		public static string QuaternaryLabel;

		public static string QuaternaryKey;

		public static string QuinaryTypeName;

		public static string QuinaryLabel;

		public static string SenaryKey;

		public static string SenaryTypeName;

		public static int TimeoutMilliseconds;

		public static int MaxAttempts;

		public static int ConnectTimeoutSeconds;

		public static int DefaultPort;

		public static int PollIntervalSeconds;

		static ScannerDefaults()
		{
			ScannerDefaults.MaxItems = 13;
			ScannerDefaults.MinItems = 0;
			ScannerDefaults.DefaultPageSize = 15;
			ScannerDefaults.DefaultBufferSize = 20;
			ScannerDefaults.HalfPi = 1.5707963267948966;
			ScannerDefaults.Pi = 3.141592653589793;
			ScannerDefaults.TwoPi = 6.283185307179586;
			ScannerDefaults.BaseOffset = 0;
			ScannerDefaults.Half = 0.5;
			ScannerDefaults.ScanDelay = 20;
			ScannerDefaults.MaxRetries = 35;
			ScannerDefaults.DefaultQuality = 80;
			ScannerDefaults.ThreadCount = 5;
			ScannerDefaults.Precision = 2;
			ScannerDefaults.PrimaryLabel = ScannerCardData.ScannerCardDataPoint.DecodePointString(0, 846031276, null);
			ScannerDefaults.PrimaryTypeName = ScannerCardData.DecodeTypeString(1, 1600855761, typeof(ScanSettings));
			ScannerDefaults.SecondaryLabel = ScannerCardData.DecodeString(19, null, 46462507, 4);
			ScannerDefaults.TertiaryLabel = ScannerCardData.DecodeString(26, null, 46462508, 3);
			ScannerDefaults.TertiaryTypeName = ScannerCardData.DecodeTypeString(2, 1600855771, typeof(ScaleSettings));
			ScannerDefaults.QuaternaryLabel = ScannerCardData.DecodeString(0, null, 46462515, 7);
			ScannerDefaults.QuaternaryKey = ScannerCardData.ScannerCardDataPoint.DecodePointString(3, 846031270, null);
			ScannerDefaults.QuinaryTypeName = ScannerCardData.DecodeTypeString(1, 1600855747, typeof(ScanSettings2.ImageFilter.ThresholdMode));
			ScannerDefaults.QuinaryLabel = ScannerCardData.DecodeString(26, null, 46462527, 2);
			ScannerDefaults.SenaryKey = ScannerCardData.ScannerCardDataPoint.DecodePointString(1, 846031195, null);
			ScannerDefaults.SenaryTypeName = ScannerCardData.DecodeTypeString(6, 1600855757, typeof(OrderedListEnumerator));
			ScannerDefaults.TimeoutMilliseconds = 60000;
			ScannerDefaults.MaxAttempts = 7;
			ScannerDefaults.ConnectTimeoutSeconds = 45;
			ScannerDefaults.DefaultPort = 1;
			ScannerDefaults.PollIntervalSeconds = 10;
		}
	}
}
