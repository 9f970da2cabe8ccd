/*
 * Checks two things about CeScannerAPIException. Building one from an error code fills in its code
 * and description, and writes a trace line only while StatusLogger.MinimumLevel admits it. A
 * binary-serialized copy keeps the message, the inner exception, the description and the code. The
 * class is in the StatusLogger collection because it changes the static MinimumLevel, so xUnit
 * does not run it in parallel with the other tests in that collection.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using App.DeviceSetup;
using Custom.CeScannerAPI;
using Xunit;

namespace CeScannerAPI.Tests
{
    [Collection("StatusLogger")]
    public class CeScannerAPIExceptionTests
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so the logged entry names
        /// ThrowDeviceNotFound as the method that created the exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static CeScannerAPIException ThrowDeviceNotFound()
        {
            return new CeScannerAPIException(CeScannerAPIException.CeScannerAPIError.ERR_DEVICE_NOT_FOUND);
        }

        [Fact]
        public void ErrorCarriesItsDescriptionAndIsLoggedUpToMinimumLevel()
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                StatusLogger.MinimumLevel = StatusLogger.LevelErrorOnly;
                var error = ThrowDeviceNotFound();
                Assert.Equal(CeScannerAPIException.CeScannerAPIError.ERR_DEVICE_NOT_FOUND, error.CErrorCode);
                Assert.Equal("Scanner Device not found", error.errorDescription);
                Assert.Contains("ThrowDeviceNotFound: ERR_DEVICE_NOT_FOUND : Scanner Device not found", log.ToString());

                // Lowering the level back to 0 must stop the entry, so the captured text keeps its
                // length.
                StatusLogger.MinimumLevel = 0;
                int written = log.ToString().Length;
                ThrowDeviceNotFound();
                Assert.Equal(written, log.ToString().Length);
            }
            finally
            {
                StatusLogger.MinimumLevel = 0;
                Trace.Listeners.Remove(listener);
            }
        }

        [Fact]
        public void SerializedErrorKeepsItsMessageInnerExceptionAndCode()
        {
            var error = new CeScannerAPIException("read failed", new IOException("disk"), CeScannerAPIException.CeScannerAPIError.ERR_READ_FILE_ERROR);
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, error);
            stream.Position = 0;
            var copy = (CeScannerAPIException)new BinaryFormatter().Deserialize(stream);
            Assert.Equal("read failed", copy.Message);
            Assert.Equal("disk", copy.InnerException.Message);
            Assert.Equal("read failed", copy.errorDescription);
            Assert.Equal(CeScannerAPIException.CeScannerAPIError.ERR_READ_FILE_ERROR, copy.CErrorCode);
        }
    }
}
