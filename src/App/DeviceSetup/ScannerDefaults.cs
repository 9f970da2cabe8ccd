/*
 * Keeps shared numeric settings and device identifier strings in public static fields, all
 * assigned once in the static constructor. The numbers are literals, while the identifier strings
 * come from helper calls. The fields are not readonly, so any code can overwrite them after
 * initialization, and every later reader then sees the new value.
 */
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

		public static int StepsPerDegree;

		public static int MaxRetries;

		public static int DefaultQuality;

		public static int ThreadCount;

		public static int Precision;

		public static string Scan216VidPid;

		public static string Scan216H300VidPid;

		public static string KubeIIScannerVpVidPid;

		public static string KubeIIScannerVidPid;

		public static string KubeIIScanner120VidPid;

		public static string KubeIIIScannerVidPid;

		public static string ScanA4SeVidPid;

		public static string ScannerA4ColorVidPid;

		public static string ScanA4VoidVidPid;

		public static string ScannerA6VidPid;

		public static string Scan105VidPid;

		public static int TimeoutMilliseconds;

		public static int MaxAttempts;

		public static int ConnectTimeoutSeconds;

		public static int AngleWindow;

		public static int PollIntervalSeconds;

		static ScannerDefaults()
		{
			// These counts and sizes are plain literals; MinItems and BaseOffset start at zero.
			ScannerDefaults.MaxItems = 13;
			ScannerDefaults.MinItems = 0;
			ScannerDefaults.DefaultPageSize = 15;
			ScannerDefaults.DefaultBufferSize = 20;
			// HalfPi, Pi and TwoPi hold π/2, π and 2π to double precision; TwoPi equals 2 * Pi
			// exactly.
			ScannerDefaults.HalfPi = 1.5707963267948966;
			ScannerDefaults.Pi = 3.141592653589793;
			ScannerDefaults.TwoPi = 6.283185307179586;
			ScannerDefaults.BaseOffset = 0;
			// Half is a double, so arithmetic that uses it stays in floating point.
			ScannerDefaults.Half = 0.5;
			ScannerDefaults.StepsPerDegree = 20;
			ScannerDefaults.MaxRetries = 35;
			ScannerDefaults.DefaultQuality = 80;
			ScannerDefaults.ThreadCount = 5;
			ScannerDefaults.Precision = 2;
			// Each identifier string is produced by a call during type initialization. If any call
			// throws, the type fails to initialize and every later access raises
			// TypeInitializationException.
			ScannerDefaults.Scan216VidPid = ScannerCardData.ScannerCardDataPoint.DecodePointString(0, 846031276, null);
			ScannerDefaults.Scan216H300VidPid = ScannerCardData.DecodeTypeString(1, 1600855761, typeof(ScanSettings));
			ScannerDefaults.KubeIIScannerVpVidPid = ScannerCardData.DecodeString(19, null, 46462507, 4);
			ScannerDefaults.KubeIIScannerVidPid = ScannerCardData.DecodeString(26, null, 46462508, 3);
			ScannerDefaults.KubeIIScanner120VidPid = ScannerCardData.DecodeTypeString(2, 1600855771, typeof(ScaleSettings));
			ScannerDefaults.KubeIIIScannerVidPid = ScannerCardData.DecodeString(0, null, 46462515, 7);
			ScannerDefaults.ScanA4SeVidPid = ScannerCardData.ScannerCardDataPoint.DecodePointString(3, 846031270, null);
			ScannerDefaults.ScannerA4ColorVidPid = ScannerCardData.DecodeTypeString(1, 1600855747, typeof(ScanSettings2.ImageFilter.ThresholdMode));
			ScannerDefaults.ScanA4VoidVidPid = ScannerCardData.DecodeString(26, null, 46462527, 2);
			ScannerDefaults.ScannerA6VidPid = ScannerCardData.ScannerCardDataPoint.DecodePointString(1, 846031195, null);
			ScannerDefaults.Scan105VidPid = ScannerCardData.DecodeTypeString(6, 1600855757, typeof(OrderedListEnumerator));
			// Units differ across these fields: going by their names, one is in milliseconds and
			// two are in seconds, so convert before comparing them.
			ScannerDefaults.TimeoutMilliseconds = 60000;
			ScannerDefaults.MaxAttempts = 7;
			ScannerDefaults.ConnectTimeoutSeconds = 45;
			ScannerDefaults.AngleWindow = 1;
			ScannerDefaults.PollIntervalSeconds = 10;
		}
	}
}
