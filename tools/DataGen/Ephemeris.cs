using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DataGen
{
    /// <summary>
    /// EphemeridesDataBase2 (EphemeridesGeo, EphemeridesHelio), LatSpeedNode2 (LatSpeed,
    /// LatSpeedHelio, Nodes) and Stars101 (StarsNames, FixedStars), computed with the Swiss
    /// Ephemeris: one row a day from 1800-01-01 to 2099-12-31 at 0h UT, keyed by the text that
    /// SQLite's datetime() gives, in ascending order; the stars once a month. Longitudes are
    /// tropical, apparent and of date, in degrees; the app shifts them for the other zodiacs.
    /// </summary>
    static class Ephemeris
    {
        static readonly DateTime First = new DateTime(1800, 1, 1);
        static readonly int Days = (int)(new DateTime(2100, 1, 1) - First).TotalDays;

        const int SidTime = -1, Ayanamsa = -2, Eris = -3, Avestan = -10;

        /// <summary>The key column of the daily tables.</summary>
        const string DailyKey = "DateId TEXT PRIMARY KEY";

        /// <summary>
        /// The columns of EphemeridesGeo after DateId with their source: a body number of the
        /// Swiss Ephemeris (0-9 Sun to Pluto, 10 mean node, 11 true node, 12 mean lunar apogee,
        /// 15 Chiron, 16 Pholus, 17-20 Ceres to Vesta, 22 interpolated lunar perigee, 40-47 the
        /// Hamburg bodies, 56 White Moon, 57 Proserpina) or one of the codes above.
        /// </summary>
        static readonly (string Name, int Body)[] Geo =
        {
            ("TimeSid", SidTime), ("DeltaSid", Ayanamsa),
            ("Sun", 0), ("Moon", 1), ("Mercury", 2), ("Venus", 3), ("Mars", 4), ("Jupiter", 5),
            ("Saturn", 6), ("Uranus", 7), ("Neptune", 8), ("Pluto", 9), ("Irida", Eris),
            ("NodeUpTrue", 11), ("NodeUpMidle", 10), ("Lilit", 12),
            ("Kupidon", 40), ("Gades", 41), ("Zevs", 42), ("Kronos", 43), ("Apollon", 44),
            ("Admetos", 45), ("Vulkan", 46), ("Poseidon", 47), ("WhiteMoon", 56), ("Prozerpina", 57),
            ("Priap", 22),
            ("Razi", Avestan), ("Haurang", Avestan - 1), ("Vanand", Avestan - 2), ("Vakshia", Avestan - 3),
            ("Rapitvina", Avestan - 4), ("Druge", Avestan - 5),
            ("Cerera", 17), ("Pallada", 18), ("Junona", 19), ("Vesta", 20), ("Hiron", 15), ("Fall", 16),
            ("Tishtar", Avestan - 6), ("Aza", Avestan - 7),
        };

        /// <summary>Heliocentric longitudes: the planets, Eris and the asteroids.</summary>
        static readonly (string Name, int Body)[] Helio =
        {
            ("Mercury", 2), ("Venus", 3), ("Mars", 4), ("Jupiter", 5), ("Saturn", 6), ("Uranus", 7),
            ("Neptune", 8), ("Pluto", 9), ("Irida", Eris),
            ("Cerera", 17), ("Pallada", 18), ("Junona", 19), ("Vesta", 20), ("Hiron", 15), ("Fall", 16),
        };

        static readonly string[] Planets = { "Sun", "Moon", "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto" };

        /// <summary>
        /// The 100 columns of FixedStars (FixedStars.cs), in order. The star file (sefstars.txt)
        /// is searched by these names, except for those of StarNames: names it lacks or gives to
        /// another star than the traditional one (for those, ",nomenclature").
        /// </summary>
        static readonly string[] Stars =
        {
            "Agena", "Acrux", "Aldebaran", "Altair", "Antares", "Arcturus", "Achernar", "Betelgeuse", "Vega", "Canopus",
            "Capella", "Mimosa", "Pollux", "Procyon", "Regulus", "Rigel", "Sirius", "Spica", "Toliman", "Fomalhaut",
            "Almaak", "Algol", "Alioth", "Alkaid", "Alnilam", "Alphard", "Alphekka", "Alpheratz", "Alhena", "Bellatrix",
            "Gacrux", "Hamal", "Deneb", "DenebKaitos", "Denebola", "Dubhe", "Castor", "Kochab", "Markab", "Menkalinan",
            "Menkar", "Mirak", "Mira", "Mirach", "Mizar", "Polaris", "Rasalhague", "Scheat", "Shedir", "AlNath",
            "Etamin", "Peacock", "KausAustralis", "Alnitak", "Murzim", "Adara", "Nunki", "Shaula", "Sargas", "Mintaka",
            "Acrab", "Algenib", "Algorab", "Alcyone", "Vindemiatrix", "Skat", "Dabih", "DenebAlgedi", "DenebElOkab", "Dschubba",
            "Zosma", "ZubenElgenubi", "ZubenEshamali", "Zaurak", "KausBorealis", "Lesath", "Rasalgethi", "RasElasedAustr", "Unukalhai", "Phact",
            "Phecda", "Scheratan", "Markeb", "Wasat", "AlHecka", "Han", "Propus", "YedPrior", "Acumen", "Sadalmelik",
            "Sabik", "Sadalsuud", "DenebAlgenubi", "Princeps", "Ain", "Acubens", "AsellusAustralis", "AsellusBorealis", "BatenKaitos", "GiediSecunda",
        };

        static readonly (string Id, string Search)[] StarNames =
        {
            ("DenebKaitos", ",beCet"), ("Menkar", ",alCet"), ("DenebElOkab", ",zeAql"),
            ("RasElasedAustr", "Ras Elased Australis"), ("Scheratan", "Sheratan"),
        };

        public static void Write(string dir)
        {
            bool eph = Db.Missing(dir, "EphemeridesDataBase2"), lsn = Db.Missing(dir, "LatSpeedNode2"), stars = Db.Missing(dir, "Stars101");
            if (!eph && !lsn && !stars)
            {
                return;
            }
            var tmp = Swe.Prepare();
            try
            {
                if (eph || lsn)
                {
                    WriteDaily(dir, eph, lsn);
                }
                if (stars)
                {
                    WriteStars(dir);
                }
            }
            finally
            {
                Directory.Delete(tmp, true);
            }
        }

        static double JulianDay(DateTime dt)
        {
            return 2451544.5 + (dt - new DateTime(2000, 1, 1)).TotalDays;
        }

        static string DateId(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>The value as it is stored: a float, with an angle kept below its full turn.</summary>
        static float Store(double value, float turn = 360f)
        {
            var f = (float)value;
            return f >= turn ? f - turn : f;
        }

        /// <summary>
        /// Avestan points, which no ephemeris holds: placeholder mean motions, not taken from any
        /// published ephemeris. Point k (0 Razi, 1 Haurang, 2 Vanand, 3 Vakshia, 4 Rapitvina,
        /// 5 Druge, 6 Tishtar, 7 Aza) stands at 45°·k at J2000.0 and goes once round the zodiac in
        /// 12·(k+1) years: λ = 45·k + 360·(JD − 2451545.0) / (365.25·12·(k+1)).
        /// </summary>
        static double AvestanPoint(int k, double jd)
        {
            var lon = (45.0 * k + 360.0 * (jd - 2451545.0) / (365.25 * 12 * (k + 1))) % 360.0;
            return lon < 0 ? lon + 360.0 : lon;
        }

        /// <summary>Runs body(0..count-1) on one thread per core, each with its own library state.</summary>
        static void Run(int count, Action<int> body)
        {
            int next = -1;
            var threads = Enumerable.Range(0, Environment.ProcessorCount).Select(_ => new Thread(() =>
            {
                Swe.Init();
                int i;
                while ((i = Interlocked.Increment(ref next)) < count)
                {
                    body(i);
                }
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
        }

        static void WriteDaily(string dir, bool eph, bool lsn)
        {
            int ng = Geo.Length, nh = Helio.Length;
            var geo = new float[Days * ng];
            var helio = new float[Days * nh];
            var latSpeed = new float[Days * 20];
            var latSpeedHelio = new float[Days * 16];
            var nodes = new float[Days * 16];
            Run(Days, d =>
            {
                double jd = JulianDay(First.AddDays(d));
                for (int c = 0; c < ng; c++)
                {
                    int body = Geo[c].Body == Eris ? Swe.Eris : Geo[c].Body;
                    double value;
                    if (body == SidTime)
                    {
                        geo[d * ng + c] = Store(Swe.swe_sidtime(jd), 24f);
                        continue;
                    }
                    if (body == Ayanamsa)
                    {
                        value = Swe.Ayanamsa(jd);
                    }
                    else if (body <= Avestan)
                    {
                        value = AvestanPoint(Avestan - body, jd);
                    }
                    else if (body <= 9)
                    {
                        var xx = Swe.Calc(jd, body, Swe.FlgSwieph | Swe.FlgSpeed);
                        latSpeed[d * 20 + 2 * body] = (float)xx[1];
                        latSpeed[d * 20 + 2 * body + 1] = (float)xx[3];
                        value = xx[0];
                    }
                    else
                    {
                        value = Swe.Calc(jd, body, Swe.FlgSwieph)[0];
                    }
                    geo[d * ng + c] = Store(value);
                }
                for (int c = 0; c < nh; c++)
                {
                    int body = Helio[c].Body == Eris ? Swe.Eris : Helio[c].Body;
                    if (body <= 9)
                    {
                        var xx = Swe.Calc(jd, body, Swe.FlgSwieph | Swe.FlgHelctr | Swe.FlgSpeed);
                        latSpeedHelio[d * 16 + 2 * (body - 2)] = (float)xx[1];
                        latSpeedHelio[d * 16 + 2 * (body - 2) + 1] = (float)xx[3];
                        helio[d * nh + c] = Store(xx[0]);
                        var node = Swe.Nodes(jd, body);
                        nodes[d * 16 + 2 * (body - 2)] = Store(node.Up);
                        nodes[d * 16 + 2 * (body - 2) + 1] = Store(node.Down);
                    }
                    else
                    {
                        helio[d * nh + c] = Store(Swe.Calc(jd, body, Swe.FlgSwieph | Swe.FlgHelctr)[0]);
                    }
                }
            });

            var dates = Enumerable.Range(0, Days).Select(d => (object)DateId(First.AddDays(d))).ToArray();
            if (eph)
            {
                using (var db = new Db(dir, "EphemeridesDataBase2"))
                {
                    WriteTable(db, "EphemeridesGeo", DailyKey, dates, Geo.Select(g => g.Name).ToArray(), geo);
                    WriteTable(db, "EphemeridesHelio", DailyKey, dates, Helio.Select(g => g.Name).ToArray(), helio);
                    db.Finish();
                }
            }
            if (lsn)
            {
                using (var db = new Db(dir, "LatSpeedNode2"))
                {
                    WriteTable(db, "LatSpeed", DailyKey, dates, Planets.SelectMany(p => new[] { p + "Lat", p + "Speed" }).ToArray(), latSpeed);
                    WriteTable(db, "LatSpeedHelio", DailyKey, dates, Planets.Skip(2).SelectMany(p => new[] { p + "Lat", p + "Speed" }).ToArray(), latSpeedHelio);
                    WriteTable(db, "Nodes", DailyKey, dates, Planets.Skip(2).SelectMany(p => new[] { p + "Up", p + "Down" }).ToArray(), nodes);
                    db.Finish();
                }
            }
        }

        /// <summary>
        /// One row a key, in the order given: the key column (its definition), then that row's values
        /// of the columns.
        /// </summary>
        static void WriteTable(Db db, string table, string key, object[] keys, string[] columns, float[] values)
        {
            var insert = db.Table(table, columns.Select(c => c + " REAL").Prepend(key).ToArray());
            var row = new object[columns.Length + 1];
            for (int k = 0; k < keys.Length; k++)
            {
                row[0] = keys[k];
                for (int c = 0; c < columns.Length; c++)
                {
                    row[c + 1] = (double)values[k * columns.Length + c];
                }
                Db.Row(insert, row);
            }
        }

        /// <summary>
        /// FixedStars: DateId year*100+month from 180001 to 210001, each star's longitude on the
        /// first of the month at 0h UT. StarsNames: the star's id (the column), its magnitude
        /// rounded into the classes 1 to 4, and the id with its words spaced as the name.
        /// </summary>
        static void WriteStars(string dir)
        {
            int months = 300 * 12 + 1, n = Stars.Length;
            var values = new float[months * n];
            var magnitudes = new double[n];
            var search = Stars.Select(s => StarNames.Where(x => x.Id == s).Select(x => x.Search).FirstOrDefault() ?? s).ToArray();
            Run(months, m =>
            {
                double jd = JulianDay(First.AddMonths(m));
                var name = new StringBuilder(256);
                for (int s = 0; s < n; s++)
                {
                    name.Clear().Append(search[s]);
                    values[m * n + s] = Store(Swe.Star(jd, name));
                    if (m == 0)
                    {
                        magnitudes[s] = Swe.StarMagnitude(name);
                    }
                }
            });

            using (var db = new Db(dir, "Stars101"))
            {
                var insert = db.Table("StarsNames", "IdStar TEXT PRIMARY KEY", "Velich INTEGER", "NameEng TEXT", "NameRus TEXT");
                for (int s = 0; s < n; s++)
                {
                    var name = Regex.Replace(Stars[s], "(?<=[a-z])(?=[A-Z])", " ");
                    Db.Row(insert, Stars[s], Math.Clamp((int)Math.Floor(magnitudes[s] + 0.5), 1, 4), name, name);
                }
                var keys = Enumerable.Range(0, months).Select(m => First.AddMonths(m)).Select(dt => (object)(dt.Year * 100 + dt.Month)).ToArray();
                WriteTable(db, "FixedStars", "DateId INTEGER PRIMARY KEY", keys, Stars, values);
                db.Finish();
            }
        }
    }
}
