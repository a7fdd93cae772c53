/*
 * Base for fragments that let the user switch server and zone from the options menu. The menu
 * titles show the current zone, one-based, and the current server id. Choosing either item opens a
 * single-choice dialog, or an alert when there is nothing to choose. A picked server is applied on
 * a background task, after which the zone prompt or OnServerChanged runs on the UI thread. A
 * picked zone goes to the subclass's ZoneChanged, and the menu is invalidated after each change so
 * the titles refresh.
 */
using Quadarix.Mobile.Core;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;

namespace Quadarix.Mobile.AndroidApp
{
    public abstract class ServerChangeBaseFragment : BaseAuthenticatedFragment
    {
        /// <summary>
        /// Whether picking a server from the menu goes on to the zone prompt.
        /// </summary>
        protected bool ShowChangeZoneFromMenu = true;
        protected bool ShowOnlySprinklerZones = true;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this, OnCreateOptionsMenu is not called for the fragment.
            HasOptionsMenu = true;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.dashboard, menu);

            var serverId = menu.FindItem(Resource.Id.menu_server_id);
            var zone = menu.FindItem(Resource.Id.menu_zone);

            // The zone is stored zero-based and shown one-based; for example, zone index 2 gets
            // the title for 3.
            zone.SetTitle(string.Format(Resources.GetString(Resource.String.zone_number), AppData.Instance.CurrentZone + 1));
            serverId.SetTitle(string.Format(Resources.GetString(Resource.String.server_number), AppData.Instance.CurrentServerIdFormatted));

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_server_id)
            {
                ShowServerSelectPrompt(true, showChangeZone: ShowChangeZoneFromMenu);
                return true;
            }

            // Unlike the server item, this one is not marked as handled, so the base handler still
            // runs.
            if (item.ItemId == Resource.Id.menu_zone)
            {
                ShowZoneSelectPrompt(true);
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns true only when there is at most one server, so no choice is needed. Returns
        /// false when it opens the dialog, or when the logic is not ready and it sends the user to
        /// CustomerActivity instead.
        /// </summary>
        protected bool ShowServerSelectPrompt(bool showOnlyOneServer = true, bool showChangeZone = false)
        {
            if (!AppData.Instance.AppLogic.IsInitialized() || AppData.Instance.AppLogic.ServersAvailable == null)
            {
                Activity.StartActivity(new Intent(Activity, typeof(CustomerActivity)));
                Activity.Finish();
                return false;
            }

            if (AppData.Instance.AvailableServers.Count <= 1)
            {
                if (showOnlyOneServer)
                {
                    AppData.Instance.AppLayer.ShowAlert(Resources.GetString(Resource.String.server_select_only_one));
                }
                return true;
            }

            // Servers are listed one-based, and the picked position maps back by index. For
            // example, with servers [4, 7] the labels are 5 and 8, and choice 0 changes to server
            // 4.
            AppLayer.ShowSingleChoiceDialog(Activity, Resources.GetString(showOnlyOneServer ? Resource.String.server_select_title : Resource.String.server_error_select_title),
                AppData.Instance.AvailableServers.Select(x => (x + 1).ToString()).ToArray(),
                result =>
                {
                    ServerChanged(AppData.Instance.AvailableServers.ElementAt(result), showChangeZone);
                    RefreshMenu();
                }, cancelable: false);
            return false;
        }

        protected bool ShowZoneSelectPrompt(bool showOnlyOneZone = true)
        {
            if (!AppData.Instance.AppLogic.IsInitialized() || AppData.Instance.AppLogic.ServersAvailable == null)
            {
                Activity.StartActivity(new Intent(Activity, typeof(CustomerActivity)));
                Activity.Finish();
                return false;
            }

            var zones = AppData.Instance.GetZoneIndices(ShowOnlySprinklerZones);
            
            // This ends true only when there are no zones, or exactly one zone that is the current
            // one. A single zone that is not current, or two or more zones, leads to the dialog.
            var isZoneChangeValid = false;
            if (zones.Count <= 1)
            {
                if (zones.Count > 0)
                {
                    if (zones.First() == AppData.Instance.AppLogic.CurrentZone)
                    { 
                        isZoneChangeValid = true;
                    }

                    if (!zones.Contains(AppData.Instance.AppLogic.CurrentZone))
                    {
                        isZoneChangeValid = false;
                    }
                }
                else
                {
                    isZoneChangeValid = true;
                }
            }

            if (isZoneChangeValid)
            {
                if (showOnlyOneZone)
                {
                    AppData.Instance.AppLayer.ShowAlert(Resources.GetString(Resource.String.zone_select_only_one));
                }

                // With no zones, the alert is followed by an error prompt and false is returned,
                // so callers apply no zone.
                if (AppData.Instance.GetZoneIndices(ShowOnlySprinklerZones).Count == 0)
                {
                    AppData.Instance.AppLayer.ShowPromptWithOneOption(AppData.Instance.AppLayer.GetTranslation("error"), AppData.Instance.AppLayer.GetTranslation("only_one_zone_valve"), AppData.Instance.AppLayer.GetTranslation("ok"), null, false);
                    return false;
                }

                return true;
            }

            // For example, indices [0, 3] show as 1 and 4, and picking the second calls
            // ZoneChanged(3).
            AppLayer.ShowSingleChoiceDialog(Activity, Resources.GetString(showOnlyOneZone ? Resource.String.zone_select_title : Resource.String.zone_error_select_title),
                AppData.Instance.GetZoneIndices(ShowOnlySprinklerZones).Select(x => (x + 1).ToString()).ToArray(),
                result =>
                {
                    ZoneChanged(AppData.Instance.GetZoneIndices(ShowOnlySprinklerZones).ElementAt(result));
                    RefreshMenu();
                }, cancelable: false);
            return false;
        }

        /// <summary>
        /// The follow-up runs only while the fragment is still added to a live activity. With
        /// showChangeZone set, a zone prompt that needs no choice reapplies the current zone
        /// directly, while a dialog calls ZoneChanged itself.
        /// </summary>
        protected void ServerChanged(int id, bool showChangeZone = false)
        {
            Task.Run(async () => {
                await AppData.Instance.AppLogic.ChangeServer(id);
                if (IsFragmentStateValid())
                {
                    Activity.RunOnUiThread(() =>
                    {
                        if (showChangeZone)
                        {
                            if (ShowZoneSelectPrompt())
                            {
                                ZoneChanged(AppData.Instance.AppLogic.CurrentZone);
                            }
                        }
                        else
                        {
                            OnServerChanged();
                        }
                    });
                }
                // The menu is refreshed whenever an activity is still attached, even if the state
                // check above failed.
                Activity?.RunOnUiThread(RefreshMenu);
            });
        }

        protected virtual void OnServerChanged()
        {

        }

        /// <summary>
        /// Subclasses apply the chosen zone index here.
        /// </summary>
        protected abstract void ZoneChanged(int id);

        protected void RefreshMenu()
        {
            if (Activity != null)
            {
                Activity.InvalidateOptionsMenu();
            }
        }
    }
}
