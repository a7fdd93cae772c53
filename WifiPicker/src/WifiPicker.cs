using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using Android.Runtime;
using Android.OS;
using Java.Lang;
using Android.Widget;
using Android.Net;
using Android.Preferences;

namespace WifiPicker
{
	/// <summary>
	/// Outcome reported to the caller's callback; only Success carries Ssid and Password.
	/// </summary>
	public enum WifiResultStatus
	{
		Success,
		Cancelled,
		WifiDisabled,
		FailedIncorrectPassword,
		FailedUnknown
	}

	public class WifiResult
	{
		public WifiResultStatus Status { get; set; }
		public string Ssid { get; set; }
		public string Password { get; set; }

		public bool IsSuccess()
		{
			return Status == WifiResultStatus.Success;
		}
	}

	/// <summary>
	/// Drives one pick-and-join flow: scan, show the dialog, join the chosen network and report
	/// exactly one result per path through the callback.
	/// </summary>
	public class WifiPicker : Java.Lang.Object, IDisposable, IDialogInterfaceOnCancelListener
	{
		private WifiScanListener _scanListener;
		private WifiManager _wifiManager;
		private Activity _activity;
		private Action<WifiResult> _callback;
		private WifiPickerDialog _wifiPickerDialog;
		private WifiChangeListener _wifiChangeListener;
		private string _currentSsid;
		private string _currentPassword;
		private int _titleResource;
		private int _passwordTitleResource;
		private int _noPasswordEnteredResource;

		public WifiPicker(Activity activity, Action<WifiResult> callback, int titleResource, int passwordResource, int noPasswordResource)
		{
			_activity = activity;
			_callback = callback;
			_scanListener = new WifiScanListener();
			_wifiChangeListener = new WifiChangeListener();
			_wifiManager = (WifiManager)_activity.GetSystemService(Context.WifiService);
			_titleResource = titleResource;
			_passwordTitleResource = passwordResource;
			_noPasswordEnteredResource = noPasswordResource;
		}

		/// <summary>
		/// Each scan registers the receiver and subscribes this handler once, so both are undone on
		/// the first broadcast; a later ShowWifiPicker does both again.
		/// </summary>
		private void HandleScanResultsUpdated(object sender, EventArgs e)
		{
			// After Dispose there is no activity, and late results are dropped.
			if (_activity == null)
				return;

			_activity.UnregisterReceiver(_scanListener);
			_scanListener.ScanResultsUpdated -= HandleScanResultsUpdated;

			// Results arriving after the dialog closed are dropped; hidden networks with blank
			// SSIDs are left out of the list.
			if (_wifiManager != null && _wifiPickerDialog != null && _wifiPickerDialog.IsShowing)
				_wifiPickerDialog.SetListItems(_wifiManager.ScanResults.Where(x => !string.IsNullOrWhiteSpace(x.Ssid)).ToList());
		}

		/// <summary>
		/// Wifi is switched on before the scan; when it is off and enabling is not allowed, the
		/// caller gets WifiDisabled and no dialog appears.
		/// </summary>
		public void ShowWifiPicker(bool enableWifiIfDisabled)
		{
			if (!_wifiManager.IsWifiEnabled)
			{
				if (enableWifiIfDisabled)
					_wifiManager.SetWifiEnabled(true);
				else
				{
					InvokeFailureCallback(WifiResultStatus.WifiDisabled);
					return;
				}
			}

			// The dialog is shown first so that SetListItems has a dialog to fill when scan
			// results arrive.
			ShowSingleChoiceDialog(_activity);
			_scanListener.ScanResultsUpdated += HandleScanResultsUpdated;
			_activity.RegisterReceiver(_scanListener, new IntentFilter(WifiManager.ScanResultsAvailableAction));
			_wifiManager.StartScan();
		}

		/// <summary>
		/// Called when the dialog is backed out of, which the dialog base class allows because it
		/// is built cancelable.
		/// </summary>
		public void OnCancel(IDialogInterface dialog)
		{
			InvokeFailureCallback(WifiResultStatus.Cancelled);
		}

		private void InvokeFailureCallback(WifiResultStatus status)
		{
			InvokeCallbackSafe(new WifiResult { Status = status });
		}

		private void InvokeSuccessCallback(WifiResult result)
		{
			InvokeCallbackSafe(result);
		}

		private void InvokeCallbackSafe(WifiResult result)
		{
			if (_callback != null)
				_callback(result);
		}

		private void ShowSingleChoiceDialog(Activity activity)
		{
			_wifiPickerDialog = new WifiPickerDialog(activity, this, _titleResource, _passwordTitleResource, _noPasswordEnteredResource);
			_wifiPickerDialog.WifiNetworkSelected += HandleWifiNetworkSelected;
			_wifiPickerDialog.Show();
		}

		private void HandleWifiNetworkSelected(object sender, WifiResult e)
		{
			if (_wifiManager != null)
			{
				_currentSsid = e.Ssid;
				_currentPassword = e.Password;
				ConnectToNetwork();
			}
		}

		/// <summary>
		/// Joins a network without the dialog, for a caller that already knows the SSID and
		/// password.
		/// </summary>
		public void ConnectToNetwork(string ssid, string password)
		{
			_currentPassword = password;
			_currentSsid = ssid;
			ConnectToNetwork();
		}

		private void ConnectToNetwork()
		{
			// After Dispose these fields are null, so a late call does nothing and no callback
			// fires.
			if (_activity == null || _wifiChangeListener == null || _wifiManager == null)
				return;

			// If we're already connected to this SSID then return success.
			if (IsConnectedToNetwork(_currentSsid))
			{
				if (_wifiPickerDialog != null && _wifiPickerDialog.IsShowing)
					_wifiPickerDialog.Dismiss();
				InvokeSuccessCallback(new WifiResult { Status = WifiResultStatus.Success, Ssid = _currentSsid, Password = _currentPassword });
				return;
			}

			// If not connected, then add the network to the device..
			_activity.RegisterReceiver(_wifiChangeListener, new IntentFilter(WifiManager.NetworkStateChangedAction));
			// The receiver is registered before AddNetwork so a state change raised by
			// EnableNetwork is not missed.
			_wifiChangeListener.WifiChanged += HandleWifiChange;

			// WifiConfiguration wants SSID and pre-shared key wrapped in double quotes, for
			// example MyNet becomes "MyNet". Without a password the network is joined as an open
			// one, with no key.
			WifiConfiguration wifiConfig = new WifiConfiguration
			{
				Ssid = string.Format("\"{0}\"", _currentSsid),
				PreSharedKey = string.IsNullOrWhiteSpace(_currentPassword) ? null : string.Format("\"{0}\"", _currentPassword)
			};
			if (wifiConfig.PreSharedKey == null)
				wifiConfig.AllowedKeyManagement.Set((int)KeyManagementType.None);

			int networkId = _wifiManager.AddNetwork(wifiConfig);
			// Passing true disables the other configured networks so the device moves to this one.
			_wifiManager.EnableNetwork(networkId, true);
		}

		/// <summary>
		/// Only the first network state broadcast after the current one is used; the receiver is
		/// then removed, so a disconnect reported first ends the attempt as FailedUnknown.
		/// </summary>
		private void HandleWifiChange(object sender, WifiChangeResult e)
		{
			if (_activity == null || _wifiChangeListener == null)
				return; 

			// The current state, which registering delivers at once, is not this join's end.
			if (_wifiChangeListener.IsInitialStickyBroadcast)
				return;

			_activity.UnregisterReceiver(_wifiChangeListener);
			_wifiChangeListener.WifiChanged -= HandleWifiChange;

			if (_wifiPickerDialog != null && _wifiPickerDialog.IsShowing)
				_wifiPickerDialog.Dismiss();

			// If the WifiChange was successful, return success back to call.
			if (e.Success)
			{
				// A connected state may belong to another network, so the SSID is checked again.
				if (IsConnectedToNetwork(_currentSsid))
					InvokeSuccessCallback(new WifiResult { Status = WifiResultStatus.Success, Ssid = _currentSsid, Password = _currentPassword });
				else
				{
					InvokeFailureCallback(WifiResultStatus.FailedUnknown);
				}
			}
			else
			{
				InvokeFailureCallback(WifiResultStatus.FailedUnknown);
			}
		}

		/// <summary>
		/// Case-insensitive match of the whole SSID, with or without the double quotes it is
		/// reported in, so "Net" does not match a connection to "MyNet".
		/// </summary>
		public bool IsConnectedToNetwork(string ssid)
		{
			return _wifiManager.ConnectionInfo.SSID.Trim('"').ToLower() == ssid.ToLower();
		}

		public static void ShowWifiSettings(Activity activity)
		{
			activity.StartActivity(new Intent(Android.Provider.Settings.ActionWifiSettings));
		}

		/// <summary>
		/// Drops the activity and callback so no result is delivered after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (_activity != null)
				_activity = null;

			if (_wifiManager != null)
			{
				_wifiManager.Dispose();
				_wifiManager = null;
			}

			if (_wifiPickerDialog != null)
			{
				if (_wifiPickerDialog.IsShowing)
					_wifiPickerDialog.Dismiss();
				_wifiPickerDialog.Dispose();
				_wifiPickerDialog = null;
			}

			_callback = null;
		}

	}
}
