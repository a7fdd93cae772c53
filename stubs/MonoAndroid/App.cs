// Stand-in for Android.App: Application, Activity (created, resumed, paused and destroyed by the
// phone's activity stack in MonoAndroid.Device), the options menu, and the dialogs
// (Dialog, AlertDialog, ProgressDialog, TimePickerDialog), which the host prints and lets the
// user press.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MonoAndroid;

namespace Android.App
{
    public enum PopBackStackFlags
    {
        None = 0,
        Inclusive = 1,
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Application : Context
    {
        public Application() { }

        public Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        public static Context Context => Device.App;

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        internal Intent Intent;
        internal readonly FrameLayout Content;
        internal bool Resumed;
        Menu _menu;
        bool _menuDirty = true;

        public Activity()
        {
            Content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
        }

        public bool IsFinishing { get; private set; }

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public MenuInflater MenuInflater => new MenuInflater();

        public Window Window { get; } = new Window();

        internal virtual string Title => GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? GetType().Name;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnPostCreate(Bundle savedInstanceState) { }

        public virtual void OnPostCreate(Bundle savedInstanceState, PersistableBundle persistentState) { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnDestroy() { }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void InvalidateOptionsMenu() => _menuDirty = true;

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, Content, true);
        }

        public View FindViewById(int id) => Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void RunOnUiThread(Action action)
        {
            if (Device.IsUiThread)
                action();
            else
                Device.Post(action, Queue);
        }

        /// <summary>Like Android, the activity goes once the current UI work is done.</summary>
        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Device.Post(() => Device.Destroy(this));
        }

        internal Menu OptionsMenu
        {
            get
            {
                if (_menuDirty)
                {
                    _menuDirty = false;
                    _menu = new Menu();
                    if (!OnCreateOptionsMenu(_menu))
                        _menu.Items.Clear();
                    CreateFragmentMenus(_menu);
                }
                return _menu;
            }
        }

        internal void SelectMenuItem(IMenuItem item)
        {
            if (!OnOptionsItemSelected(item))
                FragmentsItemSelected(item);
        }

        internal virtual void CreateFragmentMenus(IMenu menu) { }

        internal virtual void FragmentsItemSelected(IMenuItem item) { }

        /// <summary>
        /// Android calls OnStart between OnCreate and OnPostCreate, and OnPostResume after
        /// OnResume; this stub has neither, so starting runs only OnCreate, OnPostCreate and
        /// OnResume, each with a null bundle.
        /// </summary>
        internal void Create()
        {
            OnCreate(null);
            OnPostCreate(null);
            Resume();
        }

        internal virtual void Resume()
        {
            Resumed = true;
            OnResume();
        }

        internal virtual void Pause()
        {
            if (!Resumed)
                return;
            Resumed = false;
            OnPause();
        }

        /// <summary>
        /// Android calls OnStop between OnPause and OnDestroy; this stub goes straight from pausing
        /// to OnDestroy.
        /// </summary>
        internal virtual void Destroy()
        {
            Pause();
            OnDestroy();
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly IDialogInterfaceOnCancelListener _cancelListener;
        bool _created;
        internal string Title = "";
        internal bool Cancelable = true;
        internal readonly FrameLayout Content;

        public Dialog(Context context)
        {
            Context = context;
            Content = new FrameLayout(context);
        }

        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this(context)
        {
            Cancelable = cancelable;
            _cancelListener = cancelListener;
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            new LayoutInflater(Context).Inflate(layoutResID, Content, true);
        }

        public void SetTitle(int titleId) => Title = Context.GetString(titleId);

        public void SetTitle(string title) => Title = title;

        public void SetCancelable(bool flag) => Cancelable = flag;

        /// <summary>
        /// The flag is ignored because the stub has no touches outside a dialog, whereas Android
        /// cancels the dialog on such a touch when the flag is true.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        public View FindViewById(int id) => Content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public void Show()
        {
            if (!_created)
            {
                _created = true;
                OnCreate(null);
            }
            IsShowing = true;
            Device.Show(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            Device.Dismissed(this);
        }

        public void Cancel()
        {
            Dismiss();
            _cancelListener?.OnCancel(this);
        }
    }

    /// <summary>
    /// Title, message, list items and buttons; pressing a button or an item closes it.
    /// </summary>
    public class AlertDialog : Dialog
    {
        internal string Message;
        internal string[] Items;
        internal bool[] Checked;
        internal EventHandler<DialogClickEventArgs> ItemClick;
        internal EventHandler<DialogMultiChoiceClickEventArgs> CheckClick;
        internal Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Click)> Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message)
        {
            Message = message;
            if (IsShowing)
                Device.Print((this is ProgressDialog ? "progress: " : "message: ") + message);
        }

        internal void Press(int which)
        {
            Buttons[which].Click?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        internal void PressItem(int which)
        {
            ItemClick?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        internal void Toggle(int which)
        {
            Checked[which] = !Checked[which];
            CheckClick?.Invoke(this, new DialogMultiChoiceClickEventArgs(which, Checked[which]));
        }
    }

    public class ProgressDialog : AlertDialog
    {
        int _progress;

        public ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; } = true;

        public int Max { get; set; } = 100;

        public int Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                if (IsShowing)
                    Device.Print("progress: " + value + "/" + Max);
            }
        }

        /// <summary>
        /// These three setters do nothing in this stub; on Android they change the bar's style and
        /// how its numbers are shown.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }

        public void SetProgressNumberFormat(string format) { }

        public void SetProgressPercentFormat(Java.Text.NumberFormat format) { }
    }

    /// <summary>
    /// Shows the time; the host's "dialog time HH:MM" sets it and presses OK.
    /// </summary>
    public class TimePickerDialog : AlertDialog
    {
        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }

        /// <summary>
        /// is24HourView is ignored and the message is always a 24-hour HH:mm; Android shows a
        /// 12-hour clock with AM/PM when it is false.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            Title = "Set time";
            SetTime(hourOfDay, minute);
            Buttons[-1] = ("OK", (s, e) => listener.OnTimeSet(new TimePicker(context), Hour, Minute));
            Buttons[-2] = ("Cancel", null);
        }

        internal int Hour, Minute;

        internal void SetTime(int hourOfDay, int minute)
        {
            Hour = hourOfDay;
            Minute = minute;
            Message = hourOfDay.ToString("00") + ":" + minute.ToString("00");
        }
    }
}
