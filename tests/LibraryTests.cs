/*
 * Calls the public entry points of the IO_XRayUSB binding directly, without a window, and checks
 * their return codes and out values in the order a session uses them. The session runs through
 * search, device info, open, parameters, arming with a device callback, image and context
 * read-out, correction files, EEPROM info, statistics, extended parameters, auto test, error text,
 * disarm and close. A second test covers the plug callback and the log file calls. Most calls
 * return 0; a few are checked for the negative codes they give on misuse.
 */
using System;
using System.IO;
using System.Text;
using IO_XRayUSB_CSharp;
using Xunit;

namespace IntraOralUsb.Tests
{
	/// <summary>
	/// The binding's public calls, against the driver stand-in, in the order of a session.
	/// </summary>
	public class LibraryTests
	{
		/// <summary>
		/// Fixed-size char arrays from the driver are padded with NULs, and trimming them gives the
		/// plain string.
		/// </summary>
		private static string Text(char[] pChars)
		{
			return new string(pChars).TrimEnd('\0');
		}

		[Fact]
		public void EveryPublicCallWorksThroughASession()
		{
			// TCount goes in as 4, the array's length, and comes back as the number of devices
			// found.
			string[] TNames = new string[4];
			int TCount = 4;
			// Filtering to free 750-type sensors leaves one device, IO_XRayUSB_0002.
			Assert.Equal(0, IO_XRayUSB.XRay_SearchDevices(ref TNames, ref TCount, IO_XRayUSB.XRAY_FLAGS_SENSOR_IO_750 | IO_XRayUSB.XRAY_FLAGS_FREE_DEVICES));
			Assert.Equal(1, TCount);
			Assert.Equal("IO_XRayUSB_0002", TNames[0]);
			IO_XRayUSB.XRay_DEVICE_INFO TDeviceInfo;
			Assert.Equal(0, IO_XRayUSB.XRay_GetDeviceInfo(TNames[0], out TDeviceInfo));
			Assert.Equal(IO_XRayUSB.tSensorType.eDemoniac750, TDeviceInfo.eSensorType);
			Assert.Equal("Demoniac 750", Text(TDeviceInfo.pcModelName));
			IntPtr THandle;
			Assert.Equal(0, IO_XRayUSB.XRay_OpenDevice(TNames[0], out THandle));
			try
			{
				IO_XRayUSB.XRay_PARAM_DEMONIAC TParam;
				Assert.Equal(0, IO_XRayUSB.XRay_GetParameters(THandle, out TParam, TDeviceInfo.eSensorType));
				// Binning mode 1 halves each side, so the 500 x 750 sensor gives 250 x 375 pixels
				// of 2 bytes each, the 187500 bytes the image size check expects.
				TParam.nBiningMode = 1;
				Assert.Equal(0, IO_XRayUSB.XRay_SetParameters(THandle, ref TParam, TDeviceInfo.eSensorType));
				int TEvents = 0;
				// The callback adds up the event ids it receives, so the later check holds only if
				// they sum to EVENT_XRAY_DETECTED.
				IO_XRayUSB.CallbackDeviceDelegate TDeviceCallback = (int nEventId, byte[] pData, uint unSize) => TEvents += nEventId;
				Assert.Equal(0, IO_XRayUSB.XRay_RegisterDeviceCallback(THandle, ref TDeviceCallback));
				Assert.Equal(0, IO_XRayUSB.XRay_ArmDevice(THandle, IO_XRayUSB.XRAY_USB_TEST_IMAGE));
				IO_XRayUSB.XRay_STATUS TStatus;
				Assert.Equal(0, IO_XRayUSB.XRay_GetStatus(THandle, out TStatus));
				// Bit 0 of the status is expected to be set once the device is armed.
				Assert.Equal(1UL, TStatus.ulStatus & 1);
				Assert.Equal(0, IO_XRayUSB.XRay_WaitForImage(THandle, 5000));
				Assert.Equal(IO_XRayUSB.EVENT_XRAY_DETECTED, TEvents);
				Assert.Equal(0, IO_XRayUSB.XRay_UnregisterDeviceCallback(THandle, ref TDeviceCallback));
				int TImageSize;
				int TContextSize;
				Assert.Equal(0, IO_XRayUSB.XRay_GetImageFileSize(THandle, out TImageSize));
				Assert.Equal(250 * 375 * 2, TImageSize);
				Assert.Equal(0, IO_XRayUSB.XRay_GetContextualDatasSize(THandle, out TContextSize));
				byte[] TImage;
				byte[] TContext;
				// GetImageFile returns the number of image bytes read, here the full size asked
				// for.
				Assert.Equal(TImageSize, IO_XRayUSB.XRay_GetImageFile(THandle, out TImage, TImageSize, out TContext, TContextSize));
				Assert.Contains("Arm mode: Test image", Encoding.ASCII.GetString(TContext));
				Assert.Equal(0, IO_XRayUSB.XRay_LoadCorrectionImageBuffer(THandle, TImage, TImageSize));
				string TFile = Path.GetTempFileName();
				File.WriteAllBytes(TFile, TImage);
				Assert.Equal(0, IO_XRayUSB.XRay_ApplyCorrectionToImage(THandle, TFile, 1));
				Assert.Equal(0, IO_XRayUSB.XRay_LoadCorrectionImageFile(THandle, TFile));
				// Once a correction file is loaded, applying with flag 0 returns -2, where flag 1
				// returned 0 before.
				Assert.Equal(-2, IO_XRayUSB.XRay_ApplyCorrectionToImage(THandle, TFile, 0));
				File.Delete(TFile);
				Assert.Equal(0, IO_XRayUSB.XRay_LoadCorrectionImageFile(THandle, null));
				// The EEPROM fields are fixed at 16, 16 and 32 chars, and the user name is padded
				// with NULs to fill its field.
				IO_XRayUSB.XRay_EEPROM_INFO TEeprom = new IO_XRayUSB.XRay_EEPROM_INFO { pcUserName = "Library".PadRight(16, '\0').ToCharArray(), pcSpare1 = new char[16], pcSpare2 = new char[32] };
				Assert.Equal(0, IO_XRayUSB.XRay_SetSensorInfo(THandle, TEeprom));
				IO_XRayUSB.XRay_SENSOR_INFO TSensorInfo;
				Assert.Equal(0, IO_XRayUSB.XRay_GetSensorInfo(THandle, out TSensorInfo));
				Assert.Equal("Library", Text(TSensorInfo.EepromInfo.pcUserName));
				Assert.Equal("0002", Text(TSensorInfo.pcSerialNumber));
				// The seven statistics parameters must come back exactly as set, including a
				// height of -1.
				Assert.Equal(0, IO_XRayUSB.XRay_SetStatisticsParameters(THandle, 0, 0, 10, -1, 1, 4095, 0));
				int TRoiX, TRoiY, TRoiWidth, TRoiHeight, TMinLsb, TMaxLsb, TExclude;
				Assert.Equal(0, IO_XRayUSB.XRay_GetStatisticsParameters(THandle, out TRoiX, out TRoiY, out TRoiWidth, out TRoiHeight, out TMinLsb, out TMaxLsb, out TExclude));
				Assert.Equal(new int[] { 0, 0, 10, -1, 1, 4095, 0 }, new int[] { TRoiX, TRoiY, TRoiWidth, TRoiHeight, TMinLsb, TMaxLsb, TExclude });
				Assert.Equal(0, IO_XRayUSB.XRay_EnableStatistics(THandle, 1));
				int TMin, TMax;
				double TMean, TStdDev;
				IO_XRayUSB.tExposureStatus TExposure;
				Assert.Equal(0, IO_XRayUSB.XRay_GetStatistics(THandle, out TMin, out TMax, out TMean, out TStdDev, out TExposure));
				Assert.Equal(IO_XRayUSB.tExposureStatus.eGoodExposure, TExposure);
				// TMax must be above TMin and no higher than 4095, the largest 12-bit value.
				Assert.InRange(TMax, TMin + 1, 4095);
				Assert.Equal(0, IO_XRayUSB.XRay_EnableStatistics(THandle, 0));
				int TValue;
				Assert.Equal(0, IO_XRayUSB.XRay_SetParametersExt(THandle, IO_XRayUSB.X_FILTER_DETECTION_ADDRESS, 9));
				Assert.Equal(0, IO_XRayUSB.XRay_GetParametersExt(THandle, IO_XRayUSB.X_FILTER_DETECTION_ADDRESS, out TValue));
				Assert.Equal(9, TValue);
				int TTestResult;
				Assert.Equal(0, IO_XRayUSB.XRay_AutoTest(THandle, IO_XRayUSB.XRayAutoTest1, out TTestResult));
				Assert.Equal(0, TTestResult);
				// An arm mode of 7 is rejected with -14, and GetLastError and GetLastErrorText
				// both report that same code.
				Assert.Equal(-14, IO_XRayUSB.XRay_ArmDevice(THandle, 7));
				Assert.Equal(-14, IO_XRayUSB.XRay_GetLastError());
				string TError;
				Assert.Equal(0, IO_XRayUSB.XRay_GetLastErrorText(out TError));
				Assert.Equal("Last result: -14", TError);
				Assert.Equal(0, IO_XRayUSB.XRay_ArmDevice(THandle, IO_XRayUSB.XRAY_USB_NORMAL));
				Assert.Equal(0, IO_XRayUSB.XRay_DisarmDevice(THandle));
				// After a disarm, waiting for an image returns -13 within the 100 ms timeout.
				Assert.Equal(-13, IO_XRayUSB.XRay_WaitForImage(THandle, 100));
				// Binning goes back to 0, so the session leaves the device at full resolution.
				TParam.nBiningMode = 0;
				Assert.Equal(0, IO_XRayUSB.XRay_SetParameters(THandle, ref TParam, TDeviceInfo.eSensorType));
			}
			finally
			{
				// Closing in finally runs even when an assertion above fails, so the handle is
				// always released.
				Assert.Equal(0, IO_XRayUSB.XRay_CloseDevice(THandle));
			}
			Assert.Equal(-1, IO_XRayUSB.XRay_CloseDevice(THandle));
		}

		[Fact]
		public void PlugCallbackAndLogCallsWork()
		{
			string TPlugged = null;
			int TRecords = 0;
			IO_XRayUSB.CallbackDelegate TPlugCallback = delegate (ref IO_XRayUSB.XRay_CALLBACK pInfo, int nCount)
			{
				TPlugged = Text(pInfo.pcDeviceName) + " " + pInfo.nState;
				TRecords = nCount;
			};
			Assert.Equal(0, IO_XRayUSB.XRay_RegisterCallBackPlugDevice(ref TPlugCallback));
			// The callback has already run when registration returns, reporting the first device
			// as plugged with a record count of 2.
			Assert.Equal("IO_XRayUSB_0001 " + IO_XRayUSB.XRAY_USB_PLUGGED_DEVICE, TPlugged);
			Assert.Equal(2, TRecords);
			Assert.Equal(0, IO_XRayUSB.XRay_UnregisterCallBack(ref TPlugCallback));
			string TLog = Path.GetTempFileName();
			Assert.Equal(0, IO_XRayUSB.XRay_CreateLogFile(TLog, 1, 0, 0));
			Assert.Equal(0, IO_XRayUSB.XRay_ActivateLog(0));
			Assert.Equal(0, IO_XRayUSB.XRay_ActivateLog(1));
			Assert.Equal(0, IO_XRayUSB.XRay_CloseLogFile());
			// The second close returns -1 and adds no line to the file, which holds one "name ->
			// result" line per successful call.
			Assert.Equal(-1, IO_XRayUSB.XRay_CloseLogFile());
			Assert.Equal("XRay_CreateLogFile -> 0\nXRay_ActivateLog -> 0\nXRay_ActivateLog -> 0\nXRay_CloseLogFile -> 0\n", File.ReadAllText(TLog));
			File.Delete(TLog);
		}
	}
}
