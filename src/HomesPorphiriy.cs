/*
 * Finds the intermediate cusps by dividing the arcs between MC, the ascendant and the point
 * opposite MC into thirds, at every latitude including polar ones.
 */
namespace AstrologicalChartsPro
{
    public class HomesPorphiriy : HomesBase
    {
        /// <summary>
        /// Always true, unlike the base, which reports the flag set by the last GetHouses.
        /// </summary>
        public override bool IsAscIsOne
        {
            get { return true; }
        }
        public override Houses GetHouses(EphemerideBase eph)
        {
            SetEu(eph.DateId);

            var ramc = Ramc(eph.TimeSid, eph.DateId);
            var mc = GetMc(ramc);

            var asc = GetAsc(ramc);
            var vtx = GetVertex(ramc);

            if (ramc > 90.0 && ramc <= 270.0)
            {
                asc = asc + 180.0;
                mc = mc + 180.0;
            }
            else
                vtx = vtx + 180.0;

            // df is a third of the arc from MC forward to the ascendant, and ipp a third of the
            // arc from the ascendant to mc + 180. For example, mc 10 and asc 100 give df 30, ip
            // 190 and ipp 30, so the cusps are 130, 160, 40 and 70.
            double df = asc - mc;
            if (df < 0.0)
                df = df + 360.0;

            df = df / 3.0;

            double ip = mc + 180.0;

            double idif = ip - asc;
            if (idif < 0.0)
                idif = idif + 360.0;

            double ipp = idif / 3.0;
            // df and ipp are arc lengths, so the sidereal offset is applied only to the anchors
            // asc, mc and ip.
            if (eph.DeltaSid > 0.0f)
            {
                asc = asc - eph.DeltaSid;
                mc = mc - eph.DeltaSid;
                ip = ip - eph.DeltaSid;
                vtx = vtx - eph.DeltaSid;
            }

            HousesGroup = new Houses(ramc, mc, asc, asc + ipp, ip - ipp, mc + df, asc - df, vtx);

            return HousesGroup;
        }

        public override int Key
        {
            get
            {
                return (int)TypeHouses.Porphiriy;
            }
        }

        /// <summary>
        /// Uses the sorted layout even at polar latitudes.
        /// </summary>
        public override double[] GetAllHouses()
        {
            return GetAllHousesStandart();
        }
    }
}
