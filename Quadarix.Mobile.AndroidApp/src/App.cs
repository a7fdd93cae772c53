using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Quadarix.Mobile.AndroidApp
{
    /// <summary>
    /// The application class: sets up AppData once, before the first activity starts.
    /// </summary>
    [Application]
    public class App : Application
    {
        public App(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            AppData.Instance.Init();
        }

        /// <summary>
        /// The intent that takes the user from one activity back to another; the caller finishes
        /// itself.
        /// </summary>
        public static Intent GetBackIntent(Context context, Type activityType)
        {
            return new Intent(context, activityType);
        }
    }
}
