/*
 * Computes cusps from RAMC plus 0° to 150° in 30° steps, following the same pattern as the
 * meridian class. Here Math.Atan2 scales the sine term by cose instead of the cosine term.
 * Ascendant, MC and vertex come from the base helpers, get the ramc-based 180° flip and are
 * shifted by a positive DeltaSid. The Houses value is cached in HousesGroup. GetAllHouses reuses
 * the base GetAllHousesMeridian.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesMorinus : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            SetEu(eph.DateId);
            var ramc = Ramc(eph.TimeSid, eph.DateId);
            var asc = GetAsc(ramc);
            var mc = GetMc(ramc);
            var x1 = ramc * nepi;
            var x2 = (ramc + 30) * nepi;
            var x3 = (ramc + 60) * nepi;
            var x4 = (ramc + 90) * nepi;
            var x5 = (ramc + 120) * nepi;
            var x6 = (ramc + 150) * nepi;
            // Because the y argument carries cose, the angle bends toward the x-axis while staying
            // in the quadrant of RAMC plus the offset.
            var h2 = pi * Math.Atan2(Math.Sin(x1) * cose, Math.Cos(x1));
            var h3 = pi * Math.Atan2(Math.Sin(x2) * cose, Math.Cos(x2));
            var h4 = pi * Math.Atan2(Math.Sin(x3) * cose, Math.Cos(x3));
            var h8 = pi * Math.Atan2(Math.Sin(x4) * cose, Math.Cos(x4));
            var h11 = pi * Math.Atan2(Math.Sin(x5) * cose, Math.Cos(x5));
            var h12 = pi * Math.Atan2(Math.Sin(x6) * cose, Math.Cos(x6));
            var vertex = GetVertex(ramc);
            if ((ramc > 90) && (ramc <= 270))
            {
                asc += 180;
                mc += 180;
            }
            else
                vertex += 180;
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                h2 -= eph.DeltaSid;
                h3 -= eph.DeltaSid;
                h4 -= eph.DeltaSid;
                h8 -= eph.DeltaSid;
                h11 -= eph.DeltaSid;
                h12 -= eph.DeltaSid;
                vertex -= eph.DeltaSid;
            }
            // RAMC+0 fills Tenth, +30 Eleventh, +60 Twelvth, +90 First, +120 Second and +150
            // Third, while Asc and Mc keep the values from GetAsc and GetMc.
            HousesGroup = new Houses(ramc, mc, asc, h8, h11, h12, h2, h3, h4, vertex);
            return HousesGroup;
        }

        public override int Key { get { return 10; } }

        public override double[] GetAllHouses()
        {
            return GetAllHousesMeridian();
        }
    }
}
