// Stand-in for the Android support libraries v4 (Fragment, ListFragment, DialogFragment,
// FragmentActivity, FragmentManager and its transactions and back stack, DrawerLayout) and v7
// (AppCompatActivity, ActionBar, ActionBarDrawerToggle, AlertDialog.Builder, Toolbar).
// Transactions and pops run once the current UI work is done, as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MonoAndroid;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        internal FragmentManager Manager;
        internal int ContainerId;
        internal string Tag;
        internal bool Resumed;
        FragmentManager _childManager;
        bool _hasOptionsMenu;

        public FragmentActivity Activity { get; private set; }
        public Bundle Arguments { get; set; }
        public View View { get; private set; }
        public bool IsAdded => Activity != null && Manager != null && Manager.Added.Contains(this);
        public FragmentManager ChildFragmentManager => _childManager ?? (_childManager = new FragmentManager(Activity, this));
        public Resources Resources => Activity.Resources;

        public bool HasOptionsMenu
        {
            get => _hasOptionsMenu;
            set
            {
                _hasOptionsMenu = value;
                Activity?.InvalidateOptionsMenu();
            }
        }

        public string GetString(int resId) => Activity.GetString(resId);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public virtual void OnAttach(Android.App.Activity activity) { }

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState) { }

        public virtual void OnResume() { }

        public virtual void OnPause() { }

        public virtual void OnDestroyView() { }

        public virtual void OnDestroy() { }

        public virtual void OnDetach() { }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        internal void Attach(FragmentActivity activity)
        {
            Activity = activity;
            OnAttach(activity);
            // savedInstanceState is always null here, since this stub keeps no saved state across
            // activity recreation.
            OnCreate(null);
        }

        internal virtual void CreateView(ViewGroup container)
        {
            View = OnCreateView(Activity.LayoutInflater, container, null);
            if (View != null)
                container?.AddView(View);
            OnActivityCreated(null);
        }

        internal void Resume()
        {
            if (Resumed)
                return;
            Resumed = true;
            OnResume();
        }

        internal void Pause()
        {
            if (!Resumed)
                return;
            Resumed = false;
            OnPause();
        }

        internal virtual void DestroyView()
        {
            Pause();
            OnDestroyView();
            View?.Parent?.RemoveView(View);
            View = null;
        }

        internal void Detach()
        {
            OnDestroy();
            OnDetach();
            Activity = null;
        }
    }

    /// <summary>
    /// Its view is a ListView (id list) and a text shown while the list is empty (id empty).
    /// </summary>
    public class ListFragment : Fragment
    {
        TextView _empty;
        IListAdapter _adapter;

        public ListView ListView { get; private set; }

        public IListAdapter ListAdapter
        {
            get => _adapter;
            set
            {
                // Whether the empty text shows is decided only here, from the count at that
                // moment; on Android it also follows later changes to the adapter's data.
                _adapter = ListView.Adapter = value;
                _empty.Visibility = value == null || value.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public void SetEmptyText(string text) => _empty.Text = text;

        public virtual void OnListItemClick(ListView l, View v, int position, long id) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var frame = new FrameLayout(Activity);
            frame.AddView(ListView = new ListView(Activity) { Id = Android.Resource.Id.List });
            frame.AddView(_empty = new TextView(Activity) { Id = Android.Resource.Id.Empty });
            ListView.ItemClick += (s, e) => OnListItemClick(ListView, e.View, e.Position, e.Id);
            return frame;
        }
    }

    /// <summary>
    /// Shown through a fragment manager: its view is the dialog OnCreateDialog makes.
    /// </summary>
    public class DialogFragment : Fragment
    {
        Android.App.Dialog _dialog;

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new Android.App.Dialog(Activity);

        /// <summary>
        /// Uses CommitAllowingStateLoss, where Android's Show uses a plain commit.
        /// </summary>
        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).CommitAllowingStateLoss();

        public void Dismiss()
        {
            _dialog?.Dismiss();
            // The fragment is removed at once, where Android commits a removal transaction that
            // runs later.
            Manager?.Remove(this, false);
        }

        internal override void CreateView(ViewGroup container)
        {
            // OnActivityCreated runs before OnCreateDialog here; on Android the dialog is created
            // first, before the fragment's view and OnActivityCreated.
            OnActivityCreated(null);
            _dialog = OnCreateDialog(null);
            _dialog.Show();
        }

        internal override void DestroyView()
        {
            base.DestroyView();
            _dialog?.Dismiss();
        }
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager _manager;

        public FragmentManager SupportFragmentManager => _manager ?? (_manager = new FragmentManager(this, null));

        /// <summary>Pops the back stack; with nothing on it, finishes.</summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopNow(SupportFragmentManager.BackStackEntryCount - 1, FragmentManager.PopBackStackInclusive))
                Finish();
        }

        internal override void Resume()
        {
            base.Resume();
            foreach (var fragment in SupportFragmentManager.Added.ToList())
                fragment.Resume();
        }

        internal override void Pause()
        {
            foreach (var fragment in SupportFragmentManager.Added.ToList())
                fragment.Pause();
            base.Pause();
        }

        internal override void Destroy()
        {
            Pause();
            SupportFragmentManager.DestroyAll();
            base.Destroy();
        }

        internal override void CreateFragmentMenus(IMenu menu)
        {
            foreach (var fragment in SupportFragmentManager.Added.Where(f => f.HasOptionsMenu).ToList())
                fragment.OnCreateOptionsMenu(menu, MenuInflater);
        }

        internal override void FragmentsItemSelected(IMenuItem item)
        {
            SupportFragmentManager.Added.Where(f => f.HasOptionsMenu).ToList().Any(f => f.OnOptionsItemSelected(item));
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager _manager;
        internal readonly List<(int Container, Fragment Fragment, string Tag)> Ops = new List<(int, Fragment, string)>();
        internal bool BackStack;
        internal string Name;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal FragmentTransaction Add(Fragment fragment, string tag)
        {
            Ops.Add((0, fragment, tag));
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            Ops.Add((containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            BackStack = true;
            Name = name;
            return this;
        }

        /// <summary>
        /// Always returns -1 and never throws after state is saved; Android returns the back stack
        /// entry's id when AddToBackStack was called.
        /// </summary>
        public int Commit() => CommitAllowingStateLoss();

        public int CommitAllowingStateLoss()
        {
            Device.Post(() => _manager.Execute(this));
            return -1;
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        public interface IBackStackEntry
        {
            string Name { get; }
        }

        public interface IOnBackStackChangedListener
        {
            void OnBackStackChanged();
        }

        class Record : Java.Lang.Object, IBackStackEntry
        {
            public string Name { get; set; }
            public FragmentTransaction Transaction;
            public readonly List<Fragment> Removed = new List<Fragment>();
        }

        readonly FragmentActivity _activity;
        readonly Fragment _parent;
        readonly List<Record> _stack = new List<Record>();
        readonly List<IOnBackStackChangedListener> _listeners = new List<IOnBackStackChangedListener>();
        internal readonly List<Fragment> Added = new List<Fragment>();

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            _activity = activity;
            _parent = parent;
        }

        public int BackStackEntryCount => _stack.Count;

        public IBackStackEntry GetBackStackEntryAt(int index) => _stack[index];

        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => _listeners.Add(listener);

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>
        /// Only fragments that are currently added are searched; Android also finds fragments that
        /// are removed but still held by the back stack.
        /// </summary>
        public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);

        public void PopBackStack() => Device.Post(() => PopNow(_stack.Count - 1, PopBackStackInclusive));

        /// <summary>
        /// Pops down to the last entry of that name (inclusive: that one too); no name pops the
        /// top entry, or everything when inclusive.
        /// </summary>
        public void PopBackStack(string name, int flags)
        {
            Device.Post(() =>
            {
                var index = name == null ? (flags == PopBackStackInclusive ? 0 : _stack.Count - 1) : _stack.FindLastIndex(r => r.Name == name);
                PopNow(index, name == null ? PopBackStackInclusive : flags);
            });
        }

        /// <summary>The entry with id n is the n-th on the stack.</summary>
        public bool PopBackStackImmediate(int id, int flags) => PopNow(id, flags);

        internal bool PopNow(int index, int flags)
        {
            var keep = flags == PopBackStackInclusive ? index : index + 1;
            if (index < 0 || keep >= _stack.Count)
                return false;
            while (_stack.Count > keep)
            {
                var record = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
                foreach (var op in Enumerable.Reverse(record.Transaction.Ops))
                    if (Added.Contains(op.Fragment))
                        Remove(op.Fragment, Held(op.Fragment));
                foreach (var fragment in record.Removed)
                    Add(fragment, fragment.ContainerId, fragment.Tag);
            }
            Changed();
            return true;
        }

        internal void Execute(FragmentTransaction transaction)
        {
            if (_activity.IsFinishing)
                return;
            var record = transaction.BackStack ? new Record { Name = transaction.Name, Transaction = transaction } : null;
            if (record != null)
                _stack.Add(record);
            foreach (var op in transaction.Ops)
            {
                foreach (var old in Added.Where(f => op.Container != 0 && f.ContainerId == op.Container).ToList())
                {
                    record?.Removed.Add(old);
                    Remove(old, Held(old));
                }
                Add(op.Fragment, op.Container, op.Tag);
            }
            if (record != null)
                Changed();
        }

        bool Held(Fragment fragment) => _stack.Any(r => r.Removed.Contains(fragment) || r.Transaction.Ops.Any(o => o.Fragment == fragment));

        void Add(Fragment fragment, int container, string tag)
        {
            fragment.Manager = this;
            fragment.ContainerId = container;
            fragment.Tag = tag;
            Added.Add(fragment);
            if (fragment.Activity == null)
                fragment.Attach(_activity);
            fragment.CreateView(container == 0 ? null : (ViewGroup)(_parent?.View?.FindViewById(container) ?? _activity.FindViewById(container)));
            _activity.InvalidateOptionsMenu();
            if (_activity.Resumed)
                fragment.Resume();
        }

        /// <summary>
        /// Takes the fragment off screen; one the back stack still holds keeps its state.
        /// </summary>
        internal void Remove(Fragment fragment, bool keep)
        {
            if (!Added.Remove(fragment))
                return;
            fragment.DestroyView();
            if (!keep)
                fragment.Detach();
            _activity.InvalidateOptionsMenu();
        }

        internal void DestroyAll()
        {
            foreach (var fragment in Added.ToList())
                Remove(fragment, false);
            foreach (var fragment in _stack.SelectMany(r => r.Removed).Where(f => f.Activity != null).Distinct().ToList())
                fragment.Detach();
        }

        void Changed()
        {
            foreach (var listener in _listeners.ToList())
                listener.OnBackStackChanged();
        }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>The first child is the content; the others are drawers, shown while open.</summary>
    public class DrawerLayout : ViewGroup
    {
        public interface IDrawerListener { }

        readonly HashSet<View> _open = new HashSet<View>();

        public DrawerLayout(Context context) : base(context) { }

        /// <summary>
        /// The drawer is marked open at once, with no animation and no listener callbacks.
        /// </summary>
        public void OpenDrawer(View drawerView) => _open.Add(drawerView);

        public void CloseDrawer(View drawerView) => _open.Remove(drawerView);

        public bool IsDrawerOpen(View drawer) => _open.Contains(drawer);

        public void SetDrawerShadow(int shadowDrawable, int gravity) { }

        /// <summary>
        /// The listener is ignored, so no drawer opened or closed events are raised, which
        /// Android's DrawerLayout sends to it.
        /// </summary>
        public void SetDrawerListener(IDrawerListener listener) { }

        internal bool CloseAll()
        {
            var any = _open.Count > 0;
            _open.Clear();
            return any;
        }

        internal override bool ChildShown(View child) => Children.IndexOf(child) == 0 || _open.Contains(child);
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public void SetTitleTextColor(int color) { }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar is ignored, and each call makes a new ActionBar, so a title set on an
        /// earlier one is lost.
        /// </summary>
        public void SetSupportActionBar(Toolbar toolbar) => SupportActionBar = new ActionBar();

        internal override string Title => SupportActionBar?.Title ?? base.Title;
    }

    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;

        public string Title { get; set; }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        public void SetDisplayShowHomeEnabled(bool showHome) { }

        public void SetDisplayShowTitleEnabled(bool showTitle) { }

        public void SetHomeButtonEnabled(bool enabled) { }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        /// <summary>
        /// Every argument is ignored: this toggle never opens or closes the drawer, SyncState does
        /// nothing, and DrawerIndicatorEnabled is only stored.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        public void SyncState() { }
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        AlertDialog(Context context) : base(context) { }

        /// <summary>Each Create makes a new dialog from what was set so far.</summary>
        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _dialog.SetTitle(title);
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _dialog.SetCancelable(cancelable);
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Items = items;
                _dialog.ItemClick = handler;
                return this;
            }

            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
            {
                _dialog.Items = items;
                // A copy is kept, so the caller's array is not updated on clicks as Android
                // updates it, and a null array throws here, where Android takes null to mean
                // nothing checked.
                _dialog.Checked = (bool[])checkedItems.Clone();
                _dialog.CheckClick = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-1, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-2, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-3, text, handler);

            Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.Buttons[which] = (text, handler);
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = (AlertDialog)_dialog.MemberwiseClone();
                dialog.Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>(_dialog.Buttons);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
