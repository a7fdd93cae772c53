/*
 * Hosts the rollover flow as a stack of support fragments, and each step asks this activity
 * through its parent interfaces to move on. The selection screen leads either to the
 * direct-connect path or to the home-network path. Direct connect is allowed only while the device
 * is off a Quadarix network and in a valid rollover state. Home network is allowed only while the
 * device is on such a network. Rollover requests run asynchronously and return to the UI thread
 * before fragments are swapped, and the SSID last submitted is kept for later steps.
 */
using System;
using Android.App;
using Quadarix.Mobile.AndroidApp;
using Android.Support.V7.App;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Quadarix.Mobile.Core;
using Android.Widget;

namespace Quadarix.Mobile.AndroidApp
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class RolloverActivity : BaseActivity, IRolloverSelectionParent, IRolloverDirectConnectStartParent, IRolloverDirectConnectResultParent, IRolloverParent, IRolloverNetworkStartParent, IRolloverNetworkStatusParent
    {
        /// <summary>
        /// Set by Rollover before its request starts. It is null until then, and GetWifiNetwork
        /// reads that as empty.
        /// </summary>
        string _currentRolloverSsid;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.rollover);
            var toolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.rolloverToolbar);

            SetSupportActionBar(toolBar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            GoToFragment(new RolloverSelectionFragment());
        }


        /// <summary>
        /// Back and the toolbar's up button share OnBack. Because the first fragment is on the back
        /// stack too, popping it would leave an empty container, so with one entry the activity
        /// closes instead.
        /// </summary>
        public override void OnBackPressed()
        {
            OnBack();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBack();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void OnBack()
        {
            if (SupportFragmentManager.BackStackEntryCount == 1)
            {
                Finish();
            }
            else
            {
                SupportFragmentManager.PopBackStack();
            }
        }

        public void GoToDirectStart()
        {
            // Blocks when the device is on a Quadarix network or when the rollover state is not
            // valid for the current network. Both cases show the same alert.
            if (AppData.Instance.AppLogic.IsConnectedToQuadarix(AppData.Instance.GetCurrentWifiNetwork()) || !AppData.Instance.AppLogic.IsInValidRolloverState(AppData.Instance.GetCurrentWifiNetwork()))
            {
                AppData.Instance.AppLayer.ShowAlert("Must not be connected to an Quadarix network to continue");
                return;
            }
            GoToFragment(new RolloverDirectConnectStartFragment());
        }

        public void GoToNetworkStart()
        {
            if (!AppData.Instance.AppLogic.IsConnectedToQuadarix(AppData.Instance.GetCurrentWifiNetwork()))
            {
                AppData.Instance.AppLayer.ShowAlert("Must be connected to an Quadarix network to continue");
                return;
            }
            GoToFragment(new RolloverNetworkConnectStartFragment());
        }

        protected override bool ShouldShowConnectionChange()
        {
            return false;
        }

        /// <summary>
        /// Every fragment, the first included, goes on the back stack, so the entry count equals
        /// the number of steps shown. Nothing is committed once the activity is finishing.
        /// </summary>
        void GoToFragment(Android.Support.V4.App.Fragment fragment)
        {
            if (IsFinishing)
            {
                return;
            }
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.settingsContent, fragment);
            transaction.AddToBackStack(null);
            transaction.Commit();
        }

        public void StartDirectConnect()
        {
            // The success flag is not read: the rollover state is reset and the result screen is
            // shown either way.
            AppData.Instance.AppLogic.RolloverToAccessPoint(success => RunOnUiThread(() =>
            {
                AppData.Instance.AppLogic.ResetRolloverState();
                GoToFragment(new RolloverDirectConnectResultFragment());
            }));
        }



        public void GoToWifiSettings()
        {
            WifiPicker.WifiPicker.ShowWifiSettings(this);
        }

        public bool IsConnectedToQuadarixNetwork()
        {
            return AppData.Instance.AppLogic.IsConnectedToQuadarix(AppData.Instance.GetCurrentWifiNetwork());
        }

        public void Done()
        {
            Finish();
        }

        public void Rollover(string ssid, string password)
        {
            _currentRolloverSsid = ssid;
            // The result may arrive after the user has left, so the callback returns if the
            // activity is finishing. On failure only a toast is shown and the form stays open for
            // another try.
            AppData.Instance.AppLogic.RolloverToPrivateNetwork(ssid, password, success => RunOnUiThread(() =>
                {
                    if (IsFinishing)
                    {
                        return;
                    }
                    if (success)
                    {
                        GoToFragment(new RolloverNetworkConnectStatusFragment());
                    }
                    else
                    {
                        Toast.MakeText(this, Resource.String.rollover_save_failed, ToastLength.Long).Show();
                    }
                }));
        }

        public void GoToNetworkSuccess()
        {
            Finish();
        }

        public void GoToNetworkFailed()
        {
            // Pops every entry, including the first selection screen, then pushes a fresh
            // selection screen. The stack then holds one entry again, so Back closes the activity.
            SupportFragmentManager.PopBackStack(null, (int)PopBackStackFlags.Inclusive);
            GoToFragment(new RolloverSelectionFragment());
        }

        public string GetWifiNetwork()
        {
            return _currentRolloverSsid ?? string.Empty;
        }
    }
}
