/*
 * Computes a planetary hours table around a chosen moment and shows it in a plain list. OnCreate
 * picks the natal or the current date and place, then asks StaticAstroData.Adc for sunrise and
 * sunset events and the first solar day. From the last sunrise not after that moment, it adds a
 * header line with the solar day and month, twelve day hours and twelve night hours, then the same
 * again for the next day. Each day opens with its weekday planet, and later hours follow
 * planetSequence. PlanetClockLineAdapter renders the lines and highlights the one holding the
 * moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Widget;
using Android.Views;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;

namespace AstrologicalChartsPro
{
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class PlanetClockActivity : ThemeTextActivity
	{
		/// <summary>
		/// Cyclic order of rulers for successive hours; NextPlanet wraps from Mars back to Sun.
		/// </summary>
		public static readonly List<Planet> planetSequence = new List<Planet> () {
			Planet.Sun,
			Planet.Venus,
			Planet.Mercury,
			Planet.Moon,
			Planet.Saturn,
			Planet.Jupiter,
			Planet.Mars
		};
		/// <summary>
		/// Ruler of the first day hour, looked up by the weekday of sunrise.
		/// </summary>
		public static readonly Dictionary<DayOfWeek, Planet> dayOfWeekPlanet = new Dictionary<DayOfWeek, Planet> (){
			{DayOfWeek.Monday, Planet.Moon},
			{DayOfWeek.Tuesday, Planet.Mars},
			{DayOfWeek.Wednesday, Planet.Mercury},
			{DayOfWeek.Thursday, Planet.Jupiter},
			{DayOfWeek.Friday, Planet.Venus},
			{DayOfWeek.Saturday, Planet.Saturn},
			{DayOfWeek.Sunday, Planet.Sun}
		};
		List<PlanetClockLine> lines = new List<PlanetClockLine> ();

		/// <summary>
		/// A planet missing from the sequence gives IndexOf -1, which is not the last index, so the
		/// result is Sun, the first entry.
		/// </summary>
		public static Planet NextPlanet (Planet p)
		{
			int indexId = planetSequence.IndexOf (p);
			if (indexId == planetSequence.Count - 1) {
				return planetSequence [0];
			} else {
				return planetSequence [indexId + 1];
			}
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// The list is the whole content view; no layout file is inflated.
			ListView lv = new ListView (this);
			this.SetContentView (lv);

			DateTime gmtDate;
			double gmt;
			HomesBase hb;
			if (StaticAstroData.IsNatal) {
				gmtDate = StaticAstroData.PeopleBirthday;
				gmt = StaticAstroData.PeopleGmt;
				hb = new HomesBase (gmtDate, StaticAstroData.PeopleLat, StaticAstroData.PeopleLng);
			} else {
				gmtDate = StaticAstroData.CurrentDateTime;
				gmt = StaticAstroData.CurrentGmt;
				hb = new HomesBase (gmtDate, StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
			}

			var list = StaticAstroData.Adc.GetDayNight (gmtDate, gmt, hb);
			var first = StaticAstroData.Adc.GetFirstSolarDay (gmtDate, gmt, hb);

			// Starts from the latest sunrise not after the chosen moment, so a moment before
			// today's sunrise falls in the previous day's night.
			var rise = list.LastOrDefault (t => t.State == DayState.SunRice && t.TimeValue <= gmtDate);
			if (rise != null) {
				// Days since the first solar day are split into 30-day months, both numbered from
				// 1. For 45 days: mon = 1, day = 45 - 30 + 1 = 16, then mon becomes 2.
				int day = (int)Math.Round ((rise.TimeValue - first).TotalDays, 0);
				int mon = day / 30;
				day = day - (mon * 30) + 1;
				mon = mon + 1;
				lines.Add (new PlanetClockLine (rise.TimeValue, day, mon));
				var sett = list.FirstOrDefault (t => t.State == DayState.SunSet && t.TimeValue > rise.TimeValue);
				if (sett != null) {
					DateTime sunrise = rise.TimeValue;
					DateTime sunset = sett.TimeValue;
					// Daylight is split into twelve equal hours using clock hours and minutes. A
					// sunrise at 06:00 and sunset at 18:00 give 720 / 12 = 60 minutes per hour.
					double minutes = (sunset.Hour * 60 + sunset.Minute - sunrise.Hour * 60 - sunrise.Minute) / 12d;

					Planet planet = dayOfWeekPlanet [sunrise.DayOfWeek];
					Planet s = planet;
					// Hour 1 belongs to the weekday planet, and hours 2 to 12 each advance one
					// step in planetSequence.
					lines.Add (new PlanetClockLine (1, sunrise, planet));
					for (int i = 1; i < 12; i++) {
						s = NextPlanet (s);
						lines.Add (new PlanetClockLine (i + 1, sunrise.AddMinutes (i * minutes), s));
					}

					var rise2 = list.FirstOrDefault (t => t.State == DayState.SunRice && t.TimeValue > sett.TimeValue);
					if (rise2 != null) {
						DateTime asrise = rise2.TimeValue;
						// Adding 1440 minutes covers a night that crosses midnight. A sunset at
						// 18:00 and next sunrise at 06:00 give (360 + 1440 - 1080) / 12 = 60
						// minutes.
						double minutes2 = (asrise.Hour * 60 + asrise.Minute + 1440 - sunset.Hour * 60 - sunset.Minute) / 12d;
						// Night hours continue the sequence from the last day hour. They are
						// numbered 13 to 24 and start at sunset.
						s = NextPlanet (s);
						lines.Add (new PlanetClockLine (13, sunset, s));
						for (int i = 1; i < 12; i++) {
							s = NextPlanet (s);
							lines.Add (new PlanetClockLine (i + 13, sunset.AddMinutes (i * minutes2), s));
						}

						var set2 = list.FirstOrDefault (t => t.State == DayState.SunSet && t.TimeValue > rise2.TimeValue);
						if (set2 != null) {
							// Advances the solar date for the next day. In month 13 it restarts at
							// day 1 of month 1 once the Sun value of the ephemeris at the next
							// sunrise is below 2; otherwise the day keeps growing past 30. In
							// other months, day 30 rolls into the next month.
							if (mon == 13) {
								if (StaticAstroData.Adc.GetEphemeridesMidle (rise2.TimeValue, gmt).Sun < 2f) {
									mon = day = 1;
								} else {
									day += 1;
								}
							} else {
								if (day == 30) {
									day = 1;
									mon += 1;
								} else {
									day += 1;
								}
							}
							lines.Add (new PlanetClockLine (rise2.TimeValue, day, mon));

							DateTime assunset = set2.TimeValue;
							double minutes3 = (assunset.Hour * 60 + assunset.Minute - asrise.Hour * 60 - asrise.Minute) / 12d;

							// The second day restarts from its own weekday planet rather than
							// continuing the night sequence.
							Planet planet2 = dayOfWeekPlanet [asrise.DayOfWeek];
							Planet s2 = planet2;
							lines.Add (new PlanetClockLine (1, asrise, planet2));
							for (int i = 1; i < 12; i++) {
								s2 = NextPlanet (s2);
								lines.Add (new PlanetClockLine (i + 1, asrise.AddMinutes (i * minutes3), s2));
							}

							var rise3 = list.FirstOrDefault (t => t.State == DayState.SunRice && t.TimeValue > set2.TimeValue);
							if (rise3 != null) {
								DateTime asrise2 = rise3.TimeValue;
								// Same midnight-crossing length rule as the first night, applied
								// to the night after the second day.
								double minutes4 = (asrise2.Hour * 60 + asrise2.Minute + 1440 - assunset.Hour * 60 - assunset.Minute) / 12d;
								s2 = NextPlanet (s2);
								lines.Add (new PlanetClockLine (13, assunset, s2));
								for (int i = 1; i < 12; i++) {
									s2 = NextPlanet (s2);
									lines.Add (new PlanetClockLine (i + 13, assunset.AddMinutes (i * minutes4), s2));
								}
							}
						}
					}
				}
			}

			// The current line is the last line, header or hour, whose time is before the chosen
			// moment. If there is none, no adapter is attached and the list stays empty.
			var cl = lines.LastOrDefault (l => l.DateTimeValue < gmtDate);

			if (cl != null) {
				int currentLine = lines.IndexOf (cl);
				lv.Adapter = new PlanetClockLineAdapter (this, lines, currentLine);
				// Checks the current line and scrolls to it so it is visible on open.
				lv.SetItemChecked (currentLine, true);
				lv.SetSelection (currentLine);
			}


		}

	}

    public class PlanetClockLineAdapter: BaseAdapter<PlanetClockLine>
	{
		List<PlanetClockLine> lines;
		Activity act;
		int currentLine;
		public PlanetClockLineAdapter(Activity context, List<PlanetClockLine> items, int current)
		{
			act = context;
			lines = items;
			currentLine = current;
		}
		public override long GetItemId(int position)
		{
			return position;
		}
		public override PlanetClockLine this[int position] {
			get { return lines[position]; }
		}

		/// <summary>
		/// Built views are kept by position and returned as they are; convertView is not used.
		/// </summary>
		Dictionary<int, View> dictViews = new Dictionary<int, View> ();

		public override int Count {
			get { return lines.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			if (dictViews.ContainsKey (position)) {
				return dictViews [position];
			}
			
			var o = lines[position];

			//using a layout we have built
			View view;
			// A line with no hour number is drawn as a shaded header row that shows only its time
			// text.
			if (string.IsNullOrEmpty (o.Number)) {
				view = act.LayoutInflater.Inflate (Android.Resource.Layout.SimpleListItem1, null);
				view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = o.Time;

				if (StaticAstroData.IsDarkMode) {
					view.SetBackgroundColor (Color.DarkGray);
				} else {
					view.SetBackgroundColor (Color.LightGray);
				}
			} else {
				view = act.LayoutInflater.Inflate (Resource.Layout.PlanetClockLine, null);
				view.FindViewById<TextView>(Resource.Id.hour).Text = o.Number;
				view.FindViewById<TextView>(Resource.Id.hourp).Text = o.Planet;
				view.FindViewById<TextView>(Resource.Id.hourt).Text = o.Time;

				// Only the current line gets the highlight colour, which depends on dark mode.
				if (position == currentLine) {
					if (StaticAstroData.IsDarkMode) {
						view.SetBackgroundColor (Color.Gray);
					} else {
						view.SetBackgroundColor (Color.Yellow);
					}
				}
			}

			dictViews.Add (position, view);
			return view;
		}
	}
}
