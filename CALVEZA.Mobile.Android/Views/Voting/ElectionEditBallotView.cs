/*
 * Ballot editing screen. Besides the usual title and progress bindings, it gives the candidates
 * list a custom adapter whose rows carry move-up and remove buttons. Each button reads its row's
 * current data context when clicked and finds that choice's index in the view model's Candidates.
 * It then either moves the choice one place up or passes the index to RemoveCandidate.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.Android.Views.Voting
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ElectionEditBallotView : ViewBase
    {
        private UI.BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ElectionEditBallotView);
            bindableProgress = new UI.BindableProgress(this, AppResources.Waiting_General);

            var set = this.CreateBindingSet<ElectionEditBallotView, ElectionEditBallotViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            set.Apply();

            // The adapter shares the activity's binding context and holds the view model directly,
            // so its row handlers can change Candidates.
            FindViewById<MvxListView>(Resource.Id.candidates).Adapter = new ChoicesAdapter(this, (IMvxAndroidBindingContext)BindingContext, (ElectionEditBallotViewModel)ViewModel);
        }

        // a row per choice, in order of preference: move it up one place or remove it
        private class ChoicesAdapter : MvxAdapter
        {
            private readonly ElectionEditBallotViewModel viewModel;

            public ChoicesAdapter(Context context, IMvxAndroidBindingContext bindingContext, ElectionEditBallotViewModel viewModel) : base(context, bindingContext)
            {
                this.viewModel = viewModel;
            }

            protected override View GetBindableView(View convertView, object dataContext, int templateId)
            {
                var row = base.GetBindableView(convertView, dataContext, templateId);
                if (row == convertView) return row; // a reused row keeps its handlers, which act on the choice it shows now
                var rowContext = ((IMvxBindingContextOwner)row).BindingContext;
                // The index is looked up at click time through the captured row context, because a
                // reused row may now show another choice. With choices A, B, C, a click on C's row
                // gives 2, and Move(2, 1) yields A, C, B; on the top row, or for a choice no
                // longer listed (-1), nothing moves.
                row.FindViewById<View>(Resource.Id.moveUp).Click += (s, e) =>
                {
                    var position = viewModel.Candidates.IndexOf((ElectionCandidateEditDto)rowContext.DataContext);
                    if (position > 0) viewModel.Candidates.Move(position, position - 1);
                };
                // Unlike move-up, this passes the index on unchecked, so -1 reaches
                // RemoveCandidate for a choice that isn't found.
                row.FindViewById<View>(Resource.Id.removeCandidate).Click += (s, e) => viewModel.RemoveCandidate(viewModel.Candidates.IndexOf((ElectionCandidateEditDto)rowContext.DataContext));
                return row;
            }
        }
    }
}
