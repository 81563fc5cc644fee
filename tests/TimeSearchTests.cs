/*
 * Drives the app's time-search screens as a scripted process and ties each list back to the chart.
 * A row picked from a list becomes the chart's date, the positions at that date are read from
 * lvRadixInfo, and they are compared with the row. Count, Minutes, ChartDate and Sign parse the
 * screen dumps with regular expressions, and Chaldean gives the order used to check planetary
 * hours and firdaria. The reminder tests set alarms through dialogs and read them back with the
 * alarms and fire commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static AstrologicalChartsPro.Tests.Shown;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>The screens that search the ephemeris in time: prediction, Moon cycles, ingresses, horary,
    /// planetary hours, stations, firdaria and the reminders set from them.</summary>
    public class TimeSearchTests
    {
        /// <summary>
        /// Each step moves to the next index modulo 7, so Saturn follows the Moon.
        /// </summary>
        static readonly string[] Chaldean = { "Saturn", "Jupiter", "Mars", "Sun", "Venus", "Mercury", "Moon" };

        /// <summary>
        /// Named lists dump as "name ListView N rows". Passing "ListView" adds no prefix, so the
        /// first count line of any list is matched. Parse throws if no such line is present.
        /// </summary>
        static int Count(string screen, string list) => int.Parse(Regex.Match(screen, (list == "ListView" ? "" : list + " ") + @"ListView (\d+) rows").Groups[1].Value);

        /// <summary>Minutes of arc of a row's first degree text "D°M'".</summary>
        static int Minutes(string row)
        {
            // Only the first quoted degree text in the row counts.
            var m = Regex.Match(row, "\"(\\d+)°(\\d+)'\"");
            // Example: "14°11'" gives 14 × 60 + 11 = 851 minutes.
            return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
        }

        /// <summary>
        /// Chart 1 is the main chart's name line and chart 2 the second chart's. The match runs up
        /// to the closing quote and is passed to Date.
        /// </summary>
        static DateTime ChartDate(string screen, int chart = 1) => Date(Regex.Match(screen, "tvNameDate" + chart + " TextView \"[^\"]+").Value);

        /// <summary>
        /// Takes the three letters before Sym from the first sign icon in the row.
        /// </summary>
        static string Sign(string row) => Regex.Match(row, @"image (\w{3})Sym\b").Groups[1].Value;

        /// <summary>
        /// Searches for the transiting Sun conjunct the natal Sun and puts the first hit on the
        /// chart. The two Sun degrees must agree, the date must fall by the birthday, and the
        /// interpretation must name the pair.
        /// </summary>
        [Fact]
        public void PredictionGoesToTheDateOfTheTransitSunOnTheNatalSun()
        {
            using (var app = new AppProcess())
            {
                // Chart list row 1 is chosen and made the home chart before the prediction opens.
                app.Run("tap ibChartSelect", "pick lw 1", "menu home");
                // Row 1 is picked in each spinner: transit planet, natal planet and aspect. The
                // first hit must be a conjunction, asp0, of Sun with Sun2.
                string list = app.Run("tap btnMenu", "menu APrediction", "pick spTransitPlanet 1", "pick spNatalPlanet 1", "pick spAspect 1", "screen");
                Assert.Matches("0: image asp0_3 \\| \"[0-9/]+ [0-9:]+\" \\| image Sun \\| image Sun2", Rows(list, "progressDatesList")[0]);
                // menu 3 puts the row's moment on the chart, which then shows two charts.
                string main = app.Run("pick progressDatesList 0", "menu 3", "screen");
                // The transit moment of the row: the transiting Sun stands on the natal Sun.
                string sun = Rows(main, "lvRadixInfo")[0];
                // The first two degree texts in the Sun's row are the transiting and the natal
                // position.
                var degrees = Regex.Matches(sun, "\"\\d+°\\d+'\"").Select(m => m.Value).ToList();
                Assert.Equal(degrees[0], degrees[1]);
                Assert.Contains("image gemSym | image gemSym | image Sun | image Sun2", sun);
                // The natal Sun (14 June 1946) comes back each year about the birthday.
                DateTime back = ChartDate(main, 2);
                // The second chart's date equals the row's date, so the moment carried over
                // unchanged.
                Assert.Equal(Date(Rows(list, "progressDatesList")[0]), back);
                // A day either side of the birthday allows for the return's drift from year to
                // year.
                Assert.True(back.Month == 6 && back.Day >= 13 && back.Day <= 15, back.ToString());
                // The same search is run again, and menu 1 opens the text for the picked pair.
                string interpretation = app.Run("tap btnMenu", "menu APrediction", "pick spTransitPlanet 1", "pick spNatalPlanet 1", "pick spAspect 1",
                    "pick progressDatesList 0", "menu 1", "screen");
                Assert.StartsWith("InterpretationsActivity", interpretation);
                Assert.Contains("transit Sun - natal Sun\"", interpretation);
            }
        }

        [Fact]
        public void FullMoonFromTheMoonPhasesBecomesTheChartDateWithSunAndMoonOpposite()
        {
            using (var app = new AppProcess())
            {
                var phases = Rows(app.Run("tap btnMenu", "menu AMoonMove", "tab 1", "screen"), "ListView");
                // The phase must lie more than a day ahead, since reminders for past rows are
                // refused.
                int full = phases.FindIndex(r => r.Contains("image full_moon") && Date(r) > DateTime.Now.AddDays(1));
                // A reminder of the phase is titled with its name.
                Assert.Contains("EditText \"Full Moon\"", app.Run("pick ListView " + full, "menu 1", "screen"));
                // The reminder dialog is dismissed, then selCurrDate makes the phase the chart
                // date.
                string main = app.Run("button negative", "menu selCurrDate", "screen");
                Assert.Equal(Date(phases[full]), ChartDate(main));
                var rows = Rows(main, "lvRadixInfo");
                // The difference between the sign indexes, modulo 12, must be 6. Sun at index 2
                // and Moon at 8 give (8 - 2 + 12) % 12 = 6, and the +12 keeps the result
                // non-negative when the Moon's index is lower.
                Assert.Equal(6, (Array.IndexOf(Signs, Sign(rows[1])) - Array.IndexOf(Signs, Sign(rows[0])) + 12) % 12);
                // Within their signs, the two bodies agree to one minute of arc.
                Assert.InRange(Minutes(rows[1]) - Minutes(rows[0]), -1, 1);
                // An eclipse's reminder is titled with the word and then the body.
                Assert.Matches("EditText \"Eclipses (Sun|Moon)\"", app.Run("tap btnMenu", "menu AMoonMove", "tab 3", "pick ListView 0", "menu 1", "screen"));
            }
        }

        [Fact]
        public void SunIngressSavedAsTheChartMomentPutsTheSunAtTheStartOfItsSign()
        {
            using (var app = new AppProcess())
            {
                // calcZodButton runs the search, and at least 13 rows must come back.
                var rows = Rows(app.Run("tap btnMenu", "menu ASignChanges", "tap calcZodButton", "screen"), "signChangesGrid");
                Assert.True(rows.Count > 12);
                // menu 1 makes the first ingress the chart's moment.
                string main = app.Run("pick signChangesGrid 0", "menu 1", "screen");
                string sun = Rows(main, "lvRadixInfo")[0];
                Assert.Equal(Sign(rows[0]), Sign(sun));
                // At an ingress, the Sun stands at 0°00' of the sign that the row names.
                Assert.Contains("\"0°00'\"", sun);
                Assert.Equal(Date(rows[0]), ChartDate(main));
            }
        }

        [Fact]
        public void HoraryNextMoonAspectIsTheOneTheMoonScreenDates()
        {
            using (var app = new AppProcess())
            {
                string main = app.Screen();
                string sun = Rows(main, "lvRadixInfo")[0];
                var rows = Rows(app.Run("tap btnMenu", "menu AHorrary", "screen"), "ListView");
                // The Future events heading must exist and must not be the first row.
                int future = rows.FindIndex(r => r.Contains("\"Future events\""));
                Assert.True(future > 0);
                // Each row's match captures body, aspect icon, body and date text. The first match
                // with the Moon on either side is the Moon's next aspect.
                var aspect = rows.Skip(future).Select(r => Regex.Match(r, "image (\\w+) \\| image (asp\\w+) \\| image (\\w+) \\| \"([^\"]+)\""))
                    .First(m => m.Success && (m.Groups[1].Value == "Moon" || m.Groups[3].Value == "Moon"));
                // The other body is taken from whichever side the Moon is not on.
                string other = aspect.Groups[1].Value == "Moon" ? aspect.Groups[3].Value : aspect.Groups[1].Value;
                Assert.True(Date(aspect.Groups[4].Value) >= ChartDate(main));
                // The Sun's antiscion mirrors it over the solstice axis: Gemini-Cancer, Sagittarius-Capricorn...
                Assert.Matches("table Degrees30View drew: bitmaps .* Sun .*; texts ", app.Run("tab 1", "screen"));
                string antiscion = Rows(app.Run("tab 2", "screen"), "antisConjList")[0];
                Assert.EndsWith("image Sun", antiscion);
                // The mirror sign index is (17 - i) % 12. Gemini at 2 gives 15 % 12 = 3, Cancer,
                // and Sagittarius at 8 gives 9, Capricorn.
                Assert.Equal(Signs[(17 - Array.IndexOf(Signs, Sign(sun))) % 12], Sign(antiscion));
                // Degrees within the two signs sum to 30°. For example, 10°20' and 19°40' give 620
                // + 1180 - 1800 = 0, and two minutes are allowed.
                Assert.InRange(Minutes(antiscion) + Minutes(sun) - 30 * 60, -2, 2);
                string moon = app.Run("back", "tap btnMenu", "menu AMoonMove", "screen");
                // The Moon screen must list the same aspect with the same date text.
                Assert.Contains("image " + other + " | image " + aspect.Groups[2].Value + " | \"" + aspect.Groups[4].Value + "\"", moon);
            }
        }

        [Fact]
        public void PlanetaryHoursRunInChaldeanOrderFromTheDayRulerAndMarkTheHourOfTheChart()
        {
            using (var app = new AppProcess())
            {
                DateTime now = ChartDate(app.Screen());
                // Group 2 is the optional background colour, group 3 the hour number, group 4 the
                // planet and group 5 the start. Rows that do not fit the pattern are dropped
                // before counting.
                var hours = Rows(app.Run("tap btnMenu", "menu APlanerClock", "screen"), "ListView")
                    .Select(r => Regex.Match(r, "^\\d+: (bg (\\S+) \\| )?\"(\\d+)\" \\| \"(\\w+)\" \\| \"([^\"]+)\"$")).Where(m => m.Success).ToList();
                Assert.Equal(48, hours.Count);
                var rulers = new[] { "Sun", "Moon", "Mars", "Mercury", "Jupiter", "Venus", "Saturn" };
                for (int i = 0; i < hours.Count; i++)
                {
                    string planet = hours[i].Groups[4].Value;
                    // Hour 1 takes the weekday's ruler, with DayOfWeek Sunday at 0 selecting the
                    // Sun. Any other hour follows the previous row's planet in Chaldean order; for
                    // example, Mars is followed by the Sun.
                    if (hours[i].Groups[3].Value == "1")
                        Assert.Equal(rulers[(int)Date(hours[i].Groups[5].Value).DayOfWeek], planet);
                    else
                        Assert.Equal(Chaldean[(Array.IndexOf(Chaldean, hours[i - 1].Groups[4].Value) + 1) % 7], planet);
                }
                // The yellow background marks an hour. The chart moment must fall between that
                // hour's start and the next row's start.
                int marked = hours.FindIndex(h => h.Groups[2].Value == "#FFFFFF00");
                Assert.True(Date(hours[marked].Groups[5].Value) <= now && now < Date(hours[marked + 1].Groups[5].Value));
            }
        }

        [Fact]
        public void MercuryStationsOf2026AreTheOnesOfTheEphemeris()
        {
            using (var app = new AppProcess())
            {
                // button1 and button2 open the start and end pickers, which are filled with the
                // year's first and last day.
                app.Run("tap btnMenu", "menu ARetrograde", "tap button1", "date 2026 1 1", "tap button2", "date 2026 12 31");
                // button4 runs the search.
                var rows = Rows(app.Run("tap button4", "screen"), "listView1");
                // Mercury turns retrograde on 26 Feb, 29 Jun and 24 Oct 2026 and direct on 20 Mar, 23 Jul and 13 Nov; the Swiss
                // Ephemeris gives it 22°33' Pisces on 26 Feb and 8°29' Pisces on 21 Mar at 0h UT.
                Assert.Equal(12, rows.Count);
                Assert.Equal("0: \"S 02/26/2026 - 22°33' ♓\"", rows[0]);
                Assert.Equal("2: \"S 03/21/2026 - 8°29' ♓\"", rows[2]);
                // Only the odd rows are compared, by letter and month, so retrograde and direct
                // turns must alternate.
                Assert.Equal(new[] { "R 02", "D 03", "R 07", "D 07", "R 10", "D 11" },
                    rows.Where((r, i) => i % 2 == 1).Select(r => Regex.Match(r, "\"([RD] \\d\\d)/").Groups[1].Value));
            }
        }

        [Fact]
        public void FirdariaOfANightMomentStartsWithTheMoonAndGoesOnAfterTheNodesInChaldeanOrder()
        {
            using (var app = new AppProcess())
            {
                // 2000-12-13 23:30 at 0°N 0°E: the Sun is below the horizon and Virgo rises.
                string main = app.Run("tap ibDateChanger", "menu DateChange", "date 2000 12 13", "tap ibDateChanger", "menu DateTimeChange", "time 23 30", "screen");
                // The birth moment read back from the chart is the reference for the period dates
                // below.
                DateTime birth = ChartDate(main);
                var firdar = Rows(app.Run("tap btnMenu", "menu AFirdar", "pick ListView 0", "screen"), "ListView");
                // birth is formatted the way the list prints dates, so the whole row is compared
                // as one string.
                Assert.Equal("0: bg #FFD3D3D3 | \"Moon\" | \"" + birth.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture) + "\"", firdar[0]);
                // The Moon's 9 years, in seven sub-periods, then Saturn.
                Assert.Contains("\"Saturn\"", firdar[7]);
                // Rows 0 to 6 are the Moon's sub-periods, so row 7 opens Saturn's period, nine
                // years on.
                Assert.Equal(birth.Year + 9, Date(firdar[7]).Year);
                // Variants 1 and 2 each list 51 rows with a single North Node row.
                for (int variant = 1; variant < 3; variant++)
                {
                    string screen = app.Run("back", "tap btnMenu", "menu AFirdar", "pick ListView " + variant, "screen");
                    Assert.Equal(51, Count(screen, "ListView"));
                    Assert.Single(Regex.Matches(screen, "\"North Node\""));
                }
                // Chaldean periods from the Ascendant's ruler, Mercury (row 0, its first sub-period the Moon); at night the
                // nodes follow Mercury, then the order goes on from Mercury: the Moon, then Saturn, each main period with
                // six sub-periods.
                var xald = Rows(app.Screen(), "ListView");
                // With the South Node in row 8: row 0 is Mercury and rows 1 to 6 its sub-periods,
                // row 7 the North Node, row 9 the Moon's main period, and row 16 Saturn after the
                // Moon's six sub-periods.
                int south = xald.FindIndex(r => r.Contains("\"South Node\""));
                Assert.StartsWith("1: \"Moon\"", xald[south - 7]);
                Assert.Contains("\"Moon\"", xald[south + 1]);
                Assert.Contains("\"Saturn\"", xald[south + 8]);
                // Virgo 14°11' rises: that share of 30° of Mercury's 13 years had passed at the birth, so every later
                // period starts 6.15 years earlier and the list opens at the sub-period in force, Jupiter's.
                Assert.Equal(new DateTime(2007, 10, 19), Date(xald[south - 1]).Date);
                // south - 5 is row 3, Mercury's third sub-period.
                Assert.StartsWith("3: bg #FFD3D3D3 | \"Jupiter\"", xald[south - 5]);
            }
        }

        [Fact]
        public void ReminderForTheNextSunIngressIsScheduledAndDelivered()
        {
            using (var app = new AppProcess())
            {
                var rows = Rows(app.Run("tap btnMenu", "menu ASignChanges", "tap calcZodButton", "screen"), "signChangesGrid");
                // The first row's date text is kept to check the alarm's message and timing.
                string date = Regex.Match(rows[0], "\"([0-9/]+ [0-9:]+)\"").Groups[1].Value;
                string dialog = app.Run("pick signChangesGrid 0", "menu 2", "screen");
                Assert.Contains("SetNotificationDialog dialog", dialog);
                Assert.Contains("EditText \"Sun", dialog);
                // Typing replaces the default title, positive saves, and alarms lists what is
                // scheduled.
                string alarms = app.Run("type EditText Solstice", "button positive", "alarms");
                Assert.Contains("title=Solstice", alarms);
                Assert.Contains("message=" + date, alarms);
                // The delay prints as days.hh:mm:ss; for example, 3.04:05:06 is three days and
                // four hours.
                var wait = TimeSpan.ParseExact(Regex.Match(alarms, @"alarm in (\S+):").Groups[1].Value, @"d\.hh\:mm\:ss", CultureInfo.InvariantCulture);
                // The row's date minus the current UTC time minus the delay must be within two
                // minutes, so the row's time is read as UTC.
                Assert.InRange((Date(date) - DateTime.UtcNow - wait).TotalMinutes, -2, 2);
                // fire delivers the alarm at once, and the notification shows the title and the
                // date.
                Assert.Contains("notification 1: Solstice - " + date, app.Run("fire"));
            }
        }

        [Fact]
        public void ReminderNeedsASelectedRowAndRefusesAPastOne()
        {
            using (var app = new AppProcess())
            {
                app.Run("tap btnMenu", "menu AMoonMove");
                // menu 1 with no row picked is refused with a toast.
                Assert.Contains("toast: Select a date", app.Run("menu 1"));
                // The first Moon aspect listed is four days back.
                Assert.Matches("toast: [0-9/]+ [0-9:]+ < [0-9/]+ [0-9:]+", app.Run("pick ListView 0", "menu 1"));
                app.Run("back", "tap btnMenu", "menu ASignChanges", "tap calcZodButton");
                Assert.Contains("toast: Select an item", app.Run("menu 2"));
                // A new calculation drops the row selected in the old list.
                Assert.Contains("toast: Select an item", app.Run("pick signChangesGrid 0", "tap calcZodButton", "menu 2"));
                // None of the refused requests left an alarm behind.
                Assert.Contains("no alarms", app.Run("alarms"));
            }
        }

        [Fact]
        public void ReminderDateStopsAtTodayAndANewReminderReplacesTheLast()
        {
            using (var app = new AppProcess())
            {
                var rows = Rows(app.Run("tap btnMenu", "menu AMoonMove", "screen"), "ListView");
                // The row must carry a date text and lie more than two days ahead, so the date has
                // room to step back.
                int ahead = rows.FindIndex(r => r.Contains(" | \"") && Date(r) > DateTime.Now.AddDays(2));
                string dialog = app.Run("pick ListView " + ahead, "menu 1", "screen");
                // The default title names the Moon and the body it aspects.
                Assert.Matches("EditText \"\\w+ Moon - [^\"]+\"", dialog);
                // Five taps step the dialog's date back, and it must stop at today rather than go
                // past it.
                for (int i = 0; i < 5; i++)
                    app.Run("tap ImageButton");
                Assert.Contains("TextView \"" + DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "\"", app.Screen());
                // Cancels the dialog, then saves reminders for the selected row and for the next
                // one. Only one alarm may remain.
                app.Run("button negative", "menu 1", "button positive", "pick ListView " + (ahead + 1), "menu 1", "button positive");
                Assert.Single(Regex.Matches(app.Run("alarms"), "alarm in"));
            }
        }

        [Fact]
        public void TwoPersonChartRefusesDateJumps()
        {
            using (var app = new AppProcess())
            {
                // Chart list row 2 is a two-person chart. Its second name-and-date line is kept
                // for the check after the refusal.
                string before = Regex.Match(app.Run("tap ibChartSelect", "pick lw 2", "menu home", "screen"), "tvNameDate2 TextView \"[^\"]+").Value;
                app.Run("tap btnMenu", "menu ASignChanges", "tap calcZodButton", "pick signChangesGrid 0");
                Assert.Contains("toast: A transit cannot be shown in a dual chart", app.Run("menu 1"));
                // Going back shows the second chart's date unchanged.
                Assert.Contains(before, app.Run("back", "screen"));
            }
        }

        [Fact]
        public void PredictionMoonToggleAndOrbPeriod()
        {
            using (var app = new AppProcess())
            {
                int all = Count(app.Run("tap btnMenu", "menu APrediction", "screen"), "progressDatesList");
                // chbOrderByPlanet removes the Moon's aspects from the list.
                string noMoon = app.Run("check chbOrderByPlanet", "screen");
                Assert.DoesNotContain("image Moon", string.Join("\n", Rows(noMoon, "progressDatesList")));
                // The Moon filter still finds the Moon aspects the toggle took away.
                string moon = app.Run("pick spTransitPlanet 2", "screen");
                // The two counts add up to the full list, so the toggle removed exactly the Moon's
                // rows.
                Assert.Equal(all, Count(noMoon, "progressDatesList") + Count(moon, "progressDatesList"));
                Assert.All(Rows(moon, "progressDatesList"), r => Assert.Contains("image Moon", r));
                DateTime exact = Date(Rows(moon, "progressDatesList")[0]);
                // menu 2 fills the row with its orb period. The loop polls every 100 ms, up to 50
                // times (five seconds), until the row shows a date range.
                app.Run("pick progressDatesList 0", "menu 2");
                string row = "";
                for (int i = 0; i < 50 && !Regex.IsMatch(row, @"\d - \d"); i++)
                {
                    Thread.Sleep(100);
                    row = Rows(app.Screen(), "progressDatesList")[0];
                }
                var period = Regex.Match(row, "\"([0-9/]+ [0-9:]+) - ([0-9/]+ [0-9:]+)\"");
                // The exact moment must lie strictly inside the period.
                Assert.True(Date(period.Groups[1].Value) < exact && exact < Date(period.Groups[2].Value), row);
            }
        }

        [Fact]
        public void ProgressionWithTheNatalHiddenKeepsItsIngressesAndListsItsAspects()
        {
            using (var app = new AppProcess())
            {
                // Chart list row 3 is opened with chbShowNatal toggled before it becomes home, and
                // the toggle is flipped back later.
                app.Run("tap ibChartSelect", "pick lw 3", "check chbShowNatal", "menu home");
                Assert.True(Count(app.Run("tap btnMenu", "menu APrediction", "screen"), "progressDatesList") > 0);
                // Both searches use spinnerPeriod row 3, so their lists can be compared.
                var hidden = Rows(app.Run("back", "tap btnMenu", "menu ASignChanges", "pick spinnerPeriod 3", "tap calcZodButton", "screen"), "signChangesGrid");
                app.Run("back", "tap ibChartSelect", "pick lw 3", "check chbShowNatal", "menu home");
                var shown = Rows(app.Run("tap btnMenu", "menu ASignChanges", "pick spinnerPeriod 3", "tap calcZodButton", "screen"), "signChangesGrid");
                // The progressed Sun of 14 June 1946 enters Virgo in 2016.
                Assert.Contains("image virSym", shown[2]);
                // The ingresses must match row for row whether the natal chart is hidden or shown.
                Assert.Equal(shown, hidden);
                // Transcript holds the whole run's output, so an exception logged by any step
                // fails the test.
                Assert.DoesNotContain("exception", app.Transcript);
            }
        }

        [Fact]
        public void VoidOfCourseShowMoreGoesOnWhereTheListEnded()
        {
            using (var app = new AppProcess())
            {
                int aspects = Count(app.Run("tap btnMenu", "menu AMoonMove", "screen"), "ListView");
                var voids = Rows(app.Run("tab 4", "screen"), "ListView");
                Assert.EndsWith("\"Show more results\"", voids.Last());
                // The last row is a command, and picking it loads more rows.
                string more = app.Run("pick ListView " + (voids.Count - 1), "screen");
                Assert.True(Count(more, "ListView") > voids.Count);
                // The row at the old last index is the first new one. It must start after the end
                // time, the part after " - ", of the last period listed before.
                var next = Rows(more, "ListView")[voids.Count - 1];
                Assert.True(Date(next) > Date(voids[voids.Count - 2].Split(" - ")[1]), next);
                // Loading more periods also lengthened the aspects list on tab 0.
                Assert.True(Count(app.Run("tab 0", "screen"), "ListView") > aspects);
            }
        }

        [Fact]
        public void HoraryTabsByChartTypeAndFormAndTheTabKeptForTheNextOpening()
        {
            using (var app = new AppProcess())
            {
                // Tab 2 is opened and left. The next opening keeps it, as the * after its title
                // shows.
                app.Run("tap btnMenu", "menu AHorrary", "tab 2", "back");
                Assert.Contains("2 \"Degree values\" *, 3 \"Dignities\", 4 \"Latitude and speed\"", app.Run("tap btnMenu", "menu AHorrary", "screen"));
                // A two-person chart shows four tabs ending with Dignities, and its first tab
                // lists Ascendants.
                string dual = app.Run("back", "tap ibChartSelect", "pick lw 2", "menu home", "tap btnMenu", "menu AHorrary", "tab 0", "screen");
                Assert.Contains("tabs: 0 \"Cusps and planets\" *, 1 \"Degrees\", 2 \"Degree values\", 3 \"Dignities\"\n", dual);
                Assert.Contains("dot TextView \"Ascendants\"", dual);
            }
            // On a tablet, the prediction has its own button, and the horary tabs merge Degree
            // values with Latitude and speed.
            using (var tablet = new AppProcess(tablet: true))
            {
                Assert.StartsWith("PredictionDatesActivity", tablet.Run("tap ibPedictTablet", "screen"));
                Assert.Contains("2 \"Degree values & Latitude and speed\", 3 \"Dignities\"\n", tablet.Run("back", "tap btnMenu", "menu AHorrary", "screen"));
            }
        }
    }
}
