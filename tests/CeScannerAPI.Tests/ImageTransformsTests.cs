using System.Drawing;
using App.DeviceSetup;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class ImageTransformsTests
    {
        [Fact]
        public void WrappedBitmapIsDarkExactlyWhereTheImageIsDark()
        {
            var image = new Bitmap(40, 30);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, 5, 7, 10, 4);
            }
            image.SetPixel(30, 20, Color.FromArgb(120, 120, 120));
            image.SetPixel(31, 20, Color.FromArgb(135, 135, 135));

            ImageData data = ImageTransforms.WrapBitmap(image);

            Assert.Equal(40, data.Quality);
            Assert.Equal(30, data.Depth);
            for (int y = 0; y < 30; y++)
            {
                for (int x = 0; x < 40; x++)
                {
                    bool dark = (x >= 5 && x < 15 && y >= 7 && y < 11) || (x == 30 && y == 20);
                    Assert.Equal(dark ? 0 : 255, data.Bytes[y * 40 + x]);
                }
            }
        }
    }
}
