/*
 * Checks DeviceEnumerator.ValidateScanner against USB device trees built in a fresh temp folder
 * that SETUPAPI_USB_ROOT points to. Each test writes device and interface folders holding
 * attribute files, then checks which scanner models are found, not found or unavailable. The
 * constructor creates the folder and sets the variable, and Dispose clears the variable and
 * deletes the folder, so each test sees only its own entries.
 */
using System;
using System.IO;
using App.DeviceSetup;
using Xunit;
using Error = Custom.CeScannerAPI.CeScannerAPIException.CeScannerAPIError;
using Scanner = Custom.CeScannerAPI.CeScannerAPI.Scanner;

namespace CeScannerAPI.Tests
{
    // each test lays out a small sysfs tree of USB devices for the setupapi stand-in
    public class DeviceEnumeratorTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DeviceEnumeratorTests()
        {
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("SETUPAPI_USB_ROOT", root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SETUPAPI_USB_ROOT", null);
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Attributes come as name/value pairs, and each value is written to a file of that name
        /// with a trailing newline; an odd count throws IndexOutOfRangeException on the missing
        /// value.
        /// </summary>
        private void Entry(string name, params string[] attributes)
        {
            Directory.CreateDirectory(Path.Combine(root, name));
            for (int i = 0; i < attributes.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(root, name, attributes[i]), attributes[i + 1] + "\n");
            }
        }

        [Fact]
        public void StandardScannerIsFoundAmongTheUsbDevices()
        {
            Entry("1-1", "idVendor", "0dd4", "idProduct", "0216");
            Entry("1-2", "idVendor", "046d", "idProduct", "0105");
            Assert.Equal(Error.ERR_NO, DeviceEnumerator.ValidateScanner(Scanner.SCAN216));
            Assert.Equal(Error.ERR_DEVICE_NOT_FOUND, DeviceEnumerator.ValidateScanner(Scanner.SCAN105));
        }

        [Fact]
        public void MidSeriesScannerIsFoundThroughThePrinterInterfaceOfItsDevice()
        {
            Entry("2-1", "idVendor", "0dd4", "idProduct", "0200");
            // Folders named device:config.interface belong to device 2-1. Only interface 1 has
            // class 07, and both KUBEII models are found through it while KUBEIII is not.
            Entry("2-1:1.0", "bInterfaceClass", "03", "bInterfaceNumber", "00");
            Entry("2-1:1.1", "bInterfaceClass", "07", "bInterfaceNumber", "01");
            Assert.Equal(Error.ERR_NO, DeviceEnumerator.ValidateScanner(Scanner.KUBEIISCANNER));
            Assert.Equal(Error.ERR_NO, DeviceEnumerator.ValidateScanner(Scanner.KUBEIISCANNERVP));
            Assert.Equal(Error.ERR_DEVICE_NOT_FOUND, DeviceEnumerator.ValidateScanner(Scanner.KUBEIIISCANNER));
        }

        [Fact]
        public void HighSeriesScannerIsFoundThroughItsStillImageInterface()
        {
            Entry("3-1", "idVendor", "0dd4", "idProduct", "0a41");
            Entry("3-1:1.0", "bInterfaceClass", "06", "bInterfaceNumber", "00");
            Assert.Equal(Error.ERR_NO, DeviceEnumerator.ValidateScanner(Scanner.SCANA4VOID));
            Assert.Equal(Error.ERR_DEVICE_NOT_AVAILABLE, DeviceEnumerator.ValidateScanner(Scanner.KUBEIISCANNER));
        }

        [Fact]
        public void EmptyTreeHasNoDeviceAndNoModelIsAParameterError()
        {
            Assert.Equal(Error.ERR_DEVICE_NOT_AVAILABLE, DeviceEnumerator.ValidateScanner(Scanner.SCAN216));
            // NONE is rejected as a parameter error instead of being looked up.
            Assert.Equal(Error.ERR_PARAM_NOT_OK, DeviceEnumerator.ValidateScanner(Scanner.NONE));
        }
    }
}
