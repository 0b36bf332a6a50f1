// Stand-in for the Xam.Plugin.DeviceInfo package, which is not served here.
using System;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }

    public class DeviceInfo
    {
        public string GenerateAppId() => Guid.NewGuid().ToString();
    }
}
