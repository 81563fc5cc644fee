/*
 * Builds the rows of a list showing each enabled chart object and the twelve houses, and turns
 * each row into an inflated view. The constructor reads static chart state once: theme colour,
 * dual-chart flag, chart type, heliocentric mode and object settings. It fills the list in a fixed
 * order: bodies, then the vertex row if enabled, then houses 0 to 11. GetView maps one Object2Info
 * to the layout and shows a second column only when the item carries a second zodiac icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class Object2InfoAdapter : BaseAdapter<Object2Info>
	{
		Activity act;
		/// <summary>
		/// Returns the adapter's own backing list rather than a copy, so a caller that changes it
		/// changes what the adapter shows.
		/// </summary>
		public List<Object2Info> Objects => objects;
		List<Object2Info> objects = new List<Object2Info> ();
		/// <summary>
		/// Background colour captured from the theme at construction; later theme changes do not
		/// reach rows built by this adapter.
		/// </summary>
		Color bc;
		bool isChart14;
		bool isDualChart;
		public Object2InfoAdapter(Activity context)
		{
			act = context;
			bc = StaticAstroData.ThemeBackground;
			isDualChart = StaticAstroData.IsDualChart;
			// For chart types below 14, a body is included when either of its two use flags is
			// set. For type 14 and above, SettingValue0 decides instead and rows are marked with
			// isChart14.
			if (StaticAstroData.ChartTypes < 14) {
				isChart14 = false;
				// In heliocentric mode, only bodies that IsHelioPlanet accepts are listed, taken
				// from ListSkyInst. Otherwise ListAllInst is used with Earth dropped.
				if (AstroDataContext.IsHelioCentr) {
					foreach (var inst in SkyInstance.ListSkyInst) {
						if (inst.IsUse0 || inst.IsUse1) {
							if (StaticAstroData.IsHelioPlanet (inst)) {
								objects.Add (new Object2Info (inst, isDualChart, isChart14, true));
							}
						}
					}
				} else {
					foreach (var inst in SkyInstance.ListAllInst) {
						if (inst.IsUse0 || inst.IsUse1) {
							if (inst.PlanetEnum != Planet.Earth) {
								objects.Add (new Object2Info (inst, isDualChart, isChart14, true));
							}
						}
					}
				}
			} else {
				isChart14 = true;
				// The first entry of ListAllInst is handled apart. Its row is built from the first
				// entry of SkyInstanceNameValue2.ListInstanceAll2 rather than from the instance
				// itself, and the remaining entries go through the loop below.
				var skyInst = SkyInstance.ListAllInst.Skip (1);
				if (SkyInstance.ListAllInst [0].SettingValue0 != UsingType.NoUse) {
					objects.Add (new Object2Info(SkyInstanceNameValue2.ListInstanceAll2 [0]));
				}
				foreach (var inst in skyInst) {
					if (inst.SettingValue0 != UsingType.NoUse) {
						// Here the last argument is computed per body from IsHelioPlanet instead
						// of being fixed to true as in the branches above.
						objects.Add (new Object2Info(inst, isDualChart, isChart14, StaticAstroData.IsHelioPlanet (inst)));
					}
				}
			}
			// The vertex row follows all bodies and precedes the houses, so the house rows always
			// take the last twelve positions.
			if (VertexSetting.Instance.IsUse0 || VertexSetting.Instance.IsUse1) {
				objects.Add (new Object2Info(isDualChart));
			}
			objects.AddRange (GetHouses2Info);
		}
		/// <summary>
		/// Builds a fresh list of twelve house rows, indices 0 through 11, on every read.
		/// </summary>
		List<Object2Info> GetHouses2Info => Enumerable.Range(0, 12).Select(n => new Object2Info (n, isDualChart)).ToList();
		public override long GetItemId(int position)
		{
			return position;
		}
		public override Object2Info this[int position] {
			get { return objects[position]; }
		}
		public override int Count {
			get { return objects.Count; }
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
            // A new view is inflated on every call and convertView is not reused, so no row state
            // carries over between calls.
            Object2Info o = objects[position];

            //using a layout we have built
            View view = act.LayoutInflater.Inflate (Resource.Layout.Object2Info, null);

			view.SetBackgroundColor(bc);

            //setting the title
            TextView tit= view.FindViewById<TextView>(Resource.Id.t0);
            tit.Text = o.Value;

			//setting icon
			ImageView icon = view.FindViewById<ImageView> (Resource.Id.iconV);
			icon.SetImageResource (o.ZodId);

			// House text is set only when present; otherwise the layout's own text stays.
			if (o.HouseNumber != null) {//setting house
				view.FindViewById<TextView>(Resource.Id.HouseNumber0).Text = o.HouseNumber;
			}

			// A positive second zodiac id selects the two-column form. A zero or negative id
			// leaves the second column's widgets as the layout defines them.
			if (o.ZodId2 > 0) { //if it's dual chart
				view.FindViewById<TextView>(Resource.Id.t02).Text = o.Value2;

				ImageView icon2 = view.FindViewById<ImageView> (Resource.Id.iconV2);
					icon2.SetImageResource (o.ZodId2);

				if (o.HouseNumber2 != null) {//setting house
				view.FindViewById<TextView>(Resource.Id.HouseNumber02).Text = o.HouseNumber2;
					view.FindViewById<TextView>(Resource.Id.HouseNumber011).Text = o.HouseNumber1to2;
				}

				// Objects without a name are shown by image and named ones by text. The unused
				// widget is set to Gone so it takes no space.
				if (string.IsNullOrEmpty(o.Name)) {
					view.FindViewById<TextView>(Resource.Id.name0).Visibility = ViewStates.Gone;
					view.FindViewById<TextView>(Resource.Id.name02).Visibility = ViewStates.Gone;

					view.FindViewById<ImageView> (Resource.Id.imageV0).SetImageResource (o.ImageId);
					view.FindViewById<ImageView> (Resource.Id.imageV02).SetImageResource (o.ImageId2);
				} else {
					view.FindViewById<ImageView> (Resource.Id.imageV0).Visibility = ViewStates.Gone;
					view.FindViewById<ImageView> (Resource.Id.imageV02).Visibility = ViewStates.Gone;

					view.FindViewById<TextView>(Resource.Id.name0).Text = o.Name;
					view.FindViewById<TextView>(Resource.Id.name02).Text = o.Name;
				}
			} else {
				if (string.IsNullOrEmpty(o.Name)) {
					view.FindViewById<TextView>(Resource.Id.name0).Visibility = ViewStates.Gone;

					view.FindViewById<ImageView> (Resource.Id.imageV0).SetImageResource (o.ImageId);
				} else {
					view.FindViewById<ImageView> (Resource.Id.imageV0).Visibility = ViewStates.Gone;

					view.FindViewById<TextView>(Resource.Id.name0).Text = o.Name;
				}
			}

			return view;
		}
	}
}
