/*
 * Platform-supplied device type, app name and byte device id.
 */
using System;

namespace CALVEZA.Mobile.Common
{
    public interface IDeviceInformation
    {
        string DeviceType { get; }

        string ApplicationName { get; }

        Byte DeviceTypeId { get; }
    }
}
