/*
 * Describes the lord of one house cusp. From the cusp longitude it finds the zodiac sign, then the
 * body StaticAstroData.zodLords gives for that sign, then the house the ephemeris reports for that
 * body. GetIdsList turns this into two IdTitle entries, one for the sign on the cusp and one for
 * the house holding its lord.
 */
using System.Collections.Generic;
using Android.App;

namespace AstrologicalChartsPro
{
    public class LordHouseInfo: IGetIdsList
    {
        static string idFormat = "{0}.{1}";
        Zodiac zodHouse;
        House houseLordPlanet;
        SkyInstance skySet;
        HouseSetting house;
        public string ValueShow { get; private set; }
        public int HouseNumber { get; private set; }
        public int PlanetResId { get { return skySet.GetResourceId(); } }
        public int PlanetResId2 { get { return skySet.ResourceId2; } }
        public string NameHouse { get { return house.HomeNameShort; } }
        public int ZodResId { get { return zodHouse.ResourceId; } }
        public string TitleHouse { get; private set; }
        public string IdHouse { get; private set; }

        /// <summary>
        /// This initializer runs before the static constructor, which then appends an optional "a",
        /// Zodiac.Inv and the in-home part. In the finished format {0} is this house's number and
        /// {1} the lord's house.
        /// </summary>
        static string lordFormat = Application.Context.GetString(Resource.String.lord_of_ascendant)
            + " {0} " + Application.Context.GetString(Resource.String.home);

        static LordHouseInfo()
        {
            // The extra "a" is added only when NamedInstance.IsRus is set.
            if (NamedInstance.IsRus)
                lordFormat += "a";
            lordFormat+=Zodiac.Inv + "{1} " + Application.Context.GetString(Resource.String.in_home);
        }
        public LordHouseInfo(HouseSetting hs, double val, EphemeridesMidle eph)
        {
            house = hs;
            var cusp = StaticAstroData.ToDegreeMinuteZod(val);
            zodHouse = cusp.Zod;
            skySet = StaticAstroData.zodLords[zodHouse.Zodiak];
            ValueShow = cusp.Value;
            houseLordPlanet = eph.GetLordInHouse(skySet);
            HouseNumber = (int)houseLordPlanet;
            // The ID is the house number and the sign joined by a dot, and the lord entry below
            // uses the same pattern. Example: house 1 whose lord sits in house 7 gives "1.7".
            IdHouse = string.Format(idFormat, (int)hs.Home, zodHouse.Zodiak);
            TitleHouse = hs.HomeName123 + Zodiac.Inv + zodHouse.NameShow;
        }

        public List<IdTitle> GetIdsList()
        {
            // Returns null rather than an empty list when IdHouse is empty.
            if (string.IsNullOrEmpty(IdHouse))
                return null;
            var li = new List<IdTitle>();
            li.Add(new IdTitle(IdHouse, TitleHouse, 0));
            li.Add(new IdTitle(string.Format(idFormat, (int)house.Home, HouseNumber), string.Format(
                lordFormat, (int)house.Home, HouseNumber), 0));
            return li;
        }
    }
}
