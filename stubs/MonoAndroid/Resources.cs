// Stand-in for Android's resource system (Android.Content.Res.Resources, LayoutInflater,
// MenuInflater, the framework's Android.Resource ids, Android.Runtime.ResourceIdManager). Each
// project embeds its Resources/**/*.xml; ids map to names by reflection over its Resource class,
// kind by kind (Id, Layout, String, ...), since designers reuse numbers across kinds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public class Resource
    {
        public class Id
        {
            public const int Content = 16908290, Empty = 16908292, Home = 16908332, List = 16908298, Text1 = 16908308;
        }

        public class Layout
        {
            public const int SelectDialogItem = 17367057, SimpleListItem1 = 17367043, SimpleSpinnerDropDownItem = 17367049, SimpleSpinnerItem = 17367048;
        }

        public class String
        {
            public const int Cancel = 17039360;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Does nothing; in this stub, ids come from reflection in Res.Scan instead.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        public string GetString(int id) => MonoAndroid.Res.Value("String", id);

        public string[] GetStringArray(int id)
        {
            var (pack, name) = MonoAndroid.Res.Find("Array", id);
            return pack.Values["Array/" + name].Elements().Select(e => MonoAndroid.Res.Text(pack, e.Value)).ToArray();
        }

        public Graphics.Color GetColor(int id) => Graphics.Color.ParseColor(MonoAndroid.Res.Value("Color", id));

        /// <summary>
        /// Only the leading number is read and its unit is dropped, so "16dp" gives 16 at any
        /// density; Android converts to pixels and rounds.
        /// </summary>
        public int GetDimensionPixelSize(int id) => (int)float.Parse(new string(MonoAndroid.Res.Value("Dimension", id).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);

        /// <summary>
        /// Any id gives a blank drawable, even one with no resource, where Android throws
        /// NotFoundException.
        /// </summary>
        public Graphics.Drawables.Drawable GetDrawable(int id) => new Graphics.Drawables.Drawable();

        /// <summary>
        /// defPackage is ignored and name must be the bare entry name; Android also accepts
        /// "package:type/entry".
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => MonoAndroid.Res.IdOf(MonoAndroid.Res.Kind(defType), name);
    }
}

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = MonoAndroid.Res.Inflate(_context, resource);
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater() { }

        public void Inflate(int menuRes, IMenu menu)
        {
            var (pack, name) = MonoAndroid.Res.Find("Menu", menuRes);
            // Only each item's id and title are read; groups, icons, showAsAction and submenus,
            // which Android's MenuInflater reads, are skipped.
            foreach (var item in pack.Files["Menu/" + name].Descendants("item"))
                ((Menu)menu).Items.Add(new MenuItem { ItemId = MonoAndroid.Res.RefId(pack, MonoAndroid.Res.Attr(item, "id")), Title = MonoAndroid.Res.Text(pack, MonoAndroid.Res.Attr(item, "title")) });
        }
    }
}

namespace MonoAndroid
{
    /// <summary>
    /// The resources of every loaded assembly that uses the stand-in.
    /// </summary>
    internal static class Res
    {
        internal class Pack
        {
            public Assembly Assembly;
            public readonly Dictionary<string, Dictionary<string, int>> Ids = new Dictionary<string, Dictionary<string, int>>();
            public readonly Dictionary<string, XElement> Files = new Dictionary<string, XElement>();
            public readonly Dictionary<string, XElement> Values = new Dictionary<string, XElement>();
        }

        static readonly List<Pack> _packs = new List<Pack>();
        static readonly HashSet<Assembly> _seen = new HashSet<Assembly>();
        static readonly Dictionary<(string, int), (Pack, string)> _byId = new Dictionary<(string, int), (Pack, string)>();
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        static int _nextId = 0x7f7f0000;

        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>
        {
            ["id"] = "Id", ["+id"] = "Id", ["layout"] = "Layout", ["string"] = "String", ["array"] = "Array", ["string-array"] = "Array",
            ["color"] = "Color", ["dimen"] = "Dimension", ["drawable"] = "Drawable", ["menu"] = "Menu", ["values"] = "Values",
        };

        internal static string Kind(string xmlName) => Kinds.TryGetValue(xmlName, out var kind) ? kind : xmlName;

        /// <summary>
        /// Reads the assemblies that use the stand-in, loading the ones they reference.
        /// </summary>
        static void Scan()
        {
            List<Assembly> fresh;
            while ((fresh = AppDomain.CurrentDomain.GetAssemblies().Where(a => !_seen.Contains(a)).ToList()).Count > 0)
                foreach (var asm in fresh)
                    Scan(asm);
        }

        static void Scan(Assembly asm)
        {
            _seen.Add(asm);
            if (asm != typeof(Res).Assembly && !asm.GetReferencedAssemblies().Any(a => a.Name == typeof(Res).Assembly.GetName().Name))
                return;
            foreach (var reference in asm.GetReferencedAssemblies())
                Assembly.Load(reference);
            var pack = new Pack { Assembly = asm };
            _packs.Add(pack);
            foreach (var kind in asm.GetTypes().Where(t => t.Name == "Resource" && !t.IsNested).SelectMany(t => t.GetNestedTypes()))
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    Add(pack, kind.Name, asm == typeof(Res).Assembly ? field.Name.ToLowerInvariant() : field.Name, (int)field.GetValue(null));
            foreach (var resource in asm.GetManifestResourceNames().Where(n => n.EndsWith(".xml")))
            {
                var parts = resource.Split('.');
                if (parts.Length < 4 || parts[parts.Length - 4] != "Resources")
                    continue;
                XElement root;
                using (var stream = asm.GetManifestResourceStream(resource))
                    root = XDocument.Load(stream).Root;
                var folder = Kind(parts[parts.Length - 3]);
                if (folder != "Values")
                    pack.Files[folder + "/" + parts[parts.Length - 2]] = root;
                else
                    foreach (var value in root.Elements())
                        pack.Values[Kind(value.Name.LocalName) + "/" + Attr(value, "name")] = value;
            }
        }

        static void Add(Pack pack, string kind, string name, int id)
        {
            if (!pack.Ids.TryGetValue(kind, out var names))
                pack.Ids[kind] = names = new Dictionary<string, int>();
            names[name] = id;
            _byId[(kind, id)] = (pack, name);
        }

        internal static (Pack Pack, string Name) Find(string kind, int id)
        {
            lock (_packs)
            {
                if (!_byId.ContainsKey((kind, id)))
                    Scan();
                if (_byId.TryGetValue((kind, id), out var found))
                    return found;
            }
            throw new Resources.NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
        }

        internal static string Name(string kind, int id)
        {
            lock (_packs)
            {
                if (!_byId.ContainsKey((kind, id)))
                    Scan();
                return _byId.TryGetValue((kind, id), out var found) ? found.Item2 : null;
            }
        }

        /// <summary>
        /// The id of a name, looked up first in the given pack, then in every pack; 0 if none.
        /// </summary>
        internal static int IdOf(string kind, string name, Pack first = null)
        {
            lock (_packs)
            {
                Scan();
                foreach (var pack in new[] { first }.Concat(_packs).Where(p => p != null))
                    if (pack.Ids.TryGetValue(kind, out var names) && names.TryGetValue(name, out var id))
                        return id;
                return 0;
            }
        }

        internal static string Attr(XElement element, string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        /// <summary>
        /// The value XML of a resource: its own assembly's first, else any assembly's of that name.
        /// </summary>
        internal static string Value(string kind, int id)
        {
            var (pack, name) = Find(kind, id);
            // The framework's cancel string is the fixed English "Cancel", not localized as on
            // Android.
            if (pack.Assembly == typeof(Res).Assembly && name == "cancel")
                return "Cancel";
            var element = new[] { pack }.Concat(_packs).Select(p => p.Values.TryGetValue(kind + "/" + name, out var e) ? e : null).FirstOrDefault(e => e != null);
            if (element == null)
                throw new Resources.NotFoundException(kind + " " + name + " has no value");
            return kind == "String" ? Text(pack, element.Value) : element.Value.Trim();
        }

        /// <summary>
        /// A text attribute or value: "@string/x" is looked up, other text is taken as written.
        /// </summary>
        internal static string Text(Pack pack, string text)
        {
            if (text == null)
                return null;
            if (text.StartsWith("@string/"))
                return Value("String", IdOf("String", text.Substring(8), pack));
            return text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
        }

        /// <summary>
        /// "@+id/x", "@id/x" or "@android:id/x" as an id; an id no designer names gets a new one.
        /// </summary>
        internal static int RefId(Pack pack, string reference)
        {
            if (reference == null)
                return 0;
            var name = reference.Substring(reference.IndexOf('/') + 1);
            var id = IdOf("Id", name, reference.StartsWith("@android:") ? _packs.First(p => p.Assembly == typeof(Res).Assembly) : pack);
            if (id == 0)
                lock (_packs)
                    Add(pack, "Id", name, id = _nextId++);
            return id;
        }

        internal static View Inflate(Context context, int layout)
        {
            var (pack, name) = Find("Layout", layout);
            // Every framework layout, whatever its id, gives a plain TextView with id text1.
            if (pack.Assembly == typeof(Res).Assembly)
                return new TextView(context) { Id = Android.Resource.Id.Text1 };
            return Build(context, pack, pack.Files["Layout/" + name]);
        }

        static View Build(Context context, Pack pack, XElement element)
        {
            var type = ViewType(element.Name.LocalName);
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(withAttrs != null ? withAttrs.Invoke(new object[] { context, new AttributeSet() }) : Activator.CreateInstance(type, context));
            view.Id = RefId(pack, Attr(element, "id"));
            if (view is TextView text && Attr(element, "text") != null)
                text.Text = Text(pack, Attr(element, "text"));
            var visibility = Attr(element, "visibility");
            if (visibility != null)
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (view is EditText edit && Attr(element, "inputType") == "textPassword")
                edit.InputType |= Android.Text.InputTypes.TextVariationPassword;
            if (view is CompoundButton check && Attr(element, "checked") == "true")
                check.Checked = true;
            if (view.LayoutParameters == null)
                view.LayoutParameters = new ViewGroup.MarginLayoutParams(Size(Attr(element, "layout_width")), Size(Attr(element, "layout_height")));
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(context, pack, child));
            return view;
        }

        static int Size(string size)
        {
            if (size == null || size == "wrap_content")
                return ViewGroup.LayoutParams.WrapContent;
            if (size == "match_parent" || size == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            // Units are dropped, so "48dp" becomes 48 pixels where Android scales by density.
            return (int)float.Parse(new string(size.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A simple element name is a stand-in widget (Android.Widget/Android.Views); a dotted name
        /// is the loaded type whose full name matches it, ignoring case.
        /// </summary>
        static Type ViewType(string name)
        {
            lock (_types)
            {
                if (_types.TryGetValue(name, out var type))
                    return type;
                var names = name.Contains('.') ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name };
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => _packs.Any(p => p.Assembly == a) ? a.GetTypes() : Type.EmptyTypes)
                    .FirstOrDefault(t => names.Any(n => string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase)) && typeof(View).IsAssignableFrom(t));
                // An unknown tag throws InvalidOperationException, where Android's inflater throws
                // InflateException.
                return _types[name] = type ?? throw new InvalidOperationException("no view class " + name);
            }
        }

        class AttributeSet : Java.Lang.Object, IAttributeSet { }
    }
}
