using System;
using Android.Content;
using Android.Net.Nsd;
using Quadarix.Mobile.Core;
using Java.Lang;
using Timer = System.Timers.Timer;

namespace Quadarix.Mobile.AndroidApp
{
    /// <summary>
    /// Browses for HTTP services over NSD and resolves the first whose name contains "quadarix".
    /// The callback gets the resolved info, or null on timeout.
    /// </summary>
    public class DeviceDiscovery : Java.Lang.Object, NsdManager.IDiscoveryListener
    {
        private NsdManager _manager;
        private ResolveListener _listener;
        private Action<NsdServiceInfo> _callback;
        private Timer _timer;
        private bool _resolving;
        private bool _startFailed;

        public DeviceDiscovery(Context context, Action<NsdServiceInfo> callback)
        {
            _manager = (NsdManager)context.GetSystemService(Context.NsdService);
            _callback = callback;
            _listener = new ResolveListener(serviceInfo =>
            {
                HandleResolved(serviceInfo);
            });
        }

        public void StartDiscovering(int secondsTimeout)
        {
            // The timeout is given in seconds and System.Timers needs milliseconds, e.g. 10
            // becomes 10000. Elapsed fires on a pool thread, so the null callback does not arrive
            // on the UI thread.
            _timer = new Timer(secondsTimeout * 1000);
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
            _resolving = false;
            _startFailed = false;
            // DNS-SD service type for HTTP over TCP. This object receives all discovery events.
            _manager.DiscoverServices("_http._tcp.", NsdProtocol.DnsSd, this);
        }

        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Clears the timer so it fires only once. Whichever of this and HandleResolved clears
            // it reports; the other does nothing.
            lock (this)
            {
                if (_timer != sender)
                {
                    return;
                }
                _timer.Stop();
                _timer.Elapsed -= _timer_Elapsed;
                _timer = null;
            }

            if (_callback != null)
            {
                AppData.Instance.Log("Searching timed out");
                _callback(null);
                // A discovery that failed to start has no listener left to stop.
                if (!_startFailed)
                {
                    _manager.StopServiceDiscovery(this);
                }
            }
        }

        private void HandleResolved(NsdServiceInfo info)
        {
            lock (this)
            {
                if (_timer == null)
                {
                    return;
                }
                _timer.Stop();
                _timer.Elapsed -= _timer_Elapsed;
                _timer = null;
            }

            // A null result does not reach the callback. The timer is already stopped at this
            // point.
            if (info != null)
            {
                _callback(info);
                _manager.StopServiceDiscovery(this);
            }
        }

        public void OnDiscoveryStarted(string serviceType)
        {
            AppData.Instance.Log("OnServiceStarted");
        }

        public void OnDiscoveryStopped(string serviceType)
        {
            AppData.Instance.Log("OnDiscoveryStopped");
        }

        public void OnServiceFound(NsdServiceInfo serviceInfo)
        {
            AppData.Instance.Log("OnServiceFound");
            // Host is filled in only after resolution, so found services may not have it yet.
            if (serviceInfo.Host != null)
            {
                AppData.Instance.Log("service found: " + serviceInfo.Host.HostAddress + " host name: " + serviceInfo.Host.HostName);
            }

            // Matching ignores case, e.g. "Quadarix-1234" matches. ServiceName must not be null.
            // Only the first match is resolved, as the listener takes one resolve at a time.
            if (serviceInfo.ServiceName.ToLower().Contains("quadarix") && !_resolving)
            {
                _resolving = true;
                _manager.ResolveService(serviceInfo, _listener);
            }
        }

        public void OnServiceLost(NsdServiceInfo serviceInfo)
        {
            AppData.Instance.Log("OnServiceLost");
        }

        public void OnStartDiscoveryFailed(string serviceType, NsdFailure errorCode)
        {
            AppData.Instance.Log("OnStartDiscoveryFailed " + errorCode);
            _startFailed = true;
        }

        public void OnStopDiscoveryFailed(string serviceType, NsdFailure errorCode)
        {
            AppData.Instance.Log("OnStopDiscoveryFailed " + errorCode);
        }
    }
}
