/*
 * Represents one row of a planetary-hour list: either a numbered hour with its start time and body
 * name, or a date heading built from a localized template.
 */
using System.Linq;

namespace AstrologicalChartsPro
{
	public class PlanetClockLine
	{
		public string Number { get; private set; }
		public System.DateTime DateTimeValue { get; set; }
		public string Time { get; private set; }
		string planet;
		public string Planet { get { return planet; } }
		public PlanetClockLine(int n, System.DateTime dt, Planet pl)
		{
			Number = n.ToString();
			DateTimeValue = dt;
			Time = StaticAstroData.ToStringOptimal(DateTimeValue);
			var s = SkyInstance.ListSkyInst.FirstOrDefault(p => p.PlanetEnum == pl);
			// If no SkyInstance has that enum value, Planet stays null.
			if (s != null)
			{
				planet = s.SkyInstanceName;
			}
		}
		public PlanetClockLine(System.DateTime dt, int day, int month)
		{
			DateTimeValue = dt;

			var s = Android.App.Application.Context.GetString(Resource.String.date_time);
				// Number and Planet stay null for heading rows.
				Time = s.Replace("DD", day.ToString()).Replace("MM", month.ToString()); ;
		}
	}
}
