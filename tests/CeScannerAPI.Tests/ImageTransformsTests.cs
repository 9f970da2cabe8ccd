/*
 * Checks how images are turned into one-byte-per-pixel data and how rotation sizes and places the
 * result. Test images are built by Paper, then checked pixel by pixel or by size.
 */
using System;
using System.Drawing;
using App.DeviceSetup;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class ImageTransformsTests
    {
        // white paper with one black rectangle
        internal static Bitmap Paper(int width, int height, Rectangle black)
        {
            var image = new Bitmap(width, height);
            image.SetResolution(300, 300);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, black);
            }
            return image;
        }

        [Fact]
        public void WrappedBitmapIsDarkExactlyWhereTheImageIsDark()
        {
            Bitmap image = Paper(40, 30, new Rectangle(5, 7, 10, 4));
            // These two greys set bounds on the threshold: 120 must read as dark and 135 as light,
            // so the cut-off lies between them.
            image.SetPixel(30, 20, Color.FromArgb(120, 120, 120));
            image.SetPixel(31, 20, Color.FromArgb(135, 135, 135));

            ImageData data = ImageTransforms.WrapBitmap(image);

            Assert.Equal(40, data.Width);
            Assert.Equal(30, data.Height);
            for (int y = 0; y < 30; y++)
            {
                for (int x = 0; x < 40; x++)
                {
                    // Rectangle (5, 7, 10, 4) covers x 5 to 14 and y 7 to 10.
                    bool dark = (x >= 5 && x < 15 && y >= 7 && y < 11) || (x == 30 && y == 20);
                    // Bytes is read row by row, one byte per pixel, so pixel (x, y) is at y * 40 +
                    // x.
                    Assert.Equal(dark ? 0 : 255, data.Bytes[y * 40 + x]);
                }
            }
        }

        [Fact]
        public void RotationTurnsTheImageAboutTheCentreOfASquareOfTheDiagonal()
        {
            Bitmap image = Paper(100, 60, new Rectangle(78, 8, 5, 5));

            Bitmap rotated = ImageTransforms.RotateBitmap(image, 30, false, false);

            // The output is a square whose side is the truncated diagonal: sqrt(10000 + 3600) is
            // about 116.6, giving 116.
            int side = (int)Math.Sqrt(100 * 100 + 60 * 60);
            Assert.Equal(new Size(side, side), rotated.Size);
            // The integer division gives c = 58. The centre of the dot, (80, 10), is shifted by
            // the padding (8, 28) to (88, 38), which is (30, -20) from the centre. The angle a is
            // 30 degrees in radians.
            double c = side / 2, dx = 80 + (side - 100) / 2 - c, dy = 10 + (side - 60) / 2 - c, a = Math.PI / 6;
            // Rotating (30, -20) by 30 degrees lands near (94, 56).
            Color dot = rotated.GetPixel((int)Math.Round(c + dx * Math.Cos(a) - dy * Math.Sin(a)), (int)Math.Round(c + dx * Math.Sin(a) + dy * Math.Cos(a)));
            // The pixel there must be opaque and dark, so the dot moved to where the rotation puts
            // it.
            Assert.True(dot.A == 255 && dot.R < 128);
        }

        [Fact]
        public void StretchAndMatchedResolutionChangeTheHeightBeforeRotating()
        {
            var tall = new Bitmap(100, 250);
            tall.SetResolution(300, 300);
            // The stretch scales the height by 1.016, so 250 becomes 254.
            int stretched = (int)(250 * 1.016);
            // The width is then the truncated diagonal of 100 by 254, sqrt(74516), which is about
            // 272.97, giving 272.
            Assert.Equal((int)Math.Sqrt(100 * 100 + stretched * stretched), ImageTransforms.RotateBitmap(tall, 10, true, false).Width);

            var scan = new Bitmap(100, 100);
            // With vertical resolution twice the horizontal, matching scales the height by 100 /
            // 200 to 50, so the side is sqrt(12500), about 111.8, giving 111.
            scan.SetResolution(100, 200);
            Assert.Equal((int)Math.Sqrt(100 * 100 + 50 * 50), ImageTransforms.RotateBitmap(scan, 10, false, true).Width);
        }
    }
}
