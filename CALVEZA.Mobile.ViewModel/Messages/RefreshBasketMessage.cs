/*
 * Messenger signal that carries only its sender; publishing it asks subscribers to refresh the
 * basket.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace CALVEZA.Mobile.ViewModel.Messages
{
    public class RefreshBasketMessage : MvxMessage
    {
        public RefreshBasketMessage(object sender)
            : base(sender)
        {
        }
    }
}
