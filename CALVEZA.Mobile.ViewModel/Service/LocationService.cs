/*
 * Turns each GiveMeALocationMessage into a single location fix. The constructor subscribes to the
 * request message. Each request restarts the watcher, and the first position or error is published
 * as a LocationMessage before the watcher is stopped again. One watcher is shared across requests,
 * so a second request during a lookup restarts that same lookup.
 */
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;
using CALVEZA.Mobile.ViewModel.Messages;

namespace CALVEZA.Mobile.ViewModel.Service
{
    public class LocationService : ILocationService
    {
        /// <summary>
        /// Kept in a field because MvvmCross messenger subscriptions last only while their token is
        /// held.
        /// </summary>
        readonly MvxSubscriptionToken token;
        readonly IMvxMessenger messenger;
        private readonly IMvxLocationWatcher watcher;

        public LocationService(IMvxLocationWatcher watcher, IMvxMessenger messenger)
        {
            this.watcher = watcher;
            this.messenger = messenger;
            this.token = this.messenger.Subscribe<GiveMeALocationMessage>(FindCurrentLocation);
        }

        internal void FindCurrentLocation(GiveMeALocationMessage message)
        {
            // Stopping first lets a new request restart a lookup that is still running rather than
            // starting an already started watcher.
            if (this.watcher.Started)
            {
                this.watcher.Stop();
            }

            this.watcher.Start(new MvxLocationOptions(), OnLocation, OnError);
        }

        internal void OnError(MvxLocationError error)
        {
            Mvx.Error("Seen location error {0}", error.Code);

            this.messenger.Publish(new LocationMessage(this, false, 0, 0));
            this.watcher.Stop();
        }

        internal void OnLocation(MvxGeoLocation location)
        {
            this.messenger.Publish(new LocationMessage(this, true, location.Coordinates.Latitude, location.Coordinates.Longitude));
            this.watcher.Stop();
        }
    }
}
