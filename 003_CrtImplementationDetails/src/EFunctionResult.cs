/// <summary>
/// Result codes where zero is success and each negative value names a distinct failure, or a
/// warning in the case of WarningMoreDeviceFound.
/// </summary>
internal enum EFunctionResult
{
    FileAccess = -8,
    InvalidMode = -14,
    AcquisitionTimedOut = -13,
    InvalidFirmwareFile = -12,
    USBDeviceNotConnected = -11,
    USBEepromNotEnabled = -10,
    USBTransferFailed = -9,
    AccessDenied = -7,
    DeviceUsedBySameProcess = -6,
    DeviceUsedByAnotherProcess = -5,
    DeviceRemoved = -4,
    WarningMoreDeviceFound = -3,
    InvalidParam = -2,
    InvalidHandle = -1,
    Sucess = 0,
}
