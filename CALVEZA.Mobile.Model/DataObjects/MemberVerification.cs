using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    /// <summary>
    /// Verification request that pairs a device Guid with a verification code string.
    /// </summary>
    public class MemberVerification
    {
        public Guid DeviceGuid { get; set; }
        public string VerificationCode { get; set; }
    }
}
