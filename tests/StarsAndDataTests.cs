/*
 * Starts each test from the first sample chart through Natal and reads every body's sign,
 * longitude and house from the main list. It then opens the fixed-star, astronomical-data, balance
 * and midpoint screens, mostly by options-menu id, and checks their figures against values worked
 * out from that list. Deg, Arc and Lng turn printed degree text into numbers and measure angles
 * around the circle. MainBodies and Groups parse the two screen layouts, and the element, quality
 * and numeral tables turn a sign or house index into its group. Each test ends its processes with
 * a using block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsPro.Tests.Shown;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>
    /// Fixed stars, astronomical data, element and quality balance, midpoints, run on the
    /// device from the app's start on the first sample chart (1946-06-14 10:54 GMT-4, New York).
    /// </summary>
    public class StarsAndDataTests
    {
        /// <summary>
        /// Ordered so that a sign index modulo 4 gives the element: Aries (0) and Leo (4) are Fire,
        /// Taurus (1) is Earth, Gemini (2) is Air and Cancer (3) is Water.
        /// </summary>
        static readonly string[] Elements = { "Fire", "Earth", "Air", "Water" };
        /// <summary>
        /// Ordered so that an index modulo 3 gives the quality: Aries is Cardinal, Taurus Fixed and
        /// Gemini Mutable.
        /// </summary>
        static readonly string[] Qualities = { "Cardinal", "Fixed", "Mutable" };
        /// <summary>
        /// House numerals, first house first, so that a house's position in this table can use the
        /// same modulo rules as a sign.
        /// </summary>
        static readonly string[] Romans = { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII" };

        static double Deg(string dms)
        {
            // Seconds are required. When the text has none, the groups stay empty and int.Parse
            // throws a FormatException.
            var m = Regex.Match(dms, @"([+-]?)(\d+)°(\d+)'(\d+)""");
            double v = int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[3].Value) / 60.0 + int.Parse(m.Groups[4].Value) / 3600.0;
            // Only the sign applies to the whole value. For example, "-0°57'10"" gives -(0 + 57/60
            // + 10/3600) = -0.9528.
            return m.Groups[1].Value == "-" ? -v : v;
        }

        /// <summary>
        /// The angle between two longitudes on the shorter side, from 0 to 180. The +540 keeps C#'s
        /// remainder non-negative. For a = 10 and b = 350, -340 + 540 = 200, 200 - 180 = 20, so the
        /// result is 20.
        /// </summary>
        static double Arc(double a, double b) => Math.Abs(((a - b) % 360 + 540) % 360 - 180);

        /// <summary>Each body of the main screen's list: its sign, longitude and house.</summary>
        static Dictionary<string, (string Sign, double Lng, string House)> MainBodies(string screen)
        {
            // Reads each main-list row as house numeral, sign glyph, body and D°M', keyed by body
            // name. Gemini 22°55' becomes 60 + 22 + 55/60 = 82.917. A repeated body name would
            // make ToDictionary throw.
            return Regex.Matches(screen, @"\d+: ""([IVX]+)"" \| image (\w{3})Sym \| image (\w+) \| ""(\d+°\d+')""")
                .ToDictionary(m => m.Groups[3].Value, m => (m.Groups[2].Value, Lng(m.Groups[2].Value, m.Groups[4].Value), m.Groups[1].Value));
        }

        /// <summary>The bodies of each group of one section of the balance screen.</summary>
        static Dictionary<string, List<string>> Groups(string section)
        {
            var groups = new Dictionary<string, List<string>>();
            List<string> current = null;
            foreach (var line in section.Split('\n'))
            {
                // Each groupName line starts a new list. Images before the first group are
                // skipped, and a repeated group name replaces its earlier list.
                var name = Regex.Match(line, @"groupName TextView ""(\w+)""");
                var body = Regex.Match(line, @"ImageView image (\w+)");
                if (name.Success)
                    groups[name.Groups[1].Value] = current = new List<string>();
                else if (body.Success && current != null)
                    current.Add(body.Groups[1].Value);
            }
            return groups;
        }

        [Fact]
        public void FixedStarsShowPositionsOfTheChartDateAndTheirConjunctions()
        {
            using (var app = Natal())
            {
                // The Sun's longitude from the main list is the reference for the Capella orb.
                var sun = MainBodies(app.Screen())["Sun"].Lng;
                app.Run("tap btnMenu", "menu AFixedStars");
                string list = app.Run("tab 1", "screen");
                Assert.Contains("1 \"06/14/1946 10:54 GMT-4:00\" *", list);
                // Regulus: 149.83° at J2000, moving 50.29" a year with precession.
                var regulus = Regex.Match(list, @"image (\w{3})Sym \| ""Regulus¹"" \| ""([^|\n]+)""");
                // 50.29" is 0.01397° a year, and 1946.45 - 2000 = -53.55 years, giving 149.83 -
                // 0.748 = 149.08°, which is Leo 29°05'.
                Assert.Equal(149.83 + 50.29 / 3600 * (1946.45 - 2000), Lng(regulus.Groups[1].Value, regulus.Groups[2].Value), 0.05);
                var capella = Regex.Match(list, @"image (\w{3})Sym \| ""Capella¹"" \| ""([^|\n]+)""");
                double orb = Arc(sun, Lng(capella.Groups[1].Value, capella.Groups[2].Value));

                string aspects = app.Run("tab 0", "screen");
                // Keeps the row number for the pick below, and the orb after the applying or
                // separating mark.
                var row = Regex.Match(aspects, @"(\d+): image asp0_3 \| image Sun \| ""[<>](\d+°\d+')"" \| ""Capella¹""");
                Assert.True(row.Success, aspects);
                // The main list shows whole minutes.
                Assert.Equal(orb, Lng("ari", row.Groups[2].Value), 0.034);
                Assert.True(orb <= 2);
                // Picking the aspect row must open its interpretation.
                app.Run("pick ListView " + row.Groups[1].Value);
                string interp = app.Screen();
                Assert.StartsWith("InterpretationsActivity", interp);
                Assert.Contains("\"Conjunction Capella - Sun\"", interp);
            }
        }

        [Fact]
        public void AstronomicalDataGivesLongitudeSpeedPercentAndNodesOfTheChart()
        {
            using (var app = Natal())
            {
                var main = app.Screen();
                var bodies = MainBodies(main);
                // The north node's place on the main list, to be compared with the nodes tab.
                var node = Regex.Match(main, @"image (\w{3})Sym \| image Node_Up \| ""(\d+°\d+')""");
                app.Run("menu 14");
                string data = app.Screen();
                Assert.StartsWith("AstronomicalDataTabActivity", data);
                // avg | lat | body | sign | longitude | speed | percent
                var sunRow = Regex.Match(data, @"""([^|\n]+)"" \| ""[^|\n]+"" \| image Sun \| ""[^|\n]+"" \| ""([^|\n]+)"" \| image (\w{3})Sym \| ""([^|\n]+)"" \| ""([-\d.]+)%""");
                Assert.True(sunRow.Success, data);
                Assert.Equal(bodies["Sun"].Lng, Deg(sunRow.Groups[2].Value), 0.02);
                double avg = Deg(sunRow.Groups[1].Value), speed = Deg(sunRow.Groups[4].Value);
                // The Sun moves 0.955° a day in mid-June.
                Assert.Equal(0.955, speed, 0.002);
                // The percent is the speed as a share of the average. With an average of 0.9856° a
                // day, 0.955° would print about 96.9%.
                Assert.Equal(100 * speed / avg, double.Parse(sunRow.Groups[5].Value, CultureInfo.InvariantCulture), 0.05);

                string nodes = app.Run("tab 1", "screen");
                // north node | its sign | body | ... | south node
                var moon = Regex.Match(nodes, @"""([^|\n]+)"" \| image \w+ \| image Moon \|.* \| ""([^|\n]+)""\r?\n");
                Assert.True(moon.Success, nodes);
                Assert.Equal(Lng(node.Groups[1].Value, node.Groups[2].Value), Deg(moon.Groups[1].Value), 0.02);
                // The two nodes must lie exactly opposite each other, within 0.02°.
                Assert.Equal(180, Arc(Deg(moon.Groups[1].Value), Deg(moon.Groups[2].Value)), 0.02);
            }
        }

        [Fact]
        public void BalanceGroupsEachBodyByTheElementAndQualityOfItsSignAndHouse()
        {
            using (var app = Natal())
            {
                // The node and Lilith are not counted in the balance, which leaves ten bodies.
                var bodies = MainBodies(app.Screen()).Where(b => b.Key != "Node_Up" && b.Key != "Lilith").ToList();
                app.Run("menu 15");
                string screen = app.Screen();
                Assert.StartsWith("ElementQualiryActivity \"Elements and qualities\"", screen);
                // The sign groups come before "houseGroups" and the house groups after it. When
                // that marker is missing, IndexOf returns -1 and Substring throws.
                int split = screen.IndexOf("houseGroups");
                var bySign = Groups(screen.Substring(0, split));
                var byHouse = Groups(screen.Substring(split));
                Assert.Equal(10, bodies.Count);
                foreach (var b in bodies)
                {
                    int sign = Array.IndexOf(Signs, b.Value.Sign), house = Array.IndexOf(Romans, b.Value.House);
                    Assert.Contains(b.Key, bySign[Elements[sign % 4]]);
                    Assert.Contains(b.Key, bySign[Qualities[sign % 3]]);
                    Assert.Contains(b.Key, byHouse[Elements[house % 4]]);
                    Assert.Contains(b.Key, byHouse[Qualities[house % 3]]);
                }
                // Every body is counted in exactly one element by sign and exactly one quality by
                // house.
                Assert.Equal(10, Elements.Sum(e => bySign[e].Count));
                Assert.Equal(10, Qualities.Sum(q => byHouse[q].Count));
            }
        }

        [Fact]
        public void MidpointsAreHalfwayOnTheShorterArcAndListTheBodiesOnThem()
        {
            using (var app = Natal())
            {
                var bodies = MainBodies(app.Screen());
                app.Run("menu 16");
                string screen = app.Screen();
                Assert.StartsWith("MidpointsActivity", screen);
                // 10 bodies: 45 pairs and 10 x 12 body/cusp midpoints.
                Assert.Contains("listView_main ListView 165 rows", screen);
                var sunMoon = Regex.Match(screen, @"image Sun \| image Moon \| image (\w{3})Sym \| ""(\d+°\d+')""");
                double a = bodies["Sun"].Lng, b = bodies["Moon"].Lng;
                // Takes the midpoint on the shorter arc. For Sun 82.93° and Moon 261.20°, the
                // difference is 178.27°, so the result is 172.065°, Virgo 22°04'. For 350° and
                // 10°, the sum plus 360 halves to 360, and modulo 360 that gives 0°.
                double mid = Math.Abs(a - b) > 180 ? (a + b + 360) / 2 % 360 : (a + b) / 2;
                Assert.Equal(mid, Lng(sunMoon.Groups[1].Value, sunMoon.Groups[2].Value), 0.034);

                // Bodies on midpoints: Neptune stands on the Jupiter/II midpoint.
                string table = app.Run("tab 1", "screen");
                // A row naming Neptune on the midpoint of Jupiter and the second cusp. The
                // captured position must lie within 1.5° of Neptune's longitude.
                var neptune = Regex.Match(table, @"\d+: image Neptune \| image (\w{3})Sym \| image Jupiter \| image (\w{3})Sym \| ""(\d+°\d+')"" \| ""II""");
                Assert.True(neptune.Success, table);
                Assert.True(Arc(bodies["Neptune"].Lng, Lng(neptune.Groups[2].Value, neptune.Groups[3].Value)) < 1.5);
            }
        }

        [Fact]
        public void StarOrbsAndMagnitudeClassAreSavedButAnOrbOverTenIsNot()
        {
            using (var first = Natal())
            {
                // Chooses star class 5, magnitude 3.5 and orb 12, then adds the star at row 24 of
                // the spinner to the chosen stars.
                first.Run("menu 13", "tab 2", "check radioButton5", "type editTextStars 3.5", "type editTextFom 12");
                first.Run("tap spinnerStars", "item 24", "button positive");
                string list = first.Run("tab 1", "screen");
                // Class 5: only the chosen stars (Algol, Sirius, Toliman by default, and Altair).
                Assert.Contains("ListView 4 rows", list);
                Assert.Contains("\"Altair¹\"", list);

                // Reopening the screen shows the magnitude kept, while the orb field reads 2 and
                // not the 12 typed.
                string magn = first.Run("back", "menu 13", "tab 2", "screen");
                Assert.Contains("editTextStars EditText \"3.5\"", magn);
                Assert.Contains("editTextFom EditText \"2\"", magn);
            }
        }

        [Fact]
        public void AllAspectsAddOtherAspectsThatOpenNoInterpretation()
        {
            using (var first = Natal())
            {
                // Counts the rows of the default list before the box is checked.
                int conj = int.Parse(Regex.Match(first.Run("menu 13", "screen"), @"ListView (\d+) rows").Groups[1].Value);
                string all = first.Run("check CheckBox", "screen");
                var trine = Regex.Match(all, @"(\d+): image asp120_3");
                Assert.True(trine.Success, all);
                // Checking the box must lengthen the list, and picking a trine row must keep the
                // fixed-star screen open.
                Assert.True(int.Parse(Regex.Match(all, @"ListView (\d+) rows").Groups[1].Value) > conj);
                first.Run("pick ListView " + trine.Groups[1].Value);
                Assert.StartsWith("FixedStarsActivity", first.Screen());
            }
        }

        [Fact]
        public void HelioChartsLoseTheStarsAspectsTab()
        {
            using (var app = Natal())
            {
                // The heliocentric setting must leave only the date tab and the Magnitude tab.
                app.Run("tap ibPopupMenu", "menu NatalSetting", "check radioButtonHelio", "back", "menu 13");
                string stars = app.Screen();
                Assert.Contains("tabs: 0 \"06/14/1946 10:54 GMT-4:00\" *, 1 \"Magnitude\"", stars);
            }
        }

        [Fact]
        public void HelioChartShowsEarthOppositeTheSunInDataAndBalanceWithoutTheSun()
        {
            using (var app = Natal())
            {
                var sun = MainBodies(app.Screen())["Sun"];
                app.Run("tap ibPopupMenu", "menu NatalSetting", "check radioButtonHelio", "back", "menu 14");
                string data = app.Screen();
                Assert.StartsWith("AstronomicalDataActivity", data);
                // A heliocentric chart lists nine bodies, with the Earth and without the Sun.
                Assert.Contains("astroList ListView 9 rows", data);
                var earth = Regex.Match(data, @"image Earth \| ""(\d+°\d+')"" \| ""[^|\n]+"" \| image (\w{3})Sym");
                // The captures come in the order position, then sign, so they are swapped for Lng.
                // The Earth must lie 180° from the geocentric Sun.
                Assert.Equal(180, Arc(sun.Lng, Lng(earth.Groups[2].Value, earth.Groups[1].Value)), 0.02);
                Assert.DoesNotContain("image Sun ", data);

                app.Run("back", "menu 15");
                string balance = app.Screen();
                var bySign = Groups(balance.Substring(0, balance.IndexOf("houseGroups")));
                // The Earth's sign decides its element group, and the Sun and Moon must appear in
                // no sign group.
                Assert.Contains("Earth", bySign[Elements[Array.IndexOf(Signs, earth.Groups[2].Value) % 4]]);
                Assert.DoesNotContain("Sun", bySign.Values.SelectMany(v => v));
                Assert.DoesNotContain("Moon", bySign.Values.SelectMany(v => v));
            }
        }

        [Fact]
        public void TwoChartsGiveDataTabsForBothAndTabletMidpointsTakeFourColumns()
        {
            using (var app = Natal())
            {
                // Chart type 1 gives two charts, and the data screen shows a tab for each chart's
                // moment.
                app.Run("tap ibChartSelect", "pick lw 1", "menu home", "menu 14");
                string data = app.Screen();
                Assert.Contains("tabs: 0 \"Gmt=06/14/1946 14:54:00\" *, 1 \"Gmt=06/14/1946 14:54:00\", 2 \"Gmt=", data);
                Assert.Contains("image Sun2", app.Run("tab 2", "screen"));
            }
            // A second, tablet process: its midpoint screen has four lists. The first and main
            // lists hold all 165 rows, and the patterns for the other two rule out a count of
            // zero.
            using (var tablet = Natal(tablet: true))
            {
                tablet.Run("menu 16");
                string screen = tablet.Screen();
                Assert.StartsWith("MidpointsTabletActivity", screen);
                Assert.Contains("listView_01 ListView 165 rows", screen);
                Assert.Contains("listView_main ListView 165 rows", screen);
                Assert.Matches(@"listView_02 ListView [1-9]\d* rows", screen);
                Assert.Matches(@"listView_03 ListView [1-9]\d* rows", screen);
            }
        }
    }
}
