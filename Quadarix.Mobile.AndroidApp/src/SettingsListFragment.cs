using Quadarix.Mobile.Common;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;

namespace Quadarix.Mobile.AndroidApp
{
	/// <summary>
	/// Settings menu; the host activity must implement ISettingsParent or OnAttach throws an
	/// invalid cast.
	/// </summary>
	public class SettingsListFragment : Android.Support.V4.App.Fragment, MainActivity.IFragment
	{
		#region fragment setup

		[InjectView(Resource.Id.list)]
		private ListView _list;
		ISettingsParent _parent;
		Android.App.Dialog _currentRolloverDialog;

		public string GetTitle ()
		{
			return "Settings";
		}

		public override View OnCreateView (
			LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			var result = inflater.Inflate (Resource.Layout.fragment_settings_list, container, false);
			Cheeseknife.Inject (this, result);
			// Rollover support is taken from the firmware revision and passed to the adapter,
			// which decides what it shows.
			var showRollover = FirmwareUtils.IsAtLeastVersionD (AppData.Instance.AppLogic.GetFirmwareInformation ()?.Rev);
			_list.Adapter = new SettingsArrayAdapter (Activity, showRollover);

			return result;
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			Cheeseknife.Reset (this);
		}

		/// <summary>
		/// Row positions map to fixed actions: 0 app info, 1 firmware info, 2 e-mail log, 3
		/// passwords, 4 Wi-Fi modes, 5 rollover; other positions do nothing.
		/// </summary>
		[InjectOnItemClick(Resource.Id.list)]
		private void OnClickListView (object sender, AdapterView.ItemClickEventArgs e)
		{
			if (e.Position == 0) {
				_parent.OpenAppInfo ();
			} else if (e.Position == 1) {
				_parent.OpenFirmwareInfo ();
			} else if (e.Position == 5) {
				// Rollover opens as its own activity rather than through the parent.
				StartActivity (new Android.Content.Intent (Activity, typeof(RolloverActivity)));
			} else if (e.Position == 2) {
				_parent.OpenEmailLog ();
			} else if (e.Position == 3) {
				_parent.OpenPasswords ();
			} else if (e.Position == 4) {
				_parent.OpenWifiModes ();
			}
		}

		public override void OnAttach (Android.App.Activity activity)
		{
			base.OnAttach (activity);
			_parent = (ISettingsParent)activity;
		}

		public override void OnDetach ()
		{
			base.OnDetach ();
			_parent = null;
		}
		#endregion
	}
}
