/*
 * Builds one row per server from IZoneList items. The row shows the server number, area, flow and
 * sensor type as formatted strings, plus a two-line grid with zone numbers above the zone states.
 * The row at the position passed as currentServer is highlighted with a background and the
 * selected text color, and every other row has both reset. Grid children are built on each bind
 * and handed to the two EquallySpacedGrid views at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Quadarix.Mobile.ViewModels;
using Object = Java.Lang.Object;

namespace Quadarix.Mobile.AndroidApp
{
    public class ServersAdapter : BaseAdapter
    {
        List<IZoneList> data;
        Activity activity;
        /// <summary>
        /// Position, not id, of the highlighted row.
        /// </summary>
        private int _current;

        public ServersAdapter(Activity activity, List<IZoneList> data, int currentServer)
        {
            this.data = data;
            this.activity = activity;
            _current = currentServer;
        }

        #region implemented abstract members of BaseAdapter

        public override int Count
        {
            get { return data.Count; }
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
            var row = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.row_item_servers, parent, false);
            IZoneList item = data[position];
            row.FindViewById<TextView>(Resource.Id.first).Text = string.Format(Application.Context.GetString(Resource.String.server_number), item.Left);
            row.FindViewById<TextView>(Resource.Id.three).Text = string.Format(Application.Context.GetString(Resource.String.area), item.Middle);
            row.FindViewById<TextView>(Resource.Id.second).Text = string.Format(Application.Context.GetString(Resource.String.flow), item.Flow);
            // Sensor is cast to an index into the SensorTypes string array, so its values must lie
            // within that array.
            row.FindViewById<TextView>(Resource.Id.four).Text = string.Format(Application.Context.GetString(Resource.String.row_server_sensor), Application.Context.Resources.GetStringArray(Resource.Array.SensorTypes)[(int) item.Sensor]);

            EquallySpacedGrid topView = row.FindViewById<EquallySpacedGrid>(Resource.Id.top);
            EquallySpacedGrid bottomView = row.FindViewById<EquallySpacedGrid>(Resource.Id.bottom);
            List<View> topChildren = new List<View>();
            List<View> bottomChildren = new List<View>();
            // A server with fewer than MaxZones zones shows the missing ones as None.
            for (int i = 0; i < data.ElementAt(position).MaxZones; i++)
            {
                // The color is passed to each new TextView because ChangeTextColor below runs
                // before these views are added to the grids, so it does not reach them.
                Android.Graphics.Color color = position == _current ? activity.Resources.GetColor(Resource.Color.text_selected_background) : activity.Resources.GetColor(Resource.Color.text_main);
                // ElementAtOrDefault gives the default for indices past the last zone. For
                // example, MaxZones 4 with two zones gives displays for zone 1, zone 2 and two
                // defaults.
                bottomChildren.Add(ViewUtils.GenerateTextView(activity, ZoneUtil.GetDisplay(data.ElementAt(position).GetZones().ElementAtOrDefault(i)), color));
                // The top line numbers the zones from 1, for example 1 2 3 4.
                topChildren.Add(ViewUtils.GenerateTextView(activity, (i+1).ToString(), color));
            }

            // A recycled row may come from the selected one, so other rows get their background
            // and text color reset.
            if (position == _current)
            {
                row.SetBackgroundResource(Resource.Drawable.text_selected_background);
                ViewUtils.ChangeTextColor((ViewGroup) row, Application.Context.Resources.GetColor(Resource.Color.text_selected_background));
            }
            else
            {
                // Resource 0 clears the background.
                row.SetBackgroundResource(0);
                ViewUtils.ChangeTextColor((ViewGroup) row, Application.Context.Resources.GetColor(Resource.Color.text_main));
            }

            topView.Initialize(topChildren);
            bottomView.Initialize(bottomChildren);

            return row;
        }

        #endregion
    }
}
