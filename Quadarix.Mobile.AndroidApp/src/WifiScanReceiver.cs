/*
 * Forwards every broadcast it receives to an optional callback, ignoring the intent; with no
 * callback set, nothing happens.
 */
using System;
using Android.Content;

namespace Quadarix.Mobile.AndroidApp
{
    public class WifiScanReceiver : BroadcastReceiver
    {
        public Action CompletedCallback;

        public override void OnReceive(Context context, Intent intent)
        {
            if (CompletedCallback != null)
            {
                CompletedCallback();
            }
        }
    }
}
