/*
 * Lists a dignities table: one TableValuesRow per chart object, then the Asc and Mc points and,
 * when enabled, Vx, each computed against the matching chart's ephemeris and house data. The
 * constructor builds every row up front. GetView turns a row into a cached view with a planet or
 * point label, its sign and up to seven dignity icons.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.Lang;

namespace AstrologicalChartsPro
{
	public class DignitiesTableAdapter : BaseAdapter<TableValuesRow>
	{
		Activity act;
		List<TableValuesRow> list = new List<TableValuesRow> ();
		List<View> views = new List<View> ();
		int blueCount;

		/// <summary>
		/// With horar only one chart is listed, picked by ChartTypes == 0, and blueCount covers all
		/// rows. Otherwise the first chart is listed and blueCount marks its end. The second chart
		/// follows when IsDualChart14 is set, so its rows are blue.
		/// </summary>
		public DignitiesTableAdapter (Activity context, bool horar = false)
		{
			this.act = context;
			if (horar) {
				if (StaticAstroData.ChartTypes == 0) {
					list.AddRange (SkyInstanceNameValue.ListInstanceUse.Select (s => new TableValuesRow (s, StaticAstroData.Eph, horar)));
					list.Add (new TableValuesRow (House.Asc, StaticAstroData.Hb.HousesGroup.Asc, StaticAstroData.Eph, horar));
					list.Add (new TableValuesRow (House.Mc, StaticAstroData.Hb.HousesGroup.Mc, StaticAstroData.Eph, horar));
					// Vx is added per chart: IsUse0 governs the first chart and IsUse1 the second.
					if (VertexSetting.Instance.IsUse0)
						list.Add (new TableValuesRow (House.Vx, StaticAstroData.Hb.HousesGroup.Vx, StaticAstroData.Eph, horar));
				} else {
					list.AddRange (SkyInstanceNameValue2.ListInstanceUse2.Select (s => new TableValuesRow (s, StaticAstroData.Eph2, horar)));
					list.Add (new TableValuesRow (House.Asc, StaticAstroData.Hb2.HousesGroup.Asc, StaticAstroData.Eph2, horar));
					list.Add (new TableValuesRow (House.Mc, StaticAstroData.Hb2.HousesGroup.Mc, StaticAstroData.Eph2, horar));
					if (VertexSetting.Instance.IsUse1)
						list.Add (new TableValuesRow (House.Vx, StaticAstroData.Hb2.HousesGroup.Vx, StaticAstroData.Eph2, horar));
				}
				blueCount = list.Count;
			} else {
				list.AddRange (SkyInstanceNameValue.ListInstanceUse.Select (s => new TableValuesRow (s, StaticAstroData.Eph)));
				list.Add (new TableValuesRow (House.Asc, StaticAstroData.Hb.HousesGroup.Asc, StaticAstroData.Eph));
				list.Add (new TableValuesRow (House.Mc, StaticAstroData.Hb.HousesGroup.Mc, StaticAstroData.Eph));
				if (VertexSetting.Instance.IsUse0)
					list.Add (new TableValuesRow (House.Vx, StaticAstroData.Hb.HousesGroup.Vx, StaticAstroData.Eph));
				blueCount = list.Count;
				if (StaticAstroData.IsDualChart14) {
					list.AddRange (SkyInstanceNameValue2.ListInstanceUse2.Select (s => new TableValuesRow (s, StaticAstroData.Eph2)));
					list.Add (new TableValuesRow (House.Asc, StaticAstroData.Hb2.HousesGroup.Asc, StaticAstroData.Eph2));
					list.Add (new TableValuesRow (House.Mc, StaticAstroData.Hb2.HousesGroup.Mc, StaticAstroData.Eph2));
					if (VertexSetting.Instance.IsUse1)
						list.Add (new TableValuesRow (House.Vx, StaticAstroData.Hb2.HousesGroup.Vx, StaticAstroData.Eph2));
				}
			}
		}
		 
		public override long GetItemId (int position)
		{
			return position;
		}

		public override TableValuesRow this [int position]
		{
			get { return list [position]; }
		}

		public override int Count
		{
			get { return list.Count; }
		}

		public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
		{
			// Each built row is cached by position and never rebuilt, and convertView is ignored.
			if (position < views.Count && views [position] != null)
				return views [position];

			var row = list [position];

			var view = act.LayoutInflater.Inflate (Resource.Layout.DignTableRow, null);
			var txtValue = view.FindViewById<TextView> (Resource.Id.value);
			// A positive IdPlanet marks an object row with its icon. Any other row hides the icon
			// and shows HouseName before the value; when HouseName is null or empty, the text is
			// left as inflated.
			if (row.IdPlanet > 0) {
				view.FindViewById<ImageView> (Resource.Id.pl).SetImageResource (row.IdPlanet);
				txtValue.Text = row.ValueShow;
				view.FindViewById<ImageView> (Resource.Id.zodS).SetImageResource (row.Zodiak.ResourceId);
			} else {
				view.FindViewById<ImageView> (Resource.Id.pl).Visibility = ViewStates.Gone;
				if (!string.IsNullOrEmpty (row.HouseName))
					txtValue.Text = row.HouseName + row.ValueShow;
				view.FindViewById<ImageView> (Resource.Id.zodS).SetImageResource (row.Zodiak.ResourceId);
			}
			// Only the value text turns blue for second-chart rows; the sign and dignity icons are
			// untouched.
			if (position >= blueCount)
				txtValue.SetTextColor (Color.Blue);

			// Each dignity icon is set only for a positive id. With zero or less, the ImageView
			// keeps what the layout gives it.
			if (row.IdObitel > 0)
				view.FindViewById<ImageView> (Resource.Id.residency).SetImageResource (row.IdObitel);
			if (row.IdExalt > 0)
				view.FindViewById<ImageView> (Resource.Id.exal).SetImageResource (row.IdExalt);
			if (row.IdTrip > 0)
				view.FindViewById<ImageView> (Resource.Id.trip).SetImageResource (row.IdTrip);
			if (row.IdTerm > 0)
				view.FindViewById<ImageView> (Resource.Id.term).SetImageResource (row.IdTerm);
			if (row.IdPhas > 0)
				view.FindViewById<ImageView> (Resource.Id.phas).SetImageResource (row.IdPhas);
			if (row.IdIzgnan > 0)
				view.FindViewById<ImageView> (Resource.Id.exile).SetImageResource (row.IdIzgnan);
			if (row.IdPaden > 0)
				view.FindViewById<ImageView> (Resource.Id.fall).SetImageResource (row.IdPaden);

			// Pads the cache with nulls up to position and stores the view, so the next request
			// for it returns early.
			while (views.Count <= position)
				views.Add (null);
			views [position] = view;
			return view;
		}
	}
}
