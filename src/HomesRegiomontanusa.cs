/*
 * At non-polar latitudes, computes cusps from four pole angles that depend only on latitude and
 * the fixed divisions 30, 60, 120 and 150 degrees. These are combined with points 30..150 degrees
 * past RAMC and projected onto the ecliptic. Polar latitudes use the base computation.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesRegiomontanusa : HomesBase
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

            var c1 = 30.0 * nepi; //k = 1
            var c2 = 60.0 * nepi; //k = 2
            var c3 = 120.0 * nepi; //k = 4
            var c4 = 150.0 * nepi; //k = 5

            var ft1 = (ramc + 30.0) * nepi; //k = 1
            var ft2 = (ramc + 60.0) * nepi; //k = 2
            var ft3 = (ramc + 120.0) * nepi; //k = 4
            var ft4 = (ramc + 150.0) * nepi; //k = 5

            // Unlike HomesPlacidusa, fx here does not depend on RAMC: tan fx is tan(latitude)
            // times the sine of the division. For example, latitude 45 and k = 1 give atan(0.5),
            // about 26.57 degrees.
            var fx1 = Math.Atan(tgf * Math.Sin(c1));
            var fx2 = Math.Atan(tgf * Math.Sin(c2));
            var fx3 = Math.Atan(tgf * Math.Sin(c3));
            var fx4 = Math.Atan(tgf * Math.Sin(c4));

            // At latitude 0, fx and x are 0, so each cusp reduces to atan(tan ft / cos eu).
            var x1 = Math.Atan(Math.Tan(fx1) / Math.Cos(ft1));
            var x2 = Math.Atan(Math.Tan(fx2) / Math.Cos(ft2));
            var x3 = Math.Atan(Math.Tan(fx3) / Math.Cos(ft3));
            var x4 = Math.Atan(Math.Tan(fx4) / Math.Cos(ft4));

            // These arctangents lie within -90..90 degrees. They go to Houses in the order hou3,
            // hou4, hou1, hou2.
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

            HousesGroup = new Houses(ramc, mc, asc, hou3, hou4, hou1, hou2, vtx);

            return HousesGroup;
        }

        public override int Key
        {
            get
            {
                return (int)TypeHouses.Regiomontanusa;
            }
        }
    }
}
