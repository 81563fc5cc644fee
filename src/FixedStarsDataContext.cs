/*
 * Opens the star database and computes star positions for a given moment. The constructor opens
 * the "Stars101" SQLite file in the personal folder and loads the StarsNames rows once. SetStars
 * finds the FixedStars rows for the moment's month and the next month, blends each star's two
 * columns, and writes the result into that star's Value. When ZodTypes is above 0, every value is
 * also shifted back by DeltaSid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.IO;

namespace AstrologicalChartsPro
{
    public class FixedStarsDataContext
    {
        SQLiteConnection starsCon;
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        public FixedStarsDataContext()
        {

            starsCon = new SQLiteConnection(Path.Combine(dbPath, "Stars101"), true);
            ListStars = starsCon.Query<StarsNames>("SELECT * FROM StarsNames");

        }
        public List<StarsNames> ListStars { get; private set; }

        public void SetStars(AstroDataContext adc, DateTime datetime, double gmt = 0)
        {

            DateTime datet = datetime;
            // Converts local time to UT by subtracting the offset; with gmt 0 the time is used as
            // given.
            if (gmt != 0)
            {
                datet = datetime.AddHours(-gmt);
            }
            int data = datet.Year * 100 + datet.Month;
            // December rolls over: Y*100+12 is followed by (Y+1)*100+1.
            int data1 = datet.Month == 12 ? (datet.Year + 1) * 100 + 1 : datet.Year * 100 + (datet.Month + 1);
            var fix = starsCon.Query<FixedStars>("SELECT * FROM FixedStars WHERE DateId=?", data).FirstOrDefault();
            var fix1 = starsCon.Query<FixedStars>("SELECT * FROM FixedStars WHERE DateId=?", data1).FirstOrDefault();
            // If either month row is missing, every Value keeps whatever it held before.
            if (fix != null && fix1 != null)
            {
                // Fraction of the month that has passed; for day 16 of a 30-day month it is (15 +
                // time value) / 30.
                float timeBetw = (datet.Day - 1 + StaticAstroData.ToTimeNum(datet.TimeOfDay)) / DateTime.DaysInMonth(datet.Year, datet.Month);

                foreach (var star in ListStars)
                {
                    float planetAngle = GetAngleBetween((float)star.Property.GetValue(fix), (float)star.Property.GetValue(fix1), timeBetw);
                    star.Value = planetAngle;
                }
                if (AstroDataContext.ZodTypes > 0 && StaticAstroData.Eph != null)
                {
                    foreach (var star in ListStars)
                    {
                        // Subtracted once and wrapped only below 0; for example 2 − 24 gives 338.
                        star.Value = star.Value - StaticAstroData.Eph.DeltaSid;
                        if (star.Value < 0) { star.Value += 360; }
                    }
                }
            }
        }


        /// <summary>
        /// Возвращает угол между двумя градусами от 0 до 360 т.е. всегда прямой угол, part — от 0 до 1
        /// </summary>
        private float GetAngleBetween(float planetAngle1, float planetAngle2, float part)
        {
            // Takes the shorter way round the circle: from 359 to 1, dif is 2 rather than −358. At
            // part 0.5 the result is 360, which wraps to 0.
            float dif = planetAngle2 - planetAngle1;
            if (dif > 180) dif -= 360;
            if (dif < -180) dif += 360;

            float result = planetAngle1 + dif * part;
            if (result >= 360) result -= 360;
            if (result < 0) result += 360;
            return result;
        }


    }
}
