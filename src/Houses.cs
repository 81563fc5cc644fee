/*
 * A value type holding one chart's cusps and angles in degrees. The two cusp constructors wrap
 * every input with ToAngle360 and derive Dsc, Ic and Ax as the points opposite Asc, Mc and Vx;
 * Ramc is stored as given. The two blend constructors combine two existing Houses field by field,
 * either by midpoint or by a fraction along the shorter arc. They then recompute the opposite
 * points from the blended values.
 */
using System;

namespace AstrologicalChartsPro
{
    public struct Houses
    {
        /// <summary> Звезное время или Рамц</summary>
        public double Ramc;
        public double Asc;// Восход
        public double Dsc;//Н=Ас+180
        public double Mc;
        public double Ic;//НС=Mc+180
        public double First;//Первый дом
        public double Third;//Третий дом
        public double Second;//Второй дом
        public double Tenth; //Десятый дом
        public double Eleventh;//Одиннадцатый дом
        public double Twelvth; //Двенадцатый
        public double Vx;
        public double Ax;

        /// <summary>
        /// In the eight-argument form First and Tenth simply equal Asc and Mc, so only the
        /// intermediate cusps are passed in.
        /// </summary>
        public Houses(double ramc, double mc, double asc, double second, double third,
                    double eleventh, double twelvth, double vx)
        {
            Ramc = ramc;
            Tenth = Mc = StaticAstroData.ToAngle360(mc);
            First = Asc = StaticAstroData.ToAngle360(asc);
            Dsc = StaticAstroData.ToAngle360(Asc + 180);
            Ic = StaticAstroData.ToAngle360(Mc + 180);
            Second = StaticAstroData.ToAngle360(second);
            Third = StaticAstroData.ToAngle360(third);
            Eleventh = StaticAstroData.ToAngle360(eleventh);
            Twelvth = StaticAstroData.ToAngle360(twelvth);
            Vx = StaticAstroData.ToAngle360(vx);
            Ax = StaticAstroData.ToAngle360(Vx + 180);
        }

        /// <summary>
        /// First and Tenth are set from Asc and Mc, then overwritten by first and tenth, so they
        /// can differ from Asc and Mc. The whole-sign and equal-ascendant classes rely on this.
        /// </summary>
        public Houses(double ramc, double mc, double asc, double first, double second, double third, double tenth,
                    double eleventh, double twelvth, double vx)
        {
            Ramc = ramc;
            Tenth = Mc = StaticAstroData.ToAngle360(mc);
            First = Asc = StaticAstroData.ToAngle360(asc);
            Dsc = StaticAstroData.ToAngle360(Asc + 180);
            Ic = StaticAstroData.ToAngle360(Mc + 180);
            First = StaticAstroData.ToAngle360(first);
            Second = StaticAstroData.ToAngle360(second);
            Third = StaticAstroData.ToAngle360(third);
            Tenth = StaticAstroData.ToAngle360(tenth);
            Eleventh = StaticAstroData.ToAngle360(eleventh);
            Twelvth = StaticAstroData.ToAngle360(twelvth);
            Vx = StaticAstroData.ToAngle360(vx);
            Ax = StaticAstroData.ToAngle360(Vx + 180);
        }

        /// <summary>Гороскоп средней врезка между двумя домами</summary>
        /// <param name="h1">Дома одной группы планет</param>
        /// <param name="h2">Дома другой группы</param>
        public Houses(Houses h1, Houses h2)
        {            
            // Each field goes through GetMidpoint. Dsc, Ic and Ax are recomputed from the results
            // rather than averaged, so they stay exactly opposite their angles.
            Ramc = StaticAstroData.GetMidpoint(h1.Ramc, h2.Ramc);
            Mc = StaticAstroData.GetMidpoint(h1.Mc, h2.Mc);
            Asc = StaticAstroData.GetMidpoint(h1.Asc, h2.Asc);
            First = StaticAstroData.GetMidpoint(h1.First, h2.First);
            Second = StaticAstroData.GetMidpoint(h1.Second, h2.Second);
            Third = StaticAstroData.GetMidpoint(h1.Third, h2.Third);
            Tenth = StaticAstroData.GetMidpoint(h1.Tenth, h2.Tenth);
            Eleventh = StaticAstroData.GetMidpoint(h1.Eleventh, h2.Eleventh);
            Twelvth = StaticAstroData.GetMidpoint(h1.Twelvth, h2.Twelvth);
            Vx = StaticAstroData.GetMidpoint(h1.Vx, h2.Vx);
            Ax = StaticAstroData.ToAngle360(Vx + 180);
            Dsc = StaticAstroData.ToAngle360(Asc + 180);
            Ic = StaticAstroData.ToAngle360(Mc + 180);
        }

        /// <summary> Гороскоп части между двумя домами</summary>
        /// <param name="h1">Дома одной группы планет</param>
        /// <param name="h2">Дома другой группы</param>
        /// <param name="part">Часть</param>
        public Houses(Houses h1, Houses h2, double part)
        {
            // part 0 returns h1's values and part 1 returns h2's; 0.5 gives the point halfway
            // along the shorter arc.
            Ramc = GetAngleBetween(h1.Ramc, h2.Ramc, part);
            Mc = GetAngleBetween(h1.Mc, h2.Mc, part);
            Asc = GetAngleBetween(h1.Asc, h2.Asc, part);
            First = GetAngleBetween(h1.First, h2.First, part);
            Second = GetAngleBetween(h1.Second, h2.Second, part);
            Third = GetAngleBetween(h1.Third, h2.Third, part);
            Tenth = GetAngleBetween(h1.Tenth, h2.Tenth, part);
            Eleventh = GetAngleBetween(h1.Eleventh, h2.Eleventh, part);
            Twelvth = GetAngleBetween(h1.Twelvth, h2.Twelvth, part);
            Vx = GetAngleBetween(h1.Vx, h2.Vx, part);
            Ax = StaticAstroData.ToAngle360(Vx + 180);
            Dsc = StaticAstroData.ToAngle360(Asc + 180);
            Ic = StaticAstroData.ToAngle360(Mc + 180);
        }

        /// <summary>
        /// Entries are paired up to the shorter array's length. The result always has 12 slots, and
        /// any slot past that length stays 0.
        /// </summary>
        public static double[] MidleHouses(double [] h1, double[] h2)
        {
            int l = Math.Min(h1.Length, h2.Length);
            var result = new double[12];
            for (int i = 0; i < l; i++)
            {
                result[i] = StaticAstroData.GetMidpoint(h1[i], h2[i]);
            }
            return result;
        }

        public static double GetAngleBetween(double planetAngle1, double planetAngle2, double part)
        {
            // m is the shorter signed arc in [-180, 180]. Example: from 350 to 10, m = -340 + 360
            // = 20; with part 0.5 the result is 360, which wraps to 0.
            double m = planetAngle2 - planetAngle1;
            if (m > 180)
                m -= 360;
            if (m < -180)
                m += 360;
            var result = planetAngle1 + (m * part);
            // For inputs in [0, 360) and part in [0, 1] the result lies in [-180, 540), so a
            // single correction in each direction is enough.
            if (result >= 360)
                result -= 360;
            if (result < 0)
                result += 360;
            return result;
        }
    }
}
