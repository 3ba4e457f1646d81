// Stands in for the Xam Connectivity plugin: CrossConnectivity.Current tells from the machine's network state whether the
// phone is connected and raises ConnectivityChanged when that changes.
using System;
using System.Net.NetworkInformation;
using Connectivity.Plugin.Abstractions;

namespace Connectivity.Plugin.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}

namespace Connectivity.Plugin
{
    public class CrossConnectivity
    {
        private static readonly Lazy<CrossConnectivity> Instance = new Lazy<CrossConnectivity>(() => new CrossConnectivity());

        private CrossConnectivity()
        {
            NetworkChange.NetworkAvailabilityChanged += (s, e) => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = e.IsAvailable });
        }

        public static CrossConnectivity Current => Instance.Value;

        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
