/*
 * Builds whole-sign houses. The first cusp is the start of the ascendant's 30° sign, or the chosen
 * planet's longitude when a planet was given, and the other cusps follow in 30° steps. GetHouses
 * stores the result in HousesGroup, which GetAllHouses reads. GetAllHouses fills the cusps from
 * four to nine and caches the array in AllHoses. The planet index n also moves Key from 5 to 11+n.
 */
using System;

namespace AstrologicalChartsPro
{
    public class HomesWholeSign : HomesBase
    {
        public override bool IsMcIsTen { get { return false; } }
        /// <summary>
        /// n stays -1 for the ascendant-based variant. The planet constructor sets it to the Planet
        /// value's integer, and GetPlanet maps 0 to 9 onto Sun to Pluto.
        /// </summary>
        int n = -1;

        public HomesWholeSign() { }
        /// <summary>Гороскоп по целым знакам с включением положения планеты</summary>
        /// <param name="pl">Положение планеты</param>
        public HomesWholeSign(Planet pl)
        {
            n = (int)pl;
        }

        /// <summary>
        /// Returns 0 when eph is not an EphemeridesMidle or n is outside 0 to 9, so the first cusp
        /// then sits at 0°.
        /// </summary>
        double GetPlanet(EphemerideBase eph)
        {
            var m = eph as EphemeridesMidle;
            if (m == null)
                return 0;
            switch (n)
            {
                case 0:
                    return m.Sun;
                case 1:
                    return m.Moon;
                case 2:
                    return m.Mercury;
                case 3:
                    return m.Venus;
                case 4:
                    return m.Mars;
                case 5:
                    return m.Jupiter;
                case 6:
                    return m.Saturn;
                case 7:
                    return m.Uranus;
                case 8:
                    return m.Neptune;
                case 9:
                    return m.Pluto;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// For example, planet index 3 gives key 14, while the plain variant gives 5.
        /// </summary>
        public override int Key { get {
            if (n >= 0)
                return 11 + n;
            return 5; } }
        public override double[] GetAllHouses()
        {
            var result = new double[12];
            result[0] = HousesGroup.First;
            result[1] = HousesGroup.Second;
            result[2] = HousesGroup.Third;
            // Cusps four to nine step 30° from the third cusp; Third 350 + 30 wraps to 20.
            result[3] = StaticAstroData.ToAngle360(HousesGroup.Third + 30);
            result[4] = StaticAstroData.ToAngle360(HousesGroup.Third + 60);
            result[5] = StaticAstroData.ToAngle360(HousesGroup.Third + 90);
            result[6] = StaticAstroData.ToAngle360(HousesGroup.Third + 120);
            result[7] = StaticAstroData.ToAngle360(HousesGroup.Third + 150);
            result[8] = StaticAstroData.ToAngle360(HousesGroup.Third + 180);
            result[9] = HousesGroup.Tenth;
            result[10] = HousesGroup.Eleventh;
            result[11] = HousesGroup.Twelvth;
            AllHoses = result;
            return result;
        }

        public override Houses GetHouses(EphemerideBase eph)
        {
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
            // asc is wrapped immediately so the sign start below comes from a value in [0, 360).
            // Example: asc 10 minus DeltaSid 24 is -14, which becomes 346, so a1 = 330.
            if (eph.DeltaSid > 0)
            {
                asc -= eph.DeltaSid;
                if (asc < 0)
                    asc += 360;
                mc -= eph.DeltaSid;
                vertex -= eph.DeltaSid;
            }
            // Sign start: asc 47.3 gives Math.Floor(1.576) * 30 = 30. With a planet, its raw
            // longitude is used unrounded.
            var a1 = n >= 0 ? GetPlanet(eph) : Math.Floor(asc / 30d) * 30;
            // Tenth, eleventh and twelfth are a1+270, +300 and +330, that is 90°, 60° and 30°
            // before the first cusp. Mc keeps the computed MC.
            HousesGroup = new Houses(ramc, mc, asc, a1, a1 + 30, a1 + 60, a1 + 270, a1 + 300, a1 + 330, vertex);
            return HousesGroup;
        }
    }
}
