/*
 * Messenger payload reporting the outcome of a location lookup: a success flag plus latitude and
 * longitude, all set once in the constructor and read-only afterwards.
 */
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace CALVEZA.Mobile.ViewModel.Messages
{
    public class LocationMessage : MvxMessage
    {

        public LocationMessage(object sender, bool isSuccess, double latitude, double longitude) : base(sender)
        {
            IsSuccess = isSuccess;
            // On failure the service publishes zeros here, so check IsSuccess before using the
            // coordinates.
            Latitude = latitude;
            Longitude = longitude;
        }

        public bool IsSuccess { get; private set; }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }
    }
}
