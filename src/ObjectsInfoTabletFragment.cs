/*
 * Builds a tablet panel that lists the chart objects under a time header. When
 * StaticAstroData.IsDualChart14 is set, it adds a second list and header for the second chart. As
 * in the other tablet fragment, the layout is inflated once and cached in view. Each list's taps
 * go to its own adapter's SetSelection.
 */
using System;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.OS;
using Android.App;

namespace AstrologicalChartsPro
{
	public class ObjectsInfoTabletFragment : FragmentView
	{
		ObjectDetailedInfoAdapter adapter1;
		ObjectDetailedInfoAdapter adapter2;
			public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			{
				if (view == null) {

					view = inflater.Inflate (Resource.Layout.ObjectsInfoTablet, null);
	            ListView lv = view.FindViewById<ListView> (Resource.Id.list);

					lv.Adapter = adapter1 = new ObjectDetailedInfoAdapter (Activity);

					TextView t0 = view.FindViewById<TextView> (Resource.Id.t0);
					TextView t1 = view.FindViewById<TextView> (Resource.Id.t1);

					// The header shows the ephemeris date id; the hour angle line is hidden for
					// chart type 11.
					t0.Text = "Gmt = " + StaticAstroData.Eph.DateId;
					if (StaticAstroData.ChartTypes != 11) {
						t1.Text = GetString (Resource.String.Angle_hour) + " = " + StaticAstroData.ToTimeSpan (StaticAstroData.Hb.StarTime);
					} else {
						t1.Visibility = ViewStates.Gone;
					}

					lv.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e) {
						adapter1.SetSelection (e.Position);
					};

					if (StaticAstroData.IsDualChart14) {
						ListView lv2 = view.FindViewById<ListView> (Resource.Id.list2);
						// The true flag makes this adapter read the second chart's objects and
						// colour its texts blue, matching the blue headers below.
						lv2.Adapter = adapter2 = new ObjectDetailedInfoAdapter (Activity, true);

						TextView t02 = view.FindViewById<TextView> (Resource.Id.t02);
						TextView t12 = view.FindViewById<TextView> (Resource.Id.t12);

						t02.Text = "Gmt = " + StaticAstroData.Eph2.DateId;
						// The second chart's hour angle is hidden for chart types 6 to 8 and shown
						// otherwise, a different rule from the first header.
						if (StaticAstroData.ChartTypes < 6 || StaticAstroData.ChartTypes > 8) {
							t12.Text = GetString (Resource.String.Angle_hour) + " = " + StaticAstroData.ToTimeSpan (StaticAstroData.Hb2.StarTime);
						} else {
							t12.Visibility = ViewStates.Gone;
						}

						t02.SetTextColor (Color.Blue);
						t12.SetTextColor (Color.Blue);

						lv2.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e) {
							adapter2.SetSelection (e.Position);
						};
					}
				}

				return view;
			}
	}
}
