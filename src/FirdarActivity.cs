/*
 * Builds a table of firdar periods from the chart's birth data and shows it in one ListView, first
 * as a menu of three calculation methods and then as the period table. The constructor picks the
 * start date, time offset, ephemerides and houses, either from the shared dual-chart state or by
 * computing them from the stored birth data. A menu click runs FirdarNodesEnd, FirdarMarsNode or
 * FirdarXald, which advance dt and append to items. A FirdarAdapter then replaces the menu and
 * highlights the current period. The static constructor sets the planet cycle and period lengths
 * that GetNextPlanet and all three methods depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using Android.Content;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class FirdarActivity : ThemeTextActivity
	{
		private ListView lv;
		/// <summary>
		/// Length of a year in days. A period of FirdarLength years spans FirdarLength * 365.25
		/// days, so a length of 10 gives 3652.5 days.
		/// </summary>
		static double days = 365.25;
		protected EphemeridesMidle eph;
		protected HomesBase hb;
		protected DateTime dt;
		protected double gmt;
		private List<FirdarItem> items = new List<FirdarItem>();
		/// <summary>
		/// Fixed cycle order used by GetNextPlanet; it is filled once in the static constructor.
		/// </summary>
		static List<SkyInstance> xaldList = new List<SkyInstance>();
		public FirdarActivity()
		{
			if (StaticAstroData.IsDualChart014)
			{
				hb = StaticAstroData.Hb;
				eph = StaticAstroData.Eph;
				if (StaticAstroData.ChartTypes == 0)
				{
					gmt = StaticAstroData.IsNatal ? StaticAstroData.PeopleGmt : StaticAstroData.CurrentGmt;
				}
				else
				{
					gmt = StaticAstroData.PeopleGmt;
				}
				// eph.DateId moved forward by gmt hours gives the local date and time the periods
				// start from.
				dt = eph.DateId.AddHours(gmt);
			}
			else
			{
				dt = StaticAstroData.PeopleBirthday;
				gmt = StaticAstroData.PeopleGmt;
				eph = StaticAstroData.Adc.GetEphemeridesMidle(dt, gmt);
				// Houses are computed at the UTC moment (the local birthday minus gmt hours) for
				// the stored latitude and longitude, then written back into eph.
				hb = new HomesBase(dt.AddHours(-gmt), StaticAstroData.PeopleLat, StaticAstroData.PeopleLng);
				hb.GetHouses(eph);
				eph.SetHouses(hb.HousesGroup.Asc, hb.GetAllHouses());
			}
		}
		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			lv = new ListView(this);
			SetContentView(lv);
			List<string> list = new List<string>();
			list.Add(GetString(Resource.String.xalDara1));
			list.Add(GetString(Resource.String.xalDara2));
			list.Add(GetString(Resource.String.xalDara3));
			lv.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, list);
			lv.ItemClick += (a, b) =>
			{
				// Once the FirdarAdapter is in place, clicks rebuild nothing. items and dt are
				// changed in place, so a second run would add onto the first list.
				if (!(lv.Adapter is FirdarAdapter))
				{
					if (b.Position == 0)
					{
						FirdarNodesEnd();
					}
					else if (b.Position == 1)
					{
						FirdarMarsNode();
					}
					else
					{
						FirdarXald();
					}
					FirdarAdapter fa = new FirdarAdapter(this, items);
					lv.Adapter = fa;
					// Scrolls to the row the adapter marked as current, or to the top when no
					// period started before the current date.
					lv.SetSelection(fa.SelectedIndex);
				}
			};
		}

		public static List<SkyInstance> XaldList
		{
			get { return xaldList; }
		}

		/// <summary>
		/// Runs once, before the type is first used. It sets FirdarLength on the shared SkyInstance
		/// objects, so every other reader of ListSkyInst sees these values.
		/// </summary>
		static FirdarActivity()
		{
			xaldList.Add(SkyInstance.ListSkyInst[7]);
			xaldList.Add(SkyInstance.ListSkyInst[6]);
			xaldList.Add(SkyInstance.ListSkyInst[5]);
			xaldList.Add(SkyInstance.ListSkyInst[1]);
			xaldList.Add(SkyInstance.ListSkyInst[4]);
			xaldList.Add(SkyInstance.ListSkyInst[3]);
			xaldList.Add(SkyInstance.ListSkyInst[2]);

			SkyInstance.ListSkyInst[1].FirdarLength = 10;
			SkyInstance.ListSkyInst[2].FirdarLength = 9;
			SkyInstance.ListSkyInst[3].FirdarLength = 13;
			SkyInstance.ListSkyInst[4].FirdarLength = 8;
			SkyInstance.ListSkyInst[5].FirdarLength = 7;
			SkyInstance.ListSkyInst[6].FirdarLength = 12;
			SkyInstance.ListSkyInst[7].FirdarLength = 11;

			SkyInstance.ListSkyInst[18].FirdarLength = 3;
			SkyInstance.ListSkyInst[19].FirdarLength = 2;
		}

		public static SkyInstance GetNextPlanet(SkyInstance item)
		{
			// NodeDownTrue returns to ListSkyInst[1]. Any other item steps to the next entry of
			// xaldList and wraps from the last entry to the first. An item not in xaldList gets
			// IndexOf -1, which also leads to xaldList[0].
			if (item.PlanetEnum == Planet.NodeDownTrue)
			{
				return SkyInstance.ListSkyInst[1];
			}
			else
			{
				int index = xaldList.IndexOf(item);
				if (index < xaldList.Count - 1)
				{
					return xaldList[index + 1];
				}
			}
			return xaldList[0];
		}

		private void FirdarNodesEnd()
		{
			List<FirdarItem> listTemp = new List<FirdarItem>();
			// Day and night births start from different planets, ListSkyInst[1] or ListSkyInst[2].
			SkyInstance z = eph.DayBirth() ? SkyInstance.ListSkyInst[1] : SkyInstance.ListSkyInst[2];
			listTemp.Add(new FirdarItem(z, dt, true));
			// Builds seven main periods in cycle order, each starting where the previous one's
			// FirdarLength * days ends. The ListSkyInst[18] and [19] periods are then added after
			// the seventh.
			for (int i = 0; i < 6; i++)
			{
				var next = GetNextPlanet(z);
				dt = dt.AddDays(z.FirdarLength * days);
				listTemp.Add(new FirdarItem(next, dt, true));
				z = next;
			}
			dt = dt.AddDays(z.FirdarLength * days);
			listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[18], dt, true));
			dt = dt.AddDays(SkyInstance.ListSkyInst[18].FirdarLength * days);
			listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[19], dt, true));
			// Splits each of the seven planet periods into seven equal parts. The main item covers
			// the first part, and six sub-items follow at steps of span/7, each ruled by the next
			// planet in the cycle. For a 3652.5-day period, w is about 521.8 days.
			for (int i = 0; i < listTemp.Count - 2; i++)
			{
				var current = listTemp[i];
				var end = listTemp[i + 1];
				items.Add(current);
				var w = (end.DateStart - current.DateStart).TotalDays / 7;
				var dtw = current.DateStart;
				var swTemp = current.Planet;
				for (int j = 0; j < 6; j++)
				{
					dtw = dtw.AddDays(w);
					swTemp = GetNextPlanet(swTemp);
					items.Add(new FirdarItem(swTemp, dtw, false));
				}
			}
			// The final two entries are added without sub-periods.
			items.Add(listTemp[listTemp.Count - 2]);
			items.Add(listTemp[listTemp.Count - 1]);
		}

		private void FirdarMarsNode()
		{
			List<FirdarItem> listTemp = new List<FirdarItem>();
			SkyInstance z = eph.DayBirth() ? SkyInstance.ListSkyInst[1] : SkyInstance.ListSkyInst[2];
			listTemp.Add(new FirdarItem(z, dt, true));
			for (int i = 0; i < 6; i++)
			{
				var next = GetNextPlanet(z);
				dt = dt.AddDays(z.FirdarLength * days);
				listTemp.Add(new FirdarItem(next, dt, true));
				z = next;
				// After the Mars period, the ListSkyInst[18] and [19] pair is inserted, and z
				// moves to [19] so the next step continues from it through GetNextPlanet.
				if (next.PlanetEnum == Planet.Mars)
				{
					dt = dt.AddDays(z.FirdarLength * days);
					listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[18], dt, true));
					dt = dt.AddDays(SkyInstance.ListSkyInst[18].FirdarLength * days);
					listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[19], dt, true));
					z = SkyInstance.ListSkyInst[19];
				}
			}
			for (int i = 0; i < listTemp.Count - 1; i++)
			{
				var current = listTemp[i];
				var end = listTemp[i + 1];
				items.Add(current);
				var swTemp = current.Planet;
				// NodeUpTrue and NodeDownTrue periods stay whole; only the other periods get
				// sub-periods.
				if (swTemp.PlanetEnum != Planet.NodeUpTrue && swTemp.PlanetEnum != Planet.NodeDownTrue)
				{
					var w = (end.DateStart - current.DateStart).TotalDays / 7;
					var dtw = current.DateStart;
					for (int j = 0; j < 6; j++)
					{
						dtw = dtw.AddDays(w);
						swTemp = GetNextPlanet(swTemp);
						items.Add(new FirdarItem(swTemp, dtw, false));
					}
				}
			}
			var last = listTemp[listTemp.Count - 1];
			items.Add(last);
			if (last.Planet.PlanetEnum != Planet.NodeUpTrue && last.Planet.PlanetEnum != Planet.NodeDownTrue)
			{
				// The last period has no next item to mark its end, so its span is taken as
				// FirdarLength calendar years from its start.
				var w = ((last.DateStart.AddYears(last.Planet.FirdarLength)) - last.DateStart).TotalDays / 7;
				var dtw = last.DateStart;
				var swTemp = last.Planet;
				for (int j = 0; j < 6; j++)
				{
					dtw = dtw.AddDays(w);
					swTemp = GetNextPlanet(swTemp);
					items.Add(new FirdarItem(swTemp, dtw, false));
				}
			}
		}

		private void FirdarXald()
		{
			var zod = StaticAstroData.GetZodiac(hb.HousesGroup.Asc);
			// Searches the first seven Obitel entries for one whose day or night sign matches the
			// ascendant's sign. If none matches, nothing is added and the adapter shows an empty
			// list.
			var p = PlanetTypeByZodObitel.Obitel.Take(7).FirstOrDefault(o => o.ZodDay == zod.Zodiak || o.ZodNight == zod.Zodiak);
			if (p != null)
			{
				List<FirdarItem> listTemp = new List<FirdarItem>();
				// t is the planet after which the node pair is inserted; which planet it is
				// depends on DayBirth.
				var t = (Planet)(eph.DayBirth() ? 4 : 2);
				var z = p.InstancePlanet;
				listTemp.Add(new FirdarItem(z, dt, true));
				// If the first planet is already t, the node pair follows it at once.
				if (z.PlanetEnum == t)
				{
					dt = dt.AddDays(z.FirdarLength * days);
					listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[18], dt, true));
					dt = dt.AddDays(SkyInstance.ListSkyInst[18].FirdarLength * days);
					listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[19], dt, true));
					z = SkyInstance.ListSkyInst[19];
				}
				for (int i = 0; i < 6; i++)
				{
					// After the node pair the cycle goes on from the planet that follows t.
					var next = GetNextPlanet(z.PlanetEnum == Planet.NodeDownTrue ? SkyInstance.DictInst[t] : z);
					dt = dt.AddDays(z.FirdarLength * days);
					listTemp.Add(new FirdarItem(next, dt, true));
					z = next;
					if (next.PlanetEnum == t)
					{
						dt = dt.AddDays(z.FirdarLength * days);
						listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[18], dt, true));
						dt = dt.AddDays(SkyInstance.ListSkyInst[18].FirdarLength * days);
						listTemp.Add(new FirdarItem(SkyInstance.ListSkyInst[19], dt, true));
						z = SkyInstance.ListSkyInst[19];
					}
				}
				for (int i = 0; i < listTemp.Count - 1; i++)
				{
					var current = listTemp[i];
					var end = listTemp[i + 1];
					items.Add(current);
					var swTemp = current.Planet;
					if (swTemp.PlanetEnum != Planet.NodeUpTrue && swTemp.PlanetEnum != Planet.NodeDownTrue)
					{
						var w = (end.DateStart - current.DateStart).TotalDays / 7;
						var dtw = current.DateStart;
						for (int j = 0; j < 6; j++)
						{
							dtw = dtw.AddDays(w);
							swTemp = GetNextPlanet(swTemp);
							items.Add(new FirdarItem(swTemp, dtw, false));
						}
					}
				}
				var last = listTemp[listTemp.Count - 1];
				items.Add(last);
				if (last.Planet.PlanetEnum != Planet.NodeUpTrue && last.Planet.PlanetEnum != Planet.NodeDownTrue)
				{
					var w = ((last.DateStart.AddYears(last.Planet.FirdarLength)) - last.DateStart).TotalDays / 7;
					var dtw = last.DateStart;
					var swTemp = last.Planet;
					for (int j = 0; j < 6; j++)
					{
						dtw = dtw.AddDays(w);
						swTemp = GetNextPlanet(swTemp);
						items.Add(new FirdarItem(swTemp, dtw, false));
					}
				}
				// length is the share of the sign the ascendant has passed, 0 to 1 for a 30-degree
				// sign; length2 is that share of the first main period, in days. For example, an
				// ascendant 15 degrees past zod.Angle with a first period of 3652.5 days gives 0.5
				// and 1826.25.
				var length = (hb.HousesGroup.Asc - zod.Angle) / 30;
				var length2 = (listTemp[1].DateStart - listTemp[0].DateStart).TotalDays * length;
				// Each item except the first is passed length2 through ChangeDate; the first item
				// is left unchanged.
				for (int i = 1; i < items.Count; i++)
				{
					items[i].ChangeDate(length2);
				}
			}
		}
	}

	/// <summary>
	/// Shows the firdar list, with main periods and sub-periods in different layouts. It caches
	/// each row's view by position and shades the row of the period in effect at
	/// StaticAstroData.CurrentDateTime.
	/// </summary>
	public class FirdarAdapter : BaseAdapter<FirdarItem>
	{
		private List<FirdarItem> items;
		private Activity act;
		public int SelectedIndex { get; private set; }

		Dictionary<int, View> dictViews = new Dictionary<int, View>();
		
		FirdarItem selectedItem;

		public FirdarAdapter(Activity context, List<FirdarItem> list)
		: base() 
		{ 
			act = context;
			items = list;
			// The current period is the last item in list order that started on or before the
			// current date. If none did, selectedItem stays null and SelectedIndex keeps 0.
			selectedItem = items.LastOrDefault(l => l.DateStart <= StaticAstroData.CurrentDateTime);
			if (selectedItem != null)
			{
				SelectedIndex = items.IndexOf(selectedItem);
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override FirdarItem this[int position]
		{
			get { return items[position]; }
		}
		public override int Count
		{
			get { return items.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Each position's view is created once and reused; convertView is not used, so the
			// cache holds one view per row shown.
			if (dictViews.ContainsKey(position))
			{
				return dictViews[position];
			}
			FirdarItem fi = items[position];
			var view = fi.IsMain
				? act.LayoutInflater.Inflate(2131165215, null)
				: act.LayoutInflater.Inflate(2131165216, null);
			view.FindViewById<TextView>(2131034553).Text = fi.Planet.SkyInstanceName;
			view.FindViewById<TextView>(2131034552).Text = fi.DateString;
			dictViews.Add(position, view);
			//подсвечиваем текущий фирдар
			if (Object.Equals(selectedItem, fi))
			{
				if (StaticAstroData.IsDarkMode)
				{
					view.SetBackgroundColor(Android.Graphics.Color.Gray);
				}
				else
				{
					view.SetBackgroundColor(Android.Graphics.Color.LightGray);
				}
			}
			return view;
		}
	}
}
