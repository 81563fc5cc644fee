/*
 * Keeps the app's settings in an Android SharedPreferences file named "astropro" and fills that
 * file with default values. The static constructor opens the store once. If the store is empty, it
 * writes a full set of defaults in one commit. It then runs a chain of upgrade steps, each gated
 * by a key count or a marker key, which add or rewrite only the entries an older store lacks.
 * Shared helper methods write the grouped tables (aspect orbs, sign and planet tables, planet
 * groups), so the first-run path and the upgrade path produce the same keys. Most keys join a
 * prefix and an enum member name, e.g. "Orbis" + AspectType.Asp0 gives "OrbisAsp0". Callers read
 * through Prefs or the indexer and write through the typed setters, each of which commits at once.
 */
using System;
using System.Linq;
using Android.Content;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// A single instance, built only by the static constructor and handed out through Sdc. All data
    /// lives in the static prefs field, so the instance exists to carry the indexer.
    /// </summary>
    public class SettingsDataContext
    {
        /// <summary>
        /// The one instance, assigned before any default or upgrade step runs.
        /// </summary>
        private static SettingsDataContext settings;

        /// <summary>
        /// Handle to the "astropro" preferences file; every read and write in this class goes
        /// through it.
        /// </summary>
        private static ISharedPreferences prefs;

        /// <summary>
        /// Private, so outside code cannot create instances; the static constructor makes the only
        /// one.
        /// </summary>
        private SettingsDataContext() { }

        /// <summary>
        /// The runtime runs this once, before the first use of any member of the class, and
        /// Android.App.Application.Context must be available by then. Order matters here: the
        /// first-run defaults are committed before the upgrade checks, so those checks see the
        /// defaults and skip the steps whose marker keys were just written.
        /// </summary>
        static SettingsDataContext()
        {
            settings = new SettingsDataContext();
            // Private mode keeps the file to this app. prefs.All is read again in every check
            // below, so each check sees the commits made by the steps before it.
            prefs = Android.App.Application.Context.GetSharedPreferences("astropro", FileCreationMode.Private);
            // An empty store has no key of any type yet, so this branch runs only on a first
            // start.
            if (prefs.All.Count == 0)
            {
                // All first-run values go into this one editor and are persisted only by the
                // single Commit at the end of the block; none of them can be read through prefs
                // before that.
                var settingsDefault = prefs.Edit();
                // Suffixes for the four extra per-planet keys. The "DegreeShow" upgrade step uses
                // the same four strings, so the two places must stay in step.
                var group = "1";
                var topLine = "3";
                var bottomLine = "4";
                var uy = "7";

                // Every Planet member except GrebAll gets five int keys, all with the same value:
                // its name alone and its name with each suffix. For example, Planet.Sun gives
                // "Sun", "Sun1", "Sun3", "Sun4" and "Sun7".
                foreach (Planet value in Enum.GetValues(typeof(Planet)))
                {
                    if (value != Planet.GrebAll)
                    {
                        var valInt = (int)value;
                        var val = 0;
                        // The default depends on the member's underlying number: a value below 10,
                        // or exactly 16 or 17, gives 3, and anything else gives 0. A member with
                        // value 5 gets 3; one with value 12 gets 0.
                        if (valInt < 10 || valInt == 16 || valInt == 17)
                            val = 3;
                        var key = value.ToString();
                        settingsDefault.PutInt(key, val);
                        settingsDefault.PutInt(key+group, val);
                        settingsDefault.PutInt(key+topLine, val);
                        settingsDefault.PutInt(key+bottomLine, val);
                        settingsDefault.PutInt(key+uy, val);
                    }
                }

                // The Greb-prefixed keys are written one by one with 0, apart from the planet
                // loop, which skips GrebAll.
                settingsDefault.PutInt("GrebCross", 0);
                settingsDefault.PutInt("GrebSocroven", 0);
                settingsDefault.PutInt("GrebStone", 0);

                settingsDefault.PutInt("GrebHappy", 0);
                settingsDefault.PutInt("GrebLove", 0);
                settingsDefault.PutInt("GrebIllness", 0);
                settingsDefault.PutInt("GrebHealth", 0);
                settingsDefault.PutInt("GrebChildren", 0);
                settingsDefault.PutInt("GrebMoney", 0);
                settingsDefault.PutInt("GrebDeath", 0);
                settingsDefault.PutInt("GrebCherva", 0);

                // asp counts the members in the order Enum.GetValues returns them, which is by
                // underlying value. The first five AspectType members therefore get 1 and every
                // later one gets 0: at the sixth member asp is 6 and the test fails.
                var asp = 0;
                foreach (AspectType value in Enum.GetValues(typeof(AspectType)))
                {
                    asp++;
                    var valInt = 0;
                    if (asp < 6)
                        valInt = 1;
                    settingsDefault.PutInt(value.ToString(), valInt);
                }

                // The four orb tables share one layout and differ only in key prefix. Each call
                // writes a pair of floats per aspect, e.g. "OrbisAsp0" = 8 and "Orbis2Asp0" = 4.
                var orbisKey = "Orbis";
                var orbisKey2 = "Orbis2";
                SettingAspOrb(settingsDefault, orbisKey, orbisKey2);
                SettingAspOrb(settingsDefault, "OrbisMs", "OrbisMs2");
                SettingAspOrb(settingsDefault, "OrbisNp", "OrbisNp2");
                SettingAspOrb(settingsDefault, "OrbisFr", "OrbisFr2");

                settingsDefault.PutInt("Minus", 0);
                settingsDefault.PutInt("Plus", 0);
                settingsDefault.PutBoolean("InZnak", false);
                settingsDefault.PutFloat("Lat", 0f);
                settingsDefault.PutFloat("Lng", 0f);
                settingsDefault.PutInt("City", 0);
                settingsDefault.PutInt("TimeZone", -1);
                settingsDefault.PutInt("HouseSystem", 0);
                settingsDefault.PutInt("Natal1", 0);
                settingsDefault.PutInt("Natal2", 0);
                settingsDefault.PutInt("CiclePlanet", 0);
                settingsDefault.PutInt("CirclePlanet", 0);
                settingsDefault.PutInt("AspectsBetween", 1);
                settingsDefault.PutBoolean("PredToBirthday", false);
                settingsDefault.PutBoolean("UseGps", true);

                // Each House member name becomes its own int key with value 0.
                foreach (House value in Enum.GetValues(typeof(House)))
                    settingsDefault.PutInt(value.ToString(), 0);
                settingsDefault.PutInt("FromOvna", 0);
                settingsDefault.PutBoolean("ByClock", false);

                // Per-aspect ints keyed "Color" + member name, e.g. "ColorAsp0" = 3. The Antis and
                // ContrAntis values equal the 7 that the Antis upgrade step writes.
                string keyAsp = "Color";
                settingsDefault.PutInt(keyAsp + AspectType.Asp0, 3);
                settingsDefault.PutInt(keyAsp + AspectType.Asp180, 7);
                settingsDefault.PutInt(keyAsp + AspectType.Asp90, 7);
                settingsDefault.PutInt(keyAsp + AspectType.Asp60, 3);
                settingsDefault.PutInt(keyAsp + AspectType.Asp120, 3);
                settingsDefault.PutInt(keyAsp + AspectType.Asp30, 3);
                settingsDefault.PutInt(keyAsp + AspectType.Asp150, 3);
                settingsDefault.PutInt(keyAsp + AspectType.Asp45, 7);
                settingsDefault.PutInt(keyAsp + AspectType.Asp135, 7);
                settingsDefault.PutInt(keyAsp + AspectType.Asp72, 5);
                settingsDefault.PutInt(keyAsp + AspectType.Asp144, 5);
                settingsDefault.PutInt(keyAsp + AspectType.Asp108, 5);
                settingsDefault.PutInt(keyAsp + AspectType.Asp36, 5);
                settingsDefault.PutInt(keyAsp + AspectType.Asp40, 2);
                settingsDefault.PutInt(keyAsp + AspectType.Asp80, 2);
                settingsDefault.PutInt(keyAsp + AspectType.Asp100, 2);
                settingsDefault.PutInt(keyAsp + AspectType.Asp160, 2);
                settingsDefault.PutInt(keyAsp + AspectType.Asp20, 2);
                settingsDefault.PutInt(keyAsp + AspectType.Asp51, 6);
                settingsDefault.PutInt(keyAsp + AspectType.Asp102, 6);
                settingsDefault.PutInt(keyAsp + AspectType.Antis, 7);
                settingsDefault.PutInt(keyAsp + AspectType.ContrAntis, 7);
                settingsDefault.PutInt("Background", 0);
                settingsDefault.PutInt("PolarLat", 65);
                settingsDefault.PutInt("ZodLines", 1);
                settingsDefault.PutBoolean("ShowHouseLines", true);
                settingsDefault.PutBoolean("ShowHouseLines2", true);
                settingsDefault.PutBoolean("ShowAscMcLines", true);
                settingsDefault.PutBoolean("ShowAscMcLines2", true);
                settingsDefault.PutInt("HousesColor", 3);
                settingsDefault.PutInt("HousesColor2", 1);
                settingsDefault.PutInt("Harmonic", 3);
                settingsDefault.PutInt("IsSidZod", 0);

                // These are the same helpers the count-based upgrade steps call, so a new store
                // and an upgraded one get identical sign/planet tables and "OrbisSv" orbs.
                SettingUpdateLord(settingsDefault);
                SettingAspOrbSv(settingsDefault);

                // Writing "Vertex" here also satisfies the marker check further down, so the
                // "Vertex" upgrade step is skipped on a first run. The keys Vertex1, 3, 4 and 7
                // follow the per-planet suffix pattern.
                settingsDefault.PutInt("Vertex", 0);
                settingsDefault.PutInt("Vertex1", 0);
                settingsDefault.PutInt("Vertex3", 0);
                settingsDefault.PutInt("Vertex4", 0);
                settingsDefault.PutInt("Vertex7", 0);
                settingsDefault.PutInt("Term", 0);
                SettingUpdateDesp(settingsDefault);

                // These star defaults match the "ShowStars" upgrade step. The orb values halve at
                // each step: 4, 2, 1, 0.5, 0.25.
                settingsDefault.PutInt("ShowStars", 4);
                settingsDefault.PutBoolean("AllAspects", false);
                settingsDefault.PutBoolean("OrderByName", false);
                // The star names are kept in one string, with a comma on both sides of every name,
                // including the first and the last.
                settingsDefault.PutString("SelectedStars", ",Algol,Sirius,Toliman,");
                settingsDefault.PutFloat("OrbStars", 4f);
                settingsDefault.PutFloat("OrbStar1", 2f);
                settingsDefault.PutFloat("OrbStar2", 1f);
                settingsDefault.PutFloat("OrbStar3", 0.5f);
                settingsDefault.PutFloat("OrbStar4", 0.25f);

                // Among the group keys this writes the "SearchEng" marker, which makes the
                // "SearchEng" upgrade step skip on a first run.
                SettingPlanetGroup(settingsDefault);
                // Ten AspOrbGroup keys, all set to 1; the list and the values match the
                // "AspOrbGroup10" upgrade step.
                settingsDefault.PutInt("AspOrbGroup10", 1);
                settingsDefault.PutInt("AspOrbGroup20", 1);
                settingsDefault.PutInt("AspOrbGroup30", 1);
                settingsDefault.PutInt("AspOrbGroup40", 1);
                settingsDefault.PutInt("AspOrbGroup41", 1);
                settingsDefault.PutInt("AspOrbGroup42", 1);
                settingsDefault.PutInt("AspOrbGroup43", 1);
                settingsDefault.PutInt("AspOrbGroup31", 1);
                settingsDefault.PutInt("AspOrbGroup32", 1);
                settingsDefault.PutInt("AspOrbGroup21", 1);
                settingsDefault.PutInt("Centrick", 0);
                settingsDefault.PutInt("GroupEarth", 1);

                settingsDefault.PutInt("DegreeShow", 0);

                // Only this commit persists the first-run defaults, and the checks below read the
                // store after it.
                settingsDefault.Commit();
            }

            // Count-based upgrade steps: each runs while the total number of stored keys, of any
            // type, is under its threshold, and overwrites the keys it writes with defaults.
            // Unlike the marker steps after them, these steps have no key that records they ran.
            // Each one runs again on every start where the count is still under its number.
            if (prefs.All.Count < 162)
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt("IsSidZod", 0);
                // Existing values for these planets are replaced with 0 whenever this step runs,
                // not only when a key is missing.
                settingsDefault.PutInt(Planet.Priap.ToString(), 0);
                settingsDefault.PutInt(Planet.Razi.ToString(), 0);
                settingsDefault.PutInt(Planet.Haurang.ToString(), 0);
                settingsDefault.PutInt(Planet.Vanand.ToString(), 0);
                settingsDefault.PutInt(Planet.Vakshia.ToString(), 0);
                settingsDefault.PutInt(Planet.Rapitvina.ToString(), 0);
                settingsDefault.PutInt(Planet.Druge.ToString(), 0);
                settingsDefault.PutInt(Planet.Tishtar.ToString(), 0);
                settingsDefault.PutInt(Planet.Aza.ToString(), 0);
                settingsDefault.Commit();
            }
            if (prefs.All.Count < 172)
            {
                var settingsDefault = prefs.Edit();
                // Rewrites every table from SettingUpdateLord, replacing any values already stored
                // under those keys.
                SettingUpdateLord(settingsDefault);
                settingsDefault.Commit();
            }
            if (prefs.All.Count < 316)
            {
                var settingsDefault = prefs.Edit();
                // Rewrites the whole "OrbisSv" orb table in the same way.
                SettingAspOrbSv(settingsDefault);
                settingsDefault.Commit();
            }

            // Marker-key steps start here. Each tests one key and writes that same key inside its
            // block, so it runs at most once per store. Any new step added here needs the same
            // pairing. Irida is the marker for adding these three planet keys.
            if (!prefs.All.ContainsKey(Planet.Irida.ToString()))
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt(Planet.NodeUpMidle.ToString(), 0);
                settingsDefault.PutInt(Planet.NodeDownMidle.ToString(), 0);
                settingsDefault.PutInt(Planet.Irida.ToString(), 0);
                settingsDefault.Commit();
            }

            // Adds Vertex, Term and the Desp table. Vertex1, 3, 4 and 7 are left to the
            // "DegreeShow" step.
            if (!prefs.All.ContainsKey("Vertex"))
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt("Vertex", 0);
                settingsDefault.PutInt("Term", 0);
                SettingUpdateDesp(settingsDefault);
                settingsDefault.Commit();
            }

            // Adds the same star defaults as the first run, with "ShowStars" as the marker.
            if (!prefs.All.ContainsKey("ShowStars"))
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt("ShowStars", 4);
                settingsDefault.PutBoolean("AllAspects", false);
                settingsDefault.PutBoolean("OrderByName", false);
                settingsDefault.PutString("SelectedStars", ",Algol,Sirius,Toliman,");
                settingsDefault.PutFloat("OrbStars", 4f);
                settingsDefault.PutFloat("OrbStar1", 2f);
                settingsDefault.PutFloat("OrbStar2", 1f);
                settingsDefault.PutFloat("OrbStar3", 0.5f);
                settingsDefault.PutFloat("OrbStar4", 0.25f);
                settingsDefault.Commit();
            }

            // SettingPlanetGroup writes "SearchEng", which closes this step. The same block also
            // resets the OrbisMs and OrbisNp orb tables to their defaults.
            if (!prefs.All.ContainsKey("SearchEng"))
            {
                var settingsDefault = prefs.Edit();
                SettingPlanetGroup(settingsDefault);
                SettingAspOrb(settingsDefault, "OrbisMs", "OrbisMs2");
                SettingAspOrb(settingsDefault, "OrbisNp", "OrbisNp2");
                settingsDefault.Commit();
            }

            // Antis itself is the marker. Here the enable flags for both aspects start at 0; the
            // first-run loop instead sets them by their position among the AspectType values. Orbs
            // are added to the Orbis, OrbisSv, OrbisMs and OrbisNp tables with the values
            // SettingAspOrb and SettingAspOrbSv use. OrbisFr gets them through SettingAspOrb in a
            // later step.
            if (!prefs.All.ContainsKey(AspectType.Antis.ToString()))
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt(AspectType.Antis.ToString(), 0);
                settingsDefault.PutInt(AspectType.ContrAntis.ToString(), 0);

                string key = "Orbis";
                string key2 = "Orbis2";
                settingsDefault.PutFloat(key + AspectType.Antis, 2f);
                settingsDefault.PutFloat(key2 + AspectType.Antis, 1f);
                settingsDefault.PutFloat(key + AspectType.ContrAntis, 2f);
                settingsDefault.PutFloat(key2 + AspectType.ContrAntis, 1f);

                key = "OrbisSv";
                key2 = "OrbisSv2";
                settingsDefault.PutFloat(key + AspectType.Antis, 2.4f);
                settingsDefault.PutFloat(key2 + AspectType.Antis, 1.2f);
                settingsDefault.PutFloat(key + AspectType.ContrAntis, 2.4f);
                settingsDefault.PutFloat(key2 + AspectType.ContrAntis, 1.2f);

                key = "OrbisMs";
                key2 = "OrbisMs2";
                settingsDefault.PutFloat(key + AspectType.Antis, 2f);
                settingsDefault.PutFloat(key2 + AspectType.Antis, 1f);
                settingsDefault.PutFloat(key + AspectType.ContrAntis, 2f);
                settingsDefault.PutFloat(key2 + AspectType.ContrAntis, 1f);

                key = "OrbisNp";
                key2 = "OrbisNp2";
                settingsDefault.PutFloat(key + AspectType.Antis, 2f);
                settingsDefault.PutFloat(key2 + AspectType.Antis, 1f);
                settingsDefault.PutFloat(key + AspectType.ContrAntis, 2f);
                settingsDefault.PutFloat(key2 + AspectType.ContrAntis, 1f);

                string keyAsp = "Color";
                settingsDefault.PutInt(keyAsp + AspectType.Antis, 7);
                settingsDefault.PutInt(keyAsp + AspectType.ContrAntis, 7);

                settingsDefault.Commit();
            }
            // Adds the ten AspOrbGroup keys, Centrick and the whole OrbisFr table in one commit.
            if (!prefs.All.ContainsKey("AspOrbGroup10"))
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt("AspOrbGroup10", 1);
                settingsDefault.PutInt("AspOrbGroup20", 1);
                settingsDefault.PutInt("AspOrbGroup30", 1);
                settingsDefault.PutInt("AspOrbGroup40", 1);
                settingsDefault.PutInt("AspOrbGroup41", 1);
                settingsDefault.PutInt("AspOrbGroup42", 1);
                settingsDefault.PutInt("AspOrbGroup43", 1);
                settingsDefault.PutInt("AspOrbGroup31", 1);
                settingsDefault.PutInt("AspOrbGroup32", 1);
                settingsDefault.PutInt("AspOrbGroup21", 1);
                settingsDefault.PutInt("Centrick", 0);
                SettingAspOrb(settingsDefault, "OrbisFr", "OrbisFr2");
                settingsDefault.Commit();
            }
            // Earth starts at 2 here; GroupEarth gets the same 1 that the first run writes.
            if (!prefs.All.ContainsKey("Earth"))
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt("Earth", 2);
                settingsDefault.PutInt("GroupEarth", 1);
                settingsDefault.Commit();
            }

            // Moves older stores to the five-keys-per-planet layout used at first run, starting
            // from each planet's current stored value.
            if (!prefs.All.ContainsKey("DegreeShow"))
            {
                var settingsDefault = prefs.Edit();
                settingsDefault.PutInt("DegreeShow", 0);
                var group = "1";
                var topLine = "3";
                var bottomLine = "4";
                var uy = "7";

                foreach (Planet value in Enum.GetValues(typeof (Planet)))
                {
                    if (value != Planet.GrebAll)
                    {
                        var key = value.ToString();
                        // This read needs every non-GrebAll Planet name to already be a key;
                        // Convert.ToInt32 turns the boxed stored value into an int. Values above 1
                        // are raised to 3 and written back, so a stored 2 becomes 3, while a
                        // stored 1 or 0 stays as it is.
                        int pl = Convert.ToInt32(prefs.All[key]);
                        if (pl > 1)
                        {
                            pl = 3;
                            settingsDefault.PutInt(key, pl);
                        }
                        // The four suffix keys copy the value after any raise, so all five keys
                        // for a planet end up equal.
                        settingsDefault.PutInt(key + group, pl);
                        settingsDefault.PutInt(key + topLine, pl);
                        settingsDefault.PutInt(key + bottomLine, pl);
                        settingsDefault.PutInt(key + uy, pl);
                    }
                }

                // Vertex1, 3, 4 and 7 use the same suffixes for Vertex, whose own key comes from
                // the "Vertex" step.
                settingsDefault.PutInt("Vertex1", 0);
                settingsDefault.PutInt("Vertex3", 0);
                settingsDefault.PutInt("Vertex4", 0);
                settingsDefault.PutInt("Vertex7", 0);
                settingsDefault.Commit();
            }
        }

        /// <summary>
        /// Writes 44 floats under the given prefixes: a primary and a secondary orb for each of 22
        /// AspectType members. The secondary is half the primary for Asp0, Asp180, Asp60, Asp90,
        /// Asp120, Antis and ContrAntis. It is 1.5 against 2 for Asp30, Asp45, Asp150 and Asp135,
        /// and equal to the primary for the rest. A repeat call overwrites the same keys.
        /// </summary>
        static void SettingAspOrb(ISharedPreferencesEditor settingsDefault, string orbisKey, string orbisKey2)
        {
            settingsDefault.PutFloat(orbisKey + AspectType.Asp0, 8f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp0, 4f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp180, 8f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp180, 4f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp60, 5f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp60, 2.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp90, 5f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp90, 2.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp120, 6f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp120, 3f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp30, 2f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp30, 1.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp45, 2f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp45, 1.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp150, 2f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp150, 1.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp135, 2f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp135, 1.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp40, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp40, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp80, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp80, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp20, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp20, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp100, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp100, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp160, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp160, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp36, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp36, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp72, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp72, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp108, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp108, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp144, 1f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp144, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp51, 0.5f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp51, 0.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Asp102, 0.5f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Asp102, 0.5f);
            settingsDefault.PutFloat(orbisKey + AspectType.Antis, 2f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.Antis, 1f);
            settingsDefault.PutFloat(orbisKey + AspectType.ContrAntis, 2f);
            settingsDefault.PutFloat(orbisKey2 + AspectType.ContrAntis, 1f);
        }

        /// <summary>
        /// Covers the same 22 aspects as SettingAspOrb, but with the fixed prefixes
        /// "OrbisSv"/"OrbisSv2" and larger values. For example, "OrbisSvAsp0" is 10 where the other
        /// tables have 8; each 1f there is 1.2f here, and 0.5f becomes 0.6f.
        /// </summary>
        static void SettingAspOrbSv(ISharedPreferencesEditor settingsDefault)
        {
            string orbisKeySv = "OrbisSv";
            string orbisKeySv2 = "OrbisSv2";
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp0, 10f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp0, 5f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp180, 10f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp180, 5f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp60, 6f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp60, 3f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp90, 6f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp90, 3f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp120, 7f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp120, 3.5f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp30, 2.4f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp30, 1.8f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp45, 2.4f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp45, 1.8f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp150, 2.4f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp150, 1.8f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp135, 2.4f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp135, 1.8f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp40, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp40, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp80, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp80, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp20, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp20, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp100, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp100, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp160, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp160, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp36, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp36, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp72, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp72, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp108, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp108, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp144, 1.2f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp144, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp51, 0.6f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp51, 0.6f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Asp102, 0.6f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Asp102, 0.6f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.Antis, 2.4f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.Antis, 1.2f);
            settingsDefault.PutFloat(orbisKeySv + AspectType.ContrAntis, 2.4f);
            settingsDefault.PutFloat(orbisKeySv2 + AspectType.ContrAntis, 1.2f);
        }

        /// <summary>
        /// Writes seven int tables. "Lord" maps each Zod member to a number from 0 to 9. Obit1,
        /// Obit2, Izgn1, Izgn2, Exalt and Paden each map the same 22 Planet members to a number
        /// from 0 to 11 or to -1. Keys join prefix and member name, e.g. "LordAri" = 4 and
        /// "Obit1Moon" = -1.
        /// </summary>
        static void SettingUpdateLord(ISharedPreferencesEditor settingsDefault)
        {
            var lords = "Lord";
            settingsDefault.PutInt(lords + Zod.Ari, 4);
            settingsDefault.PutInt(lords + Zod.Tau, 3);
            settingsDefault.PutInt(lords + Zod.Gem, 2);
            settingsDefault.PutInt(lords + Zod.Cnc, 1);
            settingsDefault.PutInt(lords + Zod.Leo, 0);
            settingsDefault.PutInt(lords + Zod.Vir, 2);
            settingsDefault.PutInt(lords + Zod.Lib, 3);
            settingsDefault.PutInt(lords + Zod.Sco, 9);
            settingsDefault.PutInt(lords + Zod.Sgr, 5);
            settingsDefault.PutInt(lords + Zod.Cap, 6);
            settingsDefault.PutInt(lords + Zod.Aqr, 7);
            settingsDefault.PutInt(lords + Zod.Psc, 8);

            // lords is reused as the prefix for each following table, so every table must be
            // written after its own reassignment.
            lords = "Obit1";
            settingsDefault.PutInt(lords + Planet.Sun, 4);
            settingsDefault.PutInt(lords + Planet.Moon, -1);
            settingsDefault.PutInt(lords + Planet.Mercury, 5);
            settingsDefault.PutInt(lords + Planet.Venus, 6);
            settingsDefault.PutInt(lords + Planet.Mars, 7);
            settingsDefault.PutInt(lords + Planet.Jupiter, 8);
            settingsDefault.PutInt(lords + Planet.Saturn, 9);
            settingsDefault.PutInt(lords + Planet.Uranus, 9);
            settingsDefault.PutInt(lords + Planet.Neptune, 8);
            settingsDefault.PutInt(lords + Planet.Pluto, 7);

            settingsDefault.PutInt(lords + Planet.NodeUpTrue, -1);
            settingsDefault.PutInt(lords + Planet.NodeDownTrue, -1);
            settingsDefault.PutInt(lords + Planet.Hiron, 6);
            settingsDefault.PutInt(lords + Planet.Fall, -1);
            settingsDefault.PutInt(lords + Planet.Vesta, -1);
            settingsDefault.PutInt(lords + Planet.Junona, -1);
            settingsDefault.PutInt(lords + Planet.Pallada, -1);
            settingsDefault.PutInt(lords + Planet.Cerera, -1);
            settingsDefault.PutInt(lords + Planet.Lilit, -1);
            settingsDefault.PutInt(lords + Planet.Selena, -1);
            settingsDefault.PutInt(lords + Planet.WhiteMoon, -1);
            settingsDefault.PutInt(lords + Planet.Prozerpina, 5);

            lords = "Obit2";
            settingsDefault.PutInt(lords + Planet.Sun, -1);
            settingsDefault.PutInt(lords + Planet.Moon, 3);
            settingsDefault.PutInt(lords + Planet.Mercury, 2);
            settingsDefault.PutInt(lords + Planet.Venus, 1);
            settingsDefault.PutInt(lords + Planet.Mars, 0);
            settingsDefault.PutInt(lords + Planet.Jupiter, 11);
            settingsDefault.PutInt(lords + Planet.Saturn, 10);
            settingsDefault.PutInt(lords + Planet.Uranus, 10);
            settingsDefault.PutInt(lords + Planet.Neptune, 11);
            settingsDefault.PutInt(lords + Planet.Pluto, 0);

            settingsDefault.PutInt(lords + Planet.NodeUpTrue, -1);
            settingsDefault.PutInt(lords + Planet.NodeDownTrue, -1);
            settingsDefault.PutInt(lords + Planet.Hiron, 6);
            settingsDefault.PutInt(lords + Planet.Fall, -1);
            settingsDefault.PutInt(lords + Planet.Vesta, -1);
            settingsDefault.PutInt(lords + Planet.Junona, -1);
            settingsDefault.PutInt(lords + Planet.Pallada, -1);
            settingsDefault.PutInt(lords + Planet.Cerera, -1);
            settingsDefault.PutInt(lords + Planet.Lilit, -1);
            settingsDefault.PutInt(lords + Planet.Selena, -1);
            settingsDefault.PutInt(lords + Planet.WhiteMoon, -1);
            settingsDefault.PutInt(lords + Planet.Prozerpina, 2);

            lords = "Izgn1";
            settingsDefault.PutInt(lords + Planet.Sun, 10);
            settingsDefault.PutInt(lords + Planet.Moon, -1);
            settingsDefault.PutInt(lords + Planet.Mercury, 11);
            settingsDefault.PutInt(lords + Planet.Venus, 0);
            settingsDefault.PutInt(lords + Planet.Mars, 1);
            settingsDefault.PutInt(lords + Planet.Jupiter, 2);
            settingsDefault.PutInt(lords + Planet.Saturn, 3);
            settingsDefault.PutInt(lords + Planet.Uranus, 3);
            settingsDefault.PutInt(lords + Planet.Neptune, 2);
            settingsDefault.PutInt(lords + Planet.Pluto, 1);

            settingsDefault.PutInt(lords + Planet.NodeUpTrue, -1);
            settingsDefault.PutInt(lords + Planet.NodeDownTrue, -1);
            settingsDefault.PutInt(lords + Planet.Hiron, 0);
            settingsDefault.PutInt(lords + Planet.Fall, -1);
            settingsDefault.PutInt(lords + Planet.Vesta, -1);
            settingsDefault.PutInt(lords + Planet.Junona, -1);
            settingsDefault.PutInt(lords + Planet.Pallada, -1);
            settingsDefault.PutInt(lords + Planet.Cerera, -1);
            settingsDefault.PutInt(lords + Planet.Lilit, -1);
            settingsDefault.PutInt(lords + Planet.Selena, -1);
            settingsDefault.PutInt(lords + Planet.WhiteMoon, -1);
            settingsDefault.PutInt(lords + Planet.Prozerpina, 11);

            lords = "Izgn2";
            settingsDefault.PutInt(lords + Planet.Sun, -1);
            settingsDefault.PutInt(lords + Planet.Moon, 9);
            settingsDefault.PutInt(lords + Planet.Mercury, 8);
            settingsDefault.PutInt(lords + Planet.Venus, 7);
            settingsDefault.PutInt(lords + Planet.Mars, 6);
            settingsDefault.PutInt(lords + Planet.Jupiter, 5);
            settingsDefault.PutInt(lords + Planet.Saturn, 4);
            settingsDefault.PutInt(lords + Planet.Uranus, 4);
            settingsDefault.PutInt(lords + Planet.Neptune, 5);
            settingsDefault.PutInt(lords + Planet.Pluto, 6);

            settingsDefault.PutInt(lords + Planet.NodeUpTrue, -1);
            settingsDefault.PutInt(lords + Planet.NodeDownTrue, -1);
            settingsDefault.PutInt(lords + Planet.Hiron, 0);
            settingsDefault.PutInt(lords + Planet.Fall, -1);
            settingsDefault.PutInt(lords + Planet.Vesta, -1);
            settingsDefault.PutInt(lords + Planet.Junona, -1);
            settingsDefault.PutInt(lords + Planet.Pallada, -1);
            settingsDefault.PutInt(lords + Planet.Cerera, -1);
            settingsDefault.PutInt(lords + Planet.Lilit, -1);
            settingsDefault.PutInt(lords + Planet.Selena, -1);
            settingsDefault.PutInt(lords + Planet.WhiteMoon, -1);
            settingsDefault.PutInt(lords + Planet.Prozerpina, 11);

            lords = "Exalt";
            settingsDefault.PutInt(lords + Planet.Sun, 0);
            settingsDefault.PutInt(lords + Planet.Moon, 1);
            settingsDefault.PutInt(lords + Planet.Mercury, 5);
            settingsDefault.PutInt(lords + Planet.Venus, 11);
            settingsDefault.PutInt(lords + Planet.Mars, 9);
            settingsDefault.PutInt(lords + Planet.Jupiter, 3);
            settingsDefault.PutInt(lords + Planet.Saturn, 6);
            settingsDefault.PutInt(lords + Planet.Uranus, 7);
            settingsDefault.PutInt(lords + Planet.Neptune, 10);
            settingsDefault.PutInt(lords + Planet.Pluto, 4);

            settingsDefault.PutInt(lords + Planet.NodeUpTrue, 2);
            settingsDefault.PutInt(lords + Planet.NodeDownTrue, 8);
            settingsDefault.PutInt(lords + Planet.Hiron, 8);
            settingsDefault.PutInt(lords + Planet.Fall, -1);
            settingsDefault.PutInt(lords + Planet.Vesta, -1);
            settingsDefault.PutInt(lords + Planet.Junona, -1);
            settingsDefault.PutInt(lords + Planet.Pallada, -1);
            settingsDefault.PutInt(lords + Planet.Cerera, -1);
            settingsDefault.PutInt(lords + Planet.Lilit, 7);
            settingsDefault.PutInt(lords + Planet.Selena, -1);
            settingsDefault.PutInt(lords + Planet.WhiteMoon, 1);
            settingsDefault.PutInt(lords + Planet.Prozerpina, -1);

            lords = "Paden";
            settingsDefault.PutInt(lords + Planet.Sun, 6);
            settingsDefault.PutInt(lords + Planet.Moon, 7);
            settingsDefault.PutInt(lords + Planet.Mercury, 11);
            settingsDefault.PutInt(lords + Planet.Venus, 5);
            settingsDefault.PutInt(lords + Planet.Mars, 3);
            settingsDefault.PutInt(lords + Planet.Jupiter, 9);
            settingsDefault.PutInt(lords + Planet.Saturn, 0);
            settingsDefault.PutInt(lords + Planet.Uranus, 1);
            settingsDefault.PutInt(lords + Planet.Neptune, 4);
            settingsDefault.PutInt(lords + Planet.Pluto, 10);

            settingsDefault.PutInt(lords + Planet.NodeUpTrue, 8);
            settingsDefault.PutInt(lords + Planet.NodeDownTrue, 2);
            settingsDefault.PutInt(lords + Planet.Hiron, 2);
            settingsDefault.PutInt(lords + Planet.Fall, -1);
            settingsDefault.PutInt(lords + Planet.Vesta, -1);
            settingsDefault.PutInt(lords + Planet.Junona, -1);
            settingsDefault.PutInt(lords + Planet.Pallada, -1);
            settingsDefault.PutInt(lords + Planet.Cerera, -1);
            settingsDefault.PutInt(lords + Planet.Lilit, 1);
            settingsDefault.PutInt(lords + Planet.Selena, -1);
            settingsDefault.PutInt(lords + Planet.WhiteMoon, 11);
            settingsDefault.PutInt(lords + Planet.Prozerpina, -1);
        }

        /// <summary>
        /// Maps each of the 12 Zod members to an int under "Desp" + name, e.g. "DespAri" = 3. It is
        /// called at first run and by the "Vertex" upgrade step.
        /// </summary>
        static void SettingUpdateDesp(ISharedPreferencesEditor settingsDefault)
        {
            var desp = "Desp";
            settingsDefault.PutInt(desp + Zod.Ari, 3);
            settingsDefault.PutInt(desp + Zod.Tau, 9);
            settingsDefault.PutInt(desp + Zod.Gem, 5);
            settingsDefault.PutInt(desp + Zod.Cnc, 6);
            settingsDefault.PutInt(desp + Zod.Leo, 7);
            settingsDefault.PutInt(desp + Zod.Vir, 8);
            settingsDefault.PutInt(desp + Zod.Lib, 4);
            settingsDefault.PutInt(desp + Zod.Sco, 3);
            settingsDefault.PutInt(desp + Zod.Sgr, 2);
            settingsDefault.PutInt(desp + Zod.Cap, 1);
            settingsDefault.PutInt(desp + Zod.Aqr, 0);
            settingsDefault.PutInt(desp + Zod.Psc, 2);
        }

        /// <summary>
        /// SearchEng stores NamedInstance.IsRus passed through Convert.ToInt32, and it is also the
        /// marker the upgrade step tests. The group flags are 1 for Sun and Moon and 0 for Mercury
        /// through Pluto.
        /// </summary>
        static void SettingPlanetGroup(ISharedPreferencesEditor settingsDefault)
        {
            settingsDefault.PutInt("SearchEng", Convert.ToInt32(NamedInstance.IsRus));
            settingsDefault.PutInt("GroupSun", 1);
            settingsDefault.PutInt("GroupMoon", 1);
            settingsDefault.PutInt("GroupMercury", 0);
            settingsDefault.PutInt("GroupVenus", 0);
            settingsDefault.PutInt("GroupMars", 0);
            settingsDefault.PutInt("GroupJupiter", 0);
            settingsDefault.PutInt("GroupSaturn", 0);
            settingsDefault.PutInt("GroupUranus", 0);
            settingsDefault.PutInt("GroupNeptune", 0);
            settingsDefault.PutInt("GroupPluto", 0);
        }

        /// <summary>
        /// The single instance; the first read of it triggers the static constructor, so defaults
        /// and upgrades are finished before it returns.
        /// </summary>
        public static SettingsDataContext Sdc
        {
            get { return settings; }
        }

        /// <summary>
        /// The raw store, for callers that read typed values directly. Each key keeps the type last
        /// written to it, e.g. "Lat" is a float.
        /// </summary>
        public static ISharedPreferences Prefs
        {
            get { return prefs; }
        }

        /// <summary>
        /// Returns the stored value boxed as object, read from the store at the time of the call.
        /// The caller must cast it to the type it was saved with.
        /// </summary>
        public object this[string key]
        {
            get { return prefs.All[key]; }
        }

        /// <summary>
        /// Only the presence of "LangRus" is checked, not the value stored under it.
        /// </summary>
        public static bool IsLanguageChanged()
        {
            return prefs.All.ContainsKey("LangRus");
        }

        /// <summary>
        /// Each setter opens its own editor and commits at once, so every call is a separate
        /// synchronous write. Related values written through several calls are not saved as one
        /// batch.
        /// </summary>
        public static void SetInt(string key, int val)
        {
            var edit = prefs.Edit();
            edit.PutInt(key, val);
            edit.Commit();
        }

        /// <summary>
        /// The same one-key commit, for a bool.
        /// </summary>
        public static void SetBool(string key, bool val)
        {
            var edit = prefs.Edit();
            edit.PutBoolean(key, val);
            edit.Commit();
        }

        /// <summary>
        /// The same one-key commit, for a float; the orb and coordinate keys were first written as
        /// floats.
        /// </summary>
        public static void SetFloat(string key, float val)
        {
            var edit = prefs.Edit();
            edit.PutFloat(key, val);
            edit.Commit();
        }

        /// <summary>
        /// The same one-key commit, for a string such as the comma-wrapped "SelectedStars" list.
        /// </summary>
        public static void SetString(string key, string val)
        {
            var edit = prefs.Edit();
            edit.PutString(key, val);
            edit.Commit();
        }
    }
}
