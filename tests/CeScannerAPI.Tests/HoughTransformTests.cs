/*
 * Checks HoughTransform on synthetic cards. It covers skew estimates in both scan modes, the
 * edge-point debug image written through StatusLogger, cropping with a margin taken from
 * ScaleSettings, binarization and whitening of top rows. The class is in the StatusLogger
 * collection because one test changes the static MinimumLevel, so it does not run in parallel with
 * the exception tests.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using App.DeviceSetup;
using Xunit;

namespace CeScannerAPI.Tests
{
    [Collection("StatusLogger")]
    public class HoughTransformTests
    {
        // white paper with a black filled rectangle turned by angle degrees about the centre
        internal static Bitmap DrawCard(float angle, int width = 600, int height = 450)
        {
            var image = new Bitmap(width, height);
            image.SetResolution(300, 300);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                graphics.TranslateTransform(width / 2f, height / 2f);
                graphics.RotateTransform(angle);
                graphics.FillRectangle(Brushes.Black, -width / 3f, -height / 3f, width * 2 / 3f, height * 2 / 3f);
            }
            return image;
        }

        // -0.6 degrees puts the vertical edges just under 180 degrees: the accumulator's second window
        [Theory]
        [InlineData(0.8f)]
        [InlineData(-0.6f)]
        public void SkewOfATurnedCardIsFoundAlongBothAxes(float angle)
        {
            var hough = new HoughTransform(20);
            Bitmap card = DrawCard(angle);
            // Both scan modes must return the drawn angle itself within 0.1 degree, even though
            // the vertical call is passed 89.5 where the horizontal one gets 0.5.
            Assert.InRange(hough.EstimateSkew(card, 1, 1, 0, HoughTransform.ScanMode.Horizontal, 5, 0.5, 1), angle - 0.1, angle + 0.1);
            Assert.InRange(hough.EstimateSkew(card, 1, 1, 0, HoughTransform.ScanMode.Vertical, 5, 89.5, 1), angle - 0.1, angle + 0.1);
        }

        [Fact]
        public void EdgePointImageIsSavedOnlyAtLevelAll()
        {
            string file = Path.Combine(MiscHelpers.GetAssemblyDirectory(), "EdgePoints.png");
            var hough = new HoughTransform(20);
            try
            {
                File.Delete(file);
                StatusLogger.MinimumLevel = StatusLogger.LevelFatal;
                // At LevelFatal the edge-point image must not be written. At LevelAll it is saved
                // as EdgePoints.png next to the assembly, at the 300 pixel input width.
                hough.EstimateSkew(DrawCard(1f, 300, 200), 2, 2, 0, HoughTransform.ScanMode.Horizontal, 5, 0.5, 1);
                Assert.False(File.Exists(file));

                StatusLogger.MinimumLevel = StatusLogger.LevelAll;
                hough.EstimateSkew(DrawCard(1f, 300, 200), 2, 2, 0, HoughTransform.ScanMode.Horizontal, 5, 0.5, 1);
                using (var saved = new Bitmap(file))
                {
                    Assert.Equal(300, saved.Width);
                }
            }
            finally
            {
                StatusLogger.MinimumLevel = 0;
                File.Delete(file);
            }
        }

        [Fact]
        public void CropCutsTheContentOutWithAMarginClampedToTheImage()
        {
            Bitmap image = ImageTransformsTests.Paper(600, 400, new Rectangle(3, 80, 592, 170));
            ScaleSettings.SetScale(600, 400);
            // The expected margins are each side divided by ScaledOffsetZ, which is read after
            // SetScale(600, 400) has run.
            int marginX = 600 / ScaleSettings.ScaledOffsetZ, marginY = 400 / ScaleSettings.ScaledOffsetZ;
            int x = -1, y = -1;

            new HoughTransform(20).CropBitmap(ref image, ref x, ref y);

            Assert.Equal(0, x);
            // The content starts at x = 3, closer to the left edge than the margin, so the crop
            // origin clamps to 0 and the width stays 600. Top and bottom each gain one margin: y =
            // 80 - marginY and height 170 + 2 * marginY.
            Assert.Equal(80 - marginY, y);
            Assert.Equal(new Size(600, 170 + 2 * marginY), image.Size);
            Assert.Equal(300, image.VerticalResolution);
            // (3, marginY) is the content's top-left corner in the cropped image, and (2, marginY
            // - 1) lies just outside it.
            Assert.Equal(Color.Black.ToArgb(), image.GetPixel(3, marginY).ToArgb());
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(2, marginY - 1).ToArgb());
        }

        // in a domain of its own: the scale's first call, as a program's first 200 x 200 scan makes it
        [Fact]
        public void CropOfTheFirst200PixelScanKeepsItsMargin()
        {
            // A fresh AppDomain gives ScaleSettings untouched static state, so SetScale(200, 200)
            // is its first call there. The expected origin subtracts a margin of 200 / 31 = 6 from
            // (50, 80), giving (44, 74).
            AppDomain domain = AppDomain.CreateDomain("first scan", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(CropFirst200PixelScan);
                Assert.Equal(new Point(50 - 200 / 31, 80 - 200 / 31), domain.GetData("origin"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void CropFirst200PixelScan()
        {
            Bitmap image = ImageTransformsTests.Paper(200, 200, new Rectangle(50, 80, 100, 40));
            ScaleSettings.SetScale(200, 200);
            int x = -1, y = -1;
            new HoughTransform(20).CropBitmap(ref image, ref x, ref y);
            // Point is serializable, so SetData can hand it back across the domain boundary.
            AppDomain.CurrentDomain.SetData("origin", new Point(x, y));
        }

        [Fact]
        public void BinarizeBlackensAMostlyBlackFirstRowOverAWhiteSecondRow()
        {
            var hough = new HoughTransform(20);
            var image = new Bitmap(100, 3, PixelFormat.Format24bppRgb);
            for (int x = 0; x < 100; x++)
            {
                // With 99 of 100 pixels black, the row is blackened in full and the call returns
                // true. With 98 of 100 it returns false, and pixel 50 stays white.
                image.SetPixel(x, 0, x == 50 ? Color.White : Color.Black);
                image.SetPixel(x, 1, Color.White);
            }
            Assert.True(hough.BinarizeBitmap(ref image));
            Assert.Equal(Color.Black.ToArgb(), image.GetPixel(50, 0).ToArgb());

            image.SetPixel(50, 0, Color.White);
            image.SetPixel(51, 0, Color.White);
            Assert.False(hough.BinarizeBitmap(ref image));
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(50, 0).ToArgb());
        }

        [Fact]
        public void FillBackgroundWhitensTheTopRows()
        {
            var image = new Bitmap(20, 10);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Black);
            }
            // Passing 4 whitens rows 0 to 3 and leaves row 4 black, checked at x = 10.
            new HoughTransform(20).FillBackground(ref image, 4);
            Assert.Equal(Color.White.ToArgb(), image.GetPixel(10, 3).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), image.GetPixel(10, 4).ToArgb());
        }
    }
}
