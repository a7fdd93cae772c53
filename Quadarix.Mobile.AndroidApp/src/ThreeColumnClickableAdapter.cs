using Android.Content;
using Android.Util;
using Android.Views;
using System;
using System.Collections.Generic;
using Android.Widget;
using Quadarix.Mobile.ViewModels;
using Newtonsoft.Json;
using Android.App;

namespace Quadarix.Mobile.AndroidApp
{
	/// <summary>
	/// List adapter with three tappable columns per row that reports row and column through
	/// ColumnSelected.
	/// </summary>
	public class ThreeColumnClickableAdapter : BaseAdapter
	{
		private const int HIGHLIGHT_COLOR = Resource.Color.table_highlight;
		private List<IThreeColumnData> data;
		private Activity activity;
		private int? _row;
		private int? _col;
		static int[] columns = new int[] { Resource.Id.left, Resource.Id.middle, Resource.Id.right };
	    public ThreeColumnClickableAdapter(Activity activity,
			List<IThreeColumnData> data,
			int? row,
			int? col)
		{
			this.data = data;
			this.activity = activity;
			_row = row;
			_col = col;
		}

		public event EventHandler<Core.TableClickEventArgs> ColumnSelected;

		public override int Count
		{
			get { return data.Count; }
		}

		public override Java.Lang.Object GetItem(int position)
		{
			// Items and ids are not exposed; rows are read straight from data by position.
			return null;
		}

		public override long GetItemId(int position)
		{
			return 0;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.row_3_col_clickable_list, parent, false);

			var item = data[position];
			var middleView = view.FindViewById<TextView>(Resource.Id.middle);
			var rightView = view.FindViewById<TextView>(Resource.Id.right);
			var leftView = view.FindViewById<TextView>(Resource.Id.left);

			middleView.Text = item.Middle;
			rightView.Text = item.Right;
			leftView.Text = item.Left;

			// Each cell carries the row index as a tag, which its click handler reads.
			leftView.Tag = position.ToString ();
			middleView.Tag = position.ToString ();
			rightView.Tag = position.ToString ();
				
			// Highlighting applies only to the chosen row when a column is set; column 0 is left,
			// 1 middle, any other value right. Other rows are reset, as a recycled view may have
			// been highlighted.
			if (_row != null && _row.Value == position && _col != null) {
				if (_col.Value == 0) {
					leftView.SetBackgroundResource (HIGHLIGHT_COLOR);
					middleView.SetBackgroundResource (Resource.Color.table_no_highlight);
					rightView.SetBackgroundResource (Resource.Color.table_no_highlight);
				} else if (_col.Value == 1) {
					leftView.SetBackgroundResource (Resource.Color.table_no_highlight);
					middleView.SetBackgroundResource (HIGHLIGHT_COLOR);
					rightView.SetBackgroundResource (Resource.Color.table_no_highlight);
				} else {
					leftView.SetBackgroundResource (Resource.Color.table_no_highlight);
					middleView.SetBackgroundResource (Resource.Color.table_no_highlight);
					rightView.SetBackgroundResource (HIGHLIGHT_COLOR);
				}
			} else {
				leftView.SetBackgroundResource (Resource.Color.table_no_highlight);
				middleView.SetBackgroundResource (Resource.Color.table_no_highlight);
				rightView.SetBackgroundResource (Resource.Color.table_no_highlight);
			}

			// Handlers are added only to a newly inflated view, so a recycled view keeps one each;
			// the row comes from the cell's tag, which follows the view's current position.
			if (convertView != null)
			{
				return view;
			}

			leftView.Click += (sender, e) =>
			{
				if (ColumnSelected != null)
				{
					ColumnSelected(this, new Core.TableClickEventArgs() { Row = int.Parse (leftView.Tag.ToString ()), Column = 0 });
				}
			};

			middleView.Click += (sender, e) =>
			{
				if (ColumnSelected != null)
				{
					ColumnSelected(this, new Core.TableClickEventArgs() { Row = int.Parse (middleView.Tag.ToString ()), Column = 1 });
				}
			};

			rightView.Click += (sender, e) =>
			{
				if (ColumnSelected != null)
				{
					ColumnSelected(this, new Core.TableClickEventArgs() { Row = int.Parse (rightView.Tag.ToString ()), Column = 2 });
				}
			};
			return view;
		}
	}
}
