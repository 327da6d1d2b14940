/*
 * Exposes a native X-ray sensor library to C# through P/Invoke, and every import uses the Cdecl
 * calling convention. Each native export appears twice: once as a raw extern whose name ends in
 * Api, and once as a public static wrapper that catches any managed exception and returns 0
 * instead. Such exceptions include a missing DLL or entry point and bad buffer arguments. Wrappers
 * with out parameters assign them before the call, so callers still get defined values when the
 * call throws. Four wrappers do their own marshalling: device search, image fetch, error text and
 * correction buffer. Each allocates unmanaged memory, passes the pointer to the native function,
 * copies the result back and frees the memory. The class keeps no state: the handle from
 * XRay_OpenDevice is an IntPtr that the caller passes to every per-device call.
 */
using System;
using System.Runtime.InteropServices;

namespace IO_XRayUSB_CSharp
{
    /// <summary>
    /// Static-only wrapper with no fields, so concurrent callers share nothing here; any per-device
    /// state lives behind the native handle.
    /// </summary>
    public class IO_XRayUSB
    {
        //---------------------------------------------------------
        //- declaration des constantes
        private const string XRAY_DLL_NAME = @"IO_XRayUSB_MD_VC80.dll";

        /// <summary>
        /// Has the same value, 1, as XRayAutoTest1 declared further down.
        /// </summary>
        public const int XRAY_AUTO_TEST_1 = 1;

        /// <summary>
        /// Plugged is 0 and unplugged is 1, so a zero state value means plugged, not "no value".
        /// </summary>
        public const int XRAY_USB_PLUGGED_DEVICE   = 0;
        public const int XRAY_USB_UNPLUGGED_DEVICE = 1;

        public const int EVENT_XRAY_DETECTED = 1;

        /// <summary>
        /// Sensor bits occupy the low byte, and XRAY_FLAGS_ALL_SENSORS = 0xff covers bits 0-7.
        /// Device-use bits sit in 0xf00. One value can therefore combine both kinds, e.g.
        /// XRAY_FLAGS_SENSOR_IO_750 | XRAY_FLAGS_FREE_DEVICES = 0x102.
        /// </summary>
        public const int XRAY_FLAGS_SENSOR_IO_900  = 0x1;
        public const int XRAY_FLAGS_SENSOR_IO_750  = 0x2;
        public const int XRAY_FLAGS_SENSOR_IO_600  = 0x4;
        public const int XRAY_FLAGS_ALL_SENSORS    = 0xff;
        /// <summary>
        /// FREE (0x100) and USED (0x200) are separate bits, so OR-ing them gives 0x300, a subset of
        /// XRAY_FLAGS_ALL_DEVICES (0xf00).
        /// </summary>
        public const int XRAY_FLAGS_FREE_DEVICES   = 0x100;
        public const int XRAY_FLAGS_USED_DEVICES   = 0x200;
        public const int XRAY_FLAGS_ALL_DEVICES    = 0xf00;

        public const int XRayAutoTest1   = 1;

        /// <summary>
        /// Unlike the flag bits above, these are consecutive values 0-3; 3 equals 1|2, so they
        /// cannot be combined by OR.
        /// </summary>
        public const int XRAY_USB_NORMAL = 0;
        public const int XRAY_USB_LIGHT_IMAGE_ONLY = 1;
        public const int XRAY_USB_DARK_IMAGE_ONLY = 2;
        public const int XRAY_USB_TEST_IMAGE = 3;

        /// <summary>
        /// The SizeConst of pcDeviceName. Search slots and device-name fields are the same width.
        /// </summary>
        private const int gDeviceNameLength = 260;

        //---------------------------------------------------------
        //- declaration des constantes IO_XRayUSB
        public const int X_FILTER_DETECTION_ADDRESS = 1;
        /// <summary>
        /// Values for the nAddress argument of XRay_GetParametersExt and XRay_SetParametersExt.
        /// </summary>
        public const int CLOCK_PIXEL_TO_DETX_RATIO_ADDRESS = 2;

        //---------------------------------------------------------
        //- declaration des types de données
        [StructLayout(LayoutKind.Sequential)]
        public struct XRay_CALLBACK
        {
            /// <summary>
            /// No CharSet is given on the struct, so the default Ansi applies and each char crosses
            /// as one byte; this field spans 260 bytes natively.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = gDeviceNameLength)]
            public char[] pcDeviceName;
            /// <summary>
            /// Follows the 260-byte name directly; 260 is a multiple of 4, so no padding comes
            /// before this int and the struct is 264 bytes.
            /// </summary>
            public int nState;
        }

        /// <summary>
        /// Filled through an out parameter by XRay_GetDeviceInfoApi; the field order and sizes fix
        /// the native layout, because the struct is Sequential.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct XRay_DEVICE_INFO
        {
            /// <summary>
            /// Name and model together take 260 + 32 = 292 bytes before the single-char fields.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = gDeviceNameLength)]
            public char[] pcDeviceName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] pcModelName;
            /// <summary>
            /// Each lone char crosses as one byte under Ansi. These two fields end at offset 294,
            /// so two bytes of padding put the enum at 296, for a total of 300 bytes.
            /// </summary>
            public char  LinkSpeedUsb;
            public char  cInUse;
            /// <summary>
            /// Marshalled as its underlying int, so it carries the raw numeric values of
            /// tSensorType.
            /// </summary>
            public tSensorType eSensorType;
        };

        /// <summary>
        /// 16 + 16 + 32 = 64 bytes of one-byte chars. The struct is embedded at the end of
        /// XRay_SENSOR_INFO and is also sent on its own by value to XRay_SetSensorInfoApi.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct XRay_EEPROM_INFO
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] pcUserName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public char[] pcSpare1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] pcSpare2;
        };

        /// <summary>
        /// Seventeen ints, 68 bytes, with no padding. Because every field is an int, the struct is
        /// blittable and crosses as a direct pointer for the ref and out calls.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct XRay_PARAM_DEMONIAC
        {
            public int nIntegerMode;
            public int nIntegrationTime;
            public int nBiningMode;
            public int nTriggerMode;
            public int nTriggeringLevel;
            public int nChainOffsetSelection;
            public int nManualChainOffset;
            public int nAutoRearm;
            public int nGain;
            /// <summary>
            /// The reserved ints keep the marshalled size at 68 bytes; dropping or reordering any
            /// field changes the layout seen by the native get and set calls.
            /// </summary>
            public int nReserved1;
            public int nReserved2;
            public int nReserved3;
            public int nReserved4;
            public int nReserved5;
            public int nReserved6;
            public int nReserved7;
            public int nReserved8;
        };

        /// <summary>
        /// Layout: two UInt16 take 4 bytes, then the char arrays take 3+1+2+2+4+4+8 = 24 bytes,
        /// ending at offset 28. The 64-byte EepromInfo needs only one-byte alignment, so it starts
        /// at 28, and the total is 92 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct XRay_SENSOR_INFO
        {
            public UInt16 usWidth;
            public UInt16 usHeight;
            /// <summary>
            /// Three one-byte chars leave the next field at offset 7, with no padding, since char
            /// arrays need no alignment.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public char[] pcChipNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public char[] pcChipVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] pcClientCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] pcClientVar;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] pcSerialNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public char[] pcID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] pcLaserUnicID;
            /// <summary>
            /// Nested by value, so its 64 bytes sit inline at the end of this struct rather than
            /// behind a pointer.
            /// </summary>
            public XRay_EEPROM_INFO EepromInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct XRay_STATUS
        {
            /// <summary>
            /// A single 64-bit value; any meaning of its individual bits is left to the caller.
            /// </summary>
            public UInt64 ulStatus;
        }

        /// <summary>
        /// XRay_GetStatistics presets its out value to eInvalidParameter (0), so a call that throws
        /// reports that member.
        /// </summary>
        public enum tExposureStatus
        {
            eInvalidParameter  = 0,
            eUnderExposure     = 1,
            eOverExposure      = 2,
            eGoodExposure      = 3,
        }

        /// <summary>
        /// For each member, 1 &lt;&lt; (int)value gives the matching XRAY_FLAGS_SENSOR_IO_* bit: 0
        /// -&gt; 0x1, 1 -&gt; 0x2, 2 -&gt; 0x4.
        /// </summary>
        public enum tSensorType
        {
            eDemoniac900       = 0,
            eDemoniac750       = 1,
            eDemoniac600       = 2,
        }

        /// <summary>
        /// The native side passes the callback struct by reference, so the 264-byte record is read
        /// in place rather than copied by value.
        /// </summary>
        public delegate void CallbackDelegate(ref XRay_CALLBACK CallBackInfo, int nCallBackCount);

        /// <summary>
        /// SizeParamIndex = 2 points at unSize, the third parameter, so the marshaller builds
        /// pCallbackData with exactly unSize bytes.
        /// </summary>
        public delegate void CallbackDeviceDelegate(int nEventId, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pCallbackData, UInt32 unSize);


        #region Api DLL import

        //---------------------------------------------------------
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_SearchDevices", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_SearchDevicesApi(IntPtr pDeviceList, ref int pDeviceCount, UInt32 ulFlags);

        /// <summary>
        /// The device name is sent as a NUL-terminated ANSI string, matching the one-byte name
        /// slots returned by the search.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetDeviceInfo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetDeviceInfoApi([MarshalAs(UnmanagedType.LPStr)]string pcDeviceName, out XRay_DEVICE_INFO pDeviceInfo);

        /// <summary>
        /// On success the native call writes the device handle into hDevice; every per-device
        /// import below takes that same IntPtr.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_OpenDevice", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_OpenDeviceApi([MarshalAs(UnmanagedType.LPStr)]string pcDeviceName, out IntPtr hDevice);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_CloseDevice", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_CloseDeviceApi(IntPtr hDevice);

        /// <summary>
        /// eSensorType crosses as an int, so it selects how the native side reads the 68-byte
        /// parameter block.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetParameters", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetParametersApi(IntPtr hDevice, out XRay_PARAM_DEMONIAC pParams, tSensorType eSensorType);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_SetParameters", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_SetParametersApi(IntPtr hDevice, ref XRay_PARAM_DEMONIAC pParams, tSensorType eSensorType);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_ArmDevice", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_ArmDeviceApi(IntPtr hDevice, int nMode);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_DisarmDevice", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_DisarmDeviceApi(IntPtr hDevice);

        /// <summary>
        /// nTimeout is passed through unchanged.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_WaitForImage", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_WaitForImageApi(IntPtr hDevice, int nTimeout);

        /// <summary>
        /// Returns the byte count that XRay_GetImageFile needs for its image buffer.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetImageFileSize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetImageFileSizeApi(IntPtr hDevice, out int pFileSize);

        /// <summary>
        /// Returns the byte count for the contextual-data buffer of XRay_GetImageFile, even though
        /// its out parameter is named pFileSize.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetContextualDatasSize", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetContextualDatasSizeApi(IntPtr hDevice, out int pFileSize);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetSensorInfo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetSensorInfoApi(IntPtr hDevice, out XRay_SENSOR_INFO pSensorInfo);

        /// <summary>
        /// The 64-byte struct is passed by value, not by pointer.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_SetSensorInfo", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_SetSensorInfoApi(IntPtr hDevice, XRay_EEPROM_INFO pSensorInfo);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetStatus", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetStatusApi(IntPtr hDevice, out XRay_STATUS Status);

        /// <summary>
        /// Takes raw buffers and their sizes; the caller owns both blocks, and the native side
        /// writes at most the sizes given.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetImageFile", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetImageFileApi(IntPtr hDevice, IntPtr pImageFile, int nBufferImageSize, IntPtr pContextualDatas, int nContextualDatasSize);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetLastError", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetLastErrorApi();

        /// <summary>
        /// Writes the text into a caller-supplied buffer of nBufferSize bytes.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetLastErrorText", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetLastErrorTextApi(IntPtr pcBuffer, int nBufferSize);

        /// <summary>
        /// No MarshalAs is given, but the DllImport default CharSet is Ansi, so the path is still
        /// sent as a narrow string.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_LoadCorrectionImageFile", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_LoadCorrectionImageFileApi(IntPtr hDevice, string pcCorrectionImageFile);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_LoadCorrectionImageBuffer", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_LoadCorrectionImageBufferApi(IntPtr hDevice, IntPtr pucCorrectionImageBuffer, int nBufferSize);

        /// <summary>
        /// The image file path is sent as ANSI, together with the binning value.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_ApplyCorrectionToImage", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_ApplyCorrectionToImageApi(IntPtr hDevice, [MarshalAs(UnmanagedType.LPStr)]string pcImageFile, int nBinning);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_AutoTest", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_AutoTestApi(IntPtr hDevice, int nAutoTestMode, out int pnTestResult);

        /// <summary>
        /// A MulticastDelegate argument is marshalled as an unmanaged function pointer to the
        /// delegate.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_RegisterCallBackPlugDevice", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_RegisterCallBackPlugDeviceApi(MulticastDelegate pCallBack);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_UnregisterCallBack", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_UnregisterCallBackApi(MulticastDelegate pCallBack);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_RegisterDeviceCallback", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_RegisterDeviceCallbackApi(IntPtr hDevice, MulticastDelegate pfnDeviceCallBack);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_UnregisterDeviceCallback", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_UnregisterDeviceCallbackApi(IntPtr hDevice, MulticastDelegate pfnDeviceCallBack);

        /// <summary>
        /// All seven statistics settings are plain ints passed by value;
        /// XRay_GetStatisticsParametersApi returns them in the same order.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_SetStatisticsParameters", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_SetStatisticsParametersApi(IntPtr hDevice, int nRoiX, int nRoiY, int nRoiWidth, int nRoiHeight, int nMinExposureLsb, int nMaxExposureLsb, int nExcludeCutCorners);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetStatisticsParameters", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetStatisticsParametersApi(IntPtr hDevice, out int nRoiX, out int nRoiY, out int nRoiWidth, out int nRoiHeight, out int nMinExposureLsb, out int nMaxExposureLsb, out int nExcludeCutCorners);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_EnableStatistics", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_EnableStatisticsApi(IntPtr hDevice, int nEnable);

        /// <summary>
        /// The exposure status comes back as an int and is read straight into tExposureStatus, so
        /// an unlisted value still lands in the enum unchecked.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetStatistics", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetStatisticsApi(IntPtr hDevice, out int nMin, out int nMax, out double dMean, out double dStdDev, out tExposureStatus eExposureStatus);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_GetParametersExt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_GetParametersExtApi(IntPtr hDevice, int nAddress, out int nValue);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_SetParametersExt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_SetParametersExtApi(IntPtr hDevice, int nAddress, int nValue);

        /// <summary>
        /// This is the only import that sends a UTF-16 string (LPWStr); the other string arguments
        /// go as ANSI.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_CreateLogFile", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_CreateLogFileApi([MarshalAs(UnmanagedType.LPWStr)]string strFullPath, int nTruncFileAtDllOpen, int nEnableLimitFileSize, int nMaxFileSizeInKbytes);

        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_CloseLogFile", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_CloseLogFileApi();

        /// <summary>
        /// nEnable is passed through as a plain int.
        /// </summary>
        [DllImport(XRAY_DLL_NAME, EntryPoint = "XRay_ActivateLog", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int XRay_ActivateLogApi(int nEnable);

        #endregion



        #region Function Public API
        //---------------------------------------------------------
        //- déclaration des fonctions publiques
        public static int XRay_SearchDevices(ref string[] DeviceList, ref int nDeviceCount, UInt32 ulFlags)
        {
            // nDeviceCount is both input and output: on entry it is the number of name slots to
            // allocate, and on return the native call has replaced it. DeviceList must hold at
            // least that many entries. Otherwise the indexer throws and the catch turns the result
            // into 0.
            int rcode;

            // With a null list or a non-positive count, the method returns 0 without touching the
            // native library or changing either argument.
            if ((DeviceList == null) || (nDeviceCount <= 0))
            {
                rcode = 0;
            }
            else
            {
                IntPtr ptr = IntPtr.Zero;

                try
                {
                    // Slots are packed back to back, 260 bytes each. For example, a count of 4
                    // allocates 1040 bytes, and slot 2 starts at byte 520.
                    ptr = Marshal.AllocHGlobal(gDeviceNameLength * nDeviceCount);

                    // ref lets the native side report how many slots it filled, and the loop below
                    // reads that updated count.
                    rcode = XRay_SearchDevicesApi(ptr, ref nDeviceCount, ulFlags);

                    // copy native memory to managed
                    for (int i = 0; i < nDeviceCount; i++)
                    {
                        // Offsets are computed through ToInt64, so the arithmetic works for both
                        // 32-bit and 64-bit pointers.
                        IntPtr iptr = new IntPtr(ptr.ToInt64() + (i * gDeviceNameLength));
                        // Each name is read as ANSI up to its first NUL, so a name shorter than
                        // 260 bytes comes back without trailing padding.
                        DeviceList[i] = Marshal.PtrToStringAnsi(iptr);
                    }
                }
                catch (Exception)
                {
                    // Any managed exception, such as a missing DLL or a short DeviceList, is
                    // reported as 0.
                    rcode = 0;
                }
                finally
                {
                    // The slot block is released on every path, so the unmanaged memory never
                    // outlives the call.
                    Marshal.FreeHGlobal(ptr);
                }
            }

            return rcode;
        }

        //---------------------------------------------------------
        public static int XRay_GetDeviceInfo(string DeviceName, out XRay_DEVICE_INFO DeviceInfo)
        {
            // An out parameter must be assigned before the catch can return, so it starts as an
            // empty struct with null arrays.
            DeviceInfo = new XRay_DEVICE_INFO();

            try
            {
                // Returns the native code unchanged; only exceptions are mapped to 0.
                return XRay_GetDeviceInfoApi(DeviceName, out DeviceInfo);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_OpenDevice(string DeviceName, out IntPtr hDevice)
        {
            // new IntPtr() equals IntPtr.Zero, so a call that throws leaves the caller holding a
            // zero handle.
            hDevice = new IntPtr();

            try
            {
                return XRay_OpenDeviceApi(DeviceName, out hDevice);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_CloseDevice(IntPtr hDevice)
        {
            try
            {
                // Passes the handle unchanged; the wrapper neither checks it for zero nor clears
                // the caller's copy.
                return XRay_CloseDeviceApi(hDevice);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_GetSensorInfo(IntPtr hDevice, out XRay_SENSOR_INFO SensorInfo)
        {
            // Preset with null arrays; the native call replaces the whole struct on success.
            SensorInfo = new XRay_SENSOR_INFO();

            try
            {
                return XRay_GetSensorInfoApi(hDevice, out SensorInfo);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_SetSensorInfo(IntPtr hDevice, XRay_EEPROM_INFO SensorInfo)
        {
            try
            {
                // The EEPROM struct is copied into the call by value; the caller's copy is not
                // changed.
                return XRay_SetSensorInfoApi(hDevice, SensorInfo);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_GetStatus(IntPtr hDevice, out XRay_STATUS Status)
        {
            // ulStatus stays 0 if the call throws.
            Status = new XRay_STATUS();

            try
            {
                return XRay_GetStatusApi(hDevice, out Status);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_GetParameters(IntPtr hDevice, out XRay_PARAM_DEMONIAC Param, tSensorType eSensorType)
        {
            // The 68-byte block is zero-filled first, so every field reads 0 if the call throws.
            Param = new XRay_PARAM_DEMONIAC();

            try
            {
                return XRay_GetParametersApi(hDevice, out Param, eSensorType);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_SetParameters(IntPtr hDevice, ref XRay_PARAM_DEMONIAC Param, tSensorType eSensorType)
        {
            try
            {
                // Because Param is passed by ref, whatever the native side leaves in the block is
                // visible to the caller after the call.
                return XRay_SetParametersApi(hDevice, ref Param, eSensorType);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_ArmDevice(IntPtr hDevice, int nMode)
        {
            try
            {
                // nMode is passed through as given.
                return XRay_ArmDeviceApi(hDevice, nMode);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_DisarmDevice(IntPtr hDevice)
        {
            try
            {
                return XRay_DisarmDeviceApi(hDevice);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_WaitForImage(IntPtr hDevice, int nTimeout)
        {
            try
            {
                // Passes nTimeout through unchanged; the result is the native return code.
                return XRay_WaitForImageApi(hDevice, nTimeout);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_GetImageFileSize(IntPtr hDevice, out int nFileSize)
        {
            // Stays 0 if the native call throws, which gives a zero-length image buffer if it is
            // passed on to XRay_GetImageFile.
            nFileSize = 0;

            try
            {
                return XRay_GetImageFileSizeApi(hDevice, out nFileSize);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_GetContextualDatasSize(IntPtr hDevice, out int nContextualDatasSize)
        {
            // Stays 0 if the call throws, the same as the image size above.
            nContextualDatasSize = 0;

            try
            {
                return XRay_GetContextualDatasSizeApi(hDevice, out nContextualDatasSize);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_GetImageFile(IntPtr hDevice, out byte[] ImageFile, int nFileSize, out byte[] ContextualDatas, int nContextualDatasSize)
        {
            // Both arrays are created before the try, with the sizes the caller got from
            // XRay_GetImageFileSize and XRay_GetContextualDatasSize. A negative size throws here,
            // outside the try, so that exception reaches the caller instead of becoming 0.
            ImageFile = new byte[nFileSize];
            ContextualDatas = new byte[nContextualDatasSize];

            int rcode;

            try
            {
                IntPtr bptr;
                IntPtr ptr;

                // Two separate unmanaged blocks match the two managed arrays. For example, sizes
                // 1000 and 64 allocate 1000 and 64 bytes.
                bptr = Marshal.AllocHGlobal(nFileSize);
                ptr = Marshal.AllocHGlobal(nContextualDatasSize);

                try
                {
                    // The native side fills both blocks within the byte counts passed alongside
                    // them.
                    rcode = XRay_GetImageFileApi(hDevice, bptr, nFileSize, ptr, nContextualDatasSize);

                    // copy native memory to managed
                    if (rcode != 0)
                    {
                        // Data is copied only when the native result is nonzero. On a zero result,
                        // the caller gets arrays of the right length filled with zeros.
                        Marshal.Copy(bptr, ImageFile, 0, nFileSize);
                        Marshal.Copy(ptr, ContextualDatas, 0, nContextualDatasSize);
                    }
                }
                finally
                {
                    // Both blocks are freed whether or not the call or the copies succeed.
                    Marshal.FreeHGlobal(bptr);
                    Marshal.FreeHGlobal(ptr);
                }
            }
            catch (Exception)
            {
                // Also catches failures from the allocations and copies above.
                rcode = 0;
            }

            return rcode;
        }

        //---------------------------------------------------------
        public static int XRay_GetLastError()
        {
            try
            {
                // Reads the library's own error code; this wrapper does not use SetLastError or
                // Marshal.GetLastWin32Error.
                return XRay_GetLastErrorApi();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_GetLastErrorText(out string strError)
        {
            // Preset to 512 NUL characters; if anything below throws, the caller gets that string
            // rather than null.
            strError = new string('\0', 512);

            int rcode;

            IntPtr ptr = IntPtr.Zero;

            try
            {
                // The fixed 512-byte buffer matches the size passed to the native call.
                ptr = Marshal.AllocHGlobal(512);

                // The text is then read back as ANSI up to the first NUL, so a short message gives
                // a short string.
                rcode = XRay_GetLastErrorTextApi(ptr, 512);

                // copy native memory to managed
                strError = Marshal.PtrToStringAnsi(ptr);
            }
            catch (Exception)
            {
                rcode = 0;
            }
            finally
            {
                // The 512-byte buffer is freed on every path, after the string has been copied
                // out.
                Marshal.FreeHGlobal(ptr);
            }

            return rcode;
        }

        //---------------------------------------------------------
        public static int XRay_LoadCorrectionImageFile(IntPtr hDevice, string CorrectionImageFile)
        {
            try
            {
                // The path goes as ANSI through the default DllImport charset.
                return XRay_LoadCorrectionImageFileApi(hDevice, CorrectionImageFile);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_LoadCorrectionImageBuffer(IntPtr hDevice, byte[] CorrectionImageBuffer, int nBufferSize)
        {
            // nBufferSize bytes are allocated before the try, so a failed allocation here reaches
            // the caller rather than returning 0.
            int rcode;

            IntPtr bptr;
            bptr = Marshal.AllocHGlobal(nBufferSize);

            try
            {
                // copy managed memory to native
                Marshal.Copy(CorrectionImageBuffer, 0, bptr, nBufferSize);

                // The native call receives a pointer to the unmanaged copy, not to the managed
                // array.
                rcode = XRay_LoadCorrectionImageBufferApi(hDevice, bptr, nBufferSize);            
            }
            catch (Exception)
            {
                rcode = 0;
            }
            finally
            {
                // The unmanaged copy is freed as soon as the native call returns or fails.
                Marshal.FreeHGlobal(bptr);
            }

            return rcode;
        }

        //---------------------------------------------------------
        public static int XRay_ApplyCorrectionToImage(IntPtr hDevice, string ImageFile, int nBinning)
        {
            try
            {
                // The image path goes as ANSI, along with nBinning, and the native return code is
                // passed through.
                return XRay_ApplyCorrectionToImageApi(hDevice, ImageFile, nBinning);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_AutoTest(IntPtr hDevice, int nAutoTestMode, out int TestResult)
        {
            // TestResult stays 0 when the call throws, so the caller cannot tell a thrown call
            // from a native result of 0 here.
            TestResult = 0;

            try
            {
                return XRay_AutoTestApi(hDevice, nAutoTestMode, out TestResult);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_RegisterCallBackPlugDevice(ref CallbackDelegate Delegate)
        {
            // The wrapper stores no reference to the delegate. The function pointer handed to the
            // native side stays valid only while the caller keeps that same delegate instance
            // alive, which means at least until XRay_UnregisterCallBack.
            try
            {
                return XRay_RegisterCallBackPlugDeviceApi(Delegate);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_UnregisterCallBack(ref CallbackDelegate Delegate)
        {
            try
            {
                // Pass the same delegate instance that was registered, so the marshaller produces
                // the same function pointer.
                return XRay_UnregisterCallBackApi(Delegate);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_RegisterDeviceCallback(IntPtr hDevice, ref CallbackDeviceDelegate DeviceCallBack)
        {
            try
            {
                // As with the plug callback, the caller must keep DeviceCallBack alive for as long
                // as the device may call it.
                return XRay_RegisterDeviceCallbackApi(hDevice, DeviceCallBack);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //---------------------------------------------------------
        public static int XRay_UnregisterDeviceCallback(IntPtr hDevice, ref CallbackDeviceDelegate DeviceCallBack)
        {
            try
            {
                // Takes the same handle and delegate instance that were used for registration.
                return XRay_UnregisterDeviceCallbackApi(hDevice, DeviceCallBack);
            }
            catch (Exception)
            {
                return 0;
            }
        }



        //------------------------------------------------------
        public static int XRay_SetStatisticsParameters(IntPtr hDevice, int nRoiX, int nRoiY, int nRoiWidth, int nRoiHeight, int nMinExposureLsb, int nMaxExposureLsb, int nExcludeCutCorners)
        {
            try
            {
                // All seven values are passed straight through; no range or ROI check is done on
                // the managed side.
                return XRay_SetStatisticsParametersApi(hDevice, nRoiX, nRoiY, nRoiWidth, nRoiHeight, nMinExposureLsb, nMaxExposureLsb, nExcludeCutCorners);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //------------------------------------------------------
        public static int XRay_GetStatisticsParameters(IntPtr hDevice, out int nRoiX, out int nRoiY, out int nRoiWidth, out int nRoiHeight, out int nMinExposureLsb, out int nMaxExposureLsb, out int nExcludeCutCorners)
        {
            // Every out value is zeroed first, so a call that throws reports an all-zero region
            // and limits.
            nRoiX = 0;
            nRoiY = 0;
            nRoiWidth = 0;
            nRoiHeight = 0;
            nMinExposureLsb = 0;
            nMaxExposureLsb = 0;
            nExcludeCutCorners = 0;

            try
            {
                // On success, the native call overwrites all seven values in the order declared.
                return XRay_GetStatisticsParametersApi(hDevice, out nRoiX, out nRoiY, out nRoiWidth, out nRoiHeight, out nMinExposureLsb, out nMaxExposureLsb, out nExcludeCutCorners);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //------------------------------------------------------
        public static int XRay_EnableStatistics(IntPtr hDevice, int nEnable)
        {
            // nEnable is passed through as an int.
            try
            {
                return XRay_EnableStatisticsApi(hDevice, nEnable);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //------------------------------------------------------
        public static int XRay_GetStatistics(IntPtr hDevice, out int nMin, out int nMax, out double dMean, out double dStdDev, out tExposureStatus eExposureStatus)
        {
            // Presets are zeros and eInvalidParameter, so a call that throws looks the same as an
            // invalid-parameter result.
            nMin = 0;
            nMax = 0;
            dMean = 0.0;
            dStdDev = 0.0;
            eExposureStatus = tExposureStatus.eInvalidParameter;

            try
            {
                // Fills min, max, mean, standard deviation and exposure status in one call.
                return XRay_GetStatisticsApi(hDevice, out nMin, out nMax, out dMean, out dStdDev, out eExposureStatus);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //------------------------------------------------------
        public static int XRay_GetParametersExt(IntPtr hDevice, int nAddress, out int nValue)
        {
            // nValue stays 0 if the call throws.
            nValue = 0;

            try
            {
                return XRay_GetParametersExtApi(hDevice, nAddress, out nValue);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //------------------------------------------------------
        public static int XRay_SetParametersExt(IntPtr hDevice, int nAddress, int nValue)
        {
            try
            {
                // nAddress and nValue are passed unchanged; see the *_ADDRESS constants above.
                return XRay_SetParametersExtApi(hDevice, nAddress, nValue);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //----------------------------------------------------
        public static int XRay_CreateLogFile(string strFullPath, int nTruncFileAtDllOpen, int nEnableLimitFileSize, int nMaxFileSizeInKbytes)
        {
            try
            {
                // The path goes as UTF-16, unlike every other string argument in this class.
                return XRay_CreateLogFileApi(strFullPath, nTruncFileAtDllOpen, nEnableLimitFileSize, nMaxFileSizeInKbytes);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //------------------------------------------------------
        public static int XRay_CloseLogFile()
        {
            try
            {
                // Takes no arguments.
                return XRay_CloseLogFileApi();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        //------------------------------------------------------
        public static int XRay_ActivateLog(int nEnable)
        {
            try
            {
                // nEnable is passed as a plain int.
                return XRay_ActivateLogApi(nEnable);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        
        #endregion
    }
}
