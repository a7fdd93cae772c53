/*
 * Fills list rows with three text columns from a list of IThreeColumnData, one row per item. Rows
 * are reused when Android passes back a convertView; otherwise one of two row layouts is inflated,
 * chosen by endWeighted. The row at the optional current position gets the main theme color behind
 * white text, and every other row gets white behind black text. GetItem and GetItemId return fixed
 * values, so callers must read items from their own list by position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Quadarix.Mobile.ViewModels;
using Java.Lang;

namespace Quadarix.Mobile.AndroidApp
{
    public class ThreeColumnListAdapter : BaseAdapter
    {
        /// <summary>
        /// The list is only assigned, not copied, so Count and GetView read whatever the caller's
        /// list holds at the time.
        /// </summary>
        private readonly List<IThreeColumnData> data;
        private readonly Activity activity;
        /// <summary>
        /// Picks the row layout; it takes effect only when a new row is inflated.
        /// </summary>
        private bool endWeighted;
        /// <summary>
        /// The row to highlight; null highlights none.
        /// </summary>
        private int? _currentPosition;

        public ThreeColumnListAdapter(Activity activity, List<IThreeColumnData> data, bool endWeighted = false, int? currentPosition = null)
        {
            this.data = data;
            this.activity = activity;
            this.endWeighted = endWeighted;
            _currentPosition = currentPosition;
        }

        public override int Count
        {
            get { return data.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View convertView,
            ViewGroup parent)
        {
            // A new row is inflated only when there is no view to reuse; since endWeighted is
            // fixed for each adapter, reused rows already have the right layout.
            var view = convertView
                       ??
                       activity.LayoutInflater.Inflate(
                           endWeighted ? Resource.Layout.ThreeColumnRowLargeEnd : Resource.Layout.ThreeColumnRow,
                           parent, false);
            var item = data[position];

            view.FindViewById<TextView>(Resource.Id.txtLeft).Text = item.Left;
            view.FindViewById<TextView>(Resource.Id.txtMiddle).Text = item.Middle;
            view.FindViewById<TextView>(Resource.Id.txtRight).Text = item.Right;

            // The background and text color are set on every call, because a reused row may have
            // been the highlighted one before.
            view.SetBackgroundResource(_currentPosition.HasValue && position == _currentPosition.Value
                ? Resource.Color.theme_material_main_color
                : Resource.Color.theme_white);

            // For example, with currentPosition 2, row 2 gets white text on the main color, and
            // rows 0, 1 and 3 get black text on white.
            var color = _currentPosition.HasValue && position == _currentPosition.Value
                    ? Application.Context.Resources.GetColor(Resource.Color.theme_white)
                    : Application.Context.Resources.GetColor(Resource.Color.theme_black);

            view.FindViewById<TextView>(Resource.Id.txtLeft).SetTextColor(color);
            view.FindViewById<TextView>(Resource.Id.txtMiddle).SetTextColor(color);
            view.FindViewById<TextView>(Resource.Id.txtRight).SetTextColor(color);

            return view;
        }

        
    }
}
