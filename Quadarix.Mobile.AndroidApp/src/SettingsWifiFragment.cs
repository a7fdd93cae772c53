/*
 * Settings page for MainActivity that lists saved device entries from PasswordManager. Each entry
 * appears as its friendly name followed by the address in brackets, or as the bare address when no
 * friendly name is set.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
namespace Quadarix.Mobile.AndroidApp
{
    public class SettingsWifiFragment : Android.Support.V4.App.Fragment, MainActivity.IFragment
    {
        ListView _direct;
        ListView _internet;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// The title text the main activity reads through IFragment.
        /// </summary>
        public string GetTitle()
        {
            return "Wifi Modes";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_settings_wifi, container, false);
            _direct = v.FindViewById<ListView>(Resource.Id.device_ssid_list);
            _internet = v.FindViewById<ListView>(Resource.Id.network_ssid_list);

            var pm = new PasswordManager(Application.Context);
            _direct.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1,
                pm.GetAll().Select(x => x.Friendly != null ? x.Friendly + "(" + x.Address + ")" : x.Address ).ToArray());

            return v;
        }

      
    }
}
