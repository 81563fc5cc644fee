using System.Collections.Generic;
using Android.App;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Numbers shown with two digits, such as minutes: 5 shows as 05.
	/// </summary>
	public class Numeric00Adapter : NumericAdapter
	{
		public Numeric00Adapter(Activity context, List<int> list) : base(context, list) { }

		protected override string Format(int value)
		{
			return value.ToString("00");
		}
	}
}
