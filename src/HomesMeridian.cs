/*
 * Computes meridian-style cusps by running RAMC plus 0°, 30°, 60°, 90°, 120° and 150° through
 * Math.Atan2, with cose scaling the cosine term, which gives six intermediate cusps. Ascendant, MC
 * and vertex come from the base helpers and get the same quadrant flip and positive-DeltaSid shift
 * as the other house classes. The result is cached in HousesGroup. GetAllHouses delegates to the
 * base GetAllHousesMeridian.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesMeridian : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            SetEu(eph.DateId);
            var ramc = Ramc(eph.TimeSid, eph.DateId);
            var asc = GetAsc(ramc);
            var mc = GetMc(ramc);
            // nepi is applied going into Math.Sin/Math.Cos and pi coming out of Math.Atan2; each x
            // steps RAMC by a further 30°.
            var x1 = ramc * nepi;
            var x2 = (ramc + 30) * nepi;
            var x3 = (ramc + 60) * nepi;
            var x4 = (ramc + 90) * nepi;
            var x5 = (ramc + 120) * nepi;
            var x6 = (ramc + 150) * nepi;
            // Math.Atan2 keeps each cusp in the same quadrant as its angle; the Houses constructor
            // only wraps them into [0, 360).
            var h2 = pi * Math.Atan2(Math.Sin(x1), Math.Cos(x1) * cose);
            var h3 = pi * Math.Atan2(Math.Sin(x2), Math.Cos(x2) * cose);
            var h4 = pi * Math.Atan2(Math.Sin(x3), Math.Cos(x3) * cose);
            var h8 = pi * Math.Atan2(Math.Sin(x4), Math.Cos(x4) * cose);
            var h11 = pi * Math.Atan2(Math.Sin(x5), Math.Cos(x5) * cose);
            var h12 = pi * Math.Atan2(Math.Sin(x6), Math.Cos(x6) * cose);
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
            // The variable names do not match the slots. RAMC+0 becomes Tenth, +30 Eleventh, +60
            // Twelvth, +90 First, +120 Second and +150 Third. First takes the +90 projection while
            // Asc keeps the ascendant from GetAsc.
            HousesGroup = new Houses(ramc, mc, asc, h8, h11, h12, h2, h3, h4, vertex);
            return HousesGroup;
        }

        public override int Key { get { return 9; } }

        public override double[] GetAllHouses()
        {
            return GetAllHousesMeridian();
        }
    }
}
