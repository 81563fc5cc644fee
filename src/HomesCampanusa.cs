/*
 * Computes four intermediate cusps at non-polar latitudes from fixed divisions of 30, 60, 120 and
 * 150 degrees. Each division is turned by latitude into an offset from RAMC, then projected onto
 * the ecliptic with the obliquity. At polar latitudes it hands over to the base computation built
 * from MC steps.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesCampanusa : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            if (isPolar)
                return base.GetHouses(eph);

            isAscInOne = true; //Только при адекватных данных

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

            var co1 = 30.0 * nepi; //k = 1
            var co2 = 60.0 * nepi; //k = 2
            var co3 = 120.0 * nepi;
            var co4 = 150.0 * nepi;

            // At latitude 0, cosf is 1 and zbase1..zbase4 are 60, 30, -30 and -60 degrees, so
            // fd1..fd4 become RAMC + 30, 60, 120 and 150.
            var zbase1 = Math.Atan(1.0 / (cosf * Math.Tan(co1))) * pi;
            var zbase2 = Math.Atan(1.0 / (cosf * Math.Tan(co2))) * pi;
            var zbase3 = Math.Atan(1.0 / (cosf * Math.Tan(co3))) * pi;
            var zbase4 = Math.Atan(1.0 / (cosf * Math.Tan(co4))) * pi;

            var fd1 = (ramc + 90.0 - zbase1) * nepi; //k = 1
            var fd2 = (ramc + 90.0 - zbase2) * nepi; //k = 2
            var fd3 = (ramc + 90.0 - zbase3) * nepi;
            var fd4 = (ramc + 90.0 - zbase4) * nepi;

            // At the equator sinf is 0, so fx and zn are 0 and each cusp reduces to atan(tan fd /
            // cos eu).
            var fx1 = Math.Asin(sinf * Math.Sin(co1));
            var fx2 = Math.Asin(sinf * Math.Sin(co2));
            var fx3 = Math.Asin(sinf * Math.Sin(co3));
            var fx4 = Math.Asin(sinf * Math.Sin(co4));

            var zn1 = Math.Atan(Math.Tan(fx1) / Math.Cos(fd1));
            var zn2 = Math.Atan(Math.Tan(fx2) / Math.Cos(fd2));
            var zn3 = Math.Atan(Math.Tan(fx3) / Math.Cos(fd3));
            var zn4 = Math.Atan(Math.Tan(fx4) / Math.Cos(fd4));

            // The arctangent keeps each cusp within -90..90 degrees, and no quadrant shift is
            // applied to these four.
            var hou1 = pi * Math.Atan(Math.Tan(fd1) * Math.Cos(zn1) / Math.Cos(zn1 + eu));
            var hou2 = pi * Math.Atan(Math.Tan(fd2) * Math.Cos(zn2) / Math.Cos(zn2 + eu));
            var hou3 = pi * Math.Atan(Math.Tan(fd3) * Math.Cos(zn3) / Math.Cos(zn3 + eu));
            var hou4 = pi * Math.Atan(Math.Tan(fd4) * Math.Cos(zn4) / Math.Cos(zn4 + eu));

            if (eph.DeltaSid > 0.0f)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                hou1 -= eph.DeltaSid;
                hou2 -= eph.DeltaSid;
                hou3 -= eph.DeltaSid;
                hou4 -= eph.DeltaSid;
                vtx -= eph.DeltaSid;
            }

            // The four cusps are passed as hou3, hou4, hou1, hou2, the same order the other shown
            // quadrant classes use.
            HousesGroup = new Houses(ramc, mc, asc, hou3, hou4, hou1, hou2, vtx);

            return HousesGroup;
        }

        public override int Key
        {
            get
            {
                return (int)TypeHouses.Campanusa;
            }
        }
    }
}
