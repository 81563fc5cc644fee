/*
 * SQLite-mapped row types: one holds a time zone's id and name, the other holds a GMT offset with
 * the zone id it belongs to and the date it starts from.
 */
using SQLite;
using System;

namespace AstrologicalChartsPro
{
    public class TimeZones
    {
        [PrimaryKey]
        public int IdTimeZone { get; set; }
        public string TimeZoneName { get; set; }

        /// <summary>
        /// Returns only the name, so anything that formats the object as text shows the zone name.
        /// </summary>
        public override string ToString()
        {
            return TimeZoneName;
        }
    }

    public class TimeZoneValues
    {
        [PrimaryKey]
        public int IdValue { get; set; }
        public int TimeZoneId { get; set; }
        public DateTime DateTimeSince { get; set; }
        public float GmtValue { get; set; }
    }
}
