using System.Linq;
using Xunit;

namespace CALVEZA.Mobile.Tests.Jobs
{
    // Jobs 1 to 7 of JOBS.md: getting in, on the phone against the API stand-in.
    public class GettingInJobTests
    {
        [Fact]
        public void Start_Register_Verify_Login_LandOnRoot()
        {
            using var app = new JobApp();
            Assert.Contains("RegisterView", app.Phone.Screen);
            var screen = app.SignIn();
            Assert.Contains("RootView", screen);
            Assert.Single(app.Server.State.Sessions);
        }
    }
}
