// Stand-in for Android: the Android.Content types that the app uses (context, intents, preferences,
// broadcast receivers, clipboard, dialog interfaces).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string ClipboardService = "clipboard";
        internal const string LocationService = "location";

        public virtual Resources Resources => Host.Resources;

        public AssetManager Assets => Host.Assets;

        public ContentResolver ContentResolver => Host.ContentResolver;

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetText(int resId) => Resources.GetString(resId);

        public Drawable GetDrawable(int id) => new BitmapDrawable(Graphics.BitmapFactory.DecodeResource(Resources, id));

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivity(Intent intent) => Host.StartActivity(this, intent, -1);

        public Java.Lang.Object GetSystemService(string name) => Host.GetSystemService(name);

        public ISharedPreferences GetSharedPreferences(string name, [GeneratedEnum] FileCreationMode mode) => SharedPreferences.Get(name);
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public sealed class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver()
        {
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        internal const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        internal const string ExtraIntent = "android.intent.extra.INTENT";
        internal const string ExtraTitle = "android.intent.extra.TITLE";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>The class to start; null for an intent to another app.</summary>
        internal Type Component { get; }

        internal string Action { get; private set; }

        internal string Type { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>
        /// Android's SetType also clears any Data set before, and setting Data clears the type;
        /// this stub keeps both.
        /// </summary>
        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        Intent Put(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public int GetIntExtra(string name, int defaultValue) => Extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);

        /// <summary>
        /// The layout differs from Android's, which wraps the fields as Intent { act=... cmp=... }
        /// and hides the extras; here the parts are joined by spaces and each extra is written out
        /// as key=value.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null)
                parts.Add(Action);
            if (Component != null)
                parts.Add(Component.FullName);
            if (Data != null)
                parts.Add(Data.ToString());
            if (Type != null)
                parts.Add("type " + Type);
            foreach (var e in Extras)
                parts.Add(e.Key + "=" + e.Value switch { string[] a => "[" + string.Join(", ", a) + "]", Intent i => "{" + i + "}", var v => v });
            return string.Join(" ", parts);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
    }

    public class ClipData : Java.Lang.Object
    {
        internal string Text;

        /// <summary>
        /// The label is dropped; only the text is kept.
        /// </summary>
        public static ClipData NewPlainText(string label, string text) => new ClipData { Text = text };
    }

    public class ClipboardManager : Java.Lang.Object
    {
        ClipData primaryClip;

        public ClipData PrimaryClip
        {
            get => primaryClip;
            set
            {
                primaryClip = value;
                Host.Print("clipboard: " + value?.Text);
            }
        }
    }

    public interface IDialogInterface : IJavaObject
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs()
        {
        }
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutFloat(string key, float value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutString(string key, string value);

        bool Commit();
    }

    /// <summary>Preferences kept as Android keeps them: shared_prefs/NAME.xml in the app's data folder.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string file;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        SharedPreferences(string name)
        {
            file = Path.Combine(Host.DataDir, "shared_prefs", name + ".xml");
            if (!File.Exists(file))
                return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                string key = (string)e.Attribute("name"), v = (string)e.Attribute("value");
                values[key] = e.Name.LocalName switch
                {
                    "int" => int.Parse(v, CultureInfo.InvariantCulture),
                    "long" => long.Parse(v, CultureInfo.InvariantCulture),
                    "float" => float.Parse(v, CultureInfo.InvariantCulture),
                    "boolean" => bool.Parse(v),
                    _ => e.Value
                };
            }
        }

        internal static SharedPreferences Get(string name)
        {
            if (!open.TryGetValue(name, out var prefs))
                open[name] = prefs = new SharedPreferences(name);
            return prefs;
        }

        internal static void Reset() => open.Clear();

        public IDictionary<string, object> All => new Dictionary<string, object>(values);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        void Save()
        {
            var root = new XElement("map", values.Select(kv => kv.Value switch
            {
                string s => new XElement("string", new XAttribute("name", kv.Key), s),
                bool b => new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false")),
                IFormattable f => new XElement(kv.Value is int ? "int" : kv.Value is long ? "long" : "float",
                    new XAttribute("name", kv.Key), new XAttribute("value", f.ToString(null, CultureInfo.InvariantCulture))),
                _ => null
            }));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XDocument(root).Save(file);
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            public Editor(SharedPreferences prefs)
            {
                this.prefs = prefs;
            }

            ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            /// <summary>
            /// Writes the file at once and always gives true; a failed write throws from Save here
            /// instead of making Commit return false as on Android.
            /// </summary>
            public bool Commit()
            {
                foreach (var c in changes)
                {
                    if (c.Value == null)
                        prefs.values.Remove(c.Key);
                    else
                        prefs.values[c.Key] = c.Value;
                }
                prefs.Save();
                return true;
            }
        }
    }
}
