// Stands in for MvvmCross 3's Messenger plugin (Cirrious.MvvmCross.Plugins.Messenger): subscriptions by message type, kept
// until their token is disposed or unsubscribed; Publish delivers to every subscriber of the message's type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) { Sender = sender; }

        public object Sender { get; private set; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action dispose;

        internal MvxSubscriptionToken(Type messageType, Action<object> deliver, Action dispose)
        {
            MessageType = messageType;
            Deliver = deliver;
            this.dispose = dispose;
        }

        internal Type MessageType { get; private set; }
        internal Action<object> Deliver { get; private set; }

        public void Dispose() => dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly List<MvxSubscriptionToken> subscriptions = new List<MvxSubscriptionToken>();

        /// <summary>
        /// Unlike MvvmCross, whose Subscribe defaults to weak references, this stub holds the
        /// delivery action strongly until the token is disposed or unsubscribed.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            MvxSubscriptionToken token = null;
            token = new MvxSubscriptionToken(typeof(TMessage), m => deliveryAction((TMessage)m), () => Remove(token));
            lock (subscriptions) subscriptions.Add(token);
            return token;
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage => Remove(subscriptionToken);

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            MvxSubscriptionToken[] receivers;
            lock (subscriptions) receivers = subscriptions.Where(s => s.MessageType.IsInstanceOfType(message)).ToArray();
            foreach (var receiver in receivers) receiver.Deliver(message);
        }

        private void Remove(MvxSubscriptionToken token) { lock (subscriptions) subscriptions.Remove(token); }
    }
}
