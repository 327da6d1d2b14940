namespace IntraOralUsbSDK
{
    using System;
    using System.Runtime.InteropServices;
    using IntraOralUsbDemo;

    /// <summary>
    /// Loads (hd) and frees (hc) the driver library named in the launcher's message.
    /// </summary>
    internal static unsafe class Module1
    {
        private static void* m_hDriver;

        [return: MarshalAs(UnmanagedType.U1)]
        internal static bool hd()
        {
            Module1.m_hDriver = NativeGlobals.LoadLibraryW("IO_XRayUSB_RP_MD_VC80.dll");
            return Module1.m_hDriver != null;
        }

        internal static void hc()
        {
            NativeGlobals.FreeLibrary(Module1.m_hDriver);
            Module1.m_hDriver = null;
        }
    }
}
