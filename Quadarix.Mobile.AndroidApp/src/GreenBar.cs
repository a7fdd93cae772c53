/*
 * Builds a composite view with a fill bar, a title and a row of twelve scale labels. Construction
 * inflates green_bar into this layout, looks up the bar, the title and the labels, and blanks the
 * labels. Init then sets the fill level, writes the title and relabels the scale. The gallons
 * scale uses nine labels, 1k to 9k, and the hours scale uses eleven, 2h to 22h. Init can be called
 * again on the same instance to switch between the two scales.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Quadarix.Mobile.AndroidApp
{
    public class GreenBar : RelativeLayout
    {
        private int _value;
        private FillableBar _fillableBar;
        LinearLayout _textContainer;
        TextView _title;
        TextView[] _labels;
        /// <summary>
        /// Label ids in scale order. Init addresses the labels by index 0 to 11, so this order and
        /// length must match the layout.
        /// </summary>
        static readonly int[] LABEL_RESOURCES = new int[]
           {
               Resource.Id.first, Resource.Id.second, Resource.Id.three, Resource.Id.four, Resource.Id.five, Resource.Id.six, Resource.Id.seven, Resource.Id.eight,
               Resource.Id.nine, Resource.Id.ten, Resource.Id.eleven, Resource.Id.twelve
           };

        public GreenBar(Context context) : base(context)
        {
            Initialize();
        }

        public GreenBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public GreenBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Inflating with this as root adds the layout's views as children, so the FindViewById
            // calls below can find them.
            Android.Views.View.Inflate(Context, Resource.Layout.green_bar, this);
            _fillableBar = FindViewById<FillableBar>(Resource.Id.fillablebar);
            _textContainer = FindViewById<LinearLayout>(Resource.Id.container);
            _title = FindViewById<TextView>(Resource.Id.title);
           

            // Set labels
            _labels = new TextView[LABEL_RESOURCES.Length];
            for (int i = 0; i < LABEL_RESOURCES.Length; i++)
            {
                _labels[i] = FindViewById<TextView>(LABEL_RESOURCES[i]);
                _labels[i].Text = "";
                _labels[i].SetTextSize(ComplexUnitType.Dip, 15);
            }
        }

        public void Init(int titleResource, int percentage, string title, bool isGallonsUsed)
        {
            _value = percentage;
            // percentage is passed straight to SetBatteryLevel, with no range check here.
            _fillableBar.SetBatteryLevel(percentage);
            // For example, resource text "Used" and title "40%" give "Used: 40%".
            _title.Text = Context.GetString(titleResource) + ": " + title;

            if (isGallonsUsed)
            {
                // The gallons scale uses only the first nine labels, so the last three are hidden.
                _labels[11].Visibility = _labels[10].Visibility = _labels[9].Visibility = ViewStates.Gone;
                _labels[0].Text = "1k";
                _labels[1].Text = "2k";
                _labels[2].Text = "3k";
                _labels[3].Text = "4k";
                _labels[4].Text = "5k";
                _labels[5].Text = "6k";
                _labels[6].Text = "7k";
                _labels[7].Text = "8k";
                _labels[8].Text = "9k";
                return;
            }

            _labels[0].Text = "2h";
            _labels[1].Text = "4h";
            _labels[2].Text = "6h";
            _labels[3].Text = "8h";
            _labels[4].Text = "10h";
            _labels[5].Text = "12h";
            _labels[6].Text = "14h";
            _labels[7].Text = "16h";
            _labels[8].Text = "18h";
            // Hours mode uses eleven labels at 2h steps, 2h to 22h, and hides only the twelfth.
            // Labels hidden by an earlier gallons call are shown again.
            _labels[11].Visibility = ViewStates.Gone;
            _labels[10].Visibility = _labels[9].Visibility = ViewStates.Visible;
            _labels[10].Text = "22h";
            _labels[9].Text = "20h";
        }

        private TextView GenerateTextView(string text)
        {
            // Zero width with weight 1 gives the view an equal share of a horizontal LinearLayout,
            // centered in its slot.
            TextView view = new TextView(Context) {Text = text};
            LinearLayout.LayoutParams parameters = new LinearLayout.LayoutParams(0, LayoutParams.WrapContent, 1);
            parameters.Gravity = Android.Views.GravityFlags.Center;
            view.LayoutParameters = parameters;
            return view;
        }
    }
}
