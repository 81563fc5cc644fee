/*
 * Reads daily ephemeris rows from a local SQLite database and turns them into interpolated chart
 * positions and dated astrological events. Two static settings, the zodiac mode ZodTypes and the
 * heliocentric flag IsHelioCentr, are loaded from SettingsDataContext when an instance is built.
 * They decide which table supplies planet angles and how DeltaSid is selected or shifted in each
 * query. Many event finders walk consecutive day rows in pairs, ask an aspect or sign test whether
 * an exact moment falls inside the step, and place it at the earlier row's date plus the returned
 * fraction of a day. Many results carry time-zone lists from StaticAstroData.Gdc for local
 * display, and the iterator methods query the connection only while they are being enumerated.
 */
using AstrologicalChartsPro.Resources.layout;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Owns one SQLite connection per instance and releases it in Dispose. The zodiac and centre
    /// settings are static, so all instances share them, and each constructor and setter rewrites
    /// them.
    /// </summary>
    public class AstroDataContext : IDisposable
    {
        /// <summary>
        /// Offset added to DeltaSid wherever ZodTypes is 2. It is applied in memory to each row
        /// after it is read. Rows read in mode 1 keep the stored DeltaSid unchanged.
        /// </summary>
        public const float SidIncr = 0.88336f;

        /// <summary>
        /// Single connection used by every query in the class. Dispose closes it, so results of the
        /// iterator methods must be consumed before the instance is disposed.
        /// </summary>
        SQLiteConnection astroCon;
        /// <summary>
        /// The database file is looked up by this name in the user's Documents folder; the
        /// constructor combines the two into the path.
        /// </summary>
        string dbName = "EphemeridesDataBase2";
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public AstroDataContext()
        {
            // The false argument keeps sqlite-net storing DateTime values as text rather than
            // ticks, which matches the text form that the DateId=datetime(?) comparisons in the
            // queries work with.
            astroCon = new SQLiteConnection(Path.Combine(dbPath, dbName), false);
            // Each new instance reloads the last saved mode into the statics. Every setter below
            // both changes the static and saves the same code, so the two stay in step.
            ZodTypes = Convert.ToInt32(SettingsDataContext.Sdc["IsSidZod"]);
            // Any stored Centrick value above zero counts as heliocentric.
            IsHelioCentr = Convert.ToInt32(SettingsDataContext.Sdc["Centrick"]) > 0;
        }

        /// <summary>
        /// Zodiac mode codes: 0 is tropical, and 1 and 2 are sidereal, with 2 also adding SidIncr
        /// to the stored DeltaSid. Mode 3 reads the NodeUpTrue column as the offset. Code
        /// throughout tests ZodTypes &gt; 0 for "any non-tropical mode".
        /// </summary>
        public static int ZodTypes { get; private set; }

        /// <summary>
        /// When true, planet angles come from EphemeridesHelio, while TimeSid, Sun, Moon and
        /// DeltaSid are still copied in from EphemeridesGeo rows of the same dates.
        /// </summary>
        public static bool IsHelioCentr { get; private set; }

        /// <summary>
        /// Each mode setter updates the shared static in memory and persists the same code, so
        /// later constructors read it back and all instances see the change at once.
        /// </summary>
        public void SetTropical()
        {
            ZodTypes = 0;
            SettingsDataContext.SetInt("IsSidZod", 0);            
        }

        public void SetSiderialLah()
        {
            ZodTypes = 1;
            SettingsDataContext.SetInt("IsSidZod", 1);
        }

        public void SetSiderialFag()
        {
            ZodTypes = 2;
            SettingsDataContext.SetInt("IsSidZod", 2);
        }

        public void SetDragonical()
        {
            ZodTypes = 3;
            SettingsDataContext.SetInt("IsSidZod", 3);            
        }

        /// <summary>
        /// Switching the centre changes the table that every later query in every instance reads
        /// planet angles from, because IsHelioCentr is static.
        /// </summary>
        public void SetGeocentic()
        {
            IsHelioCentr = false;
            SettingsDataContext.SetInt("Centrick", 0);
        }

        public void SetHeliocentric()
        {
            IsHelioCentr = true;
            SettingsDataContext.SetInt("Centrick", 1);
        }

        /// <summary>
        /// Returns the whole geocentric row for dt's calendar day with no interpolation and no
        /// sidereal shift, or null when that day has no row.
        /// </summary>
        public Ephemerides GetEphemerideOne(DateTime dt)
        {
            return astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt.Date)).FirstOrDefault();
        }

        /// <summary>
        /// Dispatches on the static IsHelioCentr. Both paths treat dt as local time, shift it by
        /// -gmt hours, and interpolate to that moment.
        /// </summary>
        public EphemeridesMidle SelectEphemeridesMidle(DateTime dt, double gmt = 0)
        {
            if (IsHelioCentr)
            {
                return GetHelioEphemeridesMidle(dt, gmt);
            }
            return GetEphemeridesMidle(dt, gmt);
        }
        
        /// <summary>
        /// Interpolates sidereal time, and DeltaSid in non-tropical modes, between the row for the
        /// shifted moment's day and the next day's row. Only DateId, TimeSid and the offset column
        /// are selected, which keeps the query light.
        /// </summary>
        public EphemerideBase GetEphemerideBase(DateTime dt, double gmt = 0)
        {
            // dt is local time, and subtracting gmt hours gives the table's time. For example,
            // 02:00 at gmt 3 becomes 23:00 of the previous day, so that previous day's row is
            // used.
            DateTime dtt = gmt != 0 ? dt.AddHours(-gmt) : dt;
            DateTime dt1 = dtt.Date;
            DateTime dt2 = dt1.AddDays(1);
            string col = string.Empty;
            if (ZodTypes > 0)
            {
                // Mode 3 reads NodeUpTrue under the alias DeltaSid, so the same property carries
                // the offset. Mode 0 selects no offset column and leaves DeltaSid at its default.
                col = ZodTypes == 3 ? ",NodeUpTrue as DeltaSid" : ",DeltaSid";
            }
            var list = astroCon.Query<EphemerideBase>("SELECT DateId,TimeSid" + col + " FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            // When fewer than two rows come back, the lookup is repeated on the fixed pair of days
            // at the start of 1800 or at the end of 2099, chosen by dt's year. The result is then
            // the position from that pair.
            if (list.Count < 2)
            {
                if (dt.Year <= 1800)
                {
                    dt1 = new DateTime(1800, 1, 1);
                    dt2 = new DateTime(1800, 1, 2);
                }
                else
                {
                    dt1 = new DateTime(2099, 12, 30);
                    dt2 = new DateTime(2099, 12, 31);
                }
                list = astroCon.Query<EphemerideBase>("SELECT DateId,TimeSid" + col + " FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            }

            // Rows are taken in the order the query returns them, since no ORDER BY is given. The
            // first is treated as the day row and the last as the next-day row.
            var eph1 = list.FirstOrDefault();
            var eph2 = list.LastOrDefault();
            // k is the weight for the step from the first row to the second, computed from the
            // time of day of the shifted moment.
            float k = StaticAstroData.ToTimeNumber(dtt.TimeOfDay);
            // GetTimeBetween works on a 24-hour circle, so a sidereal time going from 23.9 to 0.1
            // is interpolated forward through midnight instead of backward across the day.
            var ret = new EphemerideBase { DateId = dtt, TimeSid = GetTimeBetween(eph1.TimeSid, eph2.TimeSid, k) };

            if (ZodTypes > 0)
            {
                // The node offset in mode 3 changes from day to day and is interpolated as an
                // angle. Mode 1 takes the day row's value as it is. Mode 2 adds SidIncr here
                // because rows fetched by this method are not shifted on load.
                if (ZodTypes == 3)
                {
                    ret.DeltaSid = GetAngleBetween(eph1.DeltaSid, eph2.DeltaSid, k);
                }
                else if (ZodTypes == 1)
                {
                    ret.DeltaSid = eph1.DeltaSid;
                }
                else
                {
                    ret.DeltaSid = eph1.DeltaSid + SidIncr;
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds a midpoint ephemeris from three consecutive day rows around the shifted moment
        /// (previous day, target day, next day) and hands them with the exact moment to the
        /// EphemeridesMidle constructor.
        /// </summary>
        public EphemeridesMidle GetEphemeridesMidle(DateTime dt, double gmt = 0)
        {
            DateTime dtt = gmt != 0 ? dt.AddHours(-gmt) : dt;
            DateTime dt1 = dtt.Date;
            // dt2 is the day before and dt3 the day after the target day dt1. The code reads the
            // returned rows in table order as previous, current and next.
            DateTime dt2 = dt1.AddDays(-1);
            DateTime dt3 = dt1.AddDays(1);
            var list = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?) OR DateId=datetime(?)",
                                                    StaticAstroData.ToDateSqlite(dt2), StaticAstroData.ToDateSqlite(dt1),
                                                            StaticAstroData.ToDateSqlite(dt3));

            // If the three days are not all found, the three days at the start of 1800 or the last
            // three of 2099 are used instead. Here the shifted moment's year makes the choice.
            if (list.Count < 3)
            {
                if (dtt.Year <= 1800)
                {
                    dt2 = new DateTime(1800, 1, 1);
                    dt1 = new DateTime(1800, 1, 2);
                    dt3 = new DateTime(1800, 1, 3);
                }
                else
                {
                    dt2 = new DateTime(2099, 12, 29);
                    dt1 = new DateTime(2099, 12, 30);
                    dt3 = new DateTime(2099, 12, 31);
                }

                list = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?) OR DateId=datetime(?)",
                                                    StaticAstroData.ToDateSqlite(dt2), StaticAstroData.ToDateSqlite(dt1),
                                                            StaticAstroData.ToDateSqlite(dt3));
            }

            var eph1 = list.FirstOrDefault();
            // ElementAt(1) is the middle row, which is the target day itself.
            var eph2 = list.ElementAt(1);
            var eph3 = list.LastOrDefault();
            // The mode 2 shift is applied to all three rows before they reach EphemeridesMidle, so
            // anything derived from them there sees the shifted offset.
            if (ZodTypes == 2)
            {
                eph1.DeltaSid += SidIncr;
                eph2.DeltaSid += SidIncr;
                eph3.DeltaSid += SidIncr;
            }
            var res = new EphemeridesMidle(eph1, eph2, eph3, dtt);
            if (ZodTypes > 0)
            {
                // Mode 3 interpolates RealNodeUpTrue from the target day to the next day, weighted
                // by the moment's time of day. Modes 1 and 2 use the target day's DeltaSid, which
                // is already shifted in mode 2. Mode 0 keeps whatever EphemeridesMidle set.
                if (ZodTypes == 3)
                {
                    res.DeltaSid = GetAngleBetween(eph2.RealNodeUpTrue, eph3.RealNodeUpTrue, StaticAstroData.ToTimeNumber(dtt.TimeOfDay));
                }
                else
                {
                    res.DeltaSid = eph2.DeltaSid;
                }
            }

            return res;
        }

        /// <summary>
        /// Heliocentric variant. Planet angles come from EphemeridesHelio for the day and the next
        /// day. Sidereal time, Sun, Moon and DeltaSid are copied in from the geocentric rows of the
        /// same days before interpolation.
        /// </summary>
        public EphemeridesMidle GetHelioEphemeridesMidle(DateTime dt, double gmt = 0)
        {
            DateTime dtt = gmt != 0 ? dt.AddHours(-gmt) : dt;
            DateTime dt1 = dtt.Date;
            DateTime dt2 = dt1.AddDays(1);
            var ephGeo = astroCon.Query<RealEphemerides>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            var listHelio = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesHelio WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

            // Only the geocentric row count decides the fallback. Both tables are then re-queried
            // for the same fixed pair of days, so the rows still line up.
            if (ephGeo.Count < 2)
            {
                if (dt.Year <= 1800)
                {
                    dt1 = new DateTime(1800, 1, 1);
                    dt2 = new DateTime(1800, 1, 2);
                }
                else
                {
                    dt1 = new DateTime(2099, 12, 30);
                    dt2 = new DateTime(2099, 12, 31);
                }

                ephGeo = astroCon.Query<RealEphemerides>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                listHelio = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesHelio WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            }

            var GeoS = ephGeo.FirstOrDefault();
            var GeoF = ephGeo.LastOrDefault();
            // The shift is put on the geocentric rows, and those values are then copied into the
            // helio rows, so the helio rows carry it too.
            if (ZodTypes == 2)
            {
                GeoS.DeltaSid += SidIncr;
                GeoF.DeltaSid += SidIncr;
            }
            var eph1 = listHelio.FirstOrDefault();
            var eph2 = listHelio.LastOrDefault();           
            // Rows are paired by position: the first geo row with the first helio row, the last
            // with the last. The copy overwrites the helio rows' own TimeSid, Sun, Moon and
            // DeltaSid.
            eph1.TimeSid = GeoS.TimeSid;
            eph1.Sun = GeoS.Sun;
            eph1.Moon = GeoS.Moon;
            eph1.DeltaSid = GeoS.DeltaSid;
            eph2.TimeSid = GeoF.TimeSid;
            eph2.Sun = GeoF.Sun;
            eph2.Moon = GeoF.Moon;
            eph2.DeltaSid = GeoF.DeltaSid;

            var res = new EphemeridesMidle(eph1, eph2, dtt);
            if (ZodTypes > 0)
            {
                // For mode 3, GetEphemerideBase recomputes the node offset with its own query and
                // interpolation at the same local moment. Other non-tropical modes take the day
                // row's DeltaSid.
                res.DeltaSid = ZodTypes == 3 ? GetEphemerideBase(dt, gmt).DeltaSid : GeoS.DeltaSid;
            }
            return res;
        }

        /// <summary>
        /// Fills the natal record's tropical, sidereal and node-based sign angles from the Sun,
        /// interpolated to the birth moment shifted by -GmtValue hours. If the day row or the
        /// next-day row is missing, the record is left untouched.
        /// </summary>
        public void SetZodiacs(Natal nat)
        {
            DateTime dtt = nat.DateTimeValue.AddHours(-nat.GmtValue);
            DateTime dt1 = dtt.Date;
            DateTime dt2 = dt1.AddDays(1);
            float k = StaticAstroData.ToTimeNumber(dtt.TimeOfDay);
            // DeltaSid is shifted in mode 2 before the SidSun and DragSun properties of these rows
            // are read below.
            var list = astroCon.Query<EphemerideZod>("SELECT DateId,Sun,NodeUpTrue,DeltaSid FROM EphemeridesGeo WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

            if (list.Count == 2)
            {
                var eph1 = list.FirstOrDefault();
                var eph2 = list.LastOrDefault();
                if(ZodTypes == 2)
                {
                    eph1.DeltaSid += SidIncr;
                    eph2.DeltaSid += SidIncr;
                }
                float valueTrop = GetAngleBetween(eph1.Sun, eph2.Sun, k);
                // GetZodiac maps the interpolated longitude to its zodiac entry. Only that entry's
                // Angle is stored, not the longitude itself.
                nat.ZodTrop = StaticAstroData.GetZodiac(valueTrop).Angle;

                float valueTrop2 = GetAngleBetween(eph1.SidSun, eph2.SidSun, k);
                nat.ZodSid = StaticAstroData.GetZodiac(valueTrop2).Angle;

                float valueTrop3 = GetAngleBetween(eph1.DragSun, eph2.DragSun, k);
                nat.ZodDrag = StaticAstroData.GetZodiac(valueTrop3).Angle;
            }
        }        

        /// <summary>
        /// Interpolates between two longitudes along the shorter arc and brings the result back
        /// into 0..360. For example, from 350 to 10 at part 0.5, diff is -340 and is corrected to
        /// +20, giving 360, which wraps to 0.
        /// </summary>
        double GetAngleBetween(double planetAngle1, double planetAngle2, double part)
        {
            double diff = planetAngle2 - planetAngle1;
            // A jump of more than half a circle means the body crossed 0 degrees between the rows,
            // so the step is taken the other way round.
            if (diff > 180)
            {
                diff -= 360;
            }
            if (diff < -180)
            {
                diff += 360;
            }
            double ret = planetAngle1 + diff * part;
            // One correction in each direction is enough when the inputs are within 0..360 and
            // part lies between 0 and 1, because diff is already within ±180.
            if (ret >= 360)
            {
                ret -= 360;
            }
            if (ret < 0)
            {
                ret += 360;
            }
            return ret;
        }

        /// <summary>
        /// Float copy of the routine above. It serves call sites whose arguments are all floats,
        /// such as the horary aspect checks.
        /// </summary>
        float GetAngleBetween(float planetAngle1, float planetAngle2, float part)
        {
            float diff = planetAngle2 - planetAngle1;
            if (diff > 180)
            {
                diff -= 360;
            }
            if (diff < -180)
            {
                diff += 360;
            }
            // Example: from 10 to 350 at part 0.25, diff is 340 and is corrected to -20, giving 10
            // - 5 = 5.
            float ret = planetAngle1 + diff * part;
            if (ret >= 360)
            {
                ret -= 360;
            }
            if (ret < 0)
            {
                ret += 360;
            }
            return ret;
        }

        /// <summary>
        /// Interpolates sidereal time in hours the same way as GetAngleBetween, with 24 in place of
        /// 360. Example: from 23.5 to 0.4 at part 0.5, diff is -23.1 and is corrected to 0.9,
        /// giving 23.95. At part 1 the sum 24.4 wraps to 0.4.
        /// </summary>
        internal static float GetTimeBetween(float time1, float time2, float part)
        {
            float diff = time2 - time1;
            if (diff > 12)
            {
                diff -= 24;
            }
            if (diff < -12)
            {
                diff += 24;
            }
            float ret = time1 + diff * part;
            if (ret >= 24)
            {
                ret -= 24;
            }

            return ret;
        }

        /// <summary>
        /// Returns daily rows between two dates, with DeltaSid already shifted in mode 2. In
        /// heliocentric mode, planet angles come from EphemeridesHelio and TimeSid, Sun, Moon and
        /// DeltaSid from the matching geocentric rows. dt1 is where the scan starts: the earlier
        /// bound going forward, the later bound when orderDyDesc is set.
        /// </summary>
        public List<RealEphemerides> GetRealEphemerides(DateTime dt1, DateTime dt2, bool orderDyDesc = false, bool orEqual = false)
        {
            // orEq is appended right after a comparison sign, so orEqual turns the end bound into
            // <= or >=. Forward with orEqual gives DateId>=datetime(?) AND DateId<=datetime(?).
            // Backward without it gives DateId<=datetime(?) AND DateId>datetime(?) ORDER BY DateId
            // DESC.
            string orEq = orEqual ? "=datetime(?)" : "datetime(?)";
            string on = orderDyDesc ?
                                        "DateId<=datetime(?) AND DateId>" + orEq + " ORDER BY DateId DESC" :
                                        "DateId>=datetime(?) AND DateId<" + orEq;
            // Only mode 2 shifts DeltaSid. Mode 3 rows keep their stored DeltaSid column because
            // SELECT * does not alias NodeUpTrue; callers needing the node read RealNodeUpTrue
            // instead.
            bool isSid = ZodTypes == 2;
            if (IsHelioCentr)
            {
                // Both tables are read with the same WHERE clause and paired by index, so they
                // must hold rows for the same dates in the same order. list2[i] needs the
                // geocentric result to be at least as long as the heliocentric one.
                var list = astroCon.Query<RealEphemerides>("SELECT * FROM EphemeridesHelio WHERE " + on, StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                var list2 = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE " + on, StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                int i = 0;
                foreach (var ephemeridesHelio in list)
                {
                    var ephemerides = list2[i];
                    if (isSid)
                    {
                        ephemerides.DeltaSid += SidIncr;
                    }
                    ephemeridesHelio.TimeSid = ephemerides.TimeSid;
                    ephemeridesHelio.Sun = ephemerides.Sun;
                    ephemeridesHelio.Moon = ephemerides.Moon;
                    ephemeridesHelio.DeltaSid = ephemerides.DeltaSid;
                    i++;
                }
                return list;
            }
            // Geocentric rows are returned as read, shifted in place when the mode is 2.
            var res = astroCon.Query<RealEphemerides>("SELECT * FROM EphemeridesGeo WHERE " + on, StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            if (isSid)
            {
                foreach (var ephemeridesGeo in res)
                {
                    ephemeridesGeo.DeltaSid += SidIncr;
                }
            }
            return res;
        }

        /// <summary>
        /// Same query, pairing and shifting rules as GetRealEphemerides, but the rows come back as
        /// Ephemerides instead of RealEphemerides.
        /// </summary>
        public List<Ephemerides> GetUnrealEphemerides(DateTime dt1, DateTime dt2, bool orderDyDesc = false, bool orEqual = false)
        {
            string orEq = orEqual ? "=datetime(?)" : "datetime(?)";
            string on = orderDyDesc ?
                                        "DateId<=datetime(?) AND DateId>" + orEq + " ORDER BY DateId DESC" :
                                        "DateId>=datetime(?) AND DateId<" + orEq;
            bool isSid = ZodTypes == 2;
            if (IsHelioCentr)
            {
                var list = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesHelio WHERE " + on, StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                // As above, the geocentric copy must have a row at every index the heliocentric
                // list reaches.
                var list2 = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon,DeltaSid FROM EphemeridesGeo WHERE " + on, StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                int i = 0;
                foreach (var ephemeridesHelio in list)
                {
                    var ephemerides = list2[i];
                    if (isSid)
                    {
                        ephemerides.DeltaSid += SidIncr;
                    }
                    ephemeridesHelio.TimeSid = ephemerides.TimeSid;
                    ephemeridesHelio.Sun = ephemerides.Sun;
                    ephemeridesHelio.Moon = ephemerides.Moon;
                    ephemeridesHelio.DeltaSid = ephemerides.DeltaSid;
                    i++;
                }
                return list;
            }
            var res = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE " + on, StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            if (isSid)
            {
                foreach (var ephemeridesGeo in res)
                {
                    ephemeridesGeo.DeltaSid += SidIncr;
                }
            }
            return res;
        }

        /// <summary>
        /// Finds the dates on which a chosen body returns to its birth longitude, as CicleDate
        /// entries carrying a time-zone list for local display. The body is the Sun in heliocentric
        /// mode, otherwise ReturnPlanet. ReturnPlanet also selects one of the three scanning
        /// strategies below.
        /// </summary>
        public List<CicleDate> GetCicles()
        {
            EphemeridesMidle ephBirth = GetEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
            DateTime dtNow = StaticAstroData.CurrentDateTime;
            DateTime dtBirth = StaticAstroData.PeopleBirthday;
            var res = new List<CicleDate>();
            Planet pl = IsHelioCentr ? Planet.Sun : (Planet)StaticAstroData.ReturnPlanet;
            // The target longitude is the body's degree in a midpoint ephemeris at the birth
            // moment. FirstOrDefault needs a SkyInstance for that planet to exist.
            float planetStartAngle = SkyInstance.ListSkyInst.FirstOrDefault(s => s.PlanetEnum == pl).PropertyFuncDegree(ephBirth);
            int TimeZoneId = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            string col = string.Empty;
            if (ZodTypes > 0)
            {
                // Non-tropical modes also fetch the offset column, under the DeltaSid alias in
                // mode 3, so that ToSidZod below has it to work with.
                col = ZodTypes == 3 ? ",NodeUpTrue as DeltaSid" : ",DeltaSid";
            }
            // ReturnPlanet above 1 uses one long daily scan from the day after birth to thirty
            // years past now, testing crossings of the target in both directions.
            if (StaticAstroData.ReturnPlanet > 1)
            {
                DateTime dtBirldayEph = dtBirth.AddDays(1).Date;
                DateTime dt = dtNow.AddYears(30).Date;
                List<TimeZoneValues> num = StaticAstroData.Gdc.GetTimeZonesList(TimeZoneId, dtBirldayEph, dt);
                // pl.ToString() supplies the column name, so the Planet enum names must match
                // EphemeridesGeo column names.
                var ephList = astroCon.Query<EphemerideOne>("SELECT DateId," + pl.ToString() + " as Angle" + col + " FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dtBirldayEph), StaticAstroData.ToDateSqlite(dt));
                if (ZodTypes == 2)
                {
                    foreach (var ephemeridesGeo in ephList)
                    {
                        ephemeridesGeo.DeltaSid += SidIncr;
                    }
                }
                // posSun is the row for the window's first day. The list query leaves that day out
                // because its lower bound uses >.
                EphemerideOne posSun = astroCon.Query<EphemerideOne>("SELECT DateId," + pl.ToString() + " as Angle" + col + " FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dtBirldayEph)).FirstOrDefault();
                if (posSun != null && ephList.Any())
                {
                    // posSun gets the mode 2 shift on its own because it came from a separate
                    // query, not from ephList.
                    if (ZodTypes > 0)
                    {
                        if (ZodTypes == 2)
                        {
                            posSun.DeltaSid += SidIncr;
                        }
                        // ToSidZod is applied once per row. Each ephList row is converted when the
                        // loop reaches it and is then reused as the next posSun, so no row is
                        // converted twice.
                        posSun.ToSidZod();
                    }
                    foreach (var eph in ephList)
                    {
                        if (ZodTypes > 0)
                        {
                            eph.ToSidZod();
                        }
                        // The angle rose from one day to the next. A rise under 180 is forward
                        // motion, and a rise of 180 or more is read as backward motion through 0
                        // degrees. The last CicleDate argument is false for forward crossings and
                        // true for backward ones.
                        if (eph.Angle > posSun.Angle)
                        {
                            double f = eph.Angle - posSun.Angle;
                            if (f < 180)
                            {
                                // Forward example: 100 to 101 with target 100.25 gives k = 0.25/1,
                                // a quarter day after posSun's date.
                                if (posSun.Angle <= planetStartAngle && eph.Angle > planetStartAngle)
                                {
                                    double k = (planetStartAngle - posSun.Angle) / f;
                                    var list = res;
                                    list.Add(new CicleDate(posSun.DateId.AddDays(k), num, false));
                                }
                            }
                            else
                            {
                                // Backward through 0, the arc really travelled is 360 - f.
                                // Example: 2 to 358 with target 359 gives f = 356 and k = (2 + 360
                                // - 359) / 4 = 0.75.
                                if (eph.Angle <= planetStartAngle && planetStartAngle < 360)
                                {
                                    double k = (posSun.Angle + 360 - planetStartAngle) / (360 - f);
                                    var list = res;
                                    list.Add(new CicleDate(posSun.DateId.AddDays(k), num, true));
                                }
                                else if (planetStartAngle >= 0 && posSun.Angle > planetStartAngle)
                                {
                                    // Target between 0 and the earlier angle: 2 to 358 with target
                                    // 1 gives k = (2 - 1) / 4 = 0.25.
                                    double k = (posSun.Angle - planetStartAngle) / (360 - f);
                                    var list = res;
                                    list.Add(new CicleDate(posSun.DateId.AddDays(k), num, true));
                                }
                            }
                        }
                        else
                        {
                            // The angle fell. A fall under 180 is backward motion, and a fall of
                            // 180 or more is forward motion through 360. Backward example: 101 to
                            // 100 with target 100.4 gives k = 0.6/1 = 0.6.
                            double f = posSun.Angle - eph.Angle;
                            if (f < 180)
                            {
                                if (posSun.Angle >= planetStartAngle && eph.Angle < planetStartAngle)
                                {
                                    double k = Math.Abs(planetStartAngle - posSun.Angle) / f;
                                    var list = res;
                                    list.Add(new CicleDate(posSun.DateId.AddDays(k), num, true));
                                }
                            }
                            else
                            {
                                // Forward through 360 with the target above the earlier angle: 359
                                // to 1 with target 359.5 gives k = 0.5 / 2 = 0.25.
                                if (posSun.Angle <= planetStartAngle && planetStartAngle < 360)
                                {
                                    double k = (planetStartAngle - posSun.Angle) / (360 - f);
                                    var list = res;
                                    list.Add(new CicleDate(posSun.DateId.AddDays(k), num, false));
                                }
                                else if (planetStartAngle >= 0 && eph.Angle > planetStartAngle)
                                {
                                    // Forward through 360 with the target below the later angle:
                                    // 359 to 1 with target 0.5 gives k = (0.5 + 360 - 359) / 2 =
                                    // 0.75.
                                    double k = (planetStartAngle + 360 - posSun.Angle) / (360 - f);
                                    var list = res;
                                    list.Add(new CicleDate(posSun.DateId.AddDays(k), num, false));
                                }
                            }
                        }
                        // Each day's row becomes the start of the next step.
                        posSun = eph;
                    }
                }
            }
            else if (StaticAstroData.ReturnPlanet > 0)
            {
                // ReturnPlanet of exactly 1 uses a window from five years before now to six years
                // after. The window starts 24 days after birth when birth is later than that
                // five-year mark. Every fall in angle is treated as forward motion through 360,
                // and each result is flagged false.
                DateTime dtFrom = dtNow.AddYears(-5);
                DateTime dtFrom2 = dtFrom.Date;
                if (dtBirth > dtFrom2)
                {
                    dtFrom2 = dtBirth.Date.AddDays(24);
                }
                DateTime dt = dtNow.AddYears(6);
                DateTime dt2 = dt.Date;
                List<TimeZoneValues> num2 = StaticAstroData.Gdc.GetTimeZonesList(TimeZoneId, dtFrom2, dt2);
                var ephList = astroCon.Query<EphemerideOne>("SELECT DateId," + pl.ToString() + " as Angle" + col + " FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dtFrom2), StaticAstroData.ToDateSqlite(dt2));
                if (ZodTypes == 2)
                {
                    foreach (var ephemeridesGeo in ephList)
                    {
                        ephemeridesGeo.DeltaSid += SidIncr;
                    }
                }
                // posRetr is the row for the window's first day, which the > bound of the list
                // query leaves out.
                EphemerideOne posRetr = astroCon.Query<EphemerideOne>("SELECT DateId," + pl.ToString() + " as Angle" + col + " FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dtFrom2)).FirstOrDefault();
                if (posRetr != null && ephList.Any())
                {
                    if (ZodTypes > 0)
                    {
                        if (ZodTypes == 2)
                        {
                            posRetr.DeltaSid += SidIncr;
                        }
                        posRetr.ToSidZod();
                    }
                    foreach (var eph in ephList)
                    {
                        if (ZodTypes > 0)
                        {
                            eph.ToSidZod();
                        }
                        if (eph.Angle > posRetr.Angle)
                        {
                            double f = eph.Angle - posRetr.Angle;
                            // Same crossing test as for a rise in the branch above, but with no
                            // limit on the size of the rise.
                            if (posRetr.Angle <= planetStartAngle && eph.Angle > planetStartAngle)
                            {
                                double k = (planetStartAngle - posRetr.Angle) / f;
                                var list = res;
                                list.Add(new CicleDate(posRetr.DateId.AddDays(k), num2, false));
                            }
                        }
                        else
                        {
                            double f = posRetr.Angle - eph.Angle;
                            // Any fall is handled as forward motion across 360 with arc 360 - f.
                            // Example: 358 to 10 with target 5 gives f = 348 and k = (5 + 360 -
                            // 358) / 12 ≈ 0.58.
                            if (posRetr.Angle <= planetStartAngle && planetStartAngle < 360)
                            {
                                double k = (planetStartAngle - posRetr.Angle) / (360 - f);
                                var list = res;
                                list.Add(new CicleDate(posRetr.DateId.AddDays(k), num2, false));
                            }
                            else if (planetStartAngle >= 0 && eph.Angle > planetStartAngle)
                            {
                                double k = (planetStartAngle + 360 - posRetr.Angle) / (360 - f);
                                var list = res;
                                list.Add(new CicleDate(posRetr.DateId.AddDays(k), num2, false));
                            }
                        }
                        posRetr = eph;
                    }
                }
            }
            else
            {
                // ReturnPlanet of 0 or less uses one narrow window per birthday, from five days
                // before to five days after. Windows run from the first birthday through thirty
                // years past the current year, and only the first crossing in each window is kept.
                List<TimeZoneValues> num3 = StaticAstroData.Gdc.GetTimeZonesList(TimeZoneId, dtBirth, dtNow.AddYears(30));
                // Example: birth year B and current year B+40 give 70 windows, for ages 1 to 70.
                int durYears = dtNow.Year - dtBirth.Year + 30;
                for (int i = 1; i <= durYears; i++)
                {
                    // AddYears keeps the month and day, so a 29 February birth moves to 28
                    // February in non-leap years.
                    DateTime dtBirthday = dtBirth.AddYears(i).Date;
                    DateTime dtFrom = dtBirthday.AddDays(-5);
                    DateTime dt = dtBirthday.AddDays(5);
                    var ephList = astroCon.Query<EphemerideOne>("SELECT DateId," + pl.ToString() + " as Angle" + col + " FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dtFrom), StaticAstroData.ToDateSqlite(dt));
                    if (ZodTypes == 2)
                    {
                        foreach (var ephemeridesGeo in ephList)
                        {
                            ephemeridesGeo.DeltaSid += SidIncr;
                        }
                    }
                    // The start row is the window's first day, which the > bound leaves out of
                    // ephList.
                    EphemerideOne posP = astroCon.Query<EphemerideOne>("SELECT DateId," + pl.ToString() + " as Angle" + col + " FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dtFrom)).FirstOrDefault();
                    if (posP != null && ephList.Any())
                    {
                        if (ZodTypes > 0)
                        {
                            if (ZodTypes == 2)
                            {
                                posP.DeltaSid += SidIncr;
                            }
                            posP.ToSidZod();
                        }
                        foreach (var eph in ephList)
                        {
                            if (ZodTypes > 0)
                            {
                                eph.ToSidZod();
                            }
                            if (eph.Angle > posP.Angle)
                            {
                                double f = eph.Angle - posP.Angle;
                                if (posP.Angle <= planetStartAngle && eph.Angle > planetStartAngle)
                                {
                                    double k = (planetStartAngle - posP.Angle) / f;
                                    var list = res;
                                    list.Add(new CicleDate(posP.DateId.AddDays(k), num3, false));
                                    // break leaves the day loop after the first hit, so each
                                    // birthday window adds at most one date.
                                    break;
                                }
                            }
                            else
                            {
                                double f = posP.Angle - eph.Angle;
                                if (posP.Angle <= planetStartAngle && planetStartAngle < 360)
                                {
                                    double k = (planetStartAngle - posP.Angle) / (360 - f);
                                    var list = res;
                                    list.Add(new CicleDate(posP.DateId.AddDays(k), num3, false));
                                    break;
                                }
                                else if (planetStartAngle >= 0 && eph.Angle > planetStartAngle)
                                {
                                    double k = (planetStartAngle + 360 - posP.Angle) / (360 - f);
                                    var list = res;
                                    list.Add(new CicleDate(posP.DateId.AddDays(k), num3, false));
                                    break;
                                }
                            }
                            posP = eph;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Finds the dates on which the Sun-minus-Moon difference returns to its birth value, from
        /// five years before now to six years after. Both the difference and its twin one circle
        /// away are tested, because daily values are unwrapped only against their neighbour and may
        /// sit on either side of zero.
        /// </summary>
        public List<CicleDate> GetMoonFazes()
        {
            var res = new List<CicleDate>();
            int TimeZoneId = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            EphemeridesMidle ephBirth = GetEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
            // orbNext is the same angle one circle the other way. Example: Sun 250 and Moon 50
            // give orb 200 and orbNext -160.
            float orb = ephBirth.Sun - ephBirth.Moon;
            float orbNext = orb;
            if (orb > 0)
            {
                orbNext -= 360;
            }
            else if (orb < 0)
            {
                orbNext += 360;
            }
            // The window starts 27 days after birth when birth falls within the last five years.
            DateTime dtFrom = StaticAstroData.CurrentDateTime.AddYears(-5).Date;
            if (StaticAstroData.PeopleBirthday > dtFrom)
            {
                dtFrom = StaticAstroData.PeopleBirthday.Date.AddDays(27);
            }
            DateTime dt = StaticAstroData.CurrentDateTime.AddYears(6).Date;
            var ephList = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dtFrom), StaticAstroData.ToDateSqlite(dt));
            EphemerideSunMoon posM = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dtFrom)).FirstOrDefault();
            var num = StaticAstroData.Gdc.GetTimeZonesList(TimeZoneId, dtFrom, dt);
            if (posM != null && ephList.Any())
            {
                foreach (var eph in ephList)
                {
                    // e1 and e2 are the previous and current Sun-minus-Moon differences.
                    float e1 = posM.Sun - posM.Moon;
                    float e2 = eph.Sun - eph.Moon;
                    // A change of more than 20 degrees in one day is taken as a wrap, and e1 is
                    // moved one circle toward e2. Example: e1 = -355 and e2 = -12 are 343 apart,
                    // so e1 becomes 5 and the day's change is -17.
                    if (Math.Abs(e2 - e1) > 20)
                    {
                        if (e1 > e2)
                        {
                            e1 -= 360;
                        }
                        else
                        {
                            e1 += 360;
                        }
                    }
                    // Rising difference: look for orb, then orbNext, in [e1, e2) and place the
                    // moment by the linear fraction of the day.
                    if (e2 > e1)
                    {
                        if (orb >= e1 && orb < e2)
                        {
                            float f = Math.Abs(orb - e1) / Math.Abs(e2 - e1);
                            var list = res;
                            list.Add(new CicleDate(posM.DateId.AddDays(f), num, false));
                        }
                        else if (orbNext >= e1 && orbNext < e2)
                        {
                            float f = Math.Abs(orbNext - e1) / Math.Abs(e2 - e1);
                            var list = res;
                            list.Add(new CicleDate(posM.DateId.AddDays(f), num, false));
                        }
                    }
                    else
                    {
                        // Falling difference: look for orbNext, then orb, in (e2, e1]. Example: e1
                        // = -150, e2 = -162 and orbNext = -160 give f = 10/12 ≈ 0.83 day. The
                        // else-if means at most one date is added per day.
                        if (orbNext <= e1 && orbNext > e2)
                        {
                            float f = Math.Abs(orbNext - e1) / Math.Abs(e1 - e2);
                            var list = res;
                            list.Add(new CicleDate(posM.DateId.AddDays(f), num, false));
                        }
                        else if (orb <= e1 && orb > e2)
                        {
                            float f = Math.Abs(orb - e1) / Math.Abs(e1 - e2);
                            var list = res;
                            list.Add(new CicleDate(posM.DateId.AddDays(f), num, false));
                        }
                    }
                    posM = eph;
                }
            }
            return res;
        }

        /// <summary>
        /// Fills in exact dates for aspect rows through SetDateWork, in three passes. First, WillBe
        /// rows are scanned forward over ten years from dt's day. Next, WasBefore rows plus WillBe
        /// rows still unset are scanned backward over ten years. Last, WasBefore rows still unset
        /// are scanned forward again. Each step compares both bodies' angles at two consecutive
        /// rows.
        /// </summary>
        public void GetAspectDates(IEnumerable<RowAspectInfo> aspRows, DateTime dt)
        {
            var rowsAspNow = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WillBe);
            // One row step is one day, so the fraction from IsAspectingExactly is scaled by 1440
            // minutes.
            int minutesNoCounted = 60 * 24;
            var dt2 = dt.Date;
            // dtFrom is the later bound, ten years ahead, and dtTo the earlier, ten years back.
            // The time-zone list covers the whole twenty years.
            var dtFrom = dt2.AddYears(10);
            var dtTo = dt2.AddYears(-10);

            // The first row becomes pos and the rest, from the second day on, are walked as
            // posNext. pos0 keeps the start for the third pass, which walks the same list again.
            IEnumerable<RealEphemerides> list = GetRealEphemerides(dt2, dtFrom);
            var pos = list.FirstOrDefault();
            list = list.Skip(1);

            var pos0 = pos;
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTimeZoneId(), dtTo, dtFrom);

            if (rowsAspNow.Any() && pos != null)
            {
                foreach (var posNext in list)
                {
                    foreach (var row in rowsAspNow)
                    {
                        // IsNotCounted is checked for every row at every step, so what SetDateWork
                        // does to that flag decides whether a row can take a later date as well.
                        if (row.IsNotCounted)
                        {
                            float a01 = row.Instance1.Instance.PropertyFunc(pos);
                            float a02 = row.Instance2.Instance.PropertyFunc(pos);
                            float a1 = row.Instance1.Instance.PropertyFunc(posNext);
                            float a2 = row.Instance2.Instance.PropertyFunc(posNext);
                            var delta = row.AspectPart.AspectWork.IsAspectingExactly(a01, a02, a1, a2);
                            if (delta.IsMidle)
                            {
                                // Forward scan: the exact moment lies Part of a day after pos.
                                row.SetDateWork(pos.DateId.AddMinutes(minutesNoCounted * delta.Part), listGmt);
                            }
                        }
                    }
                    pos = posNext;
                }
            }

            dtFrom = dt2.AddDays(1);

            // The backward scan starts one day later, so the step between dt's day and the next
            // day is also searched, with the next day as the first later row.
            IEnumerable<RealEphemerides> listBack = GetRealEphemerides(dtFrom, dtTo, true);
            pos = listBack.FirstOrDefault();
            var list1 = listBack.Skip(1);

            var listAsp = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WasBefore).ToList();
            // Forward-looking rows that found nothing ahead are searched in the past too. AddRange
            // copies them in at this point, and the IsNotCounted test inside the loop still
            // filters them.
            var listAspNow = rowsAspNow.Where(a => a.IsNotCounted);
            if(listAspNow.Any())
            {
                listAsp.AddRange(listAspNow);
            }

            if (listAsp.Any() && pos != null)
            {
                foreach (var posNext in list1)
                {
                    foreach (var row in listAsp)
                    {
                        if (row.IsNotCounted)
                        {
                            // Here pos is the later row and posNext the earlier one. Angles are
                            // passed later-first, and the moment lies Part of a day before pos.
                            float a01 = row.Instance1.Instance.PropertyFunc(pos);
                            float a02 = row.Instance2.Instance.PropertyFunc(pos);
                            float a1 = row.Instance1.Instance.PropertyFunc(posNext);
                            float a2 = row.Instance2.Instance.PropertyFunc(posNext);
                            var delta = row.AspectPart.AspectWork.IsAspectingExactly(a01, a02, a1, a2);
                            if (delta.IsMidle)
                            {
                                row.SetDateWork(pos.DateId.AddMinutes(-minutesNoCounted * delta.Part), listGmt);
                            }
                        }
                    }
                    pos = posNext;
                }
            }
            // Third pass: WasBefore rows that found nothing in the past are searched forward,
            // restarting from the first forward row.
            pos = pos0;
            // The list is rebuilt from rows still unset. Rows copied in from the WillBe group drop
            // out on the AspTime test.
            listAsp = listAsp.Where(a => a.IsNotCounted && a.AspectPart.AspTime == AspectTime.WasBefore).ToList();
            if (listAsp.Any() && pos != null)
            {                
                foreach (var posNext in list)
                {
                    foreach (var row in listAsp)
                    {
                        if (row.IsNotCounted)
                        {
                            float a01 = row.Instance1.Instance.PropertyFunc(pos);
                            float a02 = row.Instance2.Instance.PropertyFunc(pos);
                            float a1 = row.Instance1.Instance.PropertyFunc(posNext);
                            float a2 = row.Instance2.Instance.PropertyFunc(posNext);
                            var delta = row.AspectPart.AspectWork.IsAspectingExactly(a01, a02, a1, a2);
                            if (delta.IsMidle)
                            {
                                row.SetDateWork(pos.DateId.AddMinutes(minutesNoCounted * delta.Part), listGmt);
                            }
                        }
                    }
                    pos = posNext;
                }
            }

        }

        /// <summary>
        /// For each row, finds the period during which the aspect is within orb and stores it
        /// through SetPeriodDateWork. IsAspectingByOrb reports IsOk and leaves Date2 at
        /// DateTime.MinValue when only one edge of the period lies in the rows searched. The
        /// missing edge is then looked for up to five years the other way.
        /// </summary>
        public void GetAspectOrbDates(IEnumerable<RowAspectInfo> aspRows, DateTime date)
        {
            DateTime date1 = date.Date;
            DateTime date1a = date.AddYears(15);
            DateTime dateBef = date.AddYears(-15);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTimeZoneId(), dateBef, date1a);

            foreach (var aspRow in aspRows)
            {
                DateTime dtCycle = aspRow.AspectGmtDate.Date;
                // When the exact moment falls on the same day as date, the first search covers
                // only that day and the next, with both ends inclusive.
                if (dtCycle == date1)
                {
                    DateTime dtFrom = date1;
                    DateTime dt = dtCycle.AddDays(1);
                    var list = GetRealEphemerides(dtFrom, dt, false, orEqual: true);
                    var resDates = aspRow.AspectPart.AspectWork.IsAspectingByOrb(list, aspRow.Instance1.Instance, aspRow.Instance2.Instance);

                    if (resDates.IsOk)
                    {
                        if (resDates.Date2 == DateTime.MinValue)
                        {
                            // An edge found before the exact moment opens the period, so the
                            // closing edge is searched forward from the next day. Otherwise the
                            // edge closes the period and the opening edge is searched backward.
                            if (resDates.Date1 < aspRow.AspectGmtDate)
                            {
                                var dt2 = dt.AddYears(5);
                                var list2 = GetRealEphemerides(dt, dt2);
                                var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb(list2, aspRow.Instance1.Instance, aspRow.Instance2.Instance);
                                aspRow.SetPeriodDateWork(resDates, resDates2, listGmt);
                            }
                            else
                            {
                                var dt2 = dtFrom.AddYears(-5);
                                var list2 = GetRealEphemerides(dtFrom, dt2, true);
                                var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb(list2, aspRow.Instance1.Instance, aspRow.Instance2.Instance);
                                aspRow.SetPeriodDateWork(resDates2, resDates, listGmt);
                            }
                        }
                        else
                        {
                            aspRow.SetPeriodDateWork(resDates, resDates, listGmt);
                        }
                    }
                    else
                    {
                        // Nothing in orb on those two days: search five years ahead, and if a
                        // period is found there, also search five years back from date.
                        var dt2 = dt.AddYears(5);
                        var list2 = GetRealEphemerides(dt, dt2).ToList();
                        var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb(list2, aspRow.Instance1.Instance, aspRow.Instance2.Instance);
                        if (resDates2.IsOk)
                        {
                            var dt3 = dtFrom.AddYears(-5);
                            var list3 = GetRealEphemerides(dtFrom, dt3, true);
                            var resDates3 = aspRow.AspectPart.AspectWork.IsAspectingByOrb(list3, aspRow.Instance1.Instance, aspRow.Instance2.Instance);
                            aspRow.SetPeriodDateWork(resDates2, resDates3, listGmt);
                        }
                        else
                        {
                            // When nothing is found ahead either, the unsuccessful result is
                            // passed on, and SetPeriodDateWork handles a result that is not IsOk.
                            aspRow.SetPeriodDateWork(resDates2, resDates2, listGmt);
                        }
                    }

                }
                else
                {
                    // девиация от дня запуска до +5 лет с обратным расчетом до -5 лет                    
                    DateTime dt2 = dtCycle.AddYears(5);
                    // Exact moment on another day: search five years forward from that day.
                    var list = GetRealEphemerides(dtCycle, dt2);
                    var resDates = aspRow.AspectPart.AspectWork.IsAspectingByOrb(list, aspRow.Instance1.Instance, aspRow.Instance2.Instance);
                    if (resDates.IsOk)
                    {
                        if (resDates.Date2 == DateTime.MinValue)
                        {
                            var dt22 = dtCycle.AddYears(-5);
                            // If the single edge lies on a later day than the exact day, the
                            // backward search starts one day after the exact day, so the exact
                            // day's step is included. Otherwise it starts on the exact day.
                            var from = resDates.Date1.Date > dtCycle ? dtCycle.AddDays(1) : dtCycle;
                            var list1 = GetRealEphemerides(from, dt22, true);
                            var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb(list1, aspRow.Instance1.Instance, aspRow.Instance2.Instance);
                            aspRow.SetPeriodDateWork(resDates, resDates2, listGmt);
                        }
                        else
                        {
                            aspRow.SetPeriodDateWork(resDates, resDates, listGmt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same period search for one exact transit aspect and returns the formatted local
        /// period. It returns an empty string when no in-orb period is found in the five years from
        /// the exact day.
        /// </summary>
        public string GetAspectOrbDates(ExactAspectInfoDate aspRow)
        {
            DateTime date1 = aspRow.DateCicle.Date;
            DateTime date1a = date1.AddYears(15);
            DateTime dateBef = date1.AddYears(-15);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dateBef, date1a);

            // dtFrom and dtTo are five years before and after the exact day. The forward search
            // includes both of its ends.
            DateTime dtFrom = date1.AddYears(-5);
            DateTime dtTo = date1.AddYears(5);
            var list = GetRealEphemerides(date1, dtTo, orEqual: true);
            var resDates = aspRow.AspectInst.IsAspectingByOrb(list, aspRow.TransitInstance, aspRow.Transit2NatalInstance);

            if (resDates.IsOk)
            {
                if (resDates.Date2 == DateTime.MinValue)
                {
                    // With only one edge ahead, the other edge is searched backward and the
                    // backward result is passed first. GetPeriodDateWork orders the two ends in
                    // any case.
                    var list2 = GetRealEphemerides(date1, dtFrom, true, orEqual: true);
                    var resDates2 = aspRow.AspectInst.IsAspectingByOrb(list2, aspRow.TransitInstance, aspRow.Transit2NatalInstance);
                    return GetPeriodDateWork(resDates2, resDates, listGmt);
                }
                else
                {
                    return GetPeriodDateWork(resDates, resDates, listGmt);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same as the overload above, for an AspectDual, comparing its transit instance with its
        /// natal instance.
        /// </summary>
        public string GetAspectOrbDates(AspectDual aspRow)
        {
            DateTime date1 = aspRow.DateCicle.Date;
            DateTime date1a = date1.AddYears(15);
            DateTime dateBef = date1.AddYears(-15);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dateBef, date1a);

            DateTime dtFrom = date1.AddYears(-5);
            DateTime dtTo = date1.AddYears(5);
            var list = GetRealEphemerides(date1, dtTo, orEqual: true);
            var resDates = aspRow.AspectInst.IsAspectingByOrb(list, aspRow.TranzitInst, aspRow.NatalInst);

            if (resDates.IsOk)
            {
                if (resDates.Date2 == DateTime.MinValue)
                {
                    var list2 = GetRealEphemerides(date1, dtFrom, true, orEqual: true);
                    var resDates2 = aspRow.AspectInst.IsAspectingByOrb(list2, aspRow.TranzitInst, aspRow.NatalInst);
                    return GetPeriodDateWork(resDates2, resDates, listGmt);
                }
                else
                {
                    return GetPeriodDateWork(resDates, resDates, listGmt);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Formats a period from one or two orb results as two local date strings joined by " - ".
        /// The end is date1.Date2 when it is set, else date2.Date1, and the two ends are swapped if
        /// out of order.
        /// </summary>
        public string GetPeriodDateWork(AspectDeltaOrb date1, AspectDeltaOrb date2, List<TimeZoneValues> timeZones)
        {
            DateTime dt1 = date1.Date1;
            DateTime dt2 = date1.Date2 == DateTime.MinValue ? date2.Date1 : date1.Date2;
            if (dt1 > dt2)
            {
                dt1 = dt2;
                dt2 = date1.Date1;
            }

            // With no time-zone list, DateTime.ToLocalTime uses the machine's own zone, so the
            // output depends on where the program runs.
            if (timeZones == null)
            {
                dt1 = dt1.ToLocalTime();
                dt2 = dt2.ToLocalTime();
            }
            else
            {
                // The first guess at the offset is the current chart's GMT. It becomes the
                // person's GMT when the list's first entry belongs to the person's city zone.
                var tz = timeZones.FirstOrDefault();
                var city = StaticAstroData.PeopleCity;
                double gmt2 = StaticAstroData.CurrentGmt;

                if (tz != null && city != null)
                {
                    if (tz.TimeZoneId == city.TimeZoneId)
                    {
                        gmt2 = StaticAstroData.PeopleGmt;
                    }
                }

                // Adding the guess turns the stored time into an approximate local time, which is
                // what DateTimeSince is compared with. LastOrDefault takes the last entry, in list
                // order, that has started by then.
                DateTime temp1 = dt1.AddHours(gmt2);
                DateTime temp2 = dt2.AddHours(gmt2);

                var tzones1 = timeZones.LastOrDefault(t => t.DateTimeSince <= temp1);
                var tzones2 = timeZones.LastOrDefault(t => t.DateTimeSince <= temp2);

                double gmtv1 = tzones1 == null ? gmt2 : tzones1.GmtValue;
                double gmtv2 = tzones2 == null ? gmt2 : tzones2.GmtValue;

                // Example: 10:00 with a guess of 3 gives 13:00. If the last entry started by 13:00
                // has GmtValue 4, the time shown is 14:00. With no such entry the guess itself is
                // added.
                dt1 = dt1.AddHours(gmtv1);
                dt2 = dt2.AddHours(gmtv2);
            }

            return StaticAstroData.ToStringOptimal(dt1) + " - " + StaticAstroData.ToStringOptimal(dt2);
        }

        /// <summary>
        /// Counterpart of GetAspectDates for rows where one side is a fixed value: the moving
        /// body's angle is compared with a constant at both ends of each step. It uses Ephemerides
        /// rows and the saved TimeZone setting for local times, with the same three passes.
        /// </summary>
        public void GetAspectDates2(IEnumerable<RowAspectInfo> aspRows, DateTime dt)
        {

            var rowsAspNow = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WillBe);
            int minutesNoCounted = 60 * 24;
            var dt2 = dt.Date;
            var dtFrom = dt2.AddYears(10);
            var dtTo = dt2.AddYears(-10);

            IEnumerable<Ephemerides> list = GetUnrealEphemerides(dt2, dtFrom);
            var pos = list.FirstOrDefault();
            list = list.Skip(1);

            var pos0 = pos;
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtTo, dtFrom);

            if (rowsAspNow.Any() && pos != null)
            {
                foreach (var posNext in list)
                {
                    foreach (var row in rowsAspNow)
                    {
                        if (row.IsNotCounted)
                        {
                            SkyInstanceNameValue sp;
                            double hv;
                            // Without a second instance, the row aspects Instance1 to a house
                            // value. With one, Instance2 moves against Instance1's stored chart
                            // value.
                            if (row.Instance2 == null)
                            {
                                sp = row.Instance1;
                                hv = row.HouseValue;
                            }
                            else
                            {
                                sp = row.Instance2;
                                hv = row.Instance1.Value;
                            }
                            double a01 = sp.Instance.PropertyFunc(pos);
                            double a1 = sp.Instance.PropertyFunc(posNext);
                            // The constant hv is passed as both the earlier and the later second
                            // angle.
                            var delta = row.AspectPart.AspectWork.IsAspectingExactly(a01, hv, a1, hv);
                            if (delta.IsMidle)
                            {
                                row.SetDateWork(pos.DateId.AddMinutes(minutesNoCounted * delta.Part), listGmt);
                            }
                        }
                    }
                    pos = posNext;
                }
            }

            dtFrom = dt2.AddDays(1);

            // Backward pass from one day after dt's day, pairing rows as in GetAspectDates.
            IEnumerable<Ephemerides> listBack = GetUnrealEphemerides(dtFrom, dtTo, true);
            pos = listBack.FirstOrDefault();
            var list1 = listBack.Skip(1);

            var listAsp = aspRows.Where(a => a.AspectPart.AspTime == AspectTime.WasBefore).ToList();
            var listAspNow = rowsAspNow.Where(a => a.IsNotCounted);
            if (listAspNow.Any())
            {
                listAsp.AddRange(listAspNow);
            }

            if (listAsp.Any() && pos != null)
            {
                foreach (var posNext in list1)
                {
                    foreach (var row in listAsp)
                    {
                        if (row.IsNotCounted)
                        {
                            SkyInstanceNameValue sp;
                            double hv;
                            if (row.Instance2 == null)
                            {
                                sp = row.Instance1;
                                hv = row.HouseValue;
                            }
                            else
                            {
                                sp = row.Instance2;
                                hv = row.Instance1.Value;
                            }
                            double a01 = sp.Instance.PropertyFunc(pos);
                            double a1 = sp.Instance.PropertyFunc(posNext);
                            var delta = row.AspectPart.AspectWork.IsAspectingExactly(a01, hv, a1, hv);
                            if (delta.IsMidle)
                            {
                                // The moment lies Part of a day before the later row pos.
                                row.SetDateWork(pos.DateId.AddMinutes(-minutesNoCounted * delta.Part), listGmt);
                            }
                        }
                    }
                    pos = posNext;
                }
            }
            pos = pos0;
            // Third pass: WasBefore rows still unset are searched forward from the first day.
            listAsp = listAsp.Where(a => a.IsNotCounted && a.AspectPart.AspTime == AspectTime.WasBefore).ToList();
            if (listAsp.Any() && pos != null)
            {
                foreach (var posNext in list)
                {
                    foreach (var row in listAsp)
                    {
                        if (row.IsNotCounted)
                        {
                            SkyInstanceNameValue sp;
                            double hv;
                            if (row.Instance2 == null)
                            {
                                sp = row.Instance1;
                                hv = row.HouseValue;
                            }
                            else
                            {
                                sp = row.Instance2;
                                hv = row.Instance1.Value;
                            }
                            double a01 = sp.Instance.PropertyFunc(pos);
                            double a1 = sp.Instance.PropertyFunc(posNext);
                            var delta = row.AspectPart.AspectWork.IsAspectingExactly(a01, hv, a1, hv);
                            if (delta.IsMidle)
                            {
                                row.SetDateWork(pos.DateId.AddMinutes(minutesNoCounted * delta.Part), listGmt);
                            }
                        }
                    }
                    pos = posNext;
                }
            }

        }

        /// <summary>
        /// Orb-period counterpart of GetAspectOrbDates for a moving body against a fixed value,
        /// using IsAspectingByOrb2 with the fixed side's planet and value. The search windows and
        /// edge handling follow the same pattern, and local times use the transit time zone.
        /// </summary>
        public void GetAspectOrbDates2(IEnumerable<RowAspectInfo> aspRows, DateTime date)
        {
            DateTime date1 = date.Date;
            DateTime date1a = date.AddYears(15);
            DateTime dateBef = date.AddYears(-15);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dateBef, date1a);

            foreach (var aspRow in aspRows)
            {
                DateTime dtCycle = aspRow.AspectGmtDate.Date;
                if (dtCycle == date1)
                {
                    DateTime dtFrom = date1;
                    DateTime dt = dtCycle.AddDays(1);
                    SkyInstanceNameValue sp;
                    float hv;
                    Planet pl;
                    // For a house aspect, pl is the moving instance's own planet and hv the house
                    // value. Otherwise pl is Instance1's planet and hv its stored value, held
                    // fixed against Instance2.
                    if (aspRow.Instance2 == null)
                    {
                        sp = aspRow.Instance1;
                        hv = (float)aspRow.HouseValue;
                        pl = sp.Instance.PlanetEnum;
                    }
                    else
                    {
                        sp = aspRow.Instance2;
                        hv = aspRow.Instance1.Value;
                        pl = aspRow.Instance1.Instance.PlanetEnum;
                    }
                    var list = GetUnrealEphemerides(dtFrom, dt, orEqual: true);
                    var resDates = aspRow.AspectPart.AspectWork.IsAspectingByOrb2(list, sp.Instance, pl, hv);

                    if (resDates.IsOk)
                    {
                        if (resDates.Date2 == DateTime.MinValue)
                        {
                            if (resDates.Date1 < aspRow.AspectGmtDate)
                            {
                                var dt2 = dt.AddYears(5);
                                var list2 = GetUnrealEphemerides(dt, dt2);
                                var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb2(list2, sp.Instance, pl, hv);
                                aspRow.SetPeriodDateWork(resDates, resDates2, listGmt);
                            }
                            else
                            {
                                var dt2 = dtFrom.AddYears(-5);
                                var list2 = GetUnrealEphemerides(dtFrom, dt2, true);
                                var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb2(list2, sp.Instance, pl, hv);
                                aspRow.SetPeriodDateWork(resDates2, resDates, listGmt);
                            }
                        }
                        else
                        {
                            aspRow.SetPeriodDateWork(resDates, resDates, listGmt);
                        }
                    }
                    else
                    {
                        var dt2 = dt.AddYears(5);
                        var list2 = GetUnrealEphemerides(dt, dt2).ToList();
                        var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb2(list2, sp.Instance, pl, hv);
                        if (resDates2.IsOk)
                        {
                            var dt3 = dtFrom.AddYears(-5);
                            var list3 = GetUnrealEphemerides(dtFrom, dt3, true);
                            var resDates3 = aspRow.AspectPart.AspectWork.IsAspectingByOrb2(list3, sp.Instance, pl, hv);
                            aspRow.SetPeriodDateWork(resDates2, resDates3, listGmt);
                        }
                        else
                        {
                            aspRow.SetPeriodDateWork(resDates2, resDates2, listGmt);
                        }
                    }

                }
                else
                {
                    // Same choice of moving instance, fixed value and planet as in the same-day
                    // branch.
                    SkyInstanceNameValue sp;
                    float hv;
                    Planet pl;
                    if (aspRow.Instance2 == null)
                    {
                        sp = aspRow.Instance1;
                        hv = (float)aspRow.HouseValue;
                        pl = sp.Instance.PlanetEnum;
                    }
                    else
                    {
                        sp = aspRow.Instance2;
                        hv = aspRow.Instance1.Value;
                        pl = aspRow.Instance1.Instance.PlanetEnum;
                    }
                    // девиация от дня запуска до +5 лет с обратным расчетом до -5 лет
                    DateTime fromDate = dtCycle;
                    DateTime dt2 = fromDate.AddYears(5);
                    var list = GetUnrealEphemerides(fromDate, dt2);
                    var resDates = aspRow.AspectPart.AspectWork.IsAspectingByOrb2(list, sp.Instance, pl, hv);
                    if (resDates.IsOk)
                    {
                        if (resDates.Date2 == DateTime.MinValue)
                        {
                            var dt22 = dtCycle.AddYears(-5);
                            var from = resDates.Date1.Date > dtCycle ? dtCycle.AddDays(1) : dtCycle;
                            var list1 = GetUnrealEphemerides(from, dt22, true);
                            var resDates2 = aspRow.AspectPart.AspectWork.IsAspectingByOrb2(list1, sp.Instance, pl, hv);
                            aspRow.SetPeriodDateWork(resDates, resDates2, listGmt);
                        }
                        else
                        {
                            aspRow.SetPeriodDateWork(resDates, resDates, listGmt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the formatted in-orb period of a transit to the fixed natal value NatalValue, or
        /// an empty string when none is found within five years ahead.
        /// </summary>
        public string GetAspectOrbDates2(ExactAspectInfoDate aspRow)
        {
            DateTime date1 = aspRow.DateCicle.Date;
            DateTime date1a = date1.AddYears(15);
            DateTime dateBef = date1.AddYears(-15);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dateBef, date1a);

            DateTime dtFrom = date1.AddYears(-5);
            DateTime dtTo = date1.AddYears(5);
            var list = GetUnrealEphemerides(date1, dtTo, orEqual: true);
            var resDates = aspRow.AspectInst.IsAspectingByOrb2(list, aspRow.TransitInstance, aspRow.Transit2NatalInstance.PlanetEnum, aspRow.NatalValue);

            if (resDates.IsOk)
            {
                if (resDates.Date2 == DateTime.MinValue)
                {
                    var list2 = GetUnrealEphemerides(date1, dtFrom, true, orEqual: true);
                    var resDates2 = aspRow.AspectInst.IsAspectingByOrb2(list2, aspRow.TransitInstance, aspRow.Transit2NatalInstance.PlanetEnum, aspRow.NatalValue);
                    return GetPeriodDateWork(resDates2, resDates, listGmt);
                }
                else
                {
                    return GetPeriodDateWork(resDates, resDates, listGmt);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same search for an AspectDual, with its Natal planet and NatalValue as the fixed side.
        /// </summary>
        public string GetAspectOrbDates2(AspectDual aspRow)
        {
            DateTime date1 = aspRow.DateCicle.Date;
            DateTime date1a = date1.AddYears(15);
            DateTime dateBef = date1.AddYears(-15);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.GetTransitTimeZoneId(), dateBef, date1a);

            DateTime dtFrom = date1.AddYears(-5);
            DateTime dtTo = date1.AddYears(5);
            var list = GetUnrealEphemerides(date1, dtTo, orEqual: true);
            var resDates = aspRow.AspectInst.IsAspectingByOrb2(list, aspRow.TranzitInst, aspRow.Natal, aspRow.NatalValue);

            if (resDates.IsOk)
            {
                if (resDates.Date2 == DateTime.MinValue)
                {
                    var list2 = GetUnrealEphemerides(date1, dtFrom, true, orEqual: true);
                    var resDates2 = aspRow.AspectInst.IsAspectingByOrb2(list2, aspRow.TranzitInst, aspRow.Natal, aspRow.NatalValue);
                    return GetPeriodDateWork(resDates2, resDates, listGmt);
                }
                else
                {
                    return GetPeriodDateWork(resDates, resDates, listGmt);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Lazily yields exact aspects between every pair of planets in PlanetFullUse0, over one
        /// year from today's date at GMT. The query itself runs only when the result is first
        /// enumerated.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkCalendar()
        {
            var planets = SkyInstance.PlanetFullUse0.ToList();
            var asps = Aspect.ListActiveAspects;
            DateTime dt1 = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);
            DateTime dt2 = dt1.Date;
            DateTime dt3 = dt2.AddYears(1);
            var list = GetRealEphemerides(dt2, dt3);
            RealEphemerides pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    // i stops one before the end and j starts after i, so each unordered pair is
                    // tested once. For example, 10 planets give 45 pairs per day step.
                    for (int i = 0; i < planets.Count - 1; i++)
                    {
                        var pl1 = planets[i];
                        float a01 = pl1.PropertyFunc(pos0);
                        float a1 = pl1.PropertyFunc(pos);
                        for (int j = i + 1; j < planets.Count; j++)
                        {
                            var pl2 = planets[j];
                            foreach (var asp in asps)
                            {
                                float a02 = pl2.PropertyFunc(pos0);
                                float a2 = pl2.PropertyFunc(pos);
                                var delta = asp.IsAspectingExactly(a01, a02, a1, a2);
                                if (delta.IsMidle)
                                {
                                    // The date is pos0's date plus Part of a day, in table time.
                                    // No time-zone list is passed here.
                                    yield return new AspectDual(pl1, pl2, asp, pos0.DateId.AddDays(delta.Part));
                                }
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Lazily yields exact aspects over one year from today, from each moving planet in
        /// PlanetFullUse1 to each natal point, using every active aspect. Each moving planet is
        /// also checked against each natal house cusp using only the first aspect in the list.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkTranzit()
        {
            var planetSettings = SkyInstance.PlanetFullUse1;
            var natalInfo = SkyInstanceNameValue.ListInstanceFullUse;
            var homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            var asps = Aspect.ListAspect.Where(a => a.Active > 0);

            // aspPar is ListAspect[0], the same first aspect the Moon methods use as aspNew. It is
            // the only aspect tested against house cusps.
            Aspect aspPar = Aspect.ListAspect[0];

            DateTime dt1 = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);
            DateTime dt2 = dt1.Date;
            DateTime dt3 = dt2.AddYears(1);
            var list = GetUnrealEphemerides(dt2, dt3);
            Ephemerides pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    foreach (var planetSetting in planetSettings)
                    {
                        float a01 = planetSetting.PropertyFunc(pos0);
                        float a1 = planetSetting.PropertyFunc(pos);
                        foreach (var natalPlanet in natalInfo)
                        {
                            foreach (var asp in asps)
                            {
                                // The natal value does not move, so it is passed as both first
                                // angles, alongside the moving planet's two positions.
                                var delta = asp.IsAspectingExactly(natalPlanet.Value, a01, natalPlanet.Value, a1);
                                if (delta.IsMidle)
                                {
                                    yield return new AspectDual(natalPlanet, planetSetting, asp, pos0.DateId.AddDays(delta.Part));
                                }
                            }
                        }

                        foreach (var houseNatal in homesNatal)
                        {
                            var delta = aspPar.IsAspectingExactly(houseNatal.Value, a01, houseNatal.Value, a1);
                            if (delta.IsMidle)
                            {
                                yield return new AspectDual(houseNatal, planetSetting, aspPar, pos0.DateId.AddDays(delta.Part));
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Lazily yields progressed-to-natal aspects. Day rows are scanned from the progressed
        /// chart's date Eph2, backward when ReverseDirection is set, and CalcProgrDate turns each
        /// hit into a real date. Hits on or before now are dropped.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkProgresses(bool ternar = false)
        {
            var dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);
            var planetSettings = SkyInstance.PlanetFullUse1;
            var natalInfo = SkyInstanceNameValue.ListInstanceFullUse;
            var homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            var asps = Aspect.ListActiveAspects;
            Aspect aspPar = Aspect.ListAspect[0];

            DateTime dt0 = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
            DateTime dt1 = StaticAstroData.Eph2.DateId.Date;
            // 11 days of rows cover about a decade of real time at one day per year. When ternar
            // is set, 120 days are scanned instead.
            int shag = ternar ? 120 : 11;
            DateTime dt2 = StaticAstroData.ReverseDirection ? dt1.AddDays(-shag) : dt1.AddDays(shag);
            var list = GetUnrealEphemerides(dt1, dt2, StaticAstroData.ReverseDirection);
            Ephemerides pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    foreach (var planetSetting in planetSettings)
                    {
                        float a01 = planetSetting.PropertyFunc(pos0);
                        float a1 = planetSetting.PropertyFunc(pos);
                        foreach (var natalPlanet in natalInfo)
                        {
                            foreach (var asp in asps)
                            {
                                var delta = asp.IsAspectingExactly(natalPlanet.Value, a01, natalPlanet.Value, a1);
                                if (delta.IsMidle)
                                {
                                    // The filter keeps only mapped dates later than the current
                                    // moment at GMT.
                                    var dt = CalcProgrDate(delta, pos0, dt0, ternar);
                                    if(dt > dtStart)
                                    {
                                        yield return new AspectDual(natalPlanet, planetSetting, asp, dt);
                                    }
                                }
                            }
                        }

                        foreach (var houseNatal in homesNatal)
                        {
                            var delta = aspPar.IsAspectingExactly(houseNatal.Value, a01, houseNatal.Value, a1);
                            if (delta.IsMidle)
                            {
                                var dt = CalcProgrDate(delta, pos0, dt0, ternar);
                                if (dt > dtStart)
                                {
                                    yield return new AspectDual(houseNatal, planetSetting, aspPar, dt);
                                }
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Progressed-to-progressed variant: the same window and date mapping, applied to pairs of
        /// planets from PlanetFullUse0.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkProgres1(bool ternar = false)
        {
            var dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);
            var planets = SkyInstance.PlanetFullUse0.ToList();            
            var asps = Aspect.ListActiveAspects;


            DateTime dt0 = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
            DateTime dt1 = StaticAstroData.Eph2.DateId.Date;
            int shag = ternar ? 120 : 11;
            DateTime dt2 = StaticAstroData.ReverseDirection ? dt1.AddDays(-shag) : dt1.AddDays(shag);
            var list = GetUnrealEphemerides(dt1, dt2, StaticAstroData.ReverseDirection);
            Ephemerides pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    // i runs to the last index here, but that index has no partner, so the pairs
                    // are the same as in GetAspectWorkCalendar.
                    for (int i = 0; i < planets.Count; i++)
                    {
                        var pl1 = planets[i];
                        float a01 = pl1.PropertyFunc(pos0);
                        float a1 = pl1.PropertyFunc(pos);
                        for(int j=i+1; j<planets.Count; j++)
                        {
                            var pl2 = planets[j];
                            float a02 = pl2.PropertyFunc(pos0);
                            float a2 = pl2.PropertyFunc(pos);
                            foreach (var asp in asps)
                            {
                                var delta = asp.IsAspectingExactly(a01, a02, a1, a2);
                                if (delta.IsMidle)
                                {
                                    var dt = CalcProgrDate(delta, pos0, dt0, ternar);
                                    if (dt > dtStart)
                                    {
                                        yield return new AspectDual(pl1, pl2, asp, dt);
                                    }
                                }
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Maps a moment in the day-row scan to a real date. Each whole day since birth counts as
        /// one year, and the leftover hours, minutes and seconds count as that fraction of a year,
        /// or of GetMonth() when ternar. In reverse the span is measured backward from birth but
        /// still added forward to it.
        /// </summary>
        DateTime CalcProgrDate(AspectDelta aspDelta, Ephemerides pos0, DateTime dt0, bool ternar)
        {
            DateTime date = StaticAstroData.ReverseDirection ? pos0.DateId.AddDays(-aspDelta.Part) : pos0.DateId.AddDays(aspDelta.Part);
            TimeSpan ts = StaticAstroData.ReverseDirection ? dt0 - date : date - dt0;
            // years is the count of whole days in the span. For example, 30 days 12 hours gives
            // 30.
            int years = ts.Days;
            if (StaticAstroData.YearType > 0 | ternar)
            {
                double yearLength = ternar ? StaticAstroData.GetMonth() : StaticAstroData.YearLength();
                // Example with a year length of 365.25: 30 days 12 hours maps to 30 × 365.25 + 0.5
                // × 365.25 = 11140.125 days after birth.
                double lastPart = yearLength * (ts.Hours / 24.0 + ts.Minutes / 1440.0 + ts.Seconds / 86400.0);
                date = dt0.AddDays(years * yearLength + lastPart);
            }
            else
            {
                // Calendar years: AddYears keeps the birth month and day, and the leftover
                // fraction is scaled by CalendarYearLength for the reached year and the birth
                // month.
                double lastPart = StaticAstroData.CalendarYearLength(dt0.Year + years, dt0.Month) * (ts.Hours / 24.0 + ts.Minutes / 1440.0 + ts.Seconds / 86400.0);
                date = dt0.AddYears(years).AddDays(lastPart);
            }
            return date;
        }

        /// <summary>
        /// Lazily yields minor-progression aspects to natal points. The scan covers three
        /// GetMonth() lengths from Eph2's date, in the scan direction. Each hit's distance from
        /// Eph's date is stretched by YearLength(0, 0) divided by GetMonth(), and hits on or before
        /// now are dropped.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkMinorProgres()
        {
            var dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);

            var planetSettings = SkyInstance.PlanetFullUse1;
            var natalInfo = SkyInstanceNameValue.ListInstanceFullUse;
            var homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            var asps = Aspect.ListAspect.Where(a => a.Active > 0);
            Aspect aspPar = Aspect.ListAspect[0];
            DateTime DtEp0 = StaticAstroData.Eph.DateId;
            DateTime DtBirth = StaticAstroData.Eph2.DateId.Date;
            float monthlength = StaticAstroData.GetMonth();
            float yearlength = StaticAstroData.YearLength(0, 0);
            // Example with hypothetical lengths 360 and 30: cofec is 12, so a hit 2.5 days after
            // the base date maps to 30 days after it.
            float cofec = yearlength / monthlength;
            DateTime DtStart = DtBirth;
            // DtBirth holds Eph2's date, and the scan runs from it to three month lengths away,
            // forward or backward.
            DateTime DtEnd = !StaticAstroData.ReverseDirection ? StaticAstroData.Eph2.DateId.AddDays(3 * monthlength).Date : StaticAstroData.Eph2.DateId.AddDays(-3 * monthlength).Date;
            var list = GetUnrealEphemerides(DtStart, DtEnd, StaticAstroData.ReverseDirection);
            Ephemerides pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    foreach (var planetSetting in planetSettings)
                    {
                        float a01 = planetSetting.PropertyFunc(pos0);
                        float a1 = planetSetting.PropertyFunc(pos);
                        foreach (var natalPlanet in natalInfo)
                        {
                            foreach (var asp in asps)
                            {
                                var delta = asp.IsAspectingExactly(natalPlanet.Value, a01, natalPlanet.Value, a1);
                                if (delta.IsMidle)
                                {
                                    DateTime date = StaticAstroData.ReverseDirection ? pos0.DateId.AddDays(-delta.Part) : pos0.DateId.AddDays(delta.Part);
                                    // The span is measured in the scan direction, so a reversed
                                    // scan gives a positive span that still maps forward in time.
                                    TimeSpan ts = StaticAstroData.ReverseDirection ? DtEp0 - date : date - DtEp0;
                                    date = DtEp0.AddDays(ts.TotalDays * cofec);
                                    if (date > dtStart)
                                    {
                                        yield return new AspectDual(natalPlanet, planetSetting, asp, date);
                                    }
                                }
                            }
                        }

                        foreach (var houseNatal in homesNatal)
                        {
                            var delta = aspPar.IsAspectingExactly(houseNatal.Value, a01, houseNatal.Value, a1);
                            if (delta.IsMidle)
                            {
                                DateTime date = StaticAstroData.ReverseDirection ? pos0.DateId.AddDays(-delta.Part) : pos0.DateId.AddDays(delta.Part);
                                TimeSpan ts = StaticAstroData.ReverseDirection ? DtEp0 - date : date - DtEp0;
                                date = DtEp0.AddDays(ts.TotalDays * cofec);
                                if (date > dtStart)
                                {
                                    yield return new AspectDual(houseNatal, planetSetting, aspPar, date);
                                }
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Pair-of-planets variant of the minor progression walk over PlanetFullUse0, with the same
        /// window and stretching.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkMinorProgres1()
        {
            var dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);

            var planets = SkyInstance.PlanetFullUse0.ToList();
            var asps = Aspect.ListAspect.Where(a => a.Active > 0);
            Aspect aspPar = Aspect.ListAspect[0];
            // With the natal hidden Eph is the progressed chart, so the birth moment comes from the person.
            DateTime DtEp0 = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
            DateTime DtBirth = StaticAstroData.Eph2.DateId.Date;
            float monthlength = StaticAstroData.GetMonth();
            float yearlength = StaticAstroData.YearLength(0, 0);
            float cofec = yearlength / monthlength;
            DateTime DtStart = DtBirth;
            DateTime DtEnd = !StaticAstroData.ReverseDirection ? StaticAstroData.Eph2.DateId.AddDays(3 * monthlength).Date : StaticAstroData.Eph2.DateId.AddDays(-3 * monthlength).Date;
            var list = GetUnrealEphemerides(DtStart, DtEnd, StaticAstroData.ReverseDirection);
            Ephemerides pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    for (int i = 0; i < planets.Count; i++)
                    {
                        var pl1 = planets[i];
                        float a01 = pl1.PropertyFunc(pos0);
                        float a1 = pl1.PropertyFunc(pos);
                        for (int j = i + 1; j < planets.Count; j++)
                        {
                            var pl2 = planets[j];
                            float a02 = pl2.PropertyFunc(pos0);
                            float a2 = pl2.PropertyFunc(pos);
                            foreach (var asp in asps)
                            {
                                var delta = asp.IsAspectingExactly(a01, a02, a1, a2);
                                if (delta.IsMidle)
                                {
                                    DateTime date = StaticAstroData.ReverseDirection ? pos0.DateId.AddDays(-delta.Part) : pos0.DateId.AddDays(delta.Part);
                                    TimeSpan ts = StaticAstroData.ReverseDirection ? DtEp0 - date : date - DtEp0;
                                    date = DtEp0.AddDays(ts.TotalDays * cofec);
                                    if (date > dtStart)
                                    {
                                        yield return new AspectDual(pl1, pl2, asp, date);
                                    }
                                }
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Lazily yields directed-to-natal aspects over twelve yearly charts. Each chart is built
        /// by EphemeridesMidle from Eph and a year count, negated for ReverseDirection. Each is
        /// dated by fixed-length years when YearType is above zero, else by calendar years.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkDirections()
        {
            var dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);

            var planetSettings = SkyInstance.PlanetFullUse1;
            var natalInfo = SkyInstanceNameValue.ListInstanceFullUse;
            var homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            var asps = Aspect.ListActiveAspects;
            var aspPar = Aspect.ListAspect[0];
            DateTime DtEp0 = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
            // k is the current calendar-year age, reduced by one when positive, so the first
            // interval starts a year earlier. l = k + 11 gives twelve charts and eleven yearly
            // steps.
            int k = StaticAstroData.CurrentDateTime.Year - StaticAstroData.PeopleBirthday.Year;
            if (k > 0)
            {
                k--;
            }
            int l = k + 11;
            var list = new List<EphemeridesMidle>();
            for (int j = k; j <= l; j++)
            {
                int j2 = StaticAstroData.ReverseDirection ? -j : j;
                var pos1 = new EphemeridesMidle(StaticAstroData.Eph, j2);
                if (StaticAstroData.YearType > 0)
                {
                    pos1.DateId = DtEp0.AddDays(j * StaticAstroData.YearLength());
                }
                else
                {
                    pos1.DateId = DtEp0.AddYears(j);
                }
                list.Add(pos1);
            }
            EphemeridesMidle pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    foreach (var planetSetting in planetSettings)
                    {
                        float a01 = planetSetting.PropertyFuncDegree(pos0);
                        float a1 = planetSetting.PropertyFuncDegree(pos);
                        foreach (var natalPlanet in natalInfo)
                        {
                            foreach (var asp in asps)
                            {
                                var delta = asp.IsAspectingExactly(natalPlanet.Value, a01, natalPlanet.Value, a1);
                                if (delta.IsMidle)
                                {
                                    // The yearly step is turned into days: Part times YearLength
                                    // for that year and the birth month. For example, Part 0.5 of
                                    // 365 days lands 182.5 days after the earlier chart's date.
                                    double di = StaticAstroData.YearLength(pos0.DateId.Year, DtEp0.Month) * delta.Part;
                                    var dt = pos0.DateId.AddDays(di);
                                    if (dt > dtStart)
                                    {
                                        yield return new AspectDual(natalPlanet, planetSetting, asp, dt);
                                    }
                                }
                            }
                        }

                        foreach (var houseNatal in homesNatal)
                        {
                            var delta = aspPar.IsAspectingExactly(houseNatal.Value, a01, houseNatal.Value, a1);
                            if (delta.IsMidle)
                            {
                                double di = StaticAstroData.YearLength(pos0.DateId.Year, DtEp0.Month) * delta.Part;
                                var dt = pos0.DateId.AddDays(di);
                                if (dt > dtStart)
                                {
                                    yield return new AspectDual(houseNatal, planetSetting, aspPar, dt);
                                }
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Same yearly walk as GetAspectWorkDirections, but each chart is Eph advanced by
        /// DegreesProfect degrees per YearsProfect years, negated for ReverseDirection.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkProfections()
        {
            var dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);
            var planetSettings = SkyInstance.PlanetFullUse1;
            var natalInfo = SkyInstanceNameValue.ListInstanceFullUse;
            var homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            var asps = Aspect.ListActiveAspects;
            Aspect aspPar = Aspect.ListAspect[0];
            DateTime DtEp0 = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
            int k = StaticAstroData.CurrentDateTime.Year - StaticAstroData.PeopleBirthday.Year;
            if (k > 0)
            {
                k--;
            }
            int l = k + 11;
            var list = new List<EphemeridesMidle>();
            for (int j = k; j <= l; j++)
            {
                // Example with hypothetical settings of 30 degrees per 1 year: j = 13 gives 390,
                // which the loop below reduces to 30.
                float asc = StaticAstroData.DegreesProfect * Convert.ToSingle(j) / StaticAstroData.YearsProfect;
                // Each pass subtracts one circle until the value is below 360.
                for (; asc >= 360; asc -= 360) ;
                if (StaticAstroData.ReverseDirection)
                {
                    asc = -asc;
                }
                var pos1 = new EphemeridesMidle(StaticAstroData.Eph, asc);
                if (StaticAstroData.YearType > 0)
                {
                    pos1.DateId = DtEp0.AddDays(j * StaticAstroData.YearLength());
                }
                else
                {
                    pos1.DateId = DtEp0.AddYears(j);
                }
                list.Add(pos1);
            }
            EphemeridesMidle pos0 = null;
            foreach (var pos in list)
            {
                if (pos0 != null)
                {
                    foreach (var planetSetting in planetSettings)
                    {
                        float a01 = planetSetting.PropertyFuncDegree(pos0);
                        float a1 = planetSetting.PropertyFuncDegree(pos);
                        foreach (var natalPlanet in natalInfo)
                        {
                            foreach (var asp in asps)
                            {
                                var delta = asp.IsAspectingExactly(natalPlanet.Value, a01, natalPlanet.Value, a1);
                                if (delta.IsMidle)
                                {
                                    double di = StaticAstroData.YearLength(pos0.DateId.Year, DtEp0.Month) * delta.Part;
                                    var dt = pos0.DateId.AddDays(di);
                                    if (dt > dtStart)
                                    {
                                        yield return new AspectDual(natalPlanet, planetSetting, asp, dt);
                                    }
                                }
                            }
                        }

                        foreach (var houseNatal in homesNatal)
                        {
                            var delta = aspPar.IsAspectingExactly(houseNatal.Value, a01, houseNatal.Value, a1);
                            if (delta.IsMidle)
                            {
                                double di = StaticAstroData.YearLength(pos0.DateId.Year, DtEp0.Month) * delta.Part;
                                var dt = pos0.DateId.AddDays(di);
                                if (dt > dtStart)
                                {
                                    yield return new AspectDual(houseNatal, planetSetting, aspPar, dt);
                                }
                            }
                        }
                    }
                }

                pos0 = pos;
            }
        }

        /// <summary>
        /// Lazily yields aspects from charts rebuilt day by day from Eph. Eleven day rows starting
        /// at the birth date plus age-minus-one days each give an offset through GetCircleDelta.
        /// Eph shifted by that offset is compared with the previous day's shifted chart, and
        /// CalcDirCirclDate gives the dates.
        /// </summary>
        public IEnumerable<AspectDual> GetAspectWorkCircles()
        {
            var dtStart = StaticAstroData.CurrentDateTime.AddHours(-StaticAstroData.CurrentGmt);
            var planetSettings = SkyInstance.PlanetFullUse1;
            var natalInfo = SkyInstanceNameValue.ListInstanceFullUse;
            var homesNatal = StaticAstroData.Hb.GetHouseNameAngleFull;
            var asps = Aspect.ListActiveAspects;
            Aspect aspPar = Aspect.ListAspect[0];
            DateTime DtEp0 = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
            // k is the calendar-year age minus one, used as a count of days after the birth date,
            // so one day stands for one year.
            int k = StaticAstroData.CurrentDateTime.Year - StaticAstroData.PeopleBirthday.Year - 1;
            var DtConst = DtEp0.Date.AddDays(k);
            IEnumerable<Ephemerides> list = GetUnrealEphemerides(DtConst, DtConst.AddDays(11));
            // The first row starts the walk and is used right away, so the range must hold at
            // least one row.
            var pos0 = list.FirstOrDefault();
            list = list.Skip(1);
            // GetCircleDelta measures the row against Eph, and ReverseDirection flips its sign
            // before the shifted chart is built.
            float gradusRoditalny = pos0.GetCircleDelta(StaticAstroData.Eph);
            if (StaticAstroData.ReverseDirection)
            {
                gradusRoditalny = -gradusRoditalny;
            }
            var circle0 = new EphemeridesMidle(StaticAstroData.Eph, gradusRoditalny);
            foreach (var pos in list)
            {
                gradusRoditalny = pos.GetCircleDelta(StaticAstroData.Eph);
                if (StaticAstroData.ReverseDirection)
                {
                    gradusRoditalny = -gradusRoditalny;
                }
                var circle = new EphemeridesMidle(StaticAstroData.Eph, gradusRoditalny);

                foreach (var planetSetting in planetSettings)
                {
                    float a01 = planetSetting.PropertyFuncDegree(circle0);
                    float a1 = planetSetting.PropertyFuncDegree(circle);
                    foreach (var natalPlanet in natalInfo)
                    {
                        foreach (var asp in asps)
                        {
                            var delta = asp.IsAspectingExactly(natalPlanet.Value, a01, natalPlanet.Value, a1);
                            if (delta.IsMidle)
                            {
                                var dt = CalcDirCirclDate(delta, pos0, DtEp0);
                                if (dt > dtStart)
                                {
                                    yield return new AspectDual(natalPlanet, planetSetting, asp, dt);
                                }
                            }
                        }
                    }

                    foreach (var houseNatal in homesNatal)
                    {
                        var delta = aspPar.IsAspectingExactly(houseNatal.Value, a01, houseNatal.Value, a1);
                        if (delta.IsMidle)
                        {
                            var dt = CalcDirCirclDate(delta, pos0, DtEp0);
                            if (dt > dtStart)
                            {
                                yield return new AspectDual(houseNatal, planetSetting, aspPar, dt);
                            }
                        }
                    }
                }

                // The row and its derived chart advance together, so each step compares charts of
                // neighbouring days.
                pos0 = pos;
                circle0 = circle;
            }
        }

        /// <summary>
        /// Same day-to-year mapping as CalcProgrDate, forward only and without the ternar month
        /// length.
        /// </summary>
        DateTime CalcDirCirclDate(AspectDelta aspDelta, Ephemerides pos0, DateTime dt0)
        {
            DateTime date = pos0.DateId.AddDays(aspDelta.Part);
            TimeSpan ts = date - dt0;
            int years = ts.Days;
            if (StaticAstroData.YearType > 0)
            {
                double yearLength = StaticAstroData.YearLength();
                double lastPart = yearLength * (ts.Hours / 24.0 + ts.Minutes / 1440.0 + ts.Seconds / 86400.0);
                date = dt0.AddDays(years * yearLength + lastPart);
            }
            else
            {
                double lastPart = StaticAstroData.CalendarYearLength(dt0.Year + years, dt0.Month) * (ts.Hours / 24.0 + ts.Minutes / 1440.0 + ts.Seconds / 86400.0);
                date = dt0.AddYears(years).AddDays(lastPart);
            }
            return date;
        }

        /// <summary>
        /// Returns the nearest exact moment of an aspect between two moving properties. It first
        /// searches ten years in the direction AspTime points to, then ten years the other way, and
        /// returns dt unchanged if neither search finds one.
        /// </summary>
        public DateTime GetAspectDate(AspectingParts aspParts, DateTime dt, Func<Ephemerides, float> prop1, Func<Ephemerides, float> prop2)
        {
            IEnumerable<RealEphemerides> list;
            int minutesNoCounted = 60 * 24;
            RealEphemerides pos;
            if (aspParts.AspTime == AspectTime.WillBe)
            {
                DateTime dt1 = dt.Date;
                DateTime dt2 = dt1.AddYears(10);
                list = GetRealEphemerides(dt1, dt2);
            }
            else
            {
                DateTime dt1 = dt.Date.AddDays(1);
                DateTime dt2 = dt1.AddYears(-10);
                list = GetRealEphemerides(dt1, dt2, true);
                // Backward search: the moment lies before pos, so the minutes are negated.
                minutesNoCounted = -minutesNoCounted;
            }
            // The first row starts the walk and the rest are stepped through as posNext.
            pos = list.FirstOrDefault();
            list = list.Skip(1);

            if (pos != null)
            {
                float a01 = prop1(pos);
                float a02 = prop2(pos);
                foreach (var posNext in list)
                {
                    // a1 and a2 take the current row's angles, and a01 and a02 are refreshed with
                    // the following row's, so each property is evaluated once per row.
                    float a1 = a01;
                    float a2 = a02;
                    a01 = prop1(posNext);
                    a02 = prop2(posNext);
                    var delta = aspParts.AspectWork.IsAspectingExactly(a1, a2, a01, a02);
                    if (delta.IsMidle)
                    {
                        return pos.DateId.AddMinutes(minutesNoCounted * delta.Part);
                    }
                    pos = posNext;
                }
            }

            if (aspParts.AspTime == AspectTime.WasBefore)
            {
                DateTime dt1 = dt.Date;
                DateTime dt2 = dt1.AddYears(10);
                list = GetRealEphemerides(dt1, dt2);
                // Second search, in the opposite direction. For WasBefore, minutesNoCounted was
                // negated above and is flipped back for this forward scan. For WillBe it is set
                // negative for the backward scan.
                minutesNoCounted = -minutesNoCounted;
            }
            else
            {
                DateTime dt1 = dt.Date.AddDays(1);
                DateTime dt2 = dt1.AddYears(-10);
                list = GetRealEphemerides(dt1, dt2, true);
                minutesNoCounted = -60 * 24;
            }
            pos = list.FirstOrDefault();
            list = list.Skip(1);
            if (pos != null)
            {
                float a01 = prop1(pos);
                float a02 = prop2(pos);
                foreach (var posNext in list)
                {
                    float a1 = a01;
                    float a2 = a02;
                    a01 = prop1(posNext);
                    a02 = prop2(posNext);
                    var delta = aspParts.AspectWork.IsAspectingExactly(a1, a2, a01, a02);
                    if (delta.IsMidle)
                    {
                        return pos.DateId.AddMinutes(minutesNoCounted * delta.Part);
                    }
                    pos = posNext;
                }
            }
            // Neither direction held a hit within ten years.
            return dt;
        }

        /// <summary>
        /// One moving property against a fixed value, with the same two-direction search.
        /// </summary>
        public DateTime GetAspectDate(AspectingParts aspParts, DateTime dt, float value, Func<Ephemerides, float> property)
        {
            IEnumerable<Ephemerides> list;
            int minutesNoCounted = 60 * 24;
            Ephemerides pos;
            if (aspParts.AspTime == AspectTime.WillBe)
            {
                DateTime dt1 = dt.Date;
                DateTime dt2 = dt1.AddYears(10);
                list = GetUnrealEphemerides(dt1, dt2);
            }
            else
            {
                DateTime dt1 = dt.Date.AddDays(1);
                DateTime dt2 = dt1.AddYears(-10);
                list = GetUnrealEphemerides(dt1, dt2, true);
                minutesNoCounted = -minutesNoCounted;
            }
            pos = list.FirstOrDefault();
            list = list.Skip(1);

            if (pos != null)
            {
                float a01 = property(pos);
                foreach (var posNext in list)
                {
                    float a1 = a01;
                    a01 = property(posNext);
                    // value fills both ends of the fixed side of the step.
                    var delta = aspParts.AspectWork.IsAspectingExactly(a1, value, a01, value);
                    if (delta.IsMidle)
                    {
                        return pos.DateId.AddMinutes(minutesNoCounted * delta.Part);
                    }
                    pos = posNext;
                }
            }

            if (aspParts.AspTime == AspectTime.WasBefore)
            {
                DateTime dt1 = dt.Date;
                DateTime dt2 = dt1.AddYears(10);
                list = GetUnrealEphemerides(dt1, dt2);
                minutesNoCounted = -minutesNoCounted;
            }
            else
            {
                DateTime dt1 = dt.Date.AddDays(1);
                DateTime dt2 = dt1.AddYears(-10);
                list = GetUnrealEphemerides(dt1, dt2, true);
                minutesNoCounted = -60 * 24;
            }
            pos = list.FirstOrDefault();
            list = list.Skip(1);
            if (pos != null)
            {
                float a01 = property(pos);
                foreach (var posNext in list)
                {
                    float a1 = a01;

                    a01 = property(posNext);
                    var delta = aspParts.AspectWork.IsAspectingExactly(a1, value, a01, value);
                    if (delta.IsMidle)
                    {
                        return pos.DateId.AddMinutes(minutesNoCounted * delta.Part);
                    }
                    pos = posNext;
                }
            }
            return dt;
        }

        /// <summary>
        /// Lists every exact aspect between two sky instances, from the start of year from (or
        /// today at GMT when from is 0) through the end of year to. Each result gets a midpoint
        /// ephemeris at the moment and a house system set to the current location.
        /// </summary>
        public List<ExactAspectInfoDate> GetAspectExactlyWork(SkyInstance skySet1, SkyInstance skySet2, Aspect aspect, int from, int to)
        {
            // A new house-system instance for the saved HouseSystem setting, set to the current
            // latitude and longitude, is shared by every result in the list.
            var homes = HomesBase.GetInstance(Convert.ToInt32(SettingsDataContext.Sdc["HouseSystem"]));            
            homes.TangLat = StaticAstroData.CurrentLat;
            homes.LngHours = StaticAstroData.CurrentLng;
            var listInfo = new List<ExactAspectInfoDate>();
            DateTime dtFrom;
            if (from != 0)
            {
                dtFrom = new DateTime(from, 1, 1);
            }
            else
            {
                var fdate = StaticAstroData.CurrentDateTime;
                fdate = fdate.AddHours(-StaticAstroData.CurrentGmt);
                dtFrom = fdate.Date;
            }
            // The end bound is 1 January of the year after to and is exclusive, so all of year to
            // is covered; with to = Y the scan stops before the first day of Y+1.
            var dtTo = new DateTime(to + 1, 1, 1);
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtFrom, dtTo);

            var list = GetUnrealEphemerides(dtFrom, dtTo);
            Ephemerides pos = list.FirstOrDefault();
            var list1 = list.Skip(1);

            // No rows in range gives an empty list.
            if (pos == null)
            {
                return listInfo;
            }
            float vSk1 = skySet1.PropertyFunc(pos);
            float vSk2 = skySet2.PropertyFunc(pos);

            foreach (var posNext in list1)
            {
                float vsk01 = skySet1.PropertyFunc(posNext);
                float vsk02 = skySet2.PropertyFunc(posNext);
                var delta = aspect.IsAspectingExactly(vSk1, vSk2, vsk01, vsk02);
                if (delta.IsMidle)
                {
                    DateTime dt1 = pos.DateId.AddDays(delta.Part);
                    EphemeridesMidle mid=new EphemeridesMidle(pos, posNext, dt1);
                    // DeltaSid for the midpoint: in mode 3 the node angle is interpolated to the
                    // moment's time of day. In modes 1 and 2 it is the earlier row's value,
                    // already shifted in mode 2.
                    if (ZodTypes > 0)
                    {
                        if (ZodTypes == 3)
                        {
                            // The time of day works as the weight because pos is the row for the
                            // moment's own day, and the moment is less than a day after it.
                            mid.DeltaSid = GetAngleBetween(pos.RealNodeUpTrue, posNext.RealNodeUpTrue, StaticAstroData.ToTimeNumber(dt1.TimeOfDay));
                        }
                        else
                        {
                            mid.DeltaSid = pos.DeltaSid;
                        }
                    }
                    listInfo.Add(new ExactAspectInfoDate(dt1, aspect, skySet1, skySet2, homes, mid, listGmt));
                }
                vSk1 = vsk01;
                vSk2 = vsk02;
                pos = posNext;
            }

            return listInfo;
        }

        /// <summary>
        /// Transit to a fixed natal value val. The natal instance is only passed on to
        /// ExactAspectInfoDate.
        /// </summary>
        public List<ExactAspectInfoDate> GetAspectExactlyWork(SkyInstance skySetTransit, SkyInstance skySetNatal, float val, Aspect aspect, int from, int to)
        {
            var homes = HomesBase.GetInstance(Convert.ToInt32(SettingsDataContext.Sdc["HouseSystem"]));            
            homes.TangLat=StaticAstroData.CurrentLat;
            homes.LngHours=StaticAstroData.CurrentLng;
            var listInfo = new List<ExactAspectInfoDate>();
            DateTime dtFrom;
            if (from != 0)
            {
                dtFrom = new DateTime(from, 1, 1);
            }
            else
            {
                var fdate = StaticAstroData.CurrentDateTime;
                fdate = fdate.AddHours(-StaticAstroData.CurrentGmt);
                dtFrom = fdate.Date;
            }
            var dtTo = new DateTime(to + 1, 1, 1);
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtFrom, dtTo);

            var list = GetUnrealEphemerides(dtFrom, dtTo);
            Ephemerides pos = list.FirstOrDefault();
            var list1 = list.Skip(1);

            if (pos == null)
            {
                return listInfo;
            }
            float vSkTr = skySetTransit.PropertyFunc(pos);

            foreach (var posNext in list1)
            {
                float vskTr2 = skySetTransit.PropertyFunc(posNext);
                // val is passed first on both sides, matching the natal-first order used by the
                // other transit methods.
                var delta = aspect.IsAspectingExactly(val, vSkTr, val, vskTr2);
                if (delta.IsMidle)
                {
                    DateTime dt1 = pos.DateId.AddDays(delta.Part);
                    EphemeridesMidle mid = new EphemeridesMidle(pos, posNext, dt1);
                    if (ZodTypes > 0)
                    {
                        if (ZodTypes == 3)
                        {
                            mid.DeltaSid = GetAngleBetween(pos.RealNodeUpTrue, posNext.RealNodeUpTrue, StaticAstroData.ToTimeNumber(dt1.TimeOfDay));
                        }
                        else
                        {
                            mid.DeltaSid = pos.DeltaSid;
                        }
                    }
                    listInfo.Add(new ExactAspectInfoDate(dt1, aspect, skySetTransit, skySetNatal, homes, val, mid, listGmt));
                }
                vSkTr = vskTr2;
                pos = posNext;
            }

            return listInfo;
        }


        /// <summary>
        /// Same as the overload above, with a natal house setting as the fixed side.
        /// </summary>
        public List<ExactAspectInfoDate> GetAspectExactlyWork(SkyInstance skySetTransit, HouseSetting houseNatal, float val, Aspect aspect, int from, int to)
        {
            var homes = HomesBase.GetInstance(Convert.ToInt32(SettingsDataContext.Sdc["HouseSystem"]));            
            homes.TangLat=StaticAstroData.CurrentLat;
            homes.LngHours=StaticAstroData.CurrentLng;
            var listInfo = new List<ExactAspectInfoDate>();
            DateTime dtFrom;
            if (from != 0)
            {
                dtFrom = new DateTime(from, 1, 1);
            }
            else
            {
                var fdate = StaticAstroData.CurrentDateTime;
                fdate = fdate.AddHours(-StaticAstroData.CurrentGmt);
                dtFrom = fdate.Date;
            }
            var dtTo = new DateTime(to + 1, 1, 1);
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtFrom, dtTo);

            var list = GetUnrealEphemerides(dtFrom, dtTo);
            Ephemerides pos = list.FirstOrDefault();
            var list1 = list.Skip(1);

            if (pos == null)
            {
                return listInfo;
            }
            float vSkTr = skySetTransit.PropertyFunc(pos);

            foreach (var posNext in list1)
            {
                float vskTr2 = skySetTransit.PropertyFunc(posNext);
                var delta = aspect.IsAspectingExactly(val, vSkTr, val, vskTr2);
                if (delta.IsMidle)
                {
                    DateTime dt1 = pos.DateId.AddDays(delta.Part);
                    EphemeridesMidle mid = new EphemeridesMidle(pos, posNext, dt1);
                    if (ZodTypes > 0)
                    {
                        if (ZodTypes == 3)
                        {
                            mid.DeltaSid = GetAngleBetween(pos.RealNodeUpTrue, posNext.RealNodeUpTrue, StaticAstroData.ToTimeNumber(dt1.TimeOfDay));
                        }
                        else
                        {
                            mid.DeltaSid = pos.DeltaSid;
                        }
                    }
                    listInfo.Add(new ExactAspectInfoDate(dt1, aspect, skySetTransit, houseNatal, homes, val, mid, listGmt));
                }
                vSkTr = vskTr2;
                pos = posNext;
            }

            return listInfo;
        }

        /// <summary>
        /// Lists lunar phase moments over four months. These are new and full moons with an eclipse
        /// flag, the 90/270 phases, and the two pairs of intermediate phases named in the comments
        /// below. Each moment is placed by the fraction of the day returned for the Moon-Sun pair.
        /// </summary>
        public List<MoonCicleDate> GetPhasesMoon(DateTime? dtFrom = null)
        {
            var res = new List<MoonCicleDate>();

            DateTime dt1;
            if (dtFrom == null)
            {
                if (StaticAstroData.IsNatalCountable)
                {
                    // By default the list starts four days before birth when a natal chart is
                    // active, otherwise four days before now, both shifted to GMT. With dtFrom it
                    // starts the day after that date.
                    dt1 = StaticAstroData.PeopleBirthday.AddDays(-4).AddHours(-StaticAstroData.PeopleGmt).Date;
                }
                else
                {
                    dt1 = StaticAstroData.CurrentDateTime.AddDays(-4).AddHours(-StaticAstroData.CurrentGmt).Date;
                }
            }
            else
            {
                dt1 = dtFrom.Value.Date.AddDays(1);
            }

            DateTime dt2 = dt1.AddMonths(4);
            var ephList = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            // eph is the row for the start day, which the > bound leaves out of ephList; it begins
            // the first step.
            var eph = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1)).FirstOrDefault();
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.TimeZoneForMoon, dt1, dt2);

            // Phases are picked out by position in Aspect.ListAspect: indices 0, 1, 2, 7 and 8.
            var aspNew = Aspect.ListAspect[0];
            var aspFull = Aspect.ListAspect[1];
            var aspFaz = Aspect.ListAspect[2];
            var aspFirstNew = Aspect.ListAspect[7];
            var aspFirstFull = Aspect.ListAspect[8];
            
            foreach (var pos in ephList)
            {
                // Первая фаза 45%315
                var delta31545 = aspFirstNew.IsAspectingExactly(eph.Moon, eph.Sun, pos.Moon, pos.Sun);
                if (delta31545.IsMidle)
                {
                    // The sign of ToDelta360(Moon - Sun) after the step separates the two moments
                    // one aspect matches: positive gives 45, otherwise 315.
                    var val = StaticAstroData.ToDelta360(pos.Moon - pos.Sun) > 0 ? 45 : 315;
                    res.Add(new MoonCicleDate(eph.DateId.AddDays(delta31545.Part), listGmt, val, false));
                }

                var deltaFaz = aspFaz.IsAspectingExactly(eph.Moon, eph.Sun, pos.Moon, pos.Sun);
                if (deltaFaz.IsMidle)
                {
                    // Quarter phases: a positive signed difference gives 90, otherwise 270.
                    var val = StaticAstroData.ToDelta360(pos.Moon - pos.Sun) > 0 ? 90 : 270;
                    res.Add(new MoonCicleDate(eph.DateId.AddDays(deltaFaz.Part), listGmt, val, false));
                }                

                // Вторая фаза 135%225
                var delta22520 = aspFirstFull.IsAspectingExactly(eph.Moon, eph.Sun, pos.Moon, pos.Sun);
                if (delta22520.IsMidle)
                {
                    var val = StaticAstroData.ToDelta360(pos.Moon - pos.Sun) > 0 ? 135 : 225;
                    res.Add(new MoonCicleDate(eph.DateId.AddDays(delta22520.Part), listGmt, val, false));
                }

                var deltaNew = aspNew.IsAspectingExactly(eph.Moon, eph.Sun, pos.Moon, pos.Sun);
                if (deltaNew.IsMidle)
                {
                    DateTime mdt = eph.DateId.AddDays(deltaNew.Part);
                    // mdt is already in table time, so GetEphemeridesMidle gets gmt 0, and its
                    // IsEclipse sets the flag. This costs one query per new or full moon.
                    EphemeridesMidle emd = GetEphemeridesMidle(mdt);
                    res.Add(new MoonCicleDate(mdt, listGmt, 0, emd.IsEclipse));
                }

                var delta = aspFull.IsAspectingExactly(eph.Moon, eph.Sun, pos.Moon, pos.Sun);
                if (delta.IsMidle)
                {
                    // Full moon: same eclipse check, with phase value 180.
                    DateTime mdt = eph.DateId.AddDays(delta.Part);
                    EphemeridesMidle emd = GetEphemeridesMidle(mdt);
                    res.Add(new MoonCicleDate(mdt, listGmt, 180, emd.IsEclipse));
                }

                eph = pos;
            }

            return res;
        }

        /// <summary>
        /// Keeps only new and full moons whose midpoint ephemeris reports IsEclipse, over two
        /// years. The default start is four days before birth or now; with dtFrom, the start is ten
        /// days after that date.
        /// </summary>
        public List<MoonCicleDate> GetEclipses(DateTime? dtFrom = null)
        {
            var res = new List<MoonCicleDate>();
            DateTime dt1;
            if (dtFrom == null)
            {
                if (StaticAstroData.IsNatalCountable)
                {
                    dt1 = StaticAstroData.PeopleBirthday.AddDays(-4).AddHours(-StaticAstroData.PeopleGmt).Date;
                }
                else
                {
                    dt1 = StaticAstroData.CurrentDateTime.AddDays(-4).AddHours(-StaticAstroData.CurrentGmt).Date;
                }
            }
            else
            {
                dt1 = dtFrom.Value.Date.AddDays(10);
            }

            DateTime dt2 = dt1.AddYears(2);
            // The window rows and the start row follow the same pattern as GetPhasesMoon, with the
            // start day's row excluded from pArr.
            var pArr = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            var monZero = astroCon.Query<EphemerideSunMoon>("SELECT DateId,Sun,Moon FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1)).FirstOrDefault();
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.TimeZoneForMoon, dt1, dt2);

            var aspNew = Aspect.ListAspect[0];
            var aspFull = Aspect.ListAspect[1];
            
            foreach (var posMoon in pArr)
            {
                var deltaNew = aspNew.IsAspectingExactly(monZero.Moon, monZero.Sun, posMoon.Moon, posMoon.Sun);
                if (deltaNew.IsMidle)
                {
                    DateTime mdt = monZero.DateId.AddDays(deltaNew.Part);
                    EphemeridesMidle emd = GetEphemeridesMidle(mdt);
                    if (emd.IsEclipse)
                    {
                        // New-moon eclipses carry SkyInstance.ListInst[1], and full-moon eclipses
                        // carry ListInst[2].
                        var mcd = new MoonCicleDate(mdt, listGmt, SkyInstance.ListInst[1]);
                        res.Add(mcd);
                    }
                }

                var delta = aspFull.IsAspectingExactly(monZero.Moon, monZero.Sun, posMoon.Moon, posMoon.Sun);
                if (delta.IsMidle)
                {
                    DateTime mdt = monZero.DateId.AddDays(delta.Part);
                    EphemeridesMidle emd = GetEphemeridesMidle(mdt);
                    if (emd.IsEclipse)
                    {
                        var mcd = new MoonCicleDate(mdt, listGmt, SkyInstance.ListInst[2]);
                        res.Add(mcd);
                    }
                }

                monZero = posMoon;
            }

            return res;
        }

        /// <summary>
        /// Returns Zodiac.Vc when the Moon makes no exact aspect between eph's moment and its next
        /// sign entry, otherwise an empty string. Exact Moon aspects to the other Planets10 bodies,
        /// using the first five aspects, are collected day by day from three days before eph to
        /// four days after. The check runs at sign entries later than eph.
        /// </summary>
        public string IsVoidOfCourceMoon(EphemeridesMidle eph)
        {
            DateTime dt1 = eph.DateId.Date.AddDays(-3);
            DateTime dt2 = eph.DateId.Date.AddDays(4);
            var list = new List<DateTime>();
            var pArr = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            var monZero = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1)).FirstOrDefault();
            // The Moon itself is left out of the bodies it is tested against.
            var sArr= SkyInstance.Planets10.Where(s => s.PlanetEnum != Planet.Moon);
            var asps = Aspect.ListAspect.Take(5);

            foreach (var posMoon in pArr)
            {
                foreach (var s in sArr)
                {
                    float val1 = s.PropertyFunc(monZero);
                    float val2 = s.PropertyFunc(posMoon);
                    foreach (var a in asps)
                    {
                        // The Moon is the first body at both ends of each step, and the other body
                        // second.
                        var delta = a.IsAspectingExactly(monZero.Moon, val1, posMoon.Moon, val2);
                        if (delta.IsMidle)
                        {
                            list.Add(monZero.DateId.AddDays(delta.Part));
                        }
                    }
                }

                // The sign index is the longitude divided by 30 and rounded down. For example, 58
                // gives 1 and 71 gives 2.
                int curSign = Convert.ToInt32(Math.Floor((decimal)(monZero.Moon / 30)));
                int nextSign = Convert.ToInt32(Math.Floor((decimal)(posMoon.Moon / 30)));
                if (curSign != nextSign)
                {
                    // Fraction of the day at which the Moon reaches the entered sign's Angle, with
                    // both differences taken through ToAngle360. For example, 58 to 71 with that
                    // Angle at 60 gives 2/13 ≈ 0.15.
                    float delta = StaticAstroData.ToAngle360(Zodiac.zodiacs[nextSign].Angle - monZero.Moon) /
                                        StaticAstroData.ToAngle360(posMoon.Moon - monZero.Moon);
                    DateTime dtIntegr = monZero.DateId.AddDays(delta);
                    // The first entry later than eph, met once at least one aspect is recorded,
                    // decides the result. An entry at or before eph, or one met while the list is
                    // still empty, is passed over.
                    if (dtIntegr > eph.DateId && list.Count>0)
                    {
                        // This finds the latest aspect before the entry. If there is none,
                        // LastOrDefault gives DateTime.MinValue, which also counts as at or before
                        // eph, so the Moon is reported void.
                        if(list.OrderBy(d=>d).LastOrDefault(d=> d < dtIntegr) <= eph.DateId)
                        {
                            return Zodiac.Vc;
                        }
                        return string.Empty;
                    }
                }

                monZero = posMoon;
            }

            // Reached when no qualifying sign entry falls inside the window.
            return string.Empty;
        }

        /// <summary>
        /// Lists the Moon's sign entries and exact aspects to other bodies over two months, sorted
        /// by local time. The bodies are those flagged IsFullUse0 or with a Planet value below 10,
        /// leaving out the Moon and Earth. The aspects are those among the first nine of ListAspect
        /// that are active or have a Type below 5.
        /// </summary>
        public List<MoonCicleDate> GetAspectesMoon(DateTime? dtFrom = null)
        {
            var res = new List<MoonCicleDate>();
            DateTime dt1;
            if (dtFrom == null)
            {
                if (StaticAstroData.IsNatalCountable)
                {
                    dt1 = StaticAstroData.PeopleBirthday.AddDays(-4).AddHours(-StaticAstroData.PeopleGmt).Date;
                }
                else
                {
                    dt1 = StaticAstroData.CurrentDateTime.AddDays(-4).AddHours(-StaticAstroData.CurrentGmt).Date;
                }
            }
            else
            {
                dt1 = dtFrom.Value.Date.AddDays(1);
            }

            DateTime dt2 = dt1.AddMonths(2);
            var pArr = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            var monZero = astroCon.Query<Ephemerides>("SELECT * FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1)).FirstOrDefault();
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.TimeZoneForMoon, dt1, dt2);
            var sArr = SkyInstance.ListSkyInst
                .Where(s => (s.IsFullUse0 || (int)s.PlanetEnum < 10) && s.PlanetEnum != Planet.Moon && s.PlanetEnum != Planet.Earth);
            var asps = Aspect.ListAspect.Take(9).Where(a => a.Active > 0 || (int)a.Type < 5);
            foreach (var posMoon in pArr)
            {
                // Sign entries for a step are recorded before its aspects; the final sort puts
                // everything in time order.
                int curSign = Convert.ToInt32(Math.Floor((decimal)(monZero.Moon / 30)));
                int nextSign = Convert.ToInt32(Math.Floor((decimal)(posMoon.Moon / 30)));
                if (curSign != nextSign)
                {
                    var zod = Zodiac.zodiacs[nextSign];
                    float delta = StaticAstroData.ToAngle360(zod.Angle - monZero.Moon) /
                                        StaticAstroData.ToAngle360(posMoon.Moon - monZero.Moon);
                    res.Add(new MoonCicleDate(zod, monZero.DateId.AddDays(delta), listGmt));
                }

                foreach (var s in sArr)
                {
                    float val1 = s.PropertyFunc(monZero);
                    float val2 = s.PropertyFunc(posMoon);
                    foreach (var a in asps)
                    {
                        var delta = a.IsAspectingExactly(monZero.Moon, val1, posMoon.Moon, val2);
                        if (delta.IsMidle)
                        {
                            res.Add(new MoonCicleDate(s, a, monZero.DateId.AddDays(delta.Part), listGmt));
                        }
                    }
                }

                monZero = posMoon;
            }
            return res.OrderBy(o => o.DateCicleLocal).ToList();
        }

        /// <summary>
        /// Lists new moons and the starts of lunar days, where each lunar day begins at a moonrise:
        /// the moment the observer's Ascendant passes the Moon's longitude. Counting starts at the
        /// first new moon in the window. Up to four new moons are recorded, each resetting the day
        /// number to 1, and the Moon's sign entries are added too.
        /// </summary>
        public List<MoonCicleDate> GetMoonDays(DateTime? dtNewMoon = null)
        {
            var res = new List<MoonCicleDate>();
            int mcount = 0;
            DateTime dt1;
            DateTime dt2;
            if (dtNewMoon == null)
            {
                if (StaticAstroData.IsNatalCountable)
                {
                    // Default window: from 45 days before birth or now, for 160 days. With a known
                    // new moon it runs from that day for 130 days.
                    dt1 = StaticAstroData.PeopleBirthday.AddDays(-45).AddHours(-StaticAstroData.PeopleGmt).Date;
                }
                else
                {
                    dt1 = StaticAstroData.CurrentDateTime.AddDays(-45).AddHours(-StaticAstroData.CurrentGmt).Date;
                }
                dt2 = dt1.AddDays(160);
            }
            else
            {
                dt1 = dtNewMoon.Value.Date;
                dt2 = dt1.AddDays(130);
            }

            string col = string.Empty;
            if (ZodTypes > 0)
            {
                col = ZodTypes == 3 ? ",NodeUpTrue as DeltaSid" : ",DeltaSid";
            }
            var pArr = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon" + col + " FROM EphemeridesGeo WHERE DateId>datetime(?) AND DateId<datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            var monZero = astroCon.Query<EphemerideSunMoonSid>("SELECT DateId,TimeSid,Sun,Moon" + col + " FROM EphemeridesGeo WHERE DateId=datetime(?)", StaticAstroData.ToDateSqlite(dt1)).FirstOrDefault();
            // The mode 2 shift goes onto every row, including the start row, before GetSidMoon is
            // called on them.
            if (ZodTypes == 2)
            {
                monZero.DeltaSid += SidIncr;
                foreach (var ephemeridesGeo in pArr)
                {
                    ephemeridesGeo.DeltaSid += SidIncr;
                }
            }
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(StaticAstroData.TimeZoneForMoon, dt1, dt2);


            var aspNew = Aspect.ListAspect[0];
            // The house base is built for the person's place when a natal chart is active,
            // otherwise for the current place. Only its Ascendant is used.
            var homeBaseP = StaticAstroData.IsNatalCountable ? new HomesBase(dt1, StaticAstroData.PeopleLat, StaticAstroData.PeopleLng) : new HomesBase(dt1, StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
            // g and moonP carry the Ascendant and the Moon from the end of one hour to the start
            // of the next.
            double g = homeBaseP.GetAscOnly(monZero.TimeSid, monZero.DateId);
            double moonP = monZero.Moon;
            // c is the current lunar day and stays 0 until the first new moon. m remembers the
            // last number given, so moonrises that come before the new moon moment keep counting
            // the previous cycle.
            int c = 0;
            int m = 1;
            // dtPrev is the moment of the latest recorded new moon.
            DateTime dtPrev = DateTime.MinValue;
            foreach (var posMoon in pArr)
            {
                var deltaNew = aspNew.IsAspectingExactly(monZero.Moon, monZero.Sun, posMoon.Moon, posMoon.Sun);
                if (deltaNew.IsMidle)
                {
                    c = 1;
                    mcount++;
                    // mcount counts every new moon seen; no entries are added once it reaches 5.
                    if (mcount < 5)
                    {
                        var mdt = monZero.DateId.AddDays(deltaNew.Part);
                        var mcd = new MoonCicleDate(c, mdt, listGmt);
                        res.Add(mcd);
                        dtPrev = mdt;
                    }
                }
                // Moonrise and sign checks run only after the first new moon has been found, and
                // stop when the fifth is seen.
                if (c > 0 && mcount < 5)
                {
                    // Non-tropical modes use the sidereal Moon from GetSidMoon for sign entries;
                    // the moonrise search below still uses the stored Moon.
                    float k1 = ZodTypes > 0 ? monZero.GetSidMoon() : monZero.Moon;
                    float k2 = ZodTypes > 0 ? posMoon.GetSidMoon() : posMoon.Moon;
                    int curSign = Convert.ToInt32(Math.Floor(k1 / 30));
                    int nextSign = Convert.ToInt32(Math.Floor(k2 / 30));
                    if (curSign != nextSign)
                    {
                        // The sign entry is placed with the same fraction formula as in the other
                        // Moon methods, applied to the Moon values chosen above.
                        var zod = Zodiac.zodiacs[nextSign];
                        float delta = StaticAstroData.ToAngle360(zod.Angle - k1) / StaticAstroData.ToAngle360(k2 - k1);
                        res.Add(new MoonCicleDate(zod, monZero.DateId.AddDays(delta), listGmt));
                    }
                    // The day step is cut into 24 hourly samples. Hour 24 uses the next row
                    // exactly.
                    for (int h = 1; h <= 24; h++)
                    {
                        double g2;
                        double moon2;
                        if (h == 24)
                        {
                            g2 = homeBaseP.GetAscOnly(posMoon.TimeSid, posMoon.DateId);
                            moon2 = posMoon.Moon;
                        }
                        else
                        {
                            float h2 = h / 24f;
                            // Hourly sample: sidereal time and the Moon are interpolated h/24 of
                            // the way through the day, at the matching clock time.
                            g2 = homeBaseP.GetAscOnly(StaticAstroData.GetTimeBetween(monZero.TimeSid, posMoon.TimeSid, h2), monZero.DateId.AddHours(h));
                            moon2 = StaticAstroData.GetAngleBetween(monZero.Moon, posMoon.Moon, h2);
                        }

                        bool hasChangeAngle = false;
                        bool hasChangeMoon = false;
                        // The Ascendant wrapped past 360 within the hour, so g2 is raised by 360.
                        // A Moon lying below the new Ascendant at both ends is raised with it, so
                        // all values stay on the same turn.
                        if (g > g2)
                        {
                            if (0.0 <= moonP && 0.0 <= moon2 && moonP < g2 && moon2 < g2)
                            {
                                hasChangeMoon = true;
                                moonP += 360.0;
                                moon2 += 360.0;
                            }

                            hasChangeAngle = true;
                            g2 += 360.0;
                        }
                        // The Moon wrapped within the hour, so moon2 is raised by 360.
                        if (moonP > moon2)
                        {
                            hasChangeMoon = true;
                            moon2 += 360.0;
                        }
                        // A moonrise falls within the hour when the Moon lies between the
                        // Ascendant at the hour's start and end, at both ends of the hour.
                        if (g <= moonP && g <= moon2 && moonP < g2 && moon2 < g2)
                        {
                            double n1 = g;
                            double n2 = moonP;
                            for (int k = 1; k <= 60; k++)
                            {
                                // The hour's 360 shifts are undone on the first minute and the
                                // flags cleared, so the undo after the minute loop does not
                                // subtract twice.
                                if (hasChangeAngle)
                                {
                                    hasChangeAngle = false;
                                    g2 -= 360.0;
                                }
                                if (hasChangeMoon)
                                {
                                    hasChangeMoon = false;
                                    moon2 -= 360.0;
                                }

                                double ac2;
                                double moon12;
                                DateTime cm1;
                                // Minute 60 reuses the hour's end values instead of interpolating
                                // again.
                                if (k == 60)
                                {
                                    cm1 = monZero.DateId.AddHours(h);
                                    ac2 = g2;
                                    moon12 = moon2;
                                    if (hasChangeAngle)
                                    {
                                        ac2 -= 360.0;
                                    }
                                    if (hasChangeMoon)
                                    {
                                        moon12 -= 360.0;
                                    }
                                }
                                else
                                {
                                    // hh is the fraction of the day at minute k of hour h. For
                                    // example, h = 3 and k = 30 give 2/24 + 30/1440 ≈ 0.1042.
                                    float hh = (h - 1)/24f + k/1440f;
                                    cm1 = monZero.DateId.AddHours(h - 1).AddMinutes(k);
                                    ac2 = homeBaseP.GetAscOnly(StaticAstroData.GetTimeBetween(monZero.TimeSid, posMoon.TimeSid, hh), cm1);
                                    moon12 = StaticAstroData.GetAngleBetween(monZero.Moon, posMoon.Moon, hh);
                                }

                                bool flag4 = false;
                                bool flag5 = false;
                                if (n1 > ac2)
                                {
                                    if (0.0 <= n2 && 0.0 < moon12 && n2 < ac2 && moon12 < ac2)
                                    {
                                        flag5 = true;
                                        n2 += 360.0;
                                        moon12 += 360.0;
                                    }
                                    flag4 = true;
                                    ac2 += 360.0;
                                }
                                if (n2 > moon12)
                                {
                                    flag5 = true;
                                    moon12 += 360.0;
                                }
                                // A moonrise falls within this minute when the Moon lies between
                                // the Ascendant at the minute's start and end, and the Ascendant
                                // moved less than half a circle.
                                if (n1 <= n2 && n1 <= moon12 && n2 < ac2 && moon12 < ac2 && Math.Abs(ac2 - n1) < 180.0)
                                {
                                    // After the latest new moon, a moonrise opens the next lunar
                                    // day; c becomes its number and m copies it.
                                    if (cm1 > dtPrev)
                                    {
                                        c++;
                                        m = c;
                                        // mh places the rise inside the minute. For example, an
                                        // Ascendant moving from 100 to 100.25 with the Moon at
                                        // 100.125 gives 61 - 30 = 31 seconds before the minute's
                                        // end.
                                        var mh = 61 - Convert.ToInt32(60 * (moon12 - n1) / (ac2 - n1));
                                        var mcd = new MoonCicleDate(c, cm1.AddSeconds(-mh), listGmt);
                                        res.Add(mcd);
                                        break;
                                    }
                                    // A moonrise at or before the new moon moment, once a day
                                    // number exists, continues the previous cycle as m+1 without
                                    // touching c.
                                    if (m > 1)
                                    {
                                        m++;
                                        var mh = 61 - Convert.ToInt32(60 * (moon12 - n1) / (ac2 - n1));
                                        var mcd = new MoonCicleDate(m, cm1.AddSeconds(-mh), listGmt);
                                        res.Add(mcd);
                                        break;
                                    }

                                }
                                // This minute's shifts are undone so the values carried on as n1
                                // and n2 are on the same scale as the next minute's fresh values.
                                if (flag4)
                                {
                                    ac2 -= 360.0;
                                }
                                if (flag5)
                                {
                                    moon12 -= 360.0;
                                }
                                n1 = ac2;
                                n2 = moon12;
                            }
                        }
                        if (hasChangeAngle)
                        {
                            g2 -= 360.0;
                        }
                        if (hasChangeMoon)
                        {
                            moon2 -= 360.0;
                        }
                        // The hour's end becomes the next hour's start.
                        g = g2;
                        moonP = moon2;
                    }
                }
                monZero = posMoon;
            }

            return res.OrderBy(o => o.DateCicleLocal).ToList();
        }

        /// <summary>
        /// Builds void-of-course text lines from a list that mixes sign-entry items, which carry
        /// ZodSim, with aspect items. Each sign entry is paired with the last item in list order
        /// that is marked IsLastAspect and dated before it. Entries with no such item before them
        /// produce no line.
        /// </summary>
        public List<string> GetVoidOfMoon(IEnumerable<MoonCicleDate> list)
        {
            var res = new List<string>();

            foreach (var itemEnd in list)
            {
                if (!string.IsNullOrEmpty(itemEnd.ZodSim))
                {
                    var itemStart = list.LastOrDefault(i => i.IsLastAspect && i.DateCicle < itemEnd.DateCicle);
                    if (itemStart != null)
                    {
                        res.Add(string.Format("{0} - {1} {2}", itemStart.DateShow, itemEnd.DateShow, itemEnd.ZodSim));
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Lists the moments a body changes sign, from the start of year from (or today at GMT)
        /// through the end of year to. Backward changes are flagged by the last IntegresDate
        /// argument.
        /// </summary>
        public List<IntegresDate> GetIntegres(SkyInstance skySet, int from, int to)
        {
            var res = new List<IntegresDate>();
            DateTime dtFrom;
            if (from != 0)
            {
                dtFrom = new DateTime(from, 1, 1);
            }
            else
            {
                var fdate = StaticAstroData.CurrentDateTime;
                fdate = fdate.AddHours(-StaticAstroData.CurrentGmt);
                dtFrom = fdate.Date;
            }
            var dtTo = new DateTime(to + 1, 1, 1);
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtFrom, dtTo);

            var list = GetUnrealEphemerides(dtFrom, dtTo);
            Ephemerides pos0 = list.FirstOrDefault();
            var list1 = list.Skip(1);

            // The first row's value starts the walk, so the range must contain at least one row.
            float vSk = skySet.PropertyFunc(pos0);

            foreach (var pos in list1)
            {
                float vcSk = skySet.PropertyFunc(pos);
                int curSign = Convert.ToInt32(Math.Floor((decimal)(vSk / 30)));
                int nextSign = Convert.ToInt32(Math.Floor((decimal)(vcSk / 30)));
                if (curSign != nextSign)
                {
                    // Переход через весну 359 - 1
                    var oldZod = Zodiac.zodiacs[curSign];
                    var nextZod = Zodiac.zodiacs[nextSign];
                    // Forward entry: the angle grew into the next sign, or wrapped from Psc into
                    // the sign whose Zodiak is 0. For example, 29.5 to 30.5 with the entered
                    // sign's Angle at 30 gives (30 - 29.5) / 1 = 0.5 day.
                    if (vcSk > vSk && nextZod.Angle - oldZod.Angle == 30 || vcSk < vSk && nextZod.Zodiak == 0 && oldZod.Zodiak == Zod.Psc)
                    {
                        float delta = StaticAstroData.ToAngle360(nextZod.Angle - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                        res.Add(new IntegresDate(skySet, nextZod, pos0.DateId.AddDays(delta), listGmt));
                    }
                    else
                    {
                        // Backward exit: the fraction is measured from the left sign's Angle. For
                        // example, 30.2 to 29.9 with that Angle at 30 gives 0.2 / 0.3 ≈ 0.67 day.
                        float delta = StaticAstroData.ToAngle360(vSk - oldZod.Angle) / StaticAstroData.ToAngle360(vSk - vcSk);
                        res.Add(new IntegresDate(skySet, nextZod, pos0.DateId.AddDays(delta), listGmt, true));
                    }
                }
                pos0 = pos;
                vSk = vcSk;
            }

            return res;
        }


        /// <summary>
        /// Lists the moments a body moves into another natal house over the same span as
        /// GetIntegres, using the house table in StaticAstroData.Hb.
        /// </summary>
        public List<IntegresDate> GetHouseChanges(SkyInstance skySet, int from, int to)
        {
            var res = new List<IntegresDate>();
            DateTime dtFrom;
            if (from != 0)
            {
                dtFrom = new DateTime(from, 1, 1);
            }
            else
            {
                var fdate = StaticAstroData.CurrentDateTime;
                fdate = fdate.AddHours(-StaticAstroData.CurrentGmt);
                dtFrom = fdate.Date;
            }
            var dtTo = new DateTime(to + 1, 1, 1);
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtFrom, dtTo);

            var list = GetUnrealEphemerides(dtFrom, dtTo);
            Ephemerides pos0 = list.FirstOrDefault();
            var list1 = list.Skip(1);

            float vSk = skySet.PropertyFunc(pos0);

            // SetHouseSetting prepares Hb before GetHouseSetting1 is asked which house holds each
            // angle.
            StaticAstroData.Hb.SetHouseSetting();

            foreach (var pos in list1)
            {
                float vcSk = skySet.PropertyFunc(pos);
                var oldHouse = StaticAstroData.Hb.GetHouseSetting1(vSk);
                var nextHouse = StaticAstroData.Hb.GetHouseSetting1(vcSk);
                if (oldHouse!=nextHouse)
                {
                    // The direction comes from the size of the change. A rise under 180, or a fall
                    // over 180 (a wrap through 0), is forward motion into the new house's Angle1.
                    // Otherwise the body went backward out through the old house's Angle1.
                    if (vcSk > vSk && vcSk - vSk < 180 || vcSk < vSk && vSk - vcSk > 180)
                    {
                        float delta = StaticAstroData.ToAngle360(nextHouse.Angle1 - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                        res.Add(new IntegresDate(skySet, nextHouse, pos0.DateId.AddDays(delta), listGmt));
                    }
                    else
                    {
                        // Backward move: the fraction is measured from the old house's Angle1.
                        float delta = StaticAstroData.ToAngle360(vSk - oldHouse.Angle1) / StaticAstroData.ToAngle360(vSk - vcSk);
                        res.Add(new IntegresDate(skySet, nextHouse, pos0.DateId.AddDays(delta), listGmt, true));
                    }
                }
                pos0 = pos;
                vSk = vcSk;
            }

            return res;
        }

        /// <summary>
        /// Lists progressed sign or house changes of a body for the years from to to. A span of day
        /// rows around Eph2's date is scanned, and each crossing is mapped to a real date measured
        /// from birth: one day counts as one year, or as one GetMonth() length when ternar.
        /// </summary>
        public List<IntegresDate> GetIntegresProgr(SkyInstance skySet, int from, int to, bool houses, bool ternar = false)
        {
            var res = new List<IntegresDate>();
            DateTime dtNow = StaticAstroData.CurrentDateTime;
            dtNow = dtNow.AddHours(-StaticAstroData.CurrentGmt);
            DateTime dtNowDate = dtNow.Date;
            DateTime dtFirst = from == 0 ? dtNowDate : new DateTime(from, 1, 1);
            var dtLast = new DateTime(to + 1, 1, 1);
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtFirst, dtLast);
            float monthlength = StaticAstroData.GetMonth();

            // The birth moment (Eph is the progressed chart when the natal is hidden).
            DateTime DtEp = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
            DateTime DtBirth;
            DateTime dtLast2;
            if (ternar)
            {
                float yearlength = StaticAstroData.YearLength(0, 0);
                float cofec = yearlength / monthlength;
                // Ternar start: Eph2's date moved by the years from now to from, each year counted
                // as cofec days, and negated in reverse.
                if (from > 0)
                {
                    float difYears = (dtFirst.Year - dtNowDate.Year) * cofec;
                    if (StaticAstroData.ReverseDirection)
                    {
                        difYears = -difYears;
                    }
                    DtBirth = StaticAstroData.Eph2.DateId.AddDays(difYears).Date;
                }
                else
                {
                    DtBirth = StaticAstroData.Eph2.DateId.Date;
                }
                // Ternar end: Eph2's date moved by (to - current year + 1) × cofec days. For
                // example, three years with cofec 12 give 36 days.
                float difYears2 = (to - dtNowDate.Year + 1) * cofec;
                if (StaticAstroData.ReverseDirection)
                {
                    difYears2 = -difYears2;
                }
                dtLast2 = StaticAstroData.Eph2.DateId.AddDays(difYears2).Date;
            }
            else
            {
                // Without ternar one day stands for one year, so to = current year + 4 ends the
                // scan 5 days past Eph2's date. When from is given, the scan starts at the birth
                // date instead.
                int difYears = to - dtNowDate.Year + 1;
                DtBirth = from != 0 ? DtEp.Date : StaticAstroData.Eph2.DateId.Date;

                if (StaticAstroData.ReverseDirection)
                {
                    difYears = -difYears;
                }
                dtLast2 = StaticAstroData.Eph2.DateId.Date.AddDays(difYears);
            }

            // The scan runs backward when ReverseDirection is set, so pos0 is then the later row
            // of each step.
            IEnumerable<Ephemerides> list = GetUnrealEphemerides(DtBirth, dtLast2, StaticAstroData.ReverseDirection);
            Ephemerides pos0 = list.FirstOrDefault();
            float vSk = skySet.PropertyFunc(pos0);
            var list1 = list.Skip(1);

            if (houses)
            {
                StaticAstroData.Hb.SetHouseSetting();
                foreach (var pos in list1)
                {
                    float vcSk = skySet.PropertyFunc(pos);
                    var oldHouse = StaticAstroData.Hb.GetHouseSetting1(vSk);
                    var nextHouse = StaticAstroData.Hb.GetHouseSetting1(vcSk);
                    if (oldHouse!=nextHouse)
                    {
                        double delta;
                        bool isReturnDir;
                        DateTime dt2;
                        if (StaticAstroData.ReverseDirection)
                        {
                            // In reverse the rows run backward in time, so a falling angle is the
                            // ordinary crossing, measured from the old house's Angle1.
                            if (vcSk < vSk && vSk - vcSk < 180 || vcSk > vSk && vcSk - vSk > 180)
                            {
                                delta = StaticAstroData.ToAngle360(vSk - oldHouse.Angle1) / StaticAstroData.ToAngle360(vSk - vcSk);
                                isReturnDir = false;
                            }
                            else
                            {
                                delta = StaticAstroData.ToAngle360(nextHouse.Angle1 - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                                isReturnDir = true;
                            }
                            // The crossing lies Part of a day before pos0. Its distance back from
                            // birth gives whole years and a leftover fraction, as in
                            // CalcProgrDate.
                            dt2 = pos0.DateId.AddDays(-delta);
                            var dtDif = DtEp - dt2;
                            int yDif = dtDif.Days;
                            // ydif is the length one day maps to: GetMonth() when ternar,
                            // otherwise YearLength for the birth year plus the elapsed years and
                            // the birth month.
                            float ydif = ternar ? monthlength : StaticAstroData.YearLength(DtEp.Year + yDif, DtEp.Month);
                            double days0 = ydif * (dtDif.Hours / 24.0 + dtDif.Minutes / 1440.0 + dtDif.Seconds / 86400.0);
                            // When YearType is above zero or ternar is set, years have a fixed
                            // length. Otherwise AddYears keeps the birth day, and only the
                            // leftover is scaled by ydif.
                            if (StaticAstroData.YearType > 0 | ternar)
                            {
                                dt2 = DtEp.AddDays(yDif * ydif + days0);
                            }
                            else
                            {
                                dt2 = DtEp.AddYears(yDif).AddDays(days0);
                            }
                        }
                        else
                        {
                            if (vcSk > vSk && vcSk - vSk < 180 || vcSk < vSk && vSk - vcSk > 180)
                            {
                                delta = StaticAstroData.ToAngle360(nextHouse.Angle1 - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                                isReturnDir = false;
                            }
                            else
                            {
                                delta = StaticAstroData.ToAngle360(vSk - oldHouse.Angle1) / StaticAstroData.ToAngle360(vSk - vcSk);
                                isReturnDir = true;
                            }
                            // Forward: the crossing lies Part of a day after pos0 and is mapped
                            // from birth the same way.
                            dt2 = pos0.DateId.AddDays(delta);
                            var dtDif = dt2 - DtEp;
                            int yDif = dtDif.Days;
                            float ydif = ternar ? monthlength : StaticAstroData.YearLength(DtEp.Year + yDif, DtEp.Month);
                            double days0 = ydif * (dtDif.Hours / 24.0 + dtDif.Minutes / 1440.0 + dtDif.Seconds / 86400.0);
                            if (StaticAstroData.YearType > 0 | ternar)
                            {
                                dt2 = DtEp.AddDays(yDif * ydif + days0);
                            }
                            else
                            {
                                dt2 = DtEp.AddYears(yDif).AddDays(days0);
                            }
                        }

                        res.Add(new IntegresDate(skySet, nextHouse, dt2, listGmt, isReturnDir));
                    }
                    pos0 = pos;
                    vSk = vcSk;
                }
            }
            else
            {
                foreach (var pos in list1)
                {
                    float vcSk = skySet.PropertyFunc(pos);
                    int curSign = Convert.ToInt32(Math.Floor((decimal)(vSk / 30)));
                    int nextSign = Convert.ToInt32(Math.Floor((decimal)(vcSk / 30)));
                    if (curSign != nextSign)
                    {
                        var oldZod = Zodiac.zodiacs[curSign];
                        var nextZod = Zodiac.zodiacs[nextSign];
                        // Переход через весну 359 - 1
                        double delta;
                        bool isReturnDir;
                        DateTime dt2;
                        if (StaticAstroData.ReverseDirection)
                        {
                            // In reverse, falling into the previous sign, or rising from the sign
                            // with Zodiak 0 into Psc, is the ordinary crossing.
                            if (vcSk < vSk && oldZod.Angle - nextZod.Angle == 30 || vcSk > vSk && oldZod.Zodiak == 0 && nextZod.Zodiak == Zod.Psc)
                            {
                                delta = StaticAstroData.ToAngle360(vSk - oldZod.Angle) / StaticAstroData.ToAngle360(vSk - vcSk);
                                isReturnDir = false;
                            }
                            else
                            {
                                delta = StaticAstroData.ToAngle360(nextZod.Angle - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                                isReturnDir = true;
                            }
                            dt2 = pos0.DateId.AddDays(-delta);
                            var dtDif = DtEp - dt2;
                            int yDif = dtDif.Days;
                            float ydif = ternar ? monthlength : StaticAstroData.YearLength(DtEp.Year + yDif, DtEp.Month);
                            double days0 = ydif * (dtDif.Hours / 24.0 + dtDif.Minutes / 1440.0 + dtDif.Seconds / 86400.0);
                            if (StaticAstroData.YearType > 0 | ternar)
                            {
                                dt2 = DtEp.AddDays(yDif * ydif + days0);
                            }
                            else
                            {
                                dt2 = DtEp.AddYears(yDif).AddDays(days0);
                            }
                        }
                        else
                        {
                            if (vcSk > vSk && nextZod.Angle - oldZod.Angle == 30 || vcSk < vSk && nextZod.Zodiak == 0 && oldZod.Zodiak == Zod.Psc)
                            {
                                delta = StaticAstroData.ToAngle360(nextZod.Angle - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                                isReturnDir = false;
                            }
                            else
                            {
                                delta = StaticAstroData.ToAngle360(vSk - oldZod.Angle) / StaticAstroData.ToAngle360(vSk - vcSk);
                                isReturnDir = true;
                            }
                            dt2 = pos0.DateId.AddDays(delta);
                            var dtDif = dt2 - DtEp;
                            int yDif = dtDif.Days;
                            float ydif = ternar ? monthlength : StaticAstroData.YearLength(DtEp.Year + yDif, DtEp.Month);
                            double days0 = ydif * (dtDif.Hours / 24.0 + dtDif.Minutes / 1440.0 + dtDif.Seconds / 86400.0);
                            if (StaticAstroData.YearType > 0 | ternar)
                            {
                                dt2 = DtEp.AddDays(yDif * ydif + days0);
                            }
                            else
                            {
                                dt2 = DtEp.AddYears(yDif).AddDays(days0);
                            }
                        }

                        res.Add(new IntegresDate(skySet, nextZod, dt2, listGmt, isReturnDir));
                    }
                    pos0 = pos;
                    vSk = vcSk;
                }
            }
            return res;
        }

        /// <summary>
        /// Lists sign or house changes for yearly directed or profected charts built from Eph. The
        /// years run from the current age to the year to, and each crossing is placed inside its
        /// year by the crossing fraction times YearLength.
        /// </summary>
        public List<IntegresDate> GetIntegresDirect(SkyInstance skySet, int from, int to, bool houses, bool profect = false)
        {
            var res = new List<IntegresDate>();
            DateTime dtNow = StaticAstroData.CurrentDateTime;
            dtNow = dtNow.AddHours(-StaticAstroData.CurrentGmt);
            DateTime dtNowDate = dtNow.Date;
            DateTime dtFirst = from == 0 ? dtNowDate : new DateTime(from, 1, 1);
            var dtLast = new DateTime(to + 1, 1, 1);
            int epGe = Convert.ToInt32(SettingsDataContext.Sdc["TimeZone"]);
            var listGmt = StaticAstroData.Gdc.GetTimeZonesList(epGe, dtFirst, dtLast);

            DateTime DtEp0 = StaticAstroData.Eph.DateId;
            var list = new List<EphemeridesMidle>();
            // defdays is the number of calendar years from now through to, and l = k + defdays is
            // the last chart year.
            int defdays = to - dtNowDate.Year + 1;


            int k = StaticAstroData.CurrentDateTime.Year - DtEp0.Year;
            if (k > 0)
            {
                k--;
            }
            int l = k + defdays;
            EphemeridesMidle pos1;
            if (profect)
            {
                // Profections: the starting chart is year k's, and the list holds years k+1 to l.
                float asc = StaticAstroData.DegreesProfect * Convert.ToSingle(k) / StaticAstroData.YearsProfect;
                for (; asc >= 360; asc -= 360) ;
                if (StaticAstroData.ReverseDirection)
                {
                    asc = -asc;
                }
                pos1 = new EphemeridesMidle(StaticAstroData.Eph, asc);
                if (StaticAstroData.YearType > 0)
                {
                    pos1.DateId = DtEp0.AddDays(k * StaticAstroData.YearLength());
                }
                else
                {
                    pos1.DateId = DtEp0.AddYears(k);
                }
                for (int j = k + 1; j <= l; j++)
                {
                    float asc2 = StaticAstroData.DegreesProfect * Convert.ToSingle(j) / StaticAstroData.YearsProfect;
                    for (; asc2 >= 360; asc2 -= 360) ;
                    if (StaticAstroData.ReverseDirection)
                    {
                        asc2 = -asc2;
                    }
                    var pos2 = new EphemeridesMidle(StaticAstroData.Eph, asc2);
                    if (StaticAstroData.YearType > 0)
                    {
                        pos2.DateId = DtEp0.AddDays(j * StaticAstroData.YearLength());
                    }
                    else
                    {
                        pos2.DateId = DtEp0.AddYears(j);
                    }
                    list.Add(pos2);
                }
            }
            else
            {
                // For directions with from given, the walk starts from Eph itself at year 0 and
                // covers every year from birth to l. Without from it starts at year k.
                if (from > 0)
                {
                    k = 0;
                    pos1 = StaticAstroData.Eph;
                }
                else
                {
                    int j = k;
                    if (StaticAstroData.ReverseDirection)
                    {
                        j = -j;
                    }
                    // The year count goes to EphemeridesMidle together with Eph, negated in
                    // reverse.
                    pos1 = new EphemeridesMidle(StaticAstroData.Eph, j);
                    if (StaticAstroData.YearType > 0)
                    {
                        pos1.DateId = DtEp0.AddDays(k * StaticAstroData.YearLength());
                    }
                    else
                    {
                        pos1.DateId = DtEp0.AddYears(k);
                    }
                }


                for (int j = k + 1; j <= l; j++)
                {
                    int j2 = j;
                    if (StaticAstroData.ReverseDirection)
                    {
                        j2 = -j2;
                    }
                    var pos2 = new EphemeridesMidle(StaticAstroData.Eph, j2);
                    if (StaticAstroData.YearType > 0)
                    {
                        pos2.DateId = DtEp0.AddDays(j * StaticAstroData.YearLength());
                    }
                    else
                    {
                        pos2.DateId = DtEp0.AddYears(j);
                    }
                    list.Add(pos2);
                }
            }

            EphemeridesMidle pos0 = pos1;
            float vSk = skySet.PropertyFuncDegree(pos0);

            if (houses)
            {
                StaticAstroData.Hb.SetHouseSetting();
                foreach (var pos in list)
                {
                    float vcSk = skySet.PropertyFuncDegree(pos);
                    var oldHouse = StaticAstroData.Hb.GetHouseSetting1(vSk);
                    var nextHouse = StaticAstroData.Hb.GetHouseSetting1(vcSk);
                    if (oldHouse!=nextHouse)
                    {
                        // Reverse measures backward from the old house's Angle1; forward measures
                        // toward the new house's Angle1.
                        double delta = StaticAstroData.ReverseDirection ?
                            StaticAstroData.ToAngle360(vSk - oldHouse.Angle1) / StaticAstroData.ToAngle360(vSk - vcSk) :
                            StaticAstroData.ToAngle360(nextHouse.Angle1 - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                        // Example: a crossing fraction of 0.25 with a year length of 365 lands
                        // 91.25 days after the earlier chart's date.
                        double period = StaticAstroData.YearLength(pos0.DateId.Year, DtEp0.Month) * delta;
                        DateTime dt2 = pos0.DateId.AddDays(period);
                        res.Add(new IntegresDate(skySet, nextHouse, dt2, listGmt));
                    }
                    pos0 = pos;
                    vSk = vcSk;
                }
            }
            else
            {
                foreach (var pos in list)
                {
                    float vcSk = skySet.PropertyFuncDegree(pos);
                    int curSign = Convert.ToInt32(Math.Floor((decimal)(vSk / 30)));
                    int nextSign = Convert.ToInt32(Math.Floor((decimal)(vcSk / 30)));
                    if (curSign != nextSign)
                    {
                        // Переход через весну 359 - 1
                        var nextZod = Zodiac.zodiacs[nextSign];
                        double delta = StaticAstroData.ReverseDirection ?
                            StaticAstroData.ToAngle360(vSk - Zodiac.zodiacs[curSign].Angle) / StaticAstroData.ToAngle360(vSk - vcSk) :
                            StaticAstroData.ToAngle360(nextZod.Angle - vSk) / StaticAstroData.ToAngle360(vcSk - vSk);
                        double period = StaticAstroData.YearLength(pos0.DateId.Year, DtEp0.Month) * delta;
                        DateTime dt2 = pos0.DateId.AddDays(period);
                        res.Add(new IntegresDate(skySet, nextZod, dt2, listGmt));
                    }
                    pos0 = pos;
                    vSk = vcSk;
                }
            }
            return res;
        }

        /// <summary>
        /// Steps minute by minute through consecutive day rows, interpolating the Sun and sidereal
        /// time with SunValueTime. It returns the local start of the first minute in which the
        /// Ascendant passes the Sun while the Sun is below 2 degrees, or dt1 unchanged when no such
        /// minute is found.
        /// </summary>
        public DateTime GetFirstSolarDay(DateTime dt1, List<EphemerideSunTime> positions, double gmt, HomesBase hb)
        {
            for (int i = 0; i < positions.Count() - 1; i++)
            {
                var pos1 = positions.ElementAt(i);
                var pos2 = positions.ElementAt(i + 1);

                var dt = dt1.AddDays(i);
                // dt tracks the current minute. GetAscReady gives the angles for a sidereal time
                // and moment, and anglesOld keeps the previous minute's.
                var anglesOld = hb.GetAscReady(pos1.TimeSid, dt);
                for (int j = 1; j <= 60 * 24; j++)
                {
                    var dtMin = dt.AddMinutes(1);
                    // The sample is j minutes into the day: j/1440 of the way from pos1 to pos2.
                    var res = new SunValueTime(pos1, pos2, j / 1440f);
                    var angles = hb.GetAscReady(res.TimeSid, dtMin);
                    // While the Ascendant rises, it passes the Sun when the Sun is at or above the
                    // old value and below the new. After a wrap through 360, any Sun from 0 up to
                    // the new Ascendant counts. In both cases only a Sun below 2 degrees
                    // qualifies.
                    if (angles.Asc > anglesOld.Asc)
                    {
                        if (angles.Asc > res.Sun && anglesOld.Asc <= res.Sun && res.Sun < 2)
                        {
                            // The minute's start, shifted by gmt hours, is returned as local time.
                            return dt.AddHours(gmt);
                        }
                    }
                    else if (res.Sun >=0 && res.Sun < angles.Asc && res.Sun< 2)
                    {
                        return dt.AddHours(gmt);
                    }

                    dt = dtMin;
                    anglesOld = angles;
                }
            }
            return dt1;
        }

        /// <summary>
        /// Looks for the moment among the rows dated 20 to 23 March of date's year, and falls back
        /// to the same rows of the previous year when the found moment is later than date.
        /// </summary>
        public DateTime GetFirstSolarDay(DateTime date, double gmt, HomesBase hb)
        {
            DateTime dt1 = new DateTime(date.Year, 3, 20);
            DateTime dt2 = new DateTime(date.Year, 3, 23);
            var positions = astroCon.Query<EphemerideSunTime>("SELECT DateId,TimeSid,Sun FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
            var first = GetFirstSolarDay(dt1, positions, gmt, hb);

            // The previous year's result is returned without being compared again.
            if (first > date)
            {
                dt1 = new DateTime(date.Year-1, 3, 20);
                dt2 = new DateTime(date.Year-1, 3, 23);
                positions = astroCon.Query<EphemerideSunTime>("SELECT DateId,TimeSid,Sun FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));
                first = GetFirstSolarDay(dt1, positions, gmt, hb);
            }

            return first;
        }

        /// <summary>
        /// Lazily yields sunrise and sunset moments over the day rows starting the day before
        /// dtNow's GMT day. It steps minute by minute and watches the Ascendant and Descendant pass
        /// the Sun.
        /// </summary>
        public IEnumerable<DayNight> GetDayNight(DateTime dtNow, double gmt, HomesBase hb)
        {
            DateTime dt3 = dtNow.AddHours(-gmt).Date;
            DateTime dt1 = dt3.AddDays(-1);
            // dt2 is four days after dt1 and both ends are inclusive, so up to five rows and four
            // day steps.
            DateTime dt2 = dt1.AddDays(4);
            var positions = astroCon.Query<EphemerideSunTime>("SELECT DateId,TimeSid,Sun FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

            for (int i = 0; i < positions.Count() - 1; i++)
            {
                var pos1 = positions.ElementAt(i);
                var pos2 = positions.ElementAt(i + 1);

                var dt = dt1.AddDays(i);
                var anglesOld = hb.GetAscReady(pos1.TimeSid, dt);
                for (int j = 1; j <= 60 * 24; j++)
                {
                    var dtMin = dt.AddMinutes(1);
                    var res = new SunValueTime(pos1, pos2, j / 1440f);
                    var angles = hb.GetAscReady(res.TimeSid, dtMin);

                    if (angles.Asc > anglesOld.Asc)
                    {
                        if (angles.Asc > res.Sun && anglesOld.Asc <= res.Sun)
                        {
                            // Sunrise is reported at the minute's start, and sunset below at the
                            // minute's end.
                            yield return new SunRise(dt.AddHours(gmt));
                        }
                    }
                    else if (res.Sun >= 0 && res.Sun < angles.Asc || res.Sun < 360 && res.Sun >= anglesOld.Asc)
                    {
                        yield return new SunRise(dt.AddHours(gmt));
                    }

                    // Sunset uses the same passing test against the Descendant.
                    if (angles.Dsc > anglesOld.Dsc)
                    {
                        if (angles.Dsc > res.Sun && anglesOld.Dsc <= res.Sun)
                        {
                            yield return new SunSet(dtMin.AddHours(gmt));
                        }
                    }
                    else if (res.Sun >= 0 && res.Sun < angles.Dsc || res.Sun < 360 && res.Sun >= anglesOld.Dsc)
                    {
                        yield return new SunSet(dtMin.AddHours(gmt));
                    }

                    dt = dtMin;
                    anglesOld = angles;
                }
            }
        }

        /// <summary>
        /// Lists a planet's stations between two dates as text. A day whose angle is a local
        /// maximum gives an S line for it and an R line for the next day; a local minimum gives S
        /// and D. Sidereal modes print the angle converted by GetSidVal.
        /// </summary>
        public List<string> GetDirectRetrograde(Planet planet, DateTime dt1, DateTime dt2)
        {
            var res = new List<string>();

            string col = string.Empty;
            if (ZodTypes > 0)
            {
                col = ZodTypes == 3 ? ",NodeUpTrue as DeltaSid" : ",DeltaSid";
            }

            var list = astroCon.Query<EphemerideOne>("SELECT DateId, " + planet.ToString() + " as Angle" + col + " FROM EphemeridesGeo WHERE DateId>=datetime(?) AND DateId<=datetime(?)", StaticAstroData.ToDateSqlite(dt1), StaticAstroData.ToDateSqlite(dt2));

            // Each row except the first and last is tested as the middle of a triple.
            for (int i = 1; i < list.Count - 1; i++)
            {
                EphemerideOne z1 = list[i - 1];
                EphemerideOne z2 = list[i];
                EphemerideOne z3 = list[i + 1];

                // Near 0 degrees, if any pair of neighbours sits on opposite sides of the wrap,
                // values below 4 are lifted by 360 so the comparison is continuous. For example,
                // 359.5, 0.3 and 0.1 become 359.5, 360.3 and 360.1, a maximum in the middle.
                if (z1.Angle < 2 && z2.Angle > 358 || z1.Angle > 358 && z2.Angle < 2 || z2.Angle < 2 && z3.Angle > 358 || z2.Angle > 358 && z3.Angle < 2)
                {
                    double value1 = z1.Angle;
                    double value2 = z2.Angle;
                    double value3 = z3.Angle;
                    if (value1 < 4)
                    {
                        value1 += 360;
                    }
                    if (value2 < 4)
                    {
                        value2 += 360;
                    }
                    if (value3 < 4)
                    {
                        value3 += 360;
                    }
                    if (value1 < value2 && value2 > value3)
                    {
                        if (ZodTypes > 0)
                        {
                            // The mode 2 shift is added only to the two rows printed, because the
                            // list was read unshifted.
                            if (ZodTypes == 2)
                            {
                                z2.DeltaSid += SidIncr;
                                z3.DeltaSid += SidIncr;
                            }
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.GetSidVal()));
                            res.Add("R " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.GetSidVal()));
                        }
                        else
                        {
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.Angle));
                            res.Add("R " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.Angle));
                        }
                    }
                    if (value1 > value2 && value2 < value3)
                    {
                        if (ZodTypes > 0)
                        {
                            if (ZodTypes == 2)
                            {
                                z2.DeltaSid += SidIncr;
                                z3.DeltaSid += SidIncr;
                            }
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.GetSidVal()));
                            res.Add("D " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.GetSidVal()));
                        }
                        else
                        {
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.Angle));
                            res.Add("D " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.Angle));
                        }
                    }
                }
                else
                {
                    // Away from the wrap, a plain comparison finds the peak or trough.
                    if (z1.Angle < z2.Angle && z2.Angle > z3.Angle)
                    {
                        if (ZodTypes > 0)
                        {
                            if (ZodTypes == 2)
                            {
                                z2.DeltaSid += SidIncr;
                                z3.DeltaSid += SidIncr;
                            }
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.GetSidVal()));
                            res.Add("R " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.GetSidVal()));
                        }
                        else
                        {
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.Angle));
                            res.Add("R " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.Angle));
                        }
                    }
                    if (z1.Angle > z2.Angle && z2.Angle < z3.Angle)
                    {
                        if (ZodTypes > 0)
                        {
                            if (ZodTypes == 2)
                            {
                                z2.DeltaSid += SidIncr;
                                z3.DeltaSid += SidIncr;
                            }
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.GetSidVal()));
                            res.Add("D " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.GetSidVal()));
                        }
                        else
                        {
                            res.Add("S " + z2.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z2.Angle));
                            res.Add("D " + z3.DateId.ToShortDateString() + " - " + StaticAstroData.ToDegreeMinZod(z3.Angle));
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Gathers horary events for the chart points of Eph, or of Eph2 when ChartTypes &gt; 0.
        /// These are each point's next and previous sign change and station within ten years, plus
        /// the next and previous exact aspect of each pair of points while both stay in their
        /// current signs. The results are merged and sorted by DateCicle.
        /// </summary>
        public List<CicleDate> GetHoraryData()
        {
            var list = new List<CicleDate>();
            List<SkyInstanceNameValue> skyInstances;
            int timeZoneId;
            if (StaticAstroData.ChartTypes > 0)
            {
                timeZoneId = StaticAstroData.GetTransitTimeZoneId();
                // DateEphGmt is static on CicleDate and sets the dividing moment DoIntegres uses
                // to tell next from previous.
                CicleDate.DateEphGmt = StaticAstroData.Eph2.DateId;
                // Points are limited to Planet values below 16, plus Irida.
                skyInstances = SkyInstanceNameValue2.ListInstanceFullUse2.Where(i => (int)i.Instance.PlanetEnum < 16
                 || i.Instance.PlanetEnum == Planet.Irida).ToList();
            }
            else
            {
                timeZoneId = StaticAstroData.GetTimeZoneId();
                CicleDate.DateEphGmt = StaticAstroData.Eph.DateId;
                skyInstances = SkyInstanceNameValue.ListInstanceFullUse.Where(i => (int)i.Instance.PlanetEnum < 16
                 || i.Instance.PlanetEnum == Planet.Irida).ToList();
            }

            if (skyInstances.Any())
            {
                // Separate container sets keep forward and backward findings apart, because each
                // container's flags end or limit its own checks once a change has been recorded.
                var interList = skyInstances.Select(s => new SkyInstEventContainer(s)).ToList();
                var retrList = skyInstances.Select(s => new SkyInstEventContainer(s)).ToList();
                // Station checks run only for points whose Planet value is greater than Moon;
                // every point gets sign-change checks.
                var interListNoLineAsc = interList.Where(e => e.SkyInst.Instance.PlanetEnum > Planet.Moon).ToList();
                var retrListNoLineAsc = retrList.Where(e => e.SkyInst.Instance.PlanetEnum > Planet.Moon).ToList();
                DateTime dt1 = CicleDate.DateEphGmt.Date;
                DateTime dt2 = dt1.AddYears(15);
                DateTime dBef = dt1.AddYears(-15);
                DateTime dtFrom = dt1.AddYears(10);
                DateTime dtTo = dt1.AddYears(-10);
                IEnumerable<Ephemerides> list1 = GetUnrealEphemerides(dt1, dtFrom);
                var pos = list1.FirstOrDefault();
                Ephemerides pos0 = pos;
                var listGmt = StaticAstroData.Gdc.GetTimeZonesList(timeZoneId, dBef, dt2);
                Ephemerides pos1 = null;
                // list1 now starts at the day after dt1, while pos holds dt1's row.
                list1 = list1.Skip(1);
                if (pos != null)
                {
                    // Forward: for each day step the sign-change check sees (pos, pos2). Once
                    // three rows are known, the station check sees (pos1, pos, pos2) in time
                    // order.
                    foreach (var pos2 in list1.ToList())
                    {
                        foreach (var interInst in retrList)
                        {
                            DoIntegres(pos, pos2, interInst, listGmt, true);
                        }

                        if (pos1 != null)
                        {
                            foreach (var retrInst in retrListNoLineAsc)
                            {
                                DoRetroDir(pos1, pos, pos2, retrInst, listGmt);
                            }
                        }
                        pos1 = pos;
                        pos = pos2;
                    }
                }

                // The backward list runs from dt1's day back ten years, newest first.
                IEnumerable<Ephemerides> list2 = GetUnrealEphemerides(dt1, dtTo, true);
                pos1 = null;
                // The backward walk is seeded from the first element of list1, and each older row
                // pos2 is passed first in its pairing.
                pos = list1.FirstOrDefault();
                if (pos != null)
                {
                    foreach (var pos2 in list2)
                    {
                        foreach (var interInst in interList)
                        {
                            DoIntegres(pos2, pos, interInst, listGmt);
                        }

                        if (pos1 != null)
                        {
                            foreach (var retrInst in interListNoLineAsc)
                            {
                                DoRetroDir(pos2, pos, pos1, retrInst, listGmt);
                            }
                        }
                        pos1 = pos;
                        pos = pos2;
                    }
                }

                // Dropping the first backward row makes the backward aspect search begin with the
                // step from the day before dt1 to dt1.
                list2 = list2.Skip(1);
                var asp = Aspect.ListAspect[0];
                // The first aspect is tried first in each step. The active others are tried only
                // when it misses, and the first that fits is kept.
                var aspActive = Aspect.ListAspect.Skip(1).Where(a => a.Active > 0);
                // Аспекты
                for (int i = 0; i < skyInstances.Count - 1; i++)
                {
                    var sk1 = skyInstances[i];
                    // z1 and z2 are the signs the two points hold in the chart. Each search stops
                    // once either point has left its sign.
                    var z1 = StaticAstroData.GetZodiac(sk1.Value);
                    for (int j = i + 1; j < skyInstances.Count; j++)
                    {
                        var sk2 = skyInstances[j];
                        var z2 = StaticAstroData.GetZodiac(sk2.Value);
                        pos = pos0;
                        foreach (var posForw in list1)
                        {
                            float val1 = sk1.Instance.PropertyFunc(pos);
                            float val2 = sk2.Instance.PropertyFunc(pos);
                            float val3 = sk1.Instance.PropertyFunc(posForw);
                            float val4 = sk2.Instance.PropertyFunc(posForw);
                            var zod1 = StaticAstroData.GetZodiac(val1).Zodiak;
                            var zod2 = StaticAstroData.GetZodiac(val2).Zodiak;
                            var zod3 = StaticAstroData.GetZodiac(val3).Zodiak;
                            var zod4 = StaticAstroData.GetZodiac(val4).Zodiak;
                            // Stop when a point is in neither its chart sign at the start of the
                            // step nor at its end.
                            if ((z1.Zodiak != zod1 && z1.Zodiak != zod3) || (z2.Zodiak != zod2 && z2.Zodiak != zod4))
                            {
                                break;
                            }
                            var delta = asp.IsAspectingExactly(val1, val2, val3, val4);
                            if (delta.IsMidle)
                            {
                                DateTime dt3 = pos.DateId.AddDays(delta.Part);
                                // The moment's time of day is the interpolation weight for both
                                // points' angles. The aspect counts only if both are still in
                                // their chart signs at that moment.
                                float p1 = StaticAstroData.ToTimeNumber(dt3.TimeOfDay);
                                float a01 = GetAngleBetween(val1, val3, p1);
                                float a1 = GetAngleBetween(val2, val4, p1);
                                var zod5 = StaticAstroData.GetZodiac(a01).Zodiak;
                                var zod6 = StaticAstroData.GetZodiac(a1).Zodiak;
                                if (zod5 == z1.Zodiak && zod6 == z2.Zodiak)
                                {
                                    // Both interpolated angles are stored with the event.
                                    list.Add(new HoraryAspectInfoDate(dt3, a01, a1, asp, sk1, sk2, listGmt));
                                }
                            }
                            else
                            {
                                foreach (var aspectPart in aspActive)
                                {
                                    delta = aspectPart.IsAspectingExactly(val1, val2, val3, val4);
                                    if (delta.IsMidle)
                                    {
                                        DateTime dt3 = pos.DateId.AddDays(delta.Part);
                                        float p1 = StaticAstroData.ToTimeNumber(dt3.TimeOfDay);
                                        float a01 = GetAngleBetween(val1, val3, p1);
                                        float a1 = GetAngleBetween(val2, val4, p1);
                                        var zod5 = StaticAstroData.GetZodiac(a01).Zodiak;
                                        var zod6 = StaticAstroData.GetZodiac(a1).Zodiak;
                                        if (zod5 == z1.Zodiak && zod6 == z2.Zodiak)
                                        {
                                            list.Add(new HoraryAspectInfoDate(dt3, a01, a1, aspectPart, sk1, sk2, listGmt));
                                            break;
                                        }
                                    }
                                }
                            }
                            pos = posForw;
                        }
                        pos = pos0;
                        // Backward: posBef is the older row and pos the newer, so angles are
                        // passed older first, and the moment is Part of a day after posBef.
                        foreach (var posBef in list2)
                        {
                            float val1 = sk1.Instance.PropertyFunc(posBef);
                            float val2 = sk2.Instance.PropertyFunc(posBef);
                            float val3 = sk1.Instance.PropertyFunc(pos);
                            float val4 = sk2.Instance.PropertyFunc(pos);
                            var zod1 = StaticAstroData.GetZodiac(val1).Zodiak;
                            var zod2 = StaticAstroData.GetZodiac(val2).Zodiak;
                            var zod3 = StaticAstroData.GetZodiac(val3).Zodiak;
                            var zod4 = StaticAstroData.GetZodiac(val4).Zodiak;
                            if ((z1.Zodiak != zod1 && z1.Zodiak != zod3) || (z2.Zodiak != zod2 && z2.Zodiak != zod4))
                            {
                                break;
                            }
                            var delta = asp.IsAspectingExactly(val1, val2, val3, val4);
                            if (delta.IsMidle)
                            {
                                DateTime dt3 = posBef.DateId.AddDays(delta.Part);
                                float p1 = StaticAstroData.ToTimeNumber(dt3.TimeOfDay);
                                float a01 = GetAngleBetween(val1, val3, p1);
                                float a1 = GetAngleBetween(val2, val4, p1);
                                var zod5 = StaticAstroData.GetZodiac(a01).Zodiak;
                                var zod6 = StaticAstroData.GetZodiac(a1).Zodiak;
                                if (zod5 == z1.Zodiak && zod6 == z2.Zodiak)
                                {
                                    list.Add(new HoraryAspectInfoDate(dt3, a01, a1, asp, sk1, sk2, listGmt));
                                }
                            }
                            else
                            {
                                foreach (var aspectPart in aspActive)
                                {
                                    delta = aspectPart.IsAspectingExactly(val1, val2, val3, val4);
                                    if (delta.IsMidle)
                                    {
                                        DateTime dt3 = posBef.DateId.AddDays(delta.Part);
                                        float p1 = StaticAstroData.ToTimeNumber(dt3.TimeOfDay);
                                        float a01 = GetAngleBetween(val1, val3, p1);
                                        float a1 = GetAngleBetween(val2, val4, p1);
                                        var zod5 = StaticAstroData.GetZodiac(a01).Zodiak;
                                        var zod6 = StaticAstroData.GetZodiac(a1).Zodiak;
                                        if (zod5 == z1.Zodiak && zod6 == z2.Zodiak)
                                        {
                                            list.Add(new HoraryAspectInfoDate(dt3, a01, a1, aspectPart, sk1, sk2, listGmt));
                                            break;
                                        }
                                    }
                                }
                            }

                            pos = posBef;
                        }
                    }
                }

                // Sign changes and stations gathered in the containers join the aspect events
                // before sorting.
                foreach (var s in interList)
                {
                    list.AddRange(s.EventList);
                }

                foreach (var s in retrList)
                {
                    list.AddRange(s.EventList);
                }

                return list.OrderBy(o => o.DateCicle).ToList();
            }

            return list;
        }

        /// <summary>
        /// Records the moment a point crosses into or out of its chart sign during the step from
        /// pos0 to pos (older first), at most once per container. With isNext the moment must be at
        /// or after DateEphGmt; otherwise it must be before it.
        /// </summary>
        void DoIntegres(Ephemerides pos0, Ephemerides pos, SkyInstEventContainer evc, List<TimeZoneValues> tzvs, bool isNext = false)
        {
            if (!evc.IsIntegresed)
            {
                float fromSky = evc.SkyInst.Instance.PropertyFunc(pos0);
                float toSky = evc.SkyInst.Instance.PropertyFunc(pos);
                int curSign = Convert.ToInt32(Math.Floor((decimal)(fromSky / 30)));
                int nextSign = Convert.ToInt32(Math.Floor((decimal)(toSky / 30)));
                if (curSign != nextSign)
                {
                    // Переход через весну 359 - 1
                    var oldZod = Zodiac.zodiacs[curSign];
                    var nextZod = Zodiac.zodiacs[nextSign];
                    if (evc.Zodiak.Equals(oldZod) || evc.Zodiak.Equals(nextZod))
                    {
                        DateTime dt;
                        IntegresInstDate integresInst;
                        // A forward crossing is into the next sign, or from Psc into the sign with
                        // Zodiak 0. Anything else is a backward crossing, flagged by the last
                        // argument.
                        if (toSky > fromSky && nextZod.Angle - oldZod.Angle == 30 || toSky < fromSky && nextZod.Zodiak == 0 && oldZod.Zodiak == Zod.Psc)
                        {
                            float delta = StaticAstroData.ToAngle360(nextZod.Angle - fromSky) / StaticAstroData.ToAngle360(toSky - fromSky);
                            dt = pos0.DateId.AddDays(delta);
                            integresInst = new IntegresInstDate(evc.SkyInst, oldZod, nextZod, dt, tzvs);
                        }
                        else
                        {
                            float delta = StaticAstroData.ToAngle360(fromSky - oldZod.Angle) / StaticAstroData.ToAngle360(fromSky - toSky);
                            dt = pos0.DateId.AddDays(delta);
                            integresInst = new IntegresInstDate(evc.SkyInst, oldZod, nextZod, dt, tzvs, true);
                        }
                        // A crossing on the wrong side of DateEphGmt leaves IsIntegresed unset, so
                        // a later step can still fill the container.
                        if (isNext)
                        {
                            if (dt >= CicleDate.DateEphGmt)
                            {
                                evc.IsIntegresed = true;
                                evc.EventList.Add(integresInst);
                            }
                        }
                        else
                        {
                            if (dt < CicleDate.DateEphGmt)
                            {
                                evc.IsIntegresed = true;
                                evc.EventList.Add(integresInst);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Detects a station at the middle of three consecutive rows (older, middle, newer). A
        /// middle value above both neighbours marks turning backward, and one below both marks
        /// turning forward; each is added with the newer row's value and date. Checks continue
        /// until both kinds have been seen.
        /// </summary>
        void DoRetroDir(Ephemerides posR, Ephemerides pos0, Ephemerides pos, SkyInstEventContainer evc, List<TimeZoneValues> tzvs)
        {
            if (!evc.IsRetrograded || !evc.IsDirected)
            {
                float fromSky = evc.SkyInst.Instance.PropertyFunc(pos0);
                var z0 = StaticAstroData.GetZodiac(fromSky);
                if (evc.Zodiak.Equals(z0))
                {
                    float toSky = evc.SkyInst.Instance.PropertyFunc(posR);
                    float toSky2 = evc.SkyInst.Instance.PropertyFunc(pos);
                    // Across the 0-degree wrap, values below 4 are lifted by 360 so the three
                    // values compare continuously.
                    if (toSky < 2 && fromSky > 358 || toSky > 358 && fromSky < 2 || fromSky < 2 && toSky2 > 358 || fromSky > 358 && toSky2 < 2)
                    {
                        if (toSky < 4)
                        {
                            toSky += 360;
                        }
                        if (fromSky < 4)
                        {
                            fromSky += 360;
                        }

                        if (toSky2 < 4)
                        {
                            toSky2 += 360;
                        }
                    }
                    // Middle above both neighbours: a turn backward, flagged true.
                    if (toSky < fromSky && fromSky > toSky2)
                    {
                        evc.EventList.Add(new IntegresInstDate(evc.SkyInst, toSky2, pos.DateId, tzvs, true));
                        evc.IsRetrograded = true;
                    }
                    if (toSky > fromSky && fromSky < toSky2)
                    {
                        evc.EventList.Add(new IntegresInstDate(evc.SkyInst, toSky2, pos.DateId, tzvs, false));
                        evc.IsDirected = true;
                    }
                }
                else
                {
                    // Once the middle row is outside the chart sign, both flags are set, which
                    // ends checks for this container.
                    evc.IsRetrograded = evc.IsDirected = true;
                }            
            }
        }

        /// <summary>
        /// Closes the connection. Results of the iterator methods from this instance must be
        /// consumed before this is called.
        /// </summary>
        public void Dispose()
        {
            astroCon.Dispose();
        }
    }
}
