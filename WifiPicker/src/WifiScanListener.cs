/*
 * Relays each received scan-results broadcast as ScanResultsUpdated, ignoring it when no handler
 * is attached.
 */
using System;
using Android.Content;

namespace WifiPicker
{
	[BroadcastReceiver]
	class WifiScanListener : BroadcastReceiver
	{
		public event EventHandler ScanResultsUpdated;

		public override void OnReceive(Context context, Intent intent)
		{
			if (ScanResultsUpdated != null)
				ScanResultsUpdated(this, EventArgs.Empty);
		}
	}
}
