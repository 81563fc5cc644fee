/*
 * Computes astrological house cusps from a date, a geographic latitude and longitude, and a
 * sidereal time. HomesBase serves both as a factory keyed by TypeHouses and as the shared
 * trigonometry for its subclasses. A caller gets an instance through GetInstance, sets TangLat and
 * LngHours (or uses the three-argument constructor), then calls GetHouses or SetHousesFrom.
 * GetHouses fills a Houses object, and GetAllHouses expands it into twelve angles in AllHoses. The
 * lookup members then map an ecliptic angle to a house through the static
 * HouseSetting.ListHouseSettings, matched to AllHoses by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Holds an ascendant and the point opposite it. Dsc is derived once in the constructor: asc
    /// 250 gives 430, which ToAngle360 wraps to 70. Dsc is not recomputed if Asc is assigned later.
    /// </summary>
    public struct AscDscAngles
    {
        public double Asc, Dsc;
        public AscDscAngles(double asc)
        {
            Asc = asc;
            Dsc = (asc + 180.0).ToAngle360();
        }
    }

    public class HomesBase
    {
        /// <summary>
        /// Maps a TypeHouses value cast to int to a constructor function. The static constructor
        /// fills it once, and each GetInstance call creates a fresh object.
        /// </summary>
        static Dictionary<int, Func<HomesBase>> dictInst = new Dictionary<int, Func<HomesBase>>();
        /// <summary>
        /// Despite the name, this holds degrees per radian (about 57.2958). Multiplying a radian
        /// result by it yields degrees.
        /// </summary>
        public static double pi = 180.0 / Math.PI;
        /// <summary>
        /// Radians per degree, the inverse of pi. Angles in degrees are multiplied by it before
        /// every Math trigonometric call.
        /// </summary>
        public static double nepi = 1.0 / pi;
        /// <summary>
        /// Single-letter labels picked once in the static constructor according to
        /// NamedInstance.IsRus.
        /// </summary>
        public static string Hh, Dr;
        /// <summary>
        /// sine and cose are the sine and cosine of eu, the obliquity in radians set by SetEu.
        /// Every cusp formula reads them, so SetEu must run before a computation.
        /// </summary>
        protected double sine;
        protected double cose;
        protected double eu;
        protected double lngHours;
        /// <summary>
        /// Holds tan(latitude), not the latitude itself. The TangLat getter returns this value,
        /// while its setter takes degrees.
        /// </summary>
        protected double tgf;
        protected double sinf;
        /// <summary>
        /// Starts at 1, the cosine of latitude 0, which matches the default zero sinf and tgf. An
        /// instance whose TangLat was never set therefore computes as at the equator.
        /// </summary>
        protected double cosf = 1.0;
        /// <summary>
        /// Beyond this latitude in degrees, isVeryPolar is set and GetAscOnly uses tgfPolar, the
        /// tangent of this limit carrying the sign of the actual latitude.
        /// </summary>
        private double limitLat = 66.5;
        protected double tgfPolar;
        /// <summary>
        /// True beyond StaticAstroData.PolarLat or 66.5 degrees. The quadrant-system overrides then
        /// fall back to base.GetHouses, and GetAllHouses uses the unsorted polar layout.
        /// </summary>
        protected bool isPolar = false;
        /// <summary>
        /// The quadrant-system overrides set this after a non-polar computation, and base.GetHouses
        /// clears it. IsAscIsOne therefore reflects the last GetHouses call.
        /// </summary>
        protected bool isAscInOne = false;
        public static int zm = -1;
        private bool isVeryPolar = false;

        public bool AscNoFirstHouse
        {
            get
            {
                // True at polar latitude or for one of the listed Key values, which are raw
                // integers compared with the overridden Key. The answer can change after TangLat
                // is set.
                return isPolar || Key == 2 || Key == 5 || Key == 9 || Key == 10;
            }
        }

        public bool McNoTenthHouse
        {
            get
            {
                // Unlike AscNoFirstHouse, this ignores latitude and depends on Key alone.
                return Key == 3 || Key == 5 || Key == 9 || Key == 10;
            }
        }

        public HomesBase() { }

        /// <summary>
        /// Every shown GetHouses calls SetEu again with the ephemeris date. The date given here
        /// therefore governs eu only for GetAscReady, GetAscOnly, GetMc and GetAsc calls made
        /// before any GetHouses.
        /// </summary>
        public HomesBase(DateTime dt, double lat, double lng)
        {
            SetEu(dt);
            TangLat = lat;
            LngHours = lng;
        }

        protected void SetEu(DateTime date)
        {
            // Obliquity as a linear drift from 23.452294 degrees at 1900, converted to radians;
            // day and time are ignored. Example: year 2000, month 6 gives 100.5 years, so
            // 23.452294 - 0.0130771 = 23.4392 degrees.
            eu = (23.452294 - 0.00013012 * (date.Year + date.Month / 12.0 - 1900.0)) * nepi;
            sine = Math.Sin(eu);
            cose = Math.Cos(eu);
        }

        /// <summary>
        /// Runs once before HomesBase is first used, so Hh, Dr and the factory table stay fixed for
        /// the process. A later change to NamedInstance.IsRus does not relabel them.
        /// </summary>
        static HomesBase()
        {
            if (NamedInstance.IsRus)
            {
                Hh = "Д";
                Dr = "У";
            }
            else
            {
                Hh = "H";
                Dr = "D";
            }

            // Twenty-one systems are registered. The ten planet-named Whole entries build
            // HomesWholeSign with a Planet argument, while WholeSign uses the parameterless
            // constructor.
            dictInst.Add((int)TypeHouses.EqualMc, GetEqualMc);
            dictInst.Add((int)TypeHouses.EqualAsc, GetEqualAsc);
            dictInst.Add((int)TypeHouses.Placidusa, GetPlacidusa);
            dictInst.Add((int)TypeHouses.Koxa, GetKoxa);
            dictInst.Add((int)TypeHouses.Regiomontanusa, GetRegiomontanusa);
            dictInst.Add((int)TypeHouses.WholeSign, GetWholeSign);
            dictInst.Add((int)TypeHouses.Porphiriy, GetPorphiriy);
            dictInst.Add((int)TypeHouses.Campanusa, GetCampanusa);
            dictInst.Add((int)TypeHouses.Topocentric, GetTopocentric);
            dictInst.Add((int)TypeHouses.Meridian, GetMeridian);
            dictInst.Add((int)TypeHouses.Morinus, GetMorinus);
            dictInst.Add((int)TypeHouses.WholeSun, GetWholeSun);
            dictInst.Add((int)TypeHouses.WholeMoon, GetWholeMoon);
            dictInst.Add((int)TypeHouses.WholeMercury, GetWholeMercury);
            dictInst.Add((int)TypeHouses.WholeVenus, GetWholeVenus);
            dictInst.Add((int)TypeHouses.WholeMars, GetWholeMars);
            dictInst.Add((int)TypeHouses.WholeJupiter, GetWholeJupiter);
            dictInst.Add((int)TypeHouses.WholeSaturn, GetWholeSaturn);
            dictInst.Add((int)TypeHouses.WholeUranus, GetWholeUranus);
            dictInst.Add((int)TypeHouses.WholeNeptune, GetWholeNeptune);
            dictInst.Add((int)TypeHouses.WholePluto, GetWholePluto);
        }

        public static HomesBase GetPlacidusa()
        {
            return new HomesPlacidusa();
        }

        public static HomesBase GetKoxa()
        {
            return new HomesKoxa();
        }

        public static HomesBase GetEqualMc()
        {
            return new HomesEqualMc();
        }

        public static HomesBase GetEqualAsc()
        {
            return new HomesEqualAsc();
        }

        public static HomesBase GetRegiomontanusa()
        {
            return new HomesRegiomontanusa();
        }

        public static HomesBase GetPorphiriy()
        {
            return new HomesPorphiriy();
        }

        public static HomesBase GetCampanusa()
        {
            return new HomesCampanusa();
        }

        public static HomesBase GetTopocentric()
        {
            return new HomesTopocentric();
        }

        public static HomesBase GetMeridian()
        {
            return new HomesMeridian();
        }

        public static HomesBase GetMorinus()
        {
            return new HomesMorinus();
        }

        public static HomesBase GetWholeSign()
        {
            return new HomesWholeSign();
        }
        public static HomesBase GetWholeSun()
        {
            return new HomesWholeSign(Planet.Sun);
        }

        public static HomesBase GetWholeMoon()
        {
            return new HomesWholeSign(Planet.Moon);
        }

        public static HomesBase GetWholeMercury()
        {
            return new HomesWholeSign(Planet.Mercury);
        }
        public static HomesBase GetWholeVenus()
        {
            return new HomesWholeSign(Planet.Venus);
        }
        public static HomesBase GetWholeMars()
        {
            return new HomesWholeSign(Planet.Mars);
        }
        public static HomesBase GetWholeJupiter()
        {
            return new HomesWholeSign(Planet.Jupiter);
        }
        public static HomesBase GetWholeSaturn()
        {
            return new HomesWholeSign(Planet.Saturn);
        }
        public static HomesBase GetWholeUranus()
        {
            return new HomesWholeSign(Planet.Uranus);
        }
        public static HomesBase GetWholeNeptune()
        {
            return new HomesWholeSign(Planet.Neptune);
        }
        public static HomesBase GetWholePluto()
        {
            return new HomesWholeSign(Planet.Pluto);
        }
        /// <summary>
        /// This is the base default. Subclasses override it, and AscNoFirstHouse and McNoTenthHouse
        /// compare against the overridden value.
        /// </summary>
        public virtual int Key
        {
            get
            {
                return (int)TypeHouses.Placidusa;
            }
        }

        public double TangLat
        {
            get { return tgf; }
            // Takes latitude in degrees. It stores the tangent, sine and cosine for the cusp
            // formulas and keeps the raw value in Lat; for example, 55 degrees gives tgf of about
            // 1.428.
            set
            {
                tgf = Math.Tan(value * nepi);
                sinf = Math.Sin(value * nepi);
                cosf = Math.Cos(value * nepi);
                Lat = value;
                // Both flags are re-evaluated on each set, so moving from a polar to a non-polar
                // latitude clears them.
                isPolar = Lat > StaticAstroData.PolarLat || Lat < -StaticAstroData.PolarLat;
                isVeryPolar = Lat > limitLat || Lat < -limitLat;
                if (isVeryPolar)
                {
                    isPolar = true;
                    // The clamp keeps the sign of the latitude: -70 gives tan(-66.5 degrees),
                    // about -2.300.
                    tgfPolar = Lat > 0 ? Math.Tan(limitLat * nepi) : Math.Tan(-limitLat * nepi);
                }
            }
        }

        public double LngHours
        {
            get { return lngHours; }
            set
            {
                // Takes longitude in degrees and stores hours at 15 degrees per hour, so 37.5
                // becomes 2.5. The getter returns hours, while Lng keeps degrees.
                lngHours = value / 15.0;
                Lng = value;
            }
        }

        public double Lat { get; private set; }

        public double Lng { get; private set; }

        /// <summary>
        /// Set as a side effect of each Ramc call, in hours: the reduced angle divided by 15.
        /// </summary>
        public double StarTime { get; private set; }

        /// <summary>
        /// Always true in the base class.
        /// </summary>
        public virtual bool IsMcIsTen
        {
            get { return true; }
        }

        public virtual bool IsAscIsOne
        {
            get { return isAscInOne; }
        }

        public static HomesBase GetInstance(int tag)
        {
            // A tag with no registered entry throws KeyNotFoundException from the dictionary
            // indexer.
            return dictInst[tag]();
        }

        /// <summary>
        /// Uses the real latitude even above 66.5 degrees, unlike GetAscOnly. It relies on eu from
        /// the last SetEu call.
        /// </summary>
        public AscDscAngles GetAscReady(double sidTime, DateTime dt)
        {
            var ramc = Ramc(sidTime, dt);
            var asc = GetAsc(ramc);

            // GetAsc returns 90 minus an arctangent, a value in (0, 180), so this half of the RAMC
            // circle needs the opposite point. For example, at RAMC 200 an asc of 30 becomes 210.
            if (ramc > 90.0 && ramc <= 270.0)
                asc = StaticAstroData.ToAngle360(asc + 180.0);

            return new AscDscAngles(asc);
        }

        public double GetAscOnly(double sidTime, DateTime dt)
        {
            var ramc = Ramc(sidTime, dt);
            // Above 66.5 degrees of latitude, the clamped tgfPolar replaces tgf.
            var asc = isVeryPolar ? GetAscPolar(ramc) : GetAsc(ramc);

            if (ramc > 90.0 && ramc <= 270.0)
                asc = StaticAstroData.ToAngle360(asc + 180.0);

            return asc;
        }

        public double GetMc(double ramc)
        {
           // Math.Atan limits the result to -90..90 degrees, so callers add 180 when RAMC lies in
           // (90, 270]. For example, RAMC 180 gives about 0, which is shifted to 180.
           return pi * Math.Atan(Math.Tan(ramc * nepi) / cose);
        }

        public double GetAsc(double ramc)
        {
            double g = ramc * nepi;

            // Combines RAMC, the latitude tangent and the obliquity. The result stays within (0,
            // 180) until the caller's quadrant shift.
            double rmc = -(tgf * sine + Math.Sin(g) * cose) / Math.Cos(g);

            return 90.0 - Math.Atan(rmc) * HomesBase.pi;
        }

        public double GetAscPolar(double ramc)
        {
            double g = ramc * nepi;
            double rmc = -(tgfPolar * sine + Math.Sin(g) * cose) / Math.Cos(g);

            return 90.0 - Math.Atan(rmc) * HomesBase.pi;
        }

        public double GetVertex(double ramc)
        {
            // Same shape as GetAsc, with sine / tgf in place of tgf * sine. At latitude 0 that
            // quotient is undefined, so 0 is returned, and callers still add 180 or subtract
            // DeltaSid.
            if (tgf > 0 || tgf < 0)
            {
                var rang = ramc * nepi;

                return 90.0 - pi * Math.Atan((sine / tgf - Math.Sin(rang) * cose) / Math.Cos(rang));
            }
            else
                return 0.0;
        }

        /// <summary>
        /// RAMC in degrees
        /// </summary>
        /// <param name="sidTime">star time</param>
        /// <param name="dt">date</param>
        /// <returns>RAMC in degrees</returns>
        public double Ramc(double sidTime, DateTime dt)
        {
            // Only the time of day of dt, shifted by the longitude hours plus sidTime, is used;
            // the date part and milliseconds drop out. At 15 degrees per hour, 13:30:00 gives 195
            // + 7.5 = 202.5.
            DateTime dt1 = dt.AddHours(lngHours + sidTime);
            var ret = 15 * dt1.Hour + dt1.Minute / 4.0 + dt1.Second / 240.0;

            while (ret > 360)
                ret -= 360.0;
            StarTime = ret / 15.0;
            return ret;
        }

        /// <summary>
        /// The shown quadrant systems fall back to this at polar latitudes. Only the ascendant, MC
        /// and vertex are computed, and the other cusps are MC plus multiples of 30 degrees.
        /// </summary>
        public virtual Houses GetHouses(EphemerideBase eph)
        {
            // Cleared first so that a subclass falling back here reports IsAscIsOne as false.
            isAscInOne = false;

            SetEu(eph.DateId);

            var ramc = Ramc(eph.TimeSid, eph.DateId);
            var mc = GetMc(ramc);
            var asc = GetAsc(ramc);
            var vtx = GetVertex(ramc);

            // The vertex gets the opposite treatment: it is shifted by 180 only outside (90, 270].
            if (ramc > 90.0 && ramc <= 270.0)
            {
                asc = asc + 180.0;
                mc = mc + 180.0;
            }
            else
                vtx = vtx + 180.0;

            // The sidereal correction is applied only for positive DeltaSid and only after the
            // quadrant shift. Results are not wrapped to 0..360 here.
            if (eph.DeltaSid > 0.0f)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                vtx -= eph.DeltaSid;
            }

            // The cusp arguments are MC plus 90, 120, 150, 0, 30 and 60 degrees. One cusp
            // therefore equals MC itself, and the ascendant does not enter them.
            HousesGroup = new Houses(ramc, mc, asc, mc + 90.0, mc + 120.0, mc + 150.0, mc, mc + 30.0, mc + 60.0, vtx);

            return HousesGroup;
        }

        public void SetHousesFrom(EphemeridesMidle eph)
        {
            // GetHouses must fill HousesGroup before GetAllHouses reads it.
            GetHouses(eph);
            GetAllHouses();
        }

        public void SetHousesFrom(Houses houseGroup)
        {
            // Reuses cusps computed elsewhere. TangLat must still match the chart, because
            // GetAllHouses picks its layout from isPolar.
            HousesGroup = houseGroup;
            GetAllHouses();
        }

        public Houses HousesGroup { get; set; }

        public double[] AllHoses { get; set; }

        public Dictionary<HouseSetting, double> GetHouseNameAngle
        {
            get
            {
                // Returns null rather than an empty map when the cusps are missing or no setting
                // has IsAspectUse. ListHouseSettings[i] is paired with AllHoses[i], so both need
                // twelve entries in the same house order.
                if (AllHoses == null || !HouseSetting.ListHouseSettings.Any(h => h.IsAspectUse))
                    return null;

                var res = new Dictionary<HouseSetting, double>();

                for (int i = 0; i < 12; i++)
                    if (HouseSetting.ListHouseSettings[i].IsAspectUse)
                        res.Add(HouseSetting.ListHouseSettings[i], AllHoses[i]);

                return res;
            }
        }

        public Dictionary<HouseSetting, double> GetHouseNameAngleFull
        {
            get
            {
                // Unlike GetHouseNameAngle, this always returns a dictionary, empty when AllHoses
                // is null, and it includes all twelve houses.
                var res = new Dictionary<HouseSetting, double>();

                if (AllHoses != null)
                    for (int i = 0; i < 12; i++)
                        res.Add(HouseSetting.ListHouseSettings[i], AllHoses[i]);

                return res;
            }
        }

        public List<KeyValuePair<House, double>> GetHousesOrderedByAngle
        {
            get
            {
                // There is no null check on AllHoses. The twelve Home values must be distinct or
                // Add throws, and the list is ordered by ascending angle, not by house number.
                var res = new Dictionary<House, double>();

                for (int i = 0; i < 12; i++)
                    res.Add(HouseSetting.ListHouseSettings[i].Home, AllHoses[i]);

                return res.OrderBy(o => o.Value).ToList();
            }
        }

        /// <summary>
        /// Cusp i opens the house that runs to cusp i+1, with the last cusp wrapping to the first.
        /// The first house whose arc contains angle wins, and an empty string comes back when
        /// AllHoses is null or nothing matches.
        /// </summary>
        public string GetHouseName(double angle)
        {
            if (AllHoses != null)
            {
                for (int i = 0; i < 12; i++)
                {
                    var h = HouseSetting.ListHouseSettings[i];

                    var angle1 = AllHoses[i];
                    var angle2 = i + 1 == 12 ? AllHoses[0] : AllHoses[i + 1];

                    // A normal arc is [angle1, angle2). When angle1 >= angle2 the arc crosses 0,
                    // so the test becomes [angle1, 360) or [0, angle2). For example, cusps 350 and
                    // 20 put angle 5 in this house through the second part.
                    if (angle1 < angle2)
                    {
                        if (angle1 <= angle && angle2 > angle)
                            return h.HomeNameShort;
                    }
                    else if (angle1 <= angle && 360.0 > angle || 0.0 <= angle && angle2 > angle)
                        return h.HomeNameShort;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same search as GetHouseName, but it writes Angle1 and Angle2 into the shared
        /// HouseSetting objects as it goes, so only settings up to the match are updated. The
        /// fallback is the first setting, or null when the list is empty.
        /// </summary>
        public HouseSetting GetHouseSetting(double angle)
        {
            if (AllHoses != null)
            {
                for (int i = 0; i < 12; i++)
                {
                    var h = HouseSetting.ListHouseSettings[i];

                    h.Angle1 = AllHoses[i];
                    h.Angle2 = i + 1 == 12 ? AllHoses[0] : AllHoses[i + 1];

                    if (h.Angle1 < h.Angle2)
                    {
                        if (h.Angle1 <= angle && h.Angle2 > angle)
                            return h;
                    }
                    else if (h.Angle1 <= angle && 360.0 > angle || 0.0 <= angle && h.Angle2 > angle)
                        return h;
                }
            }
            return HouseSetting.ListHouseSettings.FirstOrDefault();
        }

        /// <summary>
        /// Writes arc bounds into all twelve shared settings so that GetHouseSetting1 can search
        /// them. Call it again after AllHoses changes.
        /// </summary>
        public void SetHouseSetting()
        {
            if (AllHoses != null)
                for (int i = 0; i < 12; i++)
                {
                    var h = HouseSetting.ListHouseSettings[i];

                    h.Angle1 = AllHoses[i];
                    h.Angle2 = i + 1 == 12 ? AllHoses[0] : AllHoses[i + 1];
                }
        }

        public HouseSetting GetHouseSetting1(double angle)
        {
            // Searches the Angle1 and Angle2 already stored in the settings rather than AllHoses,
            // so it depends on an earlier SetHouseSetting or GetHouseSetting call. AllHoses only
            // gates the search.
            if (AllHoses != null)
                for (int i = 0; i < 12; i++)
                {
                    var h = HouseSetting.ListHouseSettings[i];

                    if (h.Angle1 < h.Angle2)
                    {
                        if (h.Angle1 <= angle && h.Angle2 > angle)
                            return h;
                    }
                    else if (h.Angle1 <= angle && 360.0 > angle || 0.0 <= angle && h.Angle2 > angle)
                        return h;
                }
            return HouseSetting.ListHouseSettings.FirstOrDefault();
        }

        /// <summary>
        /// In the polar layout, cusps 1-3 and 10-12 are taken as given and the rest are their
        /// 180-degree opposites. The array is not sorted or rotated.
        /// </summary>
        protected double[] GetAllHousesPolar()
        {
            var homes = new double[12];

            homes[0] = HousesGroup.First;
            homes[1] = HousesGroup.Second;
            homes[2] = HousesGroup.Third;

            homes[3] = (HousesGroup.Tenth + 180.0).ToAngle360();
            homes[4] = (HousesGroup.Eleventh + 180.0).ToAngle360();
            homes[5] = (HousesGroup.Twelvth + 180.0).ToAngle360();

            homes[6] = (HousesGroup.First + 180.0).ToAngle360();
            homes[7] = (HousesGroup.Second + 180.0).ToAngle360();
            homes[8] = (HousesGroup.Third + 180.0).ToAngle360();

            homes[9] = (HousesGroup.Tenth);
            homes[10] = (HousesGroup.Eleventh);
            homes[11] = (HousesGroup.Twelvth);

            AllHoses = homes;

            return homes;
        }

        /// <summary>
        /// Like GetAllHousesStandart, but cusp 1 is whichever of First and its opposite lies nearer
        /// the ascendant along the circle.
        /// </summary>
        protected double[] GetAllHousesMeridian()
        {
            int k = 0;
            var asc = HousesGroup.Asc;
            var homes = new double[12];
            var dcs = HousesGroup.First;
            var dcs2 = (HousesGroup.First + 180.0).ToAngle360();

            // Uses the shortest circular distance. For example, asc 100 and First 290 differ by
            // 190, giving 170; the opposite, 110, is 10 away, so 110 becomes cusp 1.
            double diff = Math.Abs(asc - dcs);

            double left = 360.0 - diff;

            double distance = Math.Min(diff, left);

            double diff2 = Math.Abs(asc - dcs2);

            double left2 = 360.0 - diff2;

            double distance2 = Math.Min(diff2, left2);

            if (distance > distance2)
            {
                homes[0] = dcs2;
                homes[6] = dcs;
            }
            else
            {
                homes[0] = dcs;
                homes[6] = dcs2;
            }

            homes[9] = HousesGroup.Tenth;
            homes[3] = (HousesGroup.Tenth + 180.0).ToAngle360();

            homes[1] = HousesGroup.Second;
            homes[2] = HousesGroup.Third;

            homes[10] = HousesGroup.Eleventh;
            homes[11] = HousesGroup.Twelvth;

            homes[7] = (HousesGroup.Second + 180.0).ToAngle360();
            homes[8] = (HousesGroup.Third + 180.0).ToAngle360();

            homes[4] = (HousesGroup.Eleventh + 180.0).ToAngle360();
            homes[5] = (HousesGroup.Twelvth + 180.0).ToAngle360();

            // After the sort, the cusps are rotated so that cusp 1 stays at index 0 and the rest
            // follow in ascending angle, wrapping past 360 to the smallest values.
            asc = homes[0];

            var tt = homes.ToList();

            tt.Sort();

            int index = tt.IndexOf(asc);
            for (int i = index + 1; i < 12; i++)
            {
                k++;
                homes[k] = tt[i];
            }
            for (int i = 0; i < index; i++)
            {
                k++;
                homes[k] = tt[i];
            }
            AllHoses = homes;

            return homes;
        }

        protected double[] GetAllHousesStandart()
        {
            int k = 0;
            var homes = new double[12];

            // Cusp 1 comes from First. First, Second, Third, Tenth, Eleventh and Twelvth are
            // mirrored by 180 degrees, and then everything is reordered by angle.
            homes[0] = HousesGroup.First;
            homes[9] = HousesGroup.Tenth;
            homes[6] = (HousesGroup.First + 180.0).ToAngle360();
            homes[3] = (HousesGroup.Tenth + 180.0).ToAngle360();

            homes[1] = HousesGroup.Second;
            homes[2] = HousesGroup.Third;

            homes[10] = HousesGroup.Eleventh;
            homes[11] = HousesGroup.Twelvth;

            homes[7] = (HousesGroup.Second + 180.0).ToAngle360();
            homes[8] = (HousesGroup.Third + 180.0).ToAngle360();

            homes[4] = (HousesGroup.Eleventh + 180.0).ToAngle360();
            homes[5] = (HousesGroup.Twelvth + 180.0).ToAngle360();

            var asc = homes[0];

            var tt = homes.ToList();

            tt.Sort();

            // Rotation example: sorted values 15, 45, 75 ... 345 with cusp 1 at 75 (index 2) put
            // 105 ... 345 into slots 1-9 and 15, 45 into slots 10-11. IndexOf finds the first
            // equal value, and the two loops always fill exactly eleven slots.
            int index = tt.IndexOf(asc);
            for (int i = index + 1; i < 12; i++)
            {
                k++;
                homes[k] = tt[i];
            }
            for (int i = 0; i < index; i++)
            {
                k++;
                homes[k] = tt[i];
            }
            AllHoses = homes;

            return homes;
        }

        /// <summary>
        /// Virtual so that a system can force one layout. At polar latitudes the unsorted polar
        /// layout is chosen.
        /// </summary>
        public virtual double[] GetAllHouses()
        {
            if (isPolar)
                return GetAllHousesPolar();

            return GetAllHousesStandart();
        }
    }
}
