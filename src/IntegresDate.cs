/*
 * Builds list rows on top of CicleDate and a few plain data models. IntegresDate ties a body to a
 * zodiac sign or a house, and MoonCicleDate covers lunar phases, eclipses, aspects, sign entries
 * and lunar days. Cities, Countries and the sunrise and sunset classes hold location and time
 * data. Titles and display strings are composed on first read from localized resources and
 * SkyInstance names, then cached in fields, so later changes to the inputs do not refresh them.
 * The constructor used decides which fields stay null, and each getter falls back on those nulls.
 */
using System.Collections.Generic;
using Android.App;

namespace AstrologicalChartsPro
{
	public class IntegresDate : CicleDate
	{
		protected Zodiac zodiac;
		protected HouseSetting _hs;
		SkyInstance instance;

		public IntegresDate(SkyInstance inst, Zodiac zod, System.DateTime date, IEnumerable<TimeZoneValues> timeZones, bool retrograde = false)
			: base(date, timeZones, retrograde)
		{
			instance = inst;
			zodiac = zod;
		}

		public IntegresDate(SkyInstance inst, HouseSetting hs, System.DateTime date, IEnumerable<TimeZoneValues> timeZones, bool retrograde = false)
			: base(date, timeZones, retrograde)
		{
			instance = inst;
			_hs = hs;
		}

		/// <summary>
		/// With neither sign nor house, the row shows the short date form of DateCicle.
		/// </summary>
		public IntegresDate(SkyInstance inst, System.DateTime date, IEnumerable<TimeZoneValues> timeZones, bool retrograde = false)
			: base(date, timeZones, retrograde)
		{
			instance = inst;
			dateShow = DateCicle.ToShortDateString();
		}

		public int ZodSymvol
		{
			get
			{
				// 0 means no sign icon, for rows built with a house or with neither.
				if (zodiac == null)
					return 0;
				return zodiac.ResourceId;
			}
		}
		public string HouseSymvol
		{
			get
			{
				if (_hs == null)
					return string.Empty;
				return _hs.HomeNameShort;
			}
		}

		public override string Title
		{
			get
			{
				// Built once and cached in title. A house row appends the inflected house name,
				// and a row with neither shows the body name alone.
				if (string.IsNullOrEmpty(title))
				{
					if (zodiac == null)
					{
						title = instance.SkyInstanceName + (_hs == null ? string.Empty : Zodiac.Inv + _hs.HomeNamePadeg);
					}
					else
					{
						title = instance.SkyInstanceName + Zodiac.Inv + zodiac.NameShow;
					}
				}
				return title;
			}
		}
	}
	public class MoonCicleDate : CicleDate
	{
		SkyInstance planet;
		Aspect aspect;


		/// <summary>
		/// Resolved once when the type initializes, so the Android application context must be
		/// available before MoonCicleDate is first used.
		/// </summary>
		static string ecl = Application.Context.GetString(Resource.String.eclipses);
		static string nov = Application.Context.GetString(Resource.String.moon_new);
		static string ful = Application.Context.GetString(Resource.String.moon_full);

		/// <summary>
		/// Only the constructor that takes a SkyInstance without an aspect produces this state.
		/// </summary>
		public bool IsEclipse { get { return planet != null && aspect == null; } }
		public int AspectSymvol { get { if (aspect == null) return 0; return aspect.ResourceId; } }
		public bool IsLastAspect
		{
			get
			{
				if (aspect == null) return false;
				if (planet == null) return false;
				// True only when the aspect type comes before Parallel and the body comes before
				// Hiron in their enums.
				if (aspect.Type < AspectEnum.Parallel && planet.PlanetEnum < Planet.Hiron)
					return true;
				return false;
			}
		}

		public MoonCicleDate(System.DateTime date, IEnumerable<TimeZoneValues> timeZones)
			: base(date, timeZones)
		{
			// -1 marks a row that is not a phase; PhaseSymvol then returns 0.
			Number = -1;
		}

		public MoonCicleDate(System.DateTime date, IEnumerable<TimeZoneValues> timeZones, int num, bool isEclipse = false)
			: base(date, timeZones)
		{
			Number = num;
			// Phase angles 0 and 180 get the new or full moon label appended to the local date; an
			// eclipse adds its label to the GMT text instead.
			if (isEclipse)
				gmtShow = StaticAstroData.ToStringGmt(GmtValue) + " " + ecl;
			if(num == 0)
				dateShow = StaticAstroData.ToStringOptimal(DateCicleLocal) + " " + nov;
			if(num == 180)
				dateShow = StaticAstroData.ToStringOptimal(DateCicleLocal) + " " + ful;
		}

		public MoonCicleDate(System.DateTime date, IEnumerable<TimeZoneValues> timeZones, SkyInstance inst)
			: base(date, timeZones)
		{
			Number = -1;
			planet = inst;
		}

		public MoonCicleDate(SkyInstance pl, Aspect asp, System.DateTime date, IEnumerable<TimeZoneValues> timeZones)
			: base(date, timeZones)
		{
			planet = pl;
			aspect = asp;
			Number = -1;
		}

		public MoonCicleDate(SkyInstance pl, Aspect asp, System.DateTime date, double gmt)
		{
			// Skips the base constructor's time-zone lookup and applies the given GMT offset
			// directly; e.g. 12:00 with gmt 3 gives a local 15:00.
			DateCicle = date;
			GmtValue = gmt;
			DateCicleLocal = date.AddHours(gmt);
			planet = pl;
			aspect = asp;
			Number = -1;
		}

		Zodiac zodiak;


		public MoonCicleDate(Zodiac sign, System.DateTime date, IEnumerable<TimeZoneValues> timeZones)
			: base(date, timeZones)
		{
			Number = -1;
			zodiak = sign;
		}

		public MoonCicleDate(int day, System.DateTime date, IEnumerable<TimeZoneValues> timeZones)
			: base(date, timeZones)
		{
			Number = -1;
			Day = day;
		}

		public Zodiac Zodiak { get { return zodiak;} }

		public int Number { get; private set; }
		public int Day { get; private set; }

		public int Sign
		{
			get
			{
				if (zodiak == null)
					return 0;
				return zodiak.ResourceId;
			}
		}
		public string ZodSim
		{
			get 
			{
				if (zodiak == null)
					return null;
				return zodiak.Symvol;
			}
		}
		public override string DateShow
		{
			get
			{
				// The constructor has already filled dateShow for phases 0 and 180, so this
				// default formats only the other rows.
				if (string.IsNullOrEmpty(dateShow))
				{
					dateShow = StaticAstroData.ToStringOptimal(DateCicleLocal);
				}
				return dateShow;
			}
		}

		public int PlanetSymvol
		{
			get
			{
				// Rows without a body fall back to the sign icon, which is 0 when there is no sign
				// either.
				if (planet == null)
					return Sign;
				return planet.GetResourceId();
			}
		}

		public int PhaseSymvol
		{
			get
			{
				// Only phase angles in 45-degree steps have icons. Dark mode picks one set and
				// light mode the _white set; any other Number, including -1, returns 0.
				if (StaticAstroData.IsDarkMode)
				{
					switch (Number)
					{
						case 0:
							return Resource.Drawable.new_moon;
						case 180:
							return Resource.Drawable.full_moon;
						case 45:
							return Resource.Drawable.phase_chetv_1d;
						case 90:
							return Resource.Drawable.phase_chetv_1;
						case 135:
							return Resource.Drawable.phase_chetv_1c;
						case 225:
							return Resource.Drawable.phase_chetv_2c;
						case 270:
							return Resource.Drawable.phase_chetv_2;
						case 315:
							return Resource.Drawable.phase_chetv_2d;
					}
				}
				else
				{
					switch (Number)
					{
						case 0:
							return Resource.Drawable.new_moon_white;
						case 180:
							return Resource.Drawable.full_moon_white;
						case 45:
							return Resource.Drawable.phase_chetv_1d_white;
						case 90:
							return Resource.Drawable.phase_chetv_1_white;
						case 135:
							return Resource.Drawable.phase_chetv_1c_white;
						case 225:
							return Resource.Drawable.phase_chetv_2c_white;
						case 270:
							return Resource.Drawable.phase_chetv_2_white;
						case 315:
							return Resource.Drawable.phase_chetv_2d_white;
					}
				}
				return 0;
			}
		}

		public override string Title
		{
			get
			{
				if (string.IsNullOrEmpty(title))
				{
					// The checks run in the order sign, aspect, body, lunar day, so a row carrying
					// both a sign and an aspect is titled by its sign.
					if (zodiak == null)
					{
						if (aspect == null)
						{
							if (planet == null)
							{
								if (Day > 0)
								{
									title = Day.ToString() + " " + Application.Context.GetString(Resource.String.moon_day);
								}
								else
								{
									title = SkyInstance.DictInst[Planet.Moon].SkyInstanceName;
									if (Number == 0)
										title = nov + title;
									if (Number == 180)
										title = ful + title;
								}
							}
							else
								title = ecl + planet.SkyInstanceName;
						}
						else
						{
							// Aspect rows name the Moon first and the other body second.
							title = aspect.NameFull + " " + SkyInstance.DictInst[Planet.Moon].SkyInstanceName + " - " + planet.SkyInstanceName;
						}
					}
					else
					{
						title = SkyInstance.DictInst[Planet.Moon].SkyInstanceName + Zodiac.Inv + zodiak.NameShow;
					}
				}
				return title;
			}
		}
	}

	public class Cities : NamedInstance

	{
		public static readonly string Space = " ";

		public Cities()
		{
		}

		public Cities(string name, float lat, float lng, int idtz)
		{
			// Every city built through this constructor gets CountryId 199. Both name properties
			// are assigned, but they share one field.
			CountryId = 199;
			NameRus = NameEng = name;
			Lat = lat;
			Lng = lng;
			TimeZoneId = idtz;
		}
		[SQLite.PrimaryKey]
		public int IdCity { get; set; }
		public int CountryId { get; set; }
		public float Lat { get; set; }
		public float Lng { get; set; }
		public int TimeZoneId { get; set; }

		public override string ToString()
		{
			return Name + Space + StaticAstroData.ToLatString(Lat) + Space + StaticAstroData.ToLngString(Lng);
		}

		string latShow;
		[SQLite.Ignore]
		public string LatShow
		{
			get 
			{
				// Formatted on first read and cached. Assigning an empty string makes the next
				// read format Lat again, while changing Lat alone leaves the cached text in place.
				if (string.IsNullOrEmpty(latShow))
				{
					latShow = StaticAstroData.ToLatString(Lat);
				}
				return latShow;
			}
			set 
			{
				latShow = value;
			}
		}
		string lngShow;
		[SQLite.Ignore]
		public string LngShow
		{
			get
			{
				if (string.IsNullOrEmpty(lngShow))
				{
					lngShow = StaticAstroData.ToLngString(Lng);
				}
				return lngShow;
			}
			set
			{
				lngShow = value;
			}
		}
		string latlng;
		[SQLite.Ignore]
		public string LatLng
		{
			get
			{
				if (string.IsNullOrEmpty(latlng))
				{
					// Built from the two cached strings, so it reflects whatever LatShow and
					// LngShow held at that moment.
					latlng = LatShow + Space + LngShow;
				}
				return latlng;
			}
			set
			{
				latlng = value;
			}
		}
	}

	public class Countries : NamedInstance
	{

		[SQLite.PrimaryKey]
		public int IdCountry { get; set; }
		public override string ToString()
		{
			return Name;
		}
	}

	public abstract class NamedInstance
	{
		/// <summary>
		/// NameRus, NameEng and Name all read and write this one field, so the last assignment
		/// through any of them wins.
		/// </summary>
		protected string name;

		public string NameRus { get { return name; } set { name = value; } }
		public string NameEng { get { return name; } set { name = value; } }

		/// <summary>
		/// Static, so one value is shared by every city and country.
		/// </summary>
		[SQLite.Ignore]
		public static bool IsRus { get; set; }

		public string Name { get { return name; } set { name = value; } }

	}

	public abstract class DayNight
	{
		protected DayState state;
		protected System.DateTime time;
		public DayState State { get { return state; } }

		public string Time
		{
			// Formatted with DateTime.ToString(), which follows the current culture.
			get { return time.ToString(); }
		}

		public System.DateTime TimeValue{get {return time;}}
	}

	public class SunSet: DayNight
	{
		public SunSet(System.DateTime t)
		{
			time = t;
			state = DayState.SunSet;
		}
	}
	public class SunRise : DayNight
	{
		public SunRise(System.DateTime t)
		{
			time = t;
			state = DayState.SunRice;
		}
	}
}
