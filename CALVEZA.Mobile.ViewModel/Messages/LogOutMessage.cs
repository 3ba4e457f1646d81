/*
 * Messenger signal that carries only its sender; publishing it announces a log-out to any
 * subscribers.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace CALVEZA.Mobile.ViewModel.Messages
{
    public class LogOutMessage : MvxMessage
    {
        public LogOutMessage(object sender)
            : base(sender)
        {
        }
    }
}
