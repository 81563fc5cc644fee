/*
 * Drives the app through an AppProcess by handing it command strings, then checks the text screens
 * it prints: view ids, labels and chart positions worked out for known moments. Each test opens
 * its own process in a using block, so the process is disposed when the test ends. Many tests
 * first fix the moment with SetMillennium so that the positions are known. Text, Selected and
 * Window pull single values out of a printed screen. ChooseChart switches the chart type and
 * returns home, so later steps read the rebuilt main screen.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsPro.Tests.Shown;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>The main chart screen on a phone, in fablet mode and on a tablet.</summary>
    public class MainScreenTests
    {
        /// <summary>The quoted text of a view, e.g. of "tvGeo1 TextView \"Local ...\"".</summary>
        static string Text(string screen, string id) =>
            Regex.Match(Row(screen, "  " + id + " "), "\"(.*)\"").Groups[1].Value;

        /// <summary>The last quoted text of the selected row of a spinner.</summary>
        static string Selected(string screen, string id)
        {
            // Skips every line up to the spinner's own header line, then drops that header, so the
            // lines left begin with the spinner's rows. The two leading spaces keep an id that
            // merely ends with the same text from matching.
            var lines = screen.Split('\n').SkipWhile(l => !l.Contains("  " + id + " Spinner")).Skip(1);
            // Keeps only the run of numbered rows and the "(rows" line under the header, and takes
            // the row marked ": * " as the selected one. When no row is marked, the empty fallback
            // makes the method return an empty string instead of throwing.
            string row = lines.TakeWhile(l => Regex.IsMatch(l, "^\\s+(\\d+: |\\(rows)")).FirstOrDefault(l => l.Contains(": * ")) ?? "";
            // The pattern is anchored at the end of the trimmed row, so a row with several quoted
            // cells yields its last cell. For example, "2: * \"x\" | \"2\"" gives "2".
            return Regex.Match(row.TrimEnd(), "\"([^\"]*)\"$").Groups[1].Value;
        }

        /// <summary>The class of the window that the device printed, past any toast.</summary>
        static string Window(string printed) =>
            printed.Split('\n').First(l => !l.StartsWith("toast:")).Split(' ')[0];

        /// <summary>Sets the chart's moment through the date popup: 2000-01-01 10:30 at GMT+0.</summary>
        static void SetMillennium(AppProcess app) =>
            app.Run("tap ibDateChanger", "menu DateChange", "date 2000 1 1", "tap ibDateChanger", "menu DateTimeChange", "time 10 30");

        /// <summary>
        /// The index picks the chart type by its row in the chart list. The tablet form names that
        /// list differently from the phone, so the flag must match the form the AppProcess was
        /// started in.
        /// </summary>
        static void ChooseChart(AppProcess app, int type, bool tablet = false) =>
            app.Run("tap ibChartSelect", (tablet ? "pick lvDiagramSettingsList " : "pick lw ") + type, "menu home");

        /// <summary>
        /// Checks the opening screen: the main activity, a name line starting with "Now", 24 list
        /// rows and a drawn wheel. It then chooses house system 1 in the settings and compares that
        /// system's name with the label on the main screen.
        /// </summary>
        [Fact]
        public void StartShowsTheCurrentMomentAndTheChosenHouseSystem()
        {
            using (var app = new AppProcess())
            {
                string s = app.Screen();
                Assert.StartsWith("AstroChartActivity", s);
                Assert.Contains("tvNameDate1 TextView \"", s);
                Assert.StartsWith("Now ", Text(s, "tvNameDate1"));
                Assert.Contains("lvRadixInfo ListView 24 rows", s);
                Assert.Contains("image Sun | \"", s);
                Assert.Contains("ZodiacCircleView drew: bitmaps ariSym", s);
                // The house system's name is the one the settings screen has selected.
                app.Run("tap ibPopupMenu", "menu NatalSetting", "pick spinnerHouse 1");
                // The spinner is read while the settings screen is still the one printed, before
                // Back returns to the chart.
                string chosen = Selected(app.Screen(), "spinnerHouse");
                app.Run("back");
                // Both helpers return an empty string when nothing matches, so without this check
                // the equality below could pass with neither value found.
                Assert.NotEqual("", chosen);
                Assert.Equal(chosen, Text(app.Screen(), "tvSystem2"));
            }
        }

        [Fact]
        public void DatePopupAndStepButtonsMoveTheChartInTime()
        {
            using (var app = new AppProcess())
            {
                SetMillennium(app);
                string s = app.Screen();
                Assert.Contains("01/01/2000 10:30 GMT+0:00", Text(s, "tvNameDate1"));
                // Swiss Ephemeris: the Sun is at 280.305° (Capricorn 10°18') then, and at 281.325° a day later.
                Assert.Contains("image capSym | image Sun | \"10°18'\"", s);

                // The first tap moves the step to "day", the same cycle the interval test walks
                // through. Plus then advances the date by one day, from 01/01 to 01/02.
                app.Run("tap buttonInterval", "tap ibIntervalValueNatalPlus");
                s = app.Screen();
                Assert.Equal("day", Text(s, "buttonInterval"));
                Assert.Contains("01/02/2000 10:30", Text(s, "tvNameDate1"));
                // 281.325° lies 11.325° into Capricorn. The 0.325° are 19.5 minutes, and the label
                // shows 11°19', without rounding the half minute up.
                Assert.Contains("image capSym | image Sun | \"11°19'\"", s);

                // Long press: minutes, then the multiplier 10; the minus button steps back 10 minutes.
                app.Run("long buttonInterval", "item 0", "item 3", "tap ibNow");
                s = app.Screen();
                Assert.Equal("min✕10", Text(s, "buttonInterval"));
                // With a ten-minute step, minus takes 10:30 back to 10:20 on the same day.
                Assert.Contains("01/02/2000 10:20", Text(s, "tvNameDate1"));

                // Now returns the chart to the current moment, so the year 2000 must leave the
                // name line.
                app.Run("tap ibDateChanger", "menu Now");
                Assert.DoesNotContain("2000", Text(app.Screen(), "tvNameDate1"));
            }
        }

        [Fact]
        public void ReturnAndHarmonicSpinnersRebuildTheChart()
        {
            using (var app = new AppProcess())
            {
                SetMillennium(app);
                // With this chart type the spinner's first row is the harmonic 2, and the Sun's
                // longitude is doubled modulo 360.
                ChooseChart(app, 13);
                app.Run("pick lessSpinner 0");
                string s = app.Screen();
                Assert.Equal("2", Selected(s, "lessSpinner"));
                // 2 × 280.305° = 200.61°: Libra 20°36'.
                Assert.Contains("image libSym | image Sun | \"20°36'\"", s);

                // For this chart type the first row is dated 06/14/1947, one year after the
                // 1946-06-14 natal date of the first sample chart.
                ChooseChart(app, 9);
                app.Run("pick lessSpinner 0");
                s = app.Screen();
                Assert.Contains("06/14/1947", Selected(s, "lessSpinner"));
                // On a solar return the Sun is back at its natal place.
                Assert.Contains("image Sun | image Sun2 | \"22°55'\" | \"22°55'\"", s);

                // Lunar returns from 1995 on, around March 1996 when a new Moon falls in late Pisces: a month apart.
                ChooseChart(app, 10);
                // After row 15 is picked, the date of every numbered row is taken in list order.
                var returns = Rows(app.Run("pick lessSpinner 15", "screen"), "lessSpinner").Select(Date).ToList();
                // Zip pairs each date with the one before it, so each pair's First is the later
                // return. Consecutive lunar returns are about 29.5 days apart, which falls inside
                // the 29 to 30 range.
                Assert.All(returns.Skip(1).Zip(returns), p => Assert.InRange((p.First - p.Second).TotalDays, 29, 30));
            }
        }

        [Fact]
        public void TappingABodyListsItsAspectsAsTheGridShowsThem()
        {
            using (var app = new AppProcess())
            {
                SetMillennium(app);
                // Row 0 of the main list is the Sun, so picking it opens the aspect dialog titled
                // with that body.
                string s = app.Run("pick lvRadixInfo 0", "screen");
                Assert.StartsWith("AspectListAlert dialog \"Sun\"", s);
                // Sun 280.3° and Saturn 40.4° (retrograde): a trine 0°05' wide, applying (">").
                string row = Row(s, "image Sun | image Saturn");
                Assert.Contains("\"120°05'\" | \"> 0°05'\"", row);
                // The negative button closes the dialog, and the grid must then print the same
                // 120°05' figure as the dialog.
                app.Run("button negative", "tap btnMenu", "menu AMatrix");
                Assert.Contains("\"120°05'\"", app.Screen());
                // Reopening the dialog and pressing its positive button leads to the
                // interpretation text for the Sun's sign.
                app.Run("back", "pick lvRadixInfo 0", "button positive");
                s = app.Screen();
                Assert.StartsWith("InterpretationsActivity", s);
                Assert.Contains("Sun in Capricorn", s);
            }
        }

        [Fact]
        public void AspectGridShowsASecondGridWhenAspectsWithinChartsAreWanted()
        {
            using (var app = new AppProcess())
            {
                // Chart type 1 shows two charts, which is why the grid lists Sun2 next to the
                // natal bodies.
                ChooseChart(app, 1);
                app.Run("tap btnMenu", "menu AMatrix");
                string grid = app.Screen();
                Assert.Contains("Sun2", grid);
                // Natal Sun 82.93° and Moon 261.20° (1946-06-14 14:54 UT) are 178°16' apart.
                Assert.DoesNotContain("178°16'", grid);
                // Choosing row 2 of spinnerAspBetween asks for aspects within each chart as well.
                // Options item 6 then opens the grid again, now in the activity that holds the
                // second grid.
                app.Run("back", "tap ibPopupMenu", "menu NatalSetting", "pick spinnerAspBetween 2", "back", "menu 6");
                grid = app.Screen();
                Assert.StartsWith("TableAspectsLandActivity", grid);
                Assert.Contains("\"178°16'\"", grid);
            }
        }

        [Fact]
        public void TabletDegreeTablePutsTheSunInItsSign()
        {
            using (var app = new AppProcess(tablet: true))
            {
                SetMillennium(app);
                // The tablet wheel prints the Sun's 10°18', which also confirms that the moment
                // took effect.
                Assert.Contains("\"10°18'\"", Row(app.Screen(), "ZodiacCircleTabletView drew"));
                string table = Row(app.Run("tap ibTablet", "screen"), "TableBindhuView drew");
                // Both sign columns must be present, with Capricorn's before Aquarius's. The text
                // between the two headers then holds only Capricorn's cells, and the Sun's mark
                // must appear there.
                int cap = table.IndexOf("capSym capSym"), aqr = table.IndexOf("aqrSym aqrSym");
                Assert.True(cap > 0 && aqr > cap, table);
                Assert.Contains("asp0_3 Sun ", table.Substring(cap, aqr - cap));
            }
        }

        [Fact]
        public void ScreenshotWritesAPngAndSaysWhere()
        {
            using (var app = new AppProcess())
            {
                // The popup-menu item and options item 5 are two routes to the same screenshot,
                // and each must report its own file.
                foreach (string[] entry in new[] { new[] { "tap btnMenu", "menu AScreenShot" }, new[] { "menu 5" } })
                {
                    string said = app.Run(entry);
                    // The file path is read from the toast text. When no toast mentions a .png,
                    // the path is empty and the assertions below fail.
                    string path = Regex.Match(said, "toast: (.*\\.png)").Groups[1].Value;
                    Assert.StartsWith(app.DataDir, path);
                    Assert.Contains(Path.Combine("Pictures", "AstrologicalCharts", "Astro"), path);
                    Assert.True(File.Exists(path), path);
                }
            }
        }

        [Fact]
        public void FabletModeSwitchesByButtonLongPressAndBack()
        {
            using (var app = new AppProcess())
            {
                // Tapping the fablet button switches the wheel view, and Back restores the phone
                // wheel together with its list.
                Assert.Contains("ZodiacCircleFabletView drew", app.Run("tap fablet", "screen"));
                string s = app.Run("back", "screen");
                Assert.Contains("ZodiacCircleView drew", s);
                Assert.Contains("lvRadixInfo ListView", s);
                // A long press on ibAbout toggles the mode both ways: the first press enters
                // fablet mode, the second leaves it.
                Assert.Contains("ZodiacCircleFabletView drew", app.Run("long ibAbout", "screen"));
                Assert.Contains("ZodiacCircleView drew", app.Run("long ibAbout", "screen"));
            }
        }

        [Fact]
        public void TabletFormHasItsWheelTablesAndPredictionButton()
        {
            using (var app = new AppProcess(tablet: true))
            {
                // The tablet form shows its wheel and aspect table, with no body list and no
                // fablet button.
                string s = app.Screen();
                Assert.Contains("ZodiacCircleTabletView drew", s);
                Assert.Contains("TableAspectsView drew:", s);
                Assert.DoesNotContain("lvRadixInfo", s);
                Assert.Contains("TableBiwheelContainer", s);
                Assert.DoesNotContain("fablet", s);
                Assert.StartsWith("PredictionDatesActivity", app.Run("tap ibPedictTablet", "screen"));
                // Tab 3 of the screen opened by ibAbout shows the tablet aspect table.
                app.Run("back", "tap ibAbout", "tab 3");
                Assert.Contains("TableAspectsTabletView drew", app.Screen());
                app.Run("back");
                // With chart type 2 the prediction button is printed as disabled, and the aspect
                // table gains the second chart's bodies.
                ChooseChart(app, 2, tablet: true);
                s = app.Screen();
                Assert.Contains("ibPedictTablet ImageButton disabled", s);
                Assert.Contains("Sun2", Row(s, "TableAspectsView drew"));
            }
        }

        [Fact]
        public void UnavailableEntriesGiveTheCodesMessageOrNothing()
        {
            using (var app = new AppProcess())
            {
                ChooseChart(app, 2);
                // For chart type 2 the prediction entry only shows a toast.
                Assert.Contains("toast: Not available", app.Run("tap btnMenu", "menu APrediction"));
                ChooseChart(app, 11);
                // For chart type 11 the fixed-star entry leaves the main activity on top.
                app.Run("tap btnMenu", "menu AFixedStars");
                Assert.StartsWith("AstroChartActivity", app.Screen());
                // A year outside the ephemeris (1800-2099) leaves the chart as it was.
                ChooseChart(app, 0);
                // The name line is captured first so that it can be compared after the rejected
                // date.
                string before = Text(app.Screen(), "tvNameDate1");
                app.Run("tap ibDateChanger", "menu DateChange", "date 2150 1 1");
                Assert.Equal(before, Text(app.Screen(), "tvNameDate1"));
            }
        }

        [Fact]
        public void IntervalButtonCyclesThroughTheStepsAndWarnsAtMinute()
        {
            using (var app = new AppProcess())
            {
                // The labels are listed in the order that successive taps produce. Six taps wrap
                // back to "hour", so the starting step is "hour".
                var labels = new[] { "day", "week", "month", "year", "min", "hour" };
                foreach (string label in labels)
                {
                    string said = app.Run("tap buttonInterval");
                    // Compares two booleans: the one-minute toast must appear exactly on the tap
                    // that reaches "min" and on no other tap.
                    Assert.Equal(label == "min", said.Contains("toast: The step is one minute"));
                    Assert.Equal(label, Text(app.Screen(), "buttonInterval"));
                }
                // The long-press dialog names the steps in the same order.
                string dialog = app.Run("long buttonInterval", "screen");
                // After the full cycle the step is hours again, so the dialog's row 1 is checked
                // and row 3 is not.
                Assert.Contains("1: [x] \"Hours\"", dialog);
                Assert.Contains("3: [ ] \"Week\"", dialog);
            }
        }

        [Fact]
        public void GpsFixCountsOnlyWithGpsOnForTheCurrentMomentAlsoAfterReturning()
        {
            using (var app = new AppProcess())
            {
                // Row 12 of the main list is captured before any fix so that a later fix can be
                // seen to change it.
                string asc = Row(app.Screen(), "  12: ");
                // The first fix comes before leaving for the About screen and the second after
                // returning. The label must show the second one, so fixes still count after
                // returning.
                app.Run("gps 48.5 2.25", "tap ibAbout", "back", "gps 55.75 37.5");
                // 55.75 gives 55°45'N and 37.5 gives 37°30'E, a quarter and a half of a degree.
                Assert.Equal("Local 55°45'N 37°30'E", Text(app.Screen(), "tvGeo1"));
                Assert.NotEqual(asc, Row(app.Screen(), "  12: "));
                // A saved chart (Natal 1) does not follow the device.
                app.Run("tap ibNatal", "menu home", "gps 10 10");
                string s = app.Screen();
                Assert.StartsWith("Donald Trump ", Text(s, "tvNameDate1"));
                Assert.Contains("image gemSym | image Sun | \"22°55'\"", s);
                // With "use GPS" off a fix is ignored.
                app.Run("long ibDateChanger", "tap ibSettings", "check chb_UseGps", "menu home", "gps 20 20");
                // 20 degrees would read "20°00'N", so its absence shows the fix was ignored.
                Assert.DoesNotContain("20°00'N", Text(app.Screen(), "tvGeo1"));
            }
        }

        [Fact]
        public void PopupAndOptionsMenusOpenTheSameScreens()
        {
            // Each entry holds the button to tap, the popup item to choose (null when the tap
            // alone opens the screen) and the options-menu id path. Ids joined by "|" open a
            // submenu first, for example 4 and then 40.
            var pairs = new[]
            {
                ("btnMenu", "AAstronomicalData", "14"), ("btnMenu", "AMatrix", "6"), ("btnMenu", "Description", "8"),
                ("btnMenu", "APrediction", "9"), ("btnMenu", "AInformAll", "10"), ("btnMenu", "AMoonMove", "11"),
                ("btnMenu", "ASignChanges", "12"), ("btnMenu", "AFixedStars", "13"), ("btnMenu", "AElQualBalans", "15"),
                ("btnMenu", "AMidpoints", "16"), ("btnMenu", "APlanerClock", "17"), ("btnMenu", "ARetrograde", "18"),
                ("btnMenu", "AFirdar", "19"), ("btnMenu", "AHorrary", "20"), ("btnMenu", "AOptions", "21"),
                ("btnMenu", "aAbout", "22"), ("ibPopupMenu", "NatalSetting", "4|40"), ("ibPopupMenu", "PlanetSetting", "4|41"),
                ("ibPopupMenu", "HouseSetting", "4|42"), ("ibPopupMenu", "AspectSetting", "4|43"),
                ("ibPopupMenu", "ARulerSetting", "4|44"), ("ibPopupMenu", "AspectColors", "4|45"),
                ("ibPopupMenu", "ARulerState", "4|46"), ("ibSettings", null, "0"), ("ibNatal", null, "1"),
                ("ibAbout", null, "2"), ("ibChartSelect", null, "3"),
            };
            using (var app = new AppProcess())
            {
                foreach (var (button, item, ids) in pairs)
                {
                    // Opens the screen by button, and by popup item when one is given, and reads
                    // the top window's class.
                    string byButton = item == null ? app.Run("tap " + button, "screen") : app.Run("tap " + button, "menu " + item, "screen");
                    string first = Window(byButton);
                    app.Run("back");
                    // Opens the same screen again through the options menu, turning each id into a
                    // "menu" command and ending with "screen".
                    string byMenu = app.Run(ids.Split('|').Select(i => "menu " + i).Concat(new[] { "screen" }).ToArray());
                    app.Run("back");
                    // The screen must not be the main activity itself, and both routes must reach
                    // the same window class.
                    Assert.NotEqual("AstroChartActivity", first);
                    Assert.Equal(first, Window(byMenu));
                    // Back must have returned to the chart each time, so every pair starts from
                    // the main screen.
                    Assert.StartsWith("AstroChartActivity", app.Screen());
                }
            }
        }
    }
}
