/*
 * Drives a fresh app process per test through scripted taps, picks, typed text and menu items, and
 * checks the text dump of each screen against expected dates, offsets and positions. Run returns
 * the output of its commands, so a run ending in "screen" yields the view where the commands
 * stopped. Toasts and other messages appear in the output of the command that caused them. A
 * second process opened on the same DataDir sees what the first one saved, and the tablet flag
 * selects the tablet layouts with their own view names.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static AstrologicalChartsPro.Tests.Shown;

namespace AstrologicalChartsPro.Tests
{
    /// <summary>
    /// The current moment and place, cities and user places, saved charts, birth data, chart types and
    /// backup, each run on the device from the app's start. Expected positions come from the Swiss Ephemeris,
    /// offsets from the IANA zones.
    /// </summary>
    public class ChartInputTests
    {
        // Rows of the country spinner (sorted by name) and the time-zone spinners (sorted by zone name).
        const int Britain = 19, Emirates = 148, States = 149, Tokyo = 279;

        [Fact]
        public void CurrentMomentAndPlaceRedrawTheChart()
        {
            using (var app = new AppProcess())
            {
                // The country is picked before the date and time are set, and all three then serve
                // the main chart as the current moment and place.
                app.Run("tap ibSettings", "pick sp_country " + Emirates, "tap button_date", "date 2000 1 1", "tap button_time", "time 4 0");
                Assert.Contains("\"Dubai\"", app.Screen());
                string main = app.Run("menu home", "screen");
                // 2000-01-01 04:00 at GMT+4 is 0h UT: Sun 279.86 (Capricorn 9°51'), Moon 217.29 (Scorpio 7°17').
                Assert.Contains("01/01/2000 04:00 GMT+4:00", Line(main, "tvNameDate1"));
                Assert.Contains("Dubai", Line(main, "tvGeo1"));
                // Minutes are cut, not rounded: the Sun's 279.86 less 270 for Capricorn is 9.86°,
                // and 0.86 × 60 = 51.6 shows as 9°51'.
                Assert.Contains("image capSym | image Sun | \"9°51'\"", main);
                Assert.Contains("image scoSym | image Moon | \"7°17'\"", main);
            }
        }

        [Fact]
        public void CityFromTheSearchGivesItsZoneAndTheOffsetForTheDate()
        {
            using (var app = new AppProcess())
            {
                // The date is set to July before the city is chosen, so the first offset read is
                // the summer one.
                app.Run("tap ibSettings", "tap button_date", "date 2000 7 1", "pick sp_country " + States, "tap sp_city");
                // The first letter is upper-cased and the rest must match: "new y" finds nothing, so all cities stay.
                Assert.DoesNotContain("list ListView 1 rows", app.Run("type etSearch new y", "screen"));
                Assert.Contains("list ListView 1 rows", app.Run("type etSearch new Y", "screen"));
                string summer = app.Run("item 0", "screen");
                // Picking the single remaining row fills in the city's coordinates, its IANA zone
                // and the offset for the chosen date.
                Assert.Contains("\"40°42'N 74°00'W\" | \"New York\"", summer);
                Assert.Contains("* \"America/New_York\"", summer);
                Assert.Contains("GMT-4:00", Line(summer, "tv_GMT_t"));
                // Changing only the date to January gives New York's standard offset of GMT-5, so
                // the offset follows the date, not just the city.
                Assert.Contains("GMT-5:00", Line(app.Run("tap button_date", "date 2000 1 1", "screen"), "tv_GMT_t"));
            }
        }

        [Fact]
        public void NewPlaceIsSavedEditedAndKeptAfterRestart()
        {
            using (var app = new AppProcess())
            {
                // The longitude is typed with a comma and later shows as 139°15'E, so it is read
                // as 139.25 (0.25 × 60 = 15'), just as 35.5 becomes 35°30'N.
                app.Run("tap ibSettings", "menu gps", "type txtCityName Hilltop", "type txtLat 35.5", "type txtLng 139,25");
                Assert.Contains("* \"Asia/Tokyo\"", app.Run("pick spTimeZone " + Tokyo, "screen"));
                // Saving with data_change lands on the transit data screen, with the new place
                // filed under "My places" and the Tokyo offset.
                string transit = app.Run("menu data_change", "screen");
                Assert.StartsWith("TransitDataActivity", transit);
                Assert.Contains("\"35°30'N 139°15'E\" | \"Hilltop\"", transit);
                Assert.Contains("* \"My places\"", transit);
                Assert.Contains("GMT+9:00", Line(transit, "tv_GMT_t"));
                Assert.Contains("\"Hilltop\"", Line(app.Run("menu editCity", "screen"), "txtCityName"));
                // Renaming in the place editor and saving again shows the new name on the transit
                // screen.
                Assert.Contains("\"Hill Top\"", app.Run("type txtCityName Hill Top", "menu data_change", "screen"));
                app.Run("menu home");
                // The second process opens on the same data folder, so the renamed place must
                // still be the current one on the main screen and in settings.
                using (var again = new AppProcess(dataDir: app.DataDir))
                {
                    Assert.Contains("Hill Top 35°30'N 139°15'E", Line(again.Screen(), "tvGeo1"));
                    Assert.Contains("\"Hill Top\"", again.Run("tap ibSettings", "screen"));
                }
            }
        }

        [Fact]
        public void ChosenChartsBecomeThePersonsAndSwap()
        {
            using (var app = new AppProcess())
            {
                string natals = app.Run("tap ibNatal", "screen");
                // The app starts with four sample charts.
                Assert.Contains("lvNatals ListView 4 rows", natals);
                Assert.Contains("\"Donald Trump\"", natals);
                // Row 3 goes to the first tab and row 2 to the second, then chart type 2 makes a
                // two-person chart from them.
                app.Run("pick lvNatals 3", "tab 1", "pick lvNatals 2", "menu home", "tap ibChartSelect", "pick lw 2");
                string both = app.Run("menu home", "screen");
                // Putin's 06:30 UT birth shows as 09:30 at his GMT+3 offset.
                Assert.Contains("Vladimir Putin Tue 10/07/1952 09:30 GMT+3:00", Line(both, "tvNameDate1"));
                Assert.Contains("Melania Trump", Line(both, "tvNameDate2"));
                // Suns: Putin 1952-10-07 06:30 UT 193.93 (Libra 13°55'), Melania 1970-04-26 11:00 UT 35.79 (Taurus 5°47').
                Assert.Contains("image libSym | image tauSym | image Sun | image Sun2 | \"13°55'\" | \"5°47'\"", both);
                // Swapping from the chart list exchanges the persons, and with them the order of
                // the sign images and degrees.
                string swapped = app.Run("tap ibNatal", "menu itemSwapNatal", "screen");
                Assert.Contains("Melania Trump", Line(swapped, "tvNameDate1"));
                Assert.Contains("Vladimir Putin", Line(swapped, "tvNameDate2"));
                Assert.Contains("image tauSym | image libSym | image Sun | image Sun2 | \"5°47'\" | \"13°55'\"", swapped);
            }
        }

        [Fact]
        public void NewBirthChartTakesTheZoneOffsetAndPhotoAndIsDrawn()
        {
            using (var app = new AppProcess())
            {
                string photo = Path.Combine(app.DataDir, "face.png");
                // The bytes are written to a file in the data folder so that the photo picker can
                // be answered with its path.
                File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
                app.Run("tap ibNatal", "menu itemAddNatal", "type txtName Ann Test", "tap buttonDate", "date 1990 7 15",
                    "tap buttonTime", "time 8 30", "pick spCountry " + States, "tap spCity", "type etSearch New Y", "item 0");
                // picked answers the open file chooser with that path; the form then shows the
                // image under the file name with a further .png added.
                string form = app.Run("tap buttonSelectPhoto", "picked " + photo, "screen");
                // July 1990 in New York gives offset 4 with the minus button, GMT-4: 08:30 local
                // plus 4 hours is the 12:30 UT below.
                Assert.Contains("* \"4\"", form);
                Assert.Contains("rbMinus RadioButton [x]", form);
                Assert.Contains("imgNatalPhoto ImageView image face.png.png", form);
                Assert.Contains("\"Ann Test\" | image face.png.png", app.Run("tap buttonSave", "screen"));
                string main = app.Run("menu home", "screen");
                // 1990-07-15 12:30 UT in New York: Sun 112.77 (Cancer 22°45'), Placidus Ascendant 145.74 (Leo 25°44'), Moon
                // 23.55 (the app's line between the day's rows gives Aries 23°34').
                Assert.Contains("Ann Test Sun 07/15/1990 08:30 GMT-4:00", Line(main, "tvNameDate1"));
                Assert.Contains("image cncSym | image Sun | \"22°45'\"", main);
                Assert.Contains("image ariSym | image Moon | \"23°34'\"", main);
                // "I" marks the Ascendant: 145.74 less 120 for Leo is 25.74°, and 0.74 × 60 = 44.4
                // gives 25°44'.
                Assert.Contains("image leoSym | \"I\" | \"25°44'\"", main);
            }
        }

        [Fact]
        public void EveryChartTypeRedrawsAndTheSolarReturnComesFirst()
        {
            using (var app = new AppProcess())
            {
                app.Run("tap ibSettings", "pick sp_country " + Emirates, "tap button_date", "date 2020 1 1", "menu home");
                // Row 9 of the chart type list is the solar return, unchecked at first.
                Assert.Contains("9: [ ] \"Solar (planet) return\"", app.Run("tap ibChartSelect", "screen"));
                // Trump's Sun (82.93) came back on 2019-06-14 at 06:06 UT, 10:06 at GMT+4.
                Assert.Matches("\\* .*\"GMT\\+4:00\" \\| \"Fri 06/14/2019 10:0[56]\"", app.Run("pick lw 9", "menu home", "screen"));
                // Chart types with a second person; for every other type the second name line is
                // hidden, and its dump ends in gone.
                int[] dual = { 1, 2, 3, 4, 5, 6, 7, 8, 11, 12 };
                // All 15 rows of the type list are tried in turn, each going from the chart
                // selector back to the main screen.
                for (int type = 0; type < 15; type++)
                {
                    string main = app.Run("tap ibChartSelect", "pick lw " + type, "menu home", "screen");
                    Assert.StartsWith("AstroChartActivity", main);
                    Assert.Equal(dual.Contains(type), !Line(main, "tvNameDate2").EndsWith("gone"));
                }
                // Type 11 takes Putin as its second chart.
                Assert.Contains("Vladimir Putin", Line(app.Run("tap ibChartSelect", "pick lw 11", "menu home", "screen"), "tvNameDate2"));
                // The whole transcript, not only the last screen, is checked for exception text.
                Assert.DoesNotContain("Exception", app.Transcript);
            }
        }

        [Fact]
        public void ExportedChartsComeBackOnImportFromTheChosenFolder()
        {
            using (var app = new AppProcess())
            {
                app.Run("tap btnMenu", "menu AOptions", "tap buttonFolderPath");
                // The folder list starts at the top of the storage path; go down to the data folder's sdcard/Download.
                var parts = app.DataDir.Split('/', StringSplitOptions.RemoveEmptyEntries).Concat(new[] { "sdcard", "Download" }).ToArray();
                for (int i = 1; i < parts.Length; i++)
                {
                    string here = "/" + string.Join("/", parts.Take(i));
                    // The row index comes from listing the real subfolders without hidden ones, so
                    // the test relies on the app listing them in the same order as
                    // Directory.GetDirectories.
                    var rows = Directory.GetDirectories(here).Select(Path.GetFileName).Where(n => !n.StartsWith(".")).ToList();
                    Assert.Contains("TextView \"" + here + "/" + parts[i] + "\"", app.Run("item " + rows.IndexOf(parts[i]), "screen"));
                }
                string folder = "/" + string.Join("/", parts);
                // positive confirms the folder, which the options screen then shows.
                Assert.Contains("\"" + folder + "\"", app.Run("button positive", "screen"));
                // Before any export the folder holds no NatalData file, so the import fails.
                Assert.Contains("toast: File not found", app.Run("tap buttonImportBase"));
                app.Run("tap buttonExportBase", "back");
                // Export writes the NatalData file into the chosen folder.
                Assert.True(File.Exists(Path.Combine(folder, "NatalData")));
                // A chart added after the export is not in the file.
                Assert.Contains("\"Zed\"", app.Run("tap ibNatal", "menu itemAddNatal", "type txtName Zed", "tap buttonSave", "screen"));
                Assert.Contains("toast: Imported successfully", app.Run("menu home", "tap btnMenu", "menu AOptions", "tap buttonImportBase"));
                string natals = app.Run("tap ibNatal", "screen");
                // Importing replaces the chart list with the file's contents: four rows again and
                // no Zed.
                Assert.Contains("lvNatals ListView 4 rows", natals);
                Assert.DoesNotContain("Zed", natals);
            }
        }

        [Fact]
        public void EmptyNamesAndBadCoordinatesAreRefused()
        {
            using (var app = new AppProcess())
            {
                // Saving a chart without a name is refused, and the editor stays open.
                Assert.Contains("toast: The text is empty", app.Run("tap ibNatal", "menu itemAddNatal", "tap buttonSave"));
                Assert.StartsWith("EditNatalActivity", app.Screen());
                app.Run("tap buttonCancel", "menu home", "tap ibSettings", "menu gps");
                // A new place without a name is refused too; a latitude of 95 is then refused
                // while the place editor stays open.
                Assert.Contains("toast: The text is empty", app.Run("menu data_change"));
                Assert.Contains("toast: Latitude must be from -90 to 90", app.Run("type txtCityName Nowhere", "type txtLat 95", "menu data_change"));
                Assert.StartsWith("EditCityActivity", app.Screen());
            }
            using (var tablet = new AppProcess(tablet: true))
            {
                // On the tablet, adding a chart without a name through the transit-to-natal action
                // is refused, and the list keeps its four rows.
                Assert.Contains("toast: Enter a name for the chart", tablet.Run("tap ibNatal", "menu action_transit_to_natal", "menu action_add"));
                Assert.Contains("listView1 ListView 4 rows", tablet.Screen());
            }
        }

        [Fact]
        public void BuiltInPlaceIsNotEditableAndTheLastChartStays()
        {
            using (var app = new AppProcess())
            {
                // A place from the built-in list cannot be edited.
                Assert.Contains("toast: This item cannot be edited", app.Run("tap ibSettings", "pick sp_country " + Britain, "menu editCity"));
                app.Run("menu home", "tap ibNatal");
                // Three confirmed deletes take the four sample charts down to one.
                for (int i = 0; i < 3; i++)
                    app.Run("menu itemDeleteNatal", "button positive");
                // The last chart cannot be deleted, so the list keeps one row.
                Assert.Contains("toast: There are no charts", app.Run("menu itemDeleteNatal"));
                Assert.Contains("lvNatals ListView 1 rows", app.Screen());
            }
        }

        [Fact]
        public void NewCatalogTakesACutChartAndSearchFindsIt()
        {
            using (var app = new AppProcess())
            {
                // With no catalog chosen, OK in the catalog dialog keeps every chart listed.
                app.Run("tap ibNatal", "tap btnCatalog", "pick catalogsListView 0", "button positive", "tap btnCatalog", "button positive");
                Assert.Contains("btnCatalog Button \"All catalogs\"", app.Screen());
                // The chart found by the search is the one cut, not the one tapped before.
                app.Run("pick lvNatals 0", "menu itemSearchNatal", "type editTextField melania", "item 0", "menu itemCutNatal",
                    "tap btnCatalog", "tap btnAdd", "type editTextValue Friends", "tap btnSave");
                // positive closes the catalog dialog on the new Friends catalog, and insert puts
                // the cut chart there as its only row.
                string friends = app.Run("button positive", "menu itemInsertNatal", "screen");
                Assert.Contains("btnCatalog Button \"Friends\"", friends);
                Assert.Contains("lvNatals ListView 1 rows", friends);
                Assert.Contains("\"Melania Trump\"", friends);
                // Catalog row 1 is renamed to Family, and after confirming, the chart list shows
                // three rows.
                app.Run("tap btnCatalog", "pick catalogsListView 1", "tap btnEdit", "type editTextValue Family", "tap btnSave", "button positive");
                Assert.Contains("lvNatals ListView 3 rows", Line(app.Screen(), "lvNatals"));
                // Searching from there switches the view to Friends, the catalog of the found
                // chart, and marks its row.
                string found = app.Run("menu itemSearchNatal", "type editTextField melania", "item 0", "screen");
                Assert.Contains("btnCatalog Button \"Friends\"", found);
                Assert.Matches("\\[x\\].*\"Melania Trump\"", found);
                Assert.Contains("\"Family\"", app.Run("tap btnCatalog", "screen"));
                // Delete in a catalog without charts deletes nothing.
                app.Run("tap btnAdd", "type editTextValue Empty", "tap btnSave", "button positive");
                Assert.Contains("lvNatals ListView 0 rows", app.Run("menu itemDeleteNatal", "button positive", "screen"));
            }
        }

        [Fact]
        public void RelocationKeepsTheInstantAndAnUnchangedPlaceIsRefused()
        {
            using (var app = new AppProcess())
            {
                // Trump, 1946-06-14 10:54 at GMT-4 in New York, moved to Britain (GMT+1 in June 1946).
                Assert.Contains("toast: The place is unchanged", app.Run("tap ibNatal", "pick lvNatals 0", "menu itemEditNatal", "tap buttonRelocation"));
                // 10:54 at GMT-4 is 14:54 UT; at Britain's GMT+1 the same instant is 15:54, now
                // with the plus button.
                string moved = app.Run("pick spCountry " + Britain, "tap buttonRelocation", "screen");
                Assert.Contains("\"15:54\"", Line(moved, "tvTime"));
                Assert.Contains("rbPlus RadioButton [x]", moved);
                // Relocating again to the place just set is refused in the same way.
                Assert.Contains("toast: The place is unchanged", app.Run("tap buttonRelocation"));
            }
        }

        [Fact]
        public void SearchedChartGivesTheTransitMomentAndPlace()
        {
            using (var app = new AppProcess())
            {
                // Picking the found chart copies its date, offset and place into the transit
                // settings, with Use GPS unchecked.
                string transit = app.Run("tap ibSettings", "menu searchNatal", "type editTextField lud", "item 0", "screen");
                Assert.Contains("\"01/06/1958\"", Line(transit, "tv_date"));
                Assert.Contains("GMT+3:00", Line(transit, "tv_GMT_t"));
                Assert.Contains("[ ] \"Use GPS\"", transit);
                string main = app.Run("menu home", "screen");
                // The main chart then shows that moment under the name Now, with Kaliningrad as
                // the place.
                Assert.Contains("Now Mon 01/06/1958 12:00 GMT+3:00", Line(main, "tvNameDate1"));
                Assert.Contains("Kaliningrad", Line(main, "tvGeo1"));
            }
        }

        [Fact]
        public void ProfectionStepIsKeptAndTabletShowNatalShowsIt()
        {
            using (var app = new AppProcess())
            {
                // Rows 13 and 2 of the profection spinners are 60° and 3 years, and the selector
                // still shows both when reopened after going home.
                app.Run("tap ibChartSelect", "pick lw 8", "pick spDegrProf 13", "pick spYearProf 2", "menu home");
                string selector = app.Run("tap ibChartSelect", "pick lw 8", "screen");
                Assert.Contains("* \"60°\"", selector);
                Assert.Contains("* \"3 years\"", selector);
            }
            using (var tablet = new AppProcess(tablet: true))
            {
                // Secondary progressions: with "Show natal" the wheel has the natal and the progressed planets.
                string shown = tablet.Run("tap ibChartSelect", "pick lvDiagramSettingsList 3", "menu home", "screen");
                Assert.Contains(" Sun2 ", Line(shown, "ZodiacCircleTabletView"));
                // check toggles Show natal off again, leaving only the chart's own planets: Sun
                // without the 2.
                string hidden = tablet.Run("tap ibChartSelect", "check chbShowNatalInFuture", "menu home", "screen");
                Assert.DoesNotContain(" Sun2 ", Line(hidden, "ZodiacCircleTabletView"));
                Assert.Contains(" Sun ", Line(hidden, "ZodiacCircleTabletView"));
            }
        }
    }
}
