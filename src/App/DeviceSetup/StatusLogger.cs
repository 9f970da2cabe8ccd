using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

namespace App.DeviceSetup
{
    /// <summary>
    /// Writes the library's log entries and debug images, up to MinimumLevel.
    /// </summary>
    internal static class StatusLogger
    {
        public const int LevelErrorOnly = 1;
        public const int LevelFatal = 2;
        public const int LevelAll = 3;

        //0: nothing is written
        public static int MinimumLevel = 0;

        public static void WriteEntry(string method, int level, string message)
        {
            // Levels start at 1, so the default MinimumLevel of 0 writes nothing. Raising it
            // writes that level and every lower one.
            if (level <= MinimumLevel)
            {
                Trace.WriteLine(method + ": " + message);
                Trace.Flush();
            }
        }

        /// <summary>
        /// Name of the method that called the caller (the one that threw)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCallerMethodName()
        {
            // Frame 0 is this method and frame 1 its caller. NoInlining keeps this frame on the
            // stack so the count holds.
            return new StackFrame(2).GetMethod().Name;
        }

        public static void LogImage(int level, Bitmap bitmap, string name)
        {
            if (level <= MinimumLevel)
            {
                // Writes a PNG named after name next to the assembly, replacing any earlier file
                // of that name.
                bitmap.Save(Path.Combine(MiscHelpers.GetAssemblyDirectory(), name + ".png"), ImageFormat.Png);
            }
        }
    }
}
