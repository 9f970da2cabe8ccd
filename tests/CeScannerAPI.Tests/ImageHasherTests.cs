/*
 * Checks that a value stored for an image is found again for an equal copy of that image, and
 * missed for an image that differs by a single pixel.
 */
using System.Drawing;
using App.DeviceSetup;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class ImageHasherTests
    {
        [Fact]
        public void SavedValueIsFoundForTheSameImageOnly()
        {
            var image = new Bitmap(8, 8);
            image.SetPixel(2, 3, Color.Black);
            var other = new Bitmap(8, 8);
            double value = 0;

            Assert.False(ImageHasher.TryGetHash(image, ref value));
            ImageHasher.SaveHash(image, 1.25);
            // The lookup uses a fresh copy rather than the same object, so a hit shows the value
            // is matched by pixel content, not by reference.
            Assert.True(ImageHasher.TryGetHash(new Bitmap(image), ref value));
            Assert.Equal(1.25, value);
            Assert.False(ImageHasher.TryGetHash(other, ref value));
        }
    }
}
