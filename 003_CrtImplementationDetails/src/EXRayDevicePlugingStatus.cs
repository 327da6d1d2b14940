/// <summary>
/// Device plug state, where zero means plugged and one means unplugged.
/// </summary>
internal enum EXRayDevicePlugingStatus
{
    UnplugedDevice = 1,
    PlugedDevice = 0
}
