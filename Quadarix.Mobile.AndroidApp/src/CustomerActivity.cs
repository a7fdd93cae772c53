/*
 * Runs the launcher screen where a customer is picked, added or edited before the main screen
 * opens. The activity swaps a select fragment and an edit fragment in one container, each added to
 * the back stack, and the fragments call back into it through their parent interfaces. Choosing a
 * customer goes through MoveOn, which continues at once, starts a five-second device discovery
 * whose callback sets the HTTP base address, or shows a Wi-Fi prompt. Continue resets the app
 * logic, opens MainActivity and finishes this activity, and it is the path into the main screen
 * from here.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Quadarix.Mobile.Core.Data;
using V4 = Android.Support.V4.App;
using V7 = Android.Support.V7.App;

namespace Quadarix.Mobile.AndroidApp
{
    /// <summary>
    /// Declared as the main launcher, so a cold start lands here; portrait is fixed for every
    /// fragment it hosts.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, MainLauncher = true)]
    public class CustomerActivity : BaseActivity, ISelectCustomerParent, IEditCustomerParent, V4.FragmentManager.IOnBackStackChangedListener
    {
        /// <summary>
        /// Tags given to the two fragments when they are put into the container.
        /// </summary>
        const string TAG_SELECT_CUSTOMERS = "select_customers";
        const string TAG_EDIT_CUSTOMER = "edit_customer";

        /// <summary>
        /// Created in OnCreate; MoveOn reads customers through it and saves a customer's SSID when
        /// none is stored.
        /// </summary>
        CustomerDatabase _customerDb;

        /// <summary>
        /// Created once in OnCreate; its callback runs when a discovery ends, and a null result or
        /// one without a host counts as no device found.
        /// </summary>
        DeviceDiscovery _deviceDiscovery;

        /// <summary>
        /// Answers false to the base activity's question whether to show connection changes on this
        /// screen.
        /// </summary>
        protected override bool ShouldShowConnectionChange()
        {
            return false;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView (Resource.Layout.activity_container_toolbar);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetSupportActionBar (toolbar);

            // Registered before GoToSelect, so OnBackStackChanged keeps the up button in step with
            // the stack from the first transaction on.
            SupportFragmentManager.AddOnBackStackChangedListener (this);
            _customerDb = new CustomerDatabase (AppData.Instance.FolderFinder);

            // On a restart with saved state the fragment manager restores the fragments and back
            // stack itself; adding the select fragment again would stack a second copy.
            if (bundle == null) {
                GoToSelect();
            }

            // The callback closes the progress dialog that MoveOn opened, then either prompts to
            // join the device network or points HTTP calls at the found host on the current Wi-Fi
            // and continues.
            _deviceDiscovery = new DeviceDiscovery(this, serviceInfo =>
            {
                AppData.Instance.AppLayer.DismissProgressDialog();
                if (serviceInfo == null || serviceInfo.Host == null)
                {
                    ShowNotConnectedToQuadarixNetwork();
                    return;
                }
                AppData.Instance.AppLogic.SetHttpBaseAddress(serviceInfo.Host.HostAddress, AppData.Instance.GetCurrentWifiNetwork(), true);
                Continue();
            });
        }

        /// <summary>
        /// The select screen is itself a back-stack entry, so a back press on it pops the stack to
        /// zero and the activity finishes instead of showing an empty container.
        /// </summary>
        public override void OnBackPressed ()
        {
            base.OnBackPressed ();
            if (SupportFragmentManager.BackStackEntryCount < 1) {
                Finish ();
            }
            UpdateActionbar ();
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            // Up pops one entry; UpdateActionbar only shows it with at least two entries, so it
            // never empties the stack.
            if (item.ItemId == Android.Resource.Id.Home) {
                SupportFragmentManager.PopBackStack ();
                return true;
            }

            return base.OnOptionsItemSelected (item);
        }

        private void UpdateActionbar()
        {
            if (SupportActionBar == null) {
                return;
            }
            // The count includes the select screen, so the up arrow shows only above it: select
            // alone gives 1 and hides it, select plus edit gives 2 and shows it.
            SupportActionBar.SetHomeButtonEnabled (SupportFragmentManager.BackStackEntryCount > 1);
            SupportActionBar.SetDisplayHomeAsUpEnabled (SupportFragmentManager.BackStackEntryCount > 1);
        }

        #region V4.FragmentManager.IOnBackStackChangedListener implementation

        public void OnBackStackChanged ()
        {
            UpdateActionbar ();
        }

        #endregion

        /// <summary>
        /// Resets navigation to the select screen: clears the stack, then puts a new select
        /// fragment in the container as a back-stack entry.
        /// </summary>
        void GoToSelect()
        {               
            PopAll();

            var frag = new SelectCustomerFragment ();
            var ft = SupportFragmentManager.BeginTransaction();
            ft.Replace (Resource.Id.fragment_container, frag, TAG_SELECT_CUSTOMERS);
            ft.AddToBackStack (null);
            // Allows the commit after state is saved, for example when Done arrives late; the
            // change can then be lost if the activity is recreated.
            ft.CommitAllowingStateLoss();
        }

        void PopAll()
        {
            // Pops synchronously, before the new transaction is built, the entry with id 0 and
            // every entry above it.
            SupportFragmentManager.PopBackStackImmediate (0, V4.FragmentManager.PopBackStackInclusive);
        }

        #region ISelectCustomerParent implementation

        void ISelectCustomerParent.EditCustomer (int id)
        {
            Edit(id);
        }

        void ISelectCustomerParent.AddCustomer ()
        {
            Edit();
        }

        /// <summary>
        /// Success shows a toast and opens MainActivity half a second later from a thread-pool
        /// task; a cancel does nothing, and any other failure offers manual connection through
        /// Wi-Fi settings.
        /// </summary>
        void HandleWifiPickerResult (WifiPicker.WifiResult result)
        {
            if(result.IsSuccess())
            {
                Toast.MakeText(this, "Changed wifi mode. You might lose cell connection temporarily. Please wait several seconds and try to refresh info.", ToastLength.Short).Show();

                Task.Run(async () => {
                    await Task.Delay(500);
                    StartActivity(typeof(MainActivity));
                });
            }
            else if (result.Status != WifiPicker.WifiResultStatus.Cancelled)
            {
                ShowManualConnect();
            }
        }

        /// <summary>
        /// Decides how to go on with the chosen customer from the current Wi-Fi name and the
        /// customer's stored SSID, checked in the order below.
        /// </summary>
        void ISelectCustomerParent.MoveOn (int id)
        {
            var wifinetwork = AppData.Instance.GetCurrentWifiNetwork();
            var customer = _customerDb.FindById(id);
            // Fast path: on a controller network whose name matches the stored SSID. Android can
            // report SSIDs wrapped in double quotes, so quotes in the stored value are stripped; a
            // stored "Shop" in quotes compares equal to Shop.
            if (wifinetwork != null 
                && customer.SSID != null
                && AppData.Instance.AppLogic.IsConnectedToQuadarix(wifinetwork) 
                && wifinetwork == customer.SSID.Replace("\"", string.Empty))
            {
                Continue();
                return;
            }

            // Not on a controller network, so search for the controller, giving up after 5
            // seconds.
            if (wifinetwork != null && !AppData.Instance.AppLogic.IsConnectedToQuadarix(wifinetwork))
            {
                AppData.Instance.AppLayer.ShowProgressDialog("Searching for QuadaRix Device",  false);
                _deviceDiscovery.StartDiscovering(5);
                return;
            }

            // Reached when no Wi-Fi name could be read; offers to open the Wi-Fi settings, and
            // cancel does nothing.
            if (wifinetwork == null) { //shouldn't really happen, or may due to permissions error                
                AppData.Instance.AppLayer.ShowPromptWithTwoOptions(GetString(Resource.String.dialog_wifi_cannot_see_title),
                                                                   GetString(Resource.String.dialog_wifi_cannot_see_message),
                                                                   GetString(Resource.String.dialog_wifi_cannot_see_okay),
                                                                   GetString(Android.Resource.String.Cancel),
                                                                   () => { WifiPicker.WifiPicker.ShowWifiSettings(this); },
                                                                   null,
                                                                   true);
                return;
            }

            // Here the phone is on a controller network, since the non-controller case returned
            // above. A customer with no SSID yet adopts the current network, is saved, and the
            // flow continues.
            if (customer.SSID == null) {
                customer.SSID = wifinetwork;
                _customerDb.SaveCustomer (customer);
                Continue();
                return;
            }
                            
            // On a controller network other than the stored one: the prompt names the stored SSID
            // and only opens Wi-Fi settings, so the user stays here and selects again.
            AppData.Instance.AppLayer.ShowPromptWithOneOption (GetString (Resource.String.dialog_connectdiff_title), 
                string.Format (GetString (Resource.String.dialog_connectdiff_message), customer.SSID), 
                GetString (Resource.String.dialog_wifi_manual_okay), 
                () => WifiPicker.WifiPicker.ShowWifiSettings (this));
        }

        /// <summary>
        /// Reset runs before MainActivity starts so the main screen begins from fresh logic state;
        /// finishing takes this screen off the task.
        /// </summary>
        void Continue()
        {               
            AppData.Instance.AppLogic.Reset();      
            StartActivity(App.GetBackIntent(this,typeof(MainActivity)));
            Finish();
        }

        /// <summary>
        /// Two-option prompt whose confirm opens Wi-Fi settings; cancel does nothing.
        /// </summary>
        void ShowManualConnect()
        {
            AppData.Instance.AppLayer.ShowPromptWithTwoOptions (Resources.GetString (Resource.String.dialog_wifi_manual_title),                                                                
                Resources.GetString (Resource.String.dialog_wifi_manual_message),
                Resources.GetString (Resource.String.dialog_wifi_manual_okay),
                Resources.GetString (Android.Resource.String.Cancel),
                () => WifiPicker.WifiPicker.ShowWifiSettings(this),
                null,
                false);              
        }

        void ShowNotConnectedToQuadarixNetwork()
        {
            AppData.Instance.AppLayer.ShowPromptWithOneOption(GetString(Resource.String.dialog_wifi_not_connected_title),
                                                                   GetString(Resource.String.dialog_wifi_not_connected_message),
                                                                   GetString(Resource.String.dialog_wifi_not_connected_open_settings),
                                                                   () => { WifiPicker.WifiPicker.ShowWifiSettings(this); });
        }

        #endregion

        /// <summary>
        /// A missing id becomes -1, which EditCustomerFragment reads as a new customer; the edit
        /// screen is pushed so back returns to the list.
        /// </summary>
        void Edit (int? id = null)
        {  			
            var frag = EditCustomerFragment.Create (id.HasValue ? id.Value : -1);
            var ft = SupportFragmentManager.BeginTransaction ();
            ft.Replace (Resource.Id.fragment_container, frag, TAG_EDIT_CUSTOMER);
            ft.AddToBackStack (null);
            ft.CommitAllowingStateLoss ();
        }

        #region IEditCustomerParent helpers
        /// <summary>
        /// Called by the edit screen after saving; GoToSelect clears the stack and builds a new
        /// select screen, which reloads the list in OnResume.
        /// </summary>
        public void Done ()
        {
            GoToSelect ();
        }
        #endregion
    }
}
