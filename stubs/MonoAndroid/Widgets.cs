// Stand-in for Android.Widget: widgets hold text, checked state, selection and adapter; lists
// build their rows through the adapter when shown or clicked; Toast prints its text.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using MonoAndroid;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        string _text;

        /// <summary>
        /// The duration is ignored in this stub.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast { _text = context.GetString(resId) };

        /// <summary>
        /// Prints the text instead of showing a popup as Android does.
        /// </summary>
        public void Show() => Device.Print("toast: " + _text);
    }

    public class TextView : View
    {
        string _text = "";

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public GravityFlags Gravity { get; set; }

        public void SetText(int resid) => Text = Context.GetString(resid);

        /// <summary>
        /// Text color and size are ignored in this stub, unlike Android, which restyles the text.
        /// </summary>
        public void SetTextColor(Color color) { }

        public void SetTextSize(ComplexUnitType unit, float size) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public Android.Text.InputTypes InputType { get; set; } = Android.Text.InputTypes.ClassText;

        /// <summary>
        /// Does nothing here; Android moves the cursor and throws for an index outside the text.
        /// </summary>
        public void SetSelection(int index) { }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }

        bool _checked;

        public CompoundButton(Context context) : base(context) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>A radio button checked inside a group unchecks the others.</summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                var group = this is RadioButton && value ? Group : null;
                if (group != null)
                    group.Check(Id);
                else
                    SetChecked(value);
            }
        }

        RadioGroup Group
        {
            get
            {
                for (var parent = Parent; parent != null; parent = parent.Parent)
                    if (parent is RadioGroup group)
                        return group;
                return null;
            }
        }

        internal void SetChecked(bool value)
        {
            if (_checked == value)
                return;
            _checked = value;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
        }

        internal override void PerformClick()
        {
            Checked = this is RadioButton || !Checked;
            base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>
        /// Neither image setter does anything in this stub; Android shows the given image.
        /// </summary>
        public void SetImageDrawable(Drawable drawable) { }

        public void SetImageResource(int resId) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            /// <summary>
            /// The weight is dropped in this stub; Android uses it to share spare space among
            /// children.
            /// </summary>
            public LayoutParams(int width, int height, float weight) : base(width, height) { }

            public GravityFlags Gravity { get; set; }
        }

        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        /// <summary>
        /// Only stored: children are placed by their margins alone, not in a row or column as on
        /// Android.
        /// </summary>
        public Orientation Orientation { get; set; }
    }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        public RelativeLayout(Context context) : base(context) { }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
    }

    public class RadioGroup : LinearLayout
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }

        public RadioGroup(Context context) : base(context) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId => Tree().OfType<RadioButton>().FirstOrDefault(r => r.Checked)?.Id ?? -1;

        public void Check(int id)
        {
            if (id != -1 && id == CheckedRadioButtonId)
                return;
            foreach (var radio in Tree().OfType<RadioButton>().ToList())
                radio.SetChecked(radio.Id == id);
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }
    }

    public interface IAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>Rows are built anew whenever they are shown, so there is nothing to update.</summary>
        public void NotifyDataSetChanged() { }
    }

    /// <summary>
    /// Shows each item's text in the row layout's text1 (or the row itself when a TextView).
    /// </summary>
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context _context;
        readonly int _resource;
        readonly List<object> _items;

        internal ArrayAdapter(Context context, int resource, IEnumerable<object> items)
        {
            _context = context;
            _resource = resource;
            _items = items.ToList();
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) => new ArrayAdapter(context, textViewResId, context.Resources.GetStringArray(textArrayResId));

        /// <summary>
        /// Ignored here; Android builds drop-down rows from this layout.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }

        public override int Count => _items.Count;

        /// <summary>
        /// Gives the item's text, where Android's ArrayAdapter gives the item itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => _items[position]?.ToString();

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? new LayoutInflater(_context).Inflate(_resource, parent, false);
            (view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1)).Text = _items[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects.Cast<object>()) { }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects.Cast<object>()) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : ItemClickEventArgs
        {
            public ItemLongClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public int SelectedItemPosition { get; internal set; } = -1;

        internal abstract IAdapter Rows { get; }

        /// <summary>The user taps (or long-presses) row position.</summary>
        internal void PerformItemClick(int position, bool longClick)
        {
            var row = Rows.GetView(position, null, this);
            var id = Rows.GetItemId(position);
            if (longClick)
                ItemLongClick?.Invoke(this, new ItemLongClickEventArgs(this, row, position, id));
            else
                ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, id));
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }

        internal override IAdapter Rows => Adapter;

        public void SetSelection(int position) => SelectedItemPosition = position;
    }

    public abstract class AbsSpinner : AdapterView
    {
        ISpinnerAdapter _adapter;

        protected AbsSpinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
            }
        }

        internal override IAdapter Rows => Adapter;

        public void SetSelection(int position) => SelectedItemPosition = position;
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
    }
}
