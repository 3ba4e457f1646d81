/*
 * Drives the account jobs from sign-in to the result on the server. Each test gets its own JobApp
 * through a using declaration, so the server and the device folder are disposed when the test
 * ends. Each command goes through Do, which returns the screen as text. The tests check that text
 * by substring and then read the server's State to see that the change really reached it. The
 * assertions therefore depend on the exact labels and messages the views render.
 */
using System.Linq;
using Xunit;

namespace CALVEZA.Mobile.Tests.Jobs
{
    // Jobs 8, 12 and 13 of JOBS.md: change PIN, organisations, account and histories, on the phone against the API stand-in.
    public class AccountJobTests
    {
        /// <summary>
        /// Each failing attempt has one thing wrong. First only the confirmation differs, and the
        /// error shows against confirmPin. Then only the current PIN is wrong, and the error shows
        /// in txtGeneralError. This ties each message to its own cause.
        /// </summary>
        [Fact]
        public void ChangePin_MismatchAndWrongPinShowTheirMessages_ThenTheServerHoldsTheNewPin()
        {
            using var app = new JobApp();
            app.SignIn();
            app.Do("item menu Account");
            app.Do("tap changePin");
            foreach (var step in new[] { "type currentPin 1234", "type newPin 5678", "type confirmPin 5679" })
                app.Do(step);
            // The dump shows the confirmPin field's value masked as [****], followed by the
            // field's error.
            Assert.Contains("confirmPin: [****] [error: The new PINs do not match.]", app.Do("tap changePin"));
            app.Do("type confirmPin 5678");
            app.Do("type currentPin 9999");
            Assert.Contains("txtGeneralError: Your PIN could not be changed.", app.Do("tap changePin"));
            app.Do("type currentPin 1234");
            var done = app.Do("tap changePin");
            Assert.Contains("Your PIN has been changed.", done);
            // The success screen must not still carry the message from the wrong-PIN try, so that
            // error has to be cleared when the change succeeds.
            Assert.DoesNotContain("could not be changed", done);
            // Sign-in registered one device, so Single finds Ada's member. The new PIN is checked
            // on the server, not only on the screen.
            Assert.Equal("5678", app.Server.State.Devices.Values.Single().Member.Pin);
        }

        [Fact]
        public void Organisations_SearchOpensTheDetail_WhoseContactsShareAndMembershipsWork()
        {
            using var app = new JobApp();
            app.SignIn();
            // Five organisations are listed before any search. Searching "club" narrows them to
            // three, and Film Society is not among them.
            Assert.Contains("orgList: list (5)", app.Do("item menu Organisations"));
            app.Do("type orgSearch club");
            var found = app.Do("tap orgSearchGo");
            Assert.Contains("orgList: list (3)", found);
            Assert.DoesNotContain("Film Society", found);
            app.Do("type orgSearch union");
            app.Do("tap orgSearchGo");
            // A number after the list name picks that row. Here it is the first result of the
            // "union" search.
            Assert.Contains("Chair1", app.Do("item orgList 1"));
            app.Do("tap orgEmail");
            // Phone.Sent has exactly one entry after the email tap and again after the share tap,
            // so the two sends do not pile up in it.
            Assert.Contains("EMAIL=[students'@calveza.example]", Assert.Single(app.Phone.Sent));
            app.Do("tap orgShare");
            Assert.Contains("TEXT=\"Have a look at this https://calveza.example/1\"", Assert.Single(app.Phone.Sent));
            Assert.Contains("webView: web https://calveza.example/1", app.Do("tap orgWebsite"));
            // Going back from the web view returns to the organisation detail, whose buyNow lists
            // the union membership.
            app.Do("back");
            Assert.Contains("Students' Union membership", app.Do("tap buyNow"));
        }

        [Fact]
        public void Account_ShowsTheMembersDetailsTermsMembershipsAndPurchases()
        {
            using var app = new JobApp();
            app.SignIn();
            // The member is read from the server, so the expected email is whatever the seed gave
            // Ada rather than a typed copy.
            var member = app.Server.State.Devices.Values.Single().Member;
            var account = app.Do("item menu Account");
            Assert.Contains("- Ada Lovelace", account);
            Assert.Contains("- " + member.EmailAddress, account);
            Assert.Contains("- 1 Analytical Row", account);
            Assert.Contains("/pages/terms CALVEZA terms and conditions", app.Do("tap terms"));
            // The first back leaves the terms page and the second leaves Account, before the menu
            // is used again.
            app.Do("back");
            app.Do("back");
            var memberships = app.Do("item menu Memberships");
            Assert.Contains("membershipList: list (2)", memberships);
            // Of the two memberships, at least one is shown as Expired. The first row opens Film
            // Society's organisation detail, whose name follows the view's heading line.
            Assert.Contains("Expired", memberships);
            Assert.Contains("== OrganisationDetailView ==\n- Film Society", app.Do("item membershipList 1"));
            app.Do("back");
            app.Do("back");
            var purchases = app.Do("item menu Purchases");
            Assert.Contains("purchaseList: list (2)", purchases);
            Assert.Contains("Film Night ticket", purchases);
            // "Nothing to show." is the empty-list text, so its absence backs up the count of two
            // purchases.
            Assert.DoesNotContain("Nothing to show.", purchases);
        }
    }
}
