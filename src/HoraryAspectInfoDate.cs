/*
 * Records a horary aspect at a given moment: both bodies' degrees at that moment and a signed orb
 * path. The orb path is the larger of the two bodies' arcs between their current Value and their
 * degree at the aspect.
 */
using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	public class HoraryAspectInfoDate : CicleDate
	{
		private double orbPath;

		public HoraryAspectInfoDate(DateTime dtAsp, float value1, float value2, Aspect asp, 
			SkyInstanceNameValue inst1, SkyInstanceNameValue inst2, IEnumerable<TimeZoneValues> timeZones) : 
			base(dtAsp, timeZones)
		{
			Inst1 = inst1;
			Inst2 = inst2;
			AspectInst = asp;

			ValueZod1 = StaticAstroData.ToDegreeMinuteZod(value1);
			ValueZod2 = StaticAstroData.ToDegreeMinuteZod(value2);

			// Takes the shortest arc on the circle by folding any difference over 180. For
			// example, 350 and 10 give 340, which becomes 20.
			double d1 = Math.Abs(inst1.Value - value1);
			if (d1 > 180)
			{
				d1 = 360 - d1;
			}

			double d2 = Math.Abs(inst2.Value - value2);
			if (d2 > 180)
			{
				d2 = 360 - d2;
			}

			if (d1 > d2)
			{
				orbPath = d1;
			}
			else
			{
				orbPath = d2;
			}

			// The minus sign is used when the aspect moment lies before the shared DateEphGmt.
			// Equal or later moments get a plus sign.
			if (DateCicle < DateEphGmt)
			{
				OrbPath = "-" + StaticAstroData.ToDegreeMinute(orbPath);
			}
			else
			{
				OrbPath = "+" + StaticAstroData.ToDegreeMinute(orbPath);
			}
		}

		public InfoResult ValueZod1 { get; private set; }

		public InfoResult ValueZod2 { get; private set; }

		public string OrbPath { get; private set; }

		public SkyInstanceNameValue Inst1 { get; private set; }

		public SkyInstanceNameValue Inst2 { get; private set; }

		public Aspect AspectInst { get; private set; }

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
