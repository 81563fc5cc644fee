// Stand-in for Android: the Android.App activities, fragments, action bar and system services
// that the app uses. The host (Android.Host) runs their lifecycle.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        /// <summary>The application context of the running app.</summary>
        public static Context Context => Host.App;
    }

    public class Activity : Context
    {
        ActionBar actionBar;
        FragmentManager fragmentManager;
        LayoutInflater inflater;
        Window window;
        internal View ContentView;
        internal Menu OptionsMenu;
        internal bool Finished, Started;
        internal Activity ResultTo;
        internal int RequestCode = -1;

        public Intent Intent { get; set; }

        public ActionBar ActionBar => actionBar ??= new ActionBar(this);

        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this);

        public LayoutInflater LayoutInflater => inflater ??= new LayoutInflater(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        public Window Window => window ??= new Window();

        /// <summary>
        /// The theme is ignored in this stub; Android applies it to the activity.
        /// </summary>
        public void SetTheme(int resid)
        {
        }

        public void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.Inflate(layoutResID, null));
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        internal void PerformCreate() => OnCreate(null);

        internal void PerformStart()
        {
            Started = true;
            OnStart();
        }

        internal void PerformStop()
        {
            if (!Started)
                return;
            Started = false;
            OnPause();
            OnStop();
        }

        internal void PerformResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void OnBackPressed() => Finish();

        public void Finish() => Host.Finish(this);

        public void FinishAffinity() => Host.FinishAffinity(this);

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);

        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartActivity(this, intent, requestCode);

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }

        public View View { get; internal set; }

        public FragmentManager FragmentManager => Activity?.FragmentManager;

        public Android.Content.Res.Resources Resources => Host.App.Resources;

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnStart()
        {
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Owner;

        internal FragmentManager(Activity owner)
        {
            Owner = owner;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(Owner);
    }

    public enum FragmentTransit
    {
        None = 0
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Activity owner;
        readonly List<(int Container, Fragment Fragment)> replaces = new List<(int, Fragment)>();
        bool committed;

        internal FragmentTransaction(Activity owner)
        {
            this.owner = owner;
        }

        internal bool IsEmpty => replaces.Count == 0;

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            replaces.Add((containerViewId, fragment));
            return this;
        }

        /// <summary>
        /// The transition is ignored here, where Android would animate the change with it.
        /// </summary>
        public FragmentTransaction SetTransition(FragmentTransit transit) => this;

        /// <summary>As on Android, the transaction runs later on the UI thread.</summary>
        public int Commit()
        {
            if (committed)
                throw new InvalidOperationException("commit already called");
            committed = true;
            Host.Post(Execute);
            // Always 0 here; Android gives a negative number unless the transaction was added to
            // the back stack.
            return 0;
        }

        void Execute()
        {
            if (owner.Finished)
                return;
            foreach (var (containerId, fragment) in replaces)
                Host.AttachFragment(owner, containerId, fragment);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Activity owner;
        internal readonly List<Tab> Tabs = new List<Tab>();
        internal Tab SelectedTab;
        internal View CustomView;
        string title;

        internal ActionBar(Activity owner)
        {
            this.owner = owner;
        }

        public string Title
        {
            get => title ?? Host.Label(owner);
            set => title = value;
        }

        public ActionBarNavigationMode NavigationMode { get; set; }

        /// <summary>The up button of the bar, android.R.id.home; it comes to the activity as an options item.</summary>
        internal const int HomeId = 16908332;
        internal bool HomeAsUp;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        /// <summary>
        /// This and the next two setters do nothing in this stub, unlike Android, which changes the
        /// bar's home button, icon and display options with them.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        public void SetIcon(int resId)
        {
        }

        public void SetDisplayOptions(ActionBarDisplayOptions options, ActionBarDisplayOptions mask)
        {
        }

        /// <summary>
        /// The view is kept whatever the display options say, while Android shows a custom view
        /// only when ShowCustom is set.
        /// </summary>
        public void SetCustomView(View view, LayoutParams layoutParams)
        {
            CustomView = view;
        }

        public Tab NewTab() => new Tab();

        /// <summary>The first tab added is selected, as on Android.</summary>
        public void AddTab(Tab tab)
        {
            tab.Position = Tabs.Count;
            Tabs.Add(tab);
            if (Tabs.Count == 1)
                SelectTab(tab);
        }

        public void SelectTab(Tab tab)
        {
            var transaction = owner.FragmentManager.BeginTransaction();
            // Only TabSelected is raised: choosing the selected tab again does nothing, and the
            // tab left gets no call, where Android sends reselect and unselect callbacks.
            if (SelectedTab != tab)
            {
                SelectedTab = tab;
                tab.OnSelected(transaction);
            }
            if (!transaction.IsEmpty)
                transaction.Commit();
        }

        public class Tab : Java.Lang.Object
        {
            internal Tab()
            {
            }

            public int Position { get; internal set; } = -1;

            internal string Text { get; private set; }

            public event EventHandler<TabEventArgs> TabSelected;

            public Tab SetText(string text)
            {
                Text = text;
                return this;
            }

            /// <summary>
            /// The icon is ignored here.
            /// </summary>
            public Tab SetIcon(int resId) => this;

            internal void OnSelected(FragmentTransaction transaction) => TabSelected?.Invoke(this, new TabEventArgs(transaction));
        }

        public class TabEventArgs : EventArgs
        {
            public TabEventArgs(FragmentTransaction fragmentTransaction)
            {
                FragmentTransaction = fragmentTransaction;
            }

            public FragmentTransaction FragmentTransaction { get; }
        }

        public class LayoutParams : ViewGroup.MarginLayoutParams
        {
            /// <summary>
            /// The gravity is dropped in this stub.
            /// </summary>
            public LayoutParams(GravityFlags gravity) : base(WrapContent, WrapContent)
            {
            }
        }
    }

    public enum ActionBarNavigationMode
    {
        Standard = 0,
        Tabs = 2
    }

    [Flags]
    public enum ActionBarDisplayOptions
    {
        ShowCustom = 16
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title, Text;

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();

            public Builder(Context context)
            {
            }

            public Notification Notification => notification;

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetDefaults([GeneratedEnum] NotificationDefaults defaults) => this;

            public Builder SetSmallIcon(int icon) => this;
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1
    }

    public class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context) => new NotificationManager();

        /// <summary>
        /// Nothing is posted as on Android; the title and text are printed by the host instead.
        /// </summary>
        public void Notify(int id, Notification notification) =>
            Host.Print("notification " + id + ": " + notification.Title + " - " + notification.Text);
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal static readonly List<PendingIntent> All = new List<PendingIntent>();
        internal readonly int RequestCode;
        internal Intent Intent;

        PendingIntent(int requestCode, Intent intent)
        {
            RequestCode = requestCode;
            Intent = intent;
        }

        /// <summary>An equal request (same code and target) gives the same PendingIntent; UpdateCurrent replaces its extras.</summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags)
        {
            // Matches compare code, component and action only, while Android's intent comparison
            // also checks data, type and categories.
            var same = All.Find(p => p.RequestCode == requestCode && p.Intent.Component == intent.Component && p.Intent.Action == intent.Action);
            if (same == null)
                All.Add(same = new PendingIntent(requestCode, intent));
            else if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
                same.Intent = intent;
            return same;
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public class AlarmManager : Java.Lang.Object
    {
        /// <summary>Setting an alarm for a PendingIntent that has one replaces it.</summary>
        public void Set([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Host.Alarms.RemoveAll(a => a.Operation == operation);
            Host.Alarms.Add(new Host.Alarm(type, triggerAtMillis, operation));
        }
    }

    public enum AlarmType
    {
        ElapsedRealtime = 3
    }
}
