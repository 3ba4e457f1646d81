/*
 * Request to resend a verification code, identified only by the device Guid.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ResendVerification
    {

        public Guid DeviceGuid { get; set; }
    }
}
