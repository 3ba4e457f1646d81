/*
 * Member details: name, date of birth, email, mobile number, student id, PIN and pre-registration
 * code, plus a DeviceGuid and DeviceType.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Member
    {
        public DateTime DateOfBirth { get; set; }
        public Guid DeviceGuid { get; set; }
        public string DeviceType { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNumber { get; set; }
        public string Pin { get; set; }
        public string PreRegistrationCode { get; set; }
        public string StudentId { get; set; }
    }
}
