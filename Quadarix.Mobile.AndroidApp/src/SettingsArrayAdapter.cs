/*
 * Builds the settings menu list, where each row pairs an icon with a label taken from a
 * NavigationItem. The adapter owns a fixed list of six items and drops the rollover entry in the
 * constructor when asked. Rows are served by position from what remains, so Count is five or six.
 */
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Object = Java.Lang.Object;

namespace Quadarix.Mobile.AndroidApp
{
    /// <summary>
    /// Resource ids for one row: StringResource is the label and ImageResource the icon.
    /// StringResource also serves as the key when an item is removed.
    /// </summary>
    public class NavigationItem
    {
        public int StringResource { get; set; }
        public int ImageResource { get; set; }

    }

    /// <summary>
    /// Rows of the settings list; the rollover row is left out unless showRollover is set.
    /// </summary>
    public class SettingsArrayAdapter : BaseAdapter
    {
        Activity _activity;

        /// <summary>
        /// Removal is by string resource; the rollover row is the last, so no other row shifts.
        /// </summary>
        public SettingsArrayAdapter(Activity activity, bool showRollover)
        {
            _activity = activity;

            if(!showRollover)
            {
                // Field initializers run before the constructor body, so _settingsItems already
                // exists here. Each adapter builds its own list, so this removal does not touch
                // other instances.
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
            // Position maps straight to list order: wait, manual, email log, passwords, wifi
            // modes, then rollover when shown.
            NavigationItem item = _settingsItems.ElementAt(position);
            row.FindViewById<ImageView>(Resource.Id.imageview).SetImageResource(item.ImageResource);
            row.FindViewById<TextView>(Resource.Id.name).Text = _activity.GetString(item.StringResource);
            return row;
        }
        #endregion

        /// <summary>
        /// The order here is the display order. The first two rows share the wait icon and the next
        /// three share the settings icon.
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
                ImageResource = Resource.Drawable.settings, StringResource = Resource.String.settings_email_log
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.settings, StringResource = Resource.String.settings_passwords
            },
            new NavigationItem()
            {
                ImageResource = Resource.Drawable.settings, StringResource = Resource.String.settings_wifi_modes
            },
              new NavigationItem()
            {
                ImageResource = Resource.Drawable.earth, StringResource = Resource.String.settings_rollover
            }
        }.ToList();
    }
}
