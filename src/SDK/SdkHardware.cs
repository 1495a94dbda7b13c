namespace SDK
{
    /// <summary>
    /// Controller hardware a framework is built for. The numbers are the values of
    /// FrameworkSettings.HardwareType; zero names no hardware.
    /// </summary>
    internal enum ECUHardwareType
    {
        ECUx64_E = 1,
        ECUx64_E_II = 2,
        ECUx64_AG = 3
    }

    /// <summary>
    /// Hardware type constants for switch cases; each equals the ECUHardwareType of the same
    /// controller, so a framework's HardwareType reads the same through both names.
    /// </summary>
    internal static class SdkHardware
    {
        internal const int HARDWARE_TYPE_MC = (int)ECUHardwareType.ECUx64_E;
        internal const int HARDWARE_TYPE_BMS = (int)ECUHardwareType.ECUx64_E_II;
        internal const int HARDWARE_TYPE_VCU = (int)ECUHardwareType.ECUx64_AG;
    }
}
