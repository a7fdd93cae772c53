/*
 * Runs the rollover screen that waits for the phone to join the expected Wi-Fi network and then
 * looks for the device on it. OnAttach casts the hosting activity to IRolloverNetworkStatusParent,
 * which supplies the target SSID and the navigation targets. OnResume and connectivity broadcasts
 * move _currentState from NeedsWifiNetwork to Searching, and the DeviceDiscovery callback ends the
 * search in Success or Failed. Each state has its own Set method that restyles the progress bar,
 * the description text and the button. What the button does depends on the state at the moment it
 * is clicked.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net.Nsd;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using Quadarix.Mobile.Core;


namespace Quadarix.Mobile.AndroidApp
{
    public class RolloverNetworkConnectStatusFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Holds the attached activity. It is null before OnAttach and after OnDetach, which is why
        /// the click and resume paths test it.
        /// </summary>
        private IRolloverNetworkStatusParent _parent;
        /// <summary>
        /// Starts as NeedsWifiNetwork, the enum's first member, so HandleWifiChange can act on a
        /// broadcast that arrives before OnResume sets any state.
        /// </summary>
        private CurrentState _currentState;
        /// <summary>
        /// Created in OnCreateView and cleared in OnDestroyView, so StartSearching only works while
        /// the view exists; OnResume falls inside that window.
        /// </summary>
        private DeviceDiscovery _deviceDiscovery;
        private Android.Net.Wifi.WifiManager _wifiManager;

        /// <summary>
        /// Cheeseknife.Inject fills these view fields in OnCreateView; until that call they are
        /// null.
        /// </summary>
        [InjectView(Resource.Id.progress)]
        private ProgressBar _progressBar;

        [InjectView(Resource.Id.status_description)]
        private TextView _statusDescription;

        [InjectView(Resource.Id.button)]
        private Button _button;

        private WifiChangeListener _wifiChangeListener;
        
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The cast throws InvalidCastException if the activity does not implement
            // IRolloverNetworkStatusParent.
            _parent = (IRolloverNetworkStatusParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _parent = null;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            _wifiManager = (Android.Net.Wifi.WifiManager)Application.Context.GetSystemService(Context.WifiService);

            _wifiChangeListener = new WifiChangeListener();
            _wifiChangeListener.ChangeCallback = HandleWifiChange;
            // The receiver fires on every connectivity change while the view exists; it is
            // unregistered in OnDestroyView. HandleWifiChange only acts while waiting for the
            // right network.
            this.Activity.RegisterReceiver(_wifiChangeListener,new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE" ));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.rollover_network_connect_status, container, false);
            Cheeseknife.Inject(this, view);
            _button.Click += ButtonClicked;
            // DeviceFound receives either the found service or null, and treats null as a failed
            // search.
            _deviceDiscovery = new DeviceDiscovery(this.Activity, DeviceFound);
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            this.Activity.UnregisterReceiver(_wifiChangeListener);
            _deviceDiscovery = null;
        }

        private void ButtonClicked(object sender, EventArgs eventArgs)
        {
            // Searching does nothing here, and SetStateSearchingForDevice also disables the button
            // in that state.
            switch (_currentState)
            {
                case CurrentState.NeedsWifiNetwork:
                    if (_parent != null)
                    {
                        _parent.GoToWifiSettings();        
                    }
                    break;
                case CurrentState.Searching:
                    break;
                case CurrentState.Success:
                    if (_parent != null)
                    {
                        _parent.GoToNetworkSuccess();
                    }
                    break;
                case CurrentState.Failed:
                    if (_parent != null)
                    {
                        _parent.GoToNetworkFailed();
                    }
                    break;
            }
        }
        
        private void DeviceFound(NsdServiceInfo serviceInfo)
        {
            // The discovery result can arrive after the fragment has left its activity or while
            // the activity is closing; in that case the result is dropped.
            if (this.Activity == null || this.Activity.IsFinishing)
            {
                return;
            }

            if (serviceInfo == null)
            {
                _currentState = CurrentState.Failed;
                // Android widgets may only be changed on the UI thread, so the view update is
                // posted with RunOnUiThread rather than called directly.
                this.Activity.RunOnUiThread(SetStateFailed);

                return;
            }

            _currentState = CurrentState.Success;
            
            // Passes the found host's IP address and the current Wi-Fi network name to
            // SetHttpBaseAddress before the success view is shown.
            AppData.Instance.AppLogic.SetHttpBaseAddress(serviceInfo.Host.HostAddress, AppData.Instance.GetCurrentWifiNetwork(), true);
            this.Activity.RunOnUiThread(SetStateSucceeded);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Without a parent there is no target SSID to compare, because IsOnCorrectWifiNetwork
            // calls into _parent.
            if (_parent == null)
            {
                return;
            }

            if (!IsOnCorrectWifiNetwork())
            {
                AppData.Instance.Log("Parent not equal. Needs wifi change");
                _currentState = CurrentState.NeedsWifiNetwork;
                SetStateNeedChange();
            }
            else
            {
                StartSearching();
            }
        }

        private void StartSearching()
        {
            // Stops a second discovery from starting when OnResume and a Wi-Fi broadcast both
            // arrive. After Success or Failed the state is no longer Searching, so a later resume
            // searches again.
            if (_currentState == CurrentState.Searching)
            {
                return;
            }

            AppData.Instance.Log("Parent not equal. Needs wifi change");
            _currentState = CurrentState.Searching;
            SetStateSearchingForDevice();
            // Gives up after 5 seconds.
            _deviceDiscovery.StartDiscovering(5);
        }

        private void SetStateNeedChange()
        {
            _progressBar.Visibility = ViewStates.Invisible;
            _statusDescription.Text = GetString(Resource.String.rollover_status_needsNetworkChange_description);
            _button.SetText(Resource.String.rollover_action_need_to_connect_button);
            _button.Alpha = 1f;
            _button.Enabled = true;
        }

        private void SetStateSearchingForDevice()
        {
            _progressBar.Visibility = ViewStates.Visible;
            _statusDescription.Text = GetString(Resource.String.rollover_network_status_searching_description);
            _button.SetText(Resource.String.rollover_action_searching_button);
            _button.Alpha = 0.4f;
            _button.Enabled = false;
        }

        private void SetStateFailed()
        {
            _progressBar.Visibility = ViewStates.Invisible;
            _statusDescription.Text = GetString(Resource.String.rollover_network_status_failed_description);
            _button.Alpha = 1f;
            _button.Enabled = true;
        }

        private void SetStateSucceeded()
        {
            _progressBar.Visibility = ViewStates.Invisible;
            _statusDescription.Text = GetString(Resource.String.rollover_network_status_success_description);
            _button.Alpha = 1f;
            _button.Enabled = true;
        }

        private void HandleWifiChange()
        {
            AppData.Instance.Log("Handle Wifi Change");
            // Only the waiting state reacts. Broadcasts that arrive during Searching, Success or
            // Failed are ignored.
            if (_currentState == CurrentState.NeedsWifiNetwork)
            {
                if (IsOnCorrectWifiNetwork())
                {
                    StartSearching();
                }
            }

        }

        private bool IsOnCorrectWifiNetwork()
        {
            var ssid = _parent.GetWifiNetwork();
            // Uses exact ordinal string equality. For example, "Farm" and "farm" do not match,
            // while two null names do.
            var isCorrect = ssid == AppData.Instance.GetCurrentWifiNetwork();
            AppData.Instance.Log("IsOnCorrectWifiNetwork: "+ isCorrect + " network: "+ AppData.Instance.GetCurrentWifiNetwork());
            return isCorrect;
        }
    }

    /// <summary>
    /// Forwards every intent it receives to ChangeCallback without reading the intent's contents.
    /// With no callback set, it does nothing.
    /// </summary>
    public class WifiChangeListener : BroadcastReceiver
    {
        public Action ChangeCallback;
        public override void OnReceive(Context context, Intent intent)
        {
            if (ChangeCallback != null)
            {
                ChangeCallback();
            }
        }
    }

    /// <summary>
    /// NeedsWifiNetwork has the value 0, so it is the value of any field of this type that has not
    /// been assigned.
    /// </summary>
    public enum CurrentState
    {
        NeedsWifiNetwork,
        Searching,
        Failed,
        Success,
    }
}
