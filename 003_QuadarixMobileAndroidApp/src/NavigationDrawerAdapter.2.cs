using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Object = Java.Lang.Object;

namespace Quadarix.Mobile.AndroidApp
{
    /// <summary>
    /// Drawer menu backed by a fixed static list. A row's position is its identity.
    /// </summary>
    public class NavigationDrawerAdapter : BaseAdapter
    {
        Activity _activity;

        public NavigationDrawerAdapter(Activity activity)
        {
            _activity = activity;
        }

        #region implemented abstract members of BaseAdapter

        public override int Count
        {
            // Count comes from the static array, so adding an entry adds a drawer row.
            get { return _navItems.Length; }
        }

        public override Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.row_navigation_drawer, parent, false);
            NavigationItem item = _navItems[position]; 
            row.FindViewById<ImageView>(Resource.Id.imageview).SetImageResource(item.ImageResource);
            row.FindViewById<TextView>(Resource.Id.name).Text = _activity.GetString(item.StringResource);
            return row;
        }
        #endregion

        /// <summary>
        /// The order here is the order on screen, and it matches whatever click handling maps
        /// positions to screens.
        /// </summary>
        static NavigationItem[] _navItems = new[]
        {
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.water_meter, StringResource = Resource.String.navigation_usage
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.gps, StringResource = Resource.String.navigation_zone
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.rain, StringResource = Resource.String.navigation_sensors,
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.computers, StringResource = Resource.String.navigation_controllers
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.sprinkler_ground, StringResource = Resource.String.navigation_calibrate
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.settings, StringResource = Resource.String.navigation_settings
            }
        };
    }

    public class NavigationItem
    {
        public int StringResource { get; set; }
        public int ImageResource { get; set; }

    }

    /// <summary>
    /// Includes log out functionality
    /// </summary>
    public class SettingsArrayAdapter : BaseAdapter
    {
        Activity _activity;

        /// <summary>
        /// Removal is by string resource, so the rollover row disappears but the remaining rows
        /// shift up one position.
        /// </summary>
        public SettingsArrayAdapter(Activity activity, bool showRollover)
        {
            _activity = activity;

            if(!showRollover)
            {
                // _settingsItems is per instance, so removing an item affects only this adapter.
                _settingsItems.RemoveAll(x => x.StringResource == Resource.String.settings_rollover);
            }
        }

        #region implemented abstract members of BaseAdapter

        public override int Count
        {
            get { return _settingsItems.Count; }
        }

        public override Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.row_navigation_drawer, parent, false);
            NavigationItem item = _settingsItems.ElementAt(position);
            row.FindViewById<ImageView>(Resource.Id.imageview).SetImageResource(item.ImageResource);
            row.FindViewById<TextView>(Resource.Id.name).Text = _activity.GetString(item.StringResource);
            return row;
        }
        #endregion

        /// <summary>
        /// Two entries share the wait icon. Position 1 is manual only while the earlier entries
        /// stay in place.
        /// </summary>
        System.Collections.Generic.List<NavigationItem> _settingsItems = new[]
        {
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.wait, StringResource = Resource.String.settings_wait
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.wait, StringResource = Resource.String.settings_manual
            },
              new NavigationItem()
            {
                ImageResource = Resource.Drawable.earth, StringResource = Resource.String.settings_rollover
            }
        }.ToList();
    }
}
