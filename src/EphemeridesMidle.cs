using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Chart positions for one moment. The values are final: they are read from the daily rows
	/// through their getters, which already apply the chosen zodiac, and are kept as they are, so
	/// the plain overrides of RealEphemerides serve here too. DeltaSid stays 0 unless the loader
	/// sets it, because the house builders subtract it.
	/// </summary>
	public class EphemeridesMidle : RealEphemerides
	{
		const string Retrograde = "R";
		const string Stationary = "S";

		/// <summary>Row of the day the moment falls in, when the previous day is loaded too.</summary>
		Ephemerides ephDay;
		double asc;
		double[] houses;
		Dictionary<int, float> grebs = new Dictionary<int, float>();

		/// <summary>
		/// Daily rows around the moment, used for applying/separating aspects and for the state
		/// symbols. Null for shifted and composite charts.
		/// </summary>
		public Ephemerides EphStart { get; private set; }
		public Ephemerides EphEnd { get; private set; }

		/// <summary>
		/// Moment between two daily rows: e1 is the UT day of dt, e2 the next day.
		/// </summary>
		public EphemeridesMidle(Ephemerides e1, Ephemerides e2, DateTime dt)
		{
			EphStart = e1;
			EphEnd = e2;
			SetBetween(e1, e2, dt);
		}

		/// <summary>
		/// Moment between the rows e2 (the UT day of dt) and e3 (the next day); e1, the day before,
		/// only supplies EphStart.
		/// </summary>
		public EphemeridesMidle(Ephemerides e1, Ephemerides e2, Ephemerides e3, DateTime dt)
		{
			EphStart = e1;
			ephDay = e2;
			EphEnd = e3;
			SetBetween(e2, e3, dt);
		}

		/// <summary>
		/// Every position, lot and cusp of eph moved forward by arc degrees (directions and
		/// profections). Date and sidereal values are those of eph.
		/// </summary>
		public EphemeridesMidle(EphemeridesMidle eph, float arc)
		{
			DateId = eph.DateId;
			TimeSid = eph.TimeSid;
			DeltaSid = eph.DeltaSid;
			SetEach(f => StaticAstroData.ToAngle360(f(eph) + arc));
			foreach (var g in eph.grebs)
			{
				grebs[g.Key] = StaticAstroData.ToAngle360(g.Value + arc);
			}
			if (eph.houses != null)
			{
				SetHouses(StaticAstroData.ToAngle360(eph.asc + arc), eph.houses.Select(h => (double)StaticAstroData.ToAngle360(h + arc)).ToArray());
			}
		}

		/// <summary>
		/// Composite chart: each position, lot and cusp is the midpoint of the two charts, on the
		/// shorter arc. Both charts need their houses and lots set first.
		/// </summary>
		public EphemeridesMidle(EphemeridesMidle a, EphemeridesMidle b)
		{
			DateId = StaticAstroData.MidleDate(a.DateId, b.DateId);
			TimeSid = StaticAstroData.GetTimeBetween(a.TimeSid, b.TimeSid, 0.5f);
			DeltaSid = StaticAstroData.GetAngleBetween(a.DeltaSid, b.DeltaSid, 0.5f);
			SetEach(f => (float)StaticAstroData.GetMidpoint(f(a), f(b)));
			foreach (var g in a.grebs.Where(g => b.grebs.ContainsKey(g.Key)))
			{
				grebs[g.Key] = (float)StaticAstroData.GetMidpoint(g.Value, b.grebs[g.Key]);
			}
			if (a.houses != null && b.houses != null)
			{
				SetHouses(StaticAstroData.GetMidpoint(a.asc, b.asc), Houses.MidleHouses(a.houses, b.houses));
			}
		}

		void SetBetween(Ephemerides e1, Ephemerides e2, DateTime dt)
		{
			DateId = dt;
			float part = StaticAstroData.ToTimeNumber(dt.TimeOfDay);
			TimeSid = StaticAstroData.GetTimeBetween(e1.TimeSid, e2.TimeSid, part);
			SetEach(f => StaticAstroData.GetAngleBetween(f(e1), f(e2), part));
		}

		/// <summary>
		/// Sets every stored body to the value given for its getter.
		/// </summary>
		void SetEach(Func<Func<Ephemerides, float>, float> value)
		{
			Sun = value(e => e.Sun);
			Moon = value(e => e.Moon);
			Mercury = value(e => e.Mercury);
			Venus = value(e => e.Venus);
			Mars = value(e => e.Mars);
			Jupiter = value(e => e.Jupiter);
			Saturn = value(e => e.Saturn);
			Uranus = value(e => e.Uranus);
			Neptune = value(e => e.Neptune);
			Pluto = value(e => e.Pluto);
			Irida = value(e => e.Irida);
			NodeUpTrue = value(e => e.NodeUpTrue);
			NodeUpMidle = value(e => e.NodeUpMidle);
			Lilit = value(e => e.Lilit);
			Kupidon = value(e => e.Kupidon);
			Gades = value(e => e.Gades);
			Zevs = value(e => e.Zevs);
			Kronos = value(e => e.Kronos);
			Apollon = value(e => e.Apollon);
			Admetos = value(e => e.Admetos);
			Vulkan = value(e => e.Vulkan);
			Poseidon = value(e => e.Poseidon);
			WhiteMoon = value(e => e.WhiteMoon);
			Prozerpina = value(e => e.Prozerpina);
			Priap = value(e => e.Priap);
			Razi = value(e => e.Razi);
			Haurang = value(e => e.Haurang);
			Vanand = value(e => e.Vanand);
			Vakshia = value(e => e.Vakshia);
			Rapitvina = value(e => e.Rapitvina);
			Druge = value(e => e.Druge);
			Cerera = value(e => e.Cerera);
			Pallada = value(e => e.Pallada);
			Junona = value(e => e.Junona);
			Vesta = value(e => e.Vesta);
			Hiron = value(e => e.Hiron);
			Fall = value(e => e.Fall);
			Tishtar = value(e => e.Tishtar);
			Aza = value(e => e.Aza);
		}

		/// <summary>
		/// "R" when the body moves backwards towards the next row, "S" when its direction turns at
		/// the day row (the day is a station, as in GetDirectRetrograde), otherwise empty.
		/// </summary>
		string StateOf(Func<Ephemerides, float> f)
		{
			if (EphStart == null)
				return string.Empty;
			var after = StaticAstroData.ToDelta360(f(EphEnd) - f(ephDay ?? EphStart));
			if (ephDay != null && StaticAstroData.ToDelta360(f(ephDay) - f(EphStart)) * after < 0)
				return Stationary;
			return after < 0 ? Retrograde : string.Empty;
		}

		public string GetState(SkyInstance inst)
		{
			return inst.PropertyFuncState(this);
		}

		/// <summary>Bodies that have no state symbol.</summary>
		public string OtherState => string.Empty;
		public string MercuryState => StateOf(e => e.Mercury);
		public string VenusState => StateOf(e => e.Venus);
		public string MarsState => StateOf(e => e.Mars);
		public string JupiterState => StateOf(e => e.Jupiter);
		public string SaturnState => StateOf(e => e.Saturn);
		public string UranusState => StateOf(e => e.Uranus);
		public string NeptuneState => StateOf(e => e.Neptune);
		public string PlutoState => StateOf(e => e.Pluto);
		public string IridaState => StateOf(e => e.Irida);
		public string HironState => StateOf(e => e.Hiron);
		public string FallState => StateOf(e => e.Fall);
		public string JunonaState => StateOf(e => e.Junona);
		public string VestaState => StateOf(e => e.Vesta);
		public string PalladaState => StateOf(e => e.Pallada);
		public string CereraState => StateOf(e => e.Cerera);
		public string NodeUpTrueState => StateOf(e => e.NodeUpTrue);
		public string KupidonState => StateOf(e => e.Kupidon);
		public string ZevsState => StateOf(e => e.Zevs);
		public string AdmetosState => StateOf(e => e.Admetos);
		public string ApollonState => StateOf(e => e.Apollon);
		public string KronosState => StateOf(e => e.Kronos);
		public string VulkanState => StateOf(e => e.Vulkan);
		public string PoseidonState => StateOf(e => e.Poseidon);
		public string GadesState => StateOf(e => e.Gades);
		public string ProzerpinaState => StateOf(e => e.Prozerpina);
		public string PriapState => StateOf(e => e.Priap);
		public string RaziState => StateOf(e => e.Razi);
		public string HaurangState => StateOf(e => e.Haurang);
		public string VanandState => StateOf(e => e.Vanand);
		public string VakshiaState => StateOf(e => e.Vakshia);
		public string RapitvinaState => StateOf(e => e.Rapitvina);
		public string DrugeState => StateOf(e => e.Druge);
		public string TishtarState => StateOf(e => e.Tishtar);
		public string AzaState => StateOf(e => e.Aza);

		/// <summary>
		/// Meant for a new or full Moon. The Moon's ecliptic latitude is estimated from its
		/// distance to the true node (orbit inclination 5.145°); a solar eclipse needs it below
		/// 1.5°, a lunar (umbral) eclipse below 1°.
		/// </summary>
		public bool IsEclipse
		{
			get
			{
				double toRad = Math.PI / 180;
				double lat = Math.Asin(Math.Sin(5.145 * toRad) * Math.Sin((Moon - NodeUpTrue) * toRad)) / toRad;
				bool solar = Math.Abs(StaticAstroData.ToDelta360(Moon - Sun)) < 90;
				return Math.Abs(lat) < (solar ? 1.5 : 1.0);
			}
		}

		/// <summary>
		/// Day birth: the Sun is above the horizon, in houses VII to XII counted from the Ascendant
		/// given to SetHouses.
		/// </summary>
		public bool DayBirth()
		{
			return StaticAstroData.ToAngle360(Sun - asc) >= 180;
		}

		public void SetHouses(double asc, double[] houses)
		{
			this.asc = asc;
			this.houses = houses;
		}

		public double[] GetHouses()
		{
			return houses;
		}

		/// <summary>
		/// House of this chart in which the body stands; a cusp starts its house.
		/// </summary>
		public House GetLordInHouse(SkyInstance lord)
		{
			double value = lord.PropertyFuncDegree(this);
			for (int i = 0; i < 12; i++)
			{
				double a1 = houses[i], a2 = houses[(i + 1) % 12];
				if (a1 < a2 ? a1 <= value && value < a2 : a1 <= value || value < a2)
					return (House)(i + 1);
			}
			return House.Asc;
		}

		/// <summary>
		/// Position of the ruler of the sign on the cusp.
		/// </summary>
		public float GetLordValue(double cusp)
		{
			return StaticAstroData.zodLords[StaticAstroData.GetZodiac(cusp).Zodiak].PropertyFuncDegree(this);
		}

		/// <summary>
		/// Lot degree by the lot's Uid, as stored by SetGreb; 0 when the lot was not computed.
		/// </summary>
		public float GetGreb(int lotUid)
		{
			float value;
			return grebs.TryGetValue(lotUid, out value) ? value : 0;
		}

		public void SetGreb(int lotUid, float value)
		{
			grebs[lotUid] = value;
		}

		/// <summary>
		/// Harmonic chart: every position and lot multiplied by n. Houses stay as they are.
		/// </summary>
		public void ToHarmonic(int n)
		{
			// The derived points are cached from the bodies, so they are multiplied first, before
			// the bodies change.
			earth = StaticAstroData.ToAngle360(Earth * n);
			selena = StaticAstroData.ToAngle360(Selena * n);
			nodeDownTrue = StaticAstroData.ToAngle360(NodeDownTrue * n);
			nodeDownMidle = StaticAstroData.ToAngle360(NodeDownMidle * n);
			SetEach(f => StaticAstroData.ToAngle360(f(this) * n));
			foreach (var key in grebs.Keys.ToList())
			{
				grebs[key] = StaticAstroData.ToAngle360(grebs[key] * n);
			}
		}
	}
}
