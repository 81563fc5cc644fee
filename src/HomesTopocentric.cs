/*
 * Computes topocentric intermediate cusps from RAMC offsets of 30°, 60°, 120° and 150°, each
 * paired with a pole angle built from a third or two thirds of tgf. When isPolar is set it returns
 * the base result instead. Otherwise it sets isAscInOne and uses the eight-argument Houses
 * constructor, so First follows the ascendant and Tenth the MC.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesTopocentric : HomesBase
    {
        public override Houses GetHouses(EphemerideBase eph)
        {
            // The polar branch returns before isAscInOne is set.
            if (isPolar)
                return base.GetHouses(eph);
            isAscInOne = true;
            SetEu(eph.DateId);
            var ramc = Ramc(eph.TimeSid, eph.DateId);
            var mc = GetMc(ramc);
            var asc = GetAsc(ramc);
            var vertex = GetVertex(ramc);
            if ((ramc > 90) && (ramc <= 270))
            {
                asc += 180;
                mc += 180;
            }
            else
                vertex += 180;
            var x1 = (ramc + 30) * nepi;
            var x2 = (ramc + 60) * nepi;
            var x3 = (ramc + 120) * nepi;
            var x4 = (ramc + 150) * nepi;
            // tan(n1) is a and tan(n2) is 2a. n1 serves the offsets 30° and 150°, n2 the offsets
            // 60° and 120°; each is then divided by the cosine of its offset to give the pole
            // angles n, m, hd and hf.
            var a = tgf / 3;
            var n1 = Math.Atan(a);
            var n2 = Math.Atan(2 * a);
            var n = Math.Atan(Math.Tan(n1) / Math.Cos(x1));
            var m = Math.Atan(Math.Tan(n2) / Math.Cos(x2));
            var hd = Math.Atan(Math.Tan(n2) / Math.Cos(x3));
            var hf = Math.Atan(Math.Tan(n1) / Math.Cos(x4));
            var d2 = pi * Math.Atan(Math.Tan(x1) * Math.Cos(n) / Math.Cos(n + eu));
            var d1 = pi * Math.Atan(Math.Tan(x2) * Math.Cos(m) / Math.Cos(m + eu));
            var d12 = pi * Math.Atan(Math.Tan(x3) * Math.Cos(hd) / Math.Cos(hd + eu));
            var d11 = pi * Math.Atan(Math.Tan(x4) * Math.Cos(hf) / Math.Cos(hf + eu));
            // The 30° offsets are built from the unflipped ramc, so the flip above only affects
            // asc, mc and vertex.
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                mc -= eph.DeltaSid;
                d2 -= eph.DeltaSid;
                d1 -= eph.DeltaSid;
                d12 -= eph.DeltaSid;
                d11 -= eph.DeltaSid;
                vertex -= eph.DeltaSid;
            }
            // d12 (RAMC+120) fills Second, d11 (+150) Third, d2 (+30) Eleventh and d1 (+60)
            // Twelvth.
            HousesGroup = new Houses(ramc, mc, asc, d12, d11, d2, d1, vertex);
            return HousesGroup;
        }

        public override int Key { get { return 8; } }
    }
}
