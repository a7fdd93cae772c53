/*
 * Turns press-and-hold on a view into repeated callbacks. A down event fires the initial callback,
 * highlights the view and starts a timer; each tick calls the click callback with a hold count,
 * and an up or cancel stops the timer and calls the cancel callback with whether any tick fired.
 * The timer's Elapsed handler runs on a thread-pool thread, so tick callbacks are not on the UI
 * thread.
 */
using System;
using Android.Views;
using Timer = System.Timers.Timer;

namespace Quadarix.Mobile.AndroidApp
{
    public class RepeatListener : Java.Lang.Object, View.IOnTouchListener
    {
        /// <summary>
        /// Set on down, cleared on up or cancel; the callbacks receive it as the view.
        /// </summary>
        View downView;
        Timer _timer;
        /// <summary>
        /// True once at least one tick has fired in the current press, so the cancel callback can
        /// tell a tap from a hold.
        /// </summary>
        bool _isLongPress;
        /// <summary>
        /// Ticks fired in the current press; passed to the click callback before being incremented,
        /// so the first tick reports 0.
        /// </summary>
        int _holdingCount;
        readonly int initialInterval;
        readonly int normalInterval;

        Action<View, int> intervalClickListener;
        readonly Action<View> initialClickListener;
        Action<View, bool> intervalCancelListener;

        public RepeatListener(int initialInterval, int normalInterval, Action<View, int> clickListener, Action<View> initialClickListener, Action<View, bool> cancelListener=null)
        {
            if (clickListener == null)
            {
                // Only the repeating callback is required; the initial and cancel callbacks may be
                // null.
                throw new Java.Lang.IllegalArgumentException ("null runnable");
            }
            if (initialInterval < 0 || normalInterval < 0) {
                throw new Java.Lang.IllegalArgumentException ("negative interval");
            }
            this.initialInterval = initialInterval;
            this.normalInterval = normalInterval;
            intervalClickListener = clickListener;

            intervalCancelListener = cancelListener;
            this.initialClickListener = initialClickListener;

            // The timer starts off and is switched on by each press. Each press starts at
            // initialInterval; the first tick switches the period to normalInterval.
            _timer = new System.Timers.Timer(initialInterval);
            _timer.AutoReset = true;
            _timer.Enabled = false;
            _timer.Elapsed += HandleTimerElapsed;
        }

        void HandleTimerElapsed (object sender, System.Timers.ElapsedEventArgs e)
        {
            Console.WriteLine("handling elapsed");
            // With initial 500 and normal 100 ms, ticks come at 500, 600, 700 ms and so on,
            // reporting counts 0, 1, 2.
            if (_holdingCount == 0)
                _timer.Interval = normalInterval;
            _isLongPress = true;
            InvokeClickListener ();
            _holdingCount++;
        }

        void InvokeInitialClickListener()
        {
            if (initialClickListener != null)
            {
                initialClickListener(downView);
            }
        }

        void InvokeClickListener()
        {
            // A release on the UI thread can clear downView while a tick runs; that tick is dropped.
            var view = downView;
            if (intervalClickListener != null && view != null)
            {
                intervalClickListener(view, _holdingCount);
            }
        }

        void InvokeCancelListener()
        {
            if (intervalCancelListener != null)
            {
                intervalCancelListener(downView, _isLongPress);
            }
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            switch(e.Action)
            {
                case MotionEventActions.Down:
                    // Each press restarts from initialInterval, since an earlier press left the
                    // timer at normalInterval.
                    _timer.Interval = initialInterval;
                    _timer.Enabled = true;
                    _isLongPress = false;
                    _holdingCount = 0;
                    downView = v;
                    InvokeInitialClickListener();  
                    v.SetBackgroundResource(Resource.Drawable.click_highlight);
                    // Returning true claims the gesture so the later up or cancel events reach
                    // this listener.
                    return true;

                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    // Stopped first so no new tick starts; the cancel callback still gets
                    // downView, which is cleared only afterwards.
                    _timer.Enabled = false;                    
                    InvokeCancelListener();
                    v.SetBackgroundResource(Resource.Drawable.click_blue);
                    downView = null;
                    return true;                    
            }
            return true;
        }

        protected override void Dispose (bool disposing)
        {
            // Unhooks and disposes the timer and drops the callbacks, so the timer no longer
            // refers to this listener.
            base.Dispose (disposing);
            if (_timer != null)
            {
                _timer.Elapsed -= HandleTimerElapsed;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            intervalClickListener = null;
            intervalCancelListener = null;
        }
    }
}
