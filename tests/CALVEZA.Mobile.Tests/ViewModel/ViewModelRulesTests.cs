/*
 * Tests view models and validators against MvvmCross's static IoC container, which is reset before
 * every test. FakeModel is a DispatchProxy that records each call's arguments and answers from a
 * table keyed by method name. RecordingDispatcher collects navigation requests instead of showing
 * views. The constructor clears Mvx and registers a fresh dispatcher, so every ShowViewModel in a
 * test lands in dispatcher.Requests. The "Mvx" collection keeps these tests from running in
 * parallel with others in that collection. Assertions then read the navigation target's type name
 * and parameters, or the arguments a fake recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.ViewModel.Core;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Validation;
using Xunit;

namespace CALVEZA.Mobile.Tests.ViewModel
{
    // A model answering each method with the result set for its name (as a completed task, unless the result is a task).
    public class FakeModel<T> : DispatchProxy
    {
        /// <summary>
        /// Results are keyed only by method name, so overloads share one answer; a name with no
        /// entry yields a task carrying null.
        /// </summary>
        public readonly Dictionary<string, object> Results = new Dictionary<string, object>();
        public readonly List<object[]> Calls = new List<object[]>();

        public static T Make(out FakeModel<T> fake)
        {
            var proxy = Create<T, FakeModel<T>>();
            fake = (FakeModel<T>)(object)proxy;
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            Calls.Add(args);
            // When no result is set, result stays null. The return type's single generic argument
            // must exist: for a method returning Task<BasketResponse>, Single gives BasketResponse
            // and Task.FromResult<BasketResponse>(result) is built through reflection.
            Results.TryGetValue(method.Name, out var result);
            if (result is Task task) return task; // an answer still to come
            var type = method.ReturnType.GetGenericArguments().Single();
            return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type).Invoke(null, new[] { result });
        }
    }

    public class RecordingDispatcher : IMvxViewDispatcher
    {
        public readonly List<MvxViewModelRequest> Requests = new List<MvxViewModelRequest>();
        /// <summary>
        /// Returning true reports the view as shown, so callers go on as if navigation happened.
        /// </summary>
        public bool ShowViewModel(MvxViewModelRequest request) { Requests.Add(request); return true; }
        public bool ChangePresentation(MvxPresentationHint hint) => true;
    }

    [Collection("Mvx")]
    public class ViewModelRulesTests
    {
        private readonly RecordingDispatcher dispatcher = new RecordingDispatcher();

        public ViewModelRulesTests()
        {
            // Runs before every test because xUnit builds a new class instance each time, so no
            // registration leaks between tests.
            Mvx.ClearAll();
            Mvx.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
        }

        [Fact]
        public void AppStartShowsSplashScreenOrWithAHintTheInvitation()
        {
            // A fresh device folder, a messenger and a location watcher are set before
            // App().Initialize() and the two app starts run.
            System.Environment.SetEnvironmentVariable("CALVEZA_DEVICE_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "calveza-vm-" + Guid.NewGuid()));
            Mvx.RegisterSingleton<Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger>(new Cirrious.MvvmCross.Plugins.Messenger.MvxMessengerHub());
            Mvx.RegisterSingleton<Cirrious.MvvmCross.Plugins.Location.IMvxLocationWatcher>(new Cirrious.MvvmCross.Plugins.Location.MvxLocationWatcher());
            new CALVEZA.Mobile.ViewModel.App().Initialize();
            // Start with no hint shows the splash screen. Start with a string shows
            // InvitedViewModel and passes the string as "code". The splash type must also be
            // constructible through IoC.
            Mvx.Resolve<IMvxAppStart>().Start();
            Mvx.Resolve<IMvxAppStart>().Start("INVITE1");

            Assert.Equal(new[] { "SplashScreenViewModel", "InvitedViewModel" }, dispatcher.Requests.Select(r => r.ViewModelType.Name));
            Assert.Equal("INVITE1", dispatcher.Requests[1].ParameterValues["code"]);
            Assert.IsType<SplashScreenViewModel>(Mvx.IocConstruct(dispatcher.Requests[0].ViewModelType));
        }

        [Fact]
        public void ValidatorsCheckPinConfirmationAndEmails()
        {
            // Constructor dependencies are null because the validators read only the properties.
            // An empty ConfirmPin gives exactly one error, on ConfirmPin, and a matching one makes
            // the form valid.
            var invited = new InvitedViewModel(null, null, null, null, null) { Pin = "1234", ConfirmPin = "" };
            var result = new InvitedViewModelValidator().Validate(invited);
            Assert.Equal("ConfirmPin", Assert.Single(result.Errors).PropertyName);
            invited.ConfirmPin = "1234";
            Assert.True(new InvitedViewModelValidator().Validate(invited).IsValid);
            var confirmRegister = new ConfirmRegisterViewModel(null, null, null, null, null) { Pin = "1234", ConfirmPin = "1243" };
            Assert.Equal(AppResources.Registration_ConfirmPin_MustMatch, Assert.Single(new ConfirmRegisterViewModelValidator().Validate(confirmRegister).Errors).ErrorMessage);

            var nextOfKin = new BasketNextOfKinViewModel(null, null, null, null, null, null) { Email = "not-an-email" };
            Assert.Equal("Email", Assert.Single(new BasketNextOfKinViewModelValidator().Validate(nextOfKin).Errors).PropertyName);
            nextOfKin.Email = "kin@example.org";
            Assert.True(new BasketNextOfKinViewModelValidator().Validate(nextOfKin).IsValid);

            var checkout = new CheckoutViewModel(null, null, null, null, null, null)
                { FirstName = "Ann", LastName = "Lee", Email = "ann@", AddressLine1 = "1 Road", City = "Town", Postcode = "AB1 2CD" };
            // Distinct collapses several errors on one property, so the check is that Email is the
            // only failing property.
            Assert.Equal(new[] { "Email" }, new CheckoutViewModelValidator().Validate(checkout).Errors.Select(e => e.PropertyName).Distinct());
        }

        [Fact]
        public void AFormsCommandStaysDisabledWhileItsRequestRuns()
        {
            var memberModel = FakeModel<IMemberModel>.Make(out var fake);
            var answer = new TaskCompletionSource<RegisterStatus>();
            // Storing the unfinished task makes FakeModel return it as is, so RequestInvite stays
            // pending until SetResult.
            fake.Results["RequestInvite"] = answer.Task;
            var requestInvite = new RequestInviteViewModel(null, null, null, null, memberModel) { SuppliedInfo = "S1001" };
            Assert.True(requestInvite.RegisterCommand.CanExecute(null));

            requestInvite.RegisterCommand.Execute(null);
            Assert.False(requestInvite.RegisterCommand.CanExecute(null));
            answer.SetResult(new RegisterStatus { ErrorMessage = "Not known." });
            // Once the answer is set, the command's re-enabling is polled for up to 5000 ms rather
            // than asserted at once.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => requestInvite.RegisterCommand.CanExecute(null), 5000));
        }

        [Theory]
        [InlineData("requirements", false, false, false, "BasketPopUpViewModel")]
        [InlineData("customisations", false, false, false, "BasketCustomisationViewModel")]
        [InlineData("agreements", true, false, false, "BasketAgreementsViewModel")]
        [InlineData("nextofkin", true, false, false, "BasketNextOfKinViewModel")]
        [InlineData("fulfilment", false, true, false, "BasketFulfilmentViewModel")]
        [InlineData("ready", false, false, true, "CheckoutViewModel")]
        [InlineData("notready", false, false, true, "BasketPopUpViewModel")]
        public void BasketRoutesEachStatusToItsNextStep(string status, bool fromCustomisation, bool fromAgreements, bool fromFulfilment, string expected)
        {
            // Every case has customisations, submissions and fulfilment. Only "requirements" sets
            // HasRequirements, only "notready" clears IsReadyForCheckout, only "agreements" has an
            // agreement, and only "nextofkin" has emergency contact info. The three flags say
            // which step the user is coming from: "fulfilment" arriving from agreements leads to
            // BasketFulfilmentViewModel, while "ready" arriving from fulfilment leads to checkout.
            var basketStatus = new BasketStatus
            {
                Message = "basket message",
                HasRequirements = status == "requirements",
                HasCustomisations = true,
                HasSubmissions = true,
                HasFulfilment = true,
                IsReadyForCheckout = status != "notready"
            };
            var basketModel = FakeModel<IBasketModel>.Make(out var fake);
            fake.Results["LoadBasket"] = new BasketResponse { Basket = new Basket { Status = basketStatus } };
            fake.Results["LoadBasketAgreements"] = new BasketAgreement
            {
                Agreements = status == "agreements" ? new List<Agreement> { new Agreement() } : new List<Agreement>(),
                EmergencyContactInfo = status == "nextofkin" ? new EmergencyContactInfo() : null
            };

            new BasketViewModel(null, null, null, basketModel, null).ShowNextViewModel(fromCustomisation, fromAgreements, fromFulfilment);

            var request = Assert.Single(dispatcher.Requests);
            Assert.Equal(expected, request.ViewModelType.Name);
            if (expected == "BasketPopUpViewModel")
            {
                // Pop-up routes carry the basket status message as the "message" parameter.
                Assert.Equal("basket message", request.ParameterValues["message"]);
            }
        }

        [Fact]
        public void BallotKeepsTheOrderOfPreferenceThroughEditAndVote()
        {
            var electionModel = FakeModel<IElectionModel>.Make(out var fake);
            fake.Results["VoteForElectionPost"] = new ElectionBallotResponse();
            // Election.Instance is one shared object that the ballot, edit and confirm view models
            // all read. It is set to election 7, post 3 and an empty candidate list.
            Election.Instance.CurrentElectionItem = new ElectionItemDto { Id = 7, Posts = new[] { new ElectionPostDto { Id = 3 } } };
            Election.Instance.CurrentElectionPost = Election.Instance.CurrentElectionItem.Posts[0];
            Election.Instance.Candidates = new List<ElectionCandidateDto>();
            var candidates = new[] { 1, 2, 3 }.Select(id => new ElectionCandidateDto { Id = id, Name = "C" + id }).ToArray();

            var ballot = new ElectionBallotViewModel(null, null, null, electionModel, null)
                { Ballot = new ElectionBallotDto { BallotType = ElectionBallotType.Stv, Places = 1, Candidates = candidates } };
            // Clicking indices 2, 0, 2, 1 selects candidates 3, 1, 3, 2. The repeated click on 3
            // neither duplicates it nor moves it, so the order is 3, 1, 2, numbered from "1".
            foreach (var index in new[] { 2, 0, 2, 1 })
            {
                ballot.CandidateSelectedCommand.Execute(candidates[index]);
            }
            Assert.Equal(new[] { 3, 1, 2 }, Election.Instance.Candidates.Select(c => c.Id));
            Assert.Equal(new[] { "1", "2", "3" }, ballot.SelectedCandidates.Select(c => c.PositionString));

            var edit = new ElectionEditBallotViewModel(null, null, null);
            edit.Init("abstain");
            // Candidate 1 is both id 1 and index 1 in the order 3, 1, 2. Removing it leaves 3 and
            // 2, which the vote card then numbers 1 and 2 with no gap.
            edit.RemoveCandidate(1);
            edit.CastVoteCommand.Execute(null);
            Assert.Equal("ElectionConfirmVoteViewModel", dispatcher.Requests.Last().ViewModelType.Name);

            new ElectionConfirmVoteViewModel(null, null, null, electionModel).ConfirmCommand.Execute(null);
            // Argument index 2 of the recorded VoteForElectionPost call is the vote card.
            var card = (ElectionVoteCard)fake.Calls.Last()[2];
            Assert.Equal(new[] { "3:1", "2:2" }, card.Preferences.Select(p => p.CandidateId + ":" + p.Preference));

            // On an FPTP ballot with one place, the second selection is not added, so only
            // candidate 1, the first selected, remains.
            var fptp = new ElectionBallotViewModel(null, null, null, electionModel, null)
                { Ballot = new ElectionBallotDto { BallotType = ElectionBallotType.Fptp, Places = 1, Candidates = candidates } };
            Election.Instance.Candidates = new List<ElectionCandidateDto>();
            fptp.CandidateSelectedCommand.Execute(candidates[0]);
            fptp.CandidateSelectedCommand.Execute(candidates[1]);
            Assert.Equal(new[] { 1 }, Election.Instance.Candidates.Select(c => c.Id));
        }
    }
}
