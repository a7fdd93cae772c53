// Stand-in for the phone itself, which Mono.Android reaches through the OS: the UI thread (the
// looper) with its SynchronizationContext, the activity stack, the dialogs on screen, broadcasts,
// and the phone around the app (Wi-Fi, network, NSD services, data folder) read from settings.
// No rendering: what the screen shows is printed as lines. stubs/AndroidHost drives it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.Views;
using Android.Widget;

namespace MonoAndroid
{
    public class NsdService
    {
        public string Name { get; set; }
        public string Type { get; set; } = "_http._tcp.";
        public string Host { get; set; }
    }

    /// <summary>
    /// The phone's settings (stubs/AndroidHost/phone.json, or set by a test).
    /// </summary>
    public class Phone
    {
        /// <summary>The Wi-Fi network the phone is on; null when on none.</summary>
        public string Ssid { get; set; }
        public bool WifiEnabled { get; set; } = true;
        /// <summary>Whether an app may switch Wi-Fi on (WifiManager.SetWifiEnabled).</summary>
        public bool MayEnableWifi { get; set; } = true;
        /// <summary>The SSIDs a Wi-Fi scan finds; only these can be joined.</summary>
        public List<string> Scan { get; set; } = new List<string>();
        /// <summary>Networks that take only this password; the others take any.</summary>
        public Dictionary<string, string> Passwords { get; set; } = new Dictionary<string, string>();
        /// <summary>Open networks: joined only without a key, their scan results name no security.</summary>
        public List<string> Open { get; set; } = new List<string>();
        /// <summary>Whether the phone has a working network connection.</summary>
        public bool Connected { get; set; } = true;
        /// <summary>Services NSD discovery finds while the phone is on Wi-Fi.</summary>
        public List<NsdService> Nsd { get; set; } = new List<NsdService>();
        /// <summary>The app's data folder (files, shared preferences, external storage).</summary>
        public string DataFolder { get; set; }

        public static Phone Load(string path)
        {
            return JsonSerializer.Deserialize<Phone>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });
        }
    }

    internal static class Device
    {
        internal const int ScreenWidth = 480, ScreenHeight = 800;
        internal static Phone Phone = new Phone();
        internal static Action<string> Output;
        internal static Application App;
        internal static Assembly AppAssembly;
        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        static BlockingCollection<Action> _queue;
        static Thread _thread;
        static int _pending;

        internal static void Print(string line)
        {
            Output?.Invoke(line);
        }

        internal static Activity Top => Activities.LastOrDefault(a => !a.IsFinishing) ?? Activities.LastOrDefault();

        internal static Dialog TopDialog => Dialogs.LastOrDefault();

        internal static string DataDir(string sub)
        {
            var dir = Path.Combine(Phone.DataFolder ?? Path.Combine(Path.GetTempPath(), "android-phone"), sub);
            Directory.CreateDirectory(dir);
            return dir;
        }

        #region UI thread

        internal static void Start(Phone phone, Action<string> output)
        {
            Stop();
            Phone = phone;
            // Like Mono.Android, the Personal folder is the app's files folder.
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataDir("files"));
            Output = output;
            App = null;
            Activities.Clear();
            Dialogs.Clear();
            Receivers.Clear();
            var queue = _queue = new BlockingCollection<Action>();
            _thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UiContext { Queue = queue });
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    Run(action);
                    Interlocked.Decrement(ref _pending);
                }
            }) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        internal static void Stop()
        {
            _queue?.CompleteAdding();
            _queue = null;
        }

        internal static bool IsUiThread => Thread.CurrentThread == _thread;

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Print("crash: " + ((e as TargetInvocationException)?.InnerException ?? e));
            }
        }

        internal static BlockingCollection<Action> Queue => _queue;

        /// <summary>
        /// Queues the action for the UI thread of the app run that queue belongs to (default: the
        /// current one); work left behind by an app the host has ended is dropped.
        /// </summary>
        internal static void Post(Action action, BlockingCollection<Action> queue = null)
        {
            Interlocked.Increment(ref _pending);
            try
            {
                (queue ?? _queue).Add(action);
            }
            catch (Exception)
            {
                Interlocked.Decrement(ref _pending);
            }
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it.
        /// </summary>
        internal static void Invoke(Action action)
        {
            if (IsUiThread)
            {
                Run(action);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
        }

        /// <summary>
        /// Waits until the UI thread has had nothing to do for quietMs (at most maxMs).
        /// </summary>
        internal static void WaitIdle(int quietMs = 100, int maxMs = 5000)
        {
            var all = System.Diagnostics.Stopwatch.StartNew();
            var quiet = System.Diagnostics.Stopwatch.StartNew();
            while (quiet.ElapsedMilliseconds < quietMs && all.ElapsedMilliseconds < maxMs)
            {
                if (Volatile.Read(ref _pending) > 0)
                    quiet.Restart();
                Thread.Sleep(10);
            }
        }

        class UiContext : SynchronizationContext
        {
            internal BlockingCollection<Action> Queue;
            public override void Post(SendOrPostCallback d, object state) => Device.Post(() => d(state), Queue);
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region Activities and dialogs

        /// <summary>
        /// Creates the [Application] class, then starts the MainLauncher activity.
        /// </summary>
        internal static void StartApp(Assembly assembly)
        {
            AppAssembly = assembly;
            var types = assembly.GetTypes();
            var appType = types.FirstOrDefault(t => t.IsDefined(typeof(ApplicationAttribute)) && typeof(Application).IsAssignableFrom(t));
            App = appType == null ? new Application()
                : (Application)(appType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(appType)
                : Activator.CreateInstance(appType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer));
            App.OnCreate();
            var main = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (main != null)
                Launch(new Intent(App, main));
        }

        /// <summary>
        /// Starts the intent's activity on top of the stack; a system intent is only printed.
        /// </summary>
        internal static void Launch(Intent intent)
        {
            if (intent.Component == null)
            {
                Print("intent: " + intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Top?.Pause();
            Activities.Add(activity);
            Print("activity started: " + intent.Component.Name);
            activity.Create();
        }

        internal static void Destroy(Activity activity)
        {
            if (!Activities.Contains(activity))
                return;
            var wasTop = activity == Activities.Last();
            activity.Destroy();
            Activities.Remove(activity);
            foreach (var dialog in Dialogs.Where(d => d.Context == activity).ToList())
                dialog.Dismiss();
            lock (Receivers)
                Receivers.RemoveAll(r => r.Context == activity);
            Print("activity finished: " + activity.GetType().Name);
            if (wasTop && Top != null)
                Top.Resume();
        }

        internal static void Show(Dialog dialog)
        {
            Dialogs.Remove(dialog);
            Dialogs.Add(dialog);
            foreach (var line in Describe(dialog))
                Print(line);
        }

        internal static void Dismissed(Dialog dialog)
        {
            if (Dialogs.Remove(dialog))
                Print(dialog is ProgressDialog ? "progress dismissed" : "dialog dismissed: \"" + dialog.Title + "\"");
        }

        /// <summary>
        /// Lays out and draws what is on screen: sizes come from the layout parameters (the
        /// screen's size for match_parent and wrap_content); OnDraw records the texts drawn.
        /// </summary>
        internal static void DrawPass()
        {
            foreach (var root in new View[] { Top?.Content }.Concat(Dialogs.Select(d => d.Content)).Where(v => v != null))
            {
                root.Layout(0, 0, ScreenWidth, ScreenHeight);
                root.Draw();
                root.Layout(0, 0, ScreenWidth, ScreenHeight);
            }
        }

        #endregion

        #region Broadcasts and the phone

        internal static void Broadcast(Intent intent)
        {
            Post(() =>
            {
                List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> receivers;
                lock (Receivers)
                    receivers = Receivers.Where(r => r.Filter.Action == intent.Action).ToList();
                foreach (var r in receivers)
                    r.Receiver.OnReceive(r.Context, intent);
            });
        }

        internal static void NetworkChanged()
        {
            Broadcast(NetworkState());
            Broadcast(new Intent("android.net.conn.CONNECTIVITY_CHANGE"));
        }

        /// <summary>The sticky Wi-Fi network state: connected or not.</summary>
        internal static Intent NetworkState()
        {
            var state = new Intent(WifiManager.NetworkStateChangedAction);
            state.Extras[WifiManager.ExtraNetworkInfo] = new NetworkInfo(Phone.Ssid != null);
            return state;
        }

        /// <summary>
        /// Like Android, a receiver just registered for a sticky broadcast gets its current value
        /// once the current UI work is done (if still registered), marked as the initial one.
        /// </summary>
        internal static Intent Sticky(BroadcastReceiver receiver, Context context, Intent intent)
        {
            Post(() =>
            {
                lock (Receivers)
                    if (!Receivers.Any(r => r.Receiver == receiver))
                        return;
                receiver.IsInitialStickyBroadcast = true;
                try { receiver.OnReceive(context, intent); }
                finally { receiver.IsInitialStickyBroadcast = false; }
            });
            return intent;
        }

        /// <summary>
        /// The user puts the phone on a network (null: switches Wi-Fi off).
        /// </summary>
        internal static void SetWifi(string ssid)
        {
            Phone.WifiEnabled = ssid != null;
            Phone.Ssid = ssid;
            Print(ssid == null ? "wifi: off" : "wifi: joined " + ssid);
            NetworkChanged();
        }

        /// <summary>
        /// An app asked to join a configured network: it works when the network is in range and
        /// the password fits (none for an open network); otherwise the phone is left off Wi-Fi.
        /// </summary>
        internal static void JoinWifi(string ssid, string password)
        {
            string needed;
            var ok = Phone.WifiEnabled && Phone.Scan.Contains(ssid) && (Phone.Open.Contains(ssid) ? password == null : !Phone.Passwords.TryGetValue(ssid, out needed) || needed == password);
            Phone.Ssid = ok ? ssid : null;
            Print((ok ? "wifi: joined " : "wifi: could not join ") + ssid);
            NetworkChanged();
        }

        #endregion

        #region What the screen shows

        internal static string IdName(int id) => id == 0 ? null : Res.Name("Id", id);

        internal static List<string> Describe(Dialog dialog)
        {
            var lines = new List<string>();
            var alert = dialog as AlertDialog;
            if (dialog is ProgressDialog progress)
            {
                lines.Add("progress: " + alert.Message + (progress.Indeterminate ? "" : " " + progress.Progress + "/" + progress.Max));
                return lines;
            }
            lines.Add("dialog: \"" + dialog.Title + "\"");
            if (alert?.Message != null)
                lines.Add("  message: " + alert.Message);
            if (alert?.Items != null)
                lines.Add("  items: " + string.Join(" | ", alert.Items.Select((item, i) => i + " " + (alert.Checked == null ? "" : alert.Checked[i] ? "[x] " : "[ ] ") + item)));
            if (alert != null && alert.Buttons.Count > 0)
                lines.Add("  buttons: " + string.Join(", ", alert.Buttons.OrderBy(b => -b.Key).Select(b => ButtonName(b.Key) + " \"" + b.Value.Text + "\"")));
            foreach (var child in dialog.Content.Children.ToArray())
                Describe(child, "  ", lines);
            return lines;
        }

        internal static string ButtonName(int which) => which == -1 ? "positive" : which == -2 ? "negative" : "neutral";

        internal static void Describe(View view, string indent, List<string> lines)
        {
            if (view.Visibility != ViewStates.Visible || (view.Parent != null && !view.Parent.ChildShown(view)))
                return;
            var name = IdName(view.Id);
            var details = "";
            var text = view as TextView;
            if (text != null && text.Text != "")
                details += " \"" + ((text as EditText)?.InputType.HasFlag(Android.Text.InputTypes.TextVariationPassword) == true ? new string('*', text.Text.Length) : text.Text) + "\"";
            if (view is CompoundButton check)
                details += check.Checked ? " [x]" : " [ ]";
            var own = view.GetType().Assembly != typeof(View).Assembly;
            if (own && !(view is ViewGroup))
                details += " at " + Math.Round(view.GetX()) + "," + Math.Round(view.GetY());
            if (view.Drawn != null && view.Drawn.Count > 0)
                details += " drawn: " + string.Join(" ", view.Drawn);
            if (view is AbsSpinner spinner && spinner.Adapter != null && spinner.SelectedItemPosition >= 0 && spinner.SelectedItemPosition < spinner.Adapter.Count)
                details += " = " + RowText(spinner.Adapter.GetView(spinner.SelectedItemPosition, null, spinner));
            if (!view.Enabled)
                details += " (disabled)";
            var shown = name != null || details != "" || own;
            if (shown)
                lines.Add(indent + (name ?? "-") + " " + view.GetType().Name + details);
            var rows = view is ListView list ? list.Adapter : (view as AutoCompleteTextView)?.Adapter;
            for (var i = 0; rows != null && i < rows.Count; i++)
                lines.Add(indent + "  " + i + ": " + RowText(rows.GetView(i, null, view as ViewGroup)));
            if (view is ViewGroup group && !(view is AdapterView))
                foreach (var child in group.Children.ToArray())
                    Describe(child, shown ? indent + "  " : indent, lines);
        }

        internal static string RowText(View row)
        {
            var texts = row.Tree().OfType<TextView>().Where(t => t.Visibility == ViewStates.Visible && t.Text != "").Select(t => t.Text).ToList();
            var background = row.BackgroundResource == 0 ? "" : " (background " + (Res.Name("Drawable", row.BackgroundResource) ?? Res.Name("Color", row.BackgroundResource)) + ")";
            return (texts.Count == 0 ? "(row)" : string.Join(" | ", texts)) + background;
        }

        #endregion
    }
}
