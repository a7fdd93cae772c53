/*
 * List adapter drawing ITwoColumnData rows as a left and a right text, highlighting one row chosen
 * at construction. Rows are read by index from the list passed in; GetItem returns null and
 * GetItemId 0 for every row, so callers work with positions.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Quadarix.Mobile.ViewModels;
namespace Quadarix.Mobile.AndroidApp
{
    public class TwoColumnEquallySpacedAdapter : BaseAdapter
    {
        Activity _activity;
        List<ITwoColumnData> _data;
        /// <summary>
        /// Fixed at construction; showing a different highlighted row needs a new adapter.
        /// </summary>
        int _currentPosition;

        public TwoColumnEquallySpacedAdapter (Activity activity, List<ITwoColumnData> data, int currentPosition)
        {
            _activity = activity;
            _currentPosition = currentPosition;
            _data = data;
        }

        protected override void Dispose (bool disposing)
        {
            base.Dispose (disposing);
            // Drops the activity reference so the adapter no longer holds the activity.
            _activity = null;
        }

        public override int Count {
            get { return _data.Count; }
        }

        public override Java.Lang.Object GetItem (int position)
        {
            return null;
        }

        public override long GetItemId (int position)
        {
            return 0;
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled row when given; otherwise inflates the twocolumn layout without
            // attaching it, leaving that to the list.
            View v = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.twocolumn, parent, false);

            var data = _data[position];

            var txtLft = v.FindViewById<TextView>(Resource.Id.textviewleft);
            var txtRt = v.FindViewById<TextView>(Resource.Id.textviewright);
            txtRt.Text = data.Right;
            txtLft.Text = data.Left;
            // Set every time so a recycled row loses an old highlight.
            v.SetBackgroundResource (position == _currentPosition ? Resource.Drawable.click_blue : Resource.Drawable.click_selector);

            return v;
        }
    }
}
