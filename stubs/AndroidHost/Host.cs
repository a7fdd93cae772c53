// The host's side of the Android stand-in (stubs/MonoAndroid): starts an app on it, runs the
// commands a user types instead of touching a screen (DESIGN §2, README), and keeps the lines
// the screen prints as it changes. Tests drive this class the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using MonoAndroid;
using AlertDialog = Android.App.AlertDialog;

namespace AndroidHost
{
    public class Host : IDisposable
    {
        class CommandError : Exception
        {
            public CommandError(string message) : base(message) { }
        }

        readonly List<string> _lines = new List<string>();
        int _mark;

        public Host(Phone phone = null)
        {
            Phone = phone ?? new Phone();
        }

        /// <summary>The phone's settings; a test may change them at any time.</summary>
        public Phone Phone { get; }

        /// <summary>Where each printed line is also written as it comes.</summary>
        public TextWriter Echo { get; set; }

        public bool Quit { get; private set; }

        /// <summary>Everything printed so far, one line each.</summary>
        public string Output
        {
            get { lock (_lines) return string.Join("\n", _lines); }
        }

        /// <summary>
        /// Creates the app's [Application] class and starts its MainLauncher activity; returns
        /// what was printed.
        /// </summary>
        public string Start(Assembly app)
        {
            Device.Start(Phone, Print);
            Mark();
            Device.Invoke(() => Device.StartApp(app));
            return Settle();
        }

        /// <summary>
        /// Runs one command as the user types it and waits until the app is idle; returns what
        /// was printed meanwhile.
        /// </summary>
        public string Run(string command)
        {
            Mark();
            var words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            if (words[0] == "quit")
                Quit = true;
            else if (words[0] == "wait")
                Thread.Sleep(TimeSpan.FromSeconds(double.TryParse(words.Length > 1 ? words[1] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) ? seconds : 0));
            else
                Device.Invoke(() =>
                {
                    try
                    {
                        Execute(words);
                    }
                    catch (CommandError e)
                    {
                        Print("error: " + e.Message);
                    }
                });
            return Settle();
        }

        /// <summary>
        /// Waits until the output since the last command, or the screen, shows the text.
        /// </summary>
        public bool WaitFor(string text, double seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                string screen = null;
                Device.Invoke(() => screen = string.Join("\n", Screen()));
                if (Since().Contains(text) || screen.Contains(text))
                {
                    Settle();
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose() => Device.Stop();

        void Print(string line)
        {
            lock (_lines)
                _lines.Add(line);
            Echo?.WriteLine(line);
        }

        void Mark()
        {
            lock (_lines)
                _mark = _lines.Count;
        }

        string Since()
        {
            lock (_lines)
                return string.Join("\n", _lines.Skip(_mark));
        }

        string Settle()
        {
            Device.WaitIdle();
            Device.Invoke(Device.DrawPass);
            return Since();
        }

        #region Commands

        void Execute(string[] words)
        {
            switch (words[0])
            {
                case "screen":
                    Device.DrawPass();
                    foreach (var line in Screen())
                        Print(line);
                    break;
                case "click":
                    Click(Find(Arg(words, 1)));
                    break;
                case "item":
                case "longitem":
                    Item(Find(Arg(words, 1)), Number(Arg(words, 2)), words[0] == "longitem");
                    break;
                case "text":
                    As<TextView>(Find(Arg(words, 1))).Text = string.Join(" ", words.Skip(2));
                    break;
                case "select":
                    As<AbsSpinner>(Find(Arg(words, 1))).SetSelection(Number(Arg(words, 2)));
                    break;
                case "touch":
                    Touch(Find(Arg(words, 1)), Arg(words, 2), words.Skip(3).Select(w => (float)Number(w)).ToArray());
                    break;
                case "menu":
                    Menu(Arg(words, 1));
                    break;
                case "dialog":
                    DialogCommand(Arg(words, 1), words.Length > 2 ? words[2] : null);
                    break;
                case "back":
                    Back();
                    break;
                case "wifi":
                    Device.SetWifi(Arg(words, 1) == "off" ? null : string.Join(" ", words.Skip(1)));
                    break;
                case "start":
                    Device.Launch(new Intent(Device.App, ActivityType(Arg(words, 1))));
                    break;
                default:
                    throw new CommandError("unknown command " + words[0]);
            }
        }

        static string Arg(string[] words, int index) => index < words.Length ? words[index] : throw new CommandError(words[0] + ": missing argument");

        static int Number(string text) => int.TryParse(text, out var n) ? n : throw new CommandError(text + " is not a number");

        static T As<T>(View view) where T : class => view as T ?? throw new CommandError(Device.IdName(view.Id) + " is a " + view.GetType().Name);

        /// <summary>
        /// The shown view of that id name: on the dialog on top if there is one, else on the top
        /// activity.
        /// </summary>
        static View Find(string name)
        {
            var dialog = Device.TopDialog;
            var root = dialog != null ? dialog.Content : Device.Top?.Content;
            var view = root?.Tree().FirstOrDefault(v => v.IsShown && Device.IdName(v.Id) == name);
            if (view == null)
                throw new CommandError("no view " + name + " on screen" + (dialog != null ? " (a dialog is open)" : ""));
            if (!view.Enabled)
                throw new CommandError(name + " is disabled");
            return view;
        }

        /// <summary>A touch listener gets the press and the release; if it takes them, no click.</summary>
        static void Click(View view)
        {
            var listener = view.TouchListener;
            if (listener != null)
            {
                listener.OnTouch(view, new MotionEvent(MotionEventActions.Down, view.Width / 2f, view.Height / 2f));
                if (listener.OnTouch(view, new MotionEvent(MotionEventActions.Up, view.Width / 2f, view.Height / 2f)))
                    return;
            }
            view.PerformClick();
        }

        static void Item(View view, int position, bool longClick)
        {
            // Choosing a suggestion here only sets the text to the item's ToString; Android's
            // AutoCompleteTextView also calls its item-click listener when a suggestion is chosen.
            if (view is AutoCompleteTextView suggestions && suggestions.Adapter != null && position < suggestions.Adapter.Count)
            {
                suggestions.Text = suggestions.Adapter.GetItem(position).ToString();
                return;
            }
            var list = As<AdapterView>(view);
            if (list.Rows == null || position < 0 || position >= list.Rows.Count)
                throw new CommandError(Device.IdName(view.Id) + " has no row " + position);
            list.PerformItemClick(position, longClick);
        }

        static void Touch(View view, string action, float[] point)
        {
            var actions = new Dictionary<string, MotionEventActions> { ["down"] = MotionEventActions.Down, ["move"] = MotionEventActions.Move, ["up"] = MotionEventActions.Up, ["cancel"] = MotionEventActions.Cancel };
            if (!actions.ContainsKey(action))
                throw new CommandError("touch: down, move, up or cancel");
            if (view.TouchListener == null)
                throw new CommandError(Device.IdName(view.Id) + " takes no touches");
            view.TouchListener.OnTouch(view, new MotionEvent(actions[action], point.Length == 2 ? point[0] : view.Width / 2f, point.Length == 2 ? point[1] : view.Height / 2f));
        }

        static void Menu(string name)
        {
            var activity = Device.Top ?? throw new CommandError("no activity");
            if (Device.TopDialog != null)
                throw new CommandError("a dialog is open");
            // "home" is accepted whether or not the screen shows the up arrow, while on Android
            // the home button can only be pressed when the action bar enables it.
            var item = name == "home" ? new MenuItem { ItemId = Android.Resource.Id.Home }
                : activity.OptionsMenu.Items.FirstOrDefault(i => Device.IdName(i.ItemId) == name) ?? throw new CommandError("no menu item " + name);
            activity.SelectMenuItem(item);
        }

        static void DialogCommand(string action, string argument)
        {
            var dialog = Device.TopDialog ?? throw new CommandError("no dialog");
            var alert = dialog as AlertDialog;
            var buttons = new Dictionary<string, int> { ["positive"] = -1, ["negative"] = -2, ["neutral"] = -3 };
            if (buttons.ContainsKey(action))
            {
                if (alert == null || !alert.Buttons.ContainsKey(buttons[action]))
                    throw new CommandError("the dialog has no " + action + " button");
                alert.Press(buttons[action]);
            }
            else if (action == "cancel")
            {
                if (!dialog.Cancelable)
                    throw new CommandError("the dialog can't be cancelled");
                dialog.Cancel();
            }
            else if (action == "item" || action == "check")
            {
                var n = Number(argument);
                if (alert?.Items == null || n < 0 || n >= alert.Items.Length || (action == "check") != (alert.Checked != null))
                    throw new CommandError("the dialog has no " + (action == "check" ? "checkbox " : "item ") + n);
                if (action == "check")
                    alert.Toggle(n);
                else
                    alert.PressItem(n);
            }
            else if (action == "time")
            {
                var picker = dialog as TimePickerDialog ?? throw new CommandError("the dialog is no time picker");
                if (!TimeSpan.TryParseExact(argument ?? "", "h\\:mm", CultureInfo.InvariantCulture, out var time))
                    throw new CommandError("dialog time HH:MM");
                picker.SetTime(time.Hours, time.Minutes);
                picker.Press(-1);
            }
            else
                throw new CommandError("dialog positive|negative|neutral|cancel|item N|check N|time HH:MM");
        }

        /// <summary>
        /// Back cancels a cancelable dialog, closes an open drawer, or goes to the activity.
        /// </summary>
        static void Back()
        {
            var dialog = Device.TopDialog;
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                return;
            }
            var activity = Device.Top ?? throw new CommandError("no activity");
            if (!activity.Content.Tree().OfType<DrawerLayout>().ToList().Any(d => d.CloseAll()))
                activity.OnBackPressed();
        }

        static Type ActivityType(string name)
        {
            return Device.AppAssembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && (t.Name == name || t.FullName == name))
                ?? throw new CommandError("no activity class " + name);
        }

        #endregion

        /// <summary>
        /// The top activity (title, visible views, list rows, options menu) and the dialogs on it.
        /// </summary>
        static List<string> Screen()
        {
            var lines = new List<string>();
            var activity = Device.Top;
            if (activity == null)
            {
                lines.Add("screen: no activity");
                return lines;
            }
            lines.Add("activity: " + activity.GetType().Name + " \"" + activity.Title + "\"" + ((activity as AppCompatActivity)?.SupportActionBar?.HomeAsUp == true ? " [up]" : ""));
            foreach (var child in activity.Content.Children.ToArray())
                Device.Describe(child, "  ", lines);
            var menu = activity.OptionsMenu.Items;
            if (menu.Count > 0)
                lines.Add("  menu: " + string.Join(", ", menu.Select(i => Device.IdName(i.ItemId) + " \"" + i.Title + "\"")));
            foreach (var dialog in Device.Dialogs.ToList())
                lines.AddRange(Device.Describe(dialog));
            return lines;
        }
    }
}
