using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Widget;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Chart state shared by every screen: the data contexts, the people and the current moment,
    /// the ephemerides and houses of both charts, the chart options, and the helpers that turn
    /// angles and dates into numbers and text.
    /// </summary>
    public static class StaticAstroData
    {
        #region Fields

        static int chartTypes;
        static int polarLat;
        static string searchUrl;

        /// <summary>
        /// Search engines in the order of the settings spinner: Google, Yandex, Bing.
        /// </summary>
        static readonly string[] searchUrls = { "https://www.google.com/search?q=", "https://yandex.ru/search/?text=", "https://www.bing.com/search?q=" };

        /// <summary>
        /// Background tints in the order of the colour buttons; the stored "Background" value is
        /// the index, plus 8 in dark mode.
        /// </summary>
        static readonly Color[] backgrounds = { Color.White, Color.Beige, Color.LightYellow, Color.Bisque, Color.PaleGoldenrod, Color.Thistle, Color.LightCyan, Color.LightBlue };

        /// <summary>
        /// Days of one progression year by YearType; type 0 counts calendar years, so its entry
        /// serves only where a single length is needed (365.25 / 27.3 ≈ 13.4 for minor
        /// progressions).
        /// </summary>
        static readonly float[] yearLengths = { 365.25f, 365.24219f, 365.25636f, 365.25f };

        /// <summary>
        /// Days of one progression month by MonthType: tropical, synodic and sidereal month.
        /// </summary>
        static readonly float[] monthLengths = { 27.321582f, 29.530589f, 27.321662f };

        #endregion

        #region Constructor

        /// <summary>
        /// Runs on first use, after MainActivity has copied the data files into the personal
        /// folder. The contexts come first, because the natal context and the sky objects read
        /// through them while they are built.
        /// </summary>
        static StaticAstroData()
        {
            Adc = new AstroDataContext();
            Gdc = new GeoDataContext();
            InitNatalContext();
            Fsdc = new FixedStarsDataContext();
            LsnDc = new LatSpeedNodeDataContext();
            InterpDc = new InterpretationDataContext();
            InterpTransitDc = new InterpTransitDataContext();
            InterpSynastryDc = new InterpSynastryDataContext();
            Oddc = new ObjectDescriptionDataContext();

            var sdc = SettingsDataContext.Sdc;
            polarLat = Convert.ToInt32(sdc["PolarLat"]);
            DegreeSize = Convert.ToInt32(sdc["DegreeShow"]);
            // The next start opens in the mode the degree setting implies.
            IsFablet = DegreeSize > 0;
            int idColor = Convert.ToInt32(sdc["Background"]);
            IsDarkMode = idColor > 7;
            Background = backgrounds[idColor % 8];
            SetSearchUrl(Convert.ToInt32(sdc["SearchEng"]), false);

            // Cycle types come back under "CiclePlanet"/"CirclePlanet"; the profection step is
            // kept under "GrebMoney" (degrees) and "GrebLove" (years), with 30 degrees per 1 year
            // when nothing above 1 is stored, as the chart selectors read them.
            SelectMonthYearDialog.Init();
            int grebMoney = Convert.ToInt32(sdc["GrebMoney"]);
            DegreesProfect = grebMoney > 1 ? grebMoney : 30;
            int grebLove = Convert.ToInt32(sdc["GrebLove"]);
            YearsProfect = grebLove > 1 ? grebLove : 1;

            InitializeAstro();

            // One name-value entry per sky object and lot for each chart; the geo and helio lists
            // are cut from them once.
            foreach (SkyInstance inst in SkyInstance.ListAllInst)
            {
                SkyInstanceNameValue.ListInstanceAll.Add(new SkyInstanceNameValue(inst));
                SkyInstanceNameValue2.ListInstanceAll2.Add(new SkyInstanceNameValue2(inst));
            }
            SkyInstanceNameValue.InitGeoHelio();
            SkyInstanceNameValue2.InitGeoHelio2();

            // Loads the second-chart usage of every object for the starting chart type.
            ChartTypes = 0;
        }

        #endregion

        #region Data contexts

        public static AstroDataContext Adc { get; private set; }
        public static NatalDataContext Ndc { get; private set; }
        public static GeoDataContext Gdc { get; private set; }
        public static FixedStarsDataContext Fsdc { get; private set; }
        public static LatSpeedNodeDataContext LsnDc { get; private set; }
        public static InterpretationDataContext InterpDc { get; private set; }
        public static InterpTransitDataContext InterpTransitDc { get; private set; }
        public static InterpSynastryDataContext InterpSynastryDc { get; private set; }
        public static ObjectDescriptionDataContext Oddc { get; private set; }

        #endregion

        #region Chart state

        /// <summary>
        /// 0 natal, 1 transit, 2 synastry, 3-5 progressions, 6-8 directions and profection, 9-10
        /// returns, 11-12 composites, 13 harmonic, 14 geocentric with heliocentric. Setting it
        /// loads the second-chart usage that belongs to the type: the "1" keys for transits, the
        /// first chart's own for 0, 2 and 14, "3" for progressions, "4" for directions and
        /// "7" from returns on.
        /// </summary>
        public static int ChartTypes
        {
            get { return chartTypes; }
            set
            {
                chartTypes = value;
                int n = value == 1 ? 1 : SecondChartFollowsFirst ? 2 : value < 6 ? 3 : value < 9 ? 4 : 7;
                foreach (SkyInstance inst in SkyInstance.ListAllInst)
                {
                    inst.SetRadix2Settings(n);
                }
                VertexSetting.Instance.SetRadix2Settings(n);
            }
        }

        /// <summary>
        /// Types 0, 2 and 14 use the first chart's own object usage for the second chart too.
        /// </summary>
        public static bool SecondChartFollowsFirst => chartTypes == 0 || chartTypes == 2 || chartTypes == 14;

        /// <summary>
        /// Chart 1 shows the stored birth rather than the current moment.
        /// </summary>
        public static bool IsNatal { get; set; }

        public static EphemeridesMidle Eph { get; set; }
        public static EphemeridesMidle Eph2 { get; set; }
        public static HomesBase Hb { get; set; }
        public static HomesBase Hb2 { get; set; }

        public static List<AspectInfo> ListAspectInfo { get; set; } = new List<AspectInfo>();
        public static List<AspectInfo> ListAspectInfo2 { get; set; } = new List<AspectInfo>();

        /// <summary>
        /// Return dates from SetCicleDates; null until a return chart was chosen.
        /// </summary>
        public static List<CicleDate> CicleDates { get; set; }
        public static CicleDate SelectedCicleDate { get; set; }

        /// <summary>
        /// Ruler of each sign, filled by SkyInstance and changed by Zodiac.IdLord.
        /// </summary>
        public static Dictionary<Zod, SkyInstance> zodLords { get; set; } = new Dictionary<Zod, SkyInstance>();

        /// <summary>
        /// Composite (11, 12) shown together with the transit.
        /// </summary>
        public static bool IsCompositPlusTransit
        {
            get { return (chartTypes == 11 || chartTypes == 12) && ShowTransitCompMid; }
        }

        /// <summary>
        /// Two wheels: transit, synastry and directions always; progressions and returns while
        /// the natal is shown; composites with the transit. Natal, harmonic and type 14 show the
        /// main chart alone.
        /// </summary>
        public static bool IsDualChart
        {
            get
            {
                switch (chartTypes)
                {
                    case 1:
                    case 2:
                    case 6:
                    case 7:
                    case 8:
                        return true;
                    case 3:
                    case 4:
                    case 5:
                    case 9:
                    case 10:
                        return !HideNatalInReturnProgres;
                    case 11:
                    case 12:
                        return ShowTransitCompMid;
                    default:
                        return false;
                }
            }
        }

        public static bool IsDualChart14
        {
            get { return IsDualChart || chartTypes == 14; }
        }

        public static bool IsDualChart014
        {
            get { return IsDualChart || chartTypes == 0 || chartTypes == 14; }
        }

        /// <summary>
        /// A dual chart whose first wheel is the person's natal, not a composite.
        /// </summary>
        public static bool IsDualChartReal
        {
            get { return IsDualChart && chartTypes < 11; }
        }

        public static bool IsReturnChart
        {
            get { return chartTypes == 9 || chartTypes == 10; }
        }

        /// <summary>
        /// The single chart (0, 13, 14) shows the birth, so moon and house calculations count
        /// from the birth moment and place; otherwise from the current ones.
        /// </summary>
        public static bool IsNatalCountable
        {
            get { return IsNatal && (chartTypes == 0 || chartTypes > 12); }
        }

        #endregion

        #region People, places and times

        public static string PeopleName { get; set; }
        public static DateTime PeopleBirthday { get; set; }
        public static double PeopleGmt { get; set; }
        public static double PeopleLat { get; set; }
        public static double PeopleLng { get; set; }
        public static Cities PeopleCity { get; set; }

        public static string PartnerName { get; set; }
        public static DateTime PartnerBirthday { get; set; }
        public static double PartnerGmt { get; set; }
        public static double PartnerLat { get; set; }
        public static double PartnerLng { get; set; }
        public static Cities PartnerCity { get; set; }

        public static DateTime CurrentDateTime { get; set; }
        public static double CurrentGmt { get; set; }
        public static double CurrentLat { get; set; }
        public static double CurrentLng { get; set; }
        public static Cities CurrentCity { get; set; }

        public static int CatalogId1 { get; set; }
        public static int CatalogId2 { get; set; }

        #endregion

        #region Chart settings

        public static int YearType { get; set; }
        public static int MonthType { get; set; }
        public static int DegreesProfect { get; set; }
        public static int YearsProfect { get; set; }
        public static List<int> ListDegreesProfect { get; set; } = new List<int> { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 15, 30, 60, 90, 120, 180, 360 };
        public static int ReturnPlanet { get; set; }
        public static int CirclePlanet { get; set; }
        public static bool HideNatalInReturnProgres { get; set; }
        public static bool PredToBirthday { get; set; }
        public static bool ProgresTransit { get; set; }
        public static bool ReverseDirection { get; set; }
        public static bool ShowTransitCompMid { get; set; }
        public static bool HoraryMode { get; set; }

        /// <summary>
        /// Moon tables use the zone of the moment they count from.
        /// </summary>
        public static int TimeZoneForMoon
        {
            get { return IsNatalCountable ? GetTimeZoneId() : GetTransitTimeZoneId(); }
        }

        /// <summary>
        /// Latitude above which houses are polar; kept under "PolarLat".
        /// </summary>
        public static int PolarLat
        {
            get { return polarLat; }
            set
            {
                polarLat = value;
                SettingsDataContext.SetInt("PolarLat", value);
            }
        }

        /// <summary>
        /// Harmonic number and its label; the "Harmonic" setting stores the index.
        /// </summary>
        public static List<KeyValuePair<int, string>> ListHarmonic { get; set; } = Enumerable.Range(2, 11).Select(h => new KeyValuePair<int, string>(h, h.ToString())).ToList();

        /// <summary>
        /// Step multipliers by index; index 0 is a single step.
        /// </summary>
        public static Dictionary<int, int> HoursCount { get; set; } = new Dictionary<int, int> { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 }, { 4, 6 }, { 5, 8 }, { 6, 12 } };
        public static Dictionary<int, int> MinutesCount { get; set; } = new Dictionary<int, int> { { 0, 1 }, { 1, 2 }, { 2, 5 }, { 3, 10 }, { 4, 15 }, { 5, 20 }, { 6, 30 } };

        /// <summary>
        /// Name of the second chart: the partner in synastry, otherwise the moment it is cast for.
        /// </summary>
        public static string Radix2Info
        {
            get { return chartTypes == 2 ? PartnerName : Application.Context.GetString(Resource.String.Now); }
        }

        /// <summary>
        /// Caption of the orbs used from the second chart to the first.
        /// </summary>
        public static string OrbInfo
        {
            get { return Radix2Info + " → " + Application.Context.GetString(Resource.String.radix); }
        }

        #endregion

        #region UI and device

        public static bool IsTablet { get; set; }
        public static bool IsFablet { get; set; }
        public static bool IsDarkMode { get; set; }
        public static int DegreeSize { get; set; }
        public static int Size { get; set; }
        public static int SizeAsp { get; set; }
        public static int FigureSize { get; set; }
        public static float Thickness { get; set; }
        public static Color Background { get; set; }

        /// <summary>
        /// Gray in dark mode, the chosen tint otherwise.
        /// </summary>
        public static Color ThemeBackground
        {
            get { return IsDarkMode ? Color.Gray : Background; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Current moment and place from the settings, the two people last chosen (or the first
        /// and last stored) and the houses of the saved system.
        /// </summary>
        public static void InitializeAstro()
        {
            var sdc = SettingsDataContext.Sdc;
            int idCity = Convert.ToInt32(sdc["City"]);
            CurrentCity = Gdc.ListCities.FirstOrDefault(c => c.IdCity == idCity);
            // "Lat"/"Lng" hold the last GPS fix; without GPS, or before a fix, the chosen city
            // gives the place.
            CurrentLat = Convert.ToDouble(sdc["Lat"]);
            CurrentLng = Convert.ToDouble(sdc["Lng"]);
            if (CurrentCity != null && (!Convert.ToBoolean(sdc["UseGps"]) || CurrentLat == 0 && CurrentLng == 0))
            {
                CurrentLat = CurrentCity.Lat;
                CurrentLng = CurrentCity.Lng;
            }
            DateTime t = DateTime.Now;
            CurrentDateTime = t.Date + new TimeSpan(t.Hour, t.Minute, 0);
            CurrentGmt = Gdc.GetTimeZoneGmt(Convert.ToInt32(sdc["TimeZone"]), CurrentDateTime);

            SetNatal1(Ndc.GetNatalById(Convert.ToInt32(sdc["Natal1"])) ?? Ndc.Natals.FirstOrDefault());
            SetNatal2(Ndc.GetNatalById(Convert.ToInt32(sdc["Natal2"])) ?? Ndc.Natals.LastOrDefault());

            InitHouses(Convert.ToInt32(sdc["HouseSystem"]));
        }

        public static void InitNatalContext()
        {
            Ndc = new NatalDataContext();
        }

        /// <summary>
        /// New house builders of the system for both charts; the place is set before each use.
        /// </summary>
        public static void InitHouses(int houseSystem)
        {
            Hb = HomesBase.GetInstance(houseSystem);
            Hb2 = HomesBase.GetInstance(houseSystem);
        }

        /// <summary>
        /// The first person: birth, offset, place and name. The choice is kept under "Natal1".
        /// </summary>
        public static void SetNatal1(Natal natal)
        {
            PeopleName = natal.Name;
            PeopleBirthday = natal.DateTimeValue;
            PeopleGmt = natal.GmtValue;
            PeopleCity = Gdc.ListCities.FirstOrDefault(c => c.IdCity == natal.CityId);
            if (PeopleCity != null)
            {
                PeopleLat = PeopleCity.Lat;
                PeopleLng = PeopleCity.Lng;
            }
            CatalogId1 = natal.CatalogId;
            SettingsDataContext.SetInt("Natal1", natal.IdNatal);
        }

        /// <summary>
        /// The second person, kept under "Natal2".
        /// </summary>
        public static void SetNatal2(Natal natal)
        {
            PartnerName = natal.Name;
            PartnerBirthday = natal.DateTimeValue;
            PartnerGmt = natal.GmtValue;
            PartnerCity = Gdc.ListCities.FirstOrDefault(c => c.IdCity == natal.CityId);
            if (PartnerCity != null)
            {
                PartnerLat = PartnerCity.Lat;
                PartnerLng = PartnerCity.Lng;
            }
            CatalogId2 = natal.CatalogId;
            SettingsDataContext.SetInt("Natal2", natal.IdNatal);
        }

        /// <summary>
        /// Return dates for the chart type: planet returns of ReturnPlanet for 9, lunar-phase
        /// returns for 10. The last return up to the current date is selected.
        /// </summary>
        public static void SetCicleDates(int chartType)
        {
            CicleDates = chartType == 10 ? Adc.GetMoonFazes() : Adc.GetCicles();
            SelectedCicleDate = CicleDates.LastOrDefault(c => c.DateCicleLocal <= CurrentDateTime) ?? CicleDates.FirstOrDefault();
        }

        public static void SetGrebs()
        {
            SetGrebs(Eph, Hb);
        }

        /// <summary>
        /// Degrees of every lot for the chart; its houses must be set first, because the
        /// formulas read cusps and the day/night birth.
        /// </summary>
        public static void SetGrebs(EphemeridesMidle eph, HomesBase hb)
        {
            foreach (LotInstance lot in LotInstance.ListLotInst)
            {
                eph.SetGreb(lot.LotInst.Uid, lot.LotInst.GetValue(eph, hb));
            }
        }

        /// <summary>
        /// Web search engine for interpretation titles; save keeps the choice under "SearchEng".
        /// </summary>
        public static void SetSearchUrl(int index, bool save)
        {
            searchUrl = searchUrls[index];
            if (save)
            {
                SettingsDataContext.SetInt("SearchEng", index);
            }
        }

        #endregion

        #region UI helpers

        public static void GoToSearchLink(Activity act, string text)
        {
            act.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(searchUrl + System.Uri.EscapeDataString(text))));
        }

        /// <summary>
        /// isLong keeps the note on screen longer.
        /// </summary>
        public static void ShowMessage(Activity act, string message, bool isLong)
        {
            Toast.MakeText(act, message, isLong ? ToastLength.Long : ToastLength.Short).Show();
        }

        /// <summary>
        /// Text colour of the theme, for views that were coloured otherwise or made in code.
        /// </summary>
        public static void SetTextColor(TextView tv)
        {
            tv.SetTextColor(IsDarkMode ? Color.White : Color.Black);
        }

        public static void SetButtonFont(Button btn, int size)
        {
            btn.SetTextSize(Android.Util.ComplexUnitType.Sp, size);
        }

        /// <summary>
        /// Asc and Mc with their signs. On the first chart an angle used for aspects is underlined
        /// and opens its aspect list, like a house row of the object list.
        /// </summary>
        public static void SetAscMcLink(Activity act, TextView tvAsc, InfoResult asc, ImageView ivAsc, TextView tvMc, InfoResult mc, ImageView ivMc, bool second = false)
        {
            SetAngleLink(act, tvAsc, asc, ivAsc, second ? null : HouseSetting.DictionaryHouseSettings[House.Asc]);
            SetAngleLink(act, tvMc, mc, ivMc, second ? null : HouseSetting.DictionaryHouseSettings[House.Mc]);
        }

        /// <summary>
        /// Vertex with its sign and house, and the anti-vertex with its sign.
        /// </summary>
        public static void SetVertexLink(Activity act, TextView tvVx, InfoResult vx, ImageView ivVx, string houseVx, TextView tvAx, InfoResult ax, ImageView ivAx, bool second = false)
        {
            SetAngleLink(act, tvVx, vx, ivVx, null);
            tvVx.Text = vx.Value + Cities.Space + houseVx;
            SetAngleLink(act, tvAx, ax, ivAx, null);
        }

        static void SetAngleLink(Activity act, TextView tv, InfoResult value, ImageView iv, HouseSetting house)
        {
            tv.Text = value.Value;
            iv.SetImageResource(value.Zod.ResourceId);
            if (house != null && house.IsAspectUse)
            {
                var ss = new SpannableString(tv.Text);
                ss.SetSpan(new UnderlineSpan(), 0, tv.Text.Length, 0);
                tv.TextFormatted = ss;
                EventHandler show = (a, b) => new AspectListAlert(house).Show(act.FragmentManager, "dialog_fragment");
                tv.Click += show;
                iv.Click += show;
            }
        }

        #endregion

        #region Queries

        /// <summary>
        /// Bodies of the heliocentric chart: Earth and Mercury to Pluto.
        /// </summary>
        public static bool IsHelioPlanet(SkyInstance inst)
        {
            return inst.PlanetEnum == Planet.Earth || inst.PlanetEnum >= Planet.Mercury && inst.PlanetEnum <= Planet.Pluto;
        }

        /// <summary>
        /// The object belongs to the geo or helio list the chart is drawn from.
        /// </summary>
        public static bool IsUsePlanet(SkyInstance inst, bool second)
        {
            var list = second ? SkyInstanceNameValue2.ListInstance2 : SkyInstanceNameValue.ListInstance;
            return list.Any(s => s.Instance == inst);
        }

        public static bool InZodiac(float degree, Zod zod)
        {
            return GetZodiac(degree).Zodiak == zod;
        }

        public static Zodiac GetZodiac(double degree)
        {
            return Zodiac.zodiacs[(int)(ToAngle360(degree) / 30)];
        }

        /// <summary>
        /// Zone of the first chart: the first person's place, or the transit zone when that chart is
        /// the current moment (types 0, 13, 14 without natal) or the place is unknown.
        /// </summary>
        public static int GetTimeZoneId()
        {
            return PeopleCity != null && (IsNatal || chartTypes > 0 && chartTypes < 13) ? PeopleCity.TimeZoneId : GetTransitTimeZoneId();
        }

        /// <summary>
        /// Zone chosen for the current place, kept under "TimeZone".
        /// </summary>
        public static int GetTransitTimeZoneId()
        {
            return Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
        }

        /// <summary>
        /// Offset of the device zone at dt, in hours.
        /// </summary>
        public static double GetGmtLocal(DateTime dt)
        {
            return TimeZoneInfo.Local.GetUtcOffset(dt).TotalHours;
        }

        /// <summary>
        /// One step of the interval, back when minus; minutes and hours are multiplied by the
        /// count at the given index.
        /// </summary>
        public static DateTime GetIncrement(DateTime dt, Interval interval, bool minus, int minutesIndex, int hoursIndex)
        {
            int sign = minus ? -1 : 1;
            switch (interval)
            {
                case Interval.Minute:
                    return dt.AddMinutes(sign * MinutesCount[minutesIndex]);
                case Interval.Hour:
                    return dt.AddHours(sign * HoursCount[hoursIndex]);
                case Interval.Day:
                    return dt.AddDays(sign);
                case Interval.Week:
                    return dt.AddDays(sign * 7);
                case Interval.Month:
                    return dt.AddMonths(sign);
                default:
                    return dt.AddYears(sign);
            }
        }

        /// <summary>
        /// Minute, Hour, Day, Week, Month, Year, then Minute again.
        /// </summary>
        public static Interval GetNextInterval(Interval interval)
        {
            return interval == Interval.Year ? Interval.Minute : interval + 1;
        }

        public static DateTime MidleDate(DateTime dt1, DateTime dt2)
        {
            return dt1.AddTicks((dt2 - dt1).Ticks / 2);
        }

        #endregion

        #region Time spans

        /// <summary>
        /// Days of a progression year by YearType; with a year given, type 0 takes the calendar
        /// year starting in that month.
        /// </summary>
        public static float YearLength(int year = 0, int month = 0)
        {
            if (year > 0 && YearType == 0)
            {
                return (float)CalendarYearLength(year, month);
            }
            return yearLengths[YearType];
        }

        /// <summary>
        /// Days from the first of the month in year to the same month a year later: 365 or 366.
        /// </summary>
        public static double CalendarYearLength(int year, int month)
        {
            var dt = new DateTime(year, month, 1);
            return (dt.AddYears(1) - dt).TotalDays;
        }

        public static float GetMonth()
        {
            return monthLengths[MonthType];
        }

        /// <summary>
        /// Age at the current moment in progression years, both moments taken in UT.
        /// </summary>
        public static float YearsDelta()
        {
            DateTime birth = PeopleBirthday.AddHours(-PeopleGmt);
            DateTime now = CurrentDateTime.AddHours(-CurrentGmt);
            if (YearType > 0)
            {
                return (float)((now - birth).TotalDays / YearLength());
            }
            int years = now.Year - birth.Year;
            if (birth.AddYears(years) > now)
            {
                years--;
            }
            return years + (float)((now - birth.AddYears(years)).TotalDays / CalendarYearLength(birth.Year + years, birth.Month));
        }

        /// <summary>
        /// Age at the current moment in progression months.
        /// </summary>
        public static float MonthsDelta()
        {
            return (float)((CurrentDateTime.AddHours(-CurrentGmt) - PeopleBirthday.AddHours(-PeopleGmt)).TotalDays / GetMonth());
        }

        /// <summary>
        /// Profection arc: DegreesProfect for every YearsProfect years of age, reduced to below
        /// 360 as the yearly profection charts are.
        /// </summary>
        public static float YearsDeltaProfect()
        {
            return ToAngle360(YearsDelta() * DegreesProfect / YearsProfect);
        }

        #endregion

        #region Angles

        static double To360(double angle)
        {
            angle %= 360.0;
            return angle < 0 ? angle + 360.0 : angle;
        }

        /// <summary>
        /// Angle in 0..360; float rounding of a value just below 360 gives 0.
        /// </summary>
        public static float ToAngle360(this double angle)
        {
            float res = (float)To360(angle);
            return res >= 360f ? 0f : res;
        }

        /// <summary>
        /// Difference folded into -180..180.
        /// </summary>
        public static float ToDelta360(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
                return delta - 360f;
            if (delta <= -180f)
                return delta + 360f;
            return delta;
        }

        public static float FromAngleLess0(float angle)
        {
            return angle < 0 ? angle + 360 : angle;
        }

        public static float FromAngleMore360(float angle)
        {
            return angle >= 360 ? angle - 360 : angle;
        }

        /// <summary>
        /// Midpoint on the shorter arc.
        /// </summary>
        public static double GetMidpoint(double angle1, double angle2)
        {
            return Houses.GetAngleBetween(To360(angle1), To360(angle2), 0.5);
        }

        /// <summary>
        /// Mirror of value across the axis: axis 90 gives the antiscion, axis 0 the
        /// contra-antiscion.
        /// </summary>
        public static float GetAntis(float value, int axis)
        {
            return ToAngle360(2 * axis - value);
        }

        public static float GetAngleBetween(float angle1, float angle2, float part)
        {
            return (float)Houses.GetAngleBetween(angle1, angle2, part);
        }

        /// <summary>
        /// Sidereal time in hours moved by part along the shorter way round the 24-hour clock.
        /// </summary>
        public static float GetTimeBetween(float time1, float time2, float part)
        {
            return AstroDataContext.GetTimeBetween(time1, time2, part);
        }

        #endregion

        #region Formatting

        /// <summary>
        /// Whole degrees, minutes and seconds of a non-negative angle, cut rather than rounded so
        /// a value never shows the next degree or sign.
        /// </summary>
        static void ToParts(double value, out long degrees, out int minutes, out int seconds)
        {
            long total = (long)(value * 3600.0);
            degrees = total / 3600;
            minutes = (int)(total / 60 % 60);
            seconds = (int)(total % 60);
        }

        /// <summary>
        /// Degree and minute in the sign, with the sign.
        /// </summary>
        public static InfoResult ToDegreeMinuteZod(this double value)
        {
            float angle = ToAngle360(value);
            var zod = GetZodiac(angle);
            return new InfoResult(ToDegreeMinute(angle - zod.Angle), zod);
        }

        public static InfoResult ToDegreeMinSecZod(double value)
        {
            float angle = ToAngle360(value);
            var zod = GetZodiac(angle);
            return new InfoResult(ToDegreeMinuteSecond(angle - zod.Angle), zod);
        }

        public static string ToDegreeMinZod(double value)
        {
            var res = ToDegreeMinuteZod(value);
            return res.Value + Cities.Space + res.Zod.Symvol;
        }

        /// <summary>
        /// For example 2.5 gives 2°30'.
        /// </summary>
        public static string ToDegreeMinute(double value)
        {
            if (value < 0)
                return "-" + ToDegreeMinute(-value);
            ToParts(value, out long d, out int m, out int s);
            return string.Format("{0}°{1:00}'", d, m);
        }

        public static string ToDegreeMinuteSecond(double value)
        {
            if (value < 0)
                return "-" + ToDegreeMinuteSecond(-value);
            ToParts(value, out long d, out int m, out int s);
            return string.Format("{0}°{1:00}'{2:00}\"", d, m, s);
        }

        public static string ToPlusMinusDegreeMinuteSecond(double value)
        {
            return value < 0 ? ToDegreeMinuteSecond(value) : "+" + ToDegreeMinuteSecond(value);
        }

        /// <summary>
        /// Degree and minute in the sign, for wheel labels.
        /// </summary>
        public static string ToDegreeMinuteShort(double value)
        {
            return ToDegreeMinuteZod(value).Value;
        }

        public static string ToDegreeShort(double value)
        {
            float angle = ToAngle360(value);
            ToParts(angle - GetZodiac(angle).Angle, out long d, out int m, out int s);
            return d + "°";
        }

        public static string ToMinute(double value)
        {
            float angle = ToAngle360(value);
            ToParts(angle - GetZodiac(angle).Angle, out long d, out int m, out int s);
            return m.ToString("00") + "'";
        }

        public static string ToLatString(double lat)
        {
            return ToDegreeMinute(Math.Abs(lat)) + (lat < 0 ? "S" : "N");
        }

        public static string ToLngString(double lng)
        {
            return ToDegreeMinute(Math.Abs(lng)) + (lng < 0 ? "W" : "E");
        }

        /// <summary>
        /// For example 5.5 gives GMT+5:30.
        /// </summary>
        public static string ToStringGmt(double gmt)
        {
            return "GMT" + (gmt < 0 ? "-" : "+") + TimeSpan.FromHours(Math.Abs(gmt)).ToString(@"h\:mm");
        }

        /// <summary>
        /// Short date and time of the current culture.
        /// </summary>
        public static string ToStringOptimal(this DateTime dt)
        {
            return dt.ToString("g");
        }

        public static string ToStringOptimalWeek(DateTime dt)
        {
            return dt.ToString("ddd ") + dt.ToString("g");
        }

        /// <summary>
        /// Weekday, date and time with seconds.
        /// </summary>
        public static string ToStringDateWeekTime(DateTime dt)
        {
            return dt.ToString("ddd ") + dt.ToString("G");
        }

        /// <summary>
        /// Time of day for the time field; seconds only when there are any.
        /// </summary>
        public static string ToTimeString(DateTime dt)
        {
            return dt.ToString(dt.Second > 0 ? "HH:mm:ss" : "HH:mm");
        }

        /// <summary>
        /// Hours as h:mm:ss, for the sidereal time.
        /// </summary>
        public static string ToTimeSpan(double hours)
        {
            return TimeSpan.FromHours(hours).ToString(@"hh\:mm\:ss");
        }

        /// <summary>
        /// Fraction of the day, used as the interpolation weight between two daily rows.
        /// </summary>
        public static float ToTimeNumber(TimeSpan ts)
        {
            return (float)(ts.TotalHours / 24.0);
        }

        public static float ToTimeNum(TimeSpan ts)
        {
            return ToTimeNumber(ts);
        }

        /// <summary>
        /// The text form of SQLite's datetime(): 'YYYY-MM-DD HH:MM:SS'.
        /// </summary>
        public static string ToDateSqlite(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static string ToDateTimeSqlite(DateTime dt)
        {
            return ToDateSqlite(dt);
        }

        #endregion
    }
}
