/*
 * Draws a grid whose horizontal axis spans a 120-degree window centred on _currentCenter, and
 * keeps a CirclePoint marker at degree 240 on the vertical middle. The marker is detached while
 * 240 is outside the window. Each draw fixes the touch bounds once, draws both axes, then places
 * the marker. Touches near the marker drag it, and other horizontal swipes shift _currentCenter
 * and trigger a redraw.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace CircularGraph
{
    public class CircularGraphView : RelativeLayout, View.IOnTouchListener
    {
        /// <summary>
        /// Degree shown at the horizontal middle. The labels and the marker position all derive
        /// from it, and it is never wrapped.
        /// </summary>
        private int _currentCenter = 240;
        private const int MAX_DEGREE = 360;
        private const int DEGREE_WIDTH = 120;

        private IGraphPoint[] _points;
        private int _circleSize;
        private const int MAX_HEIGHT = 40;
        private const int PADDING = 2;
        private int _textSize;
        private CirclePoint _currentPoint;

        private Paint _textPaint;

        /// <summary>
        /// Touch bounds in pixels, set on the first draw. Until then all are zero, so no touch
        /// counts as in bounds.
        /// </summary>
        float MinX;
        float MinY;
        float MaxX;
        float MaxY;
        bool _dimensionsSet;

        float _currentX;

        public CircularGraphView(Context context) : base(context)
        {
            Initialize();
        }

        public CircularGraphView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CircularGraphView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // ViewGroups skip OnDraw unless this is cleared, and all grid drawing happens there.
            SetWillNotDraw(false);

            _textSize = Resources.GetDimensionPixelSize(Resource.Dimension.graph_font_size);
            // Shared by the labels and the grid lines, so StrokeWidth sets the line thickness.
            _textPaint = new Paint
            {
                Color = Color.Black,
                TextSize = _textSize,
                StrokeWidth = 3
            };

            _circleSize = 36;

            this.SetOnTouchListener(this);

            _currentPoint = new CirclePoint(Context);
            var layoutParams = new RelativeLayout.LayoutParams(_circleSize, _circleSize);
            layoutParams.LeftMargin = 50;
            layoutParams.TopMargin = 100;

            _currentPoint.LayoutParameters = layoutParams;
            AddView(_currentPoint);

            _currentPoint.StartPulsating();
        }

        private void SetAcceptableDimensions()
        {
            // Width and Height are zero before layout, so this runs once on the first draw and
            // later resizes keep the old bounds. A 36-pixel marker puts each bound 20 pixels from
            // its edge.
            if (!_dimensionsSet)
            {
                var offsetX = _circleSize / 2;
                var offsetY = _circleSize / 2;

                MinX = offsetX + PADDING;
                MaxX = Width - offsetX - PADDING;
                MinY = offsetY + PADDING;
                MaxY = Height - offsetY - PADDING;
                _dimensionsSet = true;
            }
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if(e.Action == MotionEventActions.Move || e.Action == MotionEventActions.Down)
            {
                // The marker follows the finger only inside the bounds and within one marker size
                // of its centre on both axes.
                if(IsInBounds(e.GetX(), e.GetY()) && IsCloseToCurrent(e.GetX(), e.GetY()))
                {
                    _currentPoint.SetPosition(e.GetX(), e.GetY());
                }
                else
                {
                    if(e.Action == MotionEventActions.Down)
                    {
                        _currentX = e.GetX();
                    }
                    else
                    {
                        var deltaX = _currentX - e.GetX();
                        // Returning without resetting _currentX lets small moves add up until
                        // their total reaches 50 pixels.
                        if(Math.Abs(deltaX) < 50f) return true;

                        Toast.MakeText(Context, "DeltaX: " + deltaX, ToastLength.Short).Show();
                        _currentX = e.GetX();
                        // Moving left gives a positive delta and raises the centre. On a
                        // 1080-pixel view a 270-pixel step is 270 / 1080 * 120 = 30 degrees, so
                        // 240 becomes 270.
                        var degreeChange = deltaX / Width * DEGREE_WIDTH;
                        _currentCenter = (int)Math.Round(_currentCenter + degreeChange);
                        Invalidate();
                    }
                }
            }

            return true;
        }

        private bool IsCloseToCurrent(float x, float y)
        {
            return System.Math.Abs(_currentPoint.GetX() - x) < _circleSize && System.Math.Abs(_currentPoint.GetY() - y) < _circleSize;
        }

        private bool IsInBounds(float x, float y)
        {
            if(x > MinX && x < MaxX && y > MinY && y < MaxY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// None of the setters invalidates the view, so new values show on the next draw.
        /// </summary>
        public void Initialize(IGraphPoint[] points, int center)
        {
            _points = points;
            _currentCenter = center;
        }

        public void UpdateCenter(int center)
        {
            _currentCenter = center;
        }

        public void UpdatePoints(IGraphPoint[] points)
        {
            _points = points;
        }

        private void DrawXAxis(Canvas canvas)
        {
            // Five lines run from the bottom, labelled 0, to the top, labelled 40. With Height 400
            // and a 30-pixel font, i = 4 lands at y 398 and i = 0 at y 30.
            var incremental = Height / 4;

            for (int i = 4; i >= 0; i--)
            {
                var yPoint = incremental * i;

                // adjust y position so text can fit; the top line goes one text height down so its
                // label stays on the view
                yPoint = Math.Max(yPoint - 2, _textSize);

                canvas.DrawText((-i * 10 + MAX_HEIGHT).ToString(), 2, yPoint, _textPaint);

                canvas.DrawLine(0, yPoint, Width, yPoint, _textPaint);
            }
        }

        private void DrawYAxis(Canvas canvas)
        {
            // A quarter of the width is 30 degrees of the window, so the three lines mark centre -
            // 30, centre and centre + 30.
            var padding = Width / 4;

            var leftX = padding;
            var middleX = Width / 2;
            var rightX = padding * 3;

            canvas.DrawLine(padding, 0, padding, Height, _textPaint);
            canvas.DrawLine(rightX, 0, rightX, Height, _textPaint);
            canvas.DrawLine(middleX, 0, middleX, Height, _textPaint);

            var leftText = (_currentCenter - 30).ToString();
            var centerText = _currentCenter.ToString();
            var rightText = (_currentCenter + 30).ToString();

            var bounds = new Rect();

            // Each label is measured and shifted left by half its width so it is centred on its
            // line.
            _textPaint.GetTextBounds(leftText, 0, leftText.Length, bounds);
            canvas.DrawText(leftText, leftX - bounds.Width() / 2, Height - PADDING, _textPaint);

            _textPaint.GetTextBounds(centerText, 0, centerText.Length, bounds);
            canvas.DrawText(centerText, middleX - bounds.Width() / 2, Height - PADDING, _textPaint);

            _textPaint.GetTextBounds(rightText, 0, rightText.Length, bounds);
            canvas.DrawText(rightText, rightX - bounds.Width() / 2, Height - PADDING, _textPaint);
        }

        private void PlacePoints()
        {
            // With centre 270 the window is 210 to 330, so 240 maps to a quarter of the width.
            // Half the marker size is then subtracted to get the margins.
            var left = _currentCenter - DEGREE_WIDTH / 2;
            var right = _currentCenter + DEGREE_WIDTH / 2;

            // 240 must lie within centre ±60 for the marker to be shown. Otherwise the marker is
            // detached from the view until 240 is back in range.
            if(left > 240 || right < 240)
            {
                RemoveView(_currentPoint);
                return;
            }
            if(_currentPoint.Parent == null) AddView(_currentPoint);

            var currentX = CalculateX(240, left, right);
            var currentY = Height / 2;
            currentX = currentX - (_circleSize / 2);
            currentY = currentY - (_circleSize / 2);
            var layoutParams = new RelativeLayout.LayoutParams(_circleSize, _circleSize);
            layoutParams.LeftMargin = currentX;
            layoutParams.TopMargin = currentY;

            _currentPoint.LayoutParameters = layoutParams;
        }

        private int CalculateX(int degree, int left, int right)
        {
            // Without the float cast, integer division would give zero for every degree in the
            // window except the right edge.
            return (int)(((float)(degree - left) / (right - left)) * Width);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            SetAcceptableDimensions();
            DrawXAxis(canvas);
            DrawYAxis(canvas);
            PlacePoints();
        }
    }
}
