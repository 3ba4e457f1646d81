// Stands in for MvvmCross 3's Location plugin (Cirrious.MvvmCross.Plugins.Location): the phone's location watcher.
// The platform hands in the phone's position with SendLocation; a started watcher passes it on.
using System;

namespace Cirrious.MvvmCross.Plugins.Location
{
    public class MvxCoordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class MvxGeoLocation
    {
        public MvxCoordinates Coordinates { get; set; }
    }

    public class MvxLocationOptions
    {
    }

    public enum MvxLocationErrorCode
    {
        ServiceUnavailable,
        PositionUnavailable
    }

    public class MvxLocationError
    {
        public MvxLocationError(MvxLocationErrorCode code) { Code = code; }

        public MvxLocationErrorCode Code { get; private set; }
    }

    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);
        void Stop();
        bool Started { get; }
        MvxGeoLocation CurrentLocation { get; }
    }

    public class MvxLocationWatcher : IMvxLocationWatcher
    {
        private Action<MvxGeoLocation> success;

        public bool Started { get; private set; }

        public MvxGeoLocation CurrentLocation { get; private set; }

        // a known position is passed on at once, as a phone's fix arrives soon after the watcher starts
        public void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            if (Started) throw new InvalidOperationException("Location watcher already started");
            // The options and error arguments are ignored, so this stub never reports a location
            // error, while the plugin calls error when it cannot get a position.
            this.success = success;
            Started = true;
            if (CurrentLocation != null) success(CurrentLocation);
        }

        public void Stop() => Started = false;

        public void SendLocation(MvxGeoLocation location)
        {
            CurrentLocation = location;
            if (Started) success(location);
        }
    }
}
