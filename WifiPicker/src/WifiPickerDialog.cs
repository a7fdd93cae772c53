/*
 * Shows a cancelable dialog listing scanned SSIDs, swaps to a password screen when one is picked,
 * and raises WifiNetworkSelected with the SSID and typed text on submit. SetListItems needs the
 * list view found in OnCreate, so it must come after the dialog is shown; until then only the
 * progress view is visible.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using System.Collections.Generic;
using Android.Widget;
using System.Linq;
using Android.Net.Wifi;

namespace WifiPicker
{
	public class WifiPickerDialog : Dialog
	{
		private ArrayAdapter<string> _adapter;
		private ListView _listview;
		private int _titleResource;
		private int _passwordTitleResource;
		private int _noPasswordEnteredResource;

		private List<ScanResult> _scanResults;
		private TextView _passwordTitle;
		private EditText _passwordEdit;
		private Button _passwordSubmit;
		/// <summary>
		/// The network picked in the list, read when the password is submitted.
		/// </summary>
		private ScanResult _currentScanResult;

		public event EventHandler<WifiResult> WifiNetworkSelected;

		/// <summary>
		/// Passing true makes the dialog cancelable, and a cancel is reported to cancelListener.
		/// </summary>
		public WifiPickerDialog(Context context, IDialogInterfaceOnCancelListener cancelListener, int titleResource, int passwordTitleResource, int noPasswordResource)
			: base(context, true, cancelListener)
		{
			_titleResource = titleResource;
			_passwordTitleResource = passwordTitleResource;
			_noPasswordEnteredResource = noPasswordResource;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.wifi_dialog);
			SetTitle(_titleResource);

			_listview = FindViewById<ListView>(Resource.Id.wifi_picker_list);
			_listview.ItemClick += HandleItemClick;
		}

		void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Now show the password entry screen.
			_currentScanResult = _scanResults.ElementAt(e.Position);
			// The click position indexes _scanResults; the password views then come from the newly
			// set layout.
			SetContentView(Resource.Layout.wifi_dialog_password);
			_passwordTitle = FindViewById<TextView>(Resource.Id.wifi_dialog_password_text);
			_passwordEdit = FindViewById<EditText>(Resource.Id.wifi_dialog_password_edit);
			_passwordSubmit = FindViewById<Button>(Resource.Id.wifi_dialog_password_submit);

			_passwordTitle.Text = Context.Resources.GetString(_passwordTitleResource);
			
			_passwordSubmit.Click += HandlePasswordSubmit;
		}

		void HandlePasswordSubmit(object sender, EventArgs e)
		{
			// Blank input shows a toast and keeps the password screen open, unless the network is
			// open: its capabilities name no WEP, PSK, EAP or SAE security.
			if (string.IsNullOrWhiteSpace(_passwordEdit.Text) && new[] { "WEP", "PSK", "EAP", "SAE" }.Any(x => _currentScanResult.Capabilities.Contains(x)))
			{
				// The toast text is the noPasswordResource string given to the constructor.
				Toast.MakeText(Context, _noPasswordEnteredResource, ToastLength.Short).Show();
				return;
			}

			SetContentView(Resource.Layout.wifi_dialog);
			// The result carries no Status; for an open network the password may be blank.
			WifiNetworkSelected(this, new WifiResult { Ssid = _currentScanResult.Ssid, Password = _passwordEdit.Text });
		}

		public void SetListItems(List<ScanResult> results)
		{
			_scanResults = results;

			// The adapter is built once from the first results' SSIDs; later calls replace
			// _scanResults and only notify it.
			if (_adapter == null)
			{
				_adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItem1, _scanResults.Select(x => x.Ssid).ToArray());
				_listview.Adapter = _adapter;
			}

			else
				_adapter.NotifyDataSetChanged();

			FindViewById(Resource.Id.wifi_picker_progress).Visibility = Android.Views.ViewStates.Gone;
			_listview.Visibility = Android.Views.ViewStates.Visible;
		}
	}
}
