/*
 * Computes cusps by trisecting an RAMC interval whose width depends on latitude, then projecting
 * four points of it onto the ecliptic with the ascendant-style formula. Polar latitudes defer to
 * the base computation.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesKoxa : HomesBase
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

            // alf is the declination of the MC point after its 180-degree shift and before
            // DeltaSid, and base_asc is its ascensional difference at this latitude; both are in
            // radians.
            var alf = Math.Asin(Math.Sin(mc * nepi) * sine);
            var base_asc = Math.Asin(tgf * Math.Tan(alf));
            var s = ramc - base_asc * pi;

            // step equals (90 + base_asc in degrees) / 3. At latitude 0 it is 30, so r, ras1, ras2
            // and ras3 become RAMC - 60, -30, +30 and +60.
            var step = (ramc + 90.0 - s) / 3.0;
            var r = s + step - 90.0;
            var ras1 = r + step;
            var ras2 = ras1 + step + step;
            var ras3 = ras2 + step;

            // Uses the GetAsc terms with each point as the right ascension, arranged as a single
            // arctangent, so results lie within -90..90 degrees with no quadrant shift.
            var dgf = Math.Atan(-Math.Cos(r * nepi) / (tgf * sine + Math.Sin(r * nepi) * cose)) * pi;
            var dgf1 = Math.Atan(-Math.Cos(ras1 * nepi) / (tgf * sine + Math.Sin(ras1 * nepi) * cose)) * pi;
            var dgf2 = Math.Atan(-Math.Cos(ras2 * nepi) / (tgf * sine + Math.Sin(ras2 * nepi) * cose)) * pi;
            var dgf3 = Math.Atan(-Math.Cos(ras3 * nepi) / (tgf * sine + Math.Sin(ras3 * nepi) * cose)) * pi;

            if (eph.DeltaSid > 0.0f)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                dgf -= eph.DeltaSid;
                dgf1 -= eph.DeltaSid;
                dgf2 -= eph.DeltaSid;
                dgf3 -= eph.DeltaSid;
                vtx -= eph.DeltaSid;
            }

            HousesGroup = new Houses(ramc, mc, asc, dgf2, dgf3, dgf, dgf1, vtx);

            return HousesGroup;
        }

        public override int Key
        {
            get
            {
                return (int)TypeHouses.Koxa;
            }
        }
    }
}
