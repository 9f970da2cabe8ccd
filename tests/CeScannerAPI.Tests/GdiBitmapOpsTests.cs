/*
 * Checks GdiBitmapOps on tone changes, resizing, cropping, rotation and copies, bit-depth
 * conversion, dithering, byte round trips and the dark-pixel helpers. Most cases start from tiny
 * images built by Filled at 300 dpi, and AssertPixel compares exact red, green and blue values.
 * That makes each expected number traceable by hand.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using App.DeviceSetup;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class GdiBitmapOpsTests
    {
        private static Bitmap Filled(int width, int height, Color color, PixelFormat format = PixelFormat.Format24bppRgb)
        {
            var image = new Bitmap(width, height, format);
            image.SetResolution(300, 300);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    image.SetPixel(x, y, color);
                }
            }
            return image;
        }

        private static void AssertPixel(Bitmap image, int x, int y, int red, int green, int blue)
        {
            Color color = image.GetPixel(x, y);
            Assert.Equal((red, green, blue), (color.R, color.G, color.B));
        }

        // tone

        [Fact]
        public void BrightnessClampsEachChannel()
        {
            Bitmap image = Filled(1, 1, Color.FromArgb(100, 200, 10));
            // Adding 100 to (100, 200, 10) gives (200, 300, 110), so green clamps to 255; the
            // second step then starts from the clamped value and not from 300.
            GdiBitmapOps.AdjustBrightness(ref image, 100);
            AssertPixel(image, 0, 0, 200, 255, 110);
            GdiBitmapOps.AdjustBrightness(ref image, -150);
            AssertPixel(image, 0, 0, 50, 105, 1);
        }

        [Fact]
        public void ContrastSpreadsAroundTheMiddle()
        {
            Bitmap image = Filled(1, 1, Color.FromArgb(100, 128, 200));
            // The expected values fit scaling each channel's distance from 127.5 by four. 100
            // becomes 17, 128 becomes 129, and 200 overshoots and clamps to 255.
            GdiBitmapOps.AdjustContrast(ref image, 100);
            AssertPixel(image, 0, 0, 17, 129, 255);
        }

        [Fact]
        public void CurveTablesMapEachChannelThroughItsGamma()
        {
            Bitmap image = Filled(1, 1, Color.FromArgb(64, 64, 64));
            // The expected values fit 255 * (v / 255)^(1 / gamma) with v = 64. Gamma 2 gives about
            // 127.8, gamma 1 keeps 64, and gamma 0.5 gives about 16.1.
            GdiBitmapOps.ApplyCurveTables(ref image, 2.0, 1.0, 0.5);
            AssertPixel(image, 0, 0, 128, 64, 16);
        }

        [Fact]
        public void InvertAndGrayscale()
        {
            Bitmap image = Filled(1, 1, Color.FromArgb(200, 100, 50));
            // Inversion is 255 minus each channel. The gray level 124 matches weights 0.299, 0.587
            // and 0.114 (59.8 + 58.7 + 5.7 = 124.2), not the plain average of about 117.
            GdiBitmapOps.InvertColors(ref image);
            AssertPixel(image, 0, 0, 55, 155, 205);
            image = Filled(1, 1, Color.FromArgb(200, 100, 50));
            GdiBitmapOps.ToGrayscale(ref image);
            AssertPixel(image, 0, 0, 124, 124, 124);
        }

        [Fact]
        public void RecolorKeepsTheModesChannel()
        {
            Bitmap image = Filled(1, 1, Color.FromArgb(200, 100, 50));
            // Each mode keeps one channel and zeroes the other two: Normal keeps red, Inverted
            // green and Sepia blue. A fresh image is used each time so that every mode starts from
            // (200, 100, 50).
            GdiBitmapOps.RecolorBitmap(ref image, GdiBitmapOps.ColorMode.Normal);
            AssertPixel(image, 0, 0, 200, 0, 0);
            image = Filled(1, 1, Color.FromArgb(200, 100, 50));
            GdiBitmapOps.RecolorBitmap(ref image, GdiBitmapOps.ColorMode.Inverted);
            AssertPixel(image, 0, 0, 0, 100, 0);
            image = Filled(1, 1, Color.FromArgb(200, 100, 50));
            GdiBitmapOps.RecolorBitmap(ref image, GdiBitmapOps.ColorMode.Sepia);
            AssertPixel(image, 0, 0, 0, 0, 50);
        }

        // geometry

        [Fact]
        public void BilinearResizeGivesValuesBetweenTwoPixels()
        {
            Bitmap image = Filled(2, 1, Color.Black);
            image.SetPixel(1, 0, Color.White);
            Bitmap original = image;
            GdiBitmapOps.ResizeBilinear(ref image, 4, 1);
            // The replaced bitmap has been disposed, so reading its Width throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => original.Width);
            Assert.Equal(new Size(4, 1), image.Size);
            AssertPixel(image, 0, 0, 0, 0, 0);
            // Stretching two pixels to four puts pixel 1 between black and white at 127, and the
            // last pixel takes the white source value in full.
            AssertPixel(image, 1, 0, 127, 127, 127);
            AssertPixel(image, 3, 0, 255, 255, 255);

            // An indexed source comes back as 24-bit RGB, so the expected color is read from the
            // source before the resize instead of being fixed.
            var indexed = new Bitmap(2, 1, PixelFormat.Format8bppIndexed);
            Color first = indexed.GetPixel(0, 0);
            GdiBitmapOps.ResizeBilinear(ref indexed, 4, 1);
            Assert.Equal(PixelFormat.Format24bppRgb, indexed.PixelFormat);
            AssertPixel(indexed, 3, 0, first.R, first.G, first.B);
        }

        [Fact]
        public void CropFillsWhitePastTheSourceEdge()
        {
            Bitmap image = Filled(10, 10, Color.Black);
            // A 10 by 10 cut from (5, 5) reaches past the 10 by 10 source, so only the top-left 5
            // by 5 keeps the black source and the rest is filled white.
            GdiBitmapOps.CropBitmap(ref image, 5, 5, 10, 10, PixelFormat.Format24bppRgb);
            Assert.Equal(new Size(10, 10), image.Size);
            AssertPixel(image, 4, 4, 0, 0, 0);
            AssertPixel(image, 5, 5, 255, 255, 255);
        }

        [Fact]
        public void RotateFlipAndCopies()
        {
            Bitmap image = Filled(2, 1, Color.Black, PixelFormat.Format32bppArgb);
            image.SetPixel(1, 0, Color.White);
            // A 90 degree clockwise turn of a 2 by 1 image moves source pixel (1, 0) to (0, 1).
            GdiBitmapOps.RotateFlip(ref image, RotateFlipType.Rotate90FlipNone);
            Assert.Equal(new Size(1, 2), image.Size);
            AssertPixel(image, 0, 1, 255, 255, 255);

            GdiBitmapOps.CopyToRgb24(ref image);
            Assert.Equal(PixelFormat.Format24bppRgb, image.PixelFormat);
            AssertPixel(image, 0, 1, 255, 255, 255);

            Bitmap scan = Filled(3, 3, Color.Gray, PixelFormat.Format32bppArgb);
            scan.SetResolution(150, 300);
            // CloneWithDpi gives 24-bit RGB from a 32-bit source and keeps unequal horizontal and
            // vertical resolutions apart.
            Bitmap copy = GdiBitmapOps.CloneWithDpi(scan);
            Assert.Equal(PixelFormat.Format24bppRgb, copy.PixelFormat);
            Assert.Equal((150f, 300f), (copy.HorizontalResolution, copy.VerticalResolution));
        }

        // bit depth

        [Fact]
        public void ConvertToOneBitGivesBlackAndWhite()
        {
            Bitmap image = Filled(16, 8, Color.White);
            for (int y = 0; y < 8; y++)
            {
                image.SetPixel(2, y, Color.FromArgb(40, 40, 40));
            }
            // The gray-40 column at x = 2 must come out black and the white field white; (12, 5)
            // is sampled well away from that column.
            Bitmap converted = GdiBitmapOps.ConvertToIndexed(image, 1);
            Assert.Equal(PixelFormat.Format1bppIndexed, converted.PixelFormat);
            Assert.Equal(new Size(16, 8), converted.Size);
            AssertPixel(converted, 2, 5, 0, 0, 0);
            AssertPixel(converted, 12, 5, 255, 255, 255);

            Bitmap copy = GdiBitmapOps.CloneBitmap(converted);
            AssertPixel(copy, 2, 5, 0, 0, 0);
            AssertPixel(copy, 12, 5, 255, 255, 255);
        }

        [Fact]
        public void ConvertToEightBitKeepsGrayLevels()
        {
            Bitmap image = Filled(4, 4, Color.FromArgb(100, 100, 100));
            image.SetPixel(3, 3, Color.FromArgb(230, 230, 230));
            // Levels 100 and 230 read back exactly, so the palette must hold both gray levels.
            Bitmap converted = GdiBitmapOps.ConvertToIndexed(image, 8);
            Assert.Equal(PixelFormat.Format8bppIndexed, converted.PixelFormat);
            AssertPixel(converted, 0, 0, 100, 100, 100);
            AssertPixel(converted, 3, 3, 230, 230, 230);
        }

        [Fact]
        public void ConvertToOtherDepthsIsRefused()
        {
            var error = Assert.Throws<ArgumentException>(() => GdiBitmapOps.ConvertToIndexed(Filled(2, 2, Color.White), 4));
            Assert.Equal("bitsPerPixel", error.ParamName);
            Assert.StartsWith("Only 1 or 8 bits per pixel are supported", error.Message);
        }

        [Fact]
        public void DitherOfMidGrayIsHalfBlackHalfWhite()
        {
            // On 400 pixels of gray 128, any count from 160 to 240 black (40 to 60 percent) is
            // accepted. The diffused error pattern decides each pixel, so no exact count is
            // expected.
            Bitmap image = Filled(20, 20, Color.FromArgb(128, 128, 128));
            GdiBitmapOps.DitherFloydSteinberg(ref image);
            int black = 0;
            for (int y = 0; y < 20; y++)
            {
                for (int x = 0; x < 20; x++)
                {
                    int red = image.GetPixel(x, y).R;
                    Assert.True(red == 0 || red == 255);
                    black += (red == 0) ? 1 : 0;
                }
            }
            Assert.InRange(black, 160, 240);
        }

        // bytes

        [Fact]
        public void BytesRoundTripKeepsThePixels()
        {
            Bitmap image = Filled(3, 2, Color.FromArgb(10, 20, 30));
            image.SetPixel(2, 1, Color.FromArgb(200, 150, 100));
            Bitmap copy = GdiBitmapOps.BitmapFromBytes(GdiBitmapOps.BitmapToBytes(image, ImageFormat.Png));
            AssertPixel(copy, 0, 0, 10, 20, 30);
            AssertPixel(copy, 2, 1, 200, 150, 100);
        }

        [Fact]
        public void RawGrayAndNullableBytesAreInverted()
        {
            // Raw gray bytes are inverted into the image: 0 becomes white, 255 black and 100
            // becomes 155. A null byte reads as white, the same as 0.
            Bitmap raw = GdiBitmapOps.BitmapFromRawGray(new byte[] { 0, 255, 100 }, 3, 1);
            AssertPixel(raw, 0, 0, 255, 255, 255);
            AssertPixel(raw, 1, 0, 0, 0, 0);
            AssertPixel(raw, 2, 0, 155, 155, 155);
            Bitmap nullable = GdiBitmapOps.BitmapFromNullableBytes(new byte?[] { null, 255, 100 }, 3, 1);
            AssertPixel(nullable, 0, 0, 255, 255, 255);
            AssertPixel(nullable, 1, 0, 0, 0, 0);
            AssertPixel(nullable, 2, 0, 155, 155, 155);
        }

        // dark pixels

        [Fact]
        public void ThresholdComparisons()
        {
            // 127 is the first light value and 126 the last dark one.
            Assert.False(GdiBitmapOps.IsLight(126));
            Assert.True(GdiBitmapOps.IsLight(127));
            Assert.True(GdiBitmapOps.IsDark(126));
            Assert.False(GdiBitmapOps.IsDark(127));
        }

        [Fact]
        public void TemplateMatchesExactlyOnePixel()
        {
            // With row stride 5, index 2 * 5 + 2 is pixel (2, 2). The match holds with that single
            // pixel at 200. It fails when the optional last argument is 201, above the stored 200,
            // and fails again once neighbour (1, 1) is also set.
            var buffer = new byte[25];
            buffer[2 * 5 + 2] = 200;
            Assert.True(GdiBitmapOps.MatchesTemplate(buffer, buffer.Length, 2, 2, 4, 4, 5, 1, 2));
            Assert.False(GdiBitmapOps.MatchesTemplate(buffer, buffer.Length, 2, 2, 4, 4, 5, 1, 2, 201));
            buffer[1 * 5 + 1] = 200;
            Assert.False(GdiBitmapOps.MatchesTemplate(buffer, buffer.Length, 2, 2, 4, 4, 5, 1, 2));

            // A single set pixel at (0, 0) still matches, so neighbours that fall outside the
            // buffer do not stop the match.
            var corner = new byte[25];
            corner[0] = 200;
            Assert.True(GdiBitmapOps.MatchesTemplate(corner, corner.Length, 0, 0, 4, 4, 5, 1, 2));
        }
    }
}
