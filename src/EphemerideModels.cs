/*
 * Holds ephemeris rows read through SQLite-attributed models and converts stored longitudes into
 * the zodiac selected by AstroDataContext.ZodTypes. Ephemerides inherits DateId, TimeSid and
 * DeltaSid from EphemerideBase. On its first read, each body getter passes its field through
 * SetZodDelta, which subtracts either DeltaSid or the raw true node, and writes the result back
 * into that same field, so the stored value changes on that read. The derived points (Earth, the
 * south nodes, Selena) add 180 to those converted getters. The smaller row classes repeat the
 * DeltaSid subtraction, and SunValueTime interpolates Sun longitude and sidereal time between two
 * EphemerideSunTime rows.
 */
using System.Linq;
using Android.App;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Модель для таблицы Ephemerides
	/// основные данные об эфимеридах положения светил
	/// </summary>
	public class Ephemerides : EphemerideBase
	{
		/// <summary>
		/// Lazy caches for the opposite points; zero doubles as the marker for a value not yet
		/// computed.
		/// </summary>
		protected float earth, selena, nodeDownTrue, nodeDownMidle;

		/// <summary>Земля</summary>
		public float Earth
		{
			get 
			{
				// Built from the converted Sun, so Earth follows the same zodiac mode and is fixed
				// after the first read; e.g. Sun 250 gives 430, which wraps to 70.
				if (earth == 0)
				{
					earth = Sun + 180;
					if (earth >= 360) earth -= 360;
				}
				return earth; 
			}
		}
		/// <summary>Южный узел истинный</summary>
		public float NodeDownTrue
		{
			get
			{
				// Mirrors the true north node; in mode 3 NodeUpTrue reports 0, so this yields 180.
				if (nodeDownTrue == 0)
				{
					nodeDownTrue = NodeUpTrue + 180;
					if (nodeDownTrue >= 360) nodeDownTrue -= 360;
				}
				return nodeDownTrue;
			}
		}
		/// <summary>Южный узел средний</summary>
		public float NodeDownMidle
		{
			get
			{
				// The same opposite-point rule using the mean node, which, unlike the true node,
				// is converted in every nonzero mode.
				if (nodeDownMidle == 0)
				{
					nodeDownMidle = NodeUpMidle + 180;
					if (nodeDownMidle >= 360) nodeDownMidle -= 360;
				}
				return nodeDownMidle;
			}
		}
		/// <summary>Брадатая Сел</summary>
		public float Selena
		{
			get
			{
				// Opposite of Lilit after its conversion; e.g. Lilit 200 gives 380, which wraps to
				// 20.
				if (selena == 0)
				{
					selena = Lilit + 180;
					if (selena >= 360) selena -= 360;
				}
				return selena;
			}
		}

		/// <summary>
		/// Перевод значения в выбранную систему зодиака
		/// </summary>
		public float SetZodDelta(float value, out bool ok)
		{
			// Mode 3 measures from the stored true node field, read directly so that the node
			// getter, which returns 0 in that mode, is bypassed; every other mode subtracts
			// DeltaSid. Example: value 10 with DeltaSid 24 gives -14, and the next step adds 360
			// to give 346.
			var s = AstroDataContext.ZodTypes == 3 ? value - _NodeUpTrue : value - DeltaSid;
			// A single +360 correction relies on both the value and the offset lying in 0..360, so
			// that the difference never falls below -360.
			if (s < 0)
			{
				s += 360;
			}
			// ok is always set true; callers pass their isOther flag here, which is how the flag
			// gets raised after the first conversion.
			ok = true;
			return s;
		}

		/// <summary>
		/// Raised by the first converted read of Sun, so later reads return the cached converted
		/// value instead of subtracting again.
		/// </summary>
		bool isOtherSun;

		/// <summary>Солнце</summary>
		public virtual float Sun
		{
			get
			{
				// ZodTypes 0 leaves the value as loaded. A value assigned through the setter after
				// the first converted read is returned as given, because the setter does not lower
				// the flag.
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherSun)
					{
						_Sun = SetZodDelta(_Sun, out isOtherSun);
					}
				}
				return _Sun;
			}
			set
			{
				_Sun = value;
			}
		}

		bool isOtherMoon;

		/// <summary>Луна</summary>
		public virtual float Moon
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherMoon)
					{
						_Moon = SetZodDelta(_Moon, out isOtherMoon);
					}
				}
				return _Moon;
			}
			set
			{
				_Moon = value;
			}
		}
		bool isOtherMercury;

		/// <summary>Меркурий</summary>
		public virtual float Mercury
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherMercury)
					{
						_Mercury = SetZodDelta(_Mercury, out isOtherMercury);
					}
				}
				return _Mercury;
			}
			set
			{
				_Mercury = value;
			}
		}
		bool isOtherVenus;

		/// <summary>Венера</summary>
		public virtual float Venus
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherVenus)
					{
						_Venus = SetZodDelta(_Venus, out isOtherVenus);
					}
				}
				return _Venus;
			}
			set
			{
				_Venus = value;
			}
		}
		bool isOtherMars;

		/// <summary>Марс</summary>
		public virtual float Mars
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherMars)
					{
						_Mars = SetZodDelta(_Mars, out isOtherMars);
					}
				}
				return _Mars;
			}
			set
			{
				_Mars = value;
			}
		}
		bool isOtherJupiter;


		/// <summary>Юпитер</summary>
		public virtual float Jupiter
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherJupiter)
					{
						_Jupiter = SetZodDelta(_Jupiter, out isOtherJupiter);
					}
				}
				return _Jupiter;
			}
			set
			{
				_Jupiter = value;
			}
		}
		bool isOtherSaturn;

		/// <summary>Сатурн</summary>
		public virtual float Saturn
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherSaturn)
					{
						_Saturn = SetZodDelta(_Saturn, out isOtherSaturn);
					}
				}
				return _Saturn;
			}
			set
			{
				_Saturn = value;
			}
		}
		bool isOtherUranus;

		/// <summary>Уран</summary>
		public virtual float Uranus
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherUranus)
					{
						_Uranus = SetZodDelta(_Uranus, out isOtherUranus);
					}
				}
				return _Uranus;
			}
			set
			{
				_Uranus = value;
			}
		}
		bool isOtherNeptune;

		/// <summary>Нептун</summary>
		public virtual float Neptune
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherNeptune)
					{
						_Neptune = SetZodDelta(_Neptune, out isOtherNeptune);
					}
				}
				return _Neptune;
			}
			set
			{
				_Neptune = value;
			}
		}
		bool isOtherPluto;

		/// <summary>Плутон</summary>
		public virtual float Pluto
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherPluto)
					{
						_Pluto = SetZodDelta(_Pluto, out isOtherPluto);
					}
				}
				return _Pluto;
			}
			set
			{
				_Pluto = value;
			}
		}
		bool isOtherIrida;

		/// <summary>Ирида</summary>
		public virtual float Irida
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherIrida)
					{
						_Irida = SetZodDelta(_Irida, out isOtherIrida);
					}
				}
				return _Irida;
			}
			set
			{
				_Irida = value;
			}
		}
		/// <summary>
		/// Flags for the two north nodes; the true node's flag is raised only in modes 1 and 2.
		/// </summary>
		bool isOtherNodeUpTrue;
		bool isOtherNodeUpMidle;

		/// <summary>
		/// Backing fields for the body getters. Each holds the loaded longitude until its getter's
		/// first converted read replaces it in place, and subclasses see whichever of the two is
		/// current.
		/// </summary>
		protected float _Sun, _Moon, _Mercury, _Venus, _Mars, _Jupiter, _Saturn, _Uranus, _Neptune, _Pluto, _Irida;
		protected float _NodeUpTrue, _NodeUpMidle, _Lilit, _Kupidon, _Gades, _Zevs, _Kronos, _Apollon, _Admetos, _Vulkan, _Poseidon, _WhiteMoon, _Prozerpina, _Priap, _Razi;
		protected float _Haurang, _Vanand, _Vakshia, _Rapitvina, _Druge, _Cerera, _Pallada, _Junona, _Vesta, _Hiron, _Fall, _Tishtar, _Aza;

		/// <summary>Системный узел истинный</summary>
		public virtual float NodeUpTrue
		{
			get
			{
				// The true node is converted only in modes 1 and 2. In mode 3 it is the reference
				// that SetZodDelta subtracts, so its field stays raw and the getter reports 0, its
				// distance from itself.
				if (AstroDataContext.ZodTypes == 1 || AstroDataContext.ZodTypes == 2)
				{
					if (!isOtherNodeUpTrue)
					{
						_NodeUpTrue = SetZodDelta(_NodeUpTrue, out isOtherNodeUpTrue);
					}
				}
				if (AstroDataContext.ZodTypes == 3)
					return 0;
				return _NodeUpTrue;
			}
			set
			{
				_NodeUpTrue = value;
			}
		}

		/// <summary>
		/// Returns the field directly and skips the mode 3 zero; once NodeUpTrue has been read in
		/// mode 1 or 2, the field holds the converted value.
		/// </summary>
		public float RealNodeUpTrue { get { return _NodeUpTrue; } }
		/// <summary>Системный узел средний</summary>
		public virtual float NodeUpMidle
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherNodeUpMidle)
					{
						_NodeUpMidle = SetZodDelta(_NodeUpMidle, out isOtherNodeUpMidle);
					}
				}
				return _NodeUpMidle;
			}
			set
			{
				_NodeUpMidle = value;
			}
		}
		bool isOtherLilit;

		/// <summary>Лилит</summary>
		public virtual float Lilit
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherLilit)
					{
						_Lilit = SetZodDelta(_Lilit, out isOtherLilit);
					}
				}
				return _Lilit;
			}
			set
			{
				_Lilit = value;
			}
		}
		bool isOtherKupidon;

		/// <summary>Купидон</summary>
		public virtual float Kupidon
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherKupidon)
					{
						_Kupidon = SetZodDelta(_Kupidon, out isOtherKupidon);
					}
				}
				return _Kupidon;
			}
			set
			{
				_Kupidon = value;
			}
		}
		bool isOtherGades;

		/// <summary>Гадес</summary>
		public virtual float Gades
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherGades)
					{
						_Gades = SetZodDelta(_Gades, out isOtherGades);
					}
				}
				return _Gades;
			}
			set
			{
				_Gades = value;
			}
		}
		bool isOtherZevs;

		/// <summary>Зевс</summary>
		public virtual float Zevs
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherZevs)
					{
						_Zevs = SetZodDelta(_Zevs, out isOtherZevs);
					}
				}
				return _Zevs;
			}
			set
			{
				_Zevs = value;
			}
		}
		bool isOtherKronos;

		/// <summary>Кронос</summary>
		public virtual float Kronos
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherKronos)
					{
						_Kronos = SetZodDelta(_Kronos, out isOtherKronos);
					}
				}
				return _Kronos;
			}
			set
			{
				_Kronos = value;
			}
		}
		bool isOtherApollon;

		/// <summary>Аполлон</summary>
		public virtual float Apollon
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherApollon)
					{
						_Apollon = SetZodDelta(_Apollon, out isOtherApollon);
					}
				}
				return _Apollon;
			}
			set
			{
				_Apollon = value;
			}
		}
		bool isOtherAdmetos;

		/// <summary>Адмет</summary>
		public virtual float Admetos
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherAdmetos)
					{
						_Admetos = SetZodDelta(_Admetos, out isOtherAdmetos);
					}
				}
				return _Admetos;
			}
			set
			{
				_Admetos = value;
			}
		}
		bool isOtherVulkan;

		/// <summary>Вулкан</summary>
		public virtual float Vulkan
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherVulkan)
					{
						_Vulkan = SetZodDelta(_Vulkan, out isOtherVulkan);
					}
				}
				return _Vulkan;
			}
			set
			{
				_Vulkan = value;
			}
		}
		bool isOtherPoseidon;

		/// <summary>Посейдон</summary>
		public virtual float Poseidon
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherPoseidon)
					{
						_Poseidon = SetZodDelta(_Poseidon, out isOtherPoseidon);
					}
				}
				return _Poseidon;
			}
			set
			{
				_Poseidon = value;
			}
		}
		bool isOtherWhiteMoon;

		/// <summary>Белая Луна</summary>
		public virtual float WhiteMoon
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherWhiteMoon)
					{
						_WhiteMoon = SetZodDelta(_WhiteMoon, out isOtherWhiteMoon);
					}
				}
				return _WhiteMoon;
			}
			set
			{
				_WhiteMoon = value;
			}
		}
		bool isOtherProzerpina;

		/// <summary>Прозерпина</summary>
		public virtual float Prozerpina
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherProzerpina)
					{
						_Prozerpina = SetZodDelta(_Prozerpina, out isOtherProzerpina);
					}
				}
				return _Prozerpina;
			}
			set
			{
				_Prozerpina = value;
			}
		}
		bool isOtherPriap;

		/// <summary>Приап</summary>
		public virtual float Priap
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherPriap)
					{
						_Priap = SetZodDelta(_Priap, out isOtherPriap);
					}
				}
				return _Priap;
			}
			set
			{
				_Priap = value;
			}
		}
		bool isOtherRazi;

		/// <summary>Рази</summary>
		public virtual float Razi
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherRazi)
					{
						_Razi = SetZodDelta(_Razi, out isOtherRazi);
					}
				}
				return _Razi;
			}
			set
			{
				_Razi = value;
			}
		}
		bool isOtherHaurang;

		/// <summary>Хаурванг</summary>
		public virtual float Haurang
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherHaurang)
					{
						_Haurang = SetZodDelta(_Haurang, out isOtherHaurang);
					}
				}
				return _Haurang;
			}
			set
			{
				_Haurang = value;
			}
		}
		bool isOtherVanand;

		/// <summary>Ванант</summary>
		public virtual float Vanand
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherVanand)
					{
						_Vanand = SetZodDelta(_Vanand, out isOtherVanand);
					}
				}
				return _Vanand;
			}
			set
			{
				_Vanand = value;
			}
		}
		bool isOtherVakshia;

		/// <summary>Вакшия</summary>
		public virtual float Vakshia
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherVakshia)
					{
						_Vakshia = SetZodDelta(_Vakshia, out isOtherVakshia);
					}
				}
				return _Vakshia;
			}
			set
			{
				_Vakshia = value;
			}
		}
		bool isOtherRapitvina;

		/// <summary>Рапитвина</summary>
		public virtual float Rapitvina
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherRapitvina)
					{
						_Rapitvina = SetZodDelta(_Rapitvina, out isOtherRapitvina);
					}
				}
				return _Rapitvina;
			}
			set
			{
				_Rapitvina = value;
			}
		}
		bool isOtherDruge;

		/// <summary>Друже</summary>
		public virtual float Druge
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherDruge)
					{
						_Druge = SetZodDelta(_Druge, out isOtherDruge);
					}
				}
				return _Druge;
			}
			set
			{
				_Druge = value;
			}
		}
		bool isOtherCerera;

		/// <summary>Церера</summary>
		public virtual float Cerera
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherCerera)
					{
						_Cerera = SetZodDelta(_Cerera, out isOtherCerera);
					}
				}
				return _Cerera;
			}
			set
			{
				_Cerera = value;
			}
		}
		bool isOtherPallada;

		/// <summary>Паллада</summary>
		public virtual float Pallada
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherPallada)
					{
						_Pallada = SetZodDelta(_Pallada, out isOtherPallada);
					}
				}
				return _Pallada;
			}
			set
			{
				_Pallada = value;
			}
		}
		bool isOtherJunona;

		/// <summary>Юнона</summary>
		public virtual float Junona
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherJunona)
					{
						_Junona = SetZodDelta(_Junona, out isOtherJunona);
					}
				}
				return _Junona;
			}
			set
			{
				_Junona = value;
			}
		}
		bool isOtherVesta;

		/// <summary>Веста</summary>
		public virtual float Vesta
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherVesta)
					{
						_Vesta = SetZodDelta(_Vesta, out isOtherVesta);
					}
				}
				return _Vesta;
			}
			set
			{
				_Vesta = value;
			}
		}
		bool isOtherHiron;

		/// <summary>Хирон</summary>
		public virtual float Hiron
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherHiron)
					{
						_Hiron = SetZodDelta(_Hiron, out isOtherHiron);
					}
				}
				return _Hiron;
			}
			set
			{
				_Hiron = value;
			}
		}
		bool isOtherFall;

		/// <summary>Фалл</summary>
		public virtual float Fall
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherFall)
					{
						_Fall = SetZodDelta(_Fall, out isOtherFall);
					}
				}
				return _Fall;
			}
			set
			{
				_Fall = value;
			}
		}
		bool isOtherTishtar;

		/// <summary>Тиштар</summary>
		public virtual float Tishtar
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherTishtar)
					{
						_Tishtar = SetZodDelta(_Tishtar, out isOtherTishtar);
					}
				}
				return _Tishtar;
			}
			set
			{
				_Tishtar = value;
			}
		}
		bool isOtherAza;

		/// <summary>Аза</summary>
		public virtual float Aza
		{
			get
			{
				if (AstroDataContext.ZodTypes > 0)
				{
					if (!isOtherAza)
					{
						_Aza = SetZodDelta(_Aza, out isOtherAza);
					}
				}
				return _Aza;
			}
			set
			{
				_Aza = value;
			}
		}

		/// <summary>
		/// Получить дельта(разницу) относительно выбранного тела круга
		/// </summary>
		/// <param name="ephemBirth"></param>
		/// <returns></returns>
		public float GetCircleDelta(Ephemerides ephemBirth)
		{
			// Heliocentric charts measure from enum value 0; otherwise the circle body from
			// StaticAstroData.CirclePlanet is used.
			var planeta = AstroDataContext.IsHelioCentr ? 0: StaticAstroData.CirclePlanet;
			// The body is matched by its integer enum value, so ListSkyInst must contain an entry
			// with that value for the following lines to run.
			var astrolog = SkyInstance.ListSkyInst.FirstOrDefault(p => (int)p.PlanetEnum == planeta);
			// PropertyFunc reads the same body's longitude from this ephemeris and from the birth
			// ephemeris, each through its converting getter.
			var v1 = astrolog.PropertyFunc((Ephemerides)this);
			var v2 = astrolog.PropertyFunc(ephemBirth);

			// The raw difference can be negative (10 - 350 = -340), so it is passed to ToAngle360
			// for normalization.
			var delta = StaticAstroData.ToAngle360(v1 - v2);

			return delta;
		}
	}

	/// <summary>
	/// A single dated angle together with its DeltaSid offset.
	/// </summary>
	public class EphemerideOne
	{
		public System.DateTime DateId { get; set; }
		public double Angle { get; set; }
		public double DeltaSid { get; set; }

		/// <summary>
		/// Перевод в сидеральные значения и звездные знаки
		/// </summary>
		public void ToSidZod()
		{
			// Changes Angle in place, so calling ToSidZod twice subtracts DeltaSid twice;
			// GetSidVal below gives the same result without changing state. Example: Angle 5 with
			// DeltaSid 24 gives -19, then 341.
			Angle -= DeltaSid;
			if (Angle < 0)
			{
				Angle += 360;
			}
		}
		/// <summary>
		/// Получить сидеральные значения
		/// </summary>
		/// <returns></returns>
		public double GetSidVal()
		{
			var s = Angle - DeltaSid;
			if (s < 0)
			{
				s += 360;
			}
			return s;
		}
	}

	/// <summary>
	/// Shared columns for Ephemerides. DateId is the SQLite primary key, so each moment has at most
	/// one row, and DeltaSid is the offset that SetZodDelta subtracts outside mode 3.
	/// </summary>
	public class EphemerideBase
	{
        [SQLite.PrimaryKey]
        public System.DateTime DateId { get; set; }
		public float TimeSid { get; set; }
		public float DeltaSid { get; set; }

	}

	public class EphemerideSunMoon
	{
		public System.DateTime DateId { get; set; }
		public float Sun { get; set; }
		public float Moon { get; set; }
	}

	/// <summary>
	/// Модель таблицы EphemerideSunMoonSid
	/// </summary>
	public class EphemerideSunMoonSid : EphemerideSunMoon
	{
		public float TimeSid { get; set; }
		public float DeltaSid { get; set; }

		/// <summary>
		/// Получить сидеральные значения луны
		/// </summary>
		/// <returns></returns>
		public float GetSidMoon()
		{
			// Leaves Moon unchanged and returns a value shifted by DeltaSid, wrapped once into
			// 0..360.
			var s = Moon - DeltaSid;
			if (s < 0)
			{
				s += 360;
			}
			return s;
		}
	}

	/// <summary>
	/// Модель таблицы EphemerideZod
	/// </summary>
	public class EphemerideZod
	{
        public System.DateTime DateId { get; set; }
		public float Sun { get; set; }
		public float NodeUpTrue { get; set; }
		/// <summary>S+Ш</summary>
		public float DeltaSid { get; set; }

		/// <summary>
		/// S
		/// </summary>
		public float SidSun
		{
			get
			{
				// Sidereal Sun, e.g. Sun 10 with DeltaSid 24 gives 346.
				var ss = Sun - DeltaSid;
				if (ss < 0)
				{
					ss += 360;
				}
				return ss;
			}
		}

		/// <summary>Солнце от узла восходящего истинного</summary>
		public float DragSun
		{
			get
			{
				// Sun measured from the true north node, e.g. Sun 30 and node 100 give -70, then
				// 290.
				var s = Sun - NodeUpTrue;
				if (s < 0)
				{
					s += 360;
				}
				return s;
			}
		}
	}

	/// <summary>
	/// Модель таблицы EphemerideSunTime
	/// </summary>
	public class EphemerideSunTime
	{
        /// <summary>
        /// Input rows for SunValueTime, holding TimeSid and Sun at one DateId.
        /// </summary>
        public System.DateTime DateId { get; set; }
		public float TimeSid { get; set; }
		public float Sun { get; set; }
	}

	/// <summary>
	/// Класс для расчёта долготы Солнца для любого момента времени(мировое всемирное время).
	/// Делается это путём буферизации и линейной интерполяции(получения среднего) значений Солнца
	/// в ближайшие моменты времени.
	/// </summary>
	public class SunValueTime
	{
		/// <summary>
		/// Ух.время(Время в градусах)
		/// </summary>
		public float TimeSid { get; set; }
		/// <summary>
		/// Долгота Солнца
		/// </summary>
		public float Sun { get; set; }

		/// <summary>
		/// Parameterless constructor for callers that fill TimeSid and Sun directly.
		/// </summary>
		public SunValueTime()
		{ }

		/// <summary>
		/// Создание SunValueTime для момента времени соответствующему s1 + (s2 - s1) * part
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <param name="part"></param>
		public SunValueTime(EphemerideSunTime s1, EphemerideSunTime s2, float part)
		{
			// part is the fraction of the way from s1 to s2: 0 reproduces s1, and 1 reaches s2.
			TimeSid = GetTimeBetween(s1.TimeSid, s2.TimeSid, part);
			Sun = GetAngleBetween(s1.Sun, s2.Sun, part);
		}

		/// <summary>
		/// Получить угол Солнца, относительно для момента времени соответствующему planetAngle1 + (planetAngle2 - planetAngle1) * part
		/// </summary>
		/// <param name="planetAngle1"></param>
		/// <param name="planetAngle2"></param>
		/// <param name="part"></param>
		/// <returns></returns>
		private float GetAngleBetween(float planetAngle1, float planetAngle2, float part)
		{
			// Takes the shorter arc across the 0/360 seam. From 350 to 10 the raw step 20 stands;
			// from 10 to 350 the raw 340 becomes -20, so halfway gives 0 rather than 180.
			var dv = planetAngle2 - planetAngle1;
			if (dv > 180)
			{
				dv -= 360;
			}
			if (dv < -180)
			{
				dv += 360;
			}
			var res = planetAngle1 + dv * part;
			// Only the upper bound is wrapped here; e.g. 350 + 20 * 0.75 = 365 becomes 5.
			if (res >= 360)
			{
				res -= 360;
			}

			return res;
		}
		/// <summary>
		/// Получить Ух.время, относительно для момента времени соответствующему time1 + (time2 - time1) * part
		/// </summary>
		/// <param name="time1"></param>
		/// <param name="time2"></param>
		/// <param name="part"></param>
		/// <returns></returns>
		private float GetTimeBetween(float time1, float time2, float part)
		{
			// The same shorter-path rule on a 24-hour clock: from 23 to 1 the raw -22 becomes +2,
			// so part 0.25 gives 23.5.
			var dv = time2 - time1;
			if (dv > 12)
			{
				dv -= 24;
			}
			if (dv < -12)
			{
				dv += 24;
			}
			var res = time1 + dv * part;
			// Keeps results that pass midnight on the clock, e.g. 23 + 2 * 0.75 = 24.5 becomes
			// 0.5.
			if (res >= 24)
			{
				res -= 24;
			}
			return res;
		}
	}
}
