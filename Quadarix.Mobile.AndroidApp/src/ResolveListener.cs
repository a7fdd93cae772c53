/*
 * Passes each successfully resolved NSD service to the callback given at construction. A failed
 * resolve is dropped without calling it, so the caller hears nothing for that service.
 */
using Android.Net.Nsd;
using Java.Lang;
using NsdManager = Android.Net.Nsd.NsdManager;
using System;
using System.Timers;

namespace Quadarix.Mobile.AndroidApp
{
    public class ResolveListener : Java.Lang.Object, NsdManager.IResolveListener
    {
        public Action<NsdServiceInfo> _callback;

        public ResolveListener(Action<NsdServiceInfo> callback)
        {
            _callback = callback;
        }


        public void OnResolveFailed(NsdServiceInfo serviceInfo, NsdFailure errorCode)
        {
        }

        public void OnServiceResolved(NsdServiceInfo serviceInfo)
        {
            // With no callback, a resolve does nothing.
            if (_callback != null)
            {
                _callback(serviceInfo);
            }
        }
    }
}
