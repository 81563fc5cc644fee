/*
 * Sorts the chart's objects by element and by quality, once by the sign they fall in and once by
 * the house. Static tables give each of the twelve houses and signs its element and quality. The
 * constructor picks the objects to count and groups them per sign from Zodiac.zodiacs and per
 * house from HouseSetting.ListHouseSettings. For each element and each quality it then stores a
 * flattened sequence of the objects found in the matching groups. The two GetPlaners overloads do
 * that flattening, one matching on Quality and one on Element.
 */
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class ElementQualiryViewModel
    {
        /// <summary>
        /// The readonly modifier fixes only the references. The dictionaries are filled in the
        /// static constructor and their contents stay mutable through their own methods.
        /// </summary>
        public static readonly Dictionary<House, Element> ElementHouse;
        public static readonly Dictionary<Zod, Element> ElementZod;

        public static readonly Dictionary<House, Quality> QualityHouse;
        public static readonly Dictionary<Zod, Quality> QualityZod;


        /// <summary>
        /// Dictionary.Add throws on a repeated key, so listing a house or sign twice here makes the
        /// type fail to initialize.
        /// </summary>
        static ElementQualiryViewModel()
        {
            ElementHouse = new Dictionary<House, Element>();
            ElementZod = new Dictionary<Zod, Element>();
            QualityHouse = new Dictionary<House, Quality>();
            QualityZod = new Dictionary<Zod, Quality>();

            // Elements cycle Fire, Earth, Air, Water from the first house onward, so houses I, V
            // and IX are Fire and houses IV, VIII and XII are Water.
            ElementHouse.Add(House.Asc, Element.Fire);//I
            ElementHouse.Add(House.IIhome, Element.Earth);
            ElementHouse.Add(House.IIIhome, Element.Air);
            ElementHouse.Add(House.Ic, Element.Water);//IV
            ElementHouse.Add(House.Vhome, Element.Fire);
            ElementHouse.Add(House.VIhome, Element.Earth);
            ElementHouse.Add(House.Dsc, Element.Air);//VII
            ElementHouse.Add(House.VIIIhome, Element.Water);
            ElementHouse.Add(House.IXhome, Element.Fire);
            ElementHouse.Add(House.Mc, Element.Earth);//X
            ElementHouse.Add(House.XIhome, Element.Air);
            ElementHouse.Add(House.XIIhome, Element.Water);

            // Signs follow the same element cycle in the same order as the houses, so Aries lines
            // up with the first house, Cancer with the fourth, and so on.
            ElementZod.Add(Zod.Ari, Element.Fire);
            ElementZod.Add(Zod.Tau, Element.Earth);
            ElementZod.Add(Zod.Gem, Element.Air);
            ElementZod.Add(Zod.Cnc, Element.Water);
            ElementZod.Add(Zod.Leo, Element.Fire);
            ElementZod.Add(Zod.Vir, Element.Earth);
            ElementZod.Add(Zod.Lib, Element.Air);
            ElementZod.Add(Zod.Sco, Element.Water);
            ElementZod.Add(Zod.Sgr, Element.Fire);
            ElementZod.Add(Zod.Cap, Element.Earth);
            ElementZod.Add(Zod.Aqr, Element.Air);
            ElementZod.Add(Zod.Psc, Element.Water);

            // Qualities cycle Cardinal, Fixed, Mutable. Because the element cycle has four steps
            // and this one has three, each of the twelve element and quality pairs occurs exactly
            // once. For example, the fourth house is Water and Cardinal and the eighth is Water
            // and Fixed.
            QualityHouse.Add(House.Asc, Quality.Cardinal);
            QualityHouse.Add(House.IIhome, Quality.Fixed);
            QualityHouse.Add(House.IIIhome, Quality.Mutable);
            QualityHouse.Add(House.Ic, Quality.Cardinal);//IV
            QualityHouse.Add(House.Vhome, Quality.Fixed);
            QualityHouse.Add(House.VIhome, Quality.Mutable);
            QualityHouse.Add(House.Dsc, Quality.Cardinal);//VII
            QualityHouse.Add(House.VIIIhome, Quality.Fixed);
            QualityHouse.Add(House.IXhome, Quality.Mutable);
            QualityHouse.Add(House.Mc, Quality.Cardinal);//X
            QualityHouse.Add(House.XIhome, Quality.Fixed);
            QualityHouse.Add(House.XIIhome, Quality.Mutable);

            QualityZod.Add(Zod.Ari, Quality.Cardinal);
            QualityZod.Add(Zod.Tau, Quality.Fixed);
            QualityZod.Add(Zod.Gem, Quality.Mutable);
            QualityZod.Add(Zod.Cnc, Quality.Cardinal);
            QualityZod.Add(Zod.Leo, Quality.Fixed);
            QualityZod.Add(Zod.Vir, Quality.Mutable);
            QualityZod.Add(Zod.Lib, Quality.Cardinal);
            QualityZod.Add(Zod.Sco, Quality.Fixed);
            QualityZod.Add(Zod.Sgr, Quality.Mutable);
            QualityZod.Add(Zod.Cap, Quality.Cardinal);
            QualityZod.Add(Zod.Aqr, Quality.Fixed);
            QualityZod.Add(Zod.Psc, Quality.Mutable);
        }

        /// <summary>
        /// The constructor sets all fourteen sequences from GetPlaners. They hold deferred
        /// iterators, not lists, so the filtering over the groups built at construction runs again
        /// on every enumeration; the public setters let callers replace them.
        /// </summary>
        public IEnumerable<SkyInstance> FireZod
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> EarthZod
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> AirZod
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> WaterZod
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> FireHome
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> EarthHome
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> AirHome
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> WaterHome
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> CordZod
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> FicsZod
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> MutZod
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> CordHome
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> FicsHome
        {
            get;
            set;
        }

        public IEnumerable<SkyInstance> MutHome
        {
            get;
            set;
        }

        /// <summary>
        /// StaticAstroData.Hb must be non-null, because SetHouseSetting is called on it before any
        /// grouping; a null Hb throws NullReferenceException.
        /// </summary>
        public ElementQualiryViewModel(bool all = false)
        {
            IEnumerable<SkyInstance> si;
            // Heliocentric charts below type 14 take out the Sun and the Moon from the default set,
            // or keep only objects that StaticAstroData.IsHelioPlanet accepts when all is true;
            // every other case leaves out Earth. An object with SettingValue0 equal to zero is
            // always skipped.
            if(AstroDataContext.IsHelioCentr && StaticAstroData.ChartTypes < 14)
            {
                // si stays a deferred LINQ query, so each group call below receives the query
                // itself, and it is filtered anew whenever it is enumerated.
                si = all ? SkyInstance.ListAllInst.Where(i => StaticAstroData.IsHelioPlanet(i) && i.SettingValue0 !=0) : SkyInstance.Planets11.Where(i => i.PlanetEnum != Planet.Sun && i.PlanetEnum != Planet.Moon && i.SettingValue0 != 0);
            }
            else
            {
                si = all ? SkyInstance.ListAllInst.Where(i => i.PlanetEnum != Planet.Earth && i.SettingValue0 != 0) : SkyInstance.Planets10.Where(i => i.SettingValue0 != 0);
            }
            // Cross groups are matched by Quality and element groups by Element. The lists ending
            // in z come from signs and those ending in h come from houses.
            List<GroupCrossInstances> gciz = new List<GroupCrossInstances>();
            List<GroupElementInstances> geiz = new List<GroupElementInstances>();
            List<GroupCrossInstances> gcih = new List<GroupCrossInstances>();
            List<GroupElementInstances> geih = new List<GroupElementInstances>();
            StaticAstroData.Hb.SetHouseSetting();
            // Each sign contributes one cross group and one element group. The element sequences
            // are read from geiz and geih, and the quality sequences from gciz and gcih.
            foreach (var zod in Zodiac.zodiacs)
            {
                gciz.Add(zod.GetGroupCrossInstances(si));
                geiz.Add(zod.GetGroupElementInstances(si));
            }
            // House groups are built the same way, one pair for each entry of
            // HouseSetting.ListHouseSettings.
            foreach (var item in HouseSetting.ListHouseSettings)
            {
                gcih.Add(item.GetGroupCrossInstances(si));
                geih.Add(item.GetGroupElementInstances(si));
            }
           
            //Знаки Зодиака
            FireZod = GetPlaners(geiz, Element.Fire);
            EarthZod = GetPlaners(geiz, Element.Earth);
            AirZod = GetPlaners(geiz, Element.Air);
            WaterZod = GetPlaners(geiz, Element.Water);

            //Дома
            FireHome = GetPlaners(geih, Element.Fire);
            EarthHome = GetPlaners(geih, Element.Earth);
            AirHome = GetPlaners(geih, Element.Air);
            WaterHome = GetPlaners(geih, Element.Water);

            //Знаки Зодиака
            CordZod = GetPlaners(gciz, Quality.Cardinal);
            FicsZod = GetPlaners(gciz, Quality.Fixed);
            MutZod = GetPlaners(gciz, Quality.Mutable);

            //Дома
            CordHome = GetPlaners(gcih, Quality.Cardinal);
            FicsHome = GetPlaners(gcih, Quality.Fixed);
            MutHome = GetPlaners(gcih, Quality.Mutable);
        }

        /// <summary>
        /// Keeps the groups whose Instance equals type and yields their Planets in list order. An
        /// object is yielded once for every matching group that lists it, and an empty list or no
        /// match gives an empty sequence. Nothing runs until the result is enumerated.
        /// </summary>
        private IEnumerable<SkyInstance> GetPlaners(List<GroupCrossInstances> list, Quality type)
        {
            var pye = list.Where(l => l.Instance == type);
            foreach (var pi in pye)
            {
                foreach (var pl in pi.Planets)
                {
                    yield return pl;
                }
            }
        }

        /// <summary>
        /// Same flattening as the Quality overload, but matching groups by Element.
        /// </summary>
        private IEnumerable<SkyInstance> GetPlaners(List<GroupElementInstances> list, Element type)
        {
            var pye = list.Where(l => l.Instance == type);
            foreach (var pi in pye)
            {
                foreach (var pl in pi.Planets)
                {
                    yield return pl;
                }
            }
        }
    }
}
