/*
 * Drives the app as a scripted process through its settings screens and checks that each change
 * shows on the chart, its lists or dialogs, and for some settings in a second process started on
 * the same data directory. Each test opens an AppProcess, often through Natal, and sends it
 * command strings such as tap, pick, check and menu through Run. It then matches the returned
 * screen text against substrings or regular expressions. Setting opens one settings screen from
 * the popup menu, Body and Cusp read longitudes from the chart's object list, and MarsAspects
 * reads Mars's aspect list and goes back so the next command starts from the chart.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static AstrologicalChartsPro.Tests.Shown;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>
    /// The settings screens of the popup beside the chart and About, run on the device from the app's
    /// start. The chart is the stored natal of Donald Trump (1946-06-14 10:54 GMT-4, New York).
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Runs three commands in order: tap the popup button, choose the named item, then dump the
        /// screen. It returns that dump while the process stays on the settings screen, so the
        /// caller's next commands act on it.
        /// </summary>
        static string Setting(AppProcess app, string item) => app.Run("tap ibPopupMenu", "menu " + item, "screen");

        /// <summary>
        /// Expects the sign abbreviation in group 1 and the "D°M'" text in group 2, the two groups
        /// that the patterns in Body and Cusp capture, and passes both to Lng.
        /// </summary>
        static double Degrees(Match m) => Lng(m.Groups[1].Value, m.Groups[2].Value);

        /// <summary>Longitude of a body (by its icon) in the chart's list of objects.</summary>
        static double Body(string screen, string icon) =>
            Degrees(Regex.Match(screen, "image (\\w{3})Sym \\| image " + icon + " \\| \"(\\d+°\\d+')\""));

        /// <summary>Longitude of a house cusp (I..XII) in the chart's list.</summary>
        static double Cusp(string screen, string house) =>
            Degrees(Regex.Match(screen, "image (\\w{3})Sym \\| \"" + house + "\" \\| \"(\\d+°\\d+')\""));

        /// <summary>The aspect list that tapping Mars (row 4 of the chart's list) shows.</summary>
        static string MarsAspects(AppProcess app)
        {
            // Row 4 is picked by position, so an object added or hidden above Mars would make this
            // read another body's aspects.
            string list = app.Run("pick lvRadixInfo 4", "screen");
            // Going back returns to the chart, so later Setting or Screen calls start from the
            // main screen. The list text was already captured.
            app.Run("back");
            return list;
        }

        /// <summary>
        /// Picks spinner row 3 for the house system, row 1 for the zodiac and row 1 for the terms.
        /// It then reads the result in a second process over the same data, so the checks show that
        /// the choices were stored and not only applied.
        /// </summary>
        [Fact]
        public void HouseSystemAndSiderealZodiacChangeTheChartAndAreKeptAfterARestart()
        {
            using (var app = Natal())
            {
                string screen = app.Screen();
                double sunTropical = Body(screen, "Sun");
                Assert.NotEqual(Cusp(screen, "I") % 30, Cusp(screen, "II") % 30, 2);
                Setting(app, "NatalSetting");
                app.Run("pick spinnerHouse 3", "pick spinnerZod 1", "pick spinnerTerms 1", "back");
                // Passing the first app's DataDir starts a fresh process over the stored files, so
                // this chart reflects whatever the settings screen saved.
                using (var next = Natal(dataDir: app.DataDir))
                {
                    string screen2 = next.Screen();
                    Assert.Contains("tvSystem2 TextView \"Equal (Asc)\"", screen2);
                    // Equal houses from the Ascendant: every cusp 30° on from the one before.
                    double asc = Cusp(screen2, "I");
                    // The modulo 360 covers an Ascendant past 330°: an Ascendant at 345° puts cusp
                    // II at 15°, not 375°.
                    Assert.Equal((asc + 30) % 360, Cusp(screen2, "II"), 2);
                    // Cusp VII lies half the circle from the Ascendant.
                    Assert.Equal((asc + 180) % 360, Cusp(screen2, "VII"), 2);
                    // Lahiri: the Swiss Ephemeris gives an ayanamsa of 23.109° at the birth.
                    Assert.Equal(23.109, sunTropical - Body(screen2, "Sun"), 1);
                    // Reopening the settings in the new process checks that the spinners show the
                    // stored rows, not only that the chart changed.
                    string settings = Setting(next, "NatalSetting");
                    Assert.Contains("spinnerHouse Spinner selected 3", settings);
                    Assert.Contains("spinnerZod Spinner selected 1", settings);
                    // The second terms variant gives the water signs Mars by day too: Venus, Saturn and Pluto stand in Cancer.
                    var trips = Regex.Matches(next.Run("back", "tap ibAbout", "tab 1", "screen"), "image (\\w+) \\| \"[^\"]+\" \\| image cncSym");
                    // With three equal entries, the sequence check pins down both the count and
                    // the ruler's name.
                    Assert.Equal(new[] { "Mars", "Mars", "Mars" }, trips.Select(m => m.Groups[1].Value));
                }
            }
        }

        /// <summary>
        /// Builds a lot from three objects and two operators in the planet editor, then shows it.
        /// The chart must place it exactly on cusp IV, because adding and subtracting the Ascendant
        /// cancel out.
        /// </summary>
        [Fact]
        public void NewLotFromTheEditorShowsInTheChartAtOnceWithItsFormula()
        {
            using (var app = Natal())
            {
                Setting(app, "PlanetSetting");
                // Formula: Ic + Asc - Asc, that is the Ic; spinner rows 14 = Ic, 11 = Asc.
                app.Run("menu qa3", "type edorGrebNazv Test lot", "pick spObject1 14", "pick spZnak1 1", "pick spObject2 11", "pick spZnak2 0", "pick spObject3 11", "menu data_change");
                string lots = app.Screen();
                // The new lot lands in row 12, with the Earth icon and its name followed by the
                // formula.
                Assert.Contains("12: image Earth | \"Test lot Ic+Asc-Asc\"", lots);
                // The @12 suffix addresses the checkbox in row 12, the new lot's row, before the
                // editor is left.
                app.Run("check rbShowAsp0@12", "back");
                string screen = app.Screen();
                // Compared to two decimals. For example, an Ic of 120.5° gives 120.5 + Asc - Asc =
                // 120.5°.
                Assert.Equal(Cusp(screen, "IV"), Body(screen, "Earth"), 2);
            }
        }

        /// <summary>
        /// Uses the default chart rather than Natal. Checking rbNoUse0 in row 3 turns Mercury off,
        /// and both the wheel's drawing report and the object list must lose it.
        /// </summary>
        [Fact]
        public void ObjectSwitchedOffLeavesTheWheelAndTheList()
        {
            using (var app = new AppProcess())
            {
                // The spaces on both sides keep the match to the whole word.
                Assert.Contains(" Mercury ", app.Screen());
                Setting(app, "PlanetSetting");
                app.Run("check rbNoUse0@3", "back");
                // Single requires exactly one line from the wheel's drawing report and throws if
                // the wheel was drawn twice or not at all.
                Assert.DoesNotContain(" Mercury ", app.Screen().Split('\n').Single(l => l.Contains("ZodiacCircleView drew")));
                Assert.DoesNotContain("image Mercury", app.Screen());
            }
        }

        /// <summary>
        /// Before the change, Mars has a sextile with the Sun and a trine with the Moon at 114°26'.
        /// That is more than 5° from an exact 120°, so trine orbs of 5 drop the trine, and
        /// switching the sextile off removes the other aspect.
        /// </summary>
        [Fact]
        public void AspectLevelAndOrbsDecideTheChartsAspects()
        {
            using (var app = Natal())
            {
                string before = MarsAspects(app);
                Assert.Contains("image asp60_3 | image Sun | image Mars", before);
                Assert.Contains("image asp120_3 | image Moon | image Mars | \"114°26'\"", before);
                Setting(app, "AspectSetting");
                // Sextile off; trine orb 6 -> 5 for the planets, 7 -> 5 for group 1 (Sun, Moon).
                app.Run("check aspAct1@4", "tap btn_1b2@5", "tap btn_2b2@5", "tap btn_2b2@5", "back");
                // Zero rows means both the sextile and the trine are gone, so neither setting was
                // ignored.
                Assert.Contains("ListView 0 rows", MarsAspects(app));
            }
        }

        /// <summary>
        /// The Moon–Mars trine, 5°33' from exact, appears and disappears as the rule for pairs from
        /// different orb groups changes and as the Moon leaves its group.
        /// </summary>
        [Fact]
        public void OrbBetweenGroupsAndThePlanetsOrbGroupDecideAPairsOrb()
        {
            using (var app = Natal())
            {
                Setting(app, "AspectSetting");
                // Only the planets' trine orb drops to 5 here. The Moon's group keeps 7, so
                // whether the pair counts depends on which of the two orbs applies.
                app.Run("tap btn_1b2@5", "back");
                // Moon (group 1, trine orb 7) and Mars (no group, 5), 5°33' apart: the wider orb counts by default.
                Assert.Contains("image Moon | image Mars", MarsAspects(app));
                // Row 3 is the pair of group 1 with the ungrouped planets: the narrower orb, then the mean.
                Setting(app, "ARulerSetting");
                // Rows splits the dump into lvMain rows. In row 3, radioButton1 selects the
                // narrower orb.
                Assert.Contains("radioButton1 [x]", Rows(app.Run("tab 1", "check radioButton1@3", "screen"), "lvMain")[3]);
                app.Run("back");
                // Under the narrower orb of 5, the 5°33' gap is out of orb.
                Assert.DoesNotContain("image Moon | image Mars", MarsAspects(app));
                Setting(app, "ARulerSetting");
                // radioButton3 selects the mean: (7 + 5) / 2 = 6, which covers 5°33' again.
                app.Run("tab 1", "check radioButton3@3", "back");
                Assert.Contains("image Moon | image Mars", MarsAspects(app));
                // The Moon without a group has the planets' orb 5.
                Setting(app, "ARulerSetting");
                // The @2 suffix addresses row 2, the Moon's row. Spinner row 0 removes its group,
                // so both bodies get 5 and the rule set for row 3 no longer applies.
                app.Run("pick spinnerPlOrbGroup@2 0", "back");
                Assert.DoesNotContain("image Moon | image Mars", MarsAspects(app));
            }
        }

        /// <summary>
        /// The square icon's suffix follows the colour setting: asp90_7 by default and asp90_3 once
        /// rbColor3 is checked in row 4. Dark mode also changes the popup button image and the
        /// natal tabs screen.
        /// </summary>
        [Fact]
        public void DarkModeAndAspectColourChangeTheScreens()
        {
            using (var app = new AppProcess())
            {
                Assert.Contains("asp90_7", app.Screen());
                Setting(app, "AspectColors");
                app.Run("check rbDark@0", "check rbColor3@4", "check rbSolid@1", "back");
                string screen = app.Screen();
                Assert.Contains("ibPopupMenu ImageButton image MainSettingsBlack", screen);
                Assert.Contains("asp90_3", screen);
                Assert.DoesNotContain("asp90_7", screen);
                // Dark mode reaches other screens too: the natal tabs open under their dark screen
                // name.
                Assert.StartsWith("NatalTabsDark", app.Run("tap ibNatal", "screen"));
            }
        }

        /// <summary>
        /// Compares the ruler chain before and after loading the traditional preset, then sets the
        /// Sun's exaltation sign and reads its dignity row.
        /// </summary>
        [Fact]
        public void RulerTableAndExaltationChangeChainsAndDignities()
        {
            using (var app = Natal())
            {
                // With the default rulers, Pluto appears in the chain. After the preset, the chain
                // holds only the seven bodies listed below.
                Assert.Contains(" Pluto", app.Run("tap tvChain", "screen"));
                app.Run("back");
                Setting(app, "ARulerState");
                // Preset 1, the traditional rulers, closes the screen.
                app.Run("menu 1");
                // The bitmaps are matched in drawing order as one string, so both the set and the
                // order of rulers are checked.
                Assert.Contains("ChainPlanetView drew: bitmaps Mercury Sun Jupiter Moon Venus Mars Saturn; texts", app.Run("tap tvChain", "screen"));
                app.Run("back");
                Setting(app, "ARulerState");
                // Sun (22°55' Gemini) exalted in Gemini.
                app.Run("tab 3", "pick stateZodiacSpiner@0 3", "back");
                // menu 2 opens the dignity table. The Sun's row gives its sign, its degree within
                // the sign, the full longitude (60° for Aries and Taurus plus 22°55' = 82°55'),
                // its house X and the new dignity.
                Assert.Contains("image Sun | image gemSym | \"22°55'\" | \"82°55'42\"\" | \"X\" | \"   Exaltation\"", app.Run("menu 2", "screen"));
            }
        }

        /// <summary>
        /// Turns the house lines off and aspect drawing on for row 0, the first house and
        /// Ascendant. The wheel loses its house numbers, and the Ascendant gains an aspect list
        /// that includes Mars.
        /// </summary>
        [Fact]
        public void HouseSettingsHideTheHouseLinesAndDrawAspectsToTheAscendant()
        {
            using (var app = Natal())
            {
                string wheel = app.Screen();
                // While house lines are shown, the wheel's drawn texts begin with the house
                // numbers.
                Assert.Contains("texts \"1\" \"2\"", wheel);
                // Before the change, aspects are off for row 0.
                Assert.Contains("\"I house & Asc\" | chbAspectUse [ ]", Setting(app, "HouseSetting"));
                // Checking chbAspectDraw alone is enough, because it also switches chbAspectUse
                // on, as the next test shows for row 9.
                app.Run("check chbShowHouseLines", "check chbAspectDraw@0", "back");
                Assert.DoesNotContain("texts \"1\" \"2\"", app.Screen());
                // Mars (26°46' Leo) is 3°02' from the Ascendant (29°48' Leo).
                Assert.Contains("image asp0_3 | image Mars | \"I\" | \"3°02'\"", app.Run("pick lvRadixInfo 12", "screen"));
            }
        }

        /// <summary>
        /// Steps through row 9's two checkboxes. Checking drawing switches use on, clearing use
        /// clears drawing, and checking use again leaves drawing off.
        /// </summary>
        [Fact]
        public void HouseAspectDrawingNeedsUseAndUseOffClearsDrawing()
        {
            using (var app = new AppProcess())
            {
                Setting(app, "HouseSetting");
                app.Run("check chbAspectDraw@9");
                // Drawing checked first: use follows it to [x].
                Assert.Contains("9: \"X house & Mc\" | chbAspectUse [x] \"Aspects\" | chbAspectDraw [x]", app.Screen());
                app.Run("check chbAspectUse@9");
                // Use cleared: drawing is cleared with it.
                Assert.Contains("9: \"X house & Mc\" | chbAspectUse [ ] \"Aspects\" | chbAspectDraw [ ]", app.Screen());
                app.Run("check chbAspectUse@9");
                // Use checked again: drawing stays off until it is checked itself.
                Assert.Contains("9: \"X house & Mc\" | chbAspectUse [x] \"Aspects\" | chbAspectDraw [ ]", app.Screen());
            }
        }

        [Fact]
        public void AboutStartsTheStorePageAndTheMailToSupport()
        {
            using (var app = new AppProcess())
            {
                string about = app.Run("tap btnMenu", "menu aAbout", "screen");
                // Line narrows the year check to the textViewCopy line, so the year cannot match
                // elsewhere on the screen.
                Assert.Contains("(C) " + DateTime.Today.Year + " ", Line(about, "textViewCopy"));
                // The intent report comes back in the tap's own output, so no screen dump is
                // needed.
                Assert.Contains("intent: android.intent.action.VIEW ", app.Run("tap button_btn"));
                Assert.Contains("intent: android.intent.action.SEND ", app.Run("tap textViewEmail"));
            }
        }

        /// <summary>
        /// Opening the natal settings and going back without a change keeps the process alive.
        /// Toggling the language checkbox ends it, and the next process over the same data starts
        /// in Russian.
        /// </summary>
        [Fact]
        public void RussianLanguageEndsTheProcessOnlyWhenToggledAndTheNextStartIsRussian()
        {
            using (var app = new AppProcess())
            {
                Setting(app, "NatalSetting");
                app.Run("back");
                // An open and back with no change leaves the process running.
                Assert.False(app.Killed);
                Setting(app, "NatalSetting");
                // The kill is reported in the output of the back press that leaves the screen.
                Assert.Contains("process killed", app.Run("check checkBoxLanguage", "back"));
                Assert.True(app.Killed);
                using (var next = Natal(dataDir: app.DataDir))
                {
                    // The Cyrillic place name shows that the stored language applies from the
                    // first screen, while the coordinates keep their format.
                    Assert.Contains("tvGeo1 TextView \"Нью-Йорк 40°42'N 74°00'W\"", next.Screen());
                    Assert.Contains("checkBoxLanguage CheckBox [x]", Setting(next, "NatalSetting"));
                }
            }
        }

        /// <summary>
        /// Seek bar steps map to orb percentages, step 4 to 20% and step 6 to 30%, which fits 5%
        /// per step. Picking spinnerDegrees row 1 on a phone switches the wheel to
        /// ZodiacCircleFabletView, while a tablet hides the spinner.
        /// </summary>
        [Fact]
        public void OrbPercentagesAreShownAndDegreeDisplayIsPhoneOnly()
        {
            using (var app = new AppProcess())
            {
                Setting(app, "NatalSetting");
                string settings = app.Run("pick seekBarFatAspOrb 4", "pick seekBarHideAspAft 6", "pick spinnerDegrees 1", "screen");
                Assert.Contains("textViewFatAspOrb TextView \"Bold aspects up to orb 20%\"", settings);
                Assert.Contains("textViewHideAspAft TextView \"Hide aspects after orb 30%\"", settings);
                Assert.Contains("ZodiacCircleFabletView drew", app.Run("back", "screen"));
            }
            // A tablet-mode process gets its own using block, so the phone process above is
            // disposed first.
            using (var app = new AppProcess(tablet: true))
                Assert.Contains("spinnerDegrees Spinner gone", Setting(app, "NatalSetting"));
        }
    }
}
