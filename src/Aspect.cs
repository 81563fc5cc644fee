/*
 * Holds the catalogue of chart aspects and does the geometry for them. Each Aspect has a target
 * Angle, a color, a line style and ten orbis widths, in five variants, each with a plain set and a
 * "2" set. All of these are read from SettingsDataContext and written back whenever they change.
 * The static constructor builds the fixed list of 22 aspects and loads the global display options
 * and the group-pair table. Search calls go through GetAspectWork to IsAspecting, which uses
 * GetMoreValue to pick the orbis window for the two planets' groups and tests the shortest arc
 * against it. IsAspectingExactly and IsAspectingByOrb interpolate between ephemeris steps to find
 * when the exact angle or an orbis edge is crossed, and DrawAspect draws the result on a Canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Base aspect. The static constructor also creates Aspect0, Aspect180 and AspectAntis
	/// instances, which can override the virtual search and drawing methods.
	/// </summary>
	public class Aspect
	{
		public AspectType Type { get; private set; }
		public string TypeName{get;private set;}
		/// <summary>
		/// String resource id that the constructor passes to GetString to build NameFull and
		/// NameAngle.
		/// </summary>
		public int ResName{get;private set;}
		/// <summary>
		/// Sign distance the aspect should span, computed as floor(Angle/30). For example, 90 gives
		/// 3 and 51.42857 gives 1. IsAspecting compares it, together with znakDelta2, against the
		/// difference of sign indices when InZnak is set.
		/// </summary>
		public int ZnakDelta{get;private set;}
		/// <summary>
		/// The setter is protected, so subclasses may change the angle. The constructor computes
		/// the window edges and angle180 from this value only once.
		/// </summary>
		public double Angle { get; protected set; }
		/// <summary>
		/// Stroke paint for this aspect. IdColor drives its color, and Active or DrawAspect drives
		/// its path effect.
		/// </summary>
		public Paint PaintInst {get;private set;}

		/// <summary>
		/// Multiplier from degrees to radians, used by DrawAspect. fromPi is the reverse factor.
		/// </summary>
		public static readonly double toPi = Math.PI/180.0;
		public static readonly double fromPi = 180.0/Math.PI;

		/// <summary>
		/// Activity level read from the setting named by TypeName. Zero excludes the aspect from
		/// every search. Any positive value includes it, and values above 1 draw it dashed.
		/// </summary>
		protected int active;
		/// <summary>
		/// True only for types whose enum value is below 5 and for Asp30 and Asp150. Only these
		/// aspects get the sign-distance check in the IsAspecting methods.
		/// </summary>
		protected bool simpl = false;
		protected ColorAspect colorSetting;
		protected int idColor;

		/// <summary>
		/// 360 minus Angle, so IsAspectingBindhu also matches a separation measured the long way
		/// round the circle (270 for a 90° aspect).
		/// </summary>
		protected double angle180;

		/// <summary>
		/// Fixed one-degree window around Angle that the window getters return in horary mode,
		/// whatever the planets' groups.
		/// </summary>
		protected double anglePlus1;
		protected double angleMinus1;

		/// <summary>
		/// Window edges Angle ± delt and Angle ± delt2, cached so the searches avoid recomputing
		/// them. Every Delta setter, Incr/Decr step and SetOrbisByChart call must refresh both
		/// edges together with the width.
		/// </summary>
		protected double anglePlusAl;
		protected double angleMinusAl;
		protected double anglePlusAl2;
		protected double angleMinusAl2;
		/// <summary>
		/// Base settings keys. The constructor appends TypeName (for example "OrbisAsp90"), so each
		/// aspect reads and writes its own values.
		/// </summary>
		string orbisKey="Orbis";
		string orbisKey2="Orbis2";
		/// <summary>
		/// Orbis widths of the first and second set, always rounded to one decimal before use.
		/// </summary>
		protected double delt;
		protected double delt2;

		protected double anglePlusSv;
		protected double angleMinusSv;
		protected double anglePlusSv2;
		protected double angleMinusSv2;
		string orbisSvKey="OrbisSv";
		string orbisSvKey2="OrbisSv2";
		protected double deltSv;
		protected double deltSv2;

		/// <summary>
		/// Becomes "Color"+TypeName in the constructor and is the key that IdColor writes to.
		/// </summary>
		string color="Color";
		/// <summary>
		/// ResourceId from which bm was last decoded. GetBitmap compares against it to know when
		/// the cache is stale.
		/// </summary>
		int curResId;

		/// <summary>
		/// Twelve minus ZnakDelta, so that a sign distance counted across the 0° point also
		/// matches. For example, a 90° aspect accepts sign differences 3 and 9.
		/// </summary>
		protected int znakDelta2 = 0;

		/// <summary>
		/// Maps a color index (0–7) to an image resource id. When it is null, ResourceId stays 0
		/// and no symbol image is drawn.
		/// </summary>
		protected Dictionary<int, int> resDict=null;
		/// <summary>
		/// One dash pattern shared by every aspect: 20 units drawn, 14 skipped.
		/// </summary>
		protected static DashPathEffect dpef=new DashPathEffect(new float[]{20,14},0);

		protected double anglePlusMs;
		protected double angleMinusMs;
		protected double anglePlusMs2;
		protected double angleMinusMs2;

		protected double anglePlusNp;
		protected double angleMinusNp;
		protected double anglePlusNp2;
		protected double angleMinusNp2;

		protected double anglePlusFr;
		protected double angleMinusFr;
		protected double anglePlusFr2;
		protected double angleMinusFr2;

		string orbisMsKey="OrbisMs";
		string orbisMsKey2="OrbisMs2";

		protected double deltMs;
		protected double deltMs2;

		string orbisNpKey="OrbisNp";
		string orbisNpKey2="OrbisNp2";

		protected double deltNp;
		protected double deltNp2;

		string orbisFrKey="OrbisFr";
		string orbisFrKey2="OrbisFr2";

		protected double deltFr;
		protected double deltFr2;

		/// <summary>
		/// Keyed by the higher group number × 10 plus the lower. The value tells GetMoreValue how
		/// to combine two different groups: 1 takes the wider window, above 1 averages the two, and
		/// 0 or a missing key takes the narrower one.
		/// </summary>
		private static Dictionary<int, int> compairDict = new Dictionary<int, int>();

		/// <summary>
		/// Picks one value per planet by its AspGroupNumber: 0 or below gives val0, 1–3 give
		/// val1–val3, and anything above 3 gives val4. It then combines the two. For example, with
		/// Angle 90 and per-planet orbis 8 and 4, the plus edges are 98 and 94 and the minus edges
		/// (less=true) are 82 and 86. A hit of 1 gives 98/82, the default gives 94/86, and a hit of
		/// 2 gives 96/84.
		/// </summary>
		double GetMoreValue(Planet pl1, Planet pl2, double val0, double val1, double val2,double val3,double val4, bool less = false)
		{
			SkyInstance sk1 = SkyInstance.DictInst[pl1];
			SkyInstance sk2 = SkyInstance.DictInst[pl2];
			int hit=0;
			if (sk1.AspGroupNumber != sk2.AspGroupNumber)
			{
				// Ordering the pair makes groups (1,2) and (2,1) share key 21. Equal groups skip
				// the lookup, so hit stays 0 and the narrower window applies.
				int kkk;
				if (sk1.AspGroupNumber > sk2.AspGroupNumber)
					 kkk = sk1.AspGroupNumber * 10 + sk2.AspGroupNumber;
				else
					 kkk = sk2.AspGroupNumber * 10 + sk1.AspGroupNumber;
				if(compairDict.ContainsKey(kkk))
					hit = compairDict[kkk];
			}
			double vv0 = val0;
			if (sk1.AspGroupNumber > 0)
			{
				if (sk1.AspGroupNumber == 1)
					vv0 = val1;
				else if(sk1.AspGroupNumber == 2)
					vv0 = val2;
				else if(sk1.AspGroupNumber == 3)
					vv0 = val3;
				else
					vv0 = val4;
			}
			double vv1 = val0;
			if (sk2.AspGroupNumber > 0)
			{
				if (sk2.AspGroupNumber == 1)
					vv1 = val1;
				else if (sk2.AspGroupNumber == 2)
					vv1 = val2;
				else if (sk2.AspGroupNumber == 3)
					vv1 = val3;
				else
					vv1 = val4;
			}
			// When hit is 1, it returns the larger value for plus edges and the smaller one when
			// less is true, widening the window on both sides. The else branch does the reverse
			// and narrows it.
			if (hit > 0)
			{
				if (hit > 1)
					return (vv0 + vv1) * 0.5;
				if (less)
				{
					if (vv0 < vv1)
						return vv0;
					return vv1;
				}
				if (vv0 > vv1)
					return vv0;
				return vv1;
			}
			else
			{
				if (less)
				{
					if (vv0 > vv1)
						return vv0;
					return vv1;
				}
				if (vv0 < vv1)
					return vv0;
				return vv1;
			}
		}

		/// <summary>
		/// In horary mode the width is fixed at 1, matching anglePlus1/angleMinus1. Otherwise the
		/// rule in GetMoreValue combines the first-set widths.
		/// </summary>
		protected double GetDelta(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.HoraryMode)
				return 1;
			return GetMoreValue(pl1, pl2, delt, deltSv, deltMs, deltNp, deltFr);
		}

		protected double GetDelta2(Planet pl1, Planet pl2)
		{
			if(StaticAstroData.HoraryMode)
				return 1;
			return GetMoreValue(pl1, pl2, delt2, deltSv2, deltMs2, deltNp2, deltFr2);
		}

		/// <summary>
		/// Passes less=true so the minus edge is chosen by the opposite comparison from
		/// GetAnglePlus. Both edges then widen or narrow together.
		/// </summary>
		protected double GetAngleMinus(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.HoraryMode)
				return angleMinus1;
			return GetMoreValue(pl1, pl2, angleMinusAl, angleMinusSv, angleMinusMs, angleMinusNp, angleMinusFr, true);
		}

		/// <summary>
		/// Second-set counterpart of GetAngleMinus, reading the "2" edges that SetOrbisByChart can
		/// swap per chart.
		/// </summary>
		protected double GetAngleMinus2(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.HoraryMode)
				return angleMinus1;
			return GetMoreValue(pl1, pl2, angleMinusAl2, angleMinusSv2, angleMinusMs2, angleMinusNp2, angleMinusFr2, true);
		}

		protected double GetAnglePlus(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.HoraryMode)
				return anglePlus1;
			return GetMoreValue(pl1, pl2, anglePlusAl, anglePlusSv, anglePlusMs, anglePlusNp, anglePlusFr);
		}

		protected double GetAnglePlus2(Planet pl1, Planet pl2)
		{
			if (StaticAstroData.HoraryMode)
				return anglePlus1;
			return GetMoreValue(pl1, pl2, anglePlusAl2, anglePlusSv2, anglePlusMs2, anglePlusNp2, anglePlusFr2);
		}

		/// <summary>
		/// The setter persists the value under the TypeName key straight away. It dashes the paint
		/// only for exactly 2, while the constructor and DrawAspect treat anything above 1 as
		/// dashed.
		/// </summary>
		public int Active
		{
			get { return active;}
			set { active = value;
				SettingsDataContext.SetInt(TypeName,active);
				if(active == 2)
					PaintInst.SetPathEffect(dpef);
				else
					PaintInst.SetPathEffect(null);
			}
		}

		public int IdColor
		{
			get { return idColor; }
			set {
				// Indices outside 0–7 are ignored without any change or persistence.
				if (value >= 0 && value < 8)
				{
					idColor = value;
					SettingsDataContext.SetInt(color, idColor);
					colorSetting = ColorAspect.ListColorAspect[idColor];
					PaintInst.Color = colorSetting.ColorAsp;
					if (resDict != null)
					{
						// Switches the symbol image to the one for the new color. GetBitmap
						// notices the changed ResourceId and decodes it again.
						ResourceId = resDict[idColor];
					}
				}
			}
		}

		/// <summary>
		/// Rounds to one decimal, refreshes both window edges and persists the value as a float.
		/// For example, 7.46 on a 90° aspect gives delt 7.5 and the window [82.5, 97.5). Unlike
		/// IncrOrbis, it does not clamp to MaxOrbis.
		/// </summary>
		public double Delta{ get{return delt;} set{ delt = Math.Round(value,1); 
				anglePlusAl = Angle + delt; 
				angleMinusAl = Angle - delt;
				SettingsDataContext.SetFloat(orbisKey,(float)delt);
				} 
		}

		public double Delta2{ get{return delt2;} set{ delt2 = Math.Round(value,1); 
				anglePlusAl2 = Angle + delt2; 
				angleMinusAl2 = Angle - delt2;
				SettingsDataContext.SetFloat(orbisKey2,(float)delt2);
			} 
		}

		public double DeltaSv{ get{return deltSv;} set{ deltSv = Math.Round(value,1); 
				anglePlusSv = Angle + deltSv; 
				angleMinusSv = Angle - deltSv;
				SettingsDataContext.SetFloat(orbisSvKey,(float)deltSv);
			} 
		}

		public double DeltaSv2{ get{return deltSv2;} set{ deltSv2 = Math.Round(value,1); 
				anglePlusSv2 = Angle + deltSv2; 
				angleMinusSv2 = Angle - deltSv2;
				SettingsDataContext.SetFloat(orbisSvKey2,(float)deltSv2);
			} 
		}

		/// <summary>
		/// Caps the width at MaxOrbis. For example, with MaxOrbis 10 and delt 9.5, a step of 1
		/// gives 10.5, which is not below 10, so delt becomes 10.
		/// </summary>
		private void IncrOrbis(double val)
		{
			double dt = delt + val;
			if(dt < MaxOrbis)
				delt = Math.Round(dt,1);
			else
				delt = MaxOrbis;
			anglePlusAl = Angle + delt; 
			angleMinusAl = Angle - delt;
			SettingsDataContext.SetFloat(orbisKey,(float)delt);
		}

		/// <summary>
		/// Floors the width at 0. Rounding removes floating drift: 0.3 − 0.1 evaluates to 0.19999…
		/// and is stored as 0.2.
		/// </summary>
		private void DecrOrbis(double val)
		{
			double dt = delt - val;
			if(dt > 0)
				delt = Math.Round(dt,1);
			else
				delt = 0;
			anglePlusAl = Angle + delt; 
			angleMinusAl = Angle - delt;
			SettingsDataContext.SetFloat(orbisKey,(float)delt);
		}

		/// <summary>
		/// Same clamping as IncrOrbis, applied to the second-set width delt2 and its key.
		/// </summary>
		private void IncrOrbis2(double val)
		{
			double dt = delt2 + val;
			if(dt < MaxOrbis)
				delt2 = Math.Round(dt,1);
			else
				delt2 = MaxOrbis;
			anglePlusAl2 = Angle + delt2; 
			angleMinusAl2 = Angle - delt2;
			SettingsDataContext.SetFloat(orbisKey2,(float)delt2);
		}

		private void DecrOrbis2(double val)
		{
			double dt = delt2 - val;
			if(dt > 0)
				delt2 = Math.Round(dt,1);
			else
				delt2 = 0;
			anglePlusAl2 = Angle + delt2; 
			angleMinusAl2 = Angle - delt2;
			SettingsDataContext.SetFloat(orbisKey2,(float)delt2);
		}

		/// <summary>
		/// Public step entry points, in 0.1 and 1 degree steps, for each width. They all go through
		/// the clamping Incr/Decr helpers, so the bounds and persistence stay in one place.
		/// </summary>
		public void Incr01_Orbis()
		{
			IncrOrbis(0.1);
		}

		public void Decr01_Orbis()
		{
			DecrOrbis(0.1);
		}

		public void Incr01_Orbis2()
		{
			IncrOrbis2(0.1);
		}

		public void Decr01_Orbis2()
		{
			DecrOrbis2(0.1);
		}

		public void Incr1_Orbis()
		{
			IncrOrbis(1);
		}

		public void Decr1_Orbis()
		{
			DecrOrbis(1);
		}

		public void Incr1_Orbis2()
		{
			IncrOrbis2(1);
		}

		public void Decr1_Orbis2()
		{
			DecrOrbis2(1);
		}

		/// <summary>
		/// The same step, clamp and persist pattern, repeated for deltSv and deltSv2 with their own
		/// keys.
		/// </summary>
		private void IncrOrbisSv(double val)
		{
			double dt = deltSv + val;
			if(dt < MaxOrbis)
				deltSv = Math.Round(dt,1);
			else
				deltSv = MaxOrbis;
			anglePlusSv = Angle + deltSv; 
			angleMinusSv = Angle - deltSv;
			SettingsDataContext.SetFloat(orbisSvKey,(float)deltSv);
		}

		private void DecrOrbisSv(double val)
		{
			double dt = deltSv - val;
			if(dt > 0)
				deltSv = Math.Round(dt,1);
			else
				deltSv = 0;
			anglePlusSv = Angle + deltSv; 
			angleMinusSv = Angle - deltSv;
			SettingsDataContext.SetFloat(orbisSvKey,(float)deltSv);
		}

		private void IncrOrbisSv2(double val)
		{
			double dt = deltSv2 + val;
			if(dt < MaxOrbis)
				deltSv2 = Math.Round(dt,1);
			else
				deltSv2 = MaxOrbis;
			anglePlusSv2 = Angle + deltSv2; 
			angleMinusSv2 = Angle - deltSv2;
			SettingsDataContext.SetFloat(orbisSvKey2,(float)deltSv2);
		}

		private void DecrOrbisSv2(double val)
		{
			double dt = deltSv2 - val;
			if(dt > 0)
				deltSv2 = Math.Round(dt,1);
			else
				deltSv2 = 0;
			anglePlusSv2 = Angle + deltSv2; 
			angleMinusSv2 = Angle - deltSv2;
			SettingsDataContext.SetFloat(orbisSvKey2,(float)deltSv2);
		}

		public void Incr01_OrbisSv()
		{
			IncrOrbisSv(0.1);
		}

		public void Decr01_OrbisSv()
		{
			DecrOrbisSv(0.1);
		}

		public void Incr01_OrbisSv2()
		{
			IncrOrbisSv2(0.1);
		}

		public void Decr01_OrbisSv2()
		{
			DecrOrbisSv2(0.1);
		}

		public void Incr1_OrbisSv()
		{
			IncrOrbisSv(1);
		}

		public void Decr1_OrbisSv()
		{
			DecrOrbisSv(1);
		}

		public void Incr1_OrbisSv2()
		{
			IncrOrbisSv2(1);
		}

		public void Decr1_OrbisSv2()
		{
			DecrOrbisSv2(1);
		}

		/// <summary>
		/// Setters for the Ms, Np and Fr widths behave like Delta: round to one decimal, refresh
		/// the cached edges, persist, and do not clamp.
		/// </summary>
		public double DeltaMs
		{
			get { return deltMs; }
			set { deltMs = Math.Round(value,1);
				anglePlusMs = Angle + deltMs;
				angleMinusMs = Angle - deltMs;
				SettingsDataContext.SetFloat(orbisMsKey,(float)deltMs);
			}
		}

		public double DeltaMs2
		{
			get { return deltMs2; }
			set { deltMs2 = Math.Round(value,1);
				anglePlusMs2 = Angle + deltMs2;
				angleMinusMs2 = Angle - deltMs2;
				SettingsDataContext.SetFloat(orbisMsKey2,(float)deltMs2);
			}
		}

		public double DeltaNp
		{
			get { return deltNp; }
			set { deltNp = Math.Round(value,1);
				anglePlusNp = Angle + deltNp;
				angleMinusNp = Angle - deltNp;
				SettingsDataContext.SetFloat(orbisNpKey,(float)deltNp);
			}
		}

		public double DeltaNp2
		{
			get { return deltNp2; }
			set { deltNp2 = Math.Round(value,1);
				anglePlusNp2 = Angle + deltNp2;
				angleMinusNp2 = Angle - deltNp2;
				SettingsDataContext.SetFloat(orbisNpKey2,(float)deltNp2);
			}
		}

		public double DeltaFr
		{
			get { return deltFr; }
			set { deltFr = Math.Round(value,1);
				anglePlusFr = Angle + deltFr;
				angleMinusFr = Angle - deltFr;
				SettingsDataContext.SetFloat(orbisFrKey,(float)deltFr);
			}
		}

		public double DeltaFr2
		{
			get { return deltFr2; }
			set { deltFr2 = Math.Round(value,1);
				anglePlusFr2 = Angle + deltFr2;
				angleMinusFr2 = Angle - deltFr2;
				SettingsDataContext.SetFloat(orbisFrKey2,(float)deltFr2);
			}
		}

		//MS

		private void IncrOrbisMs(double val)
		{
			// Clamps against the same MaxOrbis as every other width of this aspect.
			double dt = deltMs + val;
			if(dt < MaxOrbis)
				deltMs = Math.Round(dt,1);
			else
				deltMs = MaxOrbis;
			anglePlusMs = Angle + deltMs; 
			angleMinusMs = Angle - deltMs;
			SettingsDataContext.SetFloat(orbisMsKey,(float)deltMs);
		}

		private void DecrOrbisMs(double val)
		{
			double dt = deltMs - val;
			if(dt > 0)
				deltMs = Math.Round(dt,1);
			else
				deltMs = 0;
			anglePlusMs = Angle + deltMs; 
			angleMinusMs = Angle - deltMs;
			SettingsDataContext.SetFloat(orbisMsKey,(float)deltMs);
		}

		private void IncrOrbisMs2(double val)
		{
			double dt = deltMs2 + val;
			if(dt < MaxOrbis)
				deltMs2 = Math.Round(dt,1);
			else
				deltMs2 = MaxOrbis;
			anglePlusMs2 = Angle + deltMs2; 
			angleMinusMs2 = Angle - deltMs2;
			SettingsDataContext.SetFloat(orbisMsKey2,(float)deltMs2);
		}

		private void DecrOrbisMs2(double val)
		{
			double dt = deltMs2 - val;
			if(dt > 0)
				deltMs2 = Math.Round(dt,1);
			else
				deltMs2 = 0;
			anglePlusMs2 = Angle + deltMs2; 
			angleMinusMs2 = Angle - deltMs2;
			SettingsDataContext.SetFloat(orbisMsKey2,(float)deltMs2);
		}

		public void Incr01_OrbisMs()
		{
			IncrOrbisMs(0.1);
		}

		public void Decr01_OrbisMs()
		{
			DecrOrbisMs(0.1);
		}

		public void Incr01_OrbisMs2()
		{
			IncrOrbisMs2(0.1);
		}

		public void Decr01_OrbisMs2()
		{
			DecrOrbisMs2(0.1);
		}

		public void Incr1_OrbisMs()
		{
			IncrOrbisMs(1);
		}

		public void Decr1_OrbisMs()
		{
			DecrOrbisMs(1);
		}

		public void Incr1_OrbisMs2()
		{
			IncrOrbisMs2(1);
		}

		public void Decr1_OrbisMs2()
		{
			DecrOrbisMs2(1);
		}

		//NP

		private void IncrOrbisNp(double val)
		{
			// The Np steps mirror the Ms steps, with the deltNp/deltNp2 widths and their keys.
			double dt = deltNp + val;
			if(dt < MaxOrbis)
				deltNp = Math.Round(dt,1);
			else
				deltNp = MaxOrbis;
			anglePlusNp = Angle + deltNp; 
			angleMinusNp = Angle - deltNp;
			SettingsDataContext.SetFloat(orbisNpKey,(float)deltNp);
		}

		private void DecrOrbisNp(double val)
		{
			double dt = deltNp - val;
			if(dt > 0)
				deltNp = Math.Round(dt,1);
			else
				deltNp = 0;
			anglePlusNp = Angle + deltNp; 
			angleMinusNp = Angle - deltNp;
			SettingsDataContext.SetFloat(orbisNpKey,(float)deltNp);
		}

		private void IncrOrbisNp2(double val)
		{
			double dt = deltNp2 + val;
			if(dt < MaxOrbis)
				deltNp2 = Math.Round(dt,1);
			else
				deltNp2 = MaxOrbis;
			anglePlusNp2 = Angle + deltNp2; 
			angleMinusNp2 = Angle - deltNp2;
			SettingsDataContext.SetFloat(orbisNpKey2,(float)deltNp2);
		}

		private void DecrOrbisNp2(double val)
		{
			double dt = deltNp2 - val;
			if(dt > 0)
				deltNp2 = Math.Round(dt,1);
			else
				deltNp2 = 0;
			anglePlusNp2 = Angle + deltNp2; 
			angleMinusNp2 = Angle - deltNp2;
			SettingsDataContext.SetFloat(orbisNpKey2,(float)deltNp2);
		}

		public void Incr01_OrbisNp()
		{
			IncrOrbisNp(0.1);
		}

		public void Decr01_OrbisNp()
		{
			DecrOrbisNp(0.1);
		}

		public void Incr01_OrbisNp2()
		{
			IncrOrbisNp2(0.1);
		}

		public void Decr01_OrbisNp2()
		{
			DecrOrbisNp2(0.1);
		}

		public void Incr1_OrbisNp()
		{
			IncrOrbisNp(1);
		}

		public void Decr1_OrbisNp()
		{
			DecrOrbisNp(1);
		}

		public void Incr1_OrbisNp2()
		{
			IncrOrbisNp2(1);
		}

		public void Decr1_OrbisNp2()
		{
			DecrOrbisNp2(1);
		}


		//FR

		private void IncrOrbisFr(double val)
		{
			// The Fr steps mirror the Ms steps, with the deltFr/deltFr2 widths and their keys.
			double dt = deltFr + val;
			if(dt < MaxOrbis)
				deltFr = Math.Round(dt,1);
			else
				deltFr = MaxOrbis;
			anglePlusFr = Angle + deltFr; 
			angleMinusFr = Angle - deltFr;
			SettingsDataContext.SetFloat(orbisFrKey,(float)deltFr);
		}

		private void DecrOrbisFr(double val)
		{
			double dt = deltFr - val;
			if(dt > 0)
				deltFr = Math.Round(dt,1);
			else
				deltFr = 0;
			anglePlusFr = Angle + deltFr; 
			angleMinusFr = Angle - deltFr;
			SettingsDataContext.SetFloat(orbisFrKey,(float)deltFr);
		}

		private void IncrOrbisFr2(double val)
		{
			double dt = deltFr2 + val;
			if(dt < MaxOrbis)
				deltFr2 = Math.Round(dt,1);
			else
				deltFr2 = MaxOrbis;
			anglePlusFr2 = Angle + deltFr2; 
			angleMinusFr2 = Angle - deltFr2;
			SettingsDataContext.SetFloat(orbisFrKey2,(float)deltFr2);
		}

		private void DecrOrbisFr2(double val)
		{
			double dt = deltFr2 - val;
			if(dt > 0)
				deltFr2 = Math.Round(dt,1);
			else
				deltFr2 = 0;
			anglePlusFr2 = Angle + deltFr2; 
			angleMinusFr2 = Angle - deltFr2;
			SettingsDataContext.SetFloat(orbisFrKey2,(float)deltFr2);
		}

		public void Incr01_OrbisFr()
		{
			IncrOrbisFr(0.1);
		}

		public void Decr01_OrbisFr()
		{
			DecrOrbisFr(0.1);
		}

		public void Incr01_OrbisFr2()
		{
			IncrOrbisFr2(0.1);
		}

		public void Decr01_OrbisFr2()
		{
			DecrOrbisFr2(0.1);
		}

		public void Incr1_OrbisFr()
		{
			IncrOrbisFr(1);
		}

		public void Decr1_OrbisFr()
		{
			DecrOrbisFr(1);
		}

		public void Incr1_OrbisFr2()
		{
			IncrOrbisFr2(1);
		}

		public void Decr1_OrbisFr2()
		{
			DecrOrbisFr2(1);
		}

		/// <summary>
		/// Exposes the live table, so changes to it take effect on the next GetMoreValue call.
		/// </summary>
		public static Dictionary<int, int> CompairDict
		{
			get { return compairDict; }
		}

		/// <summary>
		/// Upper bound used only by the Incr helpers. It comes from the constructor argument, for
		/// example 18 for Asp0 and 4 for the minor aspects.
		/// </summary>
		public double MaxOrbis{get;private set;}
		/// <summary>
		/// Stays 0 unless an image dictionary was supplied. DrawAspect draws a symbol only when it
		/// is positive.
		/// </summary>
		public int ResourceId { get; private set; }
		//Аспекты между планетами
		public static int AspectsBetween { get; set; }

		//Показать
		public static int ShowAspects {get;set;}

		//Скрыть аспект после
		public static int HideAspectAfter
		{
			get;set;
		}

		//Множитель скрытия аспекта после
		public static double HideAspAftValue { get; private set; }

		/// <summary>
		/// Must be called again after HideAspectAfter changes. For example, 20 gives a multiplier
		/// of 0.8.
		/// </summary>
		public static void SetHideAspAftValue()
		{
			HideAspAftValue = 1.0 - (HideAspectAfter * 0.01);
		}

		//Выделить жирным если этот процент орбиса
		public static int FatAspects
		{
			get;set;
		}

		protected static double fatAspValue;

		/// <summary>
		/// Must be called again after FatAspects changes. For example, 75 gives 0.75, which
		/// DrawAspect passes to IsPart.
		/// </summary>
		public static void SetFatAspValue()
		{
			fatAspValue = FatAspects*0.01;
		}

		//По знакам
		public static bool InZnak { get; set; }

		private static List<Aspect> listAspect = new List<Aspect>();

		public static List<Aspect> ListAspect
		{
			get { return listAspect; }
		}

		/// <summary>
		/// Evaluated lazily, so each enumeration reflects the current Active values.
		/// </summary>
		public static IEnumerable<Aspect> ListActiveAspects => listAspect.Where(a=>a.Active>0);

		/// <summary>
		/// Takes the first nine list entries, which are Asp0 through Asp135 in the order the static
		/// constructor adds them. Reordering that list changes this set.
		/// </summary>
		public static IEnumerable<Aspect> ListAspectBindhu => listAspect.Take(9).Where(a => a.Active > 0);

		/// <summary>
		/// Yields lazily, in list order, every active aspect whose window holds the separation. One
		/// planet pair can therefore produce several results.
		/// </summary>
		public static IEnumerable<AspectingParts> GetAspectWork(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			foreach(Aspect asp in listAspect)
				if(asp.Active>0)
				{
					AspectingParts aimpart=asp.IsAspecting(angle1,angle2,pl1,pl2);
					if(aimpart.IsAspecting)
						yield return aimpart;
				}
		}

		/// <summary>
		/// Same scan as above, but uses the timed overload, so each result carries before/after
		/// information and ShowAspects can drop some of them.
		/// </summary>
		public static IEnumerable<AspectingParts> GetAspectWork(double angle1, double angle2,double start1,double start2, double end1, double end2,Planet pl1, Planet pl2)
		{
			foreach(Aspect asp in listAspect)
				if(asp.Active>0)
				{
					AspectingParts aimpart=asp.IsAspecting(angle1,angle2,start1,start2,end1,end2,pl1,pl2);
					if(aimpart.IsAspecting)
						yield return aimpart;
				}
		}

		/// <summary>
		/// Same scans using the second orbis set (the "2" widths).
		/// </summary>
		public static IEnumerable<AspectingParts> GetAspectWork2(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			foreach(Aspect asp in listAspect)
				if(asp.Active>0)
				{
					AspectingParts aimpart=asp.IsAspecting2(angle1,angle2,pl1,pl2);
					if(aimpart.IsAspecting)
						yield return aimpart;
				}
		}

		public static IEnumerable<AspectingParts> GetAspectWork2(double angle1, double angle2,double start1,double start2, double end1, double end2,Planet pl1, Planet pl2)
		{
			foreach(Aspect asp in listAspect)
				if(asp.Active>0)
				{
					AspectingParts aimpart=asp.IsAspecting2(angle1,angle2,start1,start2,end1,end2,pl1,pl2);
					if(aimpart.IsAspecting)
						yield return aimpart;
				}
		}

		/// <summary>
		/// Floors only angle1 and needs exact equality, with no orbis. For example, angle1 90.7 and
		/// angle2 0 give 90, which matches Asp90; 270 would match through angle180.
		/// </summary>
		public bool IsAspectingBindhu(double angle1, double angle2)
		{
			double val = Math.Abs(Math.Floor(angle1) - angle2);
			return Angle == val || angle180 == val;
		}

		/// <summary>
		/// Reduces the difference to the shortest arc: 350° and 80° give 270, so 90. The window is
		/// half-open, [angleMinus, anglePlus). For simple aspects under InZnak, the sign indices
		/// must differ by ZnakDelta or znakDelta2. For example, 28° and 119° (signs 0 and 3) pass
		/// for Asp90, 29° and 121° (signs 0 and 4) fail, and 350° and 80° (signs 11 and 2,
		/// difference 9) pass.
		/// </summary>
		public virtual AspectingParts IsAspecting(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double delts = Math.Abs(angle1 - angle2);
			double delts2 = 360.0 - delts;
			delts = Math.Min(delts, delts2);
			double anglePlus = GetAnglePlus(pl1, pl2);
			double angleMinus = GetAngleMinus(pl1, pl2);
			bool aim = delts < anglePlus && delts >= angleMinus;
			if (simpl && aim && InZnak)
			{
				int minzd = (int)Math.Abs(Math.Floor(angle1 / 30.0) - Math.Floor(angle2 / 30.0));
				aim = minzd == ZnakDelta || minzd == znakDelta2;
			}

			if (aim)
				return new AspectingParts(aim, delts, anglePlus, this, AspectTime.Unknown);
			// Every miss returns the same static instance, whose IsAspecting is false.
			return aspectPart;
		}

		/// <summary>
		/// Identical to IsAspecting except that the window comes from the second-set getters.
		/// </summary>
		public virtual AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1, Planet pl2)
		{
			double delts = Math.Abs(angle1 - angle2);
			double delts2 = 360.0 - delts;
			delts = Math.Min(delts, delts2);
			double anglePlus = GetAnglePlus2(pl1, pl2);
			double angleMinus = GetAngleMinus2(pl1, pl2);
			bool aim = delts < anglePlus && delts >= angleMinus;
			if (simpl && aim && InZnak)
			{
				int minzd = (int)Math.Abs(Math.Floor(angle1 / 30.0) - Math.Floor(angle2 / 30.0));
				aim = minzd == ZnakDelta || minzd == znakDelta2;
			}
			if (aim)
				return new AspectingParts(aim, delts, anglePlus, this, AspectTime.Unknown);
			return aspectPart;
		}

		/// <summary>
		/// The window is Angle ± orb, supplied by the caller, so planet groups and horary mode play
		/// no part.
		/// </summary>
		public virtual AspectingParts IsAspectingStar(double angle1, double angle2, double orb)
		{
			double delts = Math.Abs(angle1 - angle2);
			double delts2 = 360.0 - delts;
			delts = Math.Min(delts, delts2);
				double anglePlus = Angle + orb;
				double angleMinus = Angle - orb;
			bool aim = delts < anglePlus && delts >= angleMinus;
			if (simpl && aim && InZnak)
			{
				int minzd = (int)Math.Abs(Math.Floor(angle1 / 30.0) - Math.Floor(angle2 / 30.0));
				aim = minzd == ZnakDelta || minzd == znakDelta2;
			}

			if (aim)
				return new AspectingParts(aim, delts, anglePlus, this, AspectTime.Unknown);
			return aspectPart;
		}

		/// <summary>
		/// After a hit, it compares the separations at start and end with the current one. If Angle
		/// lies between the start separation and now, the result is WasBefore. If it lies between
		/// now and the end, the result is WillBe, and this check runs second so it wins when both
		/// hold.
		/// </summary>
		public virtual AspectingParts IsAspecting(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double delts = Math.Abs(angle1 - angle2);
			double delts2 = 360.0 - delts;
			delts = Math.Min(delts, delts2);
			double anglePlus = GetAnglePlus(pl1, pl2);
			double angleMinus = GetAngleMinus(pl1, pl2);
			bool aim = delts < anglePlus && delts >= angleMinus;
			AspectTime at = AspectTime.Unknown;
			if(aim)
			{
				double delts0 = Math.Abs(start1 - start2);
				double delts02 = 360.0 - delts0;
				delts0 = Math.Min(delts0, delts02);
				double delts1 = Math.Abs(end1 - end2);
				double delts12 = 360.0 - delts1;
				delts1 = Math.Min(delts1, delts12);
				if((delts0 < Angle && Angle <= delts) || (delts0 > Angle && Angle >= delts))
						at=AspectTime.WasBefore;
				if((delts1 <= Angle && Angle < delts) || (delts1 >= Angle && Angle > delts))
						at=AspectTime.WillBe;
				// If neither interval contains Angle, the side whose separation is closer to Angle
				// decides. For example, with Angle 90 and separations of 86 at start and 89.5 at
				// end, the start is 4 away and the end 0.5, so the result is WillBe.
				if(at == AspectTime.Unknown)
					{
						double deltforstart = Math.Abs(Angle - delts0);
						double deltforend = Math.Abs(Angle - delts1);
						if(deltforstart > deltforend)
							at = AspectTime.WillBe;
						else
							at = AspectTime.WasBefore;
					}
				// ShowAspects 2 hides aspects already passed and 3 hides aspects still to come.
				// Other values keep both.
				if(ShowAspects > 1)
				{
					if(ShowAspects == 2 && at == AspectTime.WasBefore)
						aim = false;
					if(ShowAspects == 3 && at == AspectTime.WillBe)
						aim = false;
				}
			}

			if (simpl && aim && InZnak)
			{
				int minzd = (int)Math.Abs(Math.Floor(angle1 / 30.0) - Math.Floor(angle2 / 30.0));
				aim = minzd == ZnakDelta || minzd == znakDelta2;
			}

			if (aim)
				return new AspectingParts(aim, delts, anglePlus, this,at);
			return aspectPart;
		}

		/// <summary>
		/// Timed check with the second-set windows. The before/after and ShowAspects logic is the
		/// same as in the first-set version.
		/// </summary>
		public virtual AspectingParts IsAspecting2(double angle1, double angle2, double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
		{
			double delts = Math.Abs(angle1 - angle2);
			double delts2 = 360.0 - delts;
			delts = Math.Min(delts, delts2);
			double anglePlus = GetAnglePlus2(pl1, pl2);
			double angleMinus = GetAngleMinus2(pl1, pl2);
			bool aim = delts < anglePlus && delts >= angleMinus;
			AspectTime at = AspectTime.Unknown;
			if(aim)
			{
				double delts0 = Math.Abs(start1 - start2);
				double delts02 = 360.0 - delts0;
				delts0 = Math.Min(delts0, delts02);
				double delts1 = Math.Abs(end1 - end2);
				double delts12 = 360.0 - delts1;
				delts1 = Math.Min(delts1, delts12);
				if((delts0 < Angle && Angle <= delts) || (delts0 > Angle && Angle >= delts))
						at=AspectTime.WasBefore;
				if((delts1 <= Angle && Angle < delts) || (delts1 >= Angle && Angle > delts))
						at=AspectTime.WillBe;
				if(at == AspectTime.Unknown)
					{
						double deltforstart = Math.Abs(Angle - delts0);
						double deltforend = Math.Abs(Angle - delts1);
						if(deltforstart > deltforend)
							at = AspectTime.WillBe;
						else
							at = AspectTime.WasBefore;
					}
				if(ShowAspects > 1)
				{
					if(ShowAspects == 2 && at == AspectTime.WasBefore)
						aim = false;
					if(ShowAspects == 3 && at == AspectTime.WillBe)
						aim = false;
				}
			}

			if (simpl && aim && InZnak)
			{
				int minzd = (int)Math.Abs(Math.Floor(angle1 / 30.0) - Math.Floor(angle2 / 30.0));
				aim = minzd == ZnakDelta || minzd == znakDelta2;
			}

			if (aim)
				return new AspectingParts(aim, delts, anglePlus, this,at);
			return aspectPart;
		}

		/// <summary>
		/// Only the first body moves: start1 and end1 are measured against the fixed angle2 with
		/// the caller's orb.
		/// </summary>
		public virtual AspectingParts IsAspectingStar(double angle1, double start1,double end1, double angle2, double orb)
		{
			double delts = Math.Abs(angle1 - angle2);
			double delts2 = 360.0 - delts;
			delts = Math.Min(delts, delts2);
			double anglePlus = Angle + orb;
			double angleMinus = Angle - orb;
			bool aim = delts < anglePlus && delts >= angleMinus;
			AspectTime at = AspectTime.Unknown;
			if(aim)
			{
				double delts0 = Math.Abs(start1 - angle2);
				double delts02 = 360.0 - delts0;
				delts0 = Math.Min(delts0, delts02);
				double delts1 = Math.Abs(end1 - angle2);
				double delts12 = 360.0 - delts1;
				delts1 = Math.Min(delts1, delts12);
				if((delts0 < Angle && Angle <= delts) || (delts0 > Angle && Angle >= delts))
						at=AspectTime.WasBefore;
				if((delts1 <= Angle && Angle < delts) || (delts1 >= Angle && Angle > delts))
						at=AspectTime.WillBe;
				if(at == AspectTime.Unknown)
					{
						double deltforstart = Math.Abs(Angle - delts0);
						double deltforend = Math.Abs(Angle - delts1);
						if(deltforstart > deltforend)
							at = AspectTime.WillBe;
						else
							at = AspectTime.WasBefore;
					}
				if(ShowAspects > 1)
				{
					if(ShowAspects == 2 && at == AspectTime.WasBefore)
						aim = false;
					if(ShowAspects == 3 && at == AspectTime.WillBe)
						aim = false;
				}
			}

			if (simpl && aim && InZnak)
			{
				int minzd = (int)Math.Abs(Math.Floor(angle1 / 30.0) - Math.Floor(angle2 / 30.0));
				aim = minzd == ZnakDelta || minzd == znakDelta2;
			}

			if (aim)
				return new AspectingParts(aim, delts, anglePlus, this,at);
			return aspectPart;
		}

		/// <summary>
		/// Shared "no result" instances returned by the search methods when nothing matches.
		/// </summary>
		protected static AspectingParts aspectPart = new AspectingParts(false, 0, 0, null, AspectTime.Unknown);
		protected static AspectDeltaOrb aspectDeltaOrb = new AspectDeltaOrb(false);
		protected static AspectDelta aspectDelta = new AspectDelta(false, 0);

		/// <summary>
		/// Detects that the separation crosses Angle between two moments and returns how far along
		/// the step the crossing lies, by linear interpolation. For example, with Angle 90 and
		/// separations 92 and 88, the result is 2/4 = 0.5. The two separations lie on opposite
		/// sides of Angle, so the divisor is never zero here.
		/// </summary>
		public virtual AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
		{
			double delts0 = Math.Abs(angle11 - angle12);
			double delts1 = Math.Abs(angle21 - angle22);
			double delts02 = 360.0 - delts0;
			double delts12 = 360.0 - delts1;
			delts0 = Math.Min(delts0, delts02);
			delts1 = Math.Min(delts1, delts12);
			if ((delts0 > Angle && delts1 <= Angle) || (delts0 <= Angle && delts1 > Angle))
			{
				double delt1 = Math.Abs(Angle - delts0);
				double delt2 = Math.Abs(delts0 - delts1);
				double chast = delt1 / delt2;
				return new AspectDelta(true, chast);
			}
			return aspectDelta;
		}

		/// <summary>
		/// Walks consecutive ephemeris entries and checks whether the pair's separation crosses
		/// either window edge. The crossing time is eph1's date plus or minus the fraction × 1440
		/// minutes, according to the direction of the dates. For example, with angleMinus 82 and
		/// separations 80 then 84, the fraction is 0.5, giving 720 minutes. The first crossing
		/// creates the result, and later ones overwrite Date2.
		/// </summary>
		public virtual AspectDeltaOrb IsAspectingByOrb(IEnumerable<Ephemerides> list, SkyInstance inst1, SkyInstance inst2)
		{
			AspectDeltaOrb adr = aspectDeltaOrb;
			Ephemerides eph1 = list.FirstOrDefault();
			IEnumerable<Ephemerides> list2 = list.Skip(1);
			int count = 0;
			foreach(Ephemerides eph2 in list2)
			{
				count++;
				float ang11 = inst1.PropertyFunc(eph1);
				float ang21 = inst2.PropertyFunc(eph1);

				float ang12 = inst1.PropertyFunc(eph2);
				float ang22 = inst2.PropertyFunc(eph2);

				float delts0 = (float)Math.Abs(ang11 - ang21);
				float delts1 = (float)Math.Abs(ang12 - ang22);
				float delts02 = 360.0f - delts0;
				float delts12 = 360.0f - delts1;
				delts0 = Math.Min(delts0, delts02);
				delts1 = Math.Min(delts1, delts12);
				double anglePlus = GetAnglePlus(inst1.PlanetEnum, inst2.PlanetEnum);
				double angleMinus = GetAngleMinus(inst1.PlanetEnum, inst2.PlanetEnum);
				if ((delts0 > angleMinus && delts1 <= angleMinus) || (delts0 <= angleMinus && delts1 > angleMinus))
				{
					double delt1 = Math.Abs(angleMinus - delts0);
					double delt2 = Math.Abs(delts0 - delts1);
					double chast = delt1/delt2;
					DateTime dd = eph1.DateId < eph2.DateId ? eph1.DateId.AddMinutes(1440.0*chast): eph1.DateId.AddMinutes(-1440.0*chast);
					if(adr.IsOk)
						adr.Date2 = dd;
					else
						adr = new AspectDeltaOrb(dd);
				}
				if ((delts0 > anglePlus && delts1 <= anglePlus) || (delts0 <= anglePlus && delts1 > anglePlus))
				{
				double delt1 = Math.Abs(anglePlus - delts0);
				double delt2 = Math.Abs(delts0 - delts1);
				double	chast = delt1/delt2;
					DateTime dd = eph1.DateId < eph2.DateId ? eph1.DateId.AddMinutes(1440.0*chast): eph1.DateId.AddMinutes(-1440.0*chast);
					if(adr.IsOk)
						adr.Date2 = dd;
					else
						adr = new AspectDeltaOrb(dd);
				}
				// A crossing found on the first step does not return at once. The next step is
				// still scanned and may supply Date2 before the method returns.
				if(adr.IsOk && count>1)
				{
					return adr;
				}
				eph1 = eph2;
			}
			return adr;
		}

		/// <summary>
		/// Same walk as IsAspectingByOrb, but a single body moves against a fixed longitude value,
		/// and the window comes from the second orbis set.
		/// </summary>
		public virtual AspectDeltaOrb IsAspectingByOrb2(IEnumerable<Ephemerides> list, SkyInstance inst,Planet pl,float value)
		{
			AspectDeltaOrb adr = aspectDeltaOrb;
			Ephemerides eph1 = list.FirstOrDefault();
			IEnumerable<Ephemerides> list2 = list.Skip(1); int count = 0;
			foreach (Ephemerides eph2 in list2)
			{
				count++;
				float ang11 = inst.PropertyFunc(eph1);

				float ang12 = inst.PropertyFunc(eph2);

				float delts0 =(float)Math.Abs(value - ang11);
				float delts1 =(float)Math.Abs(value - ang12);
				float delts02 = 360.0f - delts0;
				float delts12 = 360.0f - delts1;
				delts0 = Math.Min(delts0, delts02);
				delts1 = Math.Min(delts1, delts12);
				double anglePlus = GetAnglePlus2(inst.PlanetEnum, pl);
				double angleMinus = GetAngleMinus2(inst.PlanetEnum, pl);
				if ((delts0 > angleMinus && delts1 <= angleMinus) || (delts0 <= angleMinus && delts1 > angleMinus))
				{
					double delt1 = Math.Abs(angleMinus - delts0);
					double delt2 = Math.Abs(delts0 - delts1);
					double chast = delt1/delt2;
					DateTime dd = eph1.DateId < eph2.DateId ? eph1.DateId.AddMinutes(1440.0*chast): eph1.DateId.AddMinutes(-1440.0*chast);
					if(adr.IsOk)
						adr.Date2 = dd;
					else
						adr = new AspectDeltaOrb(dd);
				}
				if ((delts0 > anglePlus && delts1 <= anglePlus) || (delts0 <= anglePlus && delts1 > anglePlus))
				{
				double delt1 = Math.Abs(anglePlus - delts0);
				double delt2 = Math.Abs(delts0 - delts1);
				double	chast = delt1/delt2;
					DateTime dd = eph1.DateId < eph2.DateId ? eph1.DateId.AddMinutes(1440.0*chast): eph1.DateId.AddMinutes(-1440.0*chast);
					if(adr.IsOk)
						adr.Date2 = dd;
					else
						adr = new AspectDeltaOrb(dd);
				}
				if(adr.IsOk && count>1)
				{
					return adr;
				}
				eph1 = eph2;
			}
			return adr;
		}

		/// <summary>
		/// Text label for aspects drawn without an image dictionary, such as "Q" or "BQ". It is
		/// null for the others.
		/// </summary>
		public string Symvol { get; private set; }
		public string NameAngle { get; private set; }
		public string NameFull { get; private set; }

		/// <summary>
		/// Protected and reads no settings, so every field stays at its default unless the subclass
		/// fills it.
		/// </summary>
		protected Aspect()
		{
			
		}

		/// <summary>
		/// The order of these entries sets the search and drawing order and the nine aspects used
		/// by ListAspectBindhu.
		/// </summary>
		static Aspect()
		{
			listAspect.Add(new Aspect0(AspectType.Asp0, 2131296289, 0, 18, ImgResWrap.Asp0, null));
			listAspect.Add(new Aspect180(AspectType.Asp180, 2131296298, 180, 18, ImgResWrap.Asp180, null));
			listAspect.Add(new Aspect(AspectType.Asp90, 2131296308, 90, 10, ImgResWrap.Asp90));
			listAspect.Add(new Aspect(AspectType.Asp60, 2131296305, 60, 10, ImgResWrap.Asp60));
			listAspect.Add(new Aspect(AspectType.Asp120, 2131296293, 120, 12, ImgResWrap.Asp120));
			listAspect.Add(new Aspect(AspectType.Asp30, 2131296300, 30, 6, ImgResWrap.Asp30));
			listAspect.Add(new Aspect(AspectType.Asp150, 2131296296, 150, 8, ImgResWrap.Asp150));
			listAspect.Add(new Aspect(AspectType.Asp45, 2131296303, 45, 6, ImgResWrap.Asp45));
			listAspect.Add(new Aspect(AspectType.Asp135, 2131296294, 135, 8, ImgResWrap.Asp135));
			listAspect.Add(new Aspect(AspectType.Asp72, 2131296306, 72, 4, null, "Q"));
			listAspect.Add(new Aspect(AspectType.Asp144, 2131296295, 144, 4, null, "BQ"));
			listAspect.Add(new Aspect(AspectType.Asp108, 2131296292, 108, 4, null, "TD"));
			listAspect.Add(new Aspect(AspectType.Asp36, 2131296301, 36, 4, null, "Q/2"));
			listAspect.Add(new Aspect(AspectType.Asp40, 2131296302, 40, 4, null, "N"));
			listAspect.Add(new Aspect(AspectType.Asp80, 2131296307, 80, 4, null, "BN"));
			listAspect.Add(new Aspect(AspectType.Asp100, 2131296290, 100, 4, null, "S"));
			listAspect.Add(new Aspect(AspectType.Asp160, 2131296297, 160, 4, null, "QN"));
			listAspect.Add(new Aspect(AspectType.Asp20, 2131296299, 20, 4, null, "N/2"));
			listAspect.Add(new Aspect(AspectType.Asp51, 2131296304, 51.42857, 4, null, "Sp"));
			listAspect.Add(new Aspect(AspectType.Asp102, 2131296291, 102.857, 4, null, "BSp"));
			listAspect.Add(new AspectAntis(AspectType.Antis, 2131296268, 90, 4, null, "A"));
			listAspect.Add(new AspectAntis(AspectType.ContrAntis, 2131296371, 0, 4, null, "CA"));

			// The settings keys "Plus", "Minus" and "Term" feed ShowAspects, HideAspectAfter and
			// FatAspects. The derived multipliers are computed straight after.
			AspectsBetween = System.Convert.ToInt32(SettingsDataContext.Sdc["AspectsBetween"]);
			ShowAspects = System.Convert.ToInt32(SettingsDataContext.Sdc["Plus"]);
			HideAspectAfter = System.Convert.ToInt32(SettingsDataContext.Sdc["Minus"]);
			SetHideAspAftValue();
			FatAspects = System.Convert.ToInt32(SettingsDataContext.Sdc["Term"]);
			SetFatAspValue();
			InZnak = System.Convert.ToBoolean(SettingsDataContext.Sdc["InZnak"]);

			// The ten keys cover every unordered pair of distinct groups 0–4, so GetMoreValue
			// finds an entry for any two different groups in that range.
			compairDict.Add(21, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup21"]));
			compairDict.Add(31, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup31"]));
			compairDict.Add(41, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup41"]));
			compairDict.Add(10, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup10"]));
			compairDict.Add(32, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup32"]));
			compairDict.Add(42, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup42"]));
			compairDict.Add(20, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup20"]));
			compairDict.Add(43, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup43"]));
			compairDict.Add(30, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup30"]));
			compairDict.Add(40, System.Convert.ToInt32(SettingsDataContext.Sdc["AspOrbGroup40"]));
		}

		/// <summary>
		/// Builds each settings key from its base plus TypeName and loads the matching width, then
		/// caches Angle ± width. The paint gets its stroke style, its color from the color index,
		/// and a dash when the stored activity is above 1.
		/// </summary>
		protected Aspect(AspectType type, int resName, double angle, double maxOrbis, Dictionary<int, int> dict = null, string symvol = null)
		{
			Type = type;
			TypeName = type.ToString();
			ResName = resName;
			Angle = angle;
				NameFull = Application.Context.GetString(resName);
				NameAngle = NameFull + " - "+Angle.ToString();
			angle180 = 360.0 - angle;
			// Examples: 0 gives 0 and 12, 180 gives 6 and 6, and 150 gives 5 and 7.
			ZnakDelta = (int)Math.Floor(Angle/30.0);
			znakDelta2 = 12 - ZnakDelta;
			anglePlus1 = Angle + 1;
			angleMinus1 = Angle - 1;
			simpl = (int)type < 5 || type == AspectType.Asp30 || type == AspectType.Asp150;
				orbisKey += TypeName;
				delt = Math.Round((float)SettingsDataContext.Sdc[orbisKey], 1);
				anglePlusAl = Angle + delt;
				angleMinusAl = Angle - delt;

				PaintInst = new Paint();
				PaintInst.SetStyle(Android.Graphics.Paint.Style.Stroke);

			resDict = dict;
			color+=type.ToString();
				idColor =(int)SettingsDataContext.Sdc[color];
				colorSetting = ColorAspect.ListColorAspect[idColor];

				PaintInst.Color = colorSetting.ColorAsp;
			if (resDict != null)
			{
				ResourceId = resDict[idColor];
			}
				active = System.Convert.ToInt32(SettingsDataContext.Sdc[TypeName]);
		Symvol = symvol;
		MaxOrbis = maxOrbis;
			if (active > 1)
				PaintInst.SetPathEffect(dpef);
				orbisKey2 += TypeName;
				delt2 = Math.Round((float)SettingsDataContext.Sdc[orbisKey2], 1);
				anglePlusAl2 = Angle + delt2;
				angleMinusAl2 = Angle - delt2;

				orbisSvKey += TypeName;
				deltSv = Math.Round((float)SettingsDataContext.Sdc[orbisSvKey], 1);
				anglePlusSv = Angle + deltSv;
				angleMinusSv = Angle - deltSv;

				orbisSvKey2 += TypeName;
				deltSv2 = Math.Round((float)SettingsDataContext.Sdc[orbisSvKey2], 1);
				anglePlusSv2 = Angle + deltSv2;
				angleMinusSv2 = Angle - deltSv2;

				orbisMsKey += TypeName;
				deltMs = Math.Round((float)SettingsDataContext.Sdc[orbisMsKey], 1);
				anglePlusMs = Angle + deltMs;
				angleMinusMs = Angle - deltMs;

				orbisMsKey2 += TypeName;
				deltMs2 = Math.Round((float)SettingsDataContext.Sdc[orbisMsKey2], 1);
				anglePlusMs2 = Angle + deltMs2;
				angleMinusMs2 = Angle - deltMs2;

				orbisNpKey += TypeName;
				deltNp = Math.Round((float)SettingsDataContext.Sdc[orbisNpKey], 1);
				anglePlusNp = Angle + deltNp;
				angleMinusNp = Angle - deltNp;

				orbisNpKey2 += TypeName;
				deltNp2 = Math.Round((float)SettingsDataContext.Sdc[orbisNpKey2], 1);
				anglePlusNp2 = Angle + deltNp2;
				angleMinusNp2 = Angle - deltNp2;

				orbisFrKey += TypeName;
				deltFr = Math.Round((float)SettingsDataContext.Sdc[orbisFrKey], 1);
				anglePlusFr = Angle + deltFr;
				angleMinusFr = Angle - deltFr;

				orbisFrKey2 += TypeName;
				deltFr2 = Math.Round((float)SettingsDataContext.Sdc[orbisFrKey2], 1);
				anglePlusFr2 = Angle + deltFr2;
				angleMinusFr2 = Angle - deltFr2;
		}

		/// <summary>
		/// Points the second-set keys at chart-specific names, for example "Orbis3Asp90" for n=3.
		/// If the key exists, it loads the stored widths. Otherwise it seeds the new keys with the
		/// current widths, so later steps persist under them. Only the Orbis key is checked for the
		/// Al/Sv pair, and only the OrbisMs key for the Ms/Np/Fr trio. With n=2 the names equal the
		/// constructor's defaults.
		/// </summary>
		public void SetOrbisByChart(int n)
		{
			orbisKey2 = "Orbis" + n.ToString() + TypeName;
			orbisSvKey2 = "OrbisSv" + n.ToString() + TypeName;
			if (SettingsDataContext.Prefs.All.ContainsKey(orbisKey2))
			{
				delt2 = Math.Round((float)SettingsDataContext.Sdc[orbisKey2], 1);
				anglePlusAl2 = Angle + delt2;
				angleMinusAl2 = Angle - delt2;
				deltSv2 = Math.Round((float)SettingsDataContext.Sdc[orbisSvKey2], 1);
				anglePlusSv2 = Angle + deltSv2;
				angleMinusSv2 = Angle - deltSv2;
			}
			else
			{
				ISharedPreferencesEditor editor = SettingsDataContext.Prefs.Edit();
				editor.PutFloat(orbisKey2, (float)delt2);
				editor.PutFloat(orbisSvKey2, (float)deltSv2);
				editor.Commit();
			}
			orbisMsKey2 = "OrbisMs" + n.ToString() + TypeName;
			orbisNpKey2 = "OrbisNp" + n.ToString() + TypeName;
			orbisFrKey2 = "OrbisFr" + n.ToString() + TypeName;
			if (SettingsDataContext.Prefs.All.ContainsKey(orbisMsKey2))
			{
				deltMs2 = Math.Round((float)SettingsDataContext.Sdc[orbisMsKey2], 1);
				anglePlusMs2 = Angle + deltMs2;
				angleMinusMs2 = Angle - deltMs2;
				deltNp2 = Math.Round((float)SettingsDataContext.Sdc[orbisNpKey2], 1);
				anglePlusNp2 = Angle + deltNp2;
				angleMinusNp2 = Angle - deltNp2;
				deltFr2 = Math.Round((float)SettingsDataContext.Sdc[orbisFrKey2], 1);
				anglePlusFr2 = Angle + deltFr2;
				angleMinusFr2 = Angle - deltFr2;
			}
			else
			{
				ISharedPreferencesEditor editor = SettingsDataContext.Prefs.Edit();
				editor.PutFloat(orbisMsKey2, (float)deltMs2);
				editor.PutFloat(orbisNpKey2, (float)deltNp2);
				editor.PutFloat(orbisFrKey2, (float)deltFr2);
				editor.Commit();
			}
		}

		Bitmap bm = null;

		/// <summary>
		/// fromOvna 0 rotates both ends by asc. fromOvna 1 uses the raw values. Above 1, it
		/// subtracts 30·(fromOvna−1) degrees, for example 60 for fromOvna 3. When IsAscDangerous is
		/// set, the second end is fixed at angle 0.
		/// </summary>
		public virtual void DrawAspect(Canvas canvas, AspectInfo aspInfo, int fromOvna, double asc, float centerX, float centerY,float aspectRadius, bool dash = false)
		{
			double start, end;

			if (fromOvna > 0)
			{
				if (fromOvna > 1)
				{
					int korr = 30 * (fromOvna - 1);
					start = aspInfo.ValueInstance1 - korr;
					end = aspInfo.ValueInstance2 - korr;
				}
				else
				{
					start = aspInfo.ValueInstance1;
					end = aspInfo.ValueInstance2;
				}
			}
			else
			{
				start = aspInfo.ValueInstance1 - asc;
				if (aspInfo.IsAscDangerous)
					end = 0;
				else
					end = aspInfo.ValueInstance2 - asc;
			}
				// zm is the wheel's direction (1 clockwise, -1 counter-clockwise). It turns both the
				// angle and the radius, as for the planets in ZodiacCircleView.
				double grad1 = start * toPi * ZodiacCircleView.zm;
				double grad2 = end * toPi * ZodiacCircleView.zm;

				float x = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(grad1);
				float y = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(grad1);
				float x2 = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(grad2);
				float y2 = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(grad2);

			// Strength highlighting applies only when FatAspects is above 1. A match doubles the
			// stroke width.
			bool fat = FatAspects > 1 && aspInfo.AspectPart.IsPart(fatAspValue);
			PaintInst.StrokeWidth = fat? 2 * StaticAstroData.Thickness: StaticAstroData.Thickness;
			// A separating aspect (WasBefore) is drawn dashed only when ShowAspects is 1. The dash
			// is added and removed around the draw when active is below 2, so the stored style of
			// the paint stays unchanged.
			bool dshh = dash || (aspInfo.AspectPart.AspTime == AspectTime.WasBefore && ShowAspects == 1);
				if (dshh || active>1)
				{
					if (active < 2)
						PaintInst.SetPathEffect(dpef);
					Path dashP = new Path();
					dashP.MoveTo(x, y);
					dashP.LineTo(x2, y2);
					canvas.DrawPath(dashP, PaintInst);
					if (active < 2)
						PaintInst.SetPathEffect(null);
				}
				else
					canvas.DrawLine(x, y, x2, y2, PaintInst);

			// Draws the symbol at the line's midpoint, scaled to half of Size and centred. For
			// example, with Size 40 the image is 20 px and is offset by 10. The scaled copy is
			// disposed after each draw, while the decoded original stays cached.
			if (ResourceId > 0 && Type != AspectType.Asp180)
			{
				int AsHalf = StaticAstroData.Size/2;
				float AsPer = AsHalf/2f;
				Bitmap bitmap = Bitmap.CreateScaledBitmap(GetBitmap(),AsHalf,AsHalf,false);
				canvas.DrawBitmap(bitmap, (x + x2) / 2 - AsPer, (y + y2) / 2 - AsPer, null);
				bitmap.Dispose();
			}

			// Records the screen endpoints back into aspInfo.
			if (aspInfo != null)
			{
				aspInfo.X1 = x;
				aspInfo.Y1 = y;
				aspInfo.X2 = x2;
				aspInfo.Y2 = y2;
			}
		}

		/// <summary>
		/// Decodes the image once and keeps it until ResourceId changes, for example after IdColor
		/// picks another entry from resDict. The previous bitmap is disposed before the new one is
		/// decoded.
		/// </summary>
		public Bitmap GetBitmap()
		{
			if (bm==null||ResourceId != curResId)
			{
				curResId = ResourceId;
				if(bm!=null)
					bm.Dispose();
				bm =
					BitmapFactory.DecodeResource(Application.Context.Resources, ResourceId);
			}
			return bm;
		}
	}
}
