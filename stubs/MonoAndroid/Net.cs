// Stand-in for Android.Net (Uri, ConnectivityManager), Android.Net.Wifi (WifiManager and its
// broadcasts) and Android.Net.Nsd (service discovery), answering from the phone's settings
// (MonoAndroid.Phone). Discovery and resolve results arrive on another thread, as on Android.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using MonoAndroid;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        string _uri;

        public static Uri Parse(string uriString) => new Uri { _uri = uriString };

        public static Uri FromFile(Java.IO.File file) => Parse("file://" + file.AbsolutePath);

        public override string ToString() => _uri;
    }

    public class NetworkInfo : Java.Lang.Object, IParcelable
    {
        internal NetworkInfo(bool connected)
        {
            IsConnected = connected;
        }

        public bool IsConnected { get; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Device.Phone.Connected ? new NetworkInfo(true) : null;
    }
}

namespace Android.Net.Wifi
{
    public class ScanResult : Java.Lang.Object
    {
        public string Ssid { get; set; }
        /// <summary>The security the network asks for, e.g. "[WPA2-PSK-CCMP][ESS]"; open: "[ESS]".</summary>
        public string Capabilities { get; set; }
    }

    public enum KeyManagementType
    {
        None = 0,
    }

    public class WifiConfiguration : Java.Lang.Object
    {
        public string Ssid { get; set; }
        public string PreSharedKey { get; set; }
        public Java.Util.BitSet AllowedKeyManagement { get; } = new Java.Util.BitSet();
    }

    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(string ssid)
        {
            SSID = ssid;
        }

        public string SSID { get; }
    }

    public class WifiManager : Java.Lang.Object
    {
        public const string ExtraNetworkInfo = "networkInfo";
        public const string NetworkStateChangedAction = "android.net.wifi.STATE_CHANGE";
        public const string ScanResultsAvailableAction = "android.net.wifi.SCAN_RESULTS";

        static readonly List<WifiConfiguration> _configured = new List<WifiConfiguration>();

        static Phone Phone => Device.Phone;

        public bool IsWifiEnabled => Phone.WifiEnabled;

        /// <summary>The SSID in quotes, as Android gives it, or "&lt;unknown ssid&gt;".</summary>
        public WifiInfo ConnectionInfo => new WifiInfo(Phone.Ssid == null ? "<unknown ssid>" : "\"" + Phone.Ssid + "\"");

        public IList<ScanResult> ScanResults => (Phone.WifiEnabled ? Phone.Scan : new List<string>()).Select(s => new ScanResult { Ssid = s, Capabilities = Phone.Open.Contains(s) ? "[ESS]" : "[WPA2-PSK-CCMP][ESS]" }).ToList();

        public bool SetWifiEnabled(bool enabled)
        {
            if (!Phone.MayEnableWifi)
                return false;
            if (Phone.WifiEnabled == enabled)
                return true;
            Phone.WifiEnabled = enabled;
            Phone.Ssid = null;
            Device.Print("wifi: " + (enabled ? "on" : "off"));
            Device.NetworkChanged();
            return true;
        }

        /// <summary>Broadcasts ScanResultsAvailableAction once the current UI work is done.</summary>
        public bool StartScan()
        {
            if (!Phone.WifiEnabled)
                return false;
            Device.Broadcast(new Intent(ScanResultsAvailableAction));
            return true;
        }

        public int AddNetwork(WifiConfiguration config)
        {
            lock (_configured)
            {
                _configured.Add(config);
                // The id is the index in this stub's static list, so it never returns -1, which is
                // what Android returns when adding fails.
                return _configured.Count - 1;
            }
        }

        public bool EnableNetwork(int netId, bool disableOthers)
        {
            WifiConfiguration config;
            lock (_configured)
                config = _configured[netId];
            // disableOthers is ignored and this always returns true; an unknown netId throws here,
            // where Android returns false.
            Device.Post(() => Device.JoinWifi(config.Ssid.Trim('"'), config.PreSharedKey?.Trim('"')));
            return true;
        }
    }
}

namespace Android.Net.Nsd
{
    public enum NsdProtocol
    {
        DnsSd = 1,
    }

    public enum NsdFailure
    {
        InternalError = 0,
        AlreadyActive = 3,
        MaxLimit = 4,
    }

    public class NsdServiceInfo : Java.Lang.Object
    {
        public string ServiceName { get; set; }
        public string ServiceType { get; set; }
        public Java.Net.InetAddress Host { get; set; }
    }

    public class NsdManager : Java.Lang.Object
    {
        public interface IDiscoveryListener
        {
            void OnDiscoveryStarted(string serviceType);
            void OnDiscoveryStopped(string serviceType);
            void OnServiceFound(NsdServiceInfo serviceInfo);
            void OnServiceLost(NsdServiceInfo serviceInfo);
            void OnStartDiscoveryFailed(string serviceType, NsdFailure errorCode);
            void OnStopDiscoveryFailed(string serviceType, NsdFailure errorCode);
        }

        public interface IResolveListener
        {
            void OnResolveFailed(NsdServiceInfo serviceInfo, NsdFailure errorCode);
            void OnServiceResolved(NsdServiceInfo serviceInfo);
        }

        /// <summary>Finds the phone's NSD services of that type while it is on Wi-Fi.</summary>
        public void DiscoverServices(string serviceType, NsdProtocol protocolType, IDiscoveryListener listener)
        {
            var services = Device.Phone.Ssid == null ? new List<NsdService>() : Device.Phone.Nsd.Where(s => s.Type.TrimEnd('.') == serviceType.TrimEnd('.')).ToList();
            Task.Run(() =>
            {
                listener.OnDiscoveryStarted(serviceType);
                foreach (var service in services)
                    listener.OnServiceFound(new NsdServiceInfo { ServiceName = service.Name, ServiceType = service.Type });
            });
        }

        public void ResolveService(NsdServiceInfo serviceInfo, IResolveListener listener)
        {
            var service = Device.Phone.Nsd.FirstOrDefault(s => s.Name == serviceInfo.ServiceName);
            Task.Run(() =>
            {
                if (service == null)
                    listener.OnResolveFailed(serviceInfo, NsdFailure.InternalError);
                else
                    listener.OnServiceResolved(new NsdServiceInfo { ServiceName = service.Name, ServiceType = service.Type, Host = new Java.Net.InetAddress(service.Host) });
            });
        }

        /// <summary>
        /// The stopped callback gets null for the service type, where Android passes the type that
        /// was being discovered; a listener that never started discovery is not rejected here,
        /// unlike Android, which throws IllegalArgumentException.
        /// </summary>
        public void StopServiceDiscovery(IDiscoveryListener listener) => Task.Run(() => listener.OnDiscoveryStopped(null));
    }
}
