using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NodaTime;
using NodaTime.Text;

namespace DataGen
{
    /// <summary>
    /// TzData (TimeZones, TimeZoneValues) from the IANA zones of NodaTime's tzdb, and GeoData
    /// (Countries, Cities) from the zone cities of tzdata's zone1970.tab with its coordinates.
    /// </summary>
    static class Zones
    {
        /// <summary>
        /// The cities that the sample charts of NatalDataContext name by id (two of them are zone
        /// cities too and take these ids), and Greenwich as the highest built-in id: cities above
        /// 99400 are the user's and stay editable. Coordinates in degrees, east and north positive.
        /// </summary>
        static readonly (int Id, string Zone, string Country, string NameEng, string NameRus, double Lat, double Lng)[] Named =
        {
            (20363, "Europe/Kaliningrad", "RU", "Kaliningrad", "Калининград", 54.7104, 20.4522),
            (22128, "Europe/Moscow", "RU", "Saint Petersburg", "Санкт-Петербург", 59.9386, 30.3141),
            (24286, "Europe/Ljubljana", "SI", "Novo Mesto", "Ново-Место", 45.8011, 15.1710),
            (45500, "America/New_York", "US", "New York", "Нью-Йорк", 40.7143, -74.0064),
            (99400, "Europe/London", "GB", "Greenwich", "Гринвич", 51.4779, -0.0015),
        };

        /// <summary>
        /// Country of the cities that the user adds (the Cities constructor gives them CountryId
        /// 199).
        /// </summary>
        const int UserCountry = 199;

        /// <summary>TimeZones ids up to this one are zones with a history in TimeZoneValues.</summary>
        const int LastZoneId = 587;

        public static void Write(string dir)
        {
            bool tz = Db.Missing(dir, "TzData"), geo = Db.Missing(dir, "GeoData");
            if (!tz && !geo)
            {
                return;
            }
            var zoneDir = Environment.GetEnvironmentVariable("TZDIR") ?? "/usr/share/zoneinfo";
            if (!File.Exists(Path.Combine(zoneDir, "zone1970.tab")))
            {
                throw new InvalidOperationException("zone1970.tab not found in " + zoneDir + " (Debian package tzdata)");
            }
            // Every zone of zone.tab (a superset of zone1970.tab: one or more for each country),
            // numbered in name order.
            var zones = ReadTab(zoneDir, "zone.tab").Select(f => f[2]).Distinct().OrderBy(z => z, StringComparer.Ordinal).ToList();
            if (zones.Count > LastZoneId)
            {
                throw new InvalidOperationException("more than " + LastZoneId + " zones");
            }
            if (tz)
            {
                WriteTz(dir, zones);
            }
            if (geo)
            {
                WriteGeo(dir, zoneDir, zones);
            }
        }

        /// <summary>The rows of a tab-separated tzdata table, without comments.</summary>
        static IEnumerable<string[]> ReadTab(string zoneDir, string file)
        {
            return File.ReadLines(Path.Combine(zoneDir, file)).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('\t'));
        }

        /// <summary>
        /// TimeZones: the zones (ids 1 up to 587) and the fixed offsets in use (later ids, named
        /// like "UTC+05:30", which the app parses). TimeZoneValues: for each zone the offset in
        /// force on 1800-01-01 (dated 1700-01-01) and each change until 2100, dated by the local
        /// time at which it starts; GmtValue is the whole offset from UT in hours, daylight
        /// saving included.
        /// </summary>
        static void WriteTz(string dir, List<string> zones)
        {
            var tzdb = DateTimeZoneProviders.Tzdb;
            Instant from = Instant.FromUtc(1800, 1, 1, 0, 0), to = Instant.FromUtc(2100, 1, 1, 0, 0);
            using (var db = new Db(dir, "TzData"))
            {
                var names = db.Table("TimeZones", "IdTimeZone INTEGER PRIMARY KEY", "TimeZoneName TEXT");
                var values = db.Table("TimeZoneValues", "IdValue INTEGER PRIMARY KEY", "TimeZoneId INTEGER", "DateTimeSince TEXT", "GmtValue REAL");
                int idValue = 0;
                for (int i = 0; i < zones.Count; i++)
                {
                    Db.Row(names, i + 1, zones[i]);
                    Offset? last = null;
                    foreach (var interval in tzdb[zones[i]].GetZoneIntervals(from, to))
                    {
                        if (interval.WallOffset == last)
                        {
                            continue;
                        }
                        last = interval.WallOffset;
                        var since = interval.HasStart && interval.Start > from
                            ? interval.IsoLocalStart.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                            : "1700-01-01 00:00:00";
                        Db.Row(values, ++idValue, i + 1, since, interval.WallOffset.Seconds / 3600.0);
                    }
                }
                db.Execute("CREATE INDEX TimeZoneValuesZone ON TimeZoneValues (TimeZoneId, DateTimeSince)");
                // The offsets that the zones use in January and July of 2026.
                var pattern = OffsetPattern.CreateWithInvariantCulture("+HH:mm");
                var offsets = zones.SelectMany(z => new[] { Instant.FromUtc(2026, 1, 1, 0, 0), Instant.FromUtc(2026, 7, 1, 0, 0) }.Select(t => tzdb[z].GetUtcOffset(t)))
                    .Distinct().OrderBy(o => o).ToList();
                for (int i = 0; i < offsets.Count; i++)
                {
                    Db.Row(names, LastZoneId + 1 + i, "UTC" + pattern.Format(offsets[i]));
                }
                db.Finish();
            }
        }

        /// <summary>
        /// Countries: those of the cities, numbered in name order, and 199 for the user's places.
        /// Cities: the principal place of each zone of zone1970.tab (in its first country, the
        /// one that holds it), numbered from 1 in the file's order, and the named cities.
        /// </summary>
        static void WriteGeo(string dir, string zoneDir, List<string> zones)
        {
            var countryNames = ReadTab(zoneDir, "iso3166.tab").ToDictionary(f => f[0], f => f[1]);
            var cities = new List<(int Id, string Zone, string Country, string NameEng, string NameRus, double Lat, double Lng)>();
            int id = 0;
            foreach (var f in ReadTab(zoneDir, "zone1970.tab"))
            {
                var name = f[2].Substring(f[2].LastIndexOf('/') + 1).Replace('_', ' ');
                if (Named.Any(c => c.NameEng == name))
                {
                    continue;
                }
                var (lat, lng) = Coordinates(f[1]);
                cities.Add((++id, f[2], f[0].Split(',')[0], name, name, lat, lng));
            }
            cities.AddRange(Named);
            var countries = cities.Select(c => c.Country).Distinct().OrderBy(c => countryNames[c], StringComparer.Ordinal).ToList();
            if (countries.Count >= UserCountry)
            {
                throw new InvalidOperationException("too many countries");
            }

            using (var db = new Db(dir, "GeoData"))
            {
                var insert = db.Table("Countries", "IdCountry INTEGER PRIMARY KEY", "NameRus TEXT", "NameEng TEXT");
                for (int i = 0; i < countries.Count; i++)
                {
                    Db.Row(insert, i + 1, countryNames[countries[i]], countryNames[countries[i]]);
                }
                Db.Row(insert, UserCountry, "Мои места", "My places");
                insert = db.Table("Cities", "IdCity INTEGER PRIMARY KEY", "CountryId INTEGER", "NameRus TEXT", "NameEng TEXT", "Name TEXT",
                    "Lat REAL", "Lng REAL", "TimeZoneId INTEGER");
                foreach (var c in cities.OrderBy(c => c.Id))
                {
                    Db.Row(insert, c.Id, countries.IndexOf(c.Country) + 1, c.NameRus, c.NameEng, c.NameEng,
                        (double)(float)c.Lat, (double)(float)c.Lng, zones.IndexOf(c.Zone) + 1);
                }
                db.Finish();
            }
        }

        /// <summary>Degrees of an ISO 6709 pair, ±DDMM±DDDMM or ±DDMMSS±DDDMMSS.</summary>
        static (double Lat, double Lng) Coordinates(string iso)
        {
            int split = iso.IndexOfAny(new[] { '+', '-' }, 1);
            return (Degrees(iso.Substring(0, split), 2), Degrees(iso.Substring(split), 3));
        }

        static double Degrees(string s, int degreeDigits)
        {
            double value = 0, unit = 1;
            for (int i = 1; i < s.Length; i += i == 1 ? degreeDigits : 2)
            {
                value += int.Parse(s.Substring(i, i == 1 ? degreeDigits : 2), CultureInfo.InvariantCulture) / unit;
                unit *= 60;
            }
            return s[0] == '-' ? -value : value;
        }
    }
}
