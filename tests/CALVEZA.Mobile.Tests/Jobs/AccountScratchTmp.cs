using Xunit;
namespace CALVEZA.Mobile.Tests.Jobs
{
    public class AccountScratchTmp
    {
        [Fact]
        public void PopUp()
        {
            using var app = new JobApp();
            app.SignIn();
            global::Android.Stub.Os.Looper.Post(_ => Cirrious.CrossCore.Mvx.Resolve<Cirrious.MvvmCross.Views.IMvxViewDispatcher>().ShowViewModel(new Cirrious.MvvmCross.ViewModels.MvxViewModelRequest { ViewModelType = typeof(CALVEZA.Mobile.ViewModel.Core.PopUpViewModel), ParameterValues = { ["message"] = "Hello there" } }), null);
            global::Android.Stub.Os.Looper.RunUntilIdle();
            var s1 = app.Phone.Screen;
            var s2 = app.Do("tap ok");
            Assert.Fail(s1 + "\n-----\n" + s2.Substring(0, 60));
        }
    }
}
