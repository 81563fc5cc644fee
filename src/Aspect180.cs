using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Opposition. Like the conjunction its target lies at the end of the folded range, so the
	/// exact moment is found the same way, with Angle 180.
	/// </summary>
	public class Aspect180 : Aspect0
	{
		public Aspect180(AspectType type, int resName, double angle, double maxOrbis,
			Dictionary<int, int> dict = null, string symvol = null)
			: base(type, resName, angle, maxOrbis, dict, symvol) { }

		/// <summary>
		/// True when value stands opposite the midpoint.
		/// </summary>
		public static new bool IsAspectToModpoint(double midpoint, double value)
		{
			return Aspect0.IsAspectToModpoint(midpoint + 180, value);
		}
	}
}
