/*
 * Lays out a horizontal row of views that share its width equally. The constructors fix the
 * orientation. Initialize(views) then appends each view with zero width and weight 1, so n views
 * each get 1/n of the width; for example, four views get a quarter each.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Quadarix.Mobile.AndroidApp
{
    public class EquallySpacedGrid : LinearLayout
    {
        public EquallySpacedGrid(Context context) : base(context)
        {
            Initialize();
        }

        public EquallySpacedGrid(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EquallySpacedGrid(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Android.Widget.Orientation.Horizontal;
        }

        /// <summary>
        /// Number of columns is derived from number of items
        /// </summary>
        public void Initialize(IList<View> views)
        {
            // Views are appended after any existing children, and nothing is removed first.
            for (int i = 0; i < views.Count; i++)
            {
                views.ElementAt(i).LayoutParameters = new LayoutParams(0, LayoutParams.WrapContent, 1); 
                AddView(views.ElementAt(i));
            }
        }
    }

    
}
