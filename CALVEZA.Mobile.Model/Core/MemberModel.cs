/*
 * Carries out a member's account calls against the member REST API: login and logout,
 * registration, pre-registration and verification, PIN changes, purchase and membership history,
 * invite requests and device updates. Each method gets a fresh IMemberApi client from GetApi and
 * makes its call inside a try block. It logs exceptions from that call and reports the outcome as
 * a bool, a status object or an empty default. Shared Settings values link the calls. DeviceGuid
 * is sent with login, registration, verification and PIN requests. SessionId is written by Login,
 * PreRegister and ChangePin and cleared by CleanCache at the end of Logout.
 * DeviceNeedsVerification is raised by Register and RequestInvite and lowered by Verify and
 * PreRegister.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Extensions;
using CALVEZA.Mobile.Common.Helpers;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.Model.WebServices;
using Newtonsoft.Json;

namespace CALVEZA.Mobile.Model.Core
{
    public class MemberModel : ModelBase, IMemberModel
    {
        /// <summary>
        /// Supplies the DeviceType string sent with logout, registration and pre-registration
        /// requests, and attached to the Identify call after a successful registration.
        /// </summary>
        private readonly IDeviceInformation deviceInformation;

        public MemberModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache, IDeviceInformation deviceInformation)
            : base(log, appSettings, webService, cache)
        {
            this.deviceInformation = deviceInformation;
        }

        /// <summary>
        /// Returns the member's details from the local cache entry; on any failure, or when the
        /// lookup yields null, the caller gets an empty MemberDetailsResponse rather than null.
        /// </summary>
        public async Task<MemberDetailsResponse> GetMember()
        {
            var memberApi = GetApi<IMemberApi>();
            var response = new MemberDetailsResponse();

            try
            {
                // Looks up the entry keyed by the enum name "MemberDetails", handing over the API
                // call as the fetch function and an expiry one day ahead.
                response = await Cache.GetOrFetchObjectLocal(CacheKeys.MemberDetails.ToString(), async () => { return await memberApi.MemberDetails(); }, OneDayCacheTime);
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "GetMember");
            }
            return response ?? new MemberDetailsResponse();
        }

        /// <summary>
        /// Logs the member in and stores the returned session id. Success is set to false by a
        /// thrown exception or by the missing-session-id check below; a non-200 status by itself
        /// only records the body as the error text.
        /// </summary>
        public async Task<LoginStatus> Login(Member member)
        {
            var result = new LoginStatus { Success = true };

            // Attaches the stored device guid, creating and saving one first if none exists yet.
            member.DeviceGuid = await GetDeviceGuid();
            var memberApi = GetApi<IMemberApi>();

            var loginResponse = new LoginResponse();

            try
            {
                var loginHttpResponse = await memberApi.Login(member);
                try
                {
                    var loginResult = await loginHttpResponse.Content.ReadAsStringAsync();

                    // Only a 200 reply is parsed as a LoginResponse; any other status keeps its
                    // raw body, when not empty, as the error message returned to the caller.
                    if (loginHttpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        loginResponse = JsonConvert.DeserializeObject<LoginResponse>(loginResult);
                    }
                    else
                    {
                        //error
                        if (!string.IsNullOrEmpty(loginResult))
                        {
                            result.ErrorMessage = loginResult;
                        }
                    }
                }
                catch (Exception ex)
                {
                    //error
                    Log.AppendException(ex, "Login");
                    result.Success = false;
                }
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Login");
                // The exception text becomes the error message unless the server's Message
                // replaces it below.
                result.ErrorMessage = ex.Message;
                result.Success = false;
            }

            // Example: a non-200 reply with body "Invalid PIN" sets ErrorMessage to that text and
            // leaves loginResponse as the instance built above. With no session id there, Success
            // becomes false, and the text is kept when Message is null.
            if (string.IsNullOrEmpty(loginResponse.SessionId))
            {
                result.ErrorMessage = loginResponse.Message ?? result.ErrorMessage;
                result.Success = false;
            }

            if (result.Success)
            {
                // The session id is saved only on success, so after a failed login GetApi's
                // session delegate keeps returning whatever Settings already held.
                Settings.SessionId = loginResponse.SessionId;
            }

            return result;
        }

        /// <summary>
        /// Tells the server this device is logging out, then wipes the local cache and session id.
        /// A non-200 reply returns false and leaves both in place. An exception is only logged and
        /// still ends in the wipe and a true result.
        /// </summary>
        public async Task<bool> Logout()
        {
            var memberApi = GetApi<IMemberApi>();
            try
            {
                var sessionId = Settings.SessionId;
                var deviceGuid = await GetDeviceGuid();
                var member = new Member { DeviceGuid = deviceGuid, DeviceType = deviceInformation.DeviceType };

                // Sends the current session id with a Member that carries only the device guid and
                // device type.
                var response = await memberApi.Logout(sessionId, member);
                try
                {
                    var logoutResult = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(logoutResult))
                    {
                        // Any non-empty reply body is logged as a LogoutFailed entry, whatever the
                        // status; errors while reading the body are ignored.
                        Log.AppendException(new Exception("LogoutFailed " + logoutResult), "Logout");
                    }
                }
                catch (Exception) { }

                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    return false;
                }
            }
            catch (KeyNotFoundException ex)
            {
                Log.AppendException(ex, "Logout");
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Logout");
            }
            // CleanCache invalidates every local cache key and empties Settings.SessionId, so
            // clients built by GetApi afterwards get an empty session id from their delegate.
            await CleanCache();
            return true;
        }

        /// <summary>
        /// Registers a new member under a newly generated device guid. On a non-200 reply the guid
        /// is discarded again. On success the device is marked as needing verification until Verify
        /// succeeds.
        /// </summary>
        public async Task<RegisterStatus> Register(Member member)
        {
            var result = new RegisterStatus { Success = true };

            // Placeholder reply so that a thrown call falls into the failure branch: NoContent is
            // not OK, so Success becomes false and ErrorMessage keeps the exception text unless a
            // non-empty body can be read.
            var registerResult = new HttpResponseMessage(System.Net.HttpStatusCode.NoContent);
            // Clearing the stored guid first makes GetDeviceGuid generate and save a new one, so
            // every registration attempt uses a fresh device guid.
            Settings.DeviceGuid = Guid.Empty;
            member.DeviceGuid = await GetDeviceGuid();
            // Keeps only the date part of the birth date, dropping any time of day.
            member.DateOfBirth = member.DateOfBirth.Date;
            member.DeviceType = deviceInformation.DeviceType;
            var memberApi = GetApi<IMemberApi>();
            try
            {
                registerResult = await memberApi.Register(member);
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Register");
                result.ErrorMessage = ex.Message;
            }

            // Failure path: the reply body, when readable and not empty, replaces the error text,
            // and the stored guid is cleared again so the next attempt starts with a new one.
            if (registerResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                //unsuccessful register
                result.Success = false;
                //get the return error
                try
                {
                    var registerResultString = await registerResult.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(registerResultString))
                    {
                        result.ErrorMessage = registerResultString;
                    }
                }
                catch (Exception) { }

                //dump the registered guid
                Settings.DeviceGuid = Guid.Empty;
            }
            else
            {
                // On success the device guid is passed to Log.Identify together with its device
                // type, and DeviceNeedsVerification is set for the verification step.
                Log.Identify(member.DeviceGuid, new Dictionary<string, string> { { "DeviceType", deviceInformation.DeviceType } });
                Settings.DeviceNeedsVerification = true;
            }
            return result;
        }

        /// <summary>
        /// Pre-registers the member under a fresh device guid, as Register does, but judges success
        /// only by whether the reply carries a session id, not by HTTP status. On success it stores
        /// that session id and marks the device as not needing verification.
        /// </summary>
        public async Task<bool> PreRegister(Member member)
        {
            var result = true;
            // Starts as a new object so that, after a thrown call, the session-id check below
            // still has an object to test.
            var preRegisterResponse = new LoginResponse();
            Settings.DeviceGuid = Guid.Empty;
            member.DeviceGuid = await GetDeviceGuid();
            member.DateOfBirth = member.DateOfBirth.Date;
            member.DeviceType = deviceInformation.DeviceType;
            var memberApi = GetApi<IMemberApi>();
            try
            {
                preRegisterResponse = await memberApi.PreRegister(member);
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "PreRegister");
            }

            // No session id means failure: the fresh guid is discarded so it is not reused.
            if (string.IsNullOrEmpty(preRegisterResponse.SessionId))
            {
                //unsuccessful register
                result = false;
                //dump the registered guid
                Settings.DeviceGuid = Guid.Empty;
            }

            if (result)
            {
                Settings.DeviceNeedsVerification = false;
                Settings.SessionId = preRegisterResponse.SessionId;
            }
            return result;
        }

        /// <summary>
        /// Asks the server to resend the verification code for this device guid; returns true only
        /// when the reply status is 200, and false on any other status or an exception.
        /// </summary>
        public async Task<bool> RequestReVerification()
        {
            var result = false;
            var memberApi = GetApi<IMemberApi>();
            var resendVerification = new ResendVerification { DeviceGuid = await GetDeviceGuid() };
            try
            {
                if ((await memberApi.ResendVerification(resendVerification)).StatusCode == System.Net.HttpStatusCode.OK)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "RequestReVerification");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Changes the member's PIN for this device and replaces the stored session id with the one
        /// in the reply. The result is true whenever the call completes without an exception, since
        /// no status is checked here.
        /// </summary>
        public async Task<bool> ChangePin(string currentPin, string newPin)
        {
            var deviceGuid = await GetDeviceGuid();
            var memberApi = GetApi<IMemberApi>();
            var changePinRequest = new ChangePinRequest { OldPin = currentPin, NewPin = newPin, DeviceGuid = deviceGuid };

            var isSuccess = true;

            try
            {
                var changePinResponse = await memberApi.ChangePin(changePinRequest);
                Settings.SessionId = changePinResponse.SessionId;
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "ChangePin");
                isSuccess = false;
            }
            return isSuccess;
        }

        /// <summary>
        /// Sends the verification code with the device guid. A 200 reply returns true and clears
        /// DeviceNeedsVerification; any other status or an exception returns false and leaves the
        /// flag as it was.
        /// </summary>
        public async Task<bool> Verify(string validationCode)
        {
            var result = false;
            var memberApi = GetApi<IMemberApi>();
            var memberVerification = new MemberVerification { VerificationCode = validationCode, DeviceGuid = await GetDeviceGuid() };
            try
            {
                if ((await memberApi.Verify(memberVerification)).StatusCode == System.Net.HttpStatusCode.OK)
                {
                    result = true;
                    Settings.DeviceNeedsVerification = false;
                }
            }
            catch (KeyNotFoundException ex)
            {
                Log.AppendException(ex, "Verify");
                result = false;
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Verify");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the member's purchase transactions from the local "Purchases" cache entry,
        /// backed by the purchase history call; forceRefresh invalidates that entry before the
        /// lookup.
        /// </summary>
        public async Task<IEnumerable<Transaction>> Purchases(bool forceRefresh = false)
        {
            var result = new PurchaseHistoryResponse();
            var memberApi = GetApi<IMemberApi>();

            if (forceRefresh)
            {
                // A failed invalidation is only logged; the lookup below still runs.
                try
                {
                    await Cache.InvalidateLocal(CacheKeys.Purchases.ToString());
                }
                catch (Exception ex)
                {
                    Log.AppendException(ex, "Purchases");
                }
            }

            try
            {
                // Unlike GetMember, no expiry argument is passed here.
                result = await Cache.GetOrFetchObjectLocal(
                    CacheKeys.Purchases.ToString(),
                    async() => { return await memberApi.MemberPurchaseHistory(); });
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Purchases");
            }
            // A failed or null lookup becomes an empty response, so the caller receives that
            // object's Transactions value instead of a null-reference error.
            if (result == null)
            {
                result = new PurchaseHistoryResponse();
            }
            return result.Transactions;
        }

        /// <summary>
        /// Follows the same pattern as Purchases for the "Memberships" cache entry: optional
        /// invalidation, a cached lookup backed by the membership list call, and an empty response
        /// in place of null.
        /// </summary>
        public async Task<IEnumerable<MembershipHistoryListItem>> Memberships(bool forceRefresh = false)
        {
            var memberApi = GetApi<IMemberApi>();
            var response = new MembershipHistoryListItemsResponse();

            if (forceRefresh)
            {
                try
                {
                    await Cache.InvalidateLocal(CacheKeys.Memberships.ToString());
                }
                catch (Exception ex)
                {
                    Log.AppendException(ex, "Memberships");
                }
            }             

            try
            {
                response = await Cache.GetOrFetchObjectLocal(
                    CacheKeys.Memberships.ToString(),
                    async() => { return await memberApi.MembershipList(); });
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "Memberships");
            }
            if (response == null)
            {
                response = new MembershipHistoryListItemsResponse();
            }
            return response.Memberships;
        }

        /// <summary>
        /// Sends an invite request. A non-200 reply fails with the body, when not empty, as the
        /// error and clears the stored device guid. A 200 reply returns the body as SuccessMessage
        /// and marks the device as needing verification.
        /// </summary>
        public async Task<RegisterStatus> RequestInvite(InviteRequest inviteRequest)
        {
            var result = new RegisterStatus { Success = true };
            // NoContent placeholder so that a thrown call takes the failure branch, with the
            // exception text as the error.
            var registerResult = new HttpResponseMessage(System.Net.HttpStatusCode.NoContent);
            await GetDeviceGuid();
            var memberApi = GetApi<IMemberApi>();
            try
            {
                registerResult = await memberApi.RequestInvite(inviteRequest);
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "RequestInvite");
                result.ErrorMessage = ex.Message;
            }
            // The body is read before the status check because both branches use it; a null
            // Content gives an empty string.
            var registerResultString = registerResult.Content != null ? await registerResult.Content.ReadAsStringAsync() : string.Empty;
            if (registerResult.StatusCode != System.Net.HttpStatusCode.OK)
            {
                //unsuccessful register
                result.Success = false;
                //get the return error
                try
                {
                    if (!string.IsNullOrEmpty(registerResultString))
                    {
                        result.ErrorMessage = registerResultString;
                    }
                }
                catch (Exception) { }

                //dump the registered guid
                Settings.DeviceGuid = Guid.Empty;
            }
            else
            {
                //if the content is not empty display the success message
                if (!string.IsNullOrEmpty(registerResultString))
                {
                    result.SuccessMessage = registerResultString;
                }
                Settings.DeviceNeedsVerification = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the raw reply body of the registration help request; if the call or the read
        /// fails, the result is an empty string.
        /// </summary>
        public async Task<string> GetRegistrationHelpUrl()
        {
            var result = string.Empty;
            var registerResult = new HttpResponseMessage(System.Net.HttpStatusCode.NoContent);

            var memberApi = GetApi<IMemberApi>();
            try
            {
                registerResult = await memberApi.GetRegistrationHelpUrl();
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "GetRegistrationHelpUrl");
            }

            try
            {
                result = await registerResult.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "GetRegistrationHelpUrl");
            }
            return result;
        }

        /// <summary>
        /// Sends updated device information; returns true only for a 200 reply, and false for any
        /// other status or an exception.
        /// </summary>
        public async Task<bool> UpdateDeviceInfo(DeviceInfo deviceInfo)
        {
            var result = false;
            var memberApi = GetApi<IMemberApi>();
            try
            {
                if ((await memberApi.UpdateDeviceInfo(deviceInfo)).StatusCode == System.Net.HttpStatusCode.OK)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "UpdateDeviceInfo");
            }
            return result;
        }
    }
}
