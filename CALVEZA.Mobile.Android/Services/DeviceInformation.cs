/*
 * Supplies fixed platform values: the device type name, the application name and a numeric device
 * type id.
 */
using CALVEZA.Mobile.Common;

namespace CALVEZA.Mobile.Android.Services
{
    public class DeviceInformation : IDeviceInformation
    {
        public string DeviceType => "Android";

        public string ApplicationName => "CALVEZA";

        public byte DeviceTypeId => 2;
    }
}
