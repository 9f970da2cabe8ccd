/*
 * Six static read-only boolean switches, set once when the type initializes.
 */
namespace App.DeviceSetup
{
	internal sealed class FeatureFlags
	{
		public static readonly bool IsCachingEnabled;

		public static readonly bool IsLoggingEnabled;

		public static readonly bool IsDebugMode;

		public static readonly bool IsStrictMode;

		public static readonly bool IsAutoRetry;

		public static readonly bool IsSilent;

		/// <summary>
		/// Runs once before first access; after that, readonly blocks reassignment, so changing a
		/// flag means editing here.
		/// </summary>
		static FeatureFlags()
		{
			IsCachingEnabled = true;
			IsLoggingEnabled = false;
			IsDebugMode = false;
			IsStrictMode = true;
			IsAutoRetry = true;
			IsSilent = true;
		}
	}
}
