/*
 * Builds a tablet panel with two lists, chart objects and house lords. It also fills header texts
 * for hour angle, ascendant, midheaven, vertex and antivertex, all taken from the static chart
 * state in StaticAstroData. The layout is inflated only on the first OnCreateView call and kept in
 * view, so later calls return the same tree without rereading the chart. A tap on either list is
 * routed to that list's adapter through SetSelection.
 */
using System;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.OS;
using Android.App;

namespace AstrologicalChartsPro
{
	public class ObjectsInfoTablet0Fragment : FragmentView
	{
		ObjectDetailedInfoAdapter adapterObj;
		HouseLordInfoAdapter adapterHouse;
		ListView lvObj;
		ListView lvHouse;

			public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			{
				// Building only when view is null keeps the adapters, and their selections, across
				// repeated calls.
				if (view == null) {

					view = inflater.Inflate (Resource.Layout.ObjectsInfoTablet0, null);

					lvObj = view.FindViewById<ListView> (Resource.Id.listObj);
					lvObj.Adapter = adapterObj = new ObjectDetailedInfoAdapter (Activity);

					TextView t3 = view.FindViewById<TextView> (Resource.Id.t1);
					// Chart type 11 has no hour angle line. Every other type shows the star time
					// of Hb formatted as a time span.
					if (StaticAstroData.ChartTypes != 11) {
						t3.Text = GetString (Resource.String.Angle_hour) + " = " + StaticAstroData.ToTimeSpan (StaticAstroData.Hb.StarTime);
					} else {
						t3.Visibility = ViewStates.Gone;
					}

					lvHouse = view.FindViewById<ListView> (Resource.Id.listHouse);
					lvHouse.Adapter = adapterHouse = new HouseLordInfoAdapter (Activity, StaticAstroData.Hb, StaticAstroData.Eph);

					TextView t1 = view.FindViewById<TextView> (Resource.Id.assc);
					TextView t2 = view.FindViewById<TextView> (Resource.Id.amc);
					ImageView asc = view.FindViewById<ImageView> (Resource.Id.ascO);
					ImageView mc = view.FindViewById<ImageView> (Resource.Id.mcO);

					// Ascendant and midheaven are formatted into degree, minute and sign values
					// and passed with their views to SetAscMcLink.
					var hAsc = StaticAstroData.ToDegreeMinuteZod (StaticAstroData.Hb.HousesGroup.Asc);
					var hMc = StaticAstroData.ToDegreeMinuteZod (StaticAstroData.Hb.HousesGroup.Mc);
					StaticAstroData.SetAscMcLink (Activity, t1, hAsc, asc, t2, hMc, mc);

					TextView tV = view.FindViewById<TextView> (Resource.Id.vertex);
					TextView tA = view.FindViewById<TextView> (Resource.Id.antiVertex);
					ImageView iconV = view.FindViewById<ImageView> (Resource.Id.iconV);
					ImageView H1 = view.FindViewById<ImageView> (Resource.Id.H1);

					var hV = StaticAstroData.ToDegreeMinuteZod (StaticAstroData.Hb.HousesGroup.Vx);
					var hA = StaticAstroData.ToDegreeMinuteZod (StaticAstroData.Hb.HousesGroup.Ax);
					// The house holding the vertex is looked up from Hb and passed along with the
					// vertex and antivertex texts.
					var ho = StaticAstroData.Hb.GetHouseName (StaticAstroData.Hb.HousesGroup.Vx);

					StaticAstroData.SetVertexLink (Activity, tV, hV, iconV, ho, tA, hA, H1);

					lvObj.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e) {
		                // The object adapter opens the interpretations screen itself from within
		                // SetSelection.
		                adapterObj.SetSelection (e.Position);
		            };
		            lvHouse.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e) {
			                adapterHouse.SetSelection (e.Position);
						// House rows go on to interpretation only for chart type 0; for other
						// types a tap only selects.
						if (StaticAstroData.ChartTypes == 0) {
				                adapterHouse.GoToInterpretation ();
						}
		            };
	            }
	            return view;
			}
	}
}
