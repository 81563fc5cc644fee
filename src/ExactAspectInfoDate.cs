/*
 * Describes one exact-aspect moment as a dated row. The aspect is either between two transiting
 * bodies or between a transiting body and a natal body or house. Each constructor reads degrees
 * from the ephemeris through PropertyFuncDegree and converts them to zodiac degree and minute. It
 * then recomputes the houses on the passed HomesBase before naming the house each degree falls in.
 * Title is built once and cached. The transit-to-natal form inserts localized linking words and
 * falls back to the house name when no second body is stored.
 */
using System;
using System.Collections.Generic;

using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class ExactAspectInfoDate : CicleDate
	{
		private SkyInstance inst1;
		private SkyInstance inst2;

		public ExactAspectInfoDate(DateTime date, Aspect asp, 
			SkyInstance transit1, SkyInstance transit2, HomesBase hb, 
			EphemeridesMidle eph, IEnumerable<TimeZoneValues> timeZones) : base(date, timeZones)
		{
			AspectInst = asp;
			inst1 = transit1;
			inst2 = transit2;
			double v1 = transit1.PropertyFuncDegree.Invoke(eph);
			double v2 = transit2.PropertyFuncDegree.Invoke(eph);

			ValueZod1 = StaticAstroData.ToDegreeMinuteZod(v1);
			ValueZod2 = StaticAstroData.ToDegreeMinuteZod(v2);

			// Houses must be recomputed from this ephemeris before GetHouseName, so that the names
			// come from cusps for eph and not from whatever hb last held.
			hb.GetHouses(eph);
			hb.GetAllHouses();

			HouseNumber1 = hb.GetHouseName(v1);
			HouseNumber2 = hb.GetHouseName(v2);

			if (StaticAstroData.IsDarkMode)
			{
				TextColor = Color.White;
			}
			else
			{
				TextColor = Color.Black;
			}
		}

		public ExactAspectInfoDate(DateTime date, Aspect asp, 
			SkyInstance transit, SkyInstance natal, HomesBase hb, 
			float valueNatal, EphemeridesMidle eph, 
			IEnumerable<TimeZoneValues> timeZones) : base(date, timeZones)
		{
			// In the transit-to-natal form the natal degree arrives as valueNatal instead of
			// coming from eph. Its house is taken from the global natal houses StaticAstroData.Hb.
			// HouseNumber2in1 places the transit degree among those same natal houses.
			IsTransitNatal = true;

			AspectInst = asp;
			inst1 = transit;
			inst2 = natal;
			NatalValue = valueNatal;

			double v1 = transit.PropertyFuncDegree.Invoke(eph);

			ValueZod1 = StaticAstroData.ToDegreeMinuteZod(v1);
			ValueZod2 = StaticAstroData.ToDegreeMinuteZod(valueNatal);

			hb.GetHouses(eph);
			hb.GetAllHouses();

			HouseNumber1 = hb.GetHouseName(v1);
			HouseNumber2 = StaticAstroData.Hb.GetHouseName(valueNatal);
			HouseNumber2in1 = StaticAstroData.Hb.GetHouseName(v1);

			// Blue marks transit-to-natal rows, whereas transit pairs follow the dark-mode
			// setting.
			TextColor = Color.Blue;
		}

		public ExactAspectInfoDate(DateTime date, Aspect asp, 
			SkyInstance transit, HouseSetting natal, HomesBase hb, 
			float valueNatal, EphemeridesMidle eph, 
			IEnumerable<TimeZoneValues> timeZones) : base(date, timeZones)
		{
			IsTransitNatal = true;

			AspectInst = asp;
			inst1 = transit;
			// inst2 stays null for house rows, so Title uses the house name while PlanetRes2
			// returns 0.
			NatalValue = valueNatal;

			double v1 = transit.PropertyFuncDegree.Invoke(eph);

			ValueZod1 = StaticAstroData.ToDegreeMinuteZod(v1);
			ValueZod2 = StaticAstroData.ToDegreeMinuteZod(valueNatal);

			hb.GetHouses(eph);
			hb.GetAllHouses();

			HouseNumber1 = hb.GetHouseName(v1);
			HouseNumber2 = natal.HomeNameShort;

			TextColor = Color.Blue;
		}

		/// <summary>
		/// Uses the compact formatter instead of the base class's plain DateTime.ToString.
		/// </summary>
		public override string DateShow
		{
			get
			{
				if (string.IsNullOrEmpty(dateShow))
				{
					dateShow = StaticAstroData.ToStringOptimal(DateCicleLocal);
				}

				return dateShow;
			}
		}

		public override string Title
		{
			get
			{
				if (string.IsNullOrEmpty(title))
				{
					if (IsTransitNatal)
					{
						title = string.Format("{0} {1} {2} - {3} {4}", 
							AspectInst.NameFull, 
							Android.App.Application.Context.GetString(Resource.String.workToValue),
							inst1.SkyInstanceName, 
							Android.App.Application.Context.GetString(Resource.String.natalTo),
							inst2 != null ? inst2.SkyInstanceName : HouseNumber2);
					}
					else
					{
						title = string.Format("{0} {1} - {2}",
							AspectInst.NameFull, inst1.SkyInstanceName, inst2.SkyInstanceName);
					}
				}

				return title;
			}
		}

		public Aspect AspectInst { get; private set; }

		public Color TextColor { get; private set; }

		public SkyInstance TransitInstance
		{
			get
			{
				return inst1;
			}
		}

		/// <summary>
		/// Falls back to the transit body for house rows, where inst2 is null.
		/// </summary>
		public SkyInstance Transit2NatalInstance
		{
			get
			{
				if (inst2 == null)
				{
					return inst1;
				}

				return inst2;
			}
		}

		public bool IsTransitNatal { get; private set; }

		public int PlanetRes2
		{
			get
			{
				if (inst2 == null)
				{
					return 0;
				}

				return inst2.GetResourceId();
			}
		}

		/// <summary>
		/// Transit-to-natal rows show the body's alternate icon ResourceId2, while plain pairs use
		/// the default icon.
		/// </summary>
		public int PlanetRes1
		{
			get
			{
				if (IsTransitNatal)
				{
					return inst1.ResourceId2;
				}

				return inst1.GetResourceId();
			}
		}

		public InfoResult ValueZod1 { get; private set; }

		public InfoResult ValueZod2 { get; private set; }

		public float NatalValue { get; private set; }

		public string HouseNumber1 { get; private set; }

		public string HouseNumber2 { get; private set; }

		public string HouseNumber2in1 { get; private set; }
	}
}
