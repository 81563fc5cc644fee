using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>What the tests read from the screens the device prints, and the start on the first sample chart.</summary>
    static class Shown
    {
        /// <summary>The sign glyph names without "Sym", Aries first.</summary>
        public static readonly string[] Signs = { "ari", "tau", "gem", "cnc", "leo", "vir", "lib", "sco", "sgr", "cap", "aqr", "psc" };

        /// <summary>
        /// The app started with the first sample chart (Natal 1: Donald Trump, 1946-06-14 10:54 GMT-4, New York) as chart
        /// type 0: its list screen, then Back.
        /// </summary>
        public static AppProcess Natal(bool tablet = false, string dataDir = null)
        {
            var app = new AppProcess(tablet, dataDir);
            app.Run("tap ibNatal", "back");
            return app;
        }

        /// <summary>The line of the view with that id name.</summary>
        public static string Line(string screen, string id) =>
            screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(id + " ")) ?? "";

        /// <summary>The first line of the screen that contains the text.</summary>
        public static string Row(string screen, string text) =>
            screen.Split('\n').FirstOrDefault(l => l.Contains(text)) ?? "";

        /// <summary>The rows ("N: ...") the screen shows for the list or spinner named so (by id, or by type when it has none).</summary>
        public static List<string> Rows(string screen, string list)
        {
            var lines = screen.Split('\n');
            int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(list + " "));
            var rows = new List<string>();
            if (i < 0)
                return rows;
            int indent = lines[i].Length - lines[i].TrimStart().Length;
            for (int j = i + 1; j < lines.Length && lines[j].Length - lines[j].TrimStart().Length > indent; j++)
                if (Regex.IsMatch(lines[j], @"^\s+\d+:"))
                    rows.Add(lines[j].Trim());
            return rows;
        }

        /// <summary>The first date and time (to the minute) a text shows.</summary>
        public static DateTime Date(string text) => DateTime.ParseExact(Regex.Match(text, @"\d\d/\d\d/\d{4} \d\d:\d\d").Value, "MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);

        /// <summary>Longitude from a sign glyph name and "D°M'" (seconds if shown).</summary>
        public static double Lng(string sign, string dms)
        {
            var m = Regex.Match(dms, @"(\d+)°(\d+)'(?:(\d+)"")?");
            double sec = m.Groups[3].Success ? double.Parse(m.Groups[3].Value) : 0;
            return Array.IndexOf(Signs, sign) * 30 + int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[2].Value) / 60.0 + sec / 3600;
        }
    }
}
