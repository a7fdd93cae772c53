/*
 * Binds a list of five-field rows to a list view. Each row shows the First through Fifth strings
 * of one IFiveColumnData item in five text views of one inflated row layout.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    public class FiveColumnTextAdapter : BaseAdapter
    {
        List<IFiveColumnData> data;
        Android.App.Activity activity;

        public FiveColumnTextAdapter(Android.App.Activity activity, List<IFiveColumnData> data)
        {
            this.data = data;
            this.activity = activity;
        }

        public override int Count
        {
            get { return data.Count; }
        }

        /// <summary>
        /// Returns no Java object; GetView reads items straight from the list by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused as it is, and a new row is inflated only when none is
            // given. The new row is inflated unattached, so the parent lays it out.
            View v = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.multiple_zone_row, parent, false);

            var zone = data[position];
            v.FindViewById<TextView>(Resource.Id.zoneListRowFirst).Text = zone.First;
            v.FindViewById<TextView>(Resource.Id.zoneListRowSecond).Text = zone.Second;
            v.FindViewById<TextView>(Resource.Id.zoneListRowThird).Text = zone.Third;
            v.FindViewById<TextView>(Resource.Id.zoneListRowFourth).Text = zone.Fourth;
            v.FindViewById<TextView>(Resource.Id.zoneListRowFifth).Text = zone.Fifth;

            return v;
        }
    }
}
