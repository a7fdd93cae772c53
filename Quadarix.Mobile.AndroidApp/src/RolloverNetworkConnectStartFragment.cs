/*
 * Form for the home-network path, where the user enters an SSID and a password and submits them to
 * the host's Rollover. If Wi-Fi is enabled when the activity is created, a scan starts and a
 * registered receiver waits for its results. Once they arrive, the SSID field's suggestions are
 * filled with the scanned network names. The receiver lives from OnActivityCreated to
 * OnDestroyView.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using Java.Util.Concurrent.Atomic;

namespace Quadarix.Mobile.AndroidApp
{
    public class RolloverNetworkConnectStartFragment : Android.Support.V4.App.Fragment
    {
        [InjectView(Resource.Id.rolloverNetworkSignInButton)]
        Button _connectButton;

        [InjectView(Resource.Id.rolloverNetworkSsidEdit)]
        AutoCompleteTextView _ssidEdit;

        [InjectView(Resource.Id.rolloverNetworkPasswordEdit)]
        EditText _passwordEdit;

        private IRolloverNetworkStartParent _parent;
        private WifiManager _wifiManager;
        private WifiScanReceiver _wifiReceiver;

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The host must implement IRolloverNetworkStartParent. The reference is cleared on
            // detach, so a submit after that does nothing.
            _parent = (IRolloverNetworkStartParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _parent = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.rollover_network_start, container, false);
            Cheeseknife.Inject(this, view);
            _connectButton.Click += _connectButton_Click;
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Registered with each view in OnActivityCreated, so it goes with the view.
            if (_wifiReceiver != null)
            {
                Activity.UnregisterReceiver(_wifiReceiver);
                _wifiReceiver = null;
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            _wifiManager = (WifiManager)Application.Context.GetSystemService(Context.WifiService);
            // With Wi-Fi off, no receiver is registered and the SSID field gets no suggestions;
            // OnDestroyView then finds null and unregisters nothing.
            if (_wifiManager.IsWifiEnabled)
            {
                _wifiReceiver = new WifiScanReceiver();
                _wifiReceiver.CompletedCallback = HandleScanResultComplete;
                Activity.RegisterReceiver(_wifiReceiver, new IntentFilter(WifiManager.ScanResultsAvailableAction));
                _wifiManager.StartScan();
            }
        }

        void _connectButton_Click(object sender, EventArgs e)
        {
            // Both fields must hold a non-whitespace character. The SSID is checked first, so an
            // empty form reports only the SSID, and the text is passed on untrimmed.
            if (string.IsNullOrWhiteSpace(_ssidEdit.Text))
            {
                Toast.MakeText(Activity, Resource.String.rollover_ssid_empty, ToastLength.Long).Show();
                return;
            }

            if (string.IsNullOrWhiteSpace(_passwordEdit.Text))
            {
                Toast.MakeText(Activity, Resource.String.rollover_password_empty, ToastLength.Long).Show();
                return;
            }

            if (_parent != null)
            {
                _parent.Rollover(_ssidEdit.Text, _passwordEdit.Text);
            }
        }

        void HandleScanResultComplete()
        {
            // The broadcast can arrive while the activity is going away, and returning then keeps
            // the adapter off a finishing context.
            if (Activity == null || Activity.IsFinishing)
            {
                return;
            }
            // One entry per scan result, in scan order, with SSIDs taken as they are.
            var networks = _wifiManager.ScanResults.Select(x => x.Ssid).ToList();
            _ssidEdit.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SelectDialogItem, networks);
        }
    }
}
