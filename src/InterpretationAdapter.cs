/*
 * Shows a list of interpretations as rows, each with a title and a description, and highlights one
 * chosen row. GetView builds each row once and keeps it in the views list at its position. Later
 * calls return that same view, and SetSelection can repaint rows already built. Titles of entries
 * that have an Id are underlined: a tap searches for the title, and a long press hands the entry
 * to the screen that saves a user's own text. The constructor picks the background and highlight
 * colours once, from the dark mode flag.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace AstrologicalChartsPro
{
    public class InterpretationAdapter : BaseAdapter<Interpretation>
    {
        private List<Interpretation> lines;
        private Activity act;
        private Color backgoundColor;
        private Color selectedColor;
        /// <summary>
        /// Views are stored at their position and never recycled, so views[i] is the row at
        /// position i, or null while that row has not been built.
        /// </summary>
        private List<View> views = new List<View>();

        /// <summary>
        /// The colours are fixed at construction, so a theme change only shows in a new adapter.
        /// </summary>
        public InterpretationAdapter(Activity context, List<Interpretation> items)
        {

            act = context;
            lines = items;
            if (StaticAstroData.IsDarkMode)
            {
                backgoundColor = Color.Black;
                selectedColor = Color.ParseColor("#303030");
            }
            else
            {
                backgoundColor = Color.White;
                selectedColor = Color.ParseColor("#FFEEEEEE");
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Interpretation this[int position]
        {
            get { return lines[position]; }
        }

        public override int Count
        {
            get { return lines.Count; }
        }

        /// <summary>
        /// Resets every built row to the background colour, skipping null gaps, then paints the row
        /// at position. That row must already have been built by GetView, because views[position]
        /// is read without a check.
        /// </summary>
        public void SetSelection(int position)
        {
            foreach (var view in views)
            {
                view?.SetBackgroundColor(backgoundColor);
            }
            views[position].SetBackgroundColor(selectedColor);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A row built before is returned as is. convertView is ignored, so each position keeps
            // its own view and its handlers.
            if (views.Count > position && views[position] != null)
            {
                return views[position];
            }
            var line = lines[position];
            View view = act.LayoutInflater.Inflate(Resource.Layout.interp_item, null);
            view.SetBackgroundColor(backgoundColor);
            TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            TextView tvDescr = view.FindViewById<TextView>(Resource.Id.tvDescr);
            // Entries without an Id get plain text and no click handlers.
            if (string.IsNullOrEmpty(line.Id))
            {
                tvTitle.Text = line.Title;
            }
            else
            {
                SpannableString str = new SpannableString(line.Title);
                str.SetSpan(new UnderlineSpan(), 0, line.Title.Length, 0);
                tvTitle.TextFormatted = str;
                tvTitle.Click += (a, b) =>
                {
                    StaticAstroData.GoToSearchLink(act, line.Title);
                };
                tvTitle.LongClick += (a, b) =>
                {
                    // Type follows the IdTitle codes: a MyInterpretation keeps its own Type, a
                    // transit entry is 1, a synastry entry is 2, and any other entry is 0. The
                    // later checks win if an object matches more than one.
                    int type = 0;
                    if (line is MyInterpretation) type = (line as MyInterpretation).Type;
                    if (line is InterpTransit) type = 1;
                    if (line is InterpSynastry) type = 2;
                    // The save screen reads these static fields, so they are set before
                    // StartActivity. It also gets this row's description TextView.
                    MyInterpretationTypeActivity.TypeInterp = type;
                    MyInterpretationTypeActivity.IdInterp = line.Id;
                    MyInterpretationTypeActivity.TitleInterp = line.Title;
                    MyInterpretationSaveActivity.TextDescription = tvDescr;
                    act.StartActivity(typeof(MyInterpretationSaveActivity));
                };
            }

            tvDescr.Text = line.Description;
            // Pads the list with nulls up to position so that views[position] exists. With 1
            // stored view and position 3, nulls go in at 1, 2 and 3, and then index 3 is set.
            while (views.Count <= position)
                views.Add(null);
            views[position] = view;
            return view;
        }
    }
}
