/*
 * A device identifier string, with the device type held in one byte, so its range is 0 to 255.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class DeviceInfo
    {
        public string DeviceId { get; set; }
        public Byte DeviceType { get; set; }
    }
}
