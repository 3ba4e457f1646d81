/*
 * Covers the content screens after sign-in: home and menu, news, events, scanning and push tokens.
 * Each test drives the phone through Do and matches the screen text it returns. Where a job
 * reaches the server or the phone's other apps, the test checks app.Server.State or Phone.Sent.
 * News refresh is tested by changing the server's data between screens.
 */
using System.Linq;
using Xunit;

namespace CALVEZA.Mobile.Tests.Jobs
{
    // Jobs 9, 10, 11, 14 and 15 of JOBS.md: home and menu, news, events, scanning a code, push registration.
    public class ContentJobTests
    {
        [Fact]
        public void HomeAndMenu_FeaturedAndLatestOpen_MenuNavigates_LogOutEndsTheSession()
        {
            using var app = new JobApp();
            app.SignIn();
            // The home content list mixes kinds. Its first row opens a news article and the Chess
            // Club row opens an organisation.
            Assert.Contains("== NewsArticleView", app.Do("item content 1"));
            app.Do("back");
            Assert.Contains("== OrganisationDetailView", app.Do("item content Chess Club"));
            app.Do("back");
            Assert.Contains("== BasketView", app.Do("tap basket"));
            app.Do("back");
            Assert.Contains("== HomeView", app.Do("item menu Home"));
            Assert.Contains("contactimeLocation: Manchester Hall", app.Do("item content Chess Tournament"));
            app.Do("back");
            app.Do("back");
            Assert.Contains("== LoginView", app.Do("item menu Log out"));
            // Logging out removes the session on the server as well as showing the login screen.
            Assert.Empty(app.Server.State.Sessions);
        }

        [Fact]
        public void News_SearchNarrows_RefreshFetchesWhatIsNew_ArticleSharesAndOpensItsLinks()
        {
            using var app = new JobApp();
            app.SignIn();
            Assert.Contains("news: list (4)", app.Do("item menu News"));
            app.Do("type newsSearchText film");
            Assert.Contains("news: list (1)", app.Do("tap newsSearch"));
            app.Do("type newsSearchText zzz");
            Assert.Contains("Nothing to show.", app.Do("tap newsSearch"));
            // A copy of the fourth article is added with a new id and title, so the original seed
            // entry stays unchanged.
            var added = app.Server.State.News[3].DeepClone();
            added["Id"] = 5;
            added["Title"] = "Regatta results";
            app.Server.State.News.Add(added);
            app.Do("type newsSearchText");
            // A search with empty text does not show the new article. Only refresh brings it in.
            Assert.DoesNotContain("Regatta results", app.Do("tap newsSearch"));
            Assert.Contains("Regatta results", app.Do("tap newsRefresh"));
            Assert.Contains("link 1: https://calveza.example/regatta", app.Do("item news Rowing club"));
            app.Do("menu NewsDetailShareMenuItem");
            Assert.Contains(app.Phone.Sent, s => s.Contains("https://calveza.example/news/2"));
            Assert.Contains("== WebviewView", app.Do("item NewsDetailWebViewToLoad 1"));
        }

        [Fact]
        public void Events_SearchOpensTheEvent_CalendarShareTickets_NearMeByDistance()
        {
            using var app = new JobApp();
            app.SignIn();
            Assert.Contains("events: list (4)", app.Do("item menu Events"));
            app.Do("type eventsSearchText ball");
            Assert.Contains("events: list (1)", app.Do("tap eventsSearch"));
            Assert.Contains("£25.00 - £45.00", app.Do("item events 1"));
            app.Do("tap addEvent");
            // Adding to the calendar sends an INSERT carrying the event's title to another app,
            // which Phone.Sent records.
            Assert.Contains(app.Phone.Sent, s => s.Contains("INSERT") && s.Contains("title=\"Summer Ball\""));
            app.Do("menu ShareMenuItem");
            Assert.Contains(app.Phone.Sent, s => s.Contains("https://calveza.example/events/1"));
            Assert.Contains("Summer Ball VIP ticket", app.Do("tap buyNow"));
            for (var i = 0; i < 3; i++) app.Do("back");
            // Events near me waits, with a busy message, until the location command gives
            // coordinates.
            Assert.Contains("busy: Finding your location...", app.Do("item menu Events near me"));
            var near = app.Do("location 53.48 -2.24");
            Assert.DoesNotContain("Nothing to show.", near);
            // Near events are ordered by distance from the given point, so Chess Tournament comes
            // before Summer Ball.
            Assert.True(near.IndexOf("Chess Tournament") < near.IndexOf("Summer Ball"));
            Assert.Contains("Chess Tournament", app.Do("item eventsNear 1"));
        }

        [Fact]
        public void ScanACode_OpensTheEventItNames_UnknownOrUnreadableCodeSaysSo()
        {
            using var app = new JobApp();
            app.SignIn();
            app.Do("item menu Scan a code");
            app.Do("tap scanNow");
            // A well-formed link to an id the app cannot open (99) and plain text give the same
            // message. A link to event 2 opens that event.
            Assert.Contains("The code could not be read.", app.Do("scan https://calveza.example/qr?type=newslistitem&id=99&v=v1"));
            app.Do("tap scanNow");
            Assert.Contains("The code could not be read.", app.Do("scan hello"));
            app.Do("tap scanNow");
            Assert.Contains("contactimeLocation: Chamonix", app.Do("scan https://calveza.example/qr?type=eventlistitem&id=2&v=v1"));
        }

        [Fact]
        public void Push_EachNewTokenIsSentOnce()
        {
            using var app = new JobApp();
            app.SignIn();
            var member = app.Server.State.Sessions.Values.Single().Member;
            app.Do("push tok1");
            Assert.Equal("tok1", member.DeviceToken);
            // The token is cleared on the server so that a second send would show. Sending tok1
            // again leaves it null, while the new tok2 is sent.
            member.DeviceToken = null;
            app.Do("push tok1");
            Assert.Null(member.DeviceToken);
            app.Do("push tok2");
            Assert.Equal("tok2", member.DeviceToken);
        }
    }
}
