/*
 * Draws a sprinkler zone as a circle diagram: a center dot, one dot per ZonePoint and a line from
 * the center to the current point. The radius and all positions come from Width and Height at the
 * time Init runs. Each point's angle is scaled onto a full circle with 0 at the top, and its
 * distance from the center is Inches as a fraction of MaxDistance. The dots are child views placed
 * by margins, while the line is painted in OnDraw once a model with a current point is set.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    public class ZoneSprinklerGraph : RelativeLayout
    {
        private ZoneViewModel _model; 
        /// <summary>
        /// Gap in pixels between the outer circle and the view edge.
        /// </summary>
        const int PADDING = 20;
        /// <summary>
        /// -1 until Init, then Height/2 - PADDING, so the circle fits the height only. For example,
        /// Height 440 gives 200.
        /// </summary>
        private int RADIUS = -1;
        private Paint _paint;

        /// <summary>
        /// Point in circle...if this value changes then update Drawable for temp image
        /// </summary>
        private int _mainCircle = 18, _pointCircle = 12; 

        public ZoneSprinklerGraph(Context context) : base(context)
        {
            Initialize();
        }

        public ZoneSprinklerGraph(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ZoneSprinklerGraph(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetBackgroundColor(Color.White);
            // A ViewGroup skips OnDraw unless this is cleared, and the spray line is drawn there.
            SetWillNotDraw(false);
        }

        /// <summary>
        /// Needs to be call once and after the layout has been drawn
        /// </summary>
        private void InitRadius()
        {
            RADIUS = (Height/2) - PADDING;
        }

        public void ClearData()
        {
            _model = null;
            // Removes every dot, including the center one. Invalidate then lets OnDraw see the
            // null model and skip the line.
            RemoveAllViews();
            Invalidate();
        }

        public void Init(ZoneViewModel model)
        {
            _model = model;
            InitRadius();
            // Dots from an earlier Init are removed so repeated calls do not stack them.
            RemoveAllViews();

            _paint = new Paint();
            _paint.Color = Color.Blue;
            _paint.StrokeWidth = 5;
            _paint.AntiAlias = true;

            // The center dot is placed even when the model is null.
            PlaceDot(Width/2, Height/2, true, false);// Place in center

            if (_model == null)
            {
                return;
            }

            Invalidate();

            // Without points or a current point, only the center dot is shown.
            if (_model.Points == null || _model.Points.Count == 0 || _model.CurrentZonePoint == null)
            {
                return;
            }

            int index = 0;
            foreach (ZonePoint point in _model.Points)
            {
                double x = CalcX(point), y = CalcY(point);
               CalcDistance(ref x, ref y, point);
                // A point is selected when its Angle equals the current point's Angle, so every
                // point sharing that angle is highlighted.
                PlaceDot((int) x, (int) y, false, (point.Angle == _model.CurrentZonePoint.Angle));
                index++;
            }
        }

        private int GetCenterX()
        {
            return Width/2;
        }

        private  int GetCenterY()
        {
            return Height / 2;
        }

        /// <summary>
        /// Calculate distance from center
        /// </summary>
        private void CalcDistance(ref double X, ref double Y, ZonePoint point)
        {
            int centerX = GetCenterX();
            int centerY = GetCenterY();
            double deltaX = X - centerX;
            double deltaY = Y - centerY;
            // For example, Inches 15 with MaxDistance 20 gives 0.75, so the point sits three
            // quarters of the way out from the center.
            float percent = (float) point.Inches/(float) _model.MaxDistance;
            deltaX = deltaX*percent;
            deltaY = deltaY*percent;
            X = centerX + deltaX;
            Y = centerY + deltaY;
        }

        /// <summary>
        /// http://www.mathopenref.com/coordparamcircle.html
        /// </summary>
        private double CalcX(ZonePoint point)
        {
            return (Width/2) + RADIUS*(System.Math.Cos(ConvertToRadians(point.Angle)));
        }

        /// <summary>
        /// http://www.mathopenref.com/coordparamcircle.html
        /// </summary>
        private double CalcY(ZonePoint point)
        {
            return (Height/2) + RADIUS*(System.Math.Sin(ConvertToRadians(point.Angle)));
        }

        /// <summary>
        /// Adjust for SpriknlerAngle which is frame of reference differs from cartesian
        /// </summary>
        private double ConvertToRadians(int angle)
        {
            // Subtracting 90 degrees puts 0 at the top, and angles grow clockwise because screen y
            // points down.
            return (System.Math.PI/180)*(ConvertToSprinklerScale(angle) - 90);
        }

        private int ConvertToSprinklerScale(int anglePoint)
        {
            // For example, MaxAngle 100 and anglePoint 25 give 90 degrees, which ConvertToRadians
            // turns into 0 radians, the rightmost point. The int cast truncates fractional
            // degrees.
            return (int)(((float)anglePoint / (float)_model.MaxAngle)*360);
        }

        private void PlaceDot(int x, int y, bool isOrigin, bool isSelected)
        {
            int circleRadius = isOrigin ? _mainCircle : _pointCircle;
            // Shifts by half the size so the dot's center, not its corner, lands on (x, y). For
            // example, a 12 px dot at (100, 50) gets margins (94, 44).
            x -= circleRadius/2;
            y -= circleRadius/2;
            CircularGraph.CirclePoint point = new CircularGraph.CirclePoint(Context);
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(circleRadius, circleRadius);
            if (isSelected)
            {
                point.SetBackgroundResource(Resource.Drawable.circle_selected_point);
            }
            else if (!isOrigin)
            {
                point.SetBackgroundResource(Resource.Drawable.circle_unselected_point);
            }
            layoutParams.LeftMargin = x;
            layoutParams.TopMargin = y;
            point.LayoutParameters = layoutParams;
            AddView(point);
        }

        private void DrawSprinklerSpray(Canvas canvas)
        {
            // Follows the same path as the dots, so the line ends at the center of the current
            // point's dot.
            double x = CalcX(_model.CurrentZonePoint), y = CalcY(_model.CurrentZonePoint);
            CalcDistance(ref x, ref y, _model.CurrentZonePoint);
            int centerX = GetCenterX(), centerY = GetCenterY();
            canvas.DrawLine(centerX, centerY, (float) x, (float) y, _paint);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            if (!IsReadyToDraw())
            {
                return;
            }

            // Draw spray
            DrawSprinklerSpray(canvas);
        }

        /// <summary>
        /// User may have rotated device before layout was drawn
        /// </summary>
        private bool IsReadyToDraw()
        {
            return _model != null && _model.CurrentZonePoint != null && GetCenterX() > 0;
        }
    }
}
