/*
 * A custom view that draws a horizontal bar: a stroked outline with a filled rectangle inside
 * whose width is proportional to a level scaled against MAX of 100. SetBatteryLevel stores the
 * level and invalidates the view. OnDraw then computes the bar's bounds once from the view's size,
 * draws the outline and draws the fill over it.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Android.Runtime;

namespace Quadarix.Mobile.AndroidApp
{
    public class FillableBar : LinearLayout
    {
        private static readonly float LEFTPADDING = 0; // use to add padding to left
        private static readonly float RIGHTPADDING = 0;// use to add padding to the right
        private static readonly float VERTICALPADDING = .05f;// EX: .25f = 25% of the view
        private static readonly int BatteryOutlineStrokeWidth = 6;
        private int batteryWidth;
        private int startX, startY, stopX, stopY;
        private bool _set;
        private int _currentLevel;
        /// <summary>
        /// Static, so every bar shares the colors last loaded by any instance's Initialize.
        /// </summary>
        static Color FillColor;
        static Color BorderColor;
        private const int MAX = 100;

        public FillableBar(Context context) : base(context)
        {
            Initialize();
        }

        public FillableBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public FillableBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // LinearLayout skips OnDraw by default, and turning that off makes OnDraw run.
            SetWillNotDraw(false);
            SetBackgroundColor(Color.Transparent);

            FillColor = Context.Resources.GetColor(Resource.Color.fillablebarfill);
            BorderColor = Context.Resources.GetColor(Resource.Color.fillablebarborder);
        }

        public void SetDimensions()
        {
            // The bounds are computed only once, from the size at the first draw, so a later
            // resize keeps the old bounds.
            if (_set)
            {
                return;
            }

            startX = Calc(Width * LEFTPADDING);
            // With a height of 100, a VERTICALPADDING of .05 gives a startY of 5 and a stopY of
            // 95.
            startY = Calc(Height * VERTICALPADDING);
            stopX = Calc(Width - Width * RIGHTPADDING);
            stopY = Calc(Height - Height * VERTICALPADDING);
            batteryWidth = stopX - startX;

            _set = true;
        }

        private int Calc(float val)
        {
            return (int)val;
        }

        protected override void OnDraw(Canvas canvas)
        {
            SetDimensions();

            DrawBatteryOutline(canvas);
            DrawLevel(canvas);
        }

        public void SetBatteryLevel(int outOfScale)
        {
            _currentLevel = outOfScale;
            Invalidate();
        }

        private void DrawLevel(Canvas canvas)
        {
            // Example: a batteryWidth of 200 and a level of 40 give 80 pixels, so the fill runs
            // from startX + 6 to startX + 74.
            var batteryLevel = batteryWidth / (float)MAX * _currentLevel;

            using (var fillPaint = GeneratePaint(Paint.Style.Fill, FillColor))
            {
                // The fill is inset by the stroke width on every side so it sits inside the
                // outline; a level too small for the inset keeps the right edge at the left edge.
                canvas.DrawRect(
                    startX + BatteryOutlineStrokeWidth,
                    startY + BatteryOutlineStrokeWidth,
                    startX + System.Math.Max(batteryLevel - BatteryOutlineStrokeWidth, BatteryOutlineStrokeWidth),
                    stopY - BatteryOutlineStrokeWidth,
                    fillPaint);
            }
        }

        private void DrawBatteryOutline(Canvas canvas)
        {
            using (var strokePaint = GeneratePaint(Paint.Style.Stroke, BorderColor))
            {
                canvas.DrawRect(startX, startY, stopX, stopY, strokePaint);
            }
        }

        Paint GeneratePaint(Paint.Style style, Color color)
        {
            var paint = new Paint();
            // One paint setup serves both the outline and the fill, and StrokeWidth only affects
            // the stroked outline.
            paint.SetStyle(style);
            paint.Color = color;
            paint.StrokeWidth = BatteryOutlineStrokeWidth;
            return paint;
        }
    }
}
