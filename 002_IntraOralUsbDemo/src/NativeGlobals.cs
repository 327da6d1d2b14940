using System;
using System.Runtime.InteropServices;

namespace IntraOralUsbDemo
{
	/// <summary>
	/// The process-wide native state that Form1 and the launcher share: the pixel buffer of the
	/// last image, the correction tables, the processing plug-in, and Windows' library loader.
	/// </summary>
	public static unsafe class NativeGlobals
	{
		public const string ProcessingPluginDllName = "ImageProcessing.dll";

		public const string ProcessingPluginEntryName = "ProcessImage";

		public static ushort* g_pusPixelsForUsb;

		public static ushort* g_pusOffsetTable;

		public static ushort* g_pusGainTable;

		public static ushort* g_pusDefectTable;

		public static void* g_ProcessingHandle;

		public static void* g_ProcessingFunction;

		/// <summary>
		/// Runs the plug-in over pusIn into pusOut; nFlags holds one bit per processing step and
		/// pdParams the numeric values, both in the order of Form1's processing fields.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int ProcessingFunction(ushort* pusIn, ushort* pusOut, int nWidth, int nHeight, int nBitDepth, int nFlags, double* pdParams);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern void* LoadLibraryW(string lpLibFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern void* GetProcAddress(void* hModule, string lpProcName);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool FreeLibrary(void* hModule);

		/// <summary>
		/// Loads the processing plug-in and finds its entry. Given by name alone, the plug-in is
		/// searched for in the program's folder first. Returns false when either is missing; the
		/// caller frees a handle left behind.
		/// </summary>
		public static bool mLoadProcessingPluginDll()
		{
			if (NativeGlobals.g_ProcessingHandle == null)
			{
				NativeGlobals.g_ProcessingHandle = NativeGlobals.LoadLibraryW(NativeGlobals.ProcessingPluginDllName);
			}
			if (NativeGlobals.g_ProcessingHandle == null)
			{
				return false;
			}
			NativeGlobals.g_ProcessingFunction = NativeGlobals.GetProcAddress(NativeGlobals.g_ProcessingHandle, NativeGlobals.ProcessingPluginEntryName);
			return NativeGlobals.g_ProcessingFunction != null;
		}
	}

	public enum tThreadNb
	{
		Thread1 = 0,
		Thread2 = 1
	}

	public enum tLogAction
	{
		ACTION_UNDEFINE = 0,
		ACTION_CREATE = 1,
		ACTION_ENABLE_DISABLE = 2,
		ACTION_CLOSE = 3
	}

	/// <summary>
	/// The arm modes, with the values of XRAY_USB_NORMAL to XRAY_USB_TEST_IMAGE.
	/// </summary>
	public enum EXRayArmDeviceMode
	{
		Normal = 0,
		LightImageOnly = 1,
		DarkImageOnly = 2,
		TestImage = 3
	}

	/// <summary>
	/// The unmanaged plug record: a 260-byte NUL-terminated name, then the int state (264 bytes).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct XRay_CALLBACK
	{
		public fixed sbyte pcDeviceName[260];

		public int nState;
	}
}
