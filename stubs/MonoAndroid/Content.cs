// Stand-in for Android.Content (Context, Intent, broadcasts, shared preferences, dialog
// interfaces), Android.Content.PM and Android.Provider.Settings. Files and preferences live in
// the phone's data folder; system services come from the phone (MonoAndroid.Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using MonoAndroid;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NsdService = "servicediscovery";
        public const string PowerService = "power";
        public const string VibratorService = "vibrator";
        public const string WifiService = "wifi";

        public Resources Resources => Resources.Instance;

        /// <summary>
        /// The name is the app assembly's name in lower case, and null before an app is started,
        /// whereas Android reports the package named in the app's manifest.
        /// </summary>
        public string PackageName => Device.AppAssembly?.GetName().Name.ToLowerInvariant();

        public PackageManager PackageManager => new PackageManager();

        public string GetString(int resId) => Resources.GetString(resId);

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case WifiService: return new Net.Wifi.WifiManager();
                case ConnectivityService: return new Net.ConnectivityManager();
                case NsdService: return new Net.Nsd.NsdManager();
                case PowerService: return new PowerManager();
                case VibratorService: return new Vibrator();
                case LayoutInflaterService: return new Views.LayoutInflater(this);
                default: return null;
            }
        }

        /// <summary>
        /// Like Android, the activity starts once the current UI work is done.
        /// </summary>
        public void StartActivity(Intent intent) => Device.Post(() => Device.Launch(intent), Queue);

        /// <summary>The UI thread's queue of the app run this context was made in.</summary>
        internal readonly System.Collections.Concurrent.BlockingCollection<Action> Queue = Device.Queue;

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>
        /// The Wi-Fi network state is sticky, as on Android: its receiver gets the current one too.
        /// </summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Device.Receivers)
                Device.Receivers.Add((receiver, filter, this));
            // Only the Wi-Fi network state is treated as sticky here, so any other action gives
            // null, while Android returns the last sticky broadcast for that action when there is
            // one.
            return filter.Action == Android.Net.Wifi.WifiManager.NetworkStateChangedAction ? Device.Sticky(receiver, this, Device.NetworkState()) : null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            // A receiver that is not registered is silently ignored here, whereas Android throws
            // IllegalArgumentException.
            lock (Device.Receivers)
                Device.Receivers.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>
        /// The mode is ignored, and each call reads the file into a new object, while Android hands
        /// back one shared instance per name; here a value put through one instance is not seen by
        /// another until it is applied and the preferences are fetched again.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(Path.Combine(Device.DataDir("shared_prefs"), name + ".json"));

        public Stream OpenFileOutput(string name, FileCreationMode mode) => new FileStream(Path.Combine(Device.DataDir("files"), name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);

        public Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(Device.DataDir("files"), name));

        public Java.IO.File GetFileStreamPath(string name) => new Java.IO.File(Path.Combine(Device.DataDir("files"), name));
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        internal readonly Type Component;
        internal readonly string Action;
        internal readonly Net.Uri Data;
        internal string MimeType;
        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent SetType(string type)
        {
            MimeType = type;
            return this;
        }

        public Java.Lang.Object GetParcelableExtra(string name) => Extras.TryGetValue(name, out var value) ? value as Java.Lang.Object : null;

        public override string ToString()
        {
            return string.Join(" ", new[] { Action, Data?.ToString(), MimeType == null ? null : "type=" + MimeType }
                .Concat(Extras.Select(e => e.Key + "=" + e.Value)).Where(s => s != null));
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly string Action;

        public IntentFilter(string action)
        {
            Action = action;
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);

        /// <summary>True while OnReceive handles the current value of a sticky broadcast.</summary>
        public bool IsInitialStickyBroadcast { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute { }

    public class ActivityNotFoundException : Exception { }

    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        void Apply();
    }

    /// <summary>
    /// One JSON file per preferences name; the editor writes it on Apply.
    /// </summary>
    class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string _path;
        readonly Dictionary<string, string> _values;

        public SharedPreferences(string path)
        {
            _path = path;
            _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        /// <summary>
        /// The editor is the preferences object itself, so a PutString shows in GetString at once,
        /// even without Apply, whereas on Android an editor's changes show only after commit or
        /// apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public string GetString(string key, string defValue) => _values.TryGetValue(key, out var value) ? value : defValue;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _values[key] = value;
            return this;
        }

        public void Apply() => File.WriteAllText(_path, JsonSerializer.Serialize(_values));
    }

    public interface IDialogInterface
    {
        void Dismiss();

        void Cancel();
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class DialogMultiChoiceClickEventArgs : EventArgs
    {
        public DialogMultiChoiceClickEventArgs(int which, bool isChecked)
        {
            Which = which;
            IsChecked = isChecked;
        }

        public int Which { get; }

        public bool IsChecked { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
    }

    public enum PackageInfoFlags
    {
        None = 0,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode;
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The version code of the app's embedded Properties/AndroidManifest.xml (1 without one).
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // The package name and flags are ignored, so any name gives this app's version, where
            // Android throws NameNotFoundException for a package that is not installed.
            var manifest = Device.AppAssembly?.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("AndroidManifest.xml"));
            var code = "1";
            if (manifest != null)
                using (var stream = Device.AppAssembly.GetManifestResourceStream(manifest))
                    code = MonoAndroid.Res.Attr(System.Xml.Linq.XDocument.Load(stream).Root, "versionCode") ?? code;
            return new PackageInfo { VersionCode = int.Parse(code) };
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
    }
}
