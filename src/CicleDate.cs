/*
 * Builds a dated chart row from a GMT moment. The constructor works out a GMT offset, either from
 * the device's local zone or from a time-zone list, and stores the moment shifted by that offset
 * in DateCicleLocal. The display properties format that local time and the offset on first read
 * and cache the text in protected fields, which subclasses reuse. DateEphGmt is one static moment
 * shared by all rows, and subclasses compare their own date against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;


namespace AstrologicalChartsPro
{
	public class CicleDate : DateTitle
	{
		protected string gmtShow;
		protected string dateShow;
		protected bool isRetrograde;

		// if (timeZones == null), then universal GMT

		public CicleDate()
		{
		}

		public static DateTime DateEphGmt { get; set; }

		/// <summary>
		/// With a zone list, the date is first shifted by CurrentGmt so it can be compared with
		/// DateTimeSince. The last entry not after that time supplies the offset, and CurrentGmt is
		/// used when no entry qualifies.
		/// </summary>
		public CicleDate(DateTime date, IEnumerable<TimeZoneValues> timeZones, bool retrograde = false)
		{
			DateCicle = date;
			isRetrograde = retrograde;

			if (timeZones == null)
			{
				DateTime dt = date.ToLocalTime();
				GmtValue = StaticAstroData.GetGmtLocal(dt);
			}
			else
			{
				DateTime dt = date.AddHours(StaticAstroData.CurrentGmt);
				TimeZoneValues tv = timeZones.LastOrDefault(t => t.DateTimeSince <= dt);
				GmtValue = tv == null ? StaticAstroData.CurrentGmt : tv.GmtValue;
			}

			DateCicleLocal = date.AddHours(GmtValue);
		}

		protected static string Retrograde = "R";

		public string IsRetrograde
		{
			get
			{
				if (isRetrograde)
				{
					return Retrograde;
				}

				return string.Empty;
			}
		}

		virtual public string DateShow
		{
			get
			{
				if (string.IsNullOrEmpty(dateShow))
				{
					dateShow = DateCicleLocal.ToString();
				}

				return dateShow;
			}
		}

		public string GmtValueShow
		{
			get
			{
				if (string.IsNullOrEmpty(gmtShow))
				{
					gmtShow = StaticAstroData.ToStringGmt(GmtValue);
				}

				return gmtShow;
			}
		}

		public string SelectedLine
		{
			get
			{
				return DateShow + " " + GmtValueShow;
			}
		}
	}
}
