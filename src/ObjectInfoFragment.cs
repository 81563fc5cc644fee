/*
 * Shows a detailed object list under a GMT line and a star-time line, and highlights the tapped
 * row. `ObjectsInfoFragment` uses the first chart's data (`Eph`, `Hb`) and hides star time when
 * `ChartTypes` is 11. `ObjectsInfoFragment2` uses the second chart's data (`Eph2`, `Hb2`) with
 * blue header text when `IsDualChart14` is set, and hides star time for chart types 6 through 8.
 * Without `IsDualChart14` it uses an adapter built with the other flag and hides both header
 * lines.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Graphics;

namespace AstrologicalChartsPro
{
    public class ObjectsInfoFragment : FragmentView
    {
        private ObjectDetailedInfoAdapter adapter;
		
		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// The view is built once, and later calls return the same view.
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.objects_text_info, null);
				var lv = view.FindViewById<ListView>(Resource.Id.listInfo);
				lv.Adapter = adapter = new ObjectDetailedInfoAdapter(this.Activity, false, false);
				lv.ItemClick += (sender, e) => { adapter.SetSelection(e.Position); };
				var tvGmt = view.FindViewById<TextView>(Resource.Id.textGmt);
				var tvStarTime = view.FindViewById<TextView>(Resource.Id.textStarTime);
				tvGmt.Text = $"Gmt = {StaticAstroData.Eph.DateId}";
				if(StaticAstroData.ChartTypes != 11)
					tvStarTime.Text = $"{this.GetString(Resource.String.star_time)} = {StaticAstroData.ToTimeSpan(StaticAstroData.Hb.StarTime)}";
				else
					tvStarTime.Visibility = ViewStates.Gone;
			}
			return view;
		}
    }

    public class ObjectsInfoFragment2 : FragmentView
    {
        private ObjectDetailedInfoAdapter adapter;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null)
            {
				view = inflater.Inflate(Resource.Layout.objects_text_info, null);
				var lv = view.FindViewById<ListView>(Resource.Id.listInfo);
				var tvGmt = view.FindViewById<TextView>(Resource.Id.textGmt);
                var tvStarTime = view.FindViewById<TextView>(Resource.Id.textStarTime);
                // Example: `ChartTypes` 7 falls in 6–8, so the star-time line is hidden; 5 or 9
                // shows it from `Hb2.StarTime`.
                if (StaticAstroData.IsDualChart14)
                {
                    lv.Adapter = adapter = new ObjectDetailedInfoAdapter(this.Activity, true, false);
                    tvGmt.Text = $"Gmt = {StaticAstroData.Eph2.DateId}";
                    if (StaticAstroData.ChartTypes < 6 || StaticAstroData.ChartTypes > 8)
                        tvStarTime.Text = $"{this.GetString(Resource.String.star_time)} = {StaticAstroData.ToTimeSpan(StaticAstroData.Hb2.StarTime)}";
                    else
                        tvStarTime.Visibility = ViewStates.Gone;
                    tvGmt.SetTextColor(Android.Graphics.Color.Blue);
                    tvStarTime.SetTextColor(Android.Graphics.Color.Blue);
                }
                else
                {
                    lv.Adapter = adapter = new ObjectDetailedInfoAdapter(this.Activity, false, true);
                    // The second branch shows only the list, because neither header line is filled
                    // in.
                    tvGmt.Visibility = tvStarTime.Visibility = ViewStates.Gone;
                }
                // The handler captures the `adapter` field, which both branches assign before any
                // click can arrive.
                lv.ItemClick += (sender, e) => { adapter.SetSelection(e.Position); };
            }
            return view;
        }
    }
}
