/*
 * Declares Refit endpoints for member accounts: login and logout, registration and verification,
 * PIN changes, details and history lookups, invite and help requests, and device info updates, all
 * sent with Accept: application/json.
 */
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;
using Refit;
using System.Net.Http;

namespace CALVEZA.Mobile.Model.WebServices
{
	[Headers("Accept: application/json")]
	public interface IMemberApi
	{
		/// <summary>
		/// Methods returning HttpResponseMessage hand back the raw response without Refit throwing
		/// on a failed status, so the caller reads status and body itself.
		/// </summary>
		[Post("/members/credentials")]
		Task<HttpResponseMessage> Login([Body(BodySerializationMethod.Json)] Member member);

		/// <summary>
		/// The session id is sent as a SessionId header on this call alone, with the member as the
		/// JSON body.
		/// </summary>
		[Post("/members/logout")]
		Task<HttpResponseMessage> Logout([Header("SessionId")] string sessionId, [Body(BodySerializationMethod.Json)] Member member);

		[Post("/members/register")]
		Task<HttpResponseMessage> Register([Body(BodySerializationMethod.Json)] Member member);

		[Post("/members/preregister")]
		Task<LoginResponse> PreRegister([Body(BodySerializationMethod.Json)] Member member);

		[Post("/members/verification")]
		Task<HttpResponseMessage> Verify([Body(BodySerializationMethod.Json)] MemberVerification memberVerification);

		/// <summary>
		/// Shares the route used by Verify; only PUT versus POST tells the two apart.
		/// </summary>
		[Put("/members/verification")]
		Task<HttpResponseMessage> ResendVerification([Body(BodySerializationMethod.Json)] ResendVerification resendVerification);

		[Put("/members/credentials")]
		Task<ChangePinResponse> ChangePin([Body(BodySerializationMethod.Json)] ChangePinRequest changePinRequest);

		[Get("/members/details")]
		Task<MemberDetailsResponse> MemberDetails();

		[Get("/members/memberships")]
		Task<MembershipHistoryListItemsResponse> MembershipList();

		[Get("/members/purchasehistory")]
		Task<PurchaseHistoryResponse> MemberPurchaseHistory();

		[Post("/registration/requestinvite")]
		Task<HttpResponseMessage> RequestInvite([Body(BodySerializationMethod.Json)] InviteRequest inviteRequest);

		[Get("/registration/help")]
		Task<HttpResponseMessage> GetRegistrationHelpUrl();

		[Post("/members/updatedeviceinfo")]
		Task<HttpResponseMessage> UpdateDeviceInfo([Body(BodySerializationMethod.Json)] DeviceInfo deviceInfo);

    }
}
