// Stand-in for an Android device: boots the Android stand-in, starts the app's launcher activity
// and answers the typed commands of the device (the same class serves the program and the tests).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    public sealed class Device
    {
        readonly StringBuilder printed = new StringBuilder();
        readonly Action<string> echo;

        /// <summary>Starts the app on a phone (or a tablet) whose data folder is dataDir (default device-data/ in the repository).</summary>
        public Device(bool tablet = false, string dataDir = null, Action<string> echo = null)
        {
            this.echo = echo;
            DataDir = Path.GetFullPath(dataDir ?? Path.Combine(Host.Root, "device-data"));
            Directory.CreateDirectory(DataDir);
            // The app's personal folder (SpecialFolder.MyDocuments/Personal) is the data folder.
            System.Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataDir);
            var app = Assembly.Load("AstrologicalChartsPro");
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);
            Host.Loop.Clear();
            Host.Boot(app, tablet, DataDir);
            Host.Output = Print;
            Do(() => Host.StartActivity(Host.App, new Intent(Host.App, launcher), -1));
        }

        public string DataDir { get; }

        /// <summary>Everything the device printed since it started.</summary>
        public string Transcript { get; private set; } = "";

        /// <summary>The app's process has ended (Process.KillProcess).</summary>
        public bool Killed => Host.Killed;

        void Print(string line)
        {
            printed.AppendLine(line);
            echo?.Invoke(line);
        }

        /// <summary>Runs an action on the UI thread, then the work it queued; returns what was printed meanwhile.</summary>
        string Do(Action action)
        {
            printed.Clear();
            if (Host.Killed)
                Print("the app's process has ended");
            else
            {
                // Work that came back to the UI thread since the last command (a Task's continuation) runs first, as a phone's looper runs it at once.
                Host.Loop.RunUntilIdle();
                Host.Loop.Run(action);
                Host.Loop.RunUntilIdle();
                if (Host.Killed)
                    Print("process killed");
            }
            var text = printed.ToString();
            Transcript += text;
            return text;
        }

        /// <summary>One command line as typed on the device.</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    case "screen": return Screen();
                    case "tap": return Tap(rest);
                    case "long": return Long(rest);
                    case "type": return Type(args[0], rest.Substring(args[0].Length).TrimStart());
                    case "pick": return Pick(args[0], Int(args[1]));
                    case "check": return Check(rest);
                    case "menu": return Menu(rest == "" ? null : rest);
                    case "tab": return Tab(Int(rest));
                    case "button": return Button(rest);
                    case "item": return Item(Int(rest));
                    case "date": return Date(Int(args[0]), Int(args[1]), Int(args[2]));
                    case "time": return Time(Int(args[0]), Int(args[1]), args.Length > 2 ? Int(args[2]) : 0);
                    case "back": return Back();
                    case "gps": return Gps(double.Parse(args[0], CultureInfo.InvariantCulture), double.Parse(args[1], CultureInfo.InvariantCulture));
                    case "alarms": return Alarms();
                    case "fire": return Fire();
                    case "picked": return Picked(rest);
                    default: return Say("unknown command: " + words[0]);
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                return Say("bad arguments: " + line);
            }
        }

        static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);

        object Top => Host.Windows.LastOrDefault();

        string Say(string text) => Do(() => Print(text));

        /// <summary>What the user sees: the top window and its views.</summary>
        public string Screen()
        {
            return Do(() => Print(new ScreenWriter().Write(Top).TrimEnd('\n')));
        }

        /// <summary>The views of the top window (with an activity's action bar view), depth first.</summary>
        IEnumerable<View> Views()
        {
            return Host.Roots(Top).SelectMany(All);
        }

        static IEnumerable<View> All(View v) => new[] { v }.Concat(v.Children.SelectMany(All));

        /// <summary>A shown view of the top window by its id name (or number); ID@N is the view of that id in row N of a list.</summary>
        View Find(string id)
        {
            int at = id.LastIndexOf('@');
            if (at > 0 && int.TryParse(id.Substring(at + 1), out int row))
            {
                View found = null;
                Do(() => found = Shown(Views()).OfType<AdapterView>()
                    .Where(list => row >= 0 && row < (list.RowAdapter?.Count ?? 0))
                    .Select(list => Shown(All(RowView(list, row))).FirstOrDefault(v => Named(v, id.Substring(0, at))))
                    .FirstOrDefault(v => v != null));
                return found;
            }
            return Shown(Views()).FirstOrDefault(v => Named(v, id));
        }

        /// <summary>Row n of a list as the screen shows it: a list lays out its rows in order from where it is scrolled to, so those above row n are made first.</summary>
        static View RowView(AdapterView list, int n)
        {
            for (int i = list is ListView lv ? Math.Min(lv.FirstVisible, n) : n; i < n; i++)
                list.RowAdapter.GetView(i, null, list);
            return list.RowAdapter.GetView(n, null, list);
        }

        /// <summary>A view with an id by its id name or number; one without (made in code) by the type name the screen shows for it.</summary>
        static bool Named(View v, string id) => v.Id != -1 ? Host.ResourceName(v.Id) == id || v.Id.ToString() == id : (v.TypeName ?? v.GetType().Name) == id;

        /// <summary>The views of a tree (parents first) that are shown, not gone or inside a hidden one.</summary>
        static IEnumerable<View> Shown(IEnumerable<View> views)
        {
            var hidden = new HashSet<View>();
            foreach (var v in views)
            {
                if (v.Visibility != ViewStates.Visible || (v.ParentView != null && hidden.Contains(v.ParentView)))
                    hidden.Add(v);
                else
                    yield return v;
            }
        }

        string OnView<T>(string id, Action<T> action) where T : View
        {
            var view = Find(id);
            if (view == null)
                return Say("no view " + id + " on the screen");
            if (!(view is T t))
                return Say(id + " is a " + view.GetType().Name + ", not a " + typeof(T).Name);
            if (!view.Enabled)
                return Say(id + " is disabled");
            return Do(() => action(t));
        }

        public string Tap(string id) => OnView<View>(id, v => v.PerformTap());

        public string Long(string id) => OnView<View>(id, v => v.PerformLongClick());

        public string Type(string id, string text) => OnView<EditText>(id, v => v.Text = text);

        public string Check(string id) => OnView<CompoundButton>(id, v => v.PerformTap());

        /// <summary>Chooses row n of a list (item click) or a spinner (item selected), or drags a seek bar to n.</summary>
        public string Pick(string id, int n)
        {
            var found = Find(id);
            if (found is SeekBar bar)
                return Do(() => bar.Progress = n);
            if (!(found is AdapterView view))
                return Say("no list or spinner " + id + " on the screen");
            var count = view.RowAdapter?.Count ?? 0;
            if (n < 0 || n >= count)
                return Say(id + " has no row " + n + " (" + count + " rows)");
            return Do(() =>
            {
                if (view is AbsSpinner spinner)
                {
                    spinner.SetSelection(n);
                    // A spinner in a list row is laid out with its row, which the layout pass over the window does not reach.
                    if (id.Contains('@'))
                        spinner.LayoutSelection();
                }
                else
                    view.PerformItemClick(RowView(view, n), n);
            });
        }

        /// <summary>Lists the menu showing (a popup or sub-menu, else the options menu), or chooses its item.</summary>
        public string Menu(string id = null)
        {
            Android.Views.Menu menu;
            string created = "";
            if (Top is PopupMenu popup)
                menu = (Android.Views.Menu)popup.Menu;
            else if (Top is SubMenuWindow sub)
                menu = sub.Menu;
            else if (Top is Activity activity)
            {
                if (activity.OptionsMenu == null)
                {
                    var options = new Android.Views.Menu();
                    bool show = false;
                    created = Do(() => show = activity.OnCreateOptionsMenu(options));
                    if (show)
                        activity.OptionsMenu = options;
                }
                menu = activity.OptionsMenu;
                if (activity.ActionBar.HomeAsUp)
                {
                    // The bar's up button comes first, as the item "home".
                    var withHome = new Android.Views.Menu();
                    withHome.Items.Add(new MenuItem(ActionBar.HomeId, 0, "Navigate up"));
                    withHome.Items.AddRange(menu?.Items ?? new List<MenuItem>());
                    menu = withHome;
                }
            }
            else
                return Say("no menu here");
            if (menu == null || !menu.Visible.Any())
                return created + Say("no menu here");
            if (id == null)
                return created + Say(string.Join("\n", menu.Visible.Select(i => "  " + ItemName(i) + " \"" + i.Title + "\"" + (i.SubMenu != null ? " >" : ""))));
            var item = menu.Visible.FirstOrDefault(i => ItemName(i) == id || i.ItemId.ToString() == id);
            if (item == null)
                return created + Say("no menu item " + id);
            return created + Do(() =>
            {
                var top = Top;
                if (top is PopupMenu p)
                    p.Choose(item);
                else
                {
                    var owner = top is SubMenuWindow w ? w.Owner : (Activity)top;
                    if (top is SubMenuWindow)
                        Host.Windows.Remove(top);
                    owner.OnMenuItemSelected(0, item);
                    if (item.SubMenu != null)
                        Host.Windows.Add(new SubMenuWindow(owner, item));
                }
            });
        }

        internal static string ItemName(MenuItem item) => item.ItemId == ActionBar.HomeId ? "home" : item.ItemId > 0 && !Host.ResourceName(item.ItemId).StartsWith("0x") ? Host.ResourceName(item.ItemId) : item.ItemId.ToString();

        /// <summary>A sub-menu opened from the options menu.</summary>
        internal sealed class SubMenuWindow
        {
            public SubMenuWindow(Activity owner, MenuItem item)
            {
                Owner = owner;
                Item = item;
            }

            public Activity Owner { get; }

            public MenuItem Item { get; }

            public Android.Views.Menu Menu => Item.SubMenu;
        }

        public string Tab(int n)
        {
            if (!(Top is Activity a) || n < 0 || n >= a.ActionBar.Tabs.Count)
                return Say("no tab " + n);
            return Do(() => a.ActionBar.SelectTab(a.ActionBar.Tabs[n]));
        }

        /// <summary>Presses a button of the dialog showing: positive, negative or neutral.</summary>
        public string Button(string which)
        {
            int index = Array.IndexOf(new[] { "positive", "negative", "neutral" }, which);
            if (!(Top is AlertDialog dialog) || index < 0 || dialog.ButtonTexts[index] == null)
                return Say("no " + which + " button here");
            return Do(() => dialog.Press(index));
        }

        /// <summary>Chooses row n of the list in the dialog showing.</summary>
        public string Item(int n)
        {
            if (!(Top is Dialog))
                return Say("no dialog here");
            var list = Views().OfType<ListView>().FirstOrDefault(l => l.Visibility == ViewStates.Visible);
            if (list == null)
                return Say("no list in this dialog");
            if (n < 0 || n >= (list.Adapter?.Count ?? 0))
                return Say("no row " + n);
            return Do(() => list.PerformItemClick(RowView(list, n), n));
        }

        /// <summary>Answers the date picker showing with year, month (1-12) and day.</summary>
        public string Date(int year, int month, int day)
        {
            if (!(Top is DatePickerDialog dialog))
                return Say("no date picker here");
            return Do(() =>
            {
                dialog.DatePicker.UpdateDate(year, month - 1, day);
                dialog.Press(0);
            });
        }

        /// <summary>Answers the time picker showing (a TimePicker, or the hour/minute/second pickers) and confirms it.</summary>
        public string Time(int hour, int minute, int second = 0)
        {
            if (!(Top is AlertDialog dialog))
                return Say("no time picker here");
            var timePicker = Views().OfType<TimePicker>().FirstOrDefault();
            var pickers = Views().OfType<NumberPicker>().Where(p => p.Visibility == ViewStates.Visible).ToList();
            if (timePicker == null && pickers.Count < 2)
                return Say("no time picker here");
            return Do(() =>
            {
                if (timePicker != null)
                    timePicker.Set(hour, minute);
                else
                {
                    var values = new[] { hour, minute, second };
                    for (int i = 0; i < Math.Min(3, pickers.Count); i++)
                        pickers[i].Pick(values[i]);
                }
                if (dialog.ButtonTexts[0] != null)
                    dialog.Press(0);
            });
        }

        /// <summary>The Back key: closes a menu or dialog, else goes back from the activity.</summary>
        public string Back() => Do(() =>
        {
            switch (Top)
            {
                case PopupMenu popup:
                    popup.Dismiss();
                    break;
                case SubMenuWindow sub:
                    Host.Windows.Remove(sub);
                    break;
                case Dialog dialog:
                    dialog.Cancel();
                    break;
                case Activity activity:
                    activity.OnBackPressed();
                    break;
                default:
                    Print("no app on the screen");
                    break;
            }
        });

        /// <summary>A location fix from the GPS for the listeners.</summary>
        public string Gps(double latitude, double longitude) => Do(() =>
        {
            var fix = new Location { Latitude = latitude, Longitude = longitude };
            LocationManager.Last = fix;
            foreach (var listener in LocationManager.Listeners.ToList())
                listener.OnLocationChanged(fix);
        });

        /// <summary>The alarms set, the next first.</summary>
        public string Alarms()
        {
            if (Host.Alarms.Count == 0)
                return Say("no alarms");
            return Say(string.Join("\n", Host.Alarms.OrderBy(a => a.TriggerAt).Select(a =>
                "alarm in " + TimeSpan.FromMilliseconds(Math.Max(0, a.TriggerAt - Host.Uptime)).ToString(@"d\.hh\:mm\:ss") + ": " + a.Operation.Intent)));
        }

        /// <summary>The other app started for a result (the image picker) answers with the file chosen there.</summary>
        public string Picked(string file)
        {
            var caller = Host.ResultWaiting;
            if (caller == null || caller.Finished || file == "")
                return Say("no app waits for a file");
            Host.ResultWaiting = null;
            var data = new Intent { Data = Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(file))) };
            return Do(() => caller.PerformResult(Host.ResultRequest, Result.Ok, data));
        }

        /// <summary>Delivers the next alarm to its receiver now.</summary>
        public string Fire()
        {
            if (Host.Alarms.Count == 0)
                return Say("no alarms");
            return Do(() => Host.FireNext());
        }
    }
}
