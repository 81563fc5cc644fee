// Stand-in for an Android device: writes what the user sees on the top window as text: the
// window's class and title, each view that has an id or shows something, list and spinner rows
// as the adapter made them, and what a custom view drew on its canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    sealed class ScreenWriter
    {
        const int MaxRows = 50, SpinnerRows = 10;
        readonly StringBuilder text = new StringBuilder();

        public string Write(object window)
        {
            switch (window)
            {
                case Activity a:
                    Line(0, a.GetType().Name + Quote(a.ActionBar.Title));
                    if (a.ActionBar.Tabs.Count > 0)
                        Line(1, "tabs: " + string.Join(", ", a.ActionBar.Tabs.Select(t => t.Position + Quote(t.Text) + (t == a.ActionBar.SelectedTab ? " *" : ""))));
                    if (a.ActionBar.CustomView != null)
                        View(a.ActionBar.CustomView, 1);
                    if (a.ContentView != null)
                        View(a.ContentView, 1);
                    break;
                case Dialog d:
                    Line(0, (d.Owner?.GetType().Name ?? d.GetType().Name) + " dialog" + Quote(d.Title));
                    if (d.CustomTitle != null)
                        View(d.CustomTitle, 1);
                    if (d.Message != null)
                        Line(1, "message" + Quote(d.Message));
                    if (d is DatePickerDialog dp)
                        Line(1, Shows(dp.DatePicker).TrimStart());
                    else if (d.ContentView != null)
                        View(d.ContentView, 1);
                    if (d is AlertDialog alert && alert.ButtonTexts.Any(b => b != null))
                        Line(1, "buttons: " + string.Join(", ", new[] { "positive", "negative", "neutral" }
                            .Select((w, i) => alert.ButtonTexts[i] == null ? null : w + Quote(alert.ButtonTexts[i])).Where(b => b != null)));
                    break;
                case PopupMenu p:
                    Line(0, "popup menu");
                    Items((Android.Views.Menu)p.Menu);
                    break;
                case Device.SubMenuWindow s:
                    Line(0, "sub-menu" + Quote(s.Item.Title));
                    Items(s.Menu);
                    break;
                default:
                    Line(0, "no window: the app is not running");
                    break;
            }
            return text.ToString();
        }

        void Items(Android.Views.Menu menu)
        {
            foreach (var item in menu.Visible)
                Line(1, Device.ItemName(item) + Quote(item.Title) + (item.SubMenu != null ? " >" : ""));
        }

        void Line(int depth, string s) => text.Append(' ', depth * 2).Append(s).Append('\n');

        static string Quote(string s) => string.IsNullOrEmpty(s) ? "" : " \"" + s.Replace("\n", "\\n") + "\"";

        static string Name(View v) => v.Id == -1 ? null : Host.ResourceName(v.Id);

        /// <summary>A view's line (if it has an id or shows something) and its children's.</summary>
        void View(View v, int depth)
        {
            string name = Name(v), type = v.TypeName ?? v.GetType().Name;
            if (v.Visibility != ViewStates.Visible)
            {
                if (name != null)
                    Line(depth, name + " " + type + (v.Visibility == ViewStates.Gone ? " gone" : " invisible"));
                return;
            }
            var shows = Shows(v);
            if (!v.Enabled)
                shows += " disabled";
            bool line = name != null || shows != "";
            if (line)
                Line(depth, (name != null ? name + " " : "") + type + shows);
            int inner = line ? depth + 1 : depth;
            if (v is AdapterView list)
                Rows(list, inner);
            else
                foreach (var child in v.Children)
                    View(child, inner);
        }

        /// <summary>What the view itself shows: text, check state, image, value, drawing.</summary>
        static string Shows(View v)
        {
            var parts = new List<string>();
            switch (v)
            {
                case CompoundButton cb:
                    parts.Add((cb.Checked ? "[x]" : "[ ]") + Quote(cb.Text));
                    break;
                case TextView tv:
                    parts.Add(Quote(tv.Text).TrimStart());
                    break;
                case ImageView iv when iv.ImageResource != null:
                    parts.Add("image " + Host.ResourceName(iv.ImageResource.Value));
                    break;
                case ImageView iv when iv.Bitmap != null:
                    parts.Add("image " + (iv.Bitmap.Name ?? iv.Bitmap.Width + "x" + iv.Bitmap.Height));
                    break;
                case NumberPicker np:
                    parts.Add("value " + np.Shown);
                    break;
                case TimePicker tp:
                    parts.Add("time " + (int)tp.CurrentHour + ":" + ((int)tp.CurrentMinute).ToString("00"));
                    break;
                case DatePicker dp:
                    parts.Add("date " + dp.Year + "-" + (dp.Month + 1) + "-" + dp.DayOfMonth);
                    break;
                case ProgressBar pb:
                    parts.Add("progress " + pb.Progress + "/" + pb.Max);
                    break;
                case AbsSpinner sp:
                    parts.Add("selected " + sp.SelectedItemPosition);
                    break;
                case ListView lv:
                    parts.Add((lv.Adapter?.Count ?? 0) + " rows");
                    break;
            }
            if (Drawn(v) is string drawn)
                parts.Add(drawn);
            var s = string.Join(" ", parts.Where(p => p != ""));
            return s == "" ? "" : " " + s;
        }

        /// <summary>For a view of the app that draws itself: the bitmaps and texts its Draw/OnDraw put on a canvas.</summary>
        static string Drawn(View v)
        {
            var type = v.GetType();
            if (type.Assembly == typeof(View).Assembly)
                return null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            bool custom = type.GetMethod("OnDraw", flags, new[] { typeof(Canvas) }).DeclaringType != typeof(View)
                || type.GetMethod("Draw", flags, new[] { typeof(Canvas) }).DeclaringType != typeof(View);
            if (!custom)
                return null;
            var canvas = new Canvas();
            try
            {
                v.Draw(canvas);
            }
            catch (Exception e)
            {
                Host.Print("exception: " + e);
                return "drawing failed";
            }
            var texts = canvas.Texts.Select(t => Quote(t).TrimStart()).ToList();
            return "drew: bitmaps " + (canvas.Bitmaps.Count == 0 ? "none" : string.Join(" ", canvas.Bitmaps)) + "; texts " + (texts.Count == 0 ? "none" : string.Join(" ", texts));
        }

        /// <summary>The rows of a list or spinner as its adapter's GetView made them.</summary>
        void Rows(AdapterView view, int depth)
        {
            var adapter = view.RowAdapter;
            if (adapter == null)
                return;
            // A list shows the rows from where it is scrolled to; a spinner's drop-down, the rows around its selection.
            int rows = view is ListView ? MaxRows : SpinnerRows;
            int first = Math.Max(0, Math.Min(view is ListView lv ? lv.FirstVisible : view.SelectedItemPosition - rows / 2, adapter.Count - rows));
            int last = Math.Min(adapter.Count, first + rows);
            for (int i = first; i < last; i++)
            {
                string mark = view is AbsSpinner sp ? (sp.SelectedItemPosition == i ? " *" : "")
                    : view is AbsListView list && list.ChoiceMode != ChoiceMode.None ? (list.IsItemChecked(i) ? " [x]" : " [ ]") : "";
                string row;
                try
                {
                    // A null convertView every time, whereas an Android list passes recycled rows
                    // back to GetView.
                    row = Row(adapter.GetView(i, null, view));
                }
                catch (Exception e)
                {
                    Host.Print("exception: " + e);
                    row = "(GetView failed)";
                }
                Line(depth, i + ":" + mark + " " + row);
            }
            if (first > 0 || last < adapter.Count)
                Line(depth, "(rows " + first + "-" + (last - 1) + " of " + adapter.Count + ")");
        }

        /// <summary>A row in one line: its highlight colour, then what each shown view of it shows, in order.</summary>
        static string Row(View row)
        {
            var parts = new List<string>();
            void Walk(View v)
            {
                if (v == null || v.Visibility != ViewStates.Visible)
                    return;
                var s = Shows(v).Trim();
                // Views that answer taps are named, so that ID@ROW can reach them.
                if (Name(v) != null && (v.Tappable || v is CompoundButton || v is EditText))
                    s = (Name(v) + " " + s).Trim();
                if (s != "")
                    parts.Add(s);
                foreach (var c in v.Children)
                    Walk(c);
            }
            Walk(row);
            // A row coloured apart from the plain light or dark background (a highlight) shows its colour.
            var bg = row?.BackgroundColor;
            if (bg != null && !bg.Value.Equals(Color.White) && !bg.Value.Equals(Color.Black))
                parts.Insert(0, "bg " + bg.Value);
            return string.Join(" | ", parts);
        }
    }
}
