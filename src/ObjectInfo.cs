/*
 * Builds display rows for the chart tables from the global chart state in StaticAstroData. Each
 * constructor formats a longitude with ToDegreeMinuteZod into text plus a sign image id, and finds
 * the house through StaticAstroData.Hb, or Hb2 for the second chart. ObjectInfo covers one chart's
 * objects, houses and Vx. Object2Info adds a second column for dual charts. ObjectDetailedInfo
 * adds full precision, state symbols, and the ids and titles that GetIdsList returns for
 * interpretation lookups. The smaller types carry points, radius offsets, formatted results and
 * prediction filter entries.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;

namespace AstrologicalChartsPro
{
    public class ObjectInfo
    {
        #region Constructors
        /// <summary>
        /// Full row for one sky object: the dark-mode icon ResourceId0 is used when IsDarkMode is
        /// set, and the house label comes from the first chart's houses at the object's longitude.
        /// </summary>
        public ObjectInfo(SkyInstance inst)
        {
            Instance = inst;
            ImageId = StaticAstroData.IsDarkMode ? inst.ResourceId0 : inst.ResourceId;
            var r = StaticAstroData.ToDegreeMinuteZod(inst.Value);
            Value = r.Value;
            ZodId = r.Zod.ResourceId;
            HouseNumber = StaticAstroData.Hb.GetHouseSetting(inst.Value).HomeNameShort;
        }
        /// <summary>
        /// Leaves Value, ZodId and HouseNumber at their defaults for Object2Info to fill, and uses
        /// the light icon ResourceId whatever the mode.
        /// </summary>
        public ObjectInfo(SkyInstanceNameValue inst)
        {
            Instance = inst.Instance;
            ImageId = inst.Instance.ResourceId;

        }
        /// <summary>
        /// houseNumber is a zero-based index into both HouseSetting.ListHouseSettings and
        /// Hb.AllHoses, so it must be valid in both; GetHousesInfo passes 0 through 11.
        /// </summary>
        public ObjectInfo(int houseNumber)
        {
            Home = HouseSetting.ListHouseSettings[houseNumber];
            Name = Home.HomeNameShort;
            var r = StaticAstroData.ToDegreeMinuteZod(StaticAstroData.Hb.AllHoses[houseNumber]);
            Value = r.Value;
            ZodId = r.Zod.ResourceId;
        }
        /// <summary>
        /// Row for the Vx point: the name is the fixed text "Vx", and Instance, Home, ImageId and
        /// HouseNumber stay unset.
        /// </summary>
        public ObjectInfo()
        {
            Name = "Vx";
            var r = StaticAstroData.ToDegreeMinuteZod(StaticAstroData.Hb.HousesGroup.Vx);
            Value = r.Value;
            ZodId = r.Zod.ResourceId;
        }
        #endregion

        #region Properties
        public SkyInstance Instance { get; private set; }
        public HouseSetting Home { get; private set; }
        public int ImageId { get; protected set; }
        public string Name { get; protected set; }
        public string Value { get; protected set; }
        public int ZodId { get; protected set; }
        public string HouseNumber { get; protected set; }
        public static List<ObjectInfo> GetHousesInfo
        {
            get
            {
                var homes = new List<ObjectInfo>();
                // Builds a new list on every read, one row for each house index from 0 to 11.
                for (int i = 0; i < 12; i++)
                {
                    homes.Add(new ObjectInfo(i));
                }
                return homes;
            }
        }
        #endregion
    }
    public class Object2Info : ObjectInfo
    {
        #region Constructors
        /// <summary>
        /// The second-column fields are filled only when a dual or type-14 chart is shown, isHelio
        /// is true and the object is enabled for the second chart; otherwise they keep their null
        /// or zero defaults.
        /// </summary>
        public Object2Info(SkyInstance inst, bool dualChart, bool chart14, bool isHelio = true) : base(inst)
        {
            if ((dualChart || chart14) && isHelio && inst.IsUse1)//не радиксная карта
            {
                ImageId2 = inst.ResourceId2;
                var r = StaticAstroData.ToDegreeMinuteZod(inst.Value2);
                Value2 = r.Value;
                ZodId2 = r.Zod.ResourceId;
                // HouseNumber2 places the second position among the second chart's houses; unless
                // chart14 is set, HouseNumber1to2 places that same position among the first
                // chart's houses.
                HouseNumber2 = StaticAstroData.Hb2.GetHouseSetting(inst.Value2).HomeNameShort;
                if (!chart14)
                    HouseNumber1to2 = StaticAstroData.Hb.GetHouseSetting(inst.Value2).HomeNameShort;
            }
        }
        /// <summary>
        /// For a named value, one formatted position fills both columns, and both house labels come
        /// from the first chart's houses.
        /// </summary>
        public Object2Info(SkyInstanceNameValue inst) : base(inst)
        {
            ImageId2 = inst.Instance.ResourceId2;
            var r = StaticAstroData.ToDegreeMinuteZod(inst.Value);
            Value = Value2 = r.Value;
            ZodId = ZodId2 = r.Zod.ResourceId;
            HouseNumber = HouseNumber2 = StaticAstroData.Hb.GetHouseSetting(inst.Value).HomeNameShort;

        }
        /// <summary>
        /// The second column reads the cusp at the same index from Hb2, and only when dualChart is
        /// true.
        /// </summary>
        public Object2Info(int houseNumber, bool dualChart) : base(houseNumber)
        {
            if (dualChart)
            {
                var r = StaticAstroData.ToDegreeMinuteZod(StaticAstroData.Hb2.AllHoses[houseNumber]);
                Value2 = r.Value;
                ZodId2 = r.Zod.ResourceId;
            }
        }
        /// <summary>
        /// The parameterless base constructor runs first and fills the first chart's Vx; dualChart
        /// then adds the second chart's Vx.
        /// </summary>
        public Object2Info(bool dualChart)
        {
            if (dualChart)
            {
                var r = StaticAstroData.ToDegreeMinuteZod(StaticAstroData.Hb2.HousesGroup.Vx);
                Value2 = r.Value;
                ZodId2 = r.Zod.ResourceId;
            }
        }
        #endregion

        #region Fields

        #endregion

        #region Properties
        public int ImageId2 { get; private set; }
        public string Value2 { get; private set; }
        public int ZodId2 { get; private set; }
        public string HouseNumber2 { get; private set; }
        public string HouseNumber1to2 { get; private set; }
        #endregion
    }
    /// <summary>
    /// Detail row for an object in either chart: inst.IsSecond selects Eph2 and Hb2 over Eph and
    /// Hb, and the constructor decides whether interpretation ids are offered.
    /// </summary>
    public class ObjectDetailedInfo : IGetIdsList
    {
        /// <summary>
        /// House of the object, kept for the title getters; for a second-chart object in chart type
        /// 1 it is replaced by the first chart's house.
        /// </summary>
        private HouseSetting house;
        /// <summary>
        /// Formatted position and sign, kept so GetTitleZodiac can read the sign name later.
        /// </summary>
        private InfoResult ires;
        #region Constructors
        public ObjectDetailedInfo(SkyInstanceNameValue inst)
        {
            Instance = inst;
            PlanetResId = inst.ResId;
            ires = StaticAstroData.ToDegreeMinuteZod(inst.Value);
            Value = ires.Value;
            ZodResId = ires.Zod.ResourceId;
            ValueFull = StaticAstroData.ToDegreeMinuteSecond(inst.Value);
            house = inst.IsSecond? StaticAstroData.Hb2.GetHouseSetting(inst.Value) : StaticAstroData.Hb.GetHouseSetting(inst.Value);
            HouseNumber = house.HomeNameShort;
            Zodiak = ires.Zod;
            // The Moon gets the void-of-course check instead of a motion state; the second chart
            // skips it for chart types 6 to 8, and the first chart skips it for types 11 to 13 and
            // above 14.
            if (Instance.Instance.PlanetEnum == Planet.Moon)
            {
                if (inst.IsSecond)
                {
                    if(StaticAstroData.ChartTypes < 6 || StaticAstroData.ChartTypes > 8)
                        SymbolR = StaticAstroData.Adc.IsVoidOfCourceMoon(StaticAstroData.Eph2);
                }
                else
                {
                    if (StaticAstroData.ChartTypes < 11 || StaticAstroData.ChartTypes == 14)
                        SymbolR = StaticAstroData.Adc.IsVoidOfCourceMoon(StaticAstroData.Eph);
                }
            }
            else
            {
                // For the second chart the state comes from Eph2 unless heliocentric, and chart
                // type 14 always gets it; for the first chart it comes only when not heliocentric
                // and the type is below 14.
                if (inst.IsSecond)
                {
                    if (!AstroDataContext.IsHelioCentr || StaticAstroData.ChartTypes == 14)
                        SymbolR = StaticAstroData.Eph2.GetState(inst.Instance);
                }
                else
                {
                    if (!AstroDataContext.IsHelioCentr && StaticAstroData.ChartTypes < 14)
                        SymbolR = StaticAstroData.Eph.GetState(inst.Instance);
                }
            }

            // Interpretation is offered for first-chart objects when IsDualChart014 holds, and for
            // second-chart objects in chart types below 3.
            if((StaticAstroData.IsDualChart014 && !inst.IsSecond) || (StaticAstroData.ChartTypes < 3 && inst.IsSecond))
            {
                AllowInterp = true;
                    // A second-chart object in type 1 is offered only its house within the first
                    // chart; the id joins the enum name and the house number, so a Home whose int
                    // value is 5 gives "<name>.5".
                    if (inst.IsSecond && StaticAstroData.ChartTypes == 1)
                    {
                        house = StaticAstroData.Hb.GetHouseSetting(inst.Value);
                        IdHouse = inst.Instance.SkyInstanceNameEnum + "." + (int)house.Home;
                        TitleHouse = GetTitleHouse2;
                    }
                    else
                    {
                        // In every other allowed case the sign and house ids use the object's own
                        // chart.
                        IdZodiac = inst.Instance.SkyInstanceNameEnum + "." + ires.Zod.Zodiak;
                        TitleZodiac = GetTitleZodiac;
                        IdHouse = inst.Instance.SkyInstanceNameEnum + "." + (int)house.Home;
                        TitleHouse = GetTitleHouse;
                        // A retrograde entry is added only for objects before Planet.Hiron that
                        // have a state symbol; this runs before the sign state is appended to
                        // SymbolR.
                        if (inst.Instance.PlanetEnum < Planet.Hiron && !string.IsNullOrEmpty(SymbolR))
                        {
                            IdRetro = inst.Instance.SkyInstanceNameEnum + "." + SymbolR;
                            TitleRetro = GetTitleRetro;
                        }
                    }
            }
            ZodState = inst.GetZodState;
            // With no state symbol the sign state title gets three leading spaces; otherwise it is
            // joined with a comma, so "R" and title "X" give "R,X".
            if (!string.IsNullOrEmpty(ZodState.Title))
            {
                if (string.IsNullOrEmpty(SymbolR))
                    SymbolR = "   " + ZodState.Title;
                else
                    SymbolR = SymbolR + "," + ZodState.Title;
            }
        }
        #endregion

        #region Properties
        public IdTitle ZodState { get; protected set; }
        public int PlanetResId { get; protected set; }
        public string Value { get; protected set; }
        public string ValueFull { get; protected set; }
        public string SymbolR { get; protected set; }
        public int ZodResId { get; protected set; }
        public string HouseNumber { get; protected set; }
        public SkyInstanceNameValue Instance { get; private set; }

        public Zodiac Zodiak { get; protected set; }
        public string TitleHouse { get; private set; }
        public string TitleZodiac { get; private set; }
        public string TitleRetro { get; private set; }
        public string IdHouse { get; private set; }
        public string IdZodiac { get; private set; }
        public string IdRetro { get; private set; }
        public bool AllowInterp { get; private set; }
        /// <summary>
        /// Returns null when no house id was set, meaning interpretation was not allowed; the
        /// type-1 second-chart case gives only the house entry, and the others give sign and house,
        /// plus retrograde when present.
        /// </summary>
        public List<IdTitle> GetIdsList()
        {
            if (!string.IsNullOrEmpty(IdHouse))
            {
                if (Instance.IsSecond && StaticAstroData.ChartTypes == 1)
                    return new List<IdTitle>() { new IdTitle(IdHouse, TitleHouse, 1) };
                else
                {
                    var list = new List<IdTitle>() { new IdTitle(IdZodiac, TitleZodiac), new IdTitle(IdHouse, TitleHouse) };
                    if (!string.IsNullOrEmpty(IdRetro))
                        list.Add(new IdTitle(IdRetro, TitleRetro));
                    return list;
                }
            }
            return null;
        }
        /// <summary>
        /// The titles are rebuilt on each read from the object name, Zodiac.Inv and the house or
        /// sign text; GetTitleHouse2 puts the first chart's house number between two string
        /// resources.
        /// </summary>
        public string GetTitleHouse { get => Instance.Instance.SkyInstanceName + Zodiac.Inv + house.HomeNamePadeg; }
        public string GetTitleHouse2 { get => Application.Context.GetString(Resource.String.dome_) + " " + Instance.Instance.SkyInstanceName + Zodiac.Inv + (int)house.Home + " " + Application.Context.GetString(Resource.String.padeg); }
        public string GetTitleZodiac { get => Instance.Instance.SkyInstanceName + Zodiac.Inv + ires.Zod.NameShow; }
        public string GetTitleRetro
        {
            get
            {
                // Read by the constructor while SymbolR still holds only the state symbol: "R" and
                // "S" map to the reverse and direct resources, and any other value gives an empty
                // title.
                if (string.Equals("R", SymbolR))
                    return Instance.Instance.SkyInstanceName + " " + Application.Context.GetString(Resource.String.reverse);
                else if (string.Equals("S", SymbolR))
                    return Instance.Instance.SkyInstanceName + " " + Application.Context.GetString(Resource.String.direct);
                else return string.Empty;
            }
        }
        #endregion
    }
    public class Point2
    {
        #region Constructors
        public Point2(float x, float y)
        {
            X = x;
            Y = y;
        }
        #endregion

        #region Private Fields
        #endregion
        #region Public Fields
        #endregion
        #region Properties
        public float X { get; set; }
        public float Y { get; set; }
        #endregion
        #region Methods
        #endregion
    }
    /// <summary>
    /// Pairs a Point2 with a float offset Plus.
    /// </summary>
    public class RadiusPoint
    {
        public RadiusPoint(Point2 p, float r)
        {
            PointPlus = p;
            Plus = r;
        }
        public float Plus { get; set; }
        public Point2 PointPlus { get; set; }
    }
    /// <summary>
    /// Formatted position text together with its sign, as ToDegreeMinuteZod returns it.
    /// </summary>
    public class InfoResult
    {
        public InfoResult(string val, Zodiac zod)
        {
            Value = val;
            Zod = zod;
        }
        public string Value { get; private set; }
        public Zodiac Zod { get; private set; }
    }

    /// <summary>
    /// Each constructor fills a different subset: objects give an image id and enum name, houses
    /// give black text, and the parameterless one gives only the season text, with no Name.
    /// </summary>
    public class PredictionFilterItem
    {
        public PredictionFilterItem(SkyInstanceNameValue instance)
        {
            ResId = instance.ResId;
            Name = instance.Instance.SkyInstanceNameEnum;
        }
        public PredictionFilterItem(HouseSetting instance)
        {
            Text = Name = instance.HomeNameShort;
            TextColor = Color.Black;
        }
        public PredictionFilterItem(Aspect aspect)
        {
            // An aspect with a positive ResourceId shows as an image; otherwise it shows as its
            // symbol text, and TextColor stays at its default when the aspect has no paint.
            if (aspect.ResourceId > 0)
                ResId = aspect.ResourceId;
            else
            {
                Text = aspect.Symvol;
                if(aspect.PaintInst != null)
                    TextColor = aspect.PaintInst.Color;
            }
            Name = aspect.TypeName;
        }
        public PredictionFilterItem()
        {
            Text = Application.Context.GetString(Resource.String.season);
        }                
        public Color TextColor { get; private set; }
        public int ResId { get; private set; }
        public string Text { get; private set; }
        public string Name { get; private set; }
    }
}
