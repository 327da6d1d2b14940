namespace IntraOralUsbSDK
{
    using System;
    using IntraOralUsbDemo;

    /// <summary>
    /// Loads and frees the driver library named in the launcher's message.
    /// </summary>
    internal static unsafe class Module1
    {
        private static void* m_hDriver;

        internal static bool mLoadDriver()
        {
            Module1.m_hDriver = NativeGlobals.LoadLibraryW("IO_XRayUSB_RP_MD_VC80.dll");
            return Module1.m_hDriver != null;
        }

        internal static void mFreeDriver()
        {
            NativeGlobals.FreeLibrary(Module1.m_hDriver);
            Module1.m_hDriver = null;
        }
    }
}
