/*
 * Keeps one number paired with the hash of one bitmap, so a caller can tell when the same image
 * comes back. Each bitmap is encoded by ImageConverter, hashed with SHA-1 and turned into Base64.
 * TryGetHash compares that hash with the stored one, SaveHash replaces hash and number together,
 * and ReadStoredValue returns the number alone. All three guard the shared static pair with a spin
 * lock on lockFlag.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Threading;

namespace App.DeviceSetup
{
	internal static class ImageHasher
	{
		private const int Locked = 1;

		private const int Unlocked = 0;

		private static int lockFlag = Unlocked;

		private static string storedHash = Custom.CeScannerAPI.ScannerCardData.ScannerCardDataPoint.DecodePointString(2, 846029267, null);

		private static double storedValue = 0d;

		public static bool TryGetHash(Bitmap bitmap, ref double value)
		{
			// Hashing runs before the lock is taken, so the lock is held only for the compare.
			string hash = ComputeHash(bitmap);
			SpinWait.SpinUntil(() => Interlocked.CompareExchange(ref lockFlag, Locked, Unlocked) == Unlocked);
			try
			{
				// On a mismatch the ref value is left as the caller passed it.
				if (string.CompareOrdinal(hash, storedHash) == 0)
				{
					value = storedValue;
					return true;
				}
				return false;
			}
			finally
			{
				Interlocked.Exchange(ref lockFlag, Unlocked);
			}
		}

		public static void SaveHash(Bitmap bitmap, double value)
		{
			string hash = ComputeHash(bitmap);
			// Hash and value are written under one lock, so a reader never sees a new hash with an
			// old value.
			SpinWait.SpinUntil(() => Interlocked.CompareExchange(ref lockFlag, Locked, Unlocked) == Unlocked);
			storedHash = hash;
			storedValue = value;
			Interlocked.Exchange(ref lockFlag, Unlocked);
		}

		public static double ReadStoredValue()
		{
			double result = 0d;
			SpinWait.SpinUntil(() => Interlocked.CompareExchange(ref lockFlag, Locked, Unlocked) == Unlocked);
			result = storedValue;
			Interlocked.Exchange(ref lockFlag, Unlocked);
			return result;
		}

		private static string ComputeHash(Bitmap bitmap)
		{
			string result;
			ImageConverter imageConverter = new ImageConverter();
			byte[] bytes = imageConverter.ConvertTo(bitmap, typeof(byte[])) as byte[];
			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
			try
			{
				result = Convert.ToBase64String(sha1.ComputeHash(bytes));
			}
			finally
			{
				if (sha1 != null)
				{
					sha1.Dispose();
				}
			}
			return result;
		}
	}
}
