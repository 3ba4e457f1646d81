/*
 * Covers elections and voting. The tests browse elections and posts, then fill in a preferential
 * ballot. They reorder and trim it, abstain, and clear a ballot. Posts hidden as ineligible,
 * search and the per-post vote state are read from the screen text. Recorded votes are read from
 * the server's Votes, keyed by post, where the candidate order is the preference order. The vote
 * test relies on the order of posts the app moves through after each confirm.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CALVEZA.Mobile.Tests.Jobs
{
    // Jobs 22 and 23 of JOBS.md: elections and their posts, voting.
    public class VotingJobTests
    {
        [Fact]
        public void Elections_PostsHideIneligibleAndSearch_CandidatesAndManifesto_HowToStand()
        {
            using var app = new JobApp();
            app.SignIn();
            var elections = app.Do("item menu Elections");
            // Three elections are listed and the referendum is not one of them.
            Assert.Contains("elections: list (3)", elections);
            Assert.DoesNotContain("Referendum", elections);
            var posts = app.Do("item elections Officer");
            // The Officer election lists two posts. The Women's Officer post is left out until
            // hidePosts shows it with the reason it is restricted.
            Assert.Contains("posts: list (2)", posts);
            Assert.Contains("vote: <Vote now>", posts);
            Assert.DoesNotContain("Thank you for voting.", posts);
            Assert.DoesNotContain("Women's Officer", posts);
            Assert.Contains("Only open to those who define as Woman", app.Do("tap hidePosts"));
            // Typing into postSearch filters at once with no search tap, and an empty search
            // brings every post back.
            Assert.Contains("posts: list (1)", app.Do("type postSearch trust"));
            app.Do("type postSearch");
            Assert.Contains("== ElectionCandidatesView: Women's Officer", app.Do("item posts Women"));
            Assert.Contains("Candidate for Women's Officer", app.Do("item candidates Emmeline"));
            app.Do("back");
            app.Do("back");
            app.Do("back");
            app.Do("item elections Sports");
            // Tapping vote in the Sports election gives guidance on how to stand rather than a
            // ballot.
            Assert.Contains("send your nomination to the returning officer", app.Do("tap vote"));
        }

        [Fact]
        public void Profile_NotSavedIsSaid()
        {
            using var app = new JobApp();
            app.SignIn();
            app.Do("item content Officer Elections 2027");
            app.Do("item posts Trustees");
            app.Do("tap accept");
            // With the server gone, the profile update after the terms shows the general error.
            app.Server.Dispose();
            Assert.Contains("Something went wrong. Please try again.", app.Do("tap updateProfile"));
        }

        [Fact]
        public void Vote_PreferencesRecordedInOrder_NextPost_AbstainAndReset_BackToThePosts()
        {
            using var app = new JobApp();
            app.SignIn();
            app.Do("item content Officer Elections 2027");
            // The first ballot opens only after the terms are accepted and the profile is updated.
            Assert.Contains("== ElectionTermsView", app.Do("item posts Trustees"));
            app.Do("tap accept");
            app.Do("tap member#1");
            Assert.Contains("== ElectionBallotView: Trustees", app.Do("tap updateProfile"));
            // The choices start in the order Charles, Florence, Rosalind. Moving row 3 up and then
            // row 2 up puts Rosalind first, and Charles is then removed from row 2.
            foreach (var name in new[] { "Charles", "Florence", "Rosalind" }) app.Do("item candidates " + name);
            app.Do("tap editBallot");
            app.Do("tap moveUp#3");
            Assert.Matches(@"(?s)1\. Rosalind Franklin\s+moveUp#1.*2\. Charles Babbage\s+moveUp#2.*3\. Florence", app.Do("tap moveUp#2")); // rows reused by the list
            app.Do("tap removeCandidate#2");
            // The post info shows 2 places available.
            Assert.Contains("(2 places available)", app.Do("tap postInfo"));
            app.Do("tap ok");
            Assert.Matches(@"1\. 1\s+Rosalind Franklin\s+2\. 2\s+Florence Nightingale", app.Do("tap castVote"));
            Assert.Contains("== ElectionBallotView: President", app.Do("tap confirmVote"));
            var votes = app.Server.State.Votes;
            // The Trustees vote is recorded as post 13 with its two candidates in ballot order.
            Assert.Equal(new[] { 131, 132 }, votes.Single(v => v.Key.post == 13).Value.Candidates);

            app.Do("tap abstain");
            // Abstaining records post 11 with no candidates and moves on to the Women's Officer
            // ballot.
            Assert.Contains("== ElectionBallotView: Women's Officer", app.Do("tap confirmVote"));
            Assert.Empty(votes.Single(v => v.Key.post == 11).Value.Candidates);
            app.Do("item candidates 1");
            app.Do("tap editBallot");
            app.Do("tap resetBallot");
            // Picking a candidate and then resetting and clearing leaves the ballot empty.
            Assert.Contains("list (0)", app.Do("tap clearBallot"));

            // the ballot left behind sends its choice to the current post, which the server refuses: the app says so
            Assert.Contains("== ElectionBallotView: President", app.Do("back"));
            app.Do("item candidates Mary");
            app.Do("tap castVote");
            // The server refuses with 400 and records nothing for post 12.
            Assert.Contains("400 (Bad Request)", app.Do("tap confirmVote"));
            Assert.DoesNotContain(votes.Keys, v => v.post == 12);
            app.Do("tap ok");
            foreach (var step in new[] { "back", "back", "back", "back" }) app.Do(step);
            // Leaving through the ballots and back to the posts, Women's Officer still shows that
            // a vote can be cast.
            Assert.Matches(@"Women's Officer\s+You can vote", app.Do("back"));

            app.Do("item posts Women");
            app.Do("item candidates Millicent");
            app.Do("tap castVote");
            var done = app.Do("tap confirmVote");
            // After the last vote no posts are left to vote on. The thank-you shows, and with
            // hidden posts shown three posts say they have been voted.
            Assert.Contains("posts: list (0)", done);
            Assert.Contains("Thank you for voting.", done);
            Assert.DoesNotContain("Vote now", done);
            Assert.Equal(3, Regex.Matches(app.Do("tap hidePosts"), "You have voted").Count);
            Assert.Equal(new[] { 122 }, votes.Single(v => v.Key.post == 12).Value.Candidates);
        }
    }
}
