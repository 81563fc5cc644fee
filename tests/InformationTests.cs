using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsPro.Tests.Shown;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>
    /// Information tabs, interpretations, own notes, aspect figures, dispositor chains and exact aspects,
    /// each run on the device from the app's start. Most use the first sample chart (Natal 1: 1946-06-14 10:54
    /// GMT-4, New York, 14:54 UT), whose Swiss Ephemeris values are Sun 82°55'42" (Gemini, house X), Moon 261°13'
    /// (Sagittarius, house IV), Placidus Ascendant 149°48' and Vertex 292°41', local sidereal time 03:27:10.
    /// </summary>
    public class InformationTests
    {
        [Fact]
        public void InfoTabsShowObjectsAspectDatesAndHouseLordsOfTheChart()
        {
            using (var app = Natal())
            {
                string info = app.Run("tap ibAbout", "screen");
                Assert.Contains("Gmt = 06/14/1946 14:54:00", Line(info, "textGmt"));
                Assert.Contains("Sidereal time = 03:27:", Line(info, "textStarTime"));
                Assert.Contains("image Sun | image gemSym | \"22°55'\" | \"82°55'42\"\" | \"X\"", info);
                Assert.Contains("image Jupiter | image libSym | \"17°27'\" | \"197°27'08\"\" | \"II\" | \"R\"", info);
                // The full Moon (Moon opposite Sun) was exact at 18:42 UT, 14:42 at GMT-4; Sun sextile Mars at 12:13 UT.
                string dates = app.Run("tab 2", "tap btnCalc", "screen");
                Assert.Contains("\"178°16'\" | \"06/14/1946 14:4", Row(dates, "image Sun | image Moon"));
                Assert.Contains("\"63°50'\" | \"06/24/1946 08:1", Row(dates, "image Sun | image Mars"));
                string orbs = app.Run("tap btnCalc", "screen");
                Assert.Contains("btnCalc Button gone", orbs);
                Assert.Matches("06/1./1946 ..:.. - 06/1./1946 ..:.. = 1\\.8", Row(orbs, "image Sun | image Moon"));
                string lords = app.Run("tab 4", "screen");
                Assert.Contains("\"29°48'\"", Line(lords, "textViewHouse1M"));
                // swe_houses: Ascendant 149°49', Vertex 292°41' (the obliquity of 1946 counts here).
                Assert.Contains("\"22°41' V\"", Line(lords, "textViewHouse12vertex"));
                Assert.Contains("image capSym", Line(lords, "imageViewVershina"));
                // House I in Leo: its lord the Sun stands in house 10.
                Assert.Contains("0: \"10\" | image Sun | image leoSym | \"I\" | \"29°48'\"", lords);
            }
        }

        [Fact]
        public void TabletShowsBothChartsOfATransitChartAndItsHouseLords()
        {
            using (var app = Natal(tablet: true))
            {
                string info = app.Run("tap ibChartSelect", "pick lvDiagramSettingsList 1", "menu home", "tap ibAbout", "screen");
                Assert.Contains("tabs: 0 \"Info\" *, 1 \"Dignities\", 2 \"All aspects\", 3 \"Aspectarium\", 4 \"House lords\"", info);
                Assert.Contains("Gmt = 06/14/1946 14:54:00", Line(info, "t0"));
                Assert.Contains("Hour angle = 03:27:", Line(info, "t1"));
                Assert.Contains("image Sun | image gemSym | \"22°55'\"", info);
                Assert.Contains("list2 ListView 12 rows", info);
                Assert.Contains("image Sun2 |", info);
                // A natal object opens its sign and house; a transiting one its house in the natal chart.
                Assert.Contains("\"Sun in house 10.\"", app.Run("pick list 0", "screen"));
                Assert.Contains("\"Transiting Sun in natal house", app.Run("menu home", "pick list2 0", "screen"));
            }
        }

        [Fact]
        public void InterpretationsShowTheFileTextsAndCopySearchCycleAndEdit()
        {
            using (var app = Natal())
            {
                string sun = app.Run("tap ibAbout", "pick listInfo 0", "screen");
                Assert.Contains("InterpretationsActivity \"Interpretations\"", sun);
                Assert.Contains("\"Gemini - located Air mutable\"", sun);
                Assert.Contains("tvTitle \"Sun in Gemini\" | \"Sun in Gemini.\"", sun);
                Assert.Contains("tvTitle \"Sun in 10 house\" | \"Sun in house 10.\"", sun);
                Assert.Contains("Select an interpretation", app.Run("menu action_copy2"));
                Assert.Contains("clipboard: Sun in Gemini. Sun in Gemini.", app.Run("pick ListView 1", "menu action_copy2"));
                Assert.Contains("search?q=Sun%20in%20Gemini", app.Run("tap tvTitle@1"));
                string moon = app.Run("menu action_next", "screen");
                Assert.Contains("\"Moon in Sagittarius.\"", moon);
                Assert.Contains("\"Moon in house 4.\"", moon);
                Assert.Contains("\"Sun in Gemini.\"", app.Run("menu action_prev", "screen"));
                string editor = app.Run("long tvTitle@2", "screen");
                Assert.StartsWith("MyInterpretationSaveActivity", editor);
                Assert.Contains("tvTitle TextView \"Sun in 10 house\"", editor);
            }
        }

        [Fact]
        public void TransitAndTwoPersonChartsReadTheirOwnFilesAndNotes()
        {
            using (var app = Natal())
            {
                // Transits: the transiting body is the second chart's (Sun2); the object list opens its natal house.
                app.Run("tap ibChartSelect", "pick lw 1", "menu home");
                string transit = app.Run("pick lvRadixInfo 0", "button positive", "menu action_next", "screen");
                Assert.Contains("\"Transiting Sun in natal house", transit);
                // Two persons (Natal 2 is born 1952-10-07): Jupiter 197°27' conjoins the partner's Sun 193°56'.
                app.Run("menu home", "tap ibChartSelect", "pick lw 2", "menu home");
                // An own note on the same aspect, picked in the other order: the key is put in Planet order.
                app.Run("tap btnMenu", "menu Description");
                Assert.Contains("5: \"Aspects between two charts\"", app.Screen());
                Assert.Contains("tvTitle TextView \"Conjunction Jupiter - Sun\"", app.Run("pick ListView 5", "pick ListView 6", "pick ListView 0", "pick ListView 1", "screen"));
                app.Run("type edtDescription Our note", "menu action_ok", "back", "back", "back", "back");
                string pair = app.Run("tap ibAbout", "tab 3", "pick listAspectsInfo 0", "screen");
                Assert.Contains("\"Our note\"", pair);
                Assert.Contains("\"Sun of one partner conjunction Jupiter of the other.\"", pair);
            }
        }

        [Fact]
        public void VoidOfCourseMoonIsMarkedAndExplained()
        {
            using (var app = new AppProcess())
            {
                // The Moon opposes Jupiter at 22:30 UT on 2026-12-14 and enters Pisces at 04:30 UT: void of course between.
                app.Run("tap ibDateChanger", "menu DateChange", "date 2026 12 15", "tap ibDateChanger", "menu DateTimeChange", "time 2 0");
                string info = app.Run("tap ibAbout", "screen");
                Assert.EndsWith("| \"v/c\"", Row(info, "image Moon |").TrimEnd());
                Assert.DoesNotContain("v/c", Row(info, "image Sun |"));
                Assert.Contains("\"The Moon is void of course.\"", app.Run("pick listInfo 1", "screen"));
            }
        }

        [Fact]
        public void AnEnabledLotAndChironHaveTheirTexts()
        {
            using (var app = Natal())
            {
                // Chiron (row 12 of the bodies) and the Lot of Fortune (row 1 of the lots) with their aspects.
                app.Run("tap ibPopupMenu", "menu PlanetSetting", "check rbShowAsp0@12", "tab 2", "check rbShowAsp0@1", "back");
                // A day chart: Fortune = Asc + Moon - Sun = 149°48' + 261°13' - 82°56' = 328°05' (Aquarius, house VI).
                string info = app.Run("tap ibAbout", "screen");
                Assert.Contains("13: image Fortuna | image aqrSym | \"28°05'\" | \"328°05'", info);
                string lot = app.Run("pick listInfo 13", "screen");
                Assert.Contains("\"Lot of Fortune in Aquarius.\"", lot);
                Assert.Contains("\"Lot of Fortune in house 6.\"", lot);
                Assert.Contains("\"Sun trine Lot of Fortune.\"", app.Run("menu home", "tab 2", "pick listAspectsInfo 5", "screen"));
                Assert.Contains("\"Jupiter conjunction Chiron.\"", app.Run("menu home", "pick listAspectsInfo 14", "screen"));
            }
        }

        [Fact]
        public void OwnNoteIsShownKeptAfterRestartAndDeletedWhenEmptied()
        {
            using (var app = Natal())
            {
                app.Run("tap btnMenu", "menu Description");
                // Zodiac, then the Sun (after the Earth), then Gemini.
                string editor = app.Run("pick ListView 0", "pick ListView 1", "pick ListView 2", "screen");
                Assert.Contains("tvTitle TextView \"Sun in Gemini\"", editor);
                // Home with nothing typed asks nothing; with text it offers to save.
                Assert.Contains("save the note", app.Run("type edtDescription My Sun", "menu home", "screen").ToLower());
                app.Run("button positive", "back", "back", "back");
                Assert.Contains("tvTitle \"Sun in Gemini\" | \"My Sun\"", app.Run("tap ibAbout", "pick listInfo 0", "screen"));
                using (var again = Natal(dataDir: app.DataDir))
                {
                    Assert.Contains("\"My Sun\"", again.Run("tap ibAbout", "pick listInfo 0", "screen"));
                    again.Run("long tvTitle@1", "type edtDescription ", "menu action_ok");
                }
                using (var third = Natal(dataDir: app.DataDir))
                {
                    string after = third.Run("tap ibAbout", "pick listInfo 0", "screen");
                    Assert.DoesNotContain("My Sun", after);
                    Assert.Contains("\"Sun in Gemini.\"", after);
                }
            }
        }

        [Fact]
        public void FiguresAreTheChartsAspectsAndAllOppositionsFindMore()
        {
            using (var app = Natal())
            {
                string aspects = app.Run("tap ibAbout", "tab 2", "screen");
                string figures = app.Run("back", "tap tvShowInfoFigures", "screen");
                Assert.Contains("tableProgr ListView 3 rows", figures);
                string creative = Row(figures, "Sun-Mars-Moon");
                Assert.Contains("\"Creative triangle: an opposition with a trine and a sextile Sun-Mars-Moon\"", creative);
                Assert.Contains("| drew: ", creative);
                // Its three aspects are those the aspect list gives for the same chart.
                foreach (var pair in new[] { "image Sun | image Moon", "image Sun | image Mars", "image Moon | image Mars" })
                {
                    string value = Row(aspects, pair).Split('|')[3].Trim();
                    Assert.Contains(value, creative);
                }
                string all = app.Run("check checkBox_UseAllAsp180", "screen");
                Assert.Contains("tableProgr ListView 5 rows", all);
                Assert.Contains("Moon-Jupiter-North Node", all);
                Assert.Contains("\"Bisextile: two sextiles joined by a trine Pluto-Neptune-Lilith\"", all);
                Assert.Contains("\"Moon opposition Uranus.\"", app.Run("check checkBox_UseAllAsp180", "tap objectImageView1@2", "screen"));
            }
        }

        [Fact]
        public void ChainsDrawRulersDispositorsExaltationsAndFalls()
        {
            using (var app = Natal())
            {
                string rulers = app.Run("tap tvChain", "screen");
                Assert.Contains("tabs: 0 \"Rulers\" *, 1 \"Dispositors\", 2 \"Exaltations\", 3 \"Falls\"", rulers);
                string planets = "Sun Moon Mercury Venus Mars Jupiter Saturn Uranus Neptune Pluto";
                foreach (var tab in new[] { rulers, app.Run("tab 1", "screen") })
                {
                    var drawn = Line(tab, "ChainPlanetView").Trim().Split(';')[0].Split(' ').Skip(3).OrderBy(s => s);
                    Assert.Equal(planets.Split(' ').OrderBy(s => s), drawn);
                }
                // The nodes have exaltation and fall signs (the Sun is in Gemini, the North Node's exaltation).
                Assert.Contains("Node_Up", Line(app.Run("tab 2", "screen"), "ChainPlanetView"));
                Assert.Contains("Node_Down", Line(app.Run("tab 3", "screen"), "ChainPlanetView"));
            }
        }

        [Fact]
        public void ExactAspectsListTransitDatesToANatalBodyAndCusp()
        {
            using (var app = Natal())
            {
                string sun = Row(app.Run("tap ibAbout", "screen"), "image Sun |");
                string screen = app.Run("back", "tap btnMenu", "menu AInformAll", "check chbNatal", "tap spinnerPeriod", "time 1 2", "screen");
                // From the first listed year (the current one less 29) to the current one plus 2.
                Assert.Matches("0: \\* \"(\\d{4}) - \\d{4}\"", screen);
                // Transiting Saturn on the natal Sun 82°55'42": 2002-07-14 20:37, 2003-01-23 20:17, 2003-03-23 14:38 UT.
                string saturn = app.Run("pick spinnerPlanet1 6", "tap calcButton", "screen");
                var rows = saturn.Split('\n').Where(l => l.Contains("image Saturn2")).ToList();
                Assert.Equal(3, rows.Count);
                Assert.Contains("/2002 ", rows[0]);
                Assert.Contains("03/23/2003 14:", rows[2]);
                Assert.Contains("image Saturn2 | image gemSym | \"22°55'\"", saturn);
                Assert.Contains("image Sun | image gemSym | \"22°55'\" | \"X\"", saturn);
                Assert.Contains("\"22°55'\"", sun);
                // The natal Ascendant (29°48' Leo, house I): Jupiter comes back to it every twelve years.
                string asc = app.Run("pick spinnerPlanet2 12", "pick spinnerPlanet1 5", "tap calcButton", "screen");
                Assert.Contains("* \"I house & Asc\"", asc);
                Assert.Contains("image Jupiter2 | image leoSym | \"29°48'\"", asc);
                Assert.Contains("image leoSym | \"29°48'\" | \"I\"", asc);
            }
        }

        [Fact]
        public void ExactAspectsOfTheCurrentMomentHaveNoNatalChoice()
        {
            using (var app = new AppProcess())
            {
                string screen = app.Run("tap btnMenu", "menu AInformAll", "screen");
                Assert.Contains("chbNatal CheckBox gone", screen);
                // Jupiter and Saturn meet on 2040-10-31 at 17°55' Libra.
                string hits = app.Run("tap spinnerPeriod", "time 30 29", "pick spinnerPlanet1 5", "pick spinnerPlanet2 6", "tap calcButton", "screen");
                Assert.Contains("\"10/31/2040 ", hits);
                Assert.Contains("image Jupiter | image libSym | \"17°55'\"", hits);
                Assert.Contains("image Saturn | image libSym | \"17°55'\"", hits);
                // Sun and Mercury in antiscion mirror across 0° Cancer (sum 180) as well as 0° Capricorn (sum 540),
                // and their conjunctions near those points are not antiscia.
                app.Run("back", "tap ibPopupMenu", "menu AspectSetting", "check aspAct2@21", "back");
                var sums = Rows(app.Run("tap btnMenu", "menu AInformAll", "tap spinnerPeriod", "time 31 0", "pick spinnerPlanet1 0", "pick spinnerAspect 5", "pick spinnerPlanet2 2", "tap calcButton", "screen"), "exactAspectsList")
                    .Select(r => Regex.Matches(r, "image (\\w{3})Sym \\| \"(\\d+°\\d+')\"").Sum(m => Lng(m.Groups[1].Value, m.Groups[2].Value))).ToList();
                Assert.All(sums, sum => Assert.True(Math.Abs(sum - 180) < 0.5 || Math.Abs(sum - 540) < 0.5, sum.ToString()));
                Assert.Contains(sums, sum => sum < 360);
            }
        }
    }
}
