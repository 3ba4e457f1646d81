/*
 * Login result made up of a session id, its expiry time and a message string.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class LoginResponse
    {
        public DateTime SessionExpiry { get; set; }
        public string SessionId { get; set; }
        public string Message { get; set; }
    }
}
