/*
 * Final screen of the direct-connect path. Its one button follows whether the device is on a
 * Quadarix network: when it is, the button finishes the flow, and when it is not, it opens Wi-Fi
 * settings. The hosting activity must implement IRolloverDirectConnectResultParent.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;

namespace Quadarix.Mobile.AndroidApp
{
    public class RolloverDirectConnectResultFragment : Android.Support.V4.App.Fragment
    {

        [InjectView(Resource.Id.rolloverDirectConnectSignInButton)]
        Button _wifiSettingsButton;

        private IRolloverDirectConnectResultParent _parent;

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // The cast throws if the host lacks the interface. The reference is cleared on detach,
            // so later clicks and resumes do nothing.
            _parent = (IRolloverDirectConnectResultParent)activity;
        }

        public override void OnDetach()
        {
            base.OnDetach();
            _parent = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.rollover_directconnect_result, container, false);
            Cheeseknife.Inject(this, view);
            _wifiSettingsButton.Click += _wifiSettingsButton_Click;
            return view;
        }

        /// <summary>
        /// Checked again on every resume, so the label is current after the user returns from the
        /// Wi-Fi settings screen.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (_parent != null)
            {
                if (_parent.IsConnectedToQuadarixNetwork())
                {
                    _wifiSettingsButton.Text = GetString(Resource.String.settings_done);
                }
                else
                {
                    _wifiSettingsButton.Text = GetString(Resource.String.settings_wifi_settings);
                }
            }
        }

        /// <summary>
        /// Checks the network again at click time instead of relying on the label.
        /// </summary>
        void _wifiSettingsButton_Click(object sender, EventArgs e)
        {
            if (_parent != null)
            {
                if (_parent.IsConnectedToQuadarixNetwork())
                {
                    _parent.Done();
                }
                else
                {
                    _parent.GoToWifiSettings();
                }
            }
        }
    }
}
