/*
 * Checks whether a given scanner model is attached by listing present Windows device interfaces
 * through SetupAPI and configuration-manager calls. ValidateScanner picks one of three interface
 * classes from bits of the model value, collects the devices whose instance IDs carry the vendor
 * prefix, and compares their VID/PID text with the model's expected pair. FindDevices does the
 * native walk: it opens a device information set for one class GUID and enumerates interfaces by
 * index. It resolves each interface to a device instance ID, moving to the parent for composite
 * interfaces, and cuts out the VID/PID text. The result is an error code, with ERR_NO meaning a
 * match.
 */
using System;

using Custom.CeScannerAPI;

using System.Runtime.InteropServices;
using Microsoft.Win32;
using Nini.Ini;

namespace App.DeviceSetup
{
    /// <summary>
    /// Summary description for DeviceEnumerator.
    /// </summary>
    internal sealed partial class DeviceEnumerator
    {
        //device information
        private struct SP_DEVINFO_DATA
        {
            /// <summary>
            /// Must hold Marshal.SizeOf of this struct before SetupDiGetDeviceInterfaceDetail fills
            /// it. DevInst is the instance handle that FindDevices passes to CM_Get_Device_ID.
            /// </summary>
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            public nint Reserved;
        };

        //device interface information
        private struct SP_DEVICE_INTERFACE_DATA
        {
            /// <summary>
            /// Set once in FindDevices to the marshalled size; the same instance is reused for
            /// every enumeration index.
            /// </summary>
            public uint cbSize;
            public Guid InterfaceClassGuid;
            public uint Flags;
            public nuint Reserved;
        };

        //device interface detail structure
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            /// <summary>
            /// Holds the size of the fixed header only, not of the whole struct; FindDevices sets
            /// it according to process bitness.
            /// </summary>
            public uint cbSize;
            /// <summary>
            /// DevicePath is marshalled as an inline buffer of 256 characters. The struct's
            /// marshalled size is what FindDevices reports as the available buffer size.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string DevicePath;
        };

        //device information function declarations
        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        private static extern nint SetupDiGetClassDevs(ref Guid ClassGuid, nint Enumerator, nint hwndParent, uint Flags);

        [DllImport("setupapi.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern bool SetupDiEnumDeviceInterfaces(
            nint DeviceInfoSet,                      //device set
            ref SP_DEVINFO_DATA DeviceInfoData,      //DLLData
            ref Guid InterfaceGuid,              //Guid
            uint MemberIndex,                        //index
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);//interface data

        /// <summary>
        /// This overload takes DeviceInfoData as a plain pointer, so FindDevices can pass 0 and
        /// enumerate the interfaces of every device in the set, not just one.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInterfaces(
            nint DeviceInfoSet,                      //device set
            nint DeviceInfoData,     //DLLData
            ref Guid InterfaceGuid,              //Guid
            uint MemberIndex,                        //index
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        /// <summary>
        /// FindDevices combines PRESENT and DEVICEINTERFACE, 0x02 | 0x10 = 0x12, so only interfaces
        /// of the given class on devices present now are listed.
        /// </summary>
        [Flags]
        private enum DIGCF_FLAGS : uint
        {
            DIGCF_DEFAULT = 0x00000001,  // only valid with DIGCF_DEVICEINTERFACE
            DIGCF_PRESENT = 0x00000002,
            DIGCF_ALLCLASSES = 0x00000004,
            DIGCF_PROFILE = 0x00000008,
            DIGCF_DEVICEINTERFACE = 0x00000010,
        }

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(
           nint DeviceInfoSet);

        //device information function definition for getting interface detail information
        [DllImport("setupapi.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern bool SetupDiGetDeviceInterfaceDetail(
            nint DeviceInfoSet,                      //device set
            ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData,  //interface data
            ref SP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData, //detail data
            uint DeviceInterfaceDetailDataSize,          //interface detail data
            out uint DeviceInterfaceDetailDataRequired,      //detail data
            ref SP_DEVINFO_DATA DeviceInfoData);           //DLLData

        /** VID/PID string pattern */
        private const string STR_VIDPID = "VID_";
        /** PID string pattern in device string ID */
        private const string STR_PID = "PID_";
        /** MI string pattern in device string ID */
        private const string STR_MI = "MI_";

        /// <summary>
        /// BufferLen counts characters; FindDevices passes 512 for its 1024-byte buffer, which fits
        /// two-byte characters.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Auto)]
        private static extern int CM_Get_Device_ID(uint dnDevInst, nint Buffer,
            int BufferLen, int ulFlags);

        /// <summary>
        /// Writes the parent's instance into pdnDevInstRet; FindDevices passes the same variable as
        /// both input and output.
        /// </summary>
        [DllImport("setupapi.dll")]
        private static extern int CM_Get_Parent(out uint pdnDevInstRet,
            uint dnDevInst, int ulFlags);

        /**
     * Searches for definite scanner among the connected devices.
     * @param givenScanner Scanner the scanner model to look for
     */
        public static CeScannerAPIException.CeScannerAPIError ValidateScanner(
            CeScannerAPI.Scanner givenScanner)
        {
            // NONE is rejected before any hardware enumeration.
            if (givenScanner == CeScannerAPI.Scanner.NONE)
            {
                return CeScannerAPIException.CeScannerAPIError.ERR_PARAM_NOT_OK;
            }
            string vidPid;
            int deviceIndex;
            ScannerDevice[] devices = null;

            // The 0x4000 bit is tested first, so a value with both 0x4000 and 0x100 set is
            // searched among still image interfaces. With neither bit set, the search falls back
            // to plain USB devices.
            if (((int)givenScanner & 0x4000) != 0)
            {
                devices = FindHighSeriesDevices();
            }
            else if (((int)givenScanner & 0x100) != 0)
            {
                devices = FindMidSeriesDevices();
            }
            else
            {
                devices = FindStandardDevices();
            }

            // An empty search returns here before the model is looked up, so even a model without
            // a case below gets ERR_DEVICE_NOT_AVAILABLE when nothing is attached.
            if (devices.Length == 0)
            {
                return CeScannerAPIException.CeScannerAPIError.ERR_DEVICE_NOT_AVAILABLE;
            }

            // Every listed case replaces this initial value, and the default case returns without
            // using it.
            vidPid = ScannerCardData.ScannerCardDataPoint.DecodePointString(3, 846029266, null);

            switch (givenScanner)
            {
                case CeScannerAPI.Scanner.SCAN216:
                    vidPid = ScannerDefaults.Scan216VidPid;
                    break;
                case CeScannerAPI.Scanner.SCAN216H300:
                    vidPid = ScannerDefaults.Scan216H300VidPid;
                    break;
                case CeScannerAPI.Scanner.KUBEIISCANNERVP:
                    vidPid = ScannerDefaults.KubeIIScannerVpVidPid;
                    break;
                case CeScannerAPI.Scanner.KUBEIISCANNER:
                    vidPid = ScannerDefaults.KubeIIScannerVidPid;
                    break;
                case CeScannerAPI.Scanner.KUBEIISCANNER120:
                    vidPid = ScannerDefaults.KubeIIScanner120VidPid;
                    break;
                case CeScannerAPI.Scanner.KUBEIIISCANNER:
                    vidPid = ScannerDefaults.KubeIIIScannerVidPid;
                    break;
                case CeScannerAPI.Scanner.SCANNERA4COLOR:
                    vidPid = ScannerDefaults.ScannerA4ColorVidPid;
                    break;
                case CeScannerAPI.Scanner.SCANA4VOID:
                    vidPid = ScannerDefaults.ScanA4VoidVidPid;
                    break;
                case CeScannerAPI.Scanner.SCANA4SE:
                    vidPid = ScannerDefaults.ScanA4SeVidPid;
                    break;
                case CeScannerAPI.Scanner.SCANNERA6:
                    vidPid = ScannerDefaults.ScannerA6VidPid;
                    break;
                case CeScannerAPI.Scanner.SCAN105:
                    vidPid = ScannerDefaults.Scan105VidPid;
                    break;
                default:
                    return CeScannerAPIException.CeScannerAPIError.ERR_PARAM_NOT_OK;
            }

            // Rejects a model whose configured pair has zero length before it is compared below.
            if (IniWriter.GetStringLength<string>(vidPid, '˱', 680) == 0)
            {
                return CeScannerAPIException.CeScannerAPIError.ERR_PARAM_NOT_OK;
            }

            // Both sides are normalized before matching, and the first matching device ends the
            // search with ERR_NO. ERR_DEVICE_NOT_FOUND means devices of the series exist but none
            // carries this model's pair.
            for (deviceIndex = 0; deviceIndex < devices.Length;
                 deviceIndex++)
            {
                if (ScannerCardData.StringMatches<string, string>(
                        IniItem.NormalizeText<string>(vidPid, 633, 'Ȕ'),
                        IniItem.NormalizeText<string>(devices[deviceIndex].VidPid, 649, 'ˤ'),
                        'Ⱦ', 526))
                {
                    return CeScannerAPIException.CeScannerAPIError.ERR_NO;
                }
            }


            return CeScannerAPIException.CeScannerAPIError.ERR_DEVICE_NOT_FOUND;
        }

        /// <summary>
        ///  Finds the devices of the given vid/pid among the USB devices.
        /// </summary>
        private static ScannerDevice[] FindUsbDevices(string vid, string pid)
        {
            // new Guid throws FormatException if the returned text is not a valid GUID, and
            // nothing here catches it.
            string usbDevGUID = ScannerCardData.ScannerCardDataPoint.DecodePointString(6, 846030735, null);
            Guid guid = new Guid(usbDevGUID);
            ScannerDevice[] ret = FindDevices(vid, pid, guid);
            return ret;
        }

	/// <summary>
        ///  Finds the devices of the given vid/pid among the USB printer interfaces.
        /// </summary>
        private static ScannerDevice[] FindUsbPrinterDevices(string vid, string pid)
        {
            string printerGUID = ScannerCardData.DecodeTypeString(4, 1600852090, typeof(PropertyBinder));
            Guid guid = new Guid(printerGUID);
            return FindDevices(vid, pid, guid);
        }

/// <summary>
        ///  Finds the devices of the given vid/pid among the still image interfaces.
        /// </summary>
        private static ScannerDevice[] FindStillImageDevices(string vid, string pid)
        {
            string stillImageGUID = ScannerCardData.DecodeString(5, null, 46463187, 4);
            Guid guid = new Guid(stillImageGUID);
            return FindDevices(vid, pid, guid);
        }

        /** Custom's USB vendor id */
        private const string STR_VID = "0DD4";

        /// <summary>
        ///  Finds the standard series devices, among the USB devices.
        /// </summary>
        private static ScannerDevice[] FindStandardDevices()
        {
            // All three series searches pass the same vendor text, VID_0DD4, and the bare PID_
            // marker; they differ only in the interface class GUID.
            return FindUsbDevices(STR_VIDPID + STR_VID, STR_PID);
        }

        /// <summary>
        ///  Finds the mid series devices, among the USB printer interfaces.
        /// </summary>
        private static ScannerDevice[] FindMidSeriesDevices()
        {
            return FindUsbPrinterDevices(STR_VIDPID + STR_VID, STR_PID);
        }

        /// <summary>
        ///  Finds the high series devices, among the still image interfaces.
        /// </summary>
        private static ScannerDevice[] FindHighSeriesDevices()
        {
            return FindStillImageDevices(STR_VIDPID + STR_VID, STR_PID);
        }

        /// <summary>
        ///  Finds the present devices of the given vid/pid among the interfaces of the given class.
        /// </summary>
        private static ScannerDevice[] FindDevices(string vid, string pid, Guid guid)
        {
            var ret = new System.Collections.Generic.List<ScannerDevice>();
            // The set handle is destroyed after the loop, and the one 1024-byte buffer is reused
            // for every device ID read.
            nint devInfoSet = SetupDiGetClassDevs(ref guid, 0, 0, (uint)(DIGCF_FLAGS.DIGCF_PRESENT | DIGCF_FLAGS.DIGCF_DEVICEINTERFACE));
            nint buffer = Marshal.AllocHGlobal(1024);
            SP_DEVICE_INTERFACE_DATA interfaceData = new SP_DEVICE_INTERFACE_DATA();
            interfaceData.cbSize = (uint)Marshal.SizeOf(interfaceData);

            // Enumeration stops at the first index for which SetupDiEnumDeviceInterfaces returns
            // false, which also happens once no interfaces are left.
            for (uint index = 0; SetupDiEnumDeviceInterfaces(devInfoSet, 0, ref guid, index, ref interfaceData); index++)
            {
                SP_DEVINFO_DATA devInfoData = new SP_DEVINFO_DATA();
                devInfoData.cbSize = (uint)Marshal.SizeOf(devInfoData);
                SP_DEVICE_INTERFACE_DETAIL_DATA detailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();
                // The conditional operator binds looser than +, so this is 8 in a 64-bit process
                // and 4 plus the character size otherwise, e.g. 4 + 2 = 6 with two-byte
                // characters. SetupAPI expects this header size here, not the full struct size.
                detailData.cbSize = (uint)(IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                uint required;
                if (!SetupDiGetDeviceInterfaceDetail(devInfoSet, ref interfaceData, ref detailData, (uint)Marshal.SizeOf(detailData), out required, ref devInfoData))
                {
                    // An interface whose details cannot be read is skipped, and its device is not
                    // reported.
                    continue;
                }

                // instance id of the device, or of its parent for an interface of a composite device
                uint devInst = devInfoData.DevInst;
                CM_Get_Device_ID(devInst, buffer, 512, 0);
                string deviceId = Marshal.PtrToStringAuto(buffer);
                // When the ID contains MI_, the parent's ID replaces it, so the VID/PID text is
                // taken from the parent device.
                if (deviceId.Contains(STR_MI))
                {
                    CM_Get_Parent(out devInst, devInst, 0);
                    CM_Get_Device_ID(devInst, buffer, 512, 0);
                    deviceId = Marshal.PtrToStringAuto(buffer);
                }

                int vidIdx = deviceId.IndexOf(vid);
                int pidIdx = deviceId.IndexOf(pid);
                // PID_ must appear after the vendor text; an ID without the vendor text, or with
                // the PID marker before it, is ignored.
                if (vidIdx >= 0 && pidIdx > vidIdx)
                {
                    ScannerDevice device = new ScannerDevice();
                    // Takes the text from VID_ through PID_ and its four digits. E.g. in
                    // USB\VID_0DD4&PID_0123\5, vidIdx is 4 and pidIdx is 13, so the length is 13 +
                    // 4 + 4 - 4 = 17 and the result is VID_0DD4&PID_0123.
                    device.VidPid = deviceId.Substring(vidIdx, pidIdx + STR_PID.Length + 4 - vidIdx);
                    ret.Add(device);
                }
            }

            Marshal.FreeHGlobal(buffer);
            SetupDiDestroyDeviceInfoList(devInfoSet);
            return ret.ToArray();
        }

        /// <summary>
        /// Instance field set to a new ScannerDevice; none of the static methods above read or set
        /// it.
        /// </summary>
        public ScannerDevice DefaultDevice = new ScannerDevice();
    }
}
