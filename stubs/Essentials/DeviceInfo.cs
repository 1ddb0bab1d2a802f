// Stands in for Microsoft.Maui.Essentials' DeviceInfo: the device is an Android one; its OS version is that of the system the app runs on.
namespace Microsoft.Maui.Devices
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new("Android");

        public bool Equals(DevicePlatform other) => name == other.name;

        public override bool Equals(object? obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    /// <summary>
    /// MAUI's IDeviceInfo has many more members; this stub declares only Platform.
    /// </summary>
    public interface IDeviceInfo
    {
        DevicePlatform Platform { get; }
    }

    public static class DeviceInfo
    {
        public static IDeviceInfo Current { get; } = new CurrentDeviceInfo();

        /// <summary>
        /// Fixed to Android in this stub; MAUI reports the platform the app actually runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        class CurrentDeviceInfo : IDeviceInfo
        {
            public DevicePlatform Platform => DeviceInfo.Platform;
        }
    }
}
