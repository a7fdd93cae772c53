// Small working replacement for Cheeseknife (Com.Lilarcor.Cheeseknife), which NuGet doesn't serve:
// [InjectView(id)] fields are filled with FindViewById, [InjectOnItemClick(id)] methods are wired
// to that list's ItemClick, and Reset empties the injected fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Com.Lilarcor.Cheeseknife
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectViewAttribute : Attribute
    {
        public InjectViewAttribute(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class InjectOnItemClickAttribute : Attribute
    {
        public InjectOnItemClickAttribute(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public static class Cheeseknife
    {
        public static void Inject(Activity parent) => Inject(parent, parent.FindViewById);

        public static void Inject(object parent, View view) => Inject(parent, view.FindViewById);

        public static void Reset(object parent)
        {
            foreach (var field in Members(parent.GetType(), t => t.GetFields(Declared)).Where(f => f.IsDefined(typeof(InjectViewAttribute))))
                field.SetValue(parent, null);
        }

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void Inject(object parent, Func<int, View> find)
        {
            foreach (var field in Members(parent.GetType(), t => t.GetFields(Declared)))
            {
                var view = field.GetCustomAttribute<InjectViewAttribute>();
                if (view != null)
                    field.SetValue(parent, find(view.Value));
            }
            foreach (var method in Members(parent.GetType(), t => t.GetMethods(Declared)))
            {
                var click = method.GetCustomAttribute<InjectOnItemClickAttribute>();
                if (click != null && find(click.Value) is AdapterView list)
                    list.ItemClick += (s, e) => method.Invoke(parent, new[] { s, e });
            }
        }

        static IEnumerable<T> Members<T>(Type type, Func<Type, T[]> members)
        {
            for (; type != null; type = type.BaseType)
                foreach (var member in members(type))
                    yield return member;
        }
    }
}
