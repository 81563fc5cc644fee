using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Conjunction. Its target separation lies at the end of the folded 0..180 range, where the
	/// separation only touches the target, so the exact moment is found on the signed difference.
	/// </summary>
	public class Aspect0 : Aspect
	{
		/// <summary>
		/// Tolerance in degrees for a body standing on a midpoint.
		/// </summary>
		protected const double ModpointOrb = 1.5;

		public Aspect0(AspectType type, int resName, double angle, double maxOrbis,
			Dictionary<int, int> dict = null, string symvol = null)
			: base(type, resName, angle, maxOrbis, dict, symvol) { }

		/// <summary>
		/// The exact aspect lies where the difference first body - second body - Angle, folded to
		/// ±180, changes sign. A change of sign across ±180 is the far side and does not count.
		/// </summary>
		public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
		{
			double d0 = StaticAstroData.ToDelta360((float)(angle11 - angle12 - Angle));
			double d1 = StaticAstroData.ToDelta360((float)(angle21 - angle22 - Angle));
			if (((d0 > 0 && d1 <= 0) || (d0 <= 0 && d1 > 0)) && Math.Abs(d0 - d1) < 180)
			{
				return new AspectDelta(true, d0 / (d0 - d1));
			}
			return aspectDelta;
		}

		/// <summary>
		/// True when value stands on the midpoint.
		/// </summary>
		public static bool IsAspectToModpoint(double midpoint, double value)
		{
			return Math.Abs(StaticAstroData.ToDelta360((float)(value - midpoint))) <= ModpointOrb;
		}
	}
}
