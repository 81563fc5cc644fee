/*
 * Names the keys for house systems. The first members take their values straight from HouseSystem.
 * The Whole* members stand for whole-sign houses counted from a planet, each keyed as 11 plus that
 * planet's Planet value.
 */
namespace AstrologicalChartsPro
{
    /// <summary>
    /// House system keys (HomesBase.Key): the HouseSystem values, then whole signs counted from a
    /// planet, key 11 plus the Planet value.
    /// </summary>
    public enum TypeHouses
    {
        Placidusa = (int)HouseSystem.Placidusa,
        Koxa = (int)HouseSystem.Koxa,
        EqualMc = (int)HouseSystem.EqualMc,
        EqualAsc = (int)HouseSystem.EqualAsc,
        Regiomontanusa = (int)HouseSystem.Regiomontanusa,
        WholeSign = (int)HouseSystem.WholeSign,
        Porphiriy = (int)HouseSystem.Porphiriy,
        Campanusa = (int)HouseSystem.Campanusa,
        Topocentric = (int)HouseSystem.Topocentric,
        Meridian = (int)HouseSystem.Meridian,
        Morinus = (int)HouseSystem.Morinus,
        /// <summary>
        /// Subtracting 11 from one of these keys gives back the Planet value it counts from: a key
        /// of 11 + p means planet p.
        /// </summary>
        WholeSun = 11 + (int)Planet.Sun,
        WholeMoon = 11 + (int)Planet.Moon,
        WholeMercury = 11 + (int)Planet.Mercury,
        WholeVenus = 11 + (int)Planet.Venus,
        WholeMars = 11 + (int)Planet.Mars,
        WholeJupiter = 11 + (int)Planet.Jupiter,
        WholeSaturn = 11 + (int)Planet.Saturn,
        WholeUranus = 11 + (int)Planet.Uranus,
        WholeNeptune = 11 + (int)Planet.Neptune,
        WholePluto = 11 + (int)Planet.Pluto,
    }
}
