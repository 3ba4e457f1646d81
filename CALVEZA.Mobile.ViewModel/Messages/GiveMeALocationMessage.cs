/*
 * Carries no data; publishing it asks LocationService to start a fresh position lookup.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace CALVEZA.Mobile.ViewModel.Messages
{
    internal class GiveMeALocationMessage:MvxMessage
    {

        public GiveMeALocationMessage(object sender) : base(sender)
        {
        }
    }
}
