// Stand-in for Android: the part of the Android system that runs the app. It holds the windows
// (activities, dialogs, popup menus), the UI thread's looper, the app's resources and the device's
// services, and the device program (stubs/Device) drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;

namespace Android
{
    internal static class Host
    {
        /// <summary>The repository: the folder that holds AstrologicalChartsPro.csproj.</summary>
        internal static readonly string Root = FindRoot();

        internal static string DataDir;
        internal static bool Tablet;
        internal static Assembly AppAssembly;
        internal static Action<string> Output = Console.WriteLine;
        internal static bool Killed;
        internal static DisplayMetrics Metrics;
        internal static Context App;
        internal static readonly Resources Resources = new Resources();
        internal static readonly AssetManager Assets = new AssetManager();
        internal static readonly ContentResolver ContentResolver = new ContentResolver();

        /// <summary>The windows from bottom to top: activities, and the dialogs and popup menus shown over them.</summary>
        internal static readonly List<object> Windows = new List<object>();

        internal static readonly List<Alarm> Alarms = new List<Alarm>();

        /// <summary>The app's activity that started another app for a result (the image picker), and its request code.</summary>
        internal static Activity ResultWaiting;
        internal static int ResultRequest;
        internal static readonly Looper Loop = new Looper();
        static readonly DateTime bootTime = DateTime.UtcNow;

        internal static long Uptime => (long)(DateTime.UtcNow - bootTime).TotalMilliseconds;

        internal static IEnumerable<Activity> Activities => Windows.OfType<Activity>();

        internal static void Print(string line) => Output(line);

        internal static void Post(Action action) => Loop.Post(_ => action(), null);

        static string FindRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "AstrologicalChartsPro.csproj")))
                    return dir.FullName;
            throw new InvalidOperationException("AstrologicalChartsPro.csproj not found above " + AppContext.BaseDirectory);
        }

        /// <summary>Prepares a fresh device: data folder, screen, resources of the app.</summary>
        internal static void Boot(Assembly app, bool tablet, string dataDir)
        {
            AppAssembly = app;
            Tablet = tablet;
            DataDir = dataDir;
            Killed = false;
            Windows.Clear();
            Alarms.Clear();
            ResultWaiting = null;
            PendingIntent.All.Clear();
            Locations.LocationManager.Listeners.Clear();
            SharedPreferences.Reset();
            // The screen is fixed at one of two made-up devices, phone or tablet, instead of being
            // read from real hardware as Android does.
            Metrics = tablet
                ? new DisplayMetrics { WidthPixels = 1600, HeightPixels = 2560, Density = 2f, Xdpi = 320f, Ydpi = 320f }
                : new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f, Xdpi = 480f, Ydpi = 480f };
            LoadResourceTable();
            strings = null;
            App = new Application();
        }

        internal sealed class ProcessKilled : Exception
        {
            public ProcessKilled() : base("process killed")
            {
            }
        }

        internal static void Kill()
        {
            Killed = true;
            throw new ProcessKilled();
        }

        // ---- activities ----

        /// <summary>Starts an activity of the app, or hands an intent for another app to the device, which prints it.</summary>
        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            // An intent without a component class is only printed and, given a request code,
            // remembered as waiting for a result, whereas Android resolves such an intent to
            // another app and starts it.
            if (intent.Component == null)
            {
                Print("intent: " + intent);
                if (requestCode >= 0 && from is Activity waiting)
                {
                    ResultWaiting = waiting;
                    ResultRequest = requestCode;
                }
                return;
            }
            var caller = from as Activity;
            Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                if (requestCode >= 0)
                {
                    activity.ResultTo = caller;
                    activity.RequestCode = requestCode;
                }
                var below = Activities.LastOrDefault();
                Windows.Add(activity);
                activity.PerformCreate();
                if (activity.Finished)
                    return;
                if (below != null)
                {
                    below.PerformStop();
                    if (Attribute(below.GetType())?.NoHistory == true)
                        Remove(below);
                }
                activity.PerformStart();
            });
        }

        internal static ActivityAttribute Attribute(Type type) => type.GetCustomAttribute<ActivityAttribute>(false);

        internal static string Label(Activity activity) => Attribute(activity.GetType())?.Label ?? AppLabel();

        static string AppLabel()
        {
            var manifest = Path.Combine(Root, "Properties", "AndroidManifest.xml");
            if (!File.Exists(manifest))
                return "";
            var label = (string)XDocument.Load(manifest).Root.Element("application")?.Attribute(Inflater.Android + "label");
            return label == null ? "" : ResolveText(label);
        }

        /// <summary>Takes an activity off the screen with the dialogs and menus shown over it.</summary>
        static void Remove(Activity activity)
        {
            activity.Finished = true;
            int at = Windows.IndexOf(activity), end = at + 1;
            while (end < Windows.Count && !(Windows[end] is Activity))
            {
                if (Windows[end] is Dialog d)
                    d.Showing = false;
                end++;
            }
            if (at >= 0)
                Windows.RemoveRange(at, end - at);
        }

        /// <summary>Closes the activity; the one below it comes back (OnStart).</summary>
        internal static void Finish(Activity activity)
        {
            if (activity.Finished)
                return;
            bool wasTop = Activities.LastOrDefault() == activity;
            activity.PerformStop();
            Remove(activity);
            var below = Activities.LastOrDefault();
            if (activity.ResultTo != null && !activity.ResultTo.Finished)
                activity.ResultTo.PerformResult(activity.RequestCode, Result.Canceled, null);
            if (wasTop && below != null && !below.Started)
                Post(() =>
                {
                    if (!below.Finished && Activities.LastOrDefault() == below)
                        below.PerformStart();
                });
        }

        internal static void FinishAffinity(Activity activity)
        {
            foreach (var a in Activities.Reverse().ToList())
                Finish(a);
        }

        /// <summary>Puts a fragment's view into the container of the activity (replacing what was there).</summary>
        internal static void AttachFragment(Activity activity, int containerId, Fragment fragment)
        {
            var container = activity.FindViewById<ViewGroup>(containerId)
                ?? throw new Java.Lang.IllegalArgumentException("No view found for id " + ResourceName(containerId) + " for fragment " + fragment.GetType().Name);
            container.RemoveAllViews();
            CreateFragmentView(activity, container, fragment);
            fragment.OnStart();
        }

        /// <summary>Creates a fragment of the activity (OnCreate, OnCreateView) and adds its view to the container.</summary>
        internal static void CreateFragmentView(Activity activity, ViewGroup container, Fragment fragment)
        {
            fragment.Activity = activity;
            fragment.OnCreate(null);
            fragment.View = fragment.OnCreateView(activity.LayoutInflater, container, null);
            if (fragment.View != null)
                container.AddView(fragment.View);
        }

        /// <summary>The root views of a window: an activity's content and action bar view, a dialog's title and content.</summary>
        internal static IEnumerable<View> Roots(object window)
        {
            var roots = window switch
            {
                Activity a => new[] { a.ContentView, a.ActionBar.CustomView },
                Dialog d => new[] { d.CustomTitle, d.ContentView },
                _ => new View[0]
            };
            return roots.Where(v => v != null);
        }

        /// <summary>The layout pass over the shown windows (the top activity and what is over it): spinners report new selections.</summary>
        internal static bool Layout()
        {
            int top = Windows.FindLastIndex(w => w is Activity);
            bool changed = false;
            void Walk(View v)
            {
                if (v.Visibility != ViewStates.Visible)
                    return;
                if (v is Widget.AbsSpinner spinner)
                    changed |= spinner.LayoutSelection();
                foreach (var child in v.Children.ToList())
                    Walk(child);
            }
            foreach (var window in Windows.Skip(Math.Max(0, top)).ToList())
                foreach (var root in Roots(window))
                    Walk(root);
            return changed;
        }

        // ---- services ----

        internal static Java.Lang.Object GetSystemService(string name) => name switch
        {
            Context.AlarmService => new AlarmManager(),
            Context.ClipboardService => new ClipboardManager(),
            Context.LocationService => new Locations.LocationManager(),
            _ => null
        };

        internal sealed record Alarm(AlarmType Type, long TriggerAt, PendingIntent Operation);

        /// <summary>Delivers the next alarm to its broadcast receiver.</summary>
        internal static Alarm FireNext()
        {
            var next = Alarms.OrderBy(a => a.TriggerAt).FirstOrDefault();
            if (next == null)
                return null;
            Alarms.Remove(next);
            // Alarms fire only when the device asks, earliest trigger time first, not when their
            // time comes as on Android, and the alarm type is never consulted.
            var receiver = (BroadcastReceiver)Activator.CreateInstance(next.Operation.Intent.Component);
            receiver.OnReceive(App, next.Operation.Intent);
            return next;
        }

        // ---- resources ----

        static readonly Dictionary<int, (string Kind, string Name)> names = new Dictionary<int, (string, string)>();
        static readonly Dictionary<(string Kind, string Name), int> ids = new Dictionary<(string, string), int>();
        static Dictionary<string, string> strings;
        static string language;
        static int nextId = 0x7f7f0000;

        static void LoadResourceTable()
        {
            names.Clear();
            ids.Clear();
            var types = new[] { AppAssembly.GetType("AstrologicalChartsPro.Resource"), typeof(Android.Resource) };
            foreach (var type in types.Where(t => t != null))
                foreach (var kind in type.GetNestedTypes())
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        int id = (int)f.GetValue(null);
                        names.TryAdd(id, (kind.Name, f.Name));
                        ids.TryAdd((kind.Name, f.Name), id);
                    }
        }

        /// <summary>"Drawable/ic_launcher", the kind and name of a resource number.</summary>
        internal static (string Kind, string Name) Res(int id) =>
            names.TryGetValue(id, out var n) ? n : throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));

        internal static string ResourceName(int id) => names.TryGetValue(id, out var n) ? n.Name : "0x" + id.ToString("x");

        internal static bool IsFramework(int id) => (uint)id >> 24 == 1;

        /// <summary>The number of an id or other resource named in XML; an id not in the class gets a new number.</summary>
        internal static int Id(string kind, string name)
        {
            if (ids.TryGetValue((kind, name), out int id))
                return id;
            // Names are also matched ignoring case, and an unknown name gets a fresh number
            // counting up from nextId, whereas Android fixes every resource number at build time
            // and matches names exactly.
            var match = ids.Keys.FirstOrDefault(k => k.Kind == kind && string.Equals(k.Name, name, StringComparison.OrdinalIgnoreCase));
            if (match.Name != null)
                return ids[match];
            id = nextId++;
            ids[(kind, name)] = id;
            names[id] = (kind, name);
            return id;
        }

        /// <summary>A resource folder of the app ("layout", "menu", "values"...), the tablet's -sw600dp one first.</summary>
        internal static string ResourceFile(string folder, string name, string ext, bool framework = false)
        {
            var res = framework ? Path.Combine(Root, "stubs", "Mono.Android", "Resources") : Path.Combine(Root, "Resources");
            foreach (var dir in Tablet ? new[] { folder + "-sw600dp", folder } : new[] { folder })
            {
                var path = Path.Combine(res, dir, name + ext);
                if (File.Exists(path))
                    return path;
                if (Directory.Exists(Path.Combine(res, dir)))
                {
                    var other = Directory.GetFiles(Path.Combine(res, dir), "*" + ext)
                        .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
                    if (other != null)
                        return other;
                }
            }
            return null;
        }

        internal static string ResourceFile(int id, string ext)
        {
            var (kind, name) = Res(id);
            return ResourceFile(kind.ToLowerInvariant(), name, ext, IsFramework(id))
                ?? throw new Resources.NotFoundException(kind + " resource " + name + ext + " not found");
        }

        /// <summary>The PNG of a drawable or mipmap for this screen's density, and the density of its folder (0: no scaling).</summary>
        internal static (string Path, int Density) Drawable(int id)
        {
            var (kind, name) = Res(id);
            var res = Path.Combine(Root, "Resources");
            if (!Directory.Exists(res))
                return (null, 0);
            var found = new List<(string Path, int Density)>();
            foreach (var dir in Directory.GetDirectories(res, kind.ToLowerInvariant() + "*"))
            {
                var qualifiers = Path.GetFileName(dir).Split('-').Skip(1).ToList();
                if (!Tablet && qualifiers.Any(q => q.StartsWith("sw")))
                    continue;
                var file = Directory.GetFiles(dir, name + ".*").FirstOrDefault();
                if (file == null)
                    continue;
                int density = 160;
                foreach (var q in qualifiers)
                    density = q switch { "ldpi" => 120, "mdpi" => 160, "hdpi" => 240, "xhdpi" => 320, "xxhdpi" => 480, "xxxhdpi" => 640, "nodpi" => 0, _ => density };
                found.Add((file, density));
            }
            if (found.Count == 0)
                throw new Resources.NotFoundException(kind + " resource " + name + " not found");
            int screen = Metrics.DensityDpi;
            return found.OrderBy(f => f.Density == 0 ? 0 : f.Density >= screen ? 1 : 2)
                .ThenBy(f => f.Density >= screen ? f.Density : -f.Density).First();
        }

        internal static string ResourceString(int id)
        {
            var (kind, name) = Res(id);
            if (kind != "String")
                throw new Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return Strings().TryGetValue(name, out var s) ? s : throw new Resources.NotFoundException("String resource " + name + " not found");
        }

        /// <summary>Switches the strings to another language's values-LANG folder, where it has them.</summary>
        internal static void SetLanguage(string lang)
        {
            language = lang;
            strings = null;
        }

        static Dictionary<string, string> Strings()
        {
            if (strings != null)
                return strings;
            strings = new Dictionary<string, string>();
            // Only the plain values folder and values-LANG are read, with later entries overriding
            // earlier ones, whereas Android also picks among region and other qualified values
            // folders.
            foreach (var dir in new[] { "values", "values-" + language })
            {
                var path = Path.Combine(Root, "Resources", dir);
                if (!Directory.Exists(path))
                    continue;
                foreach (var file in Directory.GetFiles(path, "*.xml"))
                    foreach (var e in XDocument.Load(file).Root.Elements("string"))
                        strings[(string)e.Attribute("name")] = Unescape(e.Value);
            }
            return strings;
        }

        /// <summary>Android's string escapes: quotes keep spaces, backslash escapes, other spaces collapse
        /// and are trimmed at the ends.</summary>
        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            bool quoted = false, space = false;
            int kept = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                    space = false;
                }
                else if (c == '"')
                    quoted = !quoted;
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (!space && sb.Length > 0)
                        sb.Append(' ');
                    space = true;
                    continue;
                }
                else
                {
                    sb.Append(c);
                    space = false;
                }
                kept = sb.Length;
            }
            return sb.ToString(0, kept);
        }

        /// <summary>A text of layout or menu XML: a literal or @string/name.</summary>
        internal static string ResolveText(string value)
        {
            if (value.StartsWith("@string/"))
                return Strings().TryGetValue(value.Substring(8), out var s) ? s : value;
            return value.StartsWith("\\@") ? value.Substring(1) : value;
        }
    }

    /// <summary>The UI thread's message queue. A command of the device runs when it is empty and no async work is outstanding.</summary>
    internal sealed class Looper : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback Callback, object State)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly SemaphoreSlim signal = new SemaphoreSlim(0);
        int outstanding;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
                queue.Enqueue((d, state));
            signal.Release();
        }

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref outstanding);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
            signal.Release();
        }

        internal void Clear()
        {
            lock (queue)
                queue.Clear();
            outstanding = 0;
        }

        /// <summary>Runs a piece of app code on the UI thread; its exception is reported and the device goes on.</summary>
        internal void Run(Action action)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
            }
            catch (Host.ProcessKilled)
            {
            }
            catch (Exception e) when (!Host.Killed)
            {
                Host.Print("exception: " + (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e));
            }
            catch (Exception) when (Host.Killed)
            {
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>Runs queued messages until the queue is empty and no async work is still out.</summary>
        internal void RunUntilIdle()
        {
            while (!Host.Killed)
            {
                (SendOrPostCallback Callback, object State) next;
                bool have;
                lock (queue)
                    have = queue.TryDequeue(out next);
                if (have)
                {
                    Run(() => next.Callback(next.State));
                    continue;
                }
                bool laidOut = false;
                Run(() => laidOut = Host.Layout());
                if (laidOut)
                    continue;
                if (Volatile.Read(ref outstanding) <= 0)
                    return;
                signal.Wait(100);
            }
        }
    }
}
