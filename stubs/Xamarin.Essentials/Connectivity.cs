// Stands for Xamarin.Essentials Connectivity: reads this machine's network interfaces
// (the app's servers run on this machine, so an up loopback counts); the env var
// ESSENTIALS_NETWORK_ACCESS (a NetworkAccess name) overrides it, as airplane mode would.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static EventHandler<ConnectivityChangedEventArgs> _changed;

        public static NetworkAccess NetworkAccess
        {
            get
            {
                if (Enum.TryParse(Environment.GetEnvironmentVariable("ESSENTIALS_NETWORK_ACCESS"), true, out NetworkAccess access))
                    return access;
                // Only Internet or None can come from this test, never Local or
                // ConstrainedInternet, unlike Essentials, which asks the platform.
                return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                    || n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down)
                    ? NetworkAccess.Internet : NetworkAccess.None;
            }
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                if (_changed == null)
                    NetworkChange.NetworkAddressChanged += OnAddressChanged;
                _changed += value;
            }
            remove
            {
                _changed -= value;
                if (_changed == null)
                    NetworkChange.NetworkAddressChanged -= OnAddressChanged;
            }
        }

        /// <summary>
        /// Raised on every address change even when access stays the same, whereas Essentials
        /// raises it only on a real change.
        /// </summary>
        static void OnAddressChanged(object sender, EventArgs e) =>
            _changed?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
    }
}
