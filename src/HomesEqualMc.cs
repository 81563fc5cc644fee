/*
 * Equal-MC houses inherit the base GetHouses and answer GetAllHouses with the base
 * GetAllHousesPolar layout under key 2.
 */
namespace AstrologicalChartsPro
{
    public class HomesEqualMc : HomesBase
    {
        public override int Key { get { return 2; } }

        public override double[] GetAllHouses()
        {
            return GetAllHousesPolar();
        }
    }
}
