/*
 * Adapts a list of aspect figures to a list view, building each row from the FigureTable layout: a
 * title, optional interpretation text, planet descriptions, a drawn figure and one TheRaw row per
 * aspect. Built rows are kept per position and returned on later calls instead of reusing
 * convertView. Tapping an aspect row highlights it. It then hands that row and its siblings to
 * InterpretationsActivity through static properties and starts that activity, or shows a toast
 * when the row has no id list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Graphics;

namespace AstrologicalChartsPro
{
    public class FiguresListAdapter : BaseAdapter<AspectFigure>
    {        
        List<AspectFigure> lines;
        Activity act;
        int size;
        /// <summary>
        /// Views built so far, indexed by position; entries stay null for positions not yet built.
        /// </summary>
        List<View> views = new List<View>();
        Color backgroundColor;
        Color selectColor;

        public FiguresListAdapter(Activity context, List<AspectFigure> items)
            : base()
        {
            act = context;
            lines = items;
            // The drawn figure is a square two thirds of FigureSize wide; for FigureSize 600 that
            // is 600 - 200 = 400.
            size = StaticAstroData.FigureSize - StaticAstroData.FigureSize / 3;

            if (StaticAstroData.IsDarkMode)
            {
                backgroundColor = Color.Black;
                selectColor = Color.DarkGray;
            }
            else
            {
                backgroundColor = Color.White;
                selectColor = Color.LightGray;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override AspectFigure this[int position]
        {
            get { return lines[position]; }
        }
        public override int Count
        {
            get { return lines.Count; }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {     
            // Cached views are reused as they are. This assumes the list is not changed after
            // the first layout; a later change to lines would show stale rows.
            if (views.Count > position && views[position] != null) return views[position];

            var line = lines[position];
            var view = act.LayoutInflater.Inflate(Resource.Layout.FigureTable, null) as View;
            view.SetBackgroundColor(backgroundColor);
            
            view.FindViewById<TextView>(Resource.Id.nameFigureTextView).Text = line.Name;

            var interpretationTextView = view.FindViewById<TextView>(Resource.Id.interpretationTextView);
            interpretationTextView.Text = line.InterpretationText;
            // The interpretation block is collapsed when the figure's InterpretationText is empty,
            // which is always the case while InterpVisible is false.
            if (string.IsNullOrEmpty(interpretationTextView.Text))
                interpretationTextView.Visibility = ViewStates.Gone;

            var planetInfoView = view.FindViewById<LinearLayout>(Resource.Id.planetInfoView);
            foreach (var item in line.PlanetsInfo)
            {
                TextView tv = new TextView(act);
                tv.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                tv.SetTextColor(Color.Gray);
                tv.Text = item;
                planetInfoView.AddView(tv);
            }
            var listView = view.FindViewById<LinearLayout>(Resource.Id.aspectListView);
                        
            // The figure drawing is added only for figures built with an aspect list.
            if (line.ListAsp != null)
            {
                var figureView = view.FindViewById<LinearLayout>(Resource.Id.figureView);
                AspectFigureView fv = new AspectFigureView(act, line.ListAsp)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(size, size)
                };
                figureView.AddView(fv);
            }
            // Row views are kept in the same order as line.ListRowAspInfo, so an index found here
            // selects the matching row data in the click handler.
            List<View> listRows = new List<View>();
            foreach (var item in line.ListRowAspInfo)
            {
                var itemView = act.LayoutInflater.Inflate(Resource.Layout.TheRaw, null) as View;

                itemView.FindViewById<ImageView>(Resource.Id.objectImageView1).SetImageResource(item.ResObject1);                
                // The first instance's value is turned into a degree-and-minute text plus the
                // zodiac sign whose icon is shown beside it.
                var zodRes = StaticAstroData.ToDegreeMinuteZod(item.Instance1.Value);
                itemView.FindViewById<TextView>(Resource.Id.degreeTextView).Text = zodRes.Value;
                itemView.FindViewById<ImageView>(Resource.Id.zodImageView).SetImageResource(zodRes.Zod.ResourceId);
                itemView.FindViewById<ImageView>(Resource.Id.aspectImageView).SetImageResource(item.AspectSymvol);
                itemView.FindViewById<TextView>(Resource.Id.gradAspectTextView).Text = item.AspectValue;
                itemView.FindViewById<ImageView>(Resource.Id.objectImageView2).SetImageResource(item.ResObject2);
                itemView.FindViewById<TextView>(Resource.Id.dateTextView).Text = item.DateWork;

                listView.AddView(itemView);
                listRows.Add(itemView);

                itemView.Click += (sender, e) => 
                {
                    // Clearing every row's background first leaves at most one row highlighted.
                    foreach (var it in listRows)
                    {
                        it.SetBackgroundColor(backgroundColor);
                    }

                    var res = sender as View;
                    if (res != null)
                    {
                        int p = listRows.IndexOf(res);

                        res.SetBackgroundColor(selectColor);
                        var selectRow = line.ListRowAspInfo[p];
                        var list = selectRow.GetIdsList();
                        if (list != null)
                        {
                            // These static properties are the only data passed to the new
                            // activity, so they are set before StartActivity. The object list
                            // keeps only rows with AllowInterp set.
                            InterpretationsActivity.ListIdTitle = list;
                            InterpretationsActivity.SelectedObject = selectRow;
                            InterpretationsActivity.ListObjects = line.ListRowAspInfo
                                .Where(a => a.AllowInterp)
                                .Select(s => s as IGetIdsList)
                                .ToList();
                            act.StartActivity(typeof(InterpretationsActivity));
                        }
                        else
                        {
                            Toast.MakeText(act, act.GetString(Resource.String.CreateInterp), ToastLength.Long).Show();
                        }
                    }
                };
            }
            while (views.Count <= position) views.Add(null);
            // views was padded with nulls up to position just above, so this store works even when
            // positions are built out of order, for example position 3 before position 1.
            views[position] = view;
            return view;
        }
    }
}
