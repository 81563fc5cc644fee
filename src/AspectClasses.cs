/*
 * Defines the value types and classes that carry aspect results into row visualisations and chart
 * drawing. AspectingParts records whether and how closely an aspect holds and answers orb-fraction
 * questions from DeltaValue and DeltaMax. AspectDelta and AspectDeltaOrb carry the results of the
 * exact-moment and orb searches. AspectDual describes a transit body against a natal body or house
 * cusp at a date and builds its title and id lazily. AspectInfo and its three subclasses pair an
 * AspectingParts with a body and a second point, supplying that point's longitude for drawing,
 * matching helpers and IsUseDraw visibility rules.
 */
using Android.App;
using Android.Graphics;
using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// This is a mutable struct. ChangeAspTime and IsBigOrbWasBefore change only the copy they run
    /// on, so calling them through a property such as AspectInfo.AspectPart, which returns a copy,
    /// leaves the stored value as it was.
    /// </summary>
    public struct AspectingParts
    {
        /// <summary>
        /// IsLongAfter starts false and is written only by IsBigOrbWasBefore.
        /// </summary>
        public bool IsLongAfter;
        public bool IsAspecting;
        public double DeltaValue;
        public double DeltaMax;
        public Aspect AspectWork;
        public AspectTime AspTime;
        /// <summary>
        /// AspTime stays Unknown unless the caller passes a time.
        /// </summary>
        public AspectingParts(bool isAsp, double delta, double max, Aspect asp, AspectTime time = AspectTime.Unknown)
        {
            IsLongAfter = false;
            IsAspecting = isAsp;
            DeltaValue = delta;
            DeltaMax = max;
            AspectWork = asp;
            AspTime = time;
        }
        public void ChangeAspTime(AspectTime value)
        {
            AspTime = value;
        }

        /// <summary>
        /// Returns how deep inside the orb the aspect lies, compared with part, and is false when
        /// no aspect is attached. Antis types hold the deviation in DeltaValue and the orb in
        /// DeltaMax, so 1 / 4 = 0.25. Other types treat DeltaValue as the measured separation and
        /// DeltaMax - Angle as the orb width: Angle 90, DeltaValue 93 and DeltaMax 98 give 3 / 8 =
        /// 0.375.
        /// </summary>
        public bool IsPart(double part)
        {
            if (AspectWork == null)
            {
                return false;
            }

            if (AspectWork.Type == AspectType.Antis || AspectWork.Type == AspectType.ContrAntis)
            {
                return DeltaValue / DeltaMax < part;
            }
            return Math.Abs(AspectWork.Angle - DeltaValue) /
                (DeltaMax - AspectWork.Angle) < part;
        }
        /// <summary>
        /// Stores and returns whether an aspect that already perfected (WasBefore) has moved beyond
        /// part of its orb. It uses the same ratio as IsPart for non-antis types, with more than
        /// part instead of less. Antis types, a missing aspect and any other AspTime all reset the
        /// flag to false.
        /// </summary>
        public bool IsBigOrbWasBefore(double part)
        {
            if (AspectWork == null || AspectWork.Type == AspectType.Antis || AspectWork.Type == AspectType.ContrAntis)
            {
                IsLongAfter = false;
            }
            else if (AspTime == AspectTime.WasBefore)
            {
                IsLongAfter = Math.Abs(AspectWork.Angle - DeltaValue) / (DeltaMax - AspectWork.Angle) > part;
            }
            else
            {
                IsLongAfter = false;
            }

            return IsLongAfter;
        }
    }
    /// <summary>
    /// Инфо по аспекту - часть до середины между аспектами
    /// </summary>
    public struct AspectDelta
    {
        /// <summary>
        /// IsMidle says whether the exact moment was found. Part is its position as a fraction of
        /// the sampled interval, as IsAspectingExactly computes it.
        /// </summary>
        public bool IsMidle;
        public double Part;
        public AspectDelta(bool isMidle, double part)
        {
            IsMidle = isMidle;
            Part = part;
        }
    }

    public struct AspectDeltaOrb
    {
        public bool IsOk;
        public DateTime Date1;
        public DateTime Date2;
        /// <summary>
        /// A found date counts as success; Date2 is left at DateTime.MinValue.
        /// </summary>
        public AspectDeltaOrb(DateTime date)
        {
            IsOk = true;
            Date1 = date;
            Date2 = DateTime.MinValue;
        }
        /// <summary>
        /// Both dates stay at DateTime.MinValue, so only the flag reports the outcome.
        /// </summary>
        public AspectDeltaOrb(bool isMidle)
        {
            IsOk = isMidle;
            Date1 = Date2 = DateTime.MinValue;
        }
    }
    /// <summary>
    /// Инфо по взаимоаспекту
    /// </summary>
    public class AspectDual : DateTitle
    {
        /// <summary>
        /// natal is set only by the first constructor. The others leave it null, and Title relies
        /// on that to choose between TitleAspect and TitleHouse.
        /// </summary>
        private Aspect aspect;
        private int natalUri;
        private int tranzitUri;
        private SkyInstance tranzit;
        private SkyInstance natal;
        /// <summary>
        /// aspIdTitle is built on the first read of AspIdTitle and then cached.
        /// </summary>
        private IdTitle aspIdTitle;

        public string DateWork { get; private set; }
        public string NatalName { get; private set; }
        public float NatalValue { get; private set; }
        public string HomeSymvol { get; private set; }
        public Aspect AspectInst => aspect;
        public SkyInstance TranzitInst => tranzit;
        public SkyInstance NatalInst => natal;
        public Planet Natal { get; private set; }
        public int NatalRes { get; private set; }

        public IdTitle AspIdTitle
        {
            get
            {
                // The id has the form transit name, aspect type and natal planet joined by dots
                // for a body. For a house it is the transit name and the house number, which
                // natalUri holds. Which form applies depends on whether HomeSymvol was set.
                if (string.IsNullOrEmpty(aspIdTitle.Id))
                {
                    if (string.IsNullOrEmpty(HomeSymvol))
                    {
                        aspIdTitle = new IdTitle(tranzit.SkyInstanceNameEnum + "." + aspect.Type + "." + Natal, TitleAspect, 1);
                    }
                    else
                    {
                        aspIdTitle = new IdTitle(tranzit.SkyInstanceNameEnum + "." + natalUri, TitleHouse, 1);
                    }
                }

                return aspIdTitle;
            }
        }

        #region Конструкторы

        /// <summary>
        /// This constructor pairs two sky instances. Here the transit resource id comes from
        /// GetResourceId, while the transit-only constructor uses ResourceId2.
        /// </summary>
        public AspectDual(SkyInstance instance1, SkyInstance instance2, Aspect asp, DateTime date)
        {
            GmtValue = StaticAstroData.CurrentGmt;
            DateCicle = date;
            // The local time shifts the stored date by the current GMT offset in hours, so 12:00
            // with an offset of 3 becomes 15:00. GmtValue keeps the offset that was used.
            DateCicleLocal = date.AddHours(StaticAstroData.CurrentGmt);
            DateWork = StaticAstroData.ToStringOptimal(DateCicleLocal);
            tranzit = instance1;
            natal = instance2;
            aspect = asp;
            tranzitUri = instance1.GetResourceId();
            NatalName = instance2.SkyInstanceNameEnum;
            natalUri = instance2.GetResourceId();
            Natal = instance2.PlanetEnum;
            NatalRes = instance2.ResName;
        }
        /// <summary>
        /// Runs the transit-only constructor first, then fills the natal side from a body and its
        /// longitude, keeping that longitude in NatalValue.
        /// </summary>
        public AspectDual(SkyInstanceNameValue planetNatal, SkyInstance instanceTranzit, Aspect asp, DateTime date)
            : this(instanceTranzit, asp, date)
        {
            NatalName = planetNatal.Instance.SkyInstanceNameEnum;
            natalUri = planetNatal.ResId;
            Natal = planetNatal.Instance.PlanetEnum;
            NatalRes = planetNatal.Instance.ResName;
            NatalValue = planetNatal.Value;
        }
        /// <summary>
        /// House variant: the cusp's short name serves as both NatalName and HomeSymvol, natalUri
        /// holds the numeric value of the House enum and NatalValue holds the cusp longitude. With
        /// no natal body, Natal takes the transit's own planet and NatalRes stays 0.
        /// </summary>
        public AspectDual(KeyValuePair<HouseSetting, double> house, SkyInstance instanceTranzit, Aspect asp, DateTime date)
            : this(instanceTranzit, asp, date)
        {
            NatalName = house.Key.HomeNameShort;
            HomeSymvol = house.Key.HomeNameShort;
            NatalValue = (float)house.Value;
            natalUri = (int)house.Key.Home;
            Natal = instanceTranzit.PlanetEnum;
        }
        /// <summary>
        /// Sets only the transit side, the aspect and the dates. The two constructors above build
        /// on this before adding the natal side.
        /// </summary>
        public AspectDual(SkyInstance instance, Aspect asp, DateTime date)
        {
            tranzit = instance;
            GmtValue = StaticAstroData.CurrentGmt;
            DateCicle = date;
            DateCicleLocal = date.AddHours(StaticAstroData.CurrentGmt);
            DateWork = StaticAstroData.ToStringOptimal(DateCicleLocal);
            aspect = asp;
            tranzitUri = instance.ResourceId2;
        }

        #endregion

        public int TranzitResId => tranzitUri;
        public int NatalResId => natalUri;
        public int AspectSymvol => aspect.ResourceId;
        public string AspectTag => aspect.Symvol;
        public Color AspectColor => aspect.PaintInst.Color;
        public string AspectName => aspect.TypeName;
        public Planet EnumTranzit => tranzit.PlanetEnum;
        public string TranzitName => tranzit.SkyInstanceNameEnum;

        public override string Title
        {
            get
            {
                // The title is cached in the base field on first read. With a natal instance it
                // reads as aspect name, transit name and natal name. Otherwise the house or
                // natal-body wording is picked by whether HomeSymvol is set.
                if (string.IsNullOrEmpty(title))
                {
                    if (natal == null)
                    {
                        if (string.IsNullOrEmpty(HomeSymvol))
                        {
                            title = TitleAspect;
                        }
                        else
                        {
                            title = TitleHouse;
                        }
                    }
                    else
                    {
                        title = aspect.NameFull + " " + tranzit.SkyInstanceName + " - " + natal.SkyInstanceName;
                    }
                }
                return title;
            }
        }
        /// <summary>
        /// Reads NatalRes as a string resource, so it fits the body constructors. TitleHouse
        /// instead joins the transit name, Zodiac.Inv, the house number and the localized home
        /// string.
        /// </summary>
        private string TitleAspect => aspect.NameFull + " " + Application.Context.GetString(Resource.String.tranzit) + " " + tranzit.SkyInstanceName + " - " + Application.Context.GetString(2131296555) + " " + Application.Context.GetString(NatalRes);
        private string TitleHouse => Application.Context.GetString(Resource.String.tranzit) + " " + tranzit.SkyInstanceName +
            Zodiac.Inv + natalUri + " " + Application.Context.GetString(Resource.String.home);
    }

    /// <summary>
    /// Base for dated, titled entries. Subclasses fill the protected title cache, and the default
    /// Title returns it as it stands.
    /// </summary>
    public class DateTitle
    {
        protected string title;

        public DateTime DateCicle { get; protected set; }
        public DateTime DateCicleLocal { get; protected set; }
        public double GmtValue { get; protected set; }
        public virtual string Title => title;
    }
    /// <summary>
    /// Универсаный класс для получения данных об аспекте
    /// </summary>
    public abstract class AspectInfo
    {
        /// <summary>
        /// object1, object2 and aspValue are lazily filled string caches; an empty value triggers a
        /// rebuild on the next read.
        /// </summary>
        protected AspectingParts aspectPart;
        protected string object1, object2, aspValue;
        protected SkyInstanceNameValue instance1;
        public AspectingParts AspectPart => aspectPart;
        public abstract RowAspectInfo GetVisualisation(SkyInstanceNameValue instance = null);
        public SkyInstanceNameValue Instance1 => instance1;

        public abstract string Object2 { get; }
        public abstract bool IsEqualInstance(SkyInstanceNameValue instance);
        public abstract bool IsEqualInstances(SkyInstance instance);
        public abstract bool IsEqualHouse(HouseSetting house);

        protected AspectInfo(AspectingParts aspPart, SkyInstanceNameValue inst1)
        {
            aspectPart = aspPart;
            instance1 = inst1;
        }

        public string Object1
        {
            get
            {
                // Appends "2" when the value is a SkyInstanceNameValue2, so its key differs from
                // the same body's key in the plain type.
                if (string.IsNullOrEmpty(object1))
                {
                    object1 = instance1.Instance.SkyInstanceNameEnum;
                    if (instance1 is SkyInstanceNameValue2)
                    {
                        object1 += "2";
                    }
                }
                return object1;
            }
        }
        public string AspectValue
        {
            get
            {
                // Math.Round uses its default midpoint rule, which rounds halves to even, so a
                // DeltaValue of 2.5 shows as "2" and 3.5 as "4".
                if (string.IsNullOrEmpty(aspValue))
                {
                    aspValue = Math.Round(aspectPart.DeltaValue, 0).ToString();
                }
                return aspValue;
            }
        }
        /// <summary>
        /// A missing instance yields 0, which DrawAspect then treats as longitude 0.
        /// </summary>
        public double ValueInstance1 => instance1 == null ? 0 : instance1.Value;
        public abstract double ValueInstance2 { get; }
        public int AspectVisualisation => aspectPart.AspectWork.ResourceId;
        public string AspectSymvol => aspectPart.AspectWork.Symvol;

        public float X1 { get; set; }
        public float Y1 { get; set; }

        public float X2 { get; set; }
        public float Y2 { get; set; }

        /// <summary>
        /// Only the house subclasses set these two flags. When IsAscDangerous is true, DrawAspect
        /// pins the second point to 0.
        /// </summary>
        public bool IsAscDangerous { get; protected set; }
        public bool SecondHouse { get; protected set; }
        /// <summary>
        /// The base allows drawing, and each subclass narrows this with per-object draw flags.
        /// </summary>
        public virtual bool IsUseDraw => true;
    }
    /// <summary>
    /// Аспект между двумя планетами
    /// </summary>
    public class AspectInfoPlanetNatal : AspectInfo
    {
        SkyInstanceNameValue instance2;
        public SkyInstanceNameValue Instance2 => instance2;

        public AspectInfoPlanetNatal(AspectingParts aspPart, SkyInstanceNameValue inst1, SkyInstanceNameValue inst2)
            : base(aspPart, inst1)
        {
            instance2 = inst2;
        }
        /// <summary>
        /// Returns the partner of the given planet, or null if neither side matches. When both
        /// sides carry that planet, the first check wins and instance2 is returned.
        /// </summary>
        public SkyInstance GetOpositeInstance(Planet planet)
        {
            if (instance1.Instance.PlanetEnum == planet)
            {
                return instance2.Instance;
            }
            if (instance2.Instance.PlanetEnum == planet)
            {
                return instance1.Instance;
            }
            return null;
        }
        /// <summary>
        /// Puts the requested planet first. If it matches neither side, the order falls back to
        /// instance2 first.
        /// </summary>
        public RowAspectInfo GetRowAspInfo(Planet pl)
        {
            if (instance1.Instance.PlanetEnum == pl)
            {
                return new RowAspectInfo(aspectPart, instance1, instance2);
            }
            return new RowAspectInfo(aspectPart, instance2, instance1);
        }
        /// <summary>
        /// A null argument or a match with instance1 keeps the stored order. Any other value, even
        /// one matching neither side, swaps the order.
        /// </summary>
        public override RowAspectInfo GetVisualisation(SkyInstanceNameValue instance = null)
        {
            if (instance == null)
            {
                return new RowAspectInfo(aspectPart, instance1, instance2);
            }
            if (instance.Equals(instance1))
            {
                return new RowAspectInfo(aspectPart, instance1, instance2);
            }
            return new RowAspectInfo(aspectPart, instance2, instance1);
        }
        public override string Object2
        {
            get
            {
                if (string.IsNullOrEmpty(object2))
                {
                    object2 = instance2.Instance.SkyInstanceNameEnum;
                    if (instance2 is SkyInstanceNameValue2)
                    {
                        object2 += "2";
                    }
                }
                return object2;
            }
        }
        public override double ValueInstance2 => instance2 == null ? 0 : instance2.Value;

        /// <summary>
        /// The static object.Equals returns true for the same reference or both null, false when
        /// one is null, and otherwise defers to the instance's Equals.
        /// </summary>
        public override bool IsEqualInstance(SkyInstanceNameValue instance)
        {
            return Equals(instance1, instance) || Equals(instance2, instance);
        }
        public override bool IsEqualInstances(SkyInstance instance)
        {
            return Equals(instance1.Instance, instance) || Equals(instance2.Instance, instance);
        }

        public override bool IsEqualHouse(HouseSetting house)
        {
            return false;
        }
        public override bool IsUseDraw
        {
            get
            {
                // The first body is always checked with IsFullUseDraw0. The second is checked with
                // IsFullUseDraw1 when it belongs to the second set and with IsFullUseDraw0
                // otherwise.
                return instance1.Instance.IsFullUseDraw0 && ((!instance2.IsSecond && instance2.Instance.IsFullUseDraw0)
                    || (instance2.IsSecond && instance2.Instance.IsFullUseDraw1));
            }
        }
    }
    /// <summary>
    /// Аспект между планетой и домом
    /// </summary>
    public class AspectInfoPlanetHouse : AspectInfo
    {
        HouseSetting instance2;
        double houseValue;

        public AspectInfoPlanetHouse(AspectingParts aspPart, SkyInstanceNameValue inst1, KeyValuePair<HouseSetting, double> houseObject, bool houseSecond = false)
            : base(aspPart, inst1)
        {
            instance2 = houseObject.Key;
            houseValue = houseObject.Value;
            SecondHouse = houseSecond;

            // A second-set house never counts as a dangerous Ascendant. A first-set Asc counts
            // only when Hb.AscNoFirstHouse is false.
            if (!houseSecond)
            {
                IsAscDangerous = instance2.Home == House.Asc && !StaticAstroData.Hb.AscNoFirstHouse;
            }
        }

        public override RowAspectInfo GetVisualisation(SkyInstanceNameValue instance = null)
        {
            return new RowAspectInfo(aspectPart, instance1, instance2, houseValue, SecondHouse);
        }

        public override string Object2
        {
            get
            {
                if (string.IsNullOrEmpty(object2))
                {
                    object2 = instance2.Home.ToString();
                }
                return object2;
            }
        }
        public override double ValueInstance2 => houseValue;

        public override bool IsEqualInstance(SkyInstanceNameValue instance)
        {
            return Equals(instance1, instance);
        }
        public override bool IsEqualInstances(SkyInstance instance)
        {
            return Equals(instance1.Instance, instance);
        }
        public override bool IsEqualHouse(HouseSetting house)
        {
            return Equals(house, instance2);
        }

        public override bool IsUseDraw
        {
            get
            {
                // The body's flag is picked by SecondHouse, not by the body's own IsSecond, and
                // the house's IsAspectDraw must also hold.
                return ((!SecondHouse && instance1.Instance.IsFullUseDraw0)
                    || (SecondHouse && instance1.Instance.IsFullUseDraw1)) && instance2.IsAspectDraw;
            }
        }
    }

    public class AspectInfoPlanetAscMc : AspectInfo
    {
        House instance2;
        double houseValue;
        public AspectInfoPlanetAscMc(AspectingParts aspPart, SkyInstanceNameValue inst1, House houseEnum, double value, bool houseSecond = false)
            : base(aspPart, inst1)
        {
            instance2 = houseEnum;
            houseValue = value;
            SecondHouse = houseSecond;
            // Unlike the house class, this one sets IsAscDangerous for any first-set Asc, with no
            // AscNoFirstHouse check.
            IsAscDangerous = (houseEnum == House.Asc) && !houseSecond;

        }
        public override RowAspectInfo GetVisualisation(SkyInstanceNameValue instance = null)
        {
            return new RowAspectInfo(aspectPart, instance1, instance2, houseValue, SecondHouse);
        }

        public override string Object2
        {
            get
            {
                if (string.IsNullOrEmpty(object2))
                {
                    object2 = instance2.ToString();
                }
                return object2;
            }
        }
        public override double ValueInstance2 => houseValue;

        public override bool IsEqualInstance(SkyInstanceNameValue instance)
        {
            return Equals(instance1, instance);
        }
        public override bool IsEqualInstances(SkyInstance instance)
        {
            return Equals(instance1.Instance, instance);
        }

        public override bool IsEqualHouse(HouseSetting house)
        {
            // Matches by house enum alone, so any HouseSetting whose Home equals this point counts
            // as equal.
            return instance2 == house.Home;
        }

        public override bool IsUseDraw
        {
            get
            {
                // start applies the body's visibility rule, picked by its own IsSecond flag.
                bool start = (!instance1.IsSecond && instance1.Instance.IsFullUseDraw0) || (instance1.IsSecond && instance1.Instance.IsFullUseDraw1);
                // The angles take their visibility from the house list at zero-based indices 0, 6,
                // 9 and 3, the first, seventh, tenth and fourth entries.
                switch (instance2)
                {
                    case House.Asc:
                        return start && HouseSetting.ListHouseSettings[0].IsAspectDraw;
                    case House.Dsc:
                        return start && HouseSetting.ListHouseSettings[6].IsAspectDraw;
                    case House.Mc:
                        return start && HouseSetting.ListHouseSettings[9].IsAspectDraw;
                    case House.Ic:
                        return start && HouseSetting.ListHouseSettings[3].IsAspectDraw;

                    // Vertex visibility comes from VertexSetting, picked by SecondHouse, and does
                    // not use start.
                    case House.Vx:
                        return start && ((!SecondHouse && VertexSetting.Instance.IsFullUseDraw0)
                            || (SecondHouse && VertexSetting.Instance.IsFullUseDraw1));
                    // Any other point is always drawn, whatever the body's own flags say.
                    default:
                        return true;
                }
            }
        }
    }
}
