using System;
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

        /// <summary>Longitude from a sign glyph name and "D°M'" (seconds if shown).</summary>
        public static double Lng(string sign, string dms)
        {
            var m = Regex.Match(dms, @"(\d+)°(\d+)'(?:(\d+)"")?");
            double sec = m.Groups[3].Success ? double.Parse(m.Groups[3].Value) : 0;
            return Array.IndexOf(Signs, sign) * 30 + int.Parse(m.Groups[1].Value) + int.Parse(m.Groups[2].Value) / 60.0 + sec / 3600;
        }
    }
}
