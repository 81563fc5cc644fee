/*
 * Builds an equal house layout anchored on the ascendant, with every cusp a multiple of 30° from
 * it. GetHouses computes the angles, places cusps two, three, eleven and twelve at asc+30, asc+60,
 * asc+300 and asc+330, and stores the result in HousesGroup. GetAllHouses reads HousesGroup, so
 * GetHouses has to run first. It then adds the six remaining cusps and caches the array in
 * AllHoses.
 */
namespace AstrologicalChartsPro
{
    public class HomesEqualAsc : HomesBase
    {
        public override bool IsMcIsTen { get { return false; } }
        public override bool IsAscIsOne { get { return true; } }
        public override int Key { get { return 3; } }
        public override Houses GetHouses(EphemerideBase eph)
        {
            SetEu(eph.DateId);
            var ramc = Ramc(eph.TimeSid, eph.DateId);
            var asc = GetAsc(ramc);
            var mc = GetMc(ramc);
            var vertex = GetVertex(ramc);
            // For ramc in (90, 270], ascendant and MC are turned by 180°; for any other ramc the
            // vertex is turned instead. Example: ramc 120 flips asc and mc, ramc 300 flips only
            // the vertex.
            if ((ramc > 90) && (ramc <= 270))
            {
                asc += 180;
                mc += 180;
            }
            else
                vertex += 180;
            // Only a positive DeltaSid is subtracted; zero or a negative value leaves the tropical
            // angles as they are. Negative results are wrapped later by the Houses constructor.
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                vertex -= eph.DeltaSid;
            }
            // The tenth slot gets asc+270, so Tenth differs from Mc, which keeps the computed MC.
            HousesGroup = new Houses(ramc, mc, asc, asc, asc + 30, asc + 60, 
                asc + 270, asc + 300, asc + 330, vertex);
            return HousesGroup;
        }

        public override double[] GetAllHouses()
        {
            var result = new double[12];
            result[0] = HousesGroup.Asc;
            result[1] = HousesGroup.Second;
            result[2] = HousesGroup.Third;
            // Houses four to nine continue the 30° ladder from Asc; for example Asc 300 + 90 = 390
            // wraps to 30.
            result[3] = StaticAstroData.ToAngle360(HousesGroup.Asc + 90);
            result[4] = StaticAstroData.ToAngle360(HousesGroup.Asc + 120);
            result[5] = StaticAstroData.ToAngle360(HousesGroup.Asc + 150);
            result[6] = StaticAstroData.ToAngle360(HousesGroup.Asc + 180);
            result[7] = StaticAstroData.ToAngle360(HousesGroup.Asc + 210);
            result[8] = StaticAstroData.ToAngle360(HousesGroup.Asc + 240);
            result[9] = HousesGroup.Tenth;
            result[10] = HousesGroup.Eleventh;
            result[11] = HousesGroup.Twelvth;
            AllHoses = result;
            return result;
        }
    }
}
