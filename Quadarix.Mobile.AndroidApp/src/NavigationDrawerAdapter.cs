/*
 * Supplies the drawer's rows: one per string in settings_array, each showing that string and an
 * icon chosen by position. Positions 0 to 5 match the cases in MainActivity.SelectItem, and
 * MainActivity.UpdateTitle indexes the same array, so each row's text, screen and root title line
 * up.
 */
namespace Quadarix.Mobile.AndroidApp
{
    using Android.Views;
    using Android.Widget;

    internal class NavigationDrawerAdapter : BaseAdapter
    {
        /// <summary>
        /// Row positions used to pick icons. They must follow the order of settings_array and of
        /// the cases in SelectItem.
        /// </summary>
        private const int ITEM_DASHBOARD = 0;
        private const int ITEM_SERVERS = 1;
        private const int ITEM_ZONES = 2;
        private const int ITEM_SCHEDULE = 3;
        private const int ITEM_MANUAL = 4;
        private const int ITEM_SETTINGS = 5;
        private string[] mTitles;
        private LayoutInflater mInflater;

        public NavigationDrawerAdapter(MainActivity activity)
        {
            this.mTitles = activity.Resources.GetStringArray(Resource.Array.settings_array);
            // The inflater is fetched once from the activity's system services and reused for
            // every row.
            this.mInflater = (LayoutInflater)activity.GetSystemService(MainActivity.LayoutInflaterService);
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // The title string is returned as a Java object through Xamarin's implicit string
            // conversion.
            return this.mTitles[position];
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View dest = convertView;

            // A recycled convertView is reused as it is, and only a null one is inflated.
            // Inflation uses attachToRoot false because the ListView attaches the row itself.
            if (convertView == null)
            {
                dest = this.mInflater.Inflate(Resource.Layout.drawer_row, parent, false);
            }

            TextView text = dest.FindViewById<TextView>(Resource.Id.txtTitle);
            ImageView img = dest.FindViewById<ImageView>(Resource.Id.imgIcon);
            // Text and icon are set on every call, since a recycled row still shows the values of
            // the row it last displayed.
            text.Text = this.mTitles[position];

            switch (position)
            {
                case ITEM_DASHBOARD:
                    img.SetImageDrawable(parent.Resources.GetDrawable(Resource.Drawable.dashboard_image));
                    break;
                case ITEM_SERVERS:
                    img.SetImageDrawable(parent.Resources.GetDrawable(Resource.Drawable.settings_server));
                    break;
                case ITEM_ZONES:
                    img.SetImageDrawable(parent.Resources.GetDrawable(Resource.Drawable.settings_zone));
                    break;
                case ITEM_SCHEDULE:
                    img.SetImageDrawable(parent.Resources.GetDrawable(Resource.Drawable.settings_calendar));
                    break;
                case ITEM_MANUAL:
                    img.SetImageDrawable(parent.Resources.GetDrawable(Resource.Drawable.settings_manual));
                    break;
                case ITEM_SETTINGS:
                    img.SetImageDrawable(parent.Resources.GetDrawable(Resource.Drawable.settings_preferences));
                    break;
            }

            return dest;
        }

        public override int Count
        {
            // The row count follows the string array, so adding a screen means adding its string,
            // an icon case here and a case in SelectItem.
            get { return this.mTitles.Length; }
        }
    }
}
