using System;
using System.Drawing;
using System.Drawing.Imaging;
using App.DeviceSetup;

namespace CeScannerExample
{
    /// <summary>
    /// Cleans a scanned card as a scanner application does: crop to content, skew estimate,
    /// rotation back. Usage: CeScannerExample input-image output.png
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // The input path comes from args[0] and the output path from args[1].
            Bitmap image = new Bitmap(args[0]);
            // Must run before CropBitmap, which divides by ScaleSettings.ScaledOffsetZ to size its
            // margins.
            ScaleSettings.SetScale(image.Width, image.Height);

            int left = 0;
            int top = 0;
            HoughTransform hough = new HoughTransform(ScannerDefaults.StepsPerDegree);
            hough.CropBitmap(ref image, ref left, ref top);
            float skew = hough.EstimateSkew(image, 1, 1, 0, HoughTransform.ScanMode.Horizontal, 5, 0.5, 1);

            // Rotating by the negated estimate turns the measured tilt back.
            Bitmap straightened = ImageTransforms.RotateBitmap(image, -skew, false, false);
            straightened.Save(args[1], ImageFormat.Png);
            Console.WriteLine("crop origin: {0}, {1}", left, top);
            Console.WriteLine("skew: {0:F2} degrees", skew);
        }
    }
}
