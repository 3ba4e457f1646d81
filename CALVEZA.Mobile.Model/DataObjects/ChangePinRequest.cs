/*
 * Request body for a PIN change that carries the device Guid and the old and new PIN strings.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ChangePinRequest
    {
        public Guid DeviceGuid { get; set; }
        public string OldPin { get; set; }
        public string NewPin { get; set; }
    }
}
