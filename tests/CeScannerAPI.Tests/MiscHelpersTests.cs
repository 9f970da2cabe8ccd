/*
 * Checks the numeric helpers, which ignore the extreme values, along with enum description lookup
 * and a recursive folder size total built in a temporary folder.
 */
using System.IO;
using App.DeviceSetup;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class MiscHelpersTests
    {
        [Fact]
        public void MeanDropsTheLargestAndSmallest()
        {
            // Sorted, the input is -50, 4, 5, 6, 100. Dropping both ends leaves 4, 5, 6, whose
            // mean is 5.
            Assert.Equal(5, MiscHelpers.ComputeMean(new[] { 100, 4, 5, 6, -50 }));
        }

        [Fact]
        public void MinimumAndMaximumGiveTheSecondSmallestAndLargest()
        {
            int[] values = { 7, 1, 9, 3, 12 };
            // Sorted, the values are 1, 3, 7, 9, 12, so the second smallest is 3 and the second
            // largest is 9.
            Assert.Equal(3, MiscHelpers.FindMinimum(values));
            Assert.Equal(9, MiscHelpers.FindMaximum(values));
        }

        [Fact]
        public void DescriptionOfAnEnumValue()
        {
            Assert.Equal("Half Black / White", ScanSettings2.ImageFilter.ThresholdMode.HalfBlackWhite.GetDescription());
        }

        [Fact]
        public void TotalFileSizeCountsEveryFileBelowTheFolder()
        {
            // A random name under the temp path keeps runs from sharing a folder.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "inner"));
            try
            {
                File.WriteAllBytes(Path.Combine(folder, "a.bin"), new byte[10]);
                File.WriteAllBytes(Path.Combine(folder, "inner", "b"), new byte[25]);
                // Both files count, including the one in a subfolder and the one without an
                // extension: 10 + 25 = 35 bytes.
                Assert.Equal(35, MiscHelpers.GetTotalFileSize(folder));
            }
            finally
            {
                // The recursive delete runs in finally, so the folder is removed even when the
                // assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
