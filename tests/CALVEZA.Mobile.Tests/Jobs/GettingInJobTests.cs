/*
 * Covers getting in, from the first screen to the root. The chosen registration scheme decides
 * whether a phone registers with details or requests an invite. InviteOnly is passed to JobApp as
 * a seed, so it changes the server's settings before the phone starts. The tests type into fields
 * by their view ids and check both the screen and the server's devices, sessions and invite
 * requests.
 */
using System.Linq;
using Xunit;

namespace CALVEZA.Mobile.Tests.Jobs
{
    // Jobs 1 to 7 of JOBS.md: getting in, on the phone against the API stand-in.
    public class GettingInJobTests
    {
        /// <summary>
        /// The scheme has to be set before the phone is created, because the first screen is chosen
        /// from it at start.
        /// </summary>
        private static void InviteOnly(CalvezaApi.CalvezaState state) => state.SettingValues["RegistrationScheme"] = "RequestInvite";

        [Fact]
        public void Start_ShowsTheFirstScreenTheRegistrationSchemeAsksFor()
        {
            // These are using statements rather than declarations, so the first app is disposed
            // before the second is made. Each JobApp sets the process-wide CALVEZA_API_URL to its
            // own server.
            using (var app = new JobApp())
                Assert.Contains("== RegisterView", app.Phone.Screen);
            using (var app = new JobApp(InviteOnly))
                Assert.Contains("== RequestInviteView", app.Phone.Screen);
        }

        [Fact]
        public void Register_RefusesDetailsThatDoNotMatch_ThenGoesToVerify()
        {
            using var app = new JobApp();
            foreach (var step in new[] { "type EditText01 Ada", "type EditText03 Byron", "type TextView03 ada@example.org", "type TextView05 S1001",
                "type fragmentDate 2001-12-10", "type PinEntry 1234", "type TextView09 07700900001", "tap terms" })
                app.Do(step);
            // The surname Byron does not match the seeded record. After it is changed to Lovelace,
            // registration goes on to verify.
            Assert.Contains("Your details do not match our records.", app.Do("tap register"));
            app.Do("type EditText03 Lovelace");
            Assert.Contains("== VerifyView", app.Do("tap register"));
            // Only one device exists after both the refused and the accepted attempt.
            Assert.Single(app.Server.State.Devices);
        }

        [Fact]
        public void Verify_WrongCodeShowsTheError_DeepLinkCodeVerifies()
        {
            using var fresh = new JobApp();
            foreach (var step in new[] { "type EditText01 Ada", "type EditText03 Lovelace", "type TextView03 ada@example.org", "type TextView05 S1001",
                "type fragmentDate 2001-12-10", "type PinEntry 1234", "type TextView09 07700900001", "tap terms", "tap register", "type validationcode 000000" })
                fresh.Do(step);
            Assert.Contains("The verification code is not correct.", fresh.Do("tap validate"));
            var device = fresh.Server.State.Devices.Values.Single();
            Assert.Contains("== LoginView", fresh.Do("open mslmobile://" + device.Code));
            Assert.True(device.Verified);
        }

        [Fact]
        public void Login_WrongPinShowsTheServersMessage_ReRegisterGoesBackToRegister()
        {
            using var app = new JobApp();
            app.SignIn();
            // Going back from the root returns to login, where a wrong PIN shows the server's
            // message.
            Assert.Contains("== LoginView", app.Do("back"));
            app.Do("type txtPin 9999");
            Assert.Contains("The PIN is not correct.", app.Do("tap login"));
            app.Server.State.Devices.Clear(); // refused with a text, not a 200 with a Message
            Assert.Contains("This device is not registered. Please register again.", app.Do("tap login"));
            // Re-registering asks for confirmation first, and Continue leads back to the register
            // screen.
            Assert.Contains("Continue", app.Do("tap txtReRegister"));
            Assert.Contains("== RegisterView", app.Do("tap Continue"));
        }

        [Fact]
        public void RequestInvite_ThenPendingInvite_TryAgainAndHaveACode()
        {
            using var app = new JobApp(InviteOnly);
            Assert.Contains("== WebviewView", app.Do("tap help"));
            app.Do("back");
            app.Do("type suppliedInfo S1001");
            // The request makes one invite request on the server and shows the pending screen. Try
            // again returns to the request screen.
            Assert.Contains("== PendingInviteView", app.Do("tap request"));
            Assert.Single(app.Server.State.InviteRequests);
            Assert.Contains("== RequestInviteView", app.Do("tap tryAgain"));
            app.Do("tap request");
            Assert.Contains("== InvitedView", app.Do("tap haveCode"));
        }

        [Fact]
        public void Invited_CodeFromTheDeepLink_WrongMobileRefused_ThenRoot()
        {
            using var app = new JobApp(InviteOnly);
            // The invite link supplies the code, so only the mobile number and the PINs are typed.
            app.Do("open mslmobile-invite://INVITE42");
            app.Do("type mobile 07700900009");
            app.Do("type pin 1234");
            app.Do("type confirmPin 1243");
            // PINs that differ are refused with no session created. The mobile 07700900009 is then
            // refused, and 07700900002 reaches the root with one session.
            Assert.Contains("The PINs do not match.", app.Do("tap register"));
            Assert.Empty(app.Server.State.Sessions);
            app.Do("type confirmPin 1234");
            Assert.Contains("Registration failed. Please try again.", app.Do("tap register"));
            app.Do("type mobile 07700900002");
            Assert.Contains("== RootView", app.Do("tap register"));
            Assert.Single(app.Server.State.Sessions);
        }
    }
}
