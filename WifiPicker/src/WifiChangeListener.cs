/*
 * Turns each network state broadcast into a WifiChanged event whose Success is the IsConnected
 * flag of the intent's NetworkInfo; when nothing is subscribed, the broadcast is ignored.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;

namespace WifiPicker
{
	[BroadcastReceiver]
	public class WifiChangeListener : BroadcastReceiver
	{
		public event EventHandler<WifiChangeResult> WifiChanged;

		public override void OnReceive(Context context, Intent intent)
		{
			if (WifiChanged == null)
				return;
			
			var newState = (NetworkInfo)intent.GetParcelableExtra(WifiManager.ExtraNetworkInfo);
			WifiChanged(this, new WifiChangeResult { Success = newState.IsConnected });
		}
	}

	public class WifiChangeResult : EventArgs
	{
		public bool Success { get; set; }
	}
}
