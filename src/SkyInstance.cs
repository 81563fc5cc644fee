/*
 * Builds, once per process, the static catalogue of chart bodies the app reads. Each SkyInstance
 * pairs a Planet value with three icon resources, a display name, selectors that read its degree
 * and state from ephemeris objects, and usage flags loaded from settings. The static constructor
 * adds planets in a fixed order with Earth first, indexes them by Planet, fills three icon tables,
 * appends lot instances, and derives slice lists and sign lords. Static filters pick bodies by
 * usage setting and heliocentric or geocentric mode; instances cache decoded bitmaps and test
 * whether Value falls inside an arc.
 */
using Android.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Each instance is one body; Value fields and cached bitmaps are per instance, while the
	/// catalogue and lookup tables are static and shared across the app.
	/// </summary>
	public class SkyInstance : ObjectSetting
    {
		/// <summary>
		/// Id is the integer value of the Planet enum, the same value that orders ListLords.
		/// </summary>
		public override int Id { get { return (int) PlanetEnum; } }
		/// <summary>
		/// Planet bodies only, in the order added by the static constructor; the slice queries and
		/// ListLords depend on that order, with Earth at index 0.
		/// </summary>
		private static List<SkyInstance> skyInst = new List<SkyInstance>();
		/// <summary>
		/// Planets followed by lot instances; ListAllInst and ListInst both return this same list
		/// object, so a change made through one is seen through the other.
		/// </summary>
		private static List<SkyInstance> allInst = new List<SkyInstance>();
		/// <summary>
		/// Every body except Earth, sorted by Planet value and materialised once; zodLords indexes
		/// it by a sign's IdLord, so IdLord is a position in this sorted list.
		/// </summary>
		public static List<SkyInstance> ListLords { get; private set; }
		/// <summary>
		/// Keyed by Planet; holds the planet bodies plus one entry for GrebAll, but no lots,
		/// because it is filled before the lots are appended.
		/// </summary>
		private static Dictionary<Planet, SkyInstance> dictInst = new Dictionary<Planet, SkyInstance>();
		/// <summary>
		/// Three parallel icon tables keyed by the same names, holding the base, 0 and 2 drawable
		/// variants; dictIconRes2 has no public accessor here and is reachable from derived types.
		/// </summary>
		protected static Dictionary<string, int> dictIconRes = new Dictionary<string, int>();
		protected static Dictionary<string, int> dictIconRes0 = new Dictionary<string, int>();
		protected static Dictionary<string, int> dictIconRes2 = new Dictionary<string, int>();
		/// <summary>
		/// Loaded from settings only for Planet values below 10; for the others it stays 0 until
		/// AspGroupNumber is set.
		/// </summary>
		private int aspGroupNumber;
		/// <summary>
		/// Runs once, before the type is first used, with VertexSetting.Init called before any body
		/// is built; an exception anywhere in here leaves the type unusable through a
		/// TypeInitializationException.
		/// </summary>
		static SkyInstance() {
			VertexSetting.Init();
			// Earth goes first so that the Skip(1) slices and ListLords leave it out. The two
			// degree selectors read the same member from two input types, Ephemerides and
			// EphemeridesMidle.
			skyInst.Add(new SkyInstance(Planet.Earth, Resource.Drawable.Earth, Resource.Drawable.Earth0,
				Resource.Drawable.Earth2, Resource.String.Earth,
				eph => eph.Earth, eph => eph.Earth, eph => eph.OtherState));

			// Sun and Moon pass their base drawable again as the 0 variant, so ResourceId0 equals
			// ResourceId for them.
			skyInst.Add(new SkyInstance(Planet.Sun, Resource.Drawable.Sun, Resource.Drawable.Sun, Resource.Drawable.Sun2, Resource.String.Sun,
				eph => eph.Sun, eph => eph.Sun, eph => eph.OtherState));

			skyInst.Add(new SkyInstance(Planet.Moon, Resource.Drawable.Moon, Resource.Drawable.Moon, Resource.Drawable.Moon2, Resource.String.Moon,
				eph => eph.Moon, eph => eph.Moon, eph => eph.OtherState));

			skyInst.Add(new SkyInstance(Planet.Mercury, Resource.Drawable.Mercury, Resource.Drawable.Mercury0,
				Resource.Drawable.Mercury2, Resource.String.Mercury,
				eph => eph.Mercury, eph => eph.Mercury, eph => eph.MercuryState));

			skyInst.Add(new SkyInstance(Planet.Venus, Resource.Drawable.Venus, Resource.Drawable.Venus0, Resource.Drawable.Venus2,
				Resource.String.Venus, eph => eph.Venus, eph => eph.Venus, eph => eph.VenusState));

			skyInst.Add(new SkyInstance(Planet.Mars, Resource.Drawable.Mars, Resource.Drawable.Mars0, Resource.Drawable.Mars2,
				Resource.String.Mars, eph => eph.Mars, eph => eph.Mars, eph => eph.MarsState));

			skyInst.Add(new SkyInstance(Planet.Jupiter, Resource.Drawable.Jupiter, Resource.Drawable.Jupiter0,
				Resource.Drawable.Jupiter2, Resource.String.Jupiter,
				eph => eph.Jupiter, eph => eph.Jupiter, eph => eph.JupiterState));

			// Saturn closes the Planets7 slice, which runs from Sun to Saturn.
			skyInst.Add(new SkyInstance(Planet.Saturn, Resource.Drawable.Saturn, Resource.Drawable.Saturn0, Resource.Drawable.Saturn2,
				Resource.String.Saturn, eph => eph.Saturn, eph => eph.Saturn, eph => eph.SaturnState));

			skyInst.Add(new SkyInstance(Planet.Uranus, Resource.Drawable.Uranus, Resource.Drawable.Uranus0, Resource.Drawable.Uranus2,
				Resource.String.Uranus, eph => eph.Uranus, eph => eph.Uranus, eph => eph.UranusState));

			skyInst.Add(new SkyInstance(Planet.Neptune, Resource.Drawable.Neptune, Resource.Drawable.Neptune0, Resource.Drawable.Neptune2,
				Resource.String.Neptune, eph => eph.Neptune, eph => eph.Neptune, eph => eph.NeptuneState));

			// Pluto sits at index 10, the last body in both Planets10 and Planets11.
			skyInst.Add(new SkyInstance(Planet.Pluto, Resource.Drawable.Pluto, Resource.Drawable.Pluto0, Resource.Drawable.Pluto2,
				Resource.String.Pluto, eph => eph.Pluto, eph => eph.Pluto, eph => eph.PlutoState));

			skyInst.Add(new SkyInstance(Planet.Irida, Resource.Drawable.Irida, Resource.Drawable.Irida0, Resource.Drawable.Irida2,
				Resource.String.Irida, eph => eph.Irida, eph => eph.Irida, eph => eph.IridaState));

			skyInst.Add(new SkyInstance(Planet.Hiron, Resource.Drawable.Hiron, Resource.Drawable.Hiron0, Resource.Drawable.Hiron2,
				Resource.String.Hiron, eph => eph.Hiron, eph => eph.Hiron, eph => eph.HironState));

			skyInst.Add(new SkyInstance(Planet.Fall, Resource.Drawable.Fall, Resource.Drawable.Fall0, Resource.Drawable.Fall2,
				Resource.String.Fall, eph => eph.Fall, eph => eph.Fall, eph => eph.FallState));

			skyInst.Add(new SkyInstance(Planet.Junona, Resource.Drawable.Juno, Resource.Drawable.Juno0, Resource.Drawable.Juno2,
				Resource.String.Junona, eph => eph.Junona, eph => eph.Junona, eph => eph.JunonaState));

			skyInst.Add(new SkyInstance(Planet.Vesta, Resource.Drawable.Vesta, Resource.Drawable.Vesta0, Resource.Drawable.Vesta2,
				Resource.String.Vesta, eph => eph.Vesta, eph => eph.Vesta, eph => eph.VestaState));

			skyInst.Add(new SkyInstance(Planet.Pallada, Resource.Drawable.Pallas, Resource.Drawable.Pallas0, Resource.Drawable.Pallas2,
				Resource.String.Pallada, eph => eph.Pallada, eph => eph.Pallada, eph => eph.PalladaState));

			skyInst.Add(new SkyInstance(Planet.Cerera, Resource.Drawable.Ceres, Resource.Drawable.Ceres0, Resource.Drawable.Ceres2,
				Resource.String.Cerera, eph => eph.Cerera, eph => eph.Cerera, eph => eph.CereraState));

			skyInst.Add(new SkyInstance(Planet.NodeUpTrue, Resource.Drawable.Node_Up, Resource.Drawable.Node_Up0,
				Resource.Drawable.Node_Up2, Resource.String.NodeUp,
				eph => eph.NodeUpTrue, eph => eph.NodeUpTrue, eph => eph.NodeUpTrueState));

			skyInst.Add(new SkyInstance(Planet.NodeDownTrue, Resource.Drawable.Node_Down, Resource.Drawable.Node_Down0,
				Resource.Drawable.Node_Down2, Resource.String.NodeDown,
				eph => eph.NodeDownTrue, eph => eph.NodeDownTrue, eph => eph.NodeUpTrueState));

			// Lilit, WhiteMoon, Selena, NodeUpMidle and NodeDownMidle take OtherState, like Earth,
			// Sun and Moon, instead of a state selector of their own.
			skyInst.Add(new SkyInstance(Planet.Lilit, Resource.Drawable.Lilith, Resource.Drawable.Lilith0, Resource.Drawable.Lilith2,
				Resource.String.Lilit, eph => eph.Lilit, eph => eph.Lilit, eph => eph.OtherState));

			skyInst.Add(new SkyInstance(Planet.WhiteMoon, Resource.Drawable.WhiteMoon, Resource.Drawable.WhiteMoon0, Resource.Drawable.WhiteMoon2,
				Resource.String.WhiteMoon, eph => eph.WhiteMoon, eph => eph.WhiteMoon, eph => eph.OtherState));

			skyInst.Add(new SkyInstance(Planet.Selena, Resource.Drawable.Selena, Resource.Drawable.Selena0, Resource.Drawable.Selena2,
				Resource.String.Selena, eph => eph.Selena, eph => eph.Selena, eph => eph.OtherState));

			skyInst.Add(new SkyInstance(Planet.NodeUpMidle, Resource.Drawable.Node_UpA, Resource.Drawable.Node_UpA0,
				Resource.Drawable.Node_UpA2, Resource.String.NodeUpSredn,
				eph => eph.NodeUpMidle, eph => eph.NodeUpMidle, eph => eph.OtherState));

			skyInst.Add(new SkyInstance(Planet.NodeDownMidle, Resource.Drawable.Node_DownA, Resource.Drawable.Node_DownA0,
				Resource.Drawable.Node_DownA2, Resource.String.NodeDownSredn,
				eph => eph.NodeDownMidle, eph => eph.NodeDownMidle, eph => eph.OtherState));

			skyInst.Add(new SkyInstance(Planet.Kupidon, Resource.Drawable.Cupid, Resource.Drawable.Cupid0, Resource.Drawable.Cupid2,
				Resource.String.Kupidon, eph => eph.Kupidon, eph => eph.Kupidon, eph => eph.KupidonState));

			skyInst.Add(new SkyInstance(Planet.Zevs, Resource.Drawable.Zeus, Resource.Drawable.Zeus0, Resource.Drawable.Zeus2,
				Resource.String.Zevs, eph => eph.Zevs, eph => eph.Zevs, eph => eph.ZevsState));

			skyInst.Add(new SkyInstance(Planet.Admetos, Resource.Drawable.Admet, Resource.Drawable.Admet0, Resource.Drawable.Admet2,
				Resource.String.Admetos, eph => eph.Admetos, eph => eph.Admetos, eph => eph.AdmetosState));

			skyInst.Add(new SkyInstance(Planet.Apollon, Resource.Drawable.Apollo, Resource.Drawable.Apollo0, Resource.Drawable.Apollo2,
				Resource.String.Apollon, eph => eph.Apollon, eph => eph.Apollon, eph => eph.ApollonState));

			skyInst.Add(new SkyInstance(Planet.Kronos, Resource.Drawable.Khronos, Resource.Drawable.Khronos0, Resource.Drawable.Khronos2,
				Resource.String.Kronos, eph => eph.Kronos, eph => eph.Kronos, eph => eph.KronosState));

			skyInst.Add(new SkyInstance(Planet.Vulkan, Resource.Drawable.Vulkan, Resource.Drawable.Vulkan0, Resource.Drawable.Vulkan2,
				Resource.String.Vulkan, eph => eph.Vulkan, eph => eph.Vulkan, eph => eph.VulkanState));

			skyInst.Add(new SkyInstance(Planet.Poseidon, Resource.Drawable.Poseidon, Resource.Drawable.Poseidon0, Resource.Drawable.Poseidon2,
				Resource.String.Poseidon, eph => eph.Poseidon, eph => eph.Poseidon, eph => eph.PoseidonState));

			skyInst.Add(new SkyInstance(Planet.Gades, Resource.Drawable.Gades, Resource.Drawable.Gades0, Resource.Drawable.Gades2,
				Resource.String.Gades, eph => eph.Gades, eph => eph.Gades, eph => eph.GadesState));

			skyInst.Add(new SkyInstance(Planet.Prozerpina, Resource.Drawable.Proserpina, Resource.Drawable.Proserpina0, Resource.Drawable.Proserpina2,
				Resource.String.Prozerpina, eph => eph.Prozerpina, eph => eph.Prozerpina, eph => eph.ProzerpinaState));

			skyInst.Add(new SkyInstance(Planet.Priap, Resource.Drawable.Priap, Resource.Drawable.Priap0, Resource.Drawable.Priap2,
				Resource.String.Priap, eph => eph.Priap, eph => eph.Priap, eph => eph.PriapState));

			skyInst.Add(new SkyInstance(Planet.Razi, Resource.Drawable.Razi, Resource.Drawable.Razi0, Resource.Drawable.Razi2,
				Resource.String.Razi, eph => eph.Razi, eph => eph.Razi, eph => eph.RaziState));

			skyInst.Add(new SkyInstance(Planet.Haurang, Resource.Drawable.Hauransag, Resource.Drawable.Hauransag0, Resource.Drawable.Hauransag2,
				Resource.String.Haurang, eph => eph.Haurang, eph => eph.Haurang, eph => eph.HaurangState));

			skyInst.Add(new SkyInstance(Planet.Vanand, Resource.Drawable.Vanand, Resource.Drawable.Vanand0, Resource.Drawable.Vanand2,
				Resource.String.Vanand, eph => eph.Vanand, eph => eph.Vanand, eph => eph.VanandState));

			skyInst.Add(new SkyInstance(Planet.Vakshia, Resource.Drawable.Vaksia, Resource.Drawable.Vaksia0, Resource.Drawable.Vaksia2,
				Resource.String.Vakshia, eph => eph.Vakshia, eph => eph.Vakshia, eph => eph.VakshiaState));

			skyInst.Add(new SkyInstance(Planet.Rapitvina, Resource.Drawable.Rapitvina, Resource.Drawable.Rapitvina0, Resource.Drawable.Rapitvina2,
				Resource.String.Rapitvina, eph => eph.Rapitvina, eph => eph.Rapitvina, eph => eph.RapitvinaState));

			skyInst.Add(new SkyInstance(Planet.Druge, Resource.Drawable.Druge, Resource.Drawable.Druge0, Resource.Drawable.Druge2,
				Resource.String.Druge, eph => eph.Druge, eph => eph.Druge, eph => eph.DrugeState));

			skyInst.Add(new SkyInstance(Planet.Tishtar, Resource.Drawable.Tishtar, Resource.Drawable.Tishtar0, Resource.Drawable.Tishtar2,
				Resource.String.Tishtar, eph => eph.Tishtar, eph => eph.Tishtar, eph => eph.TishtarState));

			skyInst.Add(new SkyInstance(Planet.Aza, Resource.Drawable.Asa, Resource.Drawable.Asa0, Resource.Drawable.Asa2,
				Resource.String.Aza, eph => eph.Aza, eph => eph.Aza, eph => eph.AzaState));

			// allInst starts as a copy of the planet list; lots are appended only after dictInst
			// is filled.
			allInst.AddRange(skyInst);
			foreach (SkyInstance skyInstance in allInst)
			{
				// Dictionary.Add throws on a repeated key, so two bodies with the same Planet
				// would abort type initialisation.
				dictInst.Add(skyInstance.PlanetEnum, skyInstance);
			}
			// GrebAll maps to an instance built by the empty constructor: it has no resources,
			// selectors or loaded settings, and its PlanetEnum keeps the enum's default value.
			dictInst.Add(Planet.GrebAll, new SkyInstance());

			// Icons for names that are not bodies; each key needs an entry in all three tables,
			// since indexing a table that lacks it throws KeyNotFoundException while the other
			// tables still answer.
			dictIconRes.Add("Earth", Resource.Drawable.Earth);
			dictIconRes.Add("cross", Resource.Drawable.cross);
			dictIconRes.Add("Fortuna", Resource.Drawable.Fortuna);
			dictIconRes.Add("Center", Resource.Drawable.Center);
			dictIconRes.Add("Stone", Resource.Drawable.Stone);
			dictIconRes.Add("happy", Resource.Drawable.happy);
			dictIconRes.Add("unhappy", Resource.Drawable.unhappy);
			dictIconRes.Add("bad", Resource.Drawable.bad);
			dictIconRes.Add("Health", Resource.Drawable.Health);
			dictIconRes.Add("Illness", Resource.Drawable.Illness);
			dictIconRes.Add("hirurg", Resource.Drawable.hirurg);
			dictIconRes.Add("heart", Resource.Drawable.heart);
			dictIconRes.Add("cherva", Resource.Drawable.cherva);
			dictIconRes.Add("marriage", Resource.Drawable.marriage);
			dictIconRes.Add("razvod", Resource.Drawable.razvod);
			dictIconRes.Add("baby", Resource.Drawable.baby);
			dictIconRes.Add("money", Resource.Drawable.money);
			dictIconRes.Add("ring", Resource.Drawable.ring);
			dictIconRes.Add("death", Resource.Drawable.death);
			dictIconRes.Add("slava", Resource.Drawable.slava);
			dictIconRes.Add("priznan", Resource.Drawable.priznan);

			dictIconRes0.Add("Earth", Resource.Drawable.Earth0);
			dictIconRes0.Add("cross", Resource.Drawable.cross0);
			dictIconRes0.Add("Fortuna", Resource.Drawable.Fortuna0);
			dictIconRes0.Add("Center", Resource.Drawable.Center0);
			dictIconRes0.Add("Stone", Resource.Drawable.Stone0);
			dictIconRes0.Add("happy", Resource.Drawable.happy0);
			dictIconRes0.Add("unhappy", Resource.Drawable.unhappy0);
			dictIconRes0.Add("bad", Resource.Drawable.bad0);
			dictIconRes0.Add("Health", Resource.Drawable.Health0);
			dictIconRes0.Add("Illness", Resource.Drawable.Illness0);
			dictIconRes0.Add("hirurg", Resource.Drawable.hirurg0);
			dictIconRes0.Add("heart", Resource.Drawable.heart0);
			dictIconRes0.Add("cherva", Resource.Drawable.cherva0);
			dictIconRes0.Add("marriage", Resource.Drawable.marriage0);
			dictIconRes0.Add("razvod", Resource.Drawable.razvod0);
			dictIconRes0.Add("baby", Resource.Drawable.baby0);
			dictIconRes0.Add("money", Resource.Drawable.money0);
			dictIconRes0.Add("ring", Resource.Drawable.ring0);
			dictIconRes0.Add("death", Resource.Drawable.death0);
			dictIconRes0.Add("slava", Resource.Drawable.slava0);
			dictIconRes0.Add("priznan", Resource.Drawable.priznan0);

			dictIconRes2.Add("Earth", Resource.Drawable.Earth2);
			dictIconRes2.Add("cross", Resource.Drawable.cross2);
			dictIconRes2.Add("Fortuna", Resource.Drawable.Fortuna2);
			dictIconRes2.Add("Center", Resource.Drawable.Center2);
			dictIconRes2.Add("Stone", Resource.Drawable.Stone2);
			dictIconRes2.Add("happy", Resource.Drawable.happy2);
			dictIconRes2.Add("unhappy", Resource.Drawable.unhappy2);
			dictIconRes2.Add("bad", Resource.Drawable.bad2);
			dictIconRes2.Add("Health", Resource.Drawable.Health2);
			dictIconRes2.Add("Illness", Resource.Drawable.Illness2);
			dictIconRes2.Add("hirurg", Resource.Drawable.hirurg2);
			dictIconRes2.Add("heart", Resource.Drawable.heart2);
			dictIconRes2.Add("cherva", Resource.Drawable.cherva2);
			dictIconRes2.Add("marriage", Resource.Drawable.marriage2);
			dictIconRes2.Add("razvod", Resource.Drawable.razvod2);
			dictIconRes2.Add("baby", Resource.Drawable.baby2);
			dictIconRes2.Add("money", Resource.Drawable.money2);
			dictIconRes2.Add("ring", Resource.Drawable.ring2);
			dictIconRes2.Add("death", Resource.Drawable.death2);
			dictIconRes2.Add("slava", Resource.Drawable.slava2);
			dictIconRes2.Add("priznan", Resource.Drawable.priznan2);

			// Each lot formula becomes a LotInstance; they follow the planets in allInst, so code
			// walking ListAllInst meets all planets first.
			foreach(LotFormula lf in StaticAstroData.Ndc.Lots)
			{
				LotInstance.ListLotInst.Add(new LotInstance(lf));
			}
			allInst.AddRange(LotInstance.ListLotInst);
			// Deferred LINQ queries over skyInst, evaluated afresh on each enumeration; Planets7
			// covers Sun to Saturn and Planets10 Sun to Pluto.
			planets7 = skyInst.Skip(1).Take(7);
			planets10 = skyInst.Skip(1).Take(10);
			// Planets11 takes from index 0 without skipping, so it is Earth through Pluto.
			planets11 = skyInst.Take(11);
			// ToList fixes this list now, so later changes to skyInst do not show here, unlike the
			// slice queries.
			ListLords = skyInst.Skip(1).OrderBy(o => (int)o.PlanetEnum).ToList();
			// Filled only when empty, so entries already present are kept; Add would throw if a
			// sign were added twice.
			if (StaticAstroData.zodLords.Count == 0)
			{
				foreach(Zodiac z in Zodiac.zodiacs)
				{
					StaticAstroData.zodLords.Add(z.Zodiak, ListLords[z.IdLord]);
				}
			}
		}

		public SkyInstance()
		{
		}
		
		/// <summary>
		/// Builds a body from its resources and selectors and loads its usage mode and group from
		/// settings; it needs the Android application context to resolve the display name.
		/// </summary>
		public SkyInstance(Planet pl, int resId, int resId0, int resId2, int resName, Func<Ephemerides, float> funcBase,
			Func<EphemeridesMidle, float> funcEph, Func<EphemeridesMidle, string> funcState)
		{
			this.PlanetEnum = pl;
			this.ResourceId = resId;
			this.ResourceId0 = resId0;
			this.ResourceId2 = resId2;
			this.ResName = resName;
			this.PropertyFunc = funcBase;
			this.PropertyFuncDegree = funcEph;
			this.PropertyFuncState = funcState;
			// The Planet name is both the name key and the settings key, e.g. Planet.Mars gives
			// "Mars", and "GroupMars" for its group number.
			this.SkyInstanceNameEnum = this.SkyInstanceNameKey = pl.ToString();
			this.SkyInstanceName = Android.App.Application.Context.GetString(resName);
			
			// The stored value is converted to int and cast to UsingType with no range check; the
			// 0 and 1 usage copies both start from it.
			int use = System.Convert.ToInt32(SettingsDataContext.Sdc[SkyInstanceNameEnum]);
			// A known mode sets exactly one of the four 0 flags; a stored number matching no case
			// leaves all four false while usingType0 and usingType1 still hold that number.
			switch (this.usingType1 = this.usingType0 = (UsingType)use)
			{
				case UsingType.NoUse:
					this.noUse0 = true;
					break;
				case UsingType.UseButNoAsp:
					this.useButNoAsp0 = true;
					break;
				case UsingType.UseAndCalcAsp:
					this.useAndCalcAsp0 = true;
					break;
				case UsingType.UseAndDrawAsp:
					this.useAndDrawAsp0 = true;
					break;
			}
			int id = (int) this.PlanetEnum;
			// Only Planet values below 10 read a stored group, under the key "Group" plus the
			// name.
			if (id < 10) this.aspGroupNumber = System.Convert.ToInt32(SettingsDataContext.Sdc["Group" + SkyInstanceNameEnum]);
			// True for exactly four Planet values, 17, 18, 30 and 31, and false for every other
			// body.
			this.NoAspectNodes = id == 17 || id == 18 || id == 30 || id == 31;
		}

		/// <summary>
		/// The setter updates the field first, then writes it with SettingsDataContext.SetInt under
		/// the same "Group" key the constructor reads; it writes even for bodies at 10 or above,
		/// whose constructor never reads it.
		/// </summary>
		public int AspGroupNumber
		{
			get { return aspGroupNumber; }
			set {
				this.aspGroupNumber = value;
				SettingsDataContext.SetInt("Group" + SkyInstanceNameEnum, aspGroupNumber);
			}
		}

		public bool NoAspectNodes { get; private set; }

		public static List<SkyInstance> ListSkyInst { get { return skyInst; } }
		public static List<SkyInstance> ListAllInst { get { return allInst; } }
		public static List<SkyInstance> ListInst { get { return allInst; } }
		public static Dictionary<Planet, SkyInstance> DictInst { get { return dictInst; } }
		public static Dictionary<string, int> DictIconRes { get { return dictIconRes; } }
		public static Dictionary<string, int> DictIconRes0 { get { return dictIconRes0; } }

		/// <summary>
		/// Sizes of the currently cached bm and bm2; asking for another size rebuilds that bitmap.
		/// </summary>
		private int bmSize;
		private int bmSize2;
		/// <summary>
		/// Returns a square size-by-size copy of the base icon, cached per instance: GetBitmap(48)
		/// twice returns one object, then GetBitmap(64) disposes that one and builds a new one. The
		/// result stays owned by this instance, so a caller that disposes it leaves a disposed
		/// bitmap that the next same-size call returns.
		/// </summary>
		public Bitmap GetBitmap(int size)
		{
			if (this.bm == null || bmSize != size)
			{
				bmSize = size;
				if (this.bm != null)
				{
					this.bm.Dispose();
				}

				// Filter false scales by sampling pixels without bilinear smoothing.
				this.bm = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, this.ResourceId), size, size, false);
			}
			return this.bm;
		}
		/// <summary>
		/// Drops both scaled caches without disposing them, so the next GetBitmap or GetBitmap2
		/// decodes again; the unscaled b and b2 are kept.
		/// </summary>
		public void NullBitmap() { this.bm = this.bm2 = null; }
		
		/// <summary>
		/// Same caching as GetBitmap for the 2 variant, with its own bitmap and size so the two
		/// caches never evict each other.
		/// </summary>
		public Bitmap GetBitmap2(int size)
		{
			if (this.bm2 == null || bmSize2 != size)
			{
				bmSize2 = size;
				if (this.bm2 != null) this.bm2.Dispose();
				this.bm2 = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, this.ResourceId2), size, size, false);
			}
			return this.bm2;
		}

		Bitmap b, b2;
		/// <summary>
		/// Unscaled decode of the base icon, cached on first call and never rebuilt; it is separate
		/// from the scaled cache and NullBitmap leaves it alone.
		/// </summary>
		public Bitmap GetBitmap()
		{
			if (this.b == null) this.b = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, this.ResourceId);
			return this.b;
		}
		public Bitmap GetBitmap2()
		{
			if (this.b2 == null) this.b2 = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, this.ResourceId2);
			return this.b2;
		}
		public Planet PlanetEnum { get; protected set; }
		public int ResName { get; private set; }
		public Func<EphemeridesMidle, float> PropertyFuncDegree { get; protected set; }
		public Func<Ephemerides, float> PropertyFunc { get; protected set; }
		public Func<EphemeridesMidle, string> PropertyFuncState { get; protected set; }
		/// <summary>
		/// Value is the angle InRange tests; the Start, End and 2 variants are plain storage with
		/// no logic in this class.
		/// </summary>
		public float Value { get; set; }
		public float Value2 { get; set; }
		public float ValueStart { get; set; }
		public float ValueStart2 { get; set; }
		public float ValueEnd { get; set; }
		public float ValueEnd2 { get; set; }
		Bitmap bm, bm2;
		
		static IEnumerable<SkyInstance> planets11;
		public static IEnumerable<SkyInstance> Planets11 {
			get {
				return planets11;
			}
		}
		static IEnumerable<SkyInstance> planets10;
		public static IEnumerable<SkyInstance> Planets10 {
			get {
				return planets10;
			}
		}
		static IEnumerable<SkyInstance> planets7;
		public static IEnumerable<SkyInstance> Planets7 {
			get {
				return planets7;
			}
		}

		/// <summary>
		/// Each filter returns a lazy Where query: the heliocentric flag is read when the property
		/// is fetched, usage types when the result is enumerated. In heliocentric mode
		/// StaticAstroData.IsHelioPlanet picks bodies, otherwise every body but Earth qualifies;
		/// this one keeps those whose usingType0 is not NoUse.
		/// </summary>
		public static IEnumerable<SkyInstance> PlanetNoUse0 {
			get { 
				if (AstroDataContext.IsHelioCentr) return skyInst.Where(p => StaticAstroData.IsHelioPlanet(p) && p.usingType0 != UsingType.NoUse);
				else return skyInst.Where(p => p.PlanetEnum != Planet.Earth && p.usingType0 != UsingType.NoUse);
			}
		}

		/// <summary>
		/// Same mode split as PlanetNoUse0, keeping bodies for which IsFullUse0 is true.
		/// </summary>
		public static IEnumerable<SkyInstance> PlanetFullUse0 {
			get {
				if (AstroDataContext.IsHelioCentr) return skyInst.Where(p => StaticAstroData.IsHelioPlanet(p) && p.IsFullUse0);
				else return skyInst.Where(p => p.PlanetEnum != Planet.Earth && p.IsFullUse0);
			}
		}

		/// <summary>
		/// Same as PlanetNoUse0 but tested against usingType1, the second usage copy, which starts
		/// equal to usingType0 and is stored separately.
		/// </summary>
		public static IEnumerable<SkyInstance> PlanetNoUse1 {
			get {
				if (AstroDataContext.IsHelioCentr) return skyInst.Where(p => StaticAstroData.IsHelioPlanet(p) && p.usingType1 != UsingType.NoUse);
				else return skyInst.Where(p => p.PlanetEnum != Planet.Earth && p.usingType1 != UsingType.NoUse);
			}
		}

		public static IEnumerable<SkyInstance> PlanetFullUse1 {
			get {
				if (AstroDataContext.IsHelioCentr) return skyInst.Where(p => StaticAstroData.IsHelioPlanet(p) && p.IsFullUse1);
				else return skyInst.Where(p => p.PlanetEnum != Planet.Earth && p.IsFullUse1);
			}
		}

		/// <summary>
		/// Keeps a body if either usage copy is in use, so a body switched off in one copy only
		/// still appears.
		/// </summary>
		public static IEnumerable<SkyInstance> PlanetToIntegresy {
			get {
				if (AstroDataContext.IsHelioCentr) return skyInst.Where(p => StaticAstroData.IsHelioPlanet(p) 
					&& (p.usingType0 != UsingType.NoUse || p.usingType1 != UsingType.NoUse));
				else return skyInst.Where(p => p.PlanetEnum != Planet.Earth && (p.usingType0 != UsingType.NoUse || p.usingType1 != UsingType.NoUse));
			}
		}

		/// <summary>
		/// In geocentric mode this walks allInst, so lot instances qualify as well as planets; in
		/// heliocentric mode only planets from skyInst do.
		/// </summary>
		public static IEnumerable<SkyInstance> PlanetToExactAspects {
			get {
				if (AstroDataContext.IsHelioCentr) return skyInst.Where(p => StaticAstroData.IsHelioPlanet(p) && p.usingType0 != UsingType.NoUse);
				else return allInst.Where(p => p.PlanetEnum != Planet.Earth && p.usingType0 != UsingType.NoUse);
			}
		}

		/// <summary>
		/// Tests whether Value lies in the half-open arc from angle1 up to but not including
		/// angle2, wrapping through 0 when angle1 is not below angle2; a body whose usingType0 is
		/// NoUse never matches.
		/// </summary>
		public bool InRange(double angle1, double angle2)
		{
			if (this.usingType0 == UsingType.NoUse) return false;
			// Plain case, e.g. 30 to 60: Value 30 matches, Value 60 does not.
			if (angle1 < angle2)
			{
				if (this.Value >= angle1 && this.Value < angle2) return true;
				else return false;
			}
			else
			{
				// Wrapping case, e.g. 350 to 10: Value 355 and 5 match, 10 and 200 do not; &&
				// binds tighter than ||, giving the two ranges. When angle1 equals angle2 every
				// Value from 0 up to 360 matches, so equal bounds mean the full circle.
				if (this.Value >= angle1 && this.Value < 360 || this.Value >= 0 && this.Value < angle2) return true;
				else return false;
			}
		}
    }
}
