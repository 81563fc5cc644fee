/*
 * At non-polar latitudes, computes cusps from points 30, 60, 120 and 150 degrees past RAMC. It
 * finds each point's declination and scales its ascensional difference by one or two thirds before
 * projecting to the ecliptic. Polar latitudes use the base computation.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesPlacidusa : HomesBase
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


            var ft1 = (ramc + 30.0) * nepi; //k = 1
            var ft2 = (ramc + 60.0) * nepi; //k = 2
            var ft3 = (ramc + 120.0) * nepi; //k = 4
            var ft4 = (ramc + 150.0) * nepi; //k = 5

            // Each fx is the declination, in radians, of the ecliptic point whose right ascension
            // is ft.
            var fx1 = Math.Asin(sine * Math.Sin(ft1));
            var fx2 = Math.Asin(sine * Math.Sin(ft2));
            var fx3 = Math.Asin(sine * Math.Sin(ft3));
            var fx4 = Math.Asin(sine * Math.Sin(ft4));

            // One third is used for k = 1 and 5, and two thirds for k = 2 and 4. At latitude 0 all
            // four are 0, which makes x 0 and each cusp atan(tan ft / cos eu).
            var ft11 = Math.Asin(tgf * Math.Tan(fx1)) / 3.0; //k = 1
            var ft22 = 2.0 * Math.Asin(tgf * Math.Tan(fx2)) / 3.0; //k = 2
            var ft33 = 2.0 * Math.Asin(tgf * Math.Tan(fx3)) / 3.0; //k = 4
            var ft44 = Math.Asin(tgf * Math.Tan(fx4)) / 3.0; // k = 5


            var x1 = Math.Atan(Math.Sin(ft11) / Math.Cos(ft1) / Math.Tan(fx1));
            var x2 = Math.Atan(Math.Sin(ft22) / Math.Cos(ft2) / Math.Tan(fx2));
            var x3 = Math.Atan(Math.Sin(ft33) / Math.Cos(ft3) / Math.Tan(fx3));
            var x4 = Math.Atan(Math.Sin(ft44) / Math.Cos(ft4) / Math.Tan(fx4));

            // These are arctangents within -90..90 degrees, and no quadrant correction is applied
            // before the DeltaSid shift.
            var hou1 = pi * Math.Atan(Math.Tan(ft1) * Math.Cos(x1) / Math.Cos(x1 + eu));
            var hou2 = pi * Math.Atan(Math.Tan(ft2) * Math.Cos(x2) / Math.Cos(x2 + eu));
            var hou3 = pi * Math.Atan(Math.Tan(ft3) * Math.Cos(x3) / Math.Cos(x3 + eu));
            var hou4 = pi * Math.Atan(Math.Tan(ft4) * Math.Cos(x4) / Math.Cos(x4 + eu));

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

            // The four cusps are passed as hou3, hou4, hou1, hou2, matching the other quadrant
            // classes.
            HousesGroup = new Houses(ramc, mc, asc, hou3, hou4, hou1, hou2, vtx);

            return HousesGroup;
        }

        public override int Key
        {
            get
            {
                return (int)TypeHouses.Placidusa;
            }
        }
    }
}
