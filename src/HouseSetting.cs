using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace AstrologicalChartsPro
{
    public class HouseSetting
    {
        bool isAspectUse, isAspectDraw;
        public double Angle1 { get; set; }
        public double Angle2 { get; set; }
        public House Home { get; private set; }
        public string HomeNameIvx { get; private set; }
        public string HomeIvx { get; private set; }
        public string HomeName123 { get; private set; }
        public string HomeNamePadeg { get; private set; }
        public string HomeNameEng { get; private set; }
        public string HomeNameShort { get; private set; }

        static List<HouseSetting> listHouseSettings = new List<HouseSetting>();
        static Dictionary<House, HouseSetting> dictHouseSettings;

        public static List<HouseSetting> ListHouseSettings { get { return listHouseSettings; } }
        public static Dictionary<House, HouseSetting> DictionaryHouseSettings { get { return dictHouseSettings; } }

        /// <summary>
        /// Static field initializers run before the static constructor body, so homeWord and
        /// inHomeWord are ready when the instances below are created.
        /// </summary>
        static string homeWord = " " + Application.Context.GetString(Resource.String.home);
        static string inHomeWord = " " + Application.Context.GetString(Resource.String.in_home);

        static HouseSetting()
        {
            listHouseSettings.Add(new HouseSetting(House.Asc, "I"));
            listHouseSettings.Add(new HouseSetting(House.IIhome, "II"));
            listHouseSettings.Add(new HouseSetting(House.IIIhome, "III"));
            listHouseSettings.Add(new HouseSetting(House.Ic, "IV"));
            listHouseSettings.Add(new HouseSetting(House.Vhome, "V"));
            listHouseSettings.Add(new HouseSetting(House.VIhome, "VI"));
            listHouseSettings.Add(new HouseSetting(House.Dsc, "VII"));
            listHouseSettings.Add(new HouseSetting(House.VIIIhome, "VIII"));
            listHouseSettings.Add(new HouseSetting(House.IXhome, "IX"));
            listHouseSettings.Add(new HouseSetting(House.Mc, "X"));
            listHouseSettings.Add(new HouseSetting(House.XIhome, "XI"));
            listHouseSettings.Add(new HouseSetting(House.XIIhome, "XII"));
            // ToDictionary throws on duplicate keys, so each House value may appear only once in
            // the list.
            dictHouseSettings = listHouseSettings.ToDictionary(h => h.Home);
        }

        public HouseSetting(House house, string number)
        {
            Home = house;
            HomeNameEng = house.ToString();
            // The stored value is read by enum name, for example under Mc. A null value converts
            // to 0, which means aspects off.
            var v = Convert.ToInt32(SettingsDataContext.Sdc[HomeNameEng]);
            isAspectUse = v > 0;
            isAspectDraw = v == 2;
            // HomeIvx and HomeNameIvx start out equal. Only HomeNameIvx gets the suffix for the
            // four angular houses, for example X, then homeWord, then " & Mc".
            HomeNameIvx = HomeIvx = number + homeWord;
            // HomeName123 and HomeNamePadeg use the enum's integer value instead of the Roman
            // numeral.
            HomeName123 = ((int)house) + homeWord;
            HomeNamePadeg = ((int)house) + inHomeWord;
            switch (house)
            {
                case House.Asc:
                case House.Ic:
                case House.Dsc:
                case House.Mc:
                    HomeNameIvx += " & " + house;
                    break;
                default:
                    break;
            }
            HomeNameShort = number;
        }

        public bool IsAspectUse
        {
            get
            {
                return isAspectUse;
            }
            set
            {
                isAspectUse = value;
                // Turning use on stores 1; turning it off stores 0 and also clears drawing.
                if (isAspectUse)
                    SettingsDataContext.SetInt(HomeNameEng, 1);
                else
                {
                    SettingsDataContext.SetInt(HomeNameEng, 0);
                    isAspectDraw = false;
                }
            }
        }

        public bool IsAspectDraw
        {
            get
            {
                return isAspectDraw;
            }
            set
            {
                isAspectDraw = value;
                // Turning drawing on stores 2 and sets use; turning it off stores 1 and leaves use
                // unchanged.
                if (isAspectDraw)
                {
                    SettingsDataContext.SetInt(HomeNameEng, 2);
                    isAspectUse = true;
                }
                else
                    SettingsDataContext.SetInt(HomeNameEng, 1);
            }
        }

        /// <summary>
        /// Keeps only the planets whose InRange(Angle1, Angle2) is true and groups them under this
        /// house's quality. Angle1 and Angle2 are 0 until assigned.
        /// </summary>
        public GroupCrossInstances GetGroupCrossInstances(IEnumerable<SkyInstance> planets)
        {
            return new GroupCrossInstances(ElementQualiryViewModel.QualityHouse[Home],
                planets.Where(pl => pl.InRange(Angle1, Angle2)));
        }

        public GroupElementInstances GetGroupElementInstances(IEnumerable<SkyInstance> planets)
        {
            // Same filtering as above, but the planets are grouped under the house's element.
            return new GroupElementInstances(ElementQualiryViewModel.ElementHouse[Home],
                planets.Where(pl => pl.InRange(Angle1, Angle2)));
        }
    }
}
