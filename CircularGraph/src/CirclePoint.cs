/*
 * A child view whose look comes from a background drawable and which is addressed by its centre.
 * SetPosition moves the top-left corner back by half the view's size, and the overridden GetX and
 * GetY add that half back, so the two round-trip. The pulsating methods only swap between the
 * normal and selected drawables.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace CircularGraph
{
    public class CirclePoint : View
    {
        private Animation _animation;

        public CirclePoint(Context context) : base(context)
        {
            Initialize();
        }

        public CirclePoint(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CirclePoint(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetBackgroundResource(Resource.Drawable.circle_point);
        }

        public void SetPosition(float x, float y)
        {
            // With a 36-pixel view, SetPosition(100, 50) puts the corner at 82, 32. Before layout
            // Width and Height are zero, so there is no shift.
            SetX(x - Width / 2f);
            SetY(y - Height / 2f);
        }

        public override float GetX()
        {
            return base.GetX() + Width / 2f;
        }

        public override float GetY()
        {
            return base.GetY() + Height / 2f;
        }

        public void StartPulsating()
        {
            SetBackgroundResource(Resource.Drawable.circle_point_selected);
        }

        public void StopPulsating()
        {
            SetBackgroundResource(Resource.Drawable.circle_point);
        }
    }
}
