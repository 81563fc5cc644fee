/*
 * Dated row for a body entering a sign, adding the body icon, a sign symbol and a ZodMove text.
 * The first constructor gives the signed arc from the body's current degree to the sign boundary.
 * The second constructor formats a given degree as a zodiac position, prefixed by R or D according
 * to the retrograde flag.
 */
using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	public class IntegresInstDate : IntegresDate
	{
		private SkyInstanceNameValue skyInst;
		private Zodiac curZod;

		private static string Retro = " R ";
		private static string Direct = " D ";

		public int SkyInstImg
		{
			get
			{
				return skyInst.Instance.GetResourceId();
			}
		}

		public IntegresInstDate(SkyInstanceNameValue inst, Zodiac zod0, Zodiac zod, DateTime date, 
			IEnumerable<TimeZoneValues> timeZones, bool retrograde = false) : 
				base(inst.Instance, zod, date, timeZones, retrograde)
		{
			skyInst = inst;
			curZod = zod0;
			// Moving backwards, a body enters a sign through its far edge, so the boundary is
			// Angle + 30. For Pisces that would reach the full circle, so 0 is used instead.
			int angle = retrograde ? zod.Angle + 30 : zod.Angle;
			if (retrograde && zod.Zodiak == Zod.Psc)
			{
				angle = 0;
			}

			// The arc is folded to at most 180 degrees and signed by whether the date lies before
			// DateEphGmt.
			double v = Math.Abs(inst.Value - angle);
			if (v > 180)
			{
				v = 360 - v;
			}

			if (DateCicle < DateEphGmt)
			{
				ZodMove = " -" + StaticAstroData.ToDegreeMinute(v);
			}
			else
			{
				ZodMove = " +" + StaticAstroData.ToDegreeMinute(v);
			}
		}

		public IntegresInstDate(SkyInstanceNameValue inst, double val, DateTime date,
			IEnumerable<TimeZoneValues> timeZones, bool retrograde = false) : 
				base(inst.Instance, date, timeZones, retrograde)
		{
			skyInst = inst;
			InfoResult ir = StaticAstroData.ToDegreeMinuteZod(val);
			curZod = zodiac = ir.Zod;

			if (isRetrograde)
			{
				ZodMove = Retro + ir.Value;
			}
			else
			{
				ZodMove = Direct + ir.Value;
			}
		}

		public string ZodMove { get; private set; }

		public int ZodSymvol0
		{
			get
			{
				return curZod.ResourceId;
			}
		}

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
	}
}
