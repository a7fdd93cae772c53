/*
 * Hosts the main screen: a toolbar, a navigation drawer of root screens and a content frame that
 * shows one fragment at a time. Fragments call the public methods in the Interactions region, and
 * those methods forward each request to AppData.Instance.AppLogic. Replies arrive as message-bus
 * events. Each handler finds the target fragment by its tag and passes it the unpacked payload.
 * Picking from the drawer clears the back stack and swaps the root fragment, while settings
 * sub-screens are pushed onto the back stack; the back button, the up button and the title all
 * read the back-stack depth. Bus handlers are registered in OnCreate and removed in OnDestroy.
 */
namespace Quadarix.Mobile.AndroidApp
{
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Support.V4.Widget;
    using Android.Support.V7.App;
    using Android.Views;
    using Android.Widget;
    using QuadaRix.Mobile.Logger;
    using Quadarix.Mobile.Common;
    using Quadarix.Mobile.Core;
    using Quadarix.Mobile.HttpClient;
    using Quadarix.Mobile.ViewModels;

    using DSoft.Messaging;

    using Toolbar = Android.Support.V7.Widget.Toolbar;

    /// <summary>
    /// The activity is locked to portrait. AdjustResize set here is applied again on the window in
    /// OnCreate. Besides the parent interfaces, the class listens for back-stack changes, which
    /// arrive in OnBackStackChanged.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "Quadarix.Mobile.AndroidApp", Icon = "@drawable/icon", WindowSoftInputMode = SoftInput.AdjustResize)]
    public class MainActivity : BaseActivity, IDashboardParent, IScheduleParent, IManualParent, IZoneParent, IServersParent, ISettingsParent, global::Android.Support.V4.App.FragmentManager.IOnBackStackChangedListener
    {
        /// <summary>
        /// Draws the hamburger or up icon in the toolbar and tracks the drawer. UpdateUpButton
        /// switches which of the two icons it shows.
        /// </summary>
        private ActionBarDrawerToggle mDrawerToggle;
        private DrawerLayout mDrawerLayout;

        private ListView mListView;
        /// <summary>
        /// Index of the last drawer pick, 0 to 5 as handled in SelectItem. When the back stack is
        /// empty, UpdateTitle uses it to index settings_array, so it has to stay within that array.
        /// </summary>
        private int mCurrentDrawerItem;

        // Event Handlers
        private MessageBusEventHandler DashboardEventHandler, ScheduleEventHandler, ManualEventHandler, ZoneEventHandler, ServersEventHandler, CalibrationEventHandler;
        /// <summary>
        /// These fields hold the exact instances passed to Bus.Register, so UnregisterHandlers can
        /// pass the same instances to DeRegister.
        /// </summary>
        private MessageBusEventHandler AddServerSuccessHandler, DeleteServerSuccessHandler, EditServerSuccessHandler;
        private MessageBusEventHandler SubmitManualChangeSuccessHandler;
        private MessageBusEventHandler LoadPositionSuccessHandler, UpdatePointSuccessHandler, AddEditPointSuccessHandler, GoToPositionSuccessHandler, DeletePositionSuccessHandler;
        private MessageBusEventHandler RecallZoneSuccess, EraseZoneSuccess, ExitProgrammingSuccess, ClearErrorSuccess, SetRevolutionsSuccess, StopPositioningSuccess;

        // Fragment Tags
        private const string TAG_DASHBOARD = "dashboard";
        /// <summary>
        /// A tag names a fragment placed in content_frame, and the bus handlers use it to find that
        /// fragment again. The sub-screen tags also serve as back-stack entry names, which
        /// UpdateTitle depends on.
        /// </summary>
        private const string TAG_SERVERS = "servers";
        private const string TAG_SCHEDULE = "schedule";
        private const string TAG_MANUAL = "manual";
        private const string TAG_SETTINGS_LIST = "settings_list";
        private const string TAG_SETTINGS_PASSWORD = "settings_password";
        private const string TAG_SETTINGS_WIFI_MODES = "settings_wifimode";
        private const string TAG_ZONES = "zones";
        private const string TAG_CALIBRATE = "calibrate";

        protected override bool ShouldShowConnectionChange()
        {
            return true;
        }

        /// <summary>
        /// Runs AppLogic.Test on a thread-pool thread and returns at once. The task is not awaited,
        /// so the caller sees neither its completion nor any exception it throws.
        /// </summary>
        public void Test()
        {
            Task.Run(async () =>
            {
                await AppData.Instance.AppLogic.Test();
            });
        }

        /// <summary>
        /// Handlers are registered before any fragment is added, so they are in place by the time a
        /// fragment asks AppLogic for data.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout has to be set before the FindViewById calls below, which return null for
            // views that are not in the current content.
            SetContentView(Resource.Layout.activity_main);

            this.RegisterHandlers();

            // Adjusts navbar side to accommodate for OnScreenKeyboard
            this.Window.SetSoftInputMode(SoftInput.AdjustResize);

            var toolbar = this.FindViewById<Toolbar>(Resource.Id.toolbar);
            // The toolbar becomes the support action bar. UpdateTitle writes to that bar, and it
            // produces the Home item handled in OnOptionsItemSelected.
            base.SetSupportActionBar(toolbar);
            toolbar.SetTitleTextColor(global::Android.App.Application.Context.Resources.GetColor(Resource.Color.white));
            // With this activity as the listener, every back-stack change calls
            // OnBackStackChanged, which refreshes both the up button and the title.
            this.SupportFragmentManager.AddOnBackStackChangedListener(this);

            this.mDrawerLayout = this.FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            this.mDrawerLayout.SetDrawerShadow(Resource.Drawable.drawer_shadow, (int)GravityFlags.Start);

            this.mListView = this.FindViewById<ListView>(Resource.Id.drawer);
            this.mListView.Adapter = new NavigationDrawerAdapter(this);
            // Drawer rows are numbered in the same order as the cases in SelectItem, so a clicked
            // row's position maps straight to a root screen.
            this.mListView.ItemClick += this.HandleNavigationItemClicked;

            // The toggle is given the toolbar so it draws its icon there. Registering it as the
            // drawer listener lets it follow the drawer as it slides, and SyncState matches the
            // icon to the drawer's current state.
            this.mDrawerToggle = new ActionBarDrawerToggle(this, this.mDrawerLayout, toolbar, Resource.String.drawer_open, Resource.String.drawer_close);
            this.mDrawerLayout.SetDrawerListener(this.mDrawerToggle);
            this.mDrawerToggle.SyncState();

            // The dashboard is picked only on a fresh start. When the activity is recreated with a
            // saved bundle, the fragment manager restores the fragments that were showing.
            if (bundle == null)
            {
                this.SelectItem(0);
            }
        }

        /// <summary>
        /// Both OnPostCreate overloads resync the toggle after the activity's state has been
        /// restored, so the icon matches a drawer that comes back open or closed.
        /// </summary>
        public override void OnPostCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnPostCreate(savedInstanceState, persistentState);

            if (this.mDrawerToggle != null)
            {
                this.mDrawerToggle.SyncState();
            }
        }

        public override void OnBackPressed()
        {
            // With no stacked entries the user is on a root screen, so Back opens CustomerActivity
            // through App.GetBackIntent and finishes this activity. Otherwise Back pops one entry,
            // for example from the password screen back to the settings list.
            if (this.SupportFragmentManager.BackStackEntryCount < 1)
            {
                this.StartActivity(App.GetBackIntent(this, typeof(CustomerActivity)));
                this.Finish();
            }
            else
            {
                this.SupportFragmentManager.PopBackStack();
            }
        }

        private void HandleNavigationItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            this.SelectItem(e.Position);
        }

        /// <summary>
        /// Root screens are never added to the back stack. The pop clears every entry, then the
        /// chosen fragment replaces whatever is in content_frame. This keeps BackStackEntryCount at
        /// 0 on root screens, which OnBackPressed, UpdateUpButton and UpdateTitle all treat as the
        /// root.
        /// </summary>
        private void SelectItem(int position)
        {
            // A null name with the Inclusive flag pops all entries. The pop is queued rather than
            // run at once, and it runs ahead of the replace transaction queued below it.
            this.SupportFragmentManager.PopBackStack(null, (int)PopBackStackFlags.Inclusive);

            switch (position)
            {
                case 0:
                    var dash = new DashboardFragment();
                    var transaction = this.SupportFragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.content_frame, dash, TAG_DASHBOARD);
                    // CommitAllowingStateLoss lets the switch go ahead even after the activity's
                    // state has been saved. In that case the change can be lost on restore instead
                    // of throwing.
                    transaction.CommitAllowingStateLoss();
                    break;
                case 1:
                    var servers = new ServersFragment();
                    var serverTransaction = this.SupportFragmentManager.BeginTransaction();
                    serverTransaction.Replace(Resource.Id.content_frame, servers, TAG_SERVERS);
                    serverTransaction.CommitAllowingStateLoss();
                    break;
                case 2:
                    var zones = new ZoneFragment();
                    var zoneTransaction = this.SupportFragmentManager.BeginTransaction();
                    zoneTransaction.Replace(Resource.Id.content_frame, zones, TAG_ZONES);
                    zoneTransaction.CommitAllowingStateLoss();
                    break;
                case 3:
                    var schedule = new ScheduleFragment();
                    var scheduleTransaction = this.SupportFragmentManager.BeginTransaction();
                    scheduleTransaction.Replace(Resource.Id.content_frame, schedule, TAG_SCHEDULE);
                    scheduleTransaction.CommitAllowingStateLoss();
                    break;
                case 4:
                    var manual = new ManualFragment();
                    var manualTransaction = this.SupportFragmentManager.BeginTransaction();
                    manualTransaction.Replace(Resource.Id.content_frame, manual, TAG_MANUAL);
                    manualTransaction.CommitAllowingStateLoss();
                    break;
                case 5:
                    var settings = new SettingsListFragment();
                    var settingsTransaction = this.SupportFragmentManager.BeginTransaction();
                    settingsTransaction.Replace(Resource.Id.content_frame, settings, TAG_SETTINGS_LIST);
                    settingsTransaction.CommitAllowingStateLoss();
                    break;
            }

            // A position outside 0 to 5 leaves the content unchanged, but it is still stored here.
            this.mCurrentDrawerItem = position;

            this.CloseDrawer();

            // UpdateTitle runs while the queued pop may still be pending. When the pop does remove
            // entries, OnBackStackChanged calls it again with the final count.
            this.UpdateTitle();
        }

        private void UpdateUpButton()
        {
            // The hamburger icon shows only at the root, with nothing stacked; once a sub screen is
            // stacked, the toggle shows the up arrow.
            this.mDrawerToggle.DrawerIndicatorEnabled = this.SupportFragmentManager.BackStackEntryCount < 1;
        }

        private void CloseDrawer()
        {
            // The drawer is identified by its content view, the ListView, so that view has to be
            // the drawer child of the DrawerLayout.
            this.mDrawerLayout.CloseDrawer(this.mListView);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Android.Resource.Id.Home is the toolbar's navigation icon, which shows as either the
            // up arrow or the hamburger.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // This uses the same root limit as UpdateUpButton, so the arrow and the pop always
                // agree.
                if (this.SupportFragmentManager.BackStackEntryCount >= 1)
                {
                    this.SupportFragmentManager.PopBackStack();
                    return true;
                }

                // At the root the same icon is the hamburger, so a tap toggles the drawer. The
                // call then still falls through to the base class, and the base class's result is
                // returned.
                if (this.mDrawerLayout.IsDrawerOpen(this.mListView))
                {
                    this.CloseDrawer();
                }
                else
                {
                    this.mDrawerLayout.OpenDrawer(this.mListView);
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Does the same resync as the PersistableBundle overload. This overload is the one Android
        /// calls for an ordinary activity.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            if (this.mDrawerToggle != null)
            {
                this.mDrawerToggle.SyncState();
            }
        }

        #region Handlers

        /// <summary>
        /// Every bus handler below follows the same pattern. It finds the fragment by its tag and,
        /// if it is found, unpacks the payload from data.Data, which is an object array with the
        /// value at index 0. If the user has moved to another screen, the lookup returns null and
        /// the result is dropped.
        /// </summary>
        private void HandleDashboardLoaded(MessageBusEvent data)
        {
            var dash = this.SupportFragmentManager.FindFragmentByTag(TAG_DASHBOARD) as DashboardFragment;

            if (dash != null)
            {
                dash.OnModelLoaded((DashboardViewModel)((object[])data.Data)[0]);
            }
        }

        private void HandleScheduleLoaded(MessageBusEvent data)
        {
            var schedule = this.SupportFragmentManager.FindFragmentByTag(TAG_SCHEDULE) as ScheduleFragment;

            if (schedule != null)
            {
                // This payload has two slots: index 0 is the ScheduleViewModel and index 1 is a
                // bool passed as OnModelLoaded's second argument. A shorter array throws
                // IndexOutOfRangeException, and a value of the wrong type throws
                // InvalidCastException.
                schedule.OnModelLoaded((ScheduleViewModel)((object[])data.Data)[0], (bool)((object[])data.Data)[1]);
            }
        }

        private void HandleManualLoaded(MessageBusEvent data)
        {
            var manual = this.SupportFragmentManager.FindFragmentByTag(TAG_MANUAL) as ManualFragment;

            if (manual != null)
            {
                manual.OnModelLoaded((ManualViewModel)((object[])data.Data)[0]);
            }
        }

        private void HandleZoneLoaded(MessageBusEvent data)
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnModelLoaded((ZoneViewModel)((object[])data.Data)[0]);
            }
        }

        private void HandleServersLoaded(MessageBusEvent data)
        {
            var server = this.SupportFragmentManager.FindFragmentByTag(TAG_SERVERS) as ServersFragment;

            if (server != null)
            {
                server.OnModelLoaded((ServersViewModel)((object[])data.Data)[0]);
            }
        }

        private void HandleAddServerSuccess(MessageBusEvent data)
        {
            var server = this.SupportFragmentManager.FindFragmentByTag(TAG_SERVERS) as ServersFragment;

            if (server != null)
            {
                server.OnServerAddedSuccess((Server)((object[])data.Data)[0]);
            }
        }

        private void HandleDeleteServerSuccess(MessageBusEvent data)
        {
            var server = this.SupportFragmentManager.FindFragmentByTag(TAG_SERVERS) as ServersFragment;

            if (server != null)
            {
                // The unboxing cast needs a boxed int. A boxed long at index 0 would throw
                // InvalidCastException rather than convert.
                server.OnServerDeleteSuccess((int)((object[])data.Data)[0]);
            }
        }

        private void HandleCalibrationLoaded(MessageBusEvent data)
        {
            // Unpacks the ZoneViewModel and hands it to the typed overload below, which does the
            // lookup by TAG_CALIBRATE.
            this.HandleCalibrationLoaded((ZoneViewModel)((object[])data.Data)[0]);
        }

        private void HandleCalibrationLoaded(ZoneViewModel model)
        {
            var calibrate = this.SupportFragmentManager.FindFragmentByTag(TAG_CALIBRATE) as CalibrateFragment;
            if (calibrate != null)
            {
                calibrate.OnModelLoaded(model);
            }
        }

        private void HandleEditServerSuccess(MessageBusEvent data)
        {
            var server = this.SupportFragmentManager.FindFragmentByTag(TAG_SERVERS) as ServersFragment;

            if (server != null)
            {
                server.OnServerEditedSuccess((Server)((object[])data.Data)[0]);
            }
        }

        private void HandleManualChangeSuccess(MessageBusEvent data)
        {
            var manual = this.SupportFragmentManager.FindFragmentByTag(TAG_MANUAL) as ManualFragment;

            if (manual != null)
            {
                manual.OnSubmitSuccess((ManualViewModel)((object[])data.Data)[0]);
            }
        }

        private void HandleLoadPositionSuccess(MessageBusEvent data)
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnLoadPositionSuccess((ZonePositionResponse)((object[])data.Data)[0]);
            }
        }

        private void HandleUpdatePositionSuccess(MessageBusEvent data)
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnUpdatePositionSuccess((ZonePositionResponse)((object[])data.Data)[0]);
            }
        }

        private void HandleAddEditPositionSucess(MessageBusEvent data)
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnAddEditPointSuccess((ZonePositionResponse)((object[])data.Data)[0]);
            }
        }

        private void HandleGoToPositionSuccess(MessageBusEvent data)
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnGoToPositionSuccess((ZonePositionResponse)((object[])data.Data)[0]);
            }
        }

        private void HandleDeletePositionSuccess(MessageBusEvent data)
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnDeletePositionSuccess((ZonePositionResponse)((object[])data.Data)[0]);
            }
        }

        /// <summary>
        /// The recall, erase and exit-programming events carry nothing this activity reads, so
        /// their handlers take no event and only notify the fragment.
        /// </summary>
        private void HandleRecallZoneSuccess()
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnRecallZoneSuccess();
            }
        }

        private void HandleEraseZoneSuccess()
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnEraseZoneSuccess();
            }
        }

        /// <summary>
        /// Exit programming is reported to both the zone fragment and the manual fragment. Each
        /// lookup is checked on its own, so finding only one of them, or neither, is handled.
        /// </summary>
        private void HandleExitProgrammingSuccess()
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;
            if (zone != null)
            {
                zone.OnExitProgrammingSuccess();
            }

            var manual = this.SupportFragmentManager.FindFragmentByTag(TAG_MANUAL) as ManualFragment;
            if (manual != null)
            {
                manual.OnExitProgrammingSuccess();
            }
        }

        private void HandleStopPosititioningSuccess(MessageBusEvent data)
        {
            var zone = this.SupportFragmentManager.FindFragmentByTag(TAG_ZONES) as ZoneFragment;

            if (zone != null)
            {
                zone.OnStopPositioningSuccess((ZonePositionResponse)((object[])data.Data)[0]);
            }
        }

        private void HandleClearErrorSuccess(MessageBusEvent data)
        {
            var dashboard = this.SupportFragmentManager.FindFragmentByTag(TAG_DASHBOARD) as DashboardFragment;

            if (dashboard != null)
            {
                // Indexes 0 and 1 hold two ints, which are passed in that order to
                // ClearErrorSuccess. Both unboxing casts need boxed ints.
                dashboard.ClearErrorSuccess((int)((object[])data.Data)[0], (int)((object[])data.Data)[1]);
            }
        }

        private void HandleSetRevolutionsSuccess(MessageBusEvent eventData)
        {
            var schedule = this.SupportFragmentManager.FindFragmentByTag(TAG_SCHEDULE) as ScheduleFragment;

            if (schedule != null)
            {
                // The payload's first slot must be a SetRevolutionsResult. The handler parameter
                // is named eventData here, but it is read the same way as in the other handlers.
                schedule.OnRevsSet((SetRevolutionsResult)((object[])eventData.Data)[0]);
            }
        }

        #endregion

        /// <summary>
        /// Removes every handler registered in OnCreate, passing the same instances. A recreated
        /// activity registers a fresh set in its own OnCreate, so the old set is not left
        /// registered alongside it.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.UnregisterHandlers();
        }

        /// <summary>
        /// The MessageConsts keys are the event ids the senders publish under; a key has to
        /// match on both sides, or the result is never delivered.
        /// </summary>
        private void RegisterHandlers()
        {
            // Each lambda ignores the sender and passes the event to a typed Handle method. The
            // MessageConsts id given first decides which published messages reach the handler.
            this.DashboardEventHandler = new MessageBusEventHandler(MessageConsts.LoadDashboardEvent, (sender, eventData) =>
            {
                this.HandleDashboardLoaded(eventData);
            });

            this.ScheduleEventHandler = new MessageBusEventHandler(MessageConsts.LoadScheduleEvent, (sender, eventData) =>
            {
                this.HandleScheduleLoaded(eventData);
            });

            this.ManualEventHandler = new MessageBusEventHandler(MessageConsts.LoadManualEvent, (sender, eventData) =>
            {
                this.HandleManualLoaded(eventData);
            });

            this.ZoneEventHandler = new MessageBusEventHandler(MessageConsts.LoadZoneEvent, (sender, eventData) =>
            {
                this.HandleZoneLoaded(eventData);
            });

            this.ServersEventHandler = new MessageBusEventHandler(MessageConsts.LoadServersEvent, (sender, eventData) =>
            {
                this.HandleServersLoaded(eventData);
            });

            this.CalibrationEventHandler = new MessageBusEventHandler(MessageConsts.LoadCalibrationEvent, (sender, eventData) =>
            {
                this.HandleCalibrationLoaded(eventData);
            });

            this.AddServerSuccessHandler = new MessageBusEventHandler(MessageConsts.AddServerSuccessEvent, (sender, eventData) =>
            {
                this.HandleAddServerSuccess(eventData);
            });

            this.DeleteServerSuccessHandler = new MessageBusEventHandler(MessageConsts.DeleteServerSuccessEvent, (sender, eventData) =>
            {
                this.HandleDeleteServerSuccess(eventData);
            });

            this.EditServerSuccessHandler = new MessageBusEventHandler(MessageConsts.EditServerSuccessEvent, (sender, eventData) =>
            {
                this.HandleEditServerSuccess(eventData);
            });

            this.SubmitManualChangeSuccessHandler = new MessageBusEventHandler(MessageConsts.SubmitManualChangeSuccessEvent, (sender, eventData) =>
            {
                this.HandleManualChangeSuccess(eventData);
            });

            this.LoadPositionSuccessHandler = new MessageBusEventHandler(MessageConsts.LoadPositionSuccess, (sender, eventData) =>
            {
                this.HandleLoadPositionSuccess(eventData);
            });

            this.UpdatePointSuccessHandler = new MessageBusEventHandler(MessageConsts.UpdatePointSuccess, (sender, eventData) =>
            {
                this.HandleUpdatePositionSuccess(eventData);
            });

            this.AddEditPointSuccessHandler = new MessageBusEventHandler(MessageConsts.AddEditPointSuccess, (sender, eventData) =>
            {
                this.HandleAddEditPositionSucess(eventData);
            });

            this.GoToPositionSuccessHandler = new MessageBusEventHandler(MessageConsts.GoToPositionSuccess, (sender, eventData) =>
            {
                this.HandleGoToPositionSuccess(eventData);
            });

            this.DeletePositionSuccessHandler = new MessageBusEventHandler(MessageConsts.DeletePositionSuccess, (sender, eventData) =>
            {
                this.HandleDeletePositionSuccess(eventData);
            });

            this.RecallZoneSuccess = new MessageBusEventHandler(MessageConsts.RecallZoneSuccess, (sender, eventData) =>
            {
                this.HandleRecallZoneSuccess();
            });

            this.EraseZoneSuccess = new MessageBusEventHandler(MessageConsts.EraseZoneSuccess, (sender, eventData) =>
            {
                this.HandleEraseZoneSuccess();
            });

            this.ExitProgrammingSuccess = new MessageBusEventHandler(MessageConsts.ExitProgrammingSuccess, (sender, eventData) =>
            {
                this.HandleExitProgrammingSuccess();
            });

            this.ClearErrorSuccess = new MessageBusEventHandler(MessageConsts.ClearErrorSuccess, (sender, eventData) =>
            {
                this.HandleClearErrorSuccess(eventData);
            });

            this.SetRevolutionsSuccess = new MessageBusEventHandler(MessageConsts.SetRevolutionsSuccess, (sender, eventData) =>
            {
                this.HandleSetRevolutionsSuccess(eventData);
            });

            this.StopPositioningSuccess = new MessageBusEventHandler(MessageConsts.StopPositioningSuccess, (sender, eventData) =>
            {
                this.HandleStopPosititioningSuccess(eventData);
            });

            // 21 handlers are registered here, one per field. A new handler needs its field
            // declared, registered here and deregistered in UnregisterHandlers, or it stays
            // registered after OnDestroy.
            AppData.Instance.Bus.Register(this.DashboardEventHandler);
            AppData.Instance.Bus.Register(this.ScheduleEventHandler);
            AppData.Instance.Bus.Register(this.ManualEventHandler);
            AppData.Instance.Bus.Register(this.ZoneEventHandler);
            AppData.Instance.Bus.Register(this.ServersEventHandler);
            AppData.Instance.Bus.Register(this.CalibrationEventHandler);
            AppData.Instance.Bus.Register(this.AddServerSuccessHandler);
            AppData.Instance.Bus.Register(this.DeleteServerSuccessHandler);
            AppData.Instance.Bus.Register(this.EditServerSuccessHandler);
            AppData.Instance.Bus.Register(this.SubmitManualChangeSuccessHandler);
            AppData.Instance.Bus.Register(this.LoadPositionSuccessHandler);
            AppData.Instance.Bus.Register(this.UpdatePointSuccessHandler);
            AppData.Instance.Bus.Register(this.AddEditPointSuccessHandler);
            AppData.Instance.Bus.Register(this.GoToPositionSuccessHandler);
            AppData.Instance.Bus.Register(this.DeletePositionSuccessHandler);
            AppData.Instance.Bus.Register(this.RecallZoneSuccess);
            AppData.Instance.Bus.Register(this.EraseZoneSuccess);
            AppData.Instance.Bus.Register(this.ExitProgrammingSuccess);
            AppData.Instance.Bus.Register(this.ClearErrorSuccess);
            AppData.Instance.Bus.Register(this.SetRevolutionsSuccess);
            AppData.Instance.Bus.Register(this.StopPositioningSuccess);
        }

        private void UnregisterHandlers()
        {
            AppData.Instance.Bus.DeRegister(this.DashboardEventHandler);
            AppData.Instance.Bus.DeRegister(this.ScheduleEventHandler);
            AppData.Instance.Bus.DeRegister(this.ManualEventHandler);
            AppData.Instance.Bus.DeRegister(this.ZoneEventHandler);
            AppData.Instance.Bus.DeRegister(this.ServersEventHandler);
            AppData.Instance.Bus.DeRegister(this.CalibrationEventHandler);
            AppData.Instance.Bus.DeRegister(this.DeleteServerSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.AddServerSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.EditServerSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.SubmitManualChangeSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.LoadPositionSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.UpdatePointSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.AddEditPointSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.GoToPositionSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.DeletePositionSuccessHandler);
            AppData.Instance.Bus.DeRegister(this.RecallZoneSuccess);
            AppData.Instance.Bus.DeRegister(this.EraseZoneSuccess);
            AppData.Instance.Bus.DeRegister(this.ExitProgrammingSuccess);
            AppData.Instance.Bus.DeRegister(this.ClearErrorSuccess);
            AppData.Instance.Bus.DeRegister(this.SetRevolutionsSuccess);
            AppData.Instance.Bus.DeRegister(this.StopPositioningSuccess);

            // The fields are cleared after deregistration, so the activity no longer refers to the
            // lambdas, each of which captures this activity.
            this.DashboardEventHandler = null;
            this.ScheduleEventHandler = null;
            this.ManualEventHandler = null;
            this.ZoneEventHandler = null;
            this.ServersEventHandler = null;
            this.CalibrationEventHandler = null;
            this.AddServerSuccessHandler = null;
            this.DeleteServerSuccessHandler = null;
            this.EditServerSuccessHandler = null;
            this.SubmitManualChangeSuccessHandler = null;
            this.LoadPositionSuccessHandler = null;
            this.UpdatePointSuccessHandler = null;
            this.AddEditPointSuccessHandler = null;
            this.GoToPositionSuccessHandler = null;
            this.DeletePositionSuccessHandler = null;
            this.RecallZoneSuccess = null;
            this.EraseZoneSuccess = null;
            this.ExitProgrammingSuccess = null;
            this.ClearErrorSuccess = null;
            this.SetRevolutionsSuccess = null;
            this.StopPositioningSuccess = null;
        }

        #region Interactions

        /// <summary>
        /// The methods in this region run on the caller's thread and forward to
        /// AppData.Instance.AppLogic. SetDistance is the only one that returns a value, AppLogic's
        /// bool. Anything the bus carries back reaches the fragments through the handlers above.
        /// </summary>
        public void LoadDashboard(int serverId)
        {
            AppData.Instance.AppLogic.LoadDashboard();
        }

        public void ClearError(int server, int zone, int position)
        {
            AppData.Instance.AppLogic.ClearError(server, zone, position);
        }

        public void LoadSchedule(int serverId, int zoneId)
        {
            AppData.Instance.AppLogic.LoadSchedules(serverId, zoneId);
        }

        public void ChangeScheduleNumber(int scheduleNumber)
        {
            AppData.Instance.AppLogic.ChangeSchedule(scheduleNumber);
        }

        public void SubmitScheduleNumberChange(int scheduleNumber)
        {
            AppData.Instance.AppLogic.ChangeScheduleNumberManual(scheduleNumber);
        }

        public void SetRevolutions(int zone, int revolutions)
        {
            AppData.Instance.AppLogic.SetZoneRevolutions(zone, revolutions);
        }

        public void SetCurrentSchedule(ScheduleItem item, bool enabled)
        {
            AppData.Instance.AppLogic.SetCurrentSchedule(item, enabled);
        }

        public void SetDuration(int zone, int mins)
        {
            AppData.Instance.AppLogic.SetZoneMinutes(zone, mins);
        }

        public void SubmitValveChange(int zone, SensorOption option)
        {
            AppData.Instance.AppLogic.SubmitSensorChange(zone, option);
        }

        public void LoadManualData(int zone)
        {
            AppData.Instance.AppLogic.LoadManual(zone);
        }

        public void CheckManualStatus()
        {
            AppData.Instance.AppLogic.CheckManualStatus();
        }

        public void SubmitChange(ManualViewModel model, ManualRun runMode)
        {
            AppData.Instance.AppLogic.SubmitManualChange(model, runMode);
        }

        public void LoadZoneModel(int zoneId, int oldId = -1)
        {
            AppData.Instance.AppLogic.LoadZone(zoneId);
        }

        public void StartPositioning()
        {
            // The zone is read from AppLogic.CurrentZone at the moment of the call rather than
            // passed in by the fragment. ExitProgramming and Calibrate read their zone, and
            // Calibrate its server, the same way.
            AppData.Instance.AppLogic.StartPositioning(AppData.Instance.AppLogic.CurrentZone);
        }

        public void StartAdvancing()
        {
            AppData.Instance.AppLogic.StartAdvancing();
        }

        public void CheckPosition()
        {
            AppData.Instance.AppLogic.CheckPositioning();
        }

        public void StopPositioning()
        {
            AppData.Instance.AppLogic.StopPositioning();
        }

        public bool SetDistance(int pointId, int inches)
        {
            return AppData.Instance.AppLogic.SetPointDistance(pointId, inches);
        }

        public void StartRotating()
        {
            AppData.Instance.AppLogic.StartRotating();
        }

        public void Save()
        {
            AppData.Instance.AppLogic.Save();
        }

        public void ExitProgramming()
        {
            AppData.Instance.AppLogic.ExitProgramming(AppData.Instance.AppLogic.CurrentZone, true);
        }

        public void GoToPosition(int currentPosition, int angleToGoTo)
        {
            AppData.Instance.AppLogic.GoToPosition(currentPosition, angleToGoTo);
        }

        public void DeletePoint(ZonePoint pointToDelete)
        {
            AppData.Instance.AppLogic.DeletePosition(pointToDelete);
        }

        public void Recall()
        {
            AppData.Instance.AppLogic.RecallZone();
        }

        public void Erase()
        {
            AppData.Instance.AppLogic.EraseZone();
        }

        public void LoadServers()
        {
            AppData.Instance.AppLogic.LoadServers();
        }

        public void AddServer(int flow, string address, Zone[] zones, SensorOption option)
        {
            AppData.Instance.AppLogic.AddServer(flow, address, zones, option);
        }

        public void DeleteServer(int id)
        {
            AppData.Instance.AppLogic.DeleteServer(id);
        }

        public void EditServer(int serverId, int flow, string address, Zone[] zones, SensorOption option)
        {
            AppData.Instance.AppLogic.EditServer(serverId, flow, address, zones, option);
        }

        public void Calibrate(ZoneViewModel model)
        {
            AppData.Instance.AppLogic.Calibrate(AppData.Instance.AppLogic.CurrentServer, AppData.Instance.AppLogic.CurrentZone);
        }

        /// <summary>
        /// Unlike a drawer pick, a sub-screen is pushed onto the back stack with its tag as the
        /// entry name. UpdateTitle reads the top entry's name and looks the fragment up by it, so
        /// the name and the tag must match. Back or the up arrow then pops it and returns to the
        /// settings list.
        /// </summary>
        public void OpenPasswords()
        {
            var fragment = new SettingsPasswordFragment();
            var transaction = this.SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.content_frame, fragment, TAG_SETTINGS_PASSWORD);

            transaction.AddToBackStack(TAG_SETTINGS_PASSWORD);
            transaction.CommitAllowingStateLoss();
        }

        public void OpenWifiModes()
        {
            // Does the same push as OpenPasswords, using the wifi-mode tag as both the fragment
            // tag and the back-stack name.
            var fragment = new SettingsWifiFragment();
            var transaction = this.SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.content_frame, fragment, TAG_SETTINGS_WIFI_MODES);

            transaction.AddToBackStack(TAG_SETTINGS_WIFI_MODES);
            transaction.CommitAllowingStateLoss();
        }

        public void OpenEmailLog()
        {
            // ACTION_SEND lets the user choose an app to share with, and the message/rfc822 MIME
            // type marks the content as an email message, so email apps are the ones that match.
            // ExtraStream carries whatever AppData.Instance.GetErrorLog returns.
            var emailIntent = new Intent(Intent.ActionSend);
            emailIntent.PutExtra(Intent.ExtraSubject, "Quadarix Logs");
            emailIntent.PutExtra(Intent.ExtraStream, AppData.Instance.GetErrorLog());
            emailIntent.SetType("message/rfc822");

            this.StartActivity(emailIntent);
        }

        public void OpenFirmwareInfo()
        {
            var firmwareInfo = AppData.Instance.AppLogic.GetFirmwareInformation();
            // A null result shows the not-found text. Otherwise a null Rev or Battery is shown as
            // "---". For example, a known Rev with a null Battery gives the Rev text, a blank
            // line, then "Battery: ---".
            string message = firmwareInfo == null
                ? "Firmware information not found"
                : "Rev: " + (firmwareInfo.Rev ?? "---") + " \n\nBattery: " + (firmwareInfo.Battery ?? "---");
            AppData.Instance.AppLayer.ShowPromptWithOneOption("Firmware Information", message, "OK");
        }

        public void OpenAppInfo()
        {
            // VersionCode is the integer version code of the installed package, read through
            // PackageManager with no extra flags.
            AppData.Instance.AppLayer.ShowPromptWithOneOption(
                "App Information",
                "Build: " + Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionCode,
                "Ok");
        }

        #endregion

        public void OnBackStackChanged()
        {
            // The back stack has just changed, so both the drawer indicator and the title are
            // recomputed from the new depth.
            this.UpdateUpButton();
            this.UpdateTitle();
        }

        public void UpdateTitle()
        {
            // Because the fragments don't actually update the title bar themselves, we use the dataSource to update the action bar

            if (this.SupportFragmentManager.BackStackEntryCount < 1)
            {
                // If we are at  the root simply set the title to the list
                var title = this.Resources.GetStringArray(Resource.Array.settings_array)[this.mCurrentDrawerItem];
                // For example, after drawer row 3 is picked, mCurrentDrawerItem is 3 and the title
                // becomes the fourth string of settings_array, the same text that drawer row
                // shows.
                this.SupportActionBar.Title = title;
            }
            else
            {
                // With the password screen pushed, the count is 1 and the entry at index 0 is
                // named TAG_SETTINGS_PASSWORD, which finds that fragment. The cast is a hard cast,
                // so a fragment on top that does not implement IFragment throws
                // InvalidCastException; if no fragment is found, the title is left unchanged.
                var tag = this.SupportFragmentManager.GetBackStackEntryAt(this.SupportFragmentManager.BackStackEntryCount - 1).Name;
                var fragment = (IFragment)this.SupportFragmentManager.FindFragmentByTag(tag);
                if (fragment != null)
                {
                    this.SupportActionBar.Title = fragment.GetTitle();
                }
            }
        }

        /// <summary>
        /// A fragment on top of the back stack must implement this interface, because UpdateTitle
        /// casts it and asks it for the title text.
        /// </summary>
        public interface IFragment
        {
            string GetTitle();
        }
    }
}
