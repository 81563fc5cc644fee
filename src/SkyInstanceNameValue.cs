/*
 * Wraps a SkyInstance for the first chart and forwards its position values. Each object owns its
 * own aspect and midpoint lists. Static lists hold all objects, a geo subset and a helio subset.
 * Entries are added through AddGreb, and InitGeoHelio builds the subsets from the full list.
 * ListInstance picks which subset the rest of the app iterates, based on the helio mode and chart
 * type. GetZodState classifies the object's degree against sign tables for the object's planet.
 * The first-chart or second-chart ephemeris is chosen by IsSecond, which SkyInstanceNameValue2
 * overrides.
 */
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class SkyInstanceNameValue
    {
        static List<SkyInstanceNameValue> listInstAll = new List<SkyInstanceNameValue>();
        static List<SkyInstanceNameValue> listInstGeo = new List<SkyInstanceNameValue>();
        static List<SkyInstanceNameValue> listInstHelio = new List<SkyInstanceNameValue>();

        protected List<AspectInfo> aspInfo = new List<AspectInfo>();
        protected List<Midpoint> midpoints = new List<Midpoint>();

        public SkyInstanceNameValue(SkyInstance inst)
        {
            Instance = inst;
        }

        public static void InitGeoHelio()
        {
            // The geo subset is every entry except the first in listInstAll. The helio subset
            // keeps only entries that IsHelioPlanet accepts. Both AddRange calls append, so a
            // second call duplicates entries.
            listInstGeo.AddRange(listInstAll.Skip(1));
            listInstHelio.AddRange(listInstAll.Where(i => StaticAstroData.IsHelioPlanet(i.Instance)));
        }

        /// <summary>
        /// Appends to the full and geo lists only. An entry added this way never reaches the helio
        /// list unless InitGeoHelio runs afterwards.
        /// </summary>
        public static void AddGreb(SkyInstanceNameValue inst)
        {
            listInstAll.Add(inst);
            listInstGeo.Add(inst);
        }

        public static List<SkyInstanceNameValue> ListInstanceAll => listInstAll;
        public static List<SkyInstanceNameValue> ListInstance
        {
            get
            {
                // The geo list is used when helio mode is off, or when ChartTypes is 14 even in
                // helio mode.
                if (AstroDataContext.IsHelioCentr == false || StaticAstroData.ChartTypes == 14)
                    return listInstGeo;
                return listInstHelio;
            }
        }

        /// <summary>
        /// These are lazy LINQ queries, re-filtered on each enumeration, so they reflect current
        /// settings.
        /// </summary>
        public static IEnumerable<SkyInstanceNameValue> ListInstanceFullUse => ListInstance.Where(s => s.Instance.IsFullUse0);
        public static IEnumerable<SkyInstanceNameValue> ListInstanceUse => ListInstance.Where(s => s.Instance.SettingValue0 != UsingType.NoUse);

        public SkyInstance Instance { get; protected set; }
        public virtual int ResId => StaticAstroData.IsDarkMode ? Instance.ResourceId0 : Instance.ResourceId;
        public virtual float Value { get => Instance.Value; set => Instance.Value = value; }
        public virtual float ValueStart { get => Instance.ValueStart; set => Instance.ValueStart = value; }
        public virtual float ValueEnd { get => Instance.ValueEnd; set => Instance.ValueEnd = value; }

        public virtual bool IsSecond => false;

        public List<AspectInfo> ListAspectInfo => aspInfo;
        public List<Midpoint> Midpoints => midpoints;

        /// <summary>
        /// Rebuilds this object's midpoint list from scratch. A midpoint is kept when Aspect0 or
        /// Aspect180 reports it against this Value. This object is also appended to that midpoint's
        /// Objects; that list is not cleared here, so repeated calls add the object again.
        /// </summary>
        public void FillMidpoints(IEnumerable<Midpoint> mids)
        {
            midpoints.Clear();
            foreach (var m in mids)
            {
                if (Aspect0.IsAspectToModpoint(m.Value, Value) || Aspect180.IsAspectToModpoint(m.Value, Value))
                {
                    midpoints.Add(m);
                    m.Objects.Add(this);
                }
            }
        }

        public IdTitle GetZodState
        {
            get
            {
                var planetId = (int)this.Instance.PlanetEnum;
                // Only planet ids below 21, or equal to 29, are classified; all others return
                // Empty. Negative ids are judged as the Sun at the ephemeris's Sun degree.
                if (planetId < 21 || planetId == 29)
                {
                    Planet planet;
                    float degree;
                    if (planetId < 0)
                    {
                        planet = Planet.Sun;
                        var ephSun = this.IsSecond ? StaticAstroData.Eph2 : StaticAstroData.Eph;
                        // Without the matching ephemeris, a negative id has no degree to test, so
                        // the result is Empty.
                        if (ephSun == null)
                            return ZodiacList.Empty;
                        degree = ephSun.Sun;
                    }
                    else
                    {
                        planet = this.Instance.PlanetEnum;
                        degree = Value;
                    }

                    // The checks run in a fixed order: Ob, Iz, Ex, Fl. The first match wins, so a
                    // degree that fits both Ob and Ex reports Ob.
                    var zod1 = PlanetTypeByZodObitel.Obitel.FirstOrDefault(o => o.Planeta == planet);
                    if (zod1 != null)
                    {
                        // In dual mode, either the day or the night sign counts. Otherwise the day
                        // sign counts only for a day birth, and the night sign only for a night
                        // birth. A missing ephemeris counts as a day birth. For example, with dual
                        // mode off, a night birth and the degree in ZodDay, Ob is skipped.
                        if (PlanetDualStateAdapter.IsDualZodObIz)
                        {
                            if (StaticAstroData.InZodiac(degree, zod1.ZodDay))
                                return ZodiacList.Ob;
                            if (StaticAstroData.InZodiac(degree, zod1.ZodNight))
                                return ZodiacList.Ob;

                        }
                        else
                        {
                            var eph = this.IsSecond ? StaticAstroData.Eph2 : StaticAstroData.Eph;
                            var dayBirth = eph == null || eph.DayBirth();
                            if (StaticAstroData.InZodiac(degree, zod1.ZodDay) && dayBirth)
                                return ZodiacList.Ob;
                            if (StaticAstroData.InZodiac(degree, zod1.ZodNight) && dayBirth == false)
                                return ZodiacList.Ob;
                        }
                    }

                    var zod2 = PlanetTypeByZodIzgnan.Izgnan.FirstOrDefault(o => o.Planeta == planet);
                    if (zod2 != null)
                    {
                        if (PlanetDualStateAdapter.IsDualZodObIz)
                        {
                            if (StaticAstroData.InZodiac(degree, zod2.ZodDay))
                                return ZodiacList.Iz;
                            if (StaticAstroData.InZodiac(degree, zod2.ZodNight))
                                return ZodiacList.Iz;
                        }
                        else
                        {
                            var eph = this.IsSecond ? StaticAstroData.Eph2 : StaticAstroData.Eph;
                            var dayBirth = eph == null || eph.DayBirth();
                            if (StaticAstroData.InZodiac(degree, zod2.ZodDay) && dayBirth)
                                return ZodiacList.Iz;
                            if (StaticAstroData.InZodiac(degree, zod2.ZodNight) && dayBirth == false)
                                return ZodiacList.Iz;
                        }
                    }

                    var zod3 = PlanetTypeByZodExalt.Exaltation.FirstOrDefault(o => o.Planeta == planet);
                    // Ex and Fl use a single ZodAll sign with no day or night distinction.
                    if (zod3 != null && StaticAstroData.InZodiac(degree, zod3.ZodAll))
                        return ZodiacList.Ex;

                    var zod4 = PlanetTypeByZodPadenie.Fall.FirstOrDefault(o => o.Planeta == planet);
                    if (zod4 != null && StaticAstroData.InZodiac(degree, zod4.ZodAll))
                        return ZodiacList.Fl;

                }
                return ZodiacList.Empty;
            }
        }
    }
}
