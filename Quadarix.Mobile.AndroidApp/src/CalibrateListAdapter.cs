/*
 * Binds a list of ZonePoint values to calibration rows, one row per point. Each row shows the id
 * as text and psi, inches and elevation in editable fields. Rows are recycled through convertView
 * and every field is rewritten on each bind. The adapter only writes into the fields and reads
 * nothing back from them.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Quadarix.Mobile.ViewModels;
using Object = Java.Lang.Object;

namespace Quadarix.Mobile.AndroidApp
{
    public class CalibrateListAdapter : BaseAdapter
    {
        List<ZonePoint> data;
        Activity activity;

        public CalibrateListAdapter(Activity activity, List<ZonePoint> data)
        {
            this.data = data;
            this.activity = activity;
        }

        #region implemented abstract members of BaseAdapter

        public override int Count
        {
            get { return data.Count; }
        }

        public override Object GetItem(int position)
        {
            // Items are not exposed through the adapter, and GetView reads the list directly by
            // position.
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.row_item_calibrate, parent, false);
            ZonePoint item = data[position];
            row.FindViewById<TextView>(Resource.Id.first).Text = item.Id.ToString();
            row.FindViewById<EditText>(Resource.Id.second).Text = item.Psi.ToString();
            row.FindViewById<EditText>(Resource.Id.three).Text = item.Inches.ToString();
            row.FindViewById<EditText>(Resource.Id.four).Text = item.Elevation.ToString();
            return row;
        }

        #endregion
    }
}
