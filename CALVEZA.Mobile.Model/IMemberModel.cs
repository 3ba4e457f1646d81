/*
 * Contract that MemberModel implements for a member's account. It covers login and logout,
 * registration, pre-registration, verification and re-sending the code, and PIN changes. It also
 * covers cached purchase and membership history, invite requests, the registration help text and
 * device information updates.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    public interface IMemberModel : IModelBase
    {
        Task<MemberDetailsResponse> GetMember();

        Task<LoginStatus> Login(Member member);

        Task<bool> Logout();

        Task<RegisterStatus> Register(Member member);

        Task<bool> PreRegister(Member member);

        Task<bool> Verify(string validationCode);

        Task<bool> RequestReVerification();

        Task<bool> ChangePin(string currentPin, string newPin);

        Task<IEnumerable<Transaction>> Purchases(
            bool forceRefresh = false);

        Task<IEnumerable<MembershipHistoryListItem>> Memberships(
            bool forceRefresh = false);

        Task<RegisterStatus> RequestInvite(InviteRequest inviteRequest);

        Task<string> GetRegistrationHelpUrl();

        Task<bool> UpdateDeviceInfo(
            DeviceInfo deviceInfo);
    }
}
