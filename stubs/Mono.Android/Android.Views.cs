// Stand-in for Android: the Android.Views types that the app uses: views with their state and
// events, layout and menu inflation from the app's resource XML, menus and the window.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        internal ViewGroup ParentView;
        internal string TypeName;
        internal Color? BackgroundColor;
        internal int? ImageResource;
        EventHandler click;

        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The attributes are ignored in this stub, while on Android the constructor applies the
        /// ones that the set gives.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public Context Context { get; }

        public int Id { get; set; } = -1;

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public Java.Lang.Object Tag { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Resources Resources => Context.Resources;

        public Drawable Background { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public bool DrawingCacheEnabled { get; set; }

        public event EventHandler Click
        {
            add => click += value;
            remove => click -= value;
        }

        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>The user can do something with it: it answers taps.</summary>
        internal bool Tappable => click != null || LongClick != null || Touch != null;

        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        /// <summary>
        /// Minimum sizes and padding do nothing in this stub, while on Android they change how the
        /// view is measured and laid out.
        /// </summary>
        public void SetMinimumHeight(int minHeight)
        {
        }

        public void SetMinimumWidth(int minWidth)
        {
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        /// <summary>A bitmap of the view's size (the screen's, since nothing is laid out).</summary>
        public Bitmap GetDrawingCache(bool autoScale) =>
            new Bitmap(Resources.DisplayMetrics.WidthPixels, Resources.DisplayMetrics.HeightPixels, null);

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal View Find(int id)
        {
            if (Id == id && id != -1)
                return this;
            foreach (var child in Children)
            {
                var found = child.Find(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);

        /// <summary>A tap: touch down and up to a touch handler, which consumes it (the app's handlers leave Handled true, as Xamarin sets it);
        /// else a click; a view that takes no clicks (no listener, not a button or field) leaves the tap to its parent.</summary>
        internal virtual void PerformTap()
        {
            // This stub never checks Enabled, while on Android a disabled view runs neither its
            // touch listener nor its click listener.
            if (Touch != null)
            {
                Touch(this, new TouchEventArgs(new MotionEvent(MotionEventActions.Down)));
                Touch(this, new TouchEventArgs(new MotionEvent(MotionEventActions.Up)));
                return;
            }
            if (click == null && LongClick == null && !(this is Android.Widget.Button || this is Android.Widget.ImageButton || this is Android.Widget.EditText) && ParentView != null)
                ParentView.PerformTap();
            else
                PerformClick();
        }

        internal virtual void PerformClick() => click?.Invoke(this, EventArgs.Empty);

        internal bool PerformLongClick()
        {
            if (LongClick == null)
                return false;
            LongClick(this, new LongClickEventArgs());
            return true;
        }

        public class LongClickEventArgs : EventArgs
        {
            internal LongClickEventArgs()
            {
            }
        }

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs(MotionEvent e)
            {
                Event = e;
            }

            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> ChildViews = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        internal override IEnumerable<View> Children => ChildViews;

        public void AddView(View child)
        {
            if (child.ParentView != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.ParentView = this;
            ChildViews.Add(child);
        }

        internal void RemoveAllViews()
        {
            foreach (var child in ChildViews)
                child.ParentView = null;
            ChildViews.Clear();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>
            /// Margins are dropped in this stub, while on Android they are kept in the parameters
            /// and used in layout.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action)
        {
            ActionMasked = action;
        }

        public MotionEventActions ActionMasked { get; }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Left = 3,
        CenterVertical = 16
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysHidden = 3
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 1024
    }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// The window calls do nothing in this stub, while on Android they change the window:
        /// Fullscreen hides the status bar, and a soft input mode sets when the keyboard shows.
        /// </summary>
        public void AddFlags([GeneratedEnum] WindowManagerFlags flags)
        {
        }

        public void SetFlags([GeneratedEnum] WindowManagerFlags flags, [GeneratedEnum] WindowManagerFlags mask)
        {
        }

        public void SetSoftInputMode([GeneratedEnum] SoftInput mode)
        {
        }
    }

    public interface IMenu : IJavaObject
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);

        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
    }

    public interface ISubMenu : IMenu
    {
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }

        IMenuItem SetVisible(bool visible);
    }

    /// <summary>An options menu, sub-menu or popup menu: items in their order.</summary>
    internal class Menu : Java.Lang.Object, ISubMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        /// <summary>
        /// The group id is dropped in this stub, while on Android the item keeps it as its GroupId.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title) => Insert(new MenuItem(itemId, order, title));

        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = Insert(new MenuItem(itemId, order, title) { SubMenu = new Menu() });
            return item.SubMenu;
        }

        internal MenuItem Insert(MenuItem item)
        {
            int at = Items.FindLastIndex(i => i.Order <= item.Order) + 1;
            Items.Insert(at, item);
            return item;
        }

        internal IEnumerable<MenuItem> Visible => Items.Where(i => i.Visible);
    }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, int order, string title)
        {
            ItemId = itemId;
            Order = order;
            Title = title;
        }

        public int ItemId { get; }

        internal int Order { get; }

        internal string Title { get; }

        internal bool Visible { get; set; } = true;

        internal Menu SubMenu { get; set; }

        public IMenuItem SetVisible(bool visible)
        {
            Visible = visible;
            return this;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        internal LayoutInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>Builds the views of a layout resource; with a root, they are added to it and the root is returned.</summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var view = Inflater.Inflate(context, resource);
            if (root == null)
                return view;
            root.AddView(view);
            return root;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        internal MenuInflater(Context context)
        {
            this.context = context;
        }

        public void Inflate(int menuRes, IMenu menu) => Inflater.InflateMenu(context, menuRes, (Menu)menu);
    }
}
