// Stands in for MvvmCross 3's view dispatcher (Cirrious.MvvmCross.Views): where navigation requests go; the platform registers it.
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Views
{
    public interface IMvxViewDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool ChangePresentation(MvxPresentationHint hint);
    }
}
