/*
 * Builds the rows and cells of aspect result lists and of the aspect grid. RowAspectInfo wraps one
 * aspect between a body and another body or a house. Its constructors use the chart-type setting,
 * and which side belongs to the second chart, to decide whether the row is countable and whether
 * it gets an interpretation id and title, which GetIdsList exposes. Exact dates are filled in
 * later, either from supplied dates by SetDateWork and SetPeriodDateWork or computed on demand by
 * GetDateWork, and are kept in dateWork. CellAspectTable turns a body, house or body pair into one
 * grid cell, and RowAspectTable collects cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class RowAspectInfo : IGetIdsList
	{
		private AspectingParts aspectPart;
		private SkyInstanceNameValue instance1;
		private SkyInstanceNameValue instance2;

		private double orb;
		private string dateWork;
		private string periodDateWork;

		public AspectingParts AspectPart
		{
			get
			{
				return aspectPart;
			}
		}

		public SkyInstanceNameValue Instance1
		{
			get
			{
				return instance1;
			}
		}

		public SkyInstanceNameValue Instance2
		{
			get
			{
				return instance2;
			}
		}

		public double Orb
		{
			get
			{
				return orb;
			}
		}

		public RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1, SkyInstanceNameValue inst2) 
			: this (aspPart, inst1)
		{
			instance2 = inst2;

			ResObject2 = inst2.ResId;
			NameObject2 = inst2.Instance.SkyInstanceNameEnum;

			// A row counts only when its aspect time is known. Beyond that, && binds tighter than
			// ||: a row counts when ChartTypes is below 2, or when exactly one side comes from the
			// second chart and ChartTypes is 11 or 12.
			IsCountable =
				aspPart.AspTime != AspectTime.Unknown &&
				(StaticAstroData.ChartTypes < 2 || inst1.IsSecond != inst2.IsSecond &&
				(StaticAstroData.ChartTypes == 11 || StaticAstroData.ChartTypes == 12));

			IsTransitTransit = !inst1.IsSecond && !inst2.IsSecond;

			if (IsTransitTransit)
			{
				if (StaticAstroData.IsDualChart014)
				{
					AllowInterp = true;

					SkyInstance skyInst1;
					SkyInstance skyInst2;

					// Ordering by PlanetEnum makes IdAsp the same whichever way round the pair was
					// passed.
					if (inst1.Instance.PlanetEnum < inst2.Instance.PlanetEnum)
					{
						skyInst1 = inst1.Instance;
						skyInst2 = inst2.Instance;
					}
					else
					{
						skyInst1 = inst2.Instance;
						skyInst2 = inst1.Instance;
					}

					IdAsp = skyInst1.SkyInstanceNameEnum + "." + aspPart.AspectWork.Type + "." + skyInst2.SkyInstanceNameEnum;

					TitleAsp = string.Format("{0} {1} - {2}", aspPart.AspectWork.NameFull, skyInst1.SkyInstanceName, skyInst2.SkyInstanceName);
				}
			}
			else
			{
				if (StaticAstroData.ChartTypes == 1)
				{
					AllowInterp = true;

					SkyInstance skyInst1;
					SkyInstance skyInst2;

					// In chart type 1 the second-chart body is named first as the working body and
					// the other as natal.
					if (inst1.IsSecond)
					{
						skyInst1 = inst1.Instance;
						skyInst2 = inst2.Instance;
					}
					else
					{
						skyInst1 = inst2.Instance;
						skyInst2 = inst1.Instance;
					}

					IdAsp = skyInst1.SkyInstanceNameEnum + "." + aspPart.AspectWork.Type + "." + skyInst2.SkyInstanceNameEnum;

					TitleAsp = string.Format("{0} {1} {2} - {3} {4}", aspPart.AspectWork.NameFull, Application.Context.GetString(Resource.String.workToValue), skyInst1.SkyInstanceName, Application.Context.GetString(Resource.String.natalTo), skyInst2.SkyInstanceName);
				}

				if (StaticAstroData.ChartTypes == 2)
				{
					AllowInterp = true;

					SkyInstance skyInst1;
					SkyInstance skyInst2;

					if (inst1.Instance.PlanetEnum <= inst2.Instance.PlanetEnum)
					{
						skyInst1 = inst1.Instance;
						skyInst2 = inst2.Instance;
					}
					else
					{
						skyInst1 = inst2.Instance;
						skyInst2 = inst1.Instance;
					}

					IdAsp = skyInst1.SkyInstanceNameEnum + "." + aspPart.AspectWork.Type + "." + skyInst2.SkyInstanceNameEnum;

					// This title keeps the argument order, while IdAsp uses the sorted order.
					TitleAsp = string.Format("{0} {1} {2} - {3}", Application.Context.GetString(Resource.String.relocatedChart), aspPart.AspectWork.NameFull, inst1.Instance.SkyInstanceName, inst2.Instance.SkyInstanceName);
				}
			}
		}

		public double HouseValue { get; private set; }

		public bool HouseSecond { get; private set; }

		// House - Work
		public RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1, House house, double value, bool houseSecond = false) : this (aspPart, inst1)
		{
			// NameObject2 holds the house enum text. ResObject2 stays 0 and instance2 stays null,
			// and GetDateWork and TitleInterpretation use that null to tell house rows apart.
			NameObject2 = house.ToString();
			HouseValue = value;

			IsTransitTransit = !inst1.IsSecond && !houseSecond;

			// House aspects count only when the body comes from the second chart and ChartTypes is
			// 1, 11 or 12.
			IsCountable =
				aspPart.AspTime != AspectTime.Unknown &&
				inst1.IsSecond &&
				(StaticAstroData.ChartTypes == 1 || StaticAstroData.ChartTypes == 11 || StaticAstroData.ChartTypes == 12);

			// Only Asc, Mc and the enum's default value get interpretation ids. Any other house
			// leaves AllowInterp false.
			switch (house)
			{
			case House.Asc:
			case House.Mc:
			case default(House):

				if (IsTransitTransit)
				{
					if (StaticAstroData.IsDualChart014)
					{
						AllowInterp = true;

						IdAsp = inst1.Instance.SkyInstanceNameEnum + "." + aspPart.AspectWork.Type + "." + house;

						TitleAsp = string.Format("{0} {1} - {2}", 
							aspPart.AspectWork.NameFull, inst1.Instance.SkyInstanceName, house);
					}
				}
				else
				{
					if (StaticAstroData.ChartTypes == 1 && inst1.IsSecond)
					{
						AllowInterp = true;

						IdAsp = inst1.Instance.SkyInstanceNameEnum + "." + aspPart.AspectWork.Type + "." + house;

						TitleAsp = string.Format("{0} {1} {2} - {3} {4}", 
							aspPart.AspectWork.NameFull, 
							Application.Context.GetString(Resource.String.workToValue), inst1.Instance.SkyInstanceName, 
							Application.Context.GetString(Resource.String.natalTo), NameObject2);
					}

					if (StaticAstroData.ChartTypes == 2)
					{
						AllowInterp = true;

						IdAsp = inst1.Instance.SkyInstanceNameEnum + "." + aspPart.AspectWork.Type + "." + house;

						TitleAsp = string.Format("{0} {1} {2} - {3}", 
							Application.Context.GetString(Resource.String.relocatedChart), 
							aspPart.AspectWork.NameFull, inst1.Instance.SkyInstanceName, NameObject2);
					}
				}

				break;
			}

			HouseSecond = houseSecond;
		}

		// House natal 
		public RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1, HouseSetting inst2, double houseValue, bool houseSecond = false) : this (aspPart, inst1)
		{
			// Rows for natal house settings never set AllowInterp, so GetIdsList returns null for
			// them.
			NameObject2 = inst2.HomeNameShort;
			HouseValue = houseValue;

			IsTransitTransit = !inst1.IsSecond && !houseSecond;

			IsCountable =
				aspPart.AspTime != AspectTime.Unknown &&
				inst1.IsSecond &&
				(StaticAstroData.ChartTypes == 1 || StaticAstroData.ChartTypes == 11 || StaticAstroData.ChartTypes == 12);

			HouseSecond = houseSecond;
		}

		private RowAspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1)
		{
			instance1 = inst1;
			aspectPart = aspPart;

			ResObject1 = inst1.ResId;
			NameObject1 = inst1.Instance.SkyInstanceNameEnum;

			// Orb is the gap between the measured separation and the exact aspect angle. For
			// example, a separation of 87.5 for a 90 aspect gives 2.5.
			orb = Math.Abs(aspectPart.DeltaValue - aspectPart.AspectWork.Angle);
		}

		/// <summary>
		/// Returns null rather than an empty list when no interpretation applies. Transit-transit
		/// ids carry 0 and other ids carry the current chart type.
		/// </summary>
		public List<IdTitle> GetIdsList()
		{
			if (AllowInterp)
			{
				if (IsTransitTransit)
				{
					return new List<IdTitle> { new IdTitle(IdAsp, TitleAsp, 0) };
				}

				return new List<IdTitle> { new IdTitle(IdAsp, TitleAsp, StaticAstroData.ChartTypes) };
			}

			return null;
		}

		public string TitleAsp { get; private set; }

		public string IdAsp { get; private set; }

		public bool AllowInterp { get; private set; }

		public DateTime AspectGmtDate { get; private set; }

		/// <summary>
		/// Converts a GMT aspect date to a displayed local time. Without zones the device zone is
		/// used. Otherwise the base offset is CurrentGmt, or PeopleGmt when the first zone is the
		/// person's city zone, and it is replaced by the last zone entry in effect at the shifted
		/// time.
		/// </summary>
		public void SetDateWork(DateTime date, List<TimeZoneValues> timeZones)
		{
			AspectGmtDate = date;
			var dbNewZones = timeZones;
			double curGmt;
			if (dbNewZones == null)
			{
				DateTime dt = date.ToLocalTime();
				curGmt = StaticAstroData.GetGmtLocal(dt);
			}
			else
			{
				var zoneFirst = timeZones.FirstOrDefault();
				var city = StaticAstroData.PeopleCity;
				double currentGmt = StaticAstroData.CurrentGmt;
				if (zoneFirst != null && city != null && zoneFirst.TimeZoneId == city.TimeZoneId)
				{
					// zone == time zone was birthday
					currentGmt = StaticAstroData.PeopleGmt;
				}

				DateTime dtCurr = date.AddHours(currentGmt);
				TimeZoneValues tv = timeZones.LastOrDefault(t => t.DateTimeSince <= dtCurr);
				curGmt = tv == null ? currentGmt : tv.GmtValue;
			}

			// Once dateWork holds text, DateWork returns it instead of the mark-and-orb text, and
			// GetDateWork returns it without recomputing.
			dateWork = StaticAstroData.ToStringOptimal(date.AddHours(curGmt));
		}

		/// <summary>
		/// Shows the span between an aspect's two dates. The end is date1.Date2, or date2.Date1
		/// when Date2 is MinValue, and the two are swapped if they are reversed. Days are counted
		/// before any zone shift, to two decimals; for example, 36 hours gives 1.50.
		/// </summary>
		public void SetPeriodDateWork(AspectDeltaOrb date1, AspectDeltaOrb date2, 
										List<TimeZoneValues> timeZones)
		{
			var dt1 = date1.Date1;
			var dt2 = (date1.Date2 == DateTime.MinValue ? date2.Date1 : date1.Date2);
			if (dt1 > dt2)
			{
				dt1 = dt2;
				dt2 = date1.Date1;
			}

			string days = (dt2 - dt1).TotalDays.ToString("0.00");
			var dbNewZones = timeZones;
			double gmt1;
			double gmt2;
			if (dbNewZones == null)
			{
				// Without zones, each end is shifted by the device zone on its own.
				dt1 = dt1.ToLocalTime();
				dt2 = dt2.ToLocalTime();
			}
			else
			{
				var zoneFirst = timeZones.FirstOrDefault();
				var city = StaticAstroData.PeopleCity;
				double currentGmt = StaticAstroData.CurrentGmt;
				if (zoneFirst != null && city != null && zoneFirst.TimeZoneId == city.TimeZoneId)
				{
					// zone == time zone was birthday
					currentGmt = StaticAstroData.PeopleGmt;
				}

				// Each end gets the offset in effect at its own time, so a span that crosses a
				// zone change shows each end in its own offset.
				DateTime dtCurr = dt1.AddHours(currentGmt);
				DateTime dtCurr2 = dt2.AddHours(currentGmt);
				TimeZoneValues tv1 = timeZones.LastOrDefault(t => t.DateTimeSince <= dtCurr);
				TimeZoneValues tv2 = timeZones.LastOrDefault(t => t.DateTimeSince <= dtCurr2);
				gmt1 = tv1 == null ? currentGmt : tv1.GmtValue;
				gmt2 = tv2 == null ? currentGmt : tv2.GmtValue;

				dt1 = dt1.AddHours(gmt1);
				dt2 = dt2.AddHours(gmt2);
			}

			periodDateWork = StaticAstroData.ToStringOptimal(dt1) + " - " +
				StaticAstroData.ToStringOptimal(dt2) +
				" = " + days;
		}

		public int ResObject1 { get; private set; }

		public string NameObject1 { get; private set; }

		public int ResObject2 { get; private set; }

		public string NameObject2 { get; private set; }

		public int AspectSymvol
		{
			get
			{
				return aspectPart.AspectWork.ResourceId;
			}
		}

		public string AspectTag
		{
			get
			{
				return aspectPart.AspectWork.Symvol;
			}
		}

		public string AspectValue
		{
			get
			{
				return StaticAstroData.ToDegreeMinute(aspectPart.DeltaValue);
			}
		}

		public string WasWill
		{
			get
			{
				// AspTime is cast directly to a char to give its one-letter mark, followed by the
				// orb in degrees and minutes.
				return ((char)aspectPart.AspTime).ToString() + " " + StaticAstroData.ToDegreeMinute(orb);
			}
		}

		public string DateWork
		{
			get
			{
				// Until a date is stored, falls back to the mark-and-orb text.
				if (string.IsNullOrEmpty(dateWork))
				{
					return WasWill;
				}
				else
				{
					return dateWork;
				}
			}
		}

		public string PeriodDateWork
		{
			get
			{
				return periodDateWork;
			}
		}

		/// <summary>
		/// Stays true until SetDateWork or GetDateWork stores a date.
		/// </summary>
		public bool IsNotCounted
		{
			get { return string.IsNullOrEmpty(dateWork); }
		}

		public Android.Graphics.Color ColorBrush
		{
			get
			{
				return aspectPart.AspectWork.PaintInst.Color;
			}
		}

		public bool IsCountable { get; private set; }

		public bool IsTransitTransit { get; private set; }


		/// <summary>
		/// Non-countable rows only return what SetDateWork stored, which may be null. Countable
		/// rows compute the exact date on first call and cache it. When either side comes from the
		/// second chart, the search starts at dt2 with the zone from settings. Otherwise it starts
		/// at dt1 with the zone from GetTimeZoneId.
		/// </summary>
		public string GetDateWork(DateTime dt1, DateTime dt2)
		{
			if (!IsCountable)
			{
				return dateWork;
			}

			if (string.IsNullOrEmpty(dateWork))
			{
				if (!IsCountable)
				{
					return null;
				}

				double gmt;
				if ((instance1.IsSecond || (instance2 != null && instance2.IsSecond)))
				{
					// The offset is taken at the search start date dt2 and then added to the
					// aspect date that is found.
					int timeZoneId = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
					gmt = StaticAstroData.Gdc.GetTimeZoneGmt(timeZoneId, dt2);
					if (instance1.IsSecond)
					{
						// The second-chart body is searched against a fixed degree on the other
						// side: the house value for house rows, or else instance2's degree.
						float fp = instance2 == null ? (float)HouseValue : instance2.Value;

						dateWork = StaticAstroData.ToStringOptimal(StaticAstroData.Adc.GetAspectDate(aspectPart, dt2, fp, 
									instance1.Instance.PropertyFunc)
										.AddHours(gmt));
					}

					// If both sides come from the second chart, this branch runs after the one
					// above and its result replaces the earlier one.
					if (instance2 != null && instance2.IsSecond)
					{
						dateWork = StaticAstroData.ToStringOptimal(StaticAstroData.Adc.GetAspectDate(aspectPart, dt2, 
										instance1.Value, instance2.Instance.PropertyFunc)
											.AddHours(gmt));
					}
				}
				else
				{
					// Both bodies move here, so the search follows both position functions from
					// dt1.
					int timeZoneId = StaticAstroData.GetTimeZoneId();
					gmt = StaticAstroData.Gdc.GetTimeZoneGmt(timeZoneId, dt1);
					dateWork = StaticAstroData.ToStringOptimal(StaticAstroData.Adc.GetAspectDate(aspectPart, dt1, 
										instance1.Instance.PropertyFunc, 
										instance2.Instance.PropertyFunc)
											.AddHours(gmt));
				}

				return dateWork;
			}
			else
			{
				return dateWork;
			}
		}

		/// <summary>
		/// The title is rebuilt on every read and is not cached. For non-transit rows with a chart
		/// type other than 1 or 2, it is empty. In type 1 the second-chart body fills the working
		/// slot.
		/// </summary>
		public string TitleInterpretation
		{
			get
			{
				if (IsTransitTransit)
				{
					if (instance2 == null)
					{
						return string.Format("{0} {1} - {2}", aspectPart.AspectWork.NameFull, instance1.Instance.SkyInstanceName, NameObject2);
					}
					else
					{
						return string.Format("{0} {1} - {2}", aspectPart.AspectWork.NameFull, instance1.Instance.SkyInstanceName, instance2.Instance.SkyInstanceName);
					}
				}
				else
				{
					if (StaticAstroData.ChartTypes == 1)
					{
						if (instance2 == null)
						{
							return string.Format("{0} {1} {2} - {3} {4}", aspectPart.AspectWork.NameFull, Application.Context.GetString(Resource.String.workToValue), instance1.Instance.SkyInstanceName, Application.Context.GetString(Resource.String.natalTo), NameObject2);
						}

						if (instance2.IsSecond)
						{
							return string.Format("{0} {1} {2} - {3} {4}", aspectPart.AspectWork.NameFull, Application.Context.GetString(Resource.String.workToValue), instance2.Instance.SkyInstanceName, Application.Context.GetString(Resource.String.natalTo), instance1.Instance.SkyInstanceName);
						}
						else
						{
							return string.Format("{0} {1} {2} - {3} {4}", aspectPart.AspectWork.NameFull, Application.Context.GetString(Resource.String.workToValue), instance1.Instance.SkyInstanceName, Application.Context.GetString(Resource.String.natalTo), instance2.Instance.SkyInstanceName);
						}
					}

					if (StaticAstroData.ChartTypes == 2)
					{
						if (instance2 == null)
						{
							return string.Format("{0} {1} {2} - {3}", Application.Context.GetString(Resource.String.relocatedChart), aspectPart.AspectWork.NameFull, instance1.Instance.SkyInstanceName, NameObject2);
						}
						else
						{
							return string.Format("{0} {1} {2} - {3}", Application.Context.GetString(Resource.String.relocatedChart), aspectPart.AspectWork.NameFull, instance1.Instance.SkyInstanceName, instance2.Instance.SkyInstanceName);
						}
					}

					return string.Empty;
				}
			}
		}
	}

	#region Canvas

	/// <summary>
	/// Text defaults to black. Each constructor below sets only some of IdImage, Bm, TextSimvol,
	/// TextValue and TextWhen.
	/// </summary>
	public class CellAspectTable
	{
		public CellAspectTable()
		{
			ColorText = Color.Black;
		}

		public CellAspectTable(SkyInstanceNameValue instance, bool full = false, bool blue = false) : this()
		{
			IdImage = instance.ResId;
			// Second-chart bodies use the alternate bitmap.
			Bm = instance.IsSecond ? instance.Instance.GetBitmap2() : instance.Instance.GetBitmap();
			if (full)
			{
				// Full mode shows the 1-based whole degree, so 29.7 becomes 30.
				TextValue = (Math.Floor(instance.Value) + 1).ToString();
			}

			if (blue)
			{
				ColorText = Color.Blue;
			}
		}

		public CellAspectTable(KeyValuePair<HouseSetting, double> item, bool full = false, bool blue = false) : this()
		{
			TextSimvol = item.Key.HomeNameShort;
			if (full)
			{
				TextValue = (Math.Floor(item.Value) + 1).ToString();
			}

			if (blue)
			{
				ColorText = Color.Blue;
			}
		}

		public CellAspectTable(SkyInstanceNameValue instance1, SkyInstanceNameValue instance2, bool full = false)
			: this()
		{
			// Takes the first stored aspect of instance1 that names instance2 on either side.
			AspectInfo ai = instance1.ListAspectInfo.FirstOrDefault(a => string.Equals(a.Object1, instance2.Instance.SkyInstanceNameEnum)
											|| string.Equals(a.Object2, instance2.Instance.SkyInstanceNameEnum));
			if (ai == null)
			{
				// With no aspect, the cell shows the shortest arc in light gray. For example, 10
				// and 350 give 340, folded to 20. Full mode shows degrees and minutes, and
				// otherwise the value is rounded to whole degrees.
				double d = Math.Abs(instance1.Value - instance2.Value);
				double x = 360 - d;
				d = Math.Min(d, x);
				TextValue = full ? StaticAstroData.ToDegreeMinute(d) : Math.Round(d, 0).ToString();
				ColorText = Color.LightGray;
			}
			else
			{
				// An aspect without a text symbol is drawn as a bitmap with its resource id.
				// Otherwise the symbol text is shown.
				if (ai.AspectSymvol == null)
				{
					IdImage = ai.AspectVisualisation;
					Bm = ai.AspectPart.AspectWork.GetBitmap();
				}
				else
				{
					TextSimvol = ai.AspectSymvol;
				}

				TextValue = full ? StaticAstroData.ToDegreeMinute(ai.AspectPart.DeltaValue) : ai.AspectValue;
				TextWhen = ((char)ai.AspectPart.AspTime).ToString();
				ColorText = ai.AspectPart.AspectWork.PaintInst.Color;
			}
		}

		public CellAspectTable(SkyInstanceNameValue instance, KeyValuePair<HouseSetting, double> item, bool full = false, bool isSecondHouse = false)
			: this()
		{
			// Matches on the house's English name and on the same second-house flag, so natal and
			// second-chart houses with the same name stay apart.
			AspectInfo ai = instance.ListAspectInfo.FirstOrDefault(a => string.Equals(a.Object2, item.Key.HomeNameEng)
												&& a.SecondHouse == isSecondHouse);

			if (ai == null)
			{
				double d = Math.Abs(instance.Value - item.Value);
				double x = 360 - d;
				d = Math.Min(d, x);
				TextValue = full ? StaticAstroData.ToDegreeMinute(d) : Math.Round(d, 0).ToString();

				ColorText = Color.LightGray;
			}
			else
			{
				if (ai.AspectSymvol == null)
				{
					IdImage = ai.AspectVisualisation;
					Bm = ai.AspectPart.AspectWork.GetBitmap();
				}
				else
				{
					TextSimvol = ai.AspectSymvol;
				}

				if (full)
				{
					TextValue = StaticAstroData.ToDegreeMinute(ai.AspectPart.DeltaValue);
				}
				else
				{
					TextValue = ai.AspectValue;
				}

				TextWhen = ((char)ai.AspectPart.AspTime).ToString();
				ColorText = ai.AspectPart.AspectWork.PaintInst.Color;
			}
		}

		public int IdImage { get; private set; }

		public string TextSimvol { get; private set; }

		public string TextValue { get; private set; }

		public string TextWhen { get; private set; }

		public Color ColorText { get; private set; }

		public Bitmap Bm { get; private set; }
	}

	/// <summary>
	/// One row of the grid. The list starts empty and callers add cells through Cells.
	/// </summary>
	public class RowAspectTable
	{
		List<CellAspectTable> cells = new List<CellAspectTable>();

		public List<CellAspectTable> Cells
		{
			get
			{ return cells; }
		}
	}

	#endregion
}
