/*
 * Session id and session expiry time returned after a PIN change.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ChangePinResponse
    {
        public DateTime SessionExpiry { get; set; }
        public string SessionId { get; set; }
    }
}
