// Stand-in for the Java runtime types Mono.Android binds (Java.Lang, Java.IO, Java.Net, Java.Text,
// Java.Util) and the small Android areas around them: Android.Runtime, Android.Util, Android.OS,
// Android.Text, Android.Graphics (inert: nothing is rendered, Canvas only records the texts drawn),
// Android.Preferences and Android.Views.Animations.
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        object _value;

        public Object() { }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new Object { _value = value };

        public override string ToString() => _value?.ToString() ?? base.ToString();
    }

    public class IllegalArgumentException : System.Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string _path;

        public File(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Path.GetFullPath also resolves "." and ".." segments, which Java's getAbsolutePath
        /// leaves in place.
        /// </summary>
        public string AbsolutePath => Path.GetFullPath(_path);

        public bool Exists() => System.IO.File.Exists(_path) || Directory.Exists(_path);

        public long Length() => System.IO.File.Exists(_path) ? new FileInfo(_path).Length : 0;

        /// <summary>
        /// A directory gives false and is kept, where Java's delete also removes an empty
        /// directory.
        /// </summary>
        public bool Delete()
        {
            if (!System.IO.File.Exists(_path))
                return false;
            System.IO.File.Delete(_path);
            return true;
        }

        public override string ToString() => _path;
    }
}

namespace Java.Net
{
    public class InetAddress : Java.Lang.Object
    {
        internal InetAddress(string host)
        {
            HostAddress = HostName = host;
        }

        public string HostAddress { get; }

        public string HostName { get; }
    }
}

namespace Java.Text
{
    public abstract class NumberFormat : Java.Lang.Object { }
}

namespace Java.Util
{
    public class BitSet : Java.Lang.Object
    {
        readonly HashSet<int> _set = new HashSet<int>();

        public void Set(int bitIndex) => _set.Add(bitIndex);
    }
}

namespace Java.Util.Concurrent.Atomic
{
    /// <summary>Only named by a using directive.</summary>
    public class AtomicBoolean : Java.Lang.Object { }
}

namespace Android.Preferences
{
    /// <summary>Only named by a using directive.</summary>
    public static class PreferenceManager { }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
    }

    /// <summary>Logcat; nothing reads it here.</summary>
    public static class Log
    {
        /// <summary>
        /// The message is dropped and 0 returned; Android writes to logcat and returns the number
        /// of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) => 0;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        TextVariationPassword = 128,
    }
}

namespace Android.OS
{
    public interface IParcelable { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public void PutInt(string key, int value) => _ints[key] = value;

        public int GetInt(string key, int defaultValue) => _ints.TryGetValue(key, out var value) ? value : defaultValue;
    }

    public class PersistableBundle : Java.Lang.Object { }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(MonoAndroid.Device.DataDir("sdcard"));
    }

    public enum WakeLockFlags
    {
        Partial = 1,
    }

    public class PowerManager : Java.Lang.Object
    {
        public class WakeLock : Java.Lang.Object
        {
            public void Acquire() { }

            public void Release() { }
        }

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();
    }

    public class Vibrator : Java.Lang.Object
    {
        public bool HasVibrator => true;

        public void Vibrate(long milliseconds) => MonoAndroid.Device.Print("vibrate: " + milliseconds + " ms");
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public static Color Black => new Color(unchecked((int)0xff000000));
        public static Color Blue => new Color(unchecked((int)0xff0000ff));
        public static Color Transparent => new Color(0);
        public static Color White => new Color(-1);

        public static Color ParseColor(string color)
        {
            // Only hex forms are parsed: color names such as "red", which Android accepts, fail
            // here with FormatException rather than IllegalArgumentException, and any text of
            // seven characters or fewer is made opaque.
            var argb = Convert.ToUInt32(color.TrimStart('#'), 16);
            return new Color(unchecked((int)(color.Length <= 7 ? argb | 0xff000000 : argb)));
        }

        public static implicit operator int(Color color) => color._argb;
    }

    public class Rect : Java.Lang.Object
    {
        internal int Right;

        public int Width() => Right;
    }

    public class Paint : Java.Lang.Object
    {
        public sealed class Style : Java.Lang.Object
        {
            public static Style Fill { get; } = new Style();
            public static Style Stroke { get; } = new Style();
        }

        public bool AntiAlias { get; set; }
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; }

        public void SetStyle(Style style) { }

        /// <summary>
        /// The width is a guess of half the text size per character, with no real font measured,
        /// and only Right is set, so the bounds have no height.
        /// </summary>
        public void GetTextBounds(string text, int start, int end, Rect bounds) => bounds.Right = (int)((end - start) * TextSize / 2);
    }

    /// <summary>Draws nothing; keeps the texts drawn, which the host's screen shows.</summary>
    public class Canvas : Java.Lang.Object
    {
        internal readonly List<string> Texts = new List<string>();

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) { }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint) { }

        public void DrawText(string text, float x, float y, Paint paint) => Texts.Add(text);
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }
}
