/*
 * Fills four-column text rows from IFourColumnData items, one row per item, copying First through
 * Fourth into the four TextViews of row_four_column_text. A recycled row from convertView is
 * reused and all four texts are overwritten, so no text from an earlier item stays. GetItem and
 * GetItemId return placeholders, so callers must look items up in their own list by position.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Quadarix.Mobile.ViewModels;
using Object = Java.Lang.Object;

namespace Quadarix.Mobile.AndroidApp
{
    public class FourColumnTextAdapter : BaseAdapter
    {
        List<IFourColumnData> data;
        Activity activity;

        public FourColumnTextAdapter(Activity activity, List<IFourColumnData> data)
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
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Inflating with attachToRoot false leaves it to the ListView to attach the row.
            View row = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.row_four_column_text, parent, false);
            IFourColumnData item = data[position];
            row.FindViewById<TextView>(Resource.Id.first).Text = item.First;
            row.FindViewById<TextView>(Resource.Id.second).Text = item.Second;
            row.FindViewById<TextView>(Resource.Id.three).Text = item.Third;
            row.FindViewById<TextView>(Resource.Id.four).Text = item.Fourth;
            return row;
        }

        #endregion
    }
}
