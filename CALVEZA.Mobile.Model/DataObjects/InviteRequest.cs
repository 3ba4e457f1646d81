/*
 * Invite request carrying one string of supplied information.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class InviteRequest
    {
        public string SuppliedInfo { get; set; }
    }
}
