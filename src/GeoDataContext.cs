/*
 * Loads place and time-zone reference data from three SQLite files in the personal folder: cities
 * and countries from GeoData, zone tables from TzData, and user-added cities from NatalData.
 * Cities from GeoData and NatalData are merged into one in-memory list. The NatalData part is also
 * kept separately so it can be written or reloaded. Offset lookups fall back to
 * StaticAstroData.GetGmtLocal when nothing usable is found.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SQLite;
using System.IO;

namespace AstrologicalChartsPro {
    public class GeoDataContext : IDisposable {
        SQLiteConnection geoCon;
        SQLiteConnection natalCon;
        SQLiteConnection tzCon;
        public List<Cities> ListCities { get { return cities; } }
        List<Cities> cities;
        /// <summary>
        /// Cities read from NatalData; each is also in cities, which lets InitNatal remove exactly
        /// these before reloading.
        /// </summary>
        List<Cities> towns;
        public List<Countries> ListCountries { get { return countries; } }
        List<Countries> countries;
        public List<TimeZones> ListTimeZones { get { return timeZones; } }
        List<TimeZones> timeZones;
        string dbPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        string queryCountry;
        string queryCity;
        public GeoDataContext() {
            if (NamedInstance.IsRus) {
                queryCity = "SELECT IdCity, CountryId, NameRus as Name, Lat, Lng, TimeZoneId FROM Cities";
                queryCountry = "SELECT IdCountry, NameRus as Name FROM Countries";
            } else {
                queryCity = "SELECT IdCity, CountryId, NameEng as Name, Lat, Lng, TimeZoneId FROM Cities";
                queryCountry = "SELECT IdCountry, NameEng as Name FROM Countries";
            }
            // In sqlite-net the second argument selects tick storage for DateTime; TzData uses
            // false, so its dates are text, as the datetime(?) comparisons below expect.
            geoCon = new SQLiteConnection(Path.Combine(dbPath, "GeoData"), true);
            tzCon = new SQLiteConnection(Path.Combine(dbPath, "TzData"), false);
            natalCon = new SQLiteConnection(Path.Combine(dbPath, "NatalData"), true);
            // Must run before GetCities so the NatalData query does not fail on a new file.
            natalCon.CreateTable<Cities>(CreateFlags.None);
            cities = GetCities();
            countries = GetCountries().OrderBy(o => o.Name).ToList();
            timeZones = GetTimeZones();
        }
        private List<Countries> GetCountries() {
            return geoCon.Query<Countries>(queryCountry);
        }
        public IEnumerable<Cities> GetCities(int idCountry) {
            // Id 200 returns every city whose CountryId is above 200 rather than an exact match.
            if (idCountry == 200) {
                return cities.Where(c => c.CountryId > 200).OrderBy(o => o.Name);
            } else {
                return cities.Where(c => c.CountryId == idCountry).OrderBy(o => o.Name);
            }
        }
        /// <summary>
        /// Работа с городами
        /// </summary>
        private List<Cities> GetCities() {
            var lstTemp = geoCon.Query<Cities>(queryCity);
            towns = natalCon.Query<Cities>(queryCity);
            if (towns.Any()) {
                lstTemp.AddRange(towns);
            }
            return lstTemp;
        }
        public void InsertCity(Cities city) {
            // The new id is one above the largest id from both sources, e.g. max 99450 gives
            // 99451; an empty list makes Max throw.
            int max = cities.Max(c => c.IdCity);
            city.IdCity = max + 1;
            natalCon.Insert(city);
            cities.Add(city);
            towns.Add(city);
        }
        public void UpdateCity(Cities city) {
            // Only ids above 99400 are written: one found among towns goes to NatalData, any other
            // to GeoData.
            if (city.IdCity > 99400) {
                if (towns.Any(c => c.IdCity == city.IdCity)) {
                    natalCon.Update(city);
                } else {
                    geoCon.Update(city);
                }
            }
        }
        /// <summary>
        /// Часовые пояса
        /// </summary>
        private List<TimeZones> GetTimeZones() {
            var lstTemp = tzCon.Query<TimeZones>("SELECT IdTimeZone, TimeZoneName FROM TimeZones ORDER BY TimeZoneName");
            string lt = NamedInstance.IsRus ? "Текущая" : "Local";
            // Appended after the sorted rows, so it is always last; id 0 is the value
            // GetTimeZoneGmt and GetTimeZonesList treat as local.
            lstTemp.Add(new TimeZones { IdTimeZone = 0, TimeZoneName = lt });
            return lstTemp;
        }
        public double GetTimeZoneGmt(int id, DateTime dt) {
            if (id > 587) {
                var tz = tzCon.Query<TimeZones>("SELECT IdTimeZone, TimeZoneName FROM TimeZones WHERE IdTimeZone=?", id).FirstOrDefault();
                if (tz != null) {
                    try {
                        // Drops the first three characters and splits at ':'. A remainder of
                        // "+05:30" gives 5 + 30/60 = 5.5, and "-03:30" gives -3 - 0.5 = -3.5. Null
                        // or short names and non-numeric parts throw and fall back to the local
                        // offset.
                        string[] s = tz.TimeZoneName.Substring(3).Split(':');
                        if (s.Length > 0) {
                            int hh = Convert.ToInt32(s[0]);
                            if (s.Length > 1) {
                                int mm = Convert.ToInt32(s[1]);
                                if (hh > 0) {
                                    return hh + mm / 60D;
                                } else {
                                    return hh - mm / 60D;
                                }
                            } else {
                                return hh;
                            }
                        } else return StaticAstroData.GetGmtLocal(dt);
                    } catch {
                        return StaticAstroData.GetGmtLocal(dt);
                    }
                } else {
                    return StaticAstroData.GetGmtLocal(dt);
                }
            } else {
                if (id == 0) {
                    return StaticAstroData.GetGmtLocal(dt);
                }
                // Ascending order plus LastOrDefault picks the latest change before dt: with a row
                // at offset 3 and a later one at offset 4, a dt between them yields 3.
                var tzv = tzCon.Query<TimeZoneValues>("SELECT IdValue, TimeZoneId, DateTimeSince, GmtValue FROM TimeZoneValues WHERE TimeZoneId=? AND DateTimeSince<datetime(?) ORDER BY DateTimeSince", id, StaticAstroData.ToDateTimeSqlite(dt)).LastOrDefault();
                if (tzv != null) {
                    return tzv.GmtValue;
                }
                return StaticAstroData.GetGmtLocal(dt);
            }
        }
        /// <summary>
        /// Returns null for id 0 and one entry at dt1 with StaticAstroData.CurrentGmt for ids above
        /// 587. Otherwise it returns the offset in force at dt1 followed by each change in [dt1,
        /// dt2).
        /// </summary>
        public List<TimeZoneValues> GetTimeZonesList(int id, DateTime dt1, DateTime dt2) {
            if (id == 0) {
                return null;
            }
            var list = new List<TimeZoneValues>();
            if (id > 587) {
                list.Add(new TimeZoneValues { DateTimeSince = dt1, GmtValue = (float)StaticAstroData.CurrentGmt });
            } else {
                var tzv1 = tzCon.Query<TimeZoneValues>("SELECT IdValue, TimeZoneId, DateTimeSince, GmtValue FROM TimeZoneValues WHERE TimeZoneId=? AND DateTimeSince<datetime(?) ORDER BY DateTimeSince", id, StaticAstroData.ToDateTimeSqlite(dt1)).LastOrDefault();
                if (tzv1 != null) {
                    list.Add(tzv1);
                }
                list.AddRange(tzCon.Query<TimeZoneValues>("SELECT IdValue, TimeZoneId, DateTimeSince, GmtValue FROM TimeZoneValues WHERE TimeZoneId=? AND DateTimeSince>=datetime(?) AND DateTimeSince<datetime(?)", id, StaticAstroData.ToDateTimeSqlite(dt1), StaticAstroData.ToDateTimeSqlite(dt2)));
            }
            return list;
        }
        public void Dispose() {
            geoCon.Dispose();
            tzCon.Dispose();
            natalCon.Dispose();
        }
        public void DisposeNatal() {
            natalCon.Close();
            natalCon.Dispose();
        }

        /// <summary>
        /// Call after DisposeNatal; the old NatalData cities are removed by reference before the
        /// reload so the merged list holds no duplicates.
        /// </summary>
        public void InitNatal() {
            natalCon = new SQLiteConnection(Path.Combine(dbPath, "NatalData"), true);
            if (towns.Any()) {
                foreach (var item in towns) {
                    cities.Remove(item);
                }
            }
            towns = natalCon.Query<Cities>(queryCity);
            if (towns.Any()) {
                cities.AddRange(towns);
            }
        }
    }
}
