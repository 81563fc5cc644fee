/*
 * Shows the house-lord table for the current chart and, in dual charts, a second table for the
 * other chart drawn in blue. The fragment inflates its layout once and gives each list its own
 * HouseLordInfoAdapter built from a house set and ephemeris (Hb/Eph, or Hb2/Eph2). It also fills
 * the GMT line and the Asc/MC and Vertex/antivertex headers. The adapter keeps every row view it
 * creates, so a tap can recolour the chosen row through SetSelection. Under chart-type conditions,
 * the tap then calls GoToInterpretation, which hands the selection to InterpretationsActivity
 * through static fields before starting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using static AstrologicalChartsPro.StaticAstroData;

namespace AstrologicalChartsPro
{
    public class HouseLordInfoFragment : FragmentView
    {
        ListView lv1;
        ListView lv2;
        HouseLordInfoAdapter adapter1;
        HouseLordInfoAdapter adapter2;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view field is kept across calls, so a second OnCreateView returns the built
            // layout without adding the click handlers again.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.grid_houselord1, null);

                lv1 = view.FindViewById<ListView>(Resource.Id.listSpl);
                // The adapter is stored in a field as well as assigned, because the click handler
                // below needs it to select rows and open interpretations.
                lv1.Adapter = adapter1 = new HouseLordInfoAdapter(Activity, Hb, Eph);

                lv1.ItemClick += (sender, e) =>
                {
                    // Selection comes first because GoToInterpretation reads SelectedObject, which
                    // is null until a row is selected.
                    adapter1.SetSelection(e.Position);
                    if (IsDualChart014)
                    {
                        adapter1.GoToInterpretation();
                    }
                };

                view.FindViewById<TextView>(Resource.Id.textViewGmt).Text = "Gmt " + Eph.DateId.ToStringOptimal();

                TextView tvAsc1 = view.FindViewById<TextView>(Resource.Id.textViewHouse1M);
                TextView tvMc1 = view.FindViewById<TextView>(Resource.Id.textViewHouse10M);
                ImageView ivAsc1 = view.FindViewById<ImageView>(Resource.Id.imageViewasc);
                ImageView ivMc1 = view.FindViewById<ImageView>(Resource.Id.imageViewmc);

                var res1 = Hb.HousesGroup.Asc.ToDegreeMinuteZod();
                var res2 = Hb.HousesGroup.Mc.ToDegreeMinuteZod();

                SetAscMcLink(Activity, tvAsc1, res1, ivAsc1, tvMc1, res2, ivMc1);

                TextView vertex = view.FindViewById<TextView>(Resource.Id.textViewHouse12vertex);
                TextView ax = view.FindViewById<TextView>(Resource.Id.textViewHouse4ax);
                ImageView imageVertex = view.FindViewById<ImageView>(Resource.Id.imageViewVershina);
                ImageView imageAx = view.FindViewById<ImageView>(Resource.Id.imageViewAntivershina);

                var vr = Hb.HousesGroup.Vx.ToDegreeMinuteZod();
                var ar = Hb.HousesGroup.Ax.ToDegreeMinuteZod();
                // The name of the house holding the Vertex point is passed along with the Vertex
                // and antivertex degree strings.
                var hNameVx = Hb.GetHouseName(Hb.HousesGroup.Vx);

                SetVertexLink(Activity, vertex, vr, imageVertex, hNameVx, ax, ar, imageAx);

                // The second list, its GMT line and its angle headers are filled only for dual
                // charts; otherwise those views keep their layout defaults.
                if (IsDualChart)
                {
                    lv2 = view.FindViewById<ListView>(Resource.Id.listSpl2);
                    // Passing true makes this adapter use the alternate planet icons and blue text
                    // for every row.
                    lv2.Adapter = adapter2 = new HouseLordInfoAdapter(Activity, Hb2, Eph2, true);

                    lv2.ItemClick += (sender, e) =>
                    {
                        adapter2.SetSelection(e.Position);
                        // This list opens interpretations under a different condition from the
                        // first list, here only for chart types below 3.
                        if (ChartTypes < 3)
                        {
                            adapter2.GoToInterpretation();
                        }
                    };


                    var tvGmt = view.FindViewById<TextView>(Resource.Id.textViewGmt2);
                    tvGmt.Text = "Gmt " + Eph2.DateId.ToStringOptimal();
                    tvGmt.SetTextColor(Color.Blue);


                    TextView tvAsc2 = view.FindViewById<TextView>(Resource.Id.textView1MH2);
                    TextView tvMc2 = view.FindViewById<TextView>(Resource.Id.textView10MH2);
                    ImageView ivAsc2 = view.FindViewById<ImageView>(Resource.Id.imageViewasc2);
                    ImageView ivMc2 = view.FindViewById<ImageView>(Resource.Id.imageViewmc2);

                    var res3 = Hb2.HousesGroup.Asc.ToDegreeMinuteZod();
                    var res4 = Hb2.HousesGroup.Mc.ToDegreeMinuteZod();

                    tvAsc2.SetTextColor(Color.Blue);
                    tvMc2.SetTextColor(Color.Blue);

                    SetAscMcLink(Activity, tvAsc2, res3, ivAsc2, tvMc2, res4, ivMc2, true);


                    TextView vertex2 = view.FindViewById<TextView>(Resource.Id.textViewHouse12vertex2);
                    TextView ax2 = view.FindViewById<TextView>(Resource.Id.textViewHouse4ax2);
                    ImageView imageVertex2 = view.FindViewById<ImageView>(Resource.Id.imageViewVershina2);
                    ImageView imageAx2 = view.FindViewById<ImageView>(Resource.Id.imageViewAntivershina2);

                    var vr3 = Hb2.HousesGroup.Vx.ToDegreeMinuteZod();
                    var ar3 = Hb2.HousesGroup.Ax.ToDegreeMinuteZod();
                    var hNameVx2 = Hb2.GetHouseName(Hb2.HousesGroup.Vx);

                    vertex2.SetTextColor(Color.Blue);
                    ax2.SetTextColor(Color.Blue);

                    SetVertexLink(Activity, vertex2, vr3, imageVertex2, hNameVx2, ax2, ar3, imageAx2, true);
                }
            }

            return view;
        }
    }



    /// <summary>
    /// Turns a house set into rows of LordHouseInfo and builds one row view per position. Each view
    /// is cached and kept so the selection highlight stays on the same row view.
    /// </summary>
    public class HouseLordInfoAdapter : BaseAdapter<LordHouseInfo>
    {
        protected Activity act;
        protected List<LordHouseInfo> objects = new List<LordHouseInfo>();
        readonly bool isBlue;
        readonly Color backgroundColor;
        readonly Color selectColor;
        /// <summary>
        /// The value -1 means no row is selected; SelectedObject returns null in that state.
        /// </summary>
        int selectedIndex = -1;
        /// <summary>
        /// Row views are indexed by position; the list can hold null gaps for positions not yet
        /// drawn.
        /// </summary>
        readonly List<View> views = new List<View>();

        public HouseLordInfoAdapter(Activity context, HomesBase hb, EphemeridesMidle eph, bool second = false)
        {
            act = context;
            isBlue = second;
            // There is one row per entry of GetHouseNameAngleFull, in its enumeration order, so
            // list positions follow that order.
            foreach (var hsitem in hb.GetHouseNameAngleFull)
            {
                objects.Add(new LordHouseInfo(hsitem.Key, hsitem.Value, eph));
            }
            // Colours are fixed when the adapter is built, so a later theme switch does not affect
            // this adapter.
            if (IsDarkMode)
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

        public override LordHouseInfo this[int position]
        {
            get { return objects[position]; }
        }

        public override int Count
        {
            get { return objects.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A cached view is returned and convertView is ignored, so each position keeps its own
            // view and its background colour across scrolling.
            if (views.Count > position && views[position] != null)
            {
                return views[position];
            }

            var item = objects[position];

            View view = act.LayoutInflater.Inflate(Resource.Layout.gridline_houselord, null);
            view.SetBackgroundColor(backgroundColor);

            TextView tvHName = view.FindViewById<TextView>(Resource.Id.textViewHouse);
            tvHName.Text = item.NameHouse;

            TextView tvHValue = view.FindViewById<TextView>(Resource.Id.textViewHouse2Deg);
            tvHValue.Text = item.ValueShow;

            view.FindViewById<ImageView>(Resource.Id.img_houselord_zodiac)
                .SetImageResource(item.ZodResId);

            TextView tvHNumber = view.FindViewById<TextView>(Resource.Id.houselord_hnumber);
            tvHNumber.Text = item.HouseNumber.ToString();

            // The second-chart adapter shows PlanetResId2 and blue text; the first shows
            // PlanetResId with the layout's default text colours.
            if (isBlue)
            {
                view.FindViewById<ImageView>(Resource.Id.imageViewPlanet)
                    .SetImageResource(item.PlanetResId2);
                tvHValue.SetTextColor(Color.Blue);
                tvHNumber.SetTextColor(Color.Blue);
                tvHName.SetTextColor(Color.Blue);
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.imageViewPlanet)
                    .SetImageResource(item.PlanetResId);
            }

            // The cache is padded with nulls up to the position. For example, drawing position 5
            // first while the cache holds 2 entries adds nulls at 2 to 5, then stores the view at
            // 5.
            while (views.Count <= position)
                views.Add(null);
            views[position] = view;

            return view;
        }

        /// <summary>
        /// The previously selected row gets the normal background back and the new one gets the
        /// highlight. The index must already have a cached view from GetView, which holds for rows
        /// the user has tapped.
        /// </summary>
        public void SetSelection(int index)
        {
            if (selectedIndex > -1)
            {
                views[selectedIndex].SetBackgroundColor(backgroundColor);
            }
            views[index].SetBackgroundColor(selectColor);
            selectedIndex = index;
        }

        public LordHouseInfo SelectedObject
        {
            get
            {
                if (selectedIndex > -1)
                {
                    return objects[selectedIndex];
                }
                return null;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
        }

        /// <summary>
        /// Nothing happens when no row is selected. When the selected row has no id list, only a
        /// toast is shown.
        /// </summary>
        public void GoToInterpretation()
        {
            var selLord = SelectedObject;
            if (selLord != null)
            {
                var list = selLord.GetIdsList();
                if (list != null)
                {
                    // The selected row, its id list and all rows (cast to IGetIdsList) go through
                    // static properties, because the activity is started by type alone with no
                    // extras.
                    InterpretationsActivity.ListIdTitle = list;
                    InterpretationsActivity.SelectedObject = selLord;
                    InterpretationsActivity.ListObjects = objects.Select(s => s as IGetIdsList).ToList();
                    act.StartActivity(typeof(InterpretationsActivity));
                }
                else
                {
                    Toast.MakeText(act, act.GetString(Resource.String.interpr_not_found), ToastLength.Long).Show();
                }
            }
        }
    }
}
