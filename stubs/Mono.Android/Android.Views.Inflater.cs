// Stand-in for Android: layout and menu inflation. Builds views from the app's layout XML
// (Resources/layout*/NAME.xml) and the stand-in's framework layouts (stubs/Mono.Android/Resources),
// and menu items from Resources/menu*/NAME.xml.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    internal static class Inflater
    {
        internal static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";

        internal static View Inflate(Context context, int layoutId)
        {
            var root = XDocument.Load(Host.ResourceFile(layoutId, ".xml")).Root;
            if (root.Name.LocalName == "merge")
                throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
            return Build(context, root);
        }

        static string Attr(XElement e, string name) => (string)e.Attribute(Android + name);

        static View Build(Context context, XElement e)
        {
            string tag = e.Name.LocalName;
            View view;
            if (tag == "include")
            {
                var name = ((string)e.Attribute("layout")).Split('/').Last();
                view = Inflate(context, Host.Id("Layout", name));
            }
            else if (tag == "fragment")
                view = Fragment(context, e);
            else
                view = Create(context, tag, e);
            Apply(view, e);
            if (view is ViewGroup group && tag != "include" && tag != "fragment")
                foreach (var child in e.Elements().Where(c => c.Name.LocalName != "requestFocus"))
                    group.AddView(Build(context, child));
            return view;
        }

        /// <summary>A framework view by its short name, an app view by its class name through its (Context, IAttributeSet) constructor.</summary>
        static View Create(Context context, string tag, XElement e)
        {
            if (tag.Contains('.'))
            {
                // Class names match ignoring case and are looked up only in the app's assembly,
                // while Android loads the class by its exact name.
                var type = Host.AppAssembly.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException("Binary XML: Error inflating class " + tag);
                return (View)Activator.CreateInstance(type, context, new Attributes(e));
            }
            var own = typeof(View).Assembly;
            var known = own.GetType("Android.Widget." + tag) ?? own.GetType("Android.Views." + tag);
            if (known != null && !known.IsAbstract && typeof(View).IsAssignableFrom(known))
                return (View)Activator.CreateInstance(known, context);
            View stand = tag switch
            {
                "Switch" or "ToggleButton" => new CheckBox(context),
                _ when e.HasElements || tag.EndsWith("Layout") || tag.EndsWith("ScrollView") || tag == "TableRow" => new LinearLayout(context),
                _ when tag.EndsWith("Button") => new Button(context),
                _ when tag.EndsWith("TextView") || Attr(e, "text") != null => new TextView(context),
                _ => new View(context)
            };
            stand.TypeName = tag;
            return stand;
        }

        static View Fragment(Context context, XElement e)
        {
            var name = Attr(e, "name") ?? (string)e.Attribute("class");
            var type = Host.AppAssembly.GetTypes().First(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
            var fragment = (Fragment)Activator.CreateInstance(type);
            var frame = new FrameLayout(context) { TypeName = "fragment" };
            Host.CreateFragmentView((Activity)context, frame, fragment);
            Host.Post(fragment.OnStart);
            return frame;
        }

        static void Apply(View view, XElement e)
        {
            var id = Attr(e, "id");
            if (id != null)
                view.Id = id.StartsWith("@android:id/")
                    ? (int)typeof(Resource.Id).GetFields().First(f => string.Equals(f.Name, id.Substring(12), StringComparison.OrdinalIgnoreCase)).GetValue(null)
                    : Host.Id("Id", id.Split('/').Last());
            var text = Attr(e, "text");
            if (text != null && view is TextView tv)
                tv.Text = Host.ResolveText(text);
            switch (Attr(e, "visibility"))
            {
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
            }
            if (Attr(e, "enabled") == "false")
                view.Enabled = false;
            if (Attr(e, "checked") == "true" && view is CompoundButton cb)
                cb.Checked = true;
            if (view is LinearLayout ll)
                ll.Orientation = Attr(e, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            var src = Attr(e, "src");
            if (src != null && src.StartsWith("@") && view is ImageView iv)
            {
                var parts = src.Substring(1).Split('/');
                iv.SetImageResource(Host.Id(parts[0] == "mipmap" ? "Mipmap" : "Drawable", parts[1]));
            }
            var width = Attr(e, "layout_width");
            var height = Attr(e, "layout_height");
            // LinearLayout params are used whatever the parent, and a missing size counts as
            // wrap_content. Android asks the parent for its own params type and usually throws
            // when layout_width or layout_height is missing.
            if (width != null || height != null)
                view.LayoutParameters = new LinearLayout.LayoutParams(Dimension(width), Dimension(height));
        }

        static int Dimension(string value)
        {
            if (value == null || value == "wrap_content")
                return ViewGroup.LayoutParams.WrapContent;
            if (value == "match_parent" || value == "fill_parent")
                return ViewGroup.LayoutParams.MatchParent;
            int digits = value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').Count();
            if (!float.TryParse(value.Substring(0, digits), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float n))
                return ViewGroup.LayoutParams.WrapContent;
            // Every unit but px, including sp, pt, in and mm, is scaled by Density, so "10dp" at
            // density 2.0 gives 20. Android uses other factors for sp, pt, in and mm.
            float scale = value.Substring(digits) == "px" ? 1 : Host.Metrics.Density;
            return (int)(n * scale + 0.5f);
        }

        /// <summary>Adds the items of a menu resource (with sub-menus and groups) to a menu.</summary>
        internal static void InflateMenu(Context context, int menuId, Menu menu) =>
            AddItems(XDocument.Load(Host.ResourceFile(menuId, ".xml")).Root, menu);

        static void AddItems(XElement parent, Menu menu)
        {
            foreach (var e in parent.Elements())
            {
                if (e.Name.LocalName == "group")
                {
                    AddItems(e, menu);
                    continue;
                }
                if (e.Name.LocalName != "item")
                    continue;
                var id = Attr(e, "id");
                int.TryParse(Attr(e, "orderInCategory"), out int order);
                var item = menu.Insert(new MenuItem(id == null ? 0 : Host.Id("Id", id.Split('/').Last()), order, Host.ResolveText(Attr(e, "title") ?? "")));
                if (Attr(e, "visible") == "false")
                    item.Visible = false;
                var sub = e.Element("menu");
                if (sub != null)
                    AddItems(sub, item.SubMenu = new Menu());
            }
        }

        sealed class Attributes : Java.Lang.Object, IAttributeSet
        {
            internal readonly XElement Element;

            public Attributes(XElement element)
            {
                Element = element;
            }
        }
    }
}
