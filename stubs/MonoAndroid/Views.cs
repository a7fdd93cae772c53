// Stand-in for Android.Views: View and ViewGroup hold their state and raise their events when the
// host asks; layout gives each view the size its layout parameters name (the parent's for
// match_parent and wrap_content) and its margins as position; menus are plain item lists.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        Center = 17,
        Start = 8388611,
    }

    public enum SoftInput
    {
        AdjustResize = 16,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float _x, _y;

        internal MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; }

        public float GetX() => _x;

        public float GetY() => _y;
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing in this stub; on Android it sets how the window reacts when the soft
        /// keyboard shows.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        IMenuItem SetTitle(string title);
    }

    class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal string Title;

        public int ItemId { get; set; }

        public IMenuItem SetTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    public class View : Java.Lang.Object
    {
        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        internal int Left, Top;
        float _translationX, _translationY;
        internal IOnTouchListener TouchListener;
        internal bool WillNotDraw, Dirty = true;
        internal List<string> Drawn;
        internal int BackgroundResource;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context) { }

        public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

        public event EventHandler Click;

        public Context Context { get; }
        /// <summary>
        /// Starts at 0 here, while an Android view starts with NO_ID (-1), so FindViewById(0) here
        /// can match any view never given an id.
        /// </summary>
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public float Alpha { get; set; } = 1;
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public Resources Resources => Context.Resources;

        public static View Inflate(Context context, int resource, ViewGroup root) => new LayoutInflater(context).Inflate(resource, root, root != null);

        public View FindViewById(int id) => Tree().FirstOrDefault(v => v.Id == id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void SetOnTouchListener(IOnTouchListener l) => TouchListener = l;

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;

        /// <summary>
        /// Ignores the color in this stub; Android replaces the background with that color.
        /// </summary>
        public void SetBackgroundColor(Color color) { }

        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;

        /// <summary>
        /// Only sets the flag that Draw checks; Android also schedules a redraw pass itself.
        /// </summary>
        public void Invalidate() => Dirty = true;

        protected virtual void OnDraw(Canvas canvas) { }

        /// <summary>Left edge plus translation, as on Android.</summary>
        public virtual float GetX() => Left + _translationX;

        public virtual float GetY() => Top + _translationY;

        public void SetX(float x) => _translationX = x - Left;

        public void SetY(float y) => _translationY = y - Top;

        internal bool IsShown => Visibility == ViewStates.Visible && (Parent == null || (Parent.ChildShown(this) && Parent.IsShown));

        internal virtual IEnumerable<View> Tree()
        {
            yield return this;
        }

        internal virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal void Layout(int left, int top, int width, int height)
        {
            Dirty |= width != Width || height != Height;
            Left = left;
            Top = top;
            Width = width;
            Height = height;
            (this as ViewGroup)?.LayoutChildren();
        }

        internal virtual void Draw()
        {
            if (WillNotDraw || !Dirty)
                return;
            Dirty = false;
            var canvas = new Canvas();
            OnDraw(canvas);
            Drawn = canvas.Texts;
        }
    }

    public class ViewGroup : View
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
        }

        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
            WillNotDraw = true;
        }

        public ViewGroup(Context context, IAttributeSet attrs) : this(context) { }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

        public int ChildCount => Children.Count;

        /// <summary>
        /// A negative index throws here, while Android returns null for any index out of range.
        /// </summary>
        public View GetChildAt(int index) => index < Children.Count ? Children[index] : null;

        public void AddView(View child)
        {
            // Moves a child that already has a parent, where Android throws instead.
            child.Parent?.RemoveView(child);
            Children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (Children.Remove(view))
                view.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in Children.ToArray())
                RemoveView(child);
        }

        internal override IEnumerable<View> Tree() => base.Tree().Concat(Children.ToArray().SelectMany(c => c.Tree()));

        /// <summary>Whether a child is on screen when visible (a closed drawer's is not).</summary>
        internal virtual bool ChildShown(View child) => true;

        internal void LayoutChildren()
        {
            foreach (var child in Children.ToArray())
            {
                var lp = child.LayoutParameters;
                var margins = lp as MarginLayoutParams;
                child.Layout(margins?.LeftMargin ?? 0, margins?.TopMargin ?? 0, lp == null || lp.Width < 0 ? Width : lp.Width, lp == null || lp.Height < 0 ? Height : lp.Height);
            }
        }

        internal override void Draw()
        {
            base.Draw();
            foreach (var child in Children.ToArray().Where(c => c.Visibility == ViewStates.Visible))
                child.Draw();
        }
    }
}
