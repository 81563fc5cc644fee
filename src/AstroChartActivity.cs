/*
 * Main chart screen: it computes chart data for the chart type in StaticAstroData.ChartTypes,
 * shows one or two wheels with aspect lists in fragments, and lets the user shift dates and times,
 * pick returns or harmonics, and open related screens. OnStart rebuilds nearly everything: it
 * applies the theme, may start location listening, runs SetData to fill Eph, Eph2 and the house
 * data and aspect lists, then sets the layout and wires every button and popup menu. Later edits
 * from pickers, interval buttons, Now, spinners or a location fix change the shared static dates
 * and call UpdateFragment, which reruns SetData, rewrites the header and replaces the fragments.
 * All chart state lives in static members of StaticAstroData and related classes, so houses must
 * be set before planet values and both before any fragment is replaced. Return charts first
 * recompute their cycle dates on a BackgroundWorker and then rerun OnStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Registers the screen as an Android activity with a light theme that has no action bar;
    /// OnStart may switch to one of two other themes before its base call.
    /// </summary>
    [Android.App.ActivityAttribute(Theme = "@style/ThemeLightNoActionBar")]
    public class AstroChartActivity : Android.App.Activity, Android.Locations.ILocationListener, Android.App.DatePickerDialog.IOnDateSetListener, ISetTime
    {
        /// <summary>
        /// Obtained once in OnCreate. It can be null when the service is unavailable, so each use
        /// checks it first.
        /// </summary>
        Android.Locations.LocationManager locMgr;
        /// <summary>
        /// Localized label read in OnCreate; it titles a place line whenever the live coordinates
        /// are shown instead of a stored city.
        /// </summary>
        string local;
        /// <summary>
        /// Localized label read in OnCreate; it titles the date line that shows the current moment
        /// rather than a person.
        /// </summary>
        string now;
        /// <summary>
        /// Reset to false in each OnStart and set true by the first usable fix, so only that fix
        /// redraws the chart and stops listening; OnRequestPermissionsResult also checks it before
        /// registering.
        /// </summary>
        bool locationUpdated;
        /// <summary>
        /// Adapter for the shared spinner in harmonic charts (type 13); it is created once per
        /// activity in OnCreate and reused by every OnStart.
        /// </summary>
        HarmonicsAdapter ha;
        /// <summary>
        /// Copied from the UseGps setting in each OnStart; it gates the work in OnLocationChanged
        /// and the removal of updates in OnPause and OnStop.
        /// </summary>
        bool useGps;
        /// <summary>
        /// Static, so it is filled only on the first OnCreate of the process. SetBtnIntrv1 and
        /// SetBtnIntrv2 index it with the integer value of an Interval, so the order of the six
        /// labels must follow the numeric order of that enum.
        /// </summary>
        static System.Collections.Generic.List<string> listIntervals;
        /// <summary>
        /// Holds the providers registered for updates; a non-null value stops OnStart from
        /// registering a second time, and OnPause or a non-GPS start sets it back to null.
        /// </summary>
        System.Collections.Generic.IList<string> locationProviders;
        /// <summary>
        /// Starts true so the first OnStart applies a theme; the aspect-colour menu entries set it
        /// again, so the theme is reapplied when the user comes back from that screen.
        /// </summary>
        bool isThemeChanged = true;
        /// <summary>
        /// Step used by the first pair of shift buttons; static so it keeps its value across
        /// activity instances and can be changed by SelectIntervalDialog1.
        /// </summary>
        public static Interval Interval1 { get; set; } = Interval.Hour;
        /// <summary>
        /// Step used by the second pair of shift buttons, changed by its button or by
        /// SelectIntervalDialog2; static for the same reason as Interval1.
        /// </summary>
        public static Interval Interval2 { get; set; } = Interval.Day;
        /// <summary>
        /// Separator placed between the parts of every header line written by the DrawText
        /// overloads.
        /// </summary>
        static string sp = " ";
        /// <summary>
        /// Joins an interval label to its multiplier on the interval buttons, so an hour step with
        /// a count shows the hour label, this sign, then the count.
        /// </summary>
        static string mn = "✕";
        /// <summary>
        /// Parameterless constructor, needed because the platform creates the activity itself.
        /// </summary>
        public AstroChartActivity() { }

        /// <summary>
        /// Worker that runs the return-date calculation off the UI thread; StartReturnCalc creates
        /// a new one for each run.
        /// </summary>
        System.ComponentModel.BackgroundWorker bw;
        /// <summary>
        /// Spinner dialog kept open while bw runs and closed in bw_RunWorkerCompleted.
        /// </summary>
        Android.App.ProgressDialog dialog;

        /// <summary>
        /// Read-only access to the interval labels for other classes; it is null until the first
        /// OnCreate has filled the list.
        /// </summary>
        public static System.Collections.Generic.List<string> ListIntervals
        {
            get { return listIntervals; }
        }

        /// <summary>
        /// Called for each fix from the providers registered in OnStart or
        /// OnRequestPermissionsResult. A fix with latitude or longitude exactly 0 is ignored, the
        /// same test used for last known locations.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            if (useGps && location.Latitude != 0 && location.Longitude != 0)
            {
                // The fix is kept for this session and also saved as floats in settings, so later
                // starts can begin from it; the float cast keeps about seven significant digits.
                StaticAstroData.CurrentLat = location.Latitude;
                StaticAstroData.CurrentLng = location.Longitude;
                SettingsDataContext.SetFloat("Lat", (float)location.Latitude);
                SettingsDataContext.SetFloat("Lng", (float)location.Longitude);
                // Only the first accepted fix after a start redraws and unregisters; until updates
                // are removed, later fixes only refresh the stored coordinates.
                if (!locationUpdated)
                {
                    // Redraws only charts that depend on the current place: type 0 while showing
                    // the current moment instead of a birth, and type 1. This is the same
                    // condition OnStart uses to decide whether to listen at all.
                    if (StaticAstroData.ChartTypes == 0 && !StaticAstroData.IsNatal)
                    {
                        // true makes WriteInfo rewrite the place lines as well, since the place
                        // has just changed.
                        UpdateFragment(true);
                    }
                    else if (StaticAstroData.ChartTypes == 1)
                    {
                        UpdateFragment(true);
                    }
                    // Listening stops after the first usable fix to limit work; the next OnStart
                    // registers again if needed.
                    if (locMgr != null)
                    {
                        locMgr.RemoveUpdates(this);
                    }
                    locationUpdated = true;
                }
            }
        }

        /// <summary>
        /// This and the next two members are required by ILocationListener and are left empty;
        /// provider enabling, disabling and status changes need no action.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Android.Locations.Availability status, Android.OS.Bundle extras)
        {
        }

        /// <summary>
        /// Sets up state that lasts for the activity: window mode, location service, labels, the
        /// harmonic adapter, interval labels and the location permission request. The layout, sizes
        /// and handlers are built in OnStart so they can be rebuilt on later starts.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            bool IsPhone = true;
            Android.Util.DisplayMetrics dm = Resources.DisplayMetrics;
            // A screen taller than 1.77 times its width keeps the status bar and any other goes
            // fullscreen; 1080×1920 gives 1.78 and stays windowed, 1080×1800 gives 1.67 and goes
            // fullscreen. In landscape the ratio is below 1, so the window always goes fullscreen.
            if ((float)dm.HeightPixels / (float)dm.WidthPixels > 1.77f)
            {
                IsPhone = false;
            }
            if (IsPhone)
            {
                // Hides the status bar for the whole activity window.
                Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
                Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
            }
            // If the location service is missing, locMgr stays null and every location step below
            // is skipped.
            locMgr = GetSystemService("location") as Android.Locations.LocationManager;
            local = GetString(Resource.String.Local);
            now = GetString(Resource.String.Now);
            ha = new HarmonicsAdapter(this);
            // The list is static, so its labels stay in the language that was active when the
            // first instance of this activity was created.
            if (listIntervals == null)
            {
                listIntervals = new System.Collections.Generic.List<string>();
                listIntervals.Add(GetString(Resource.String.Mgt_Year11));
                listIntervals.Add(GetString(Resource.String.Mgt_Mount11));
                listIntervals.Add(GetString(Resource.String.Mgt_Day11));
                listIntervals.Add(GetString(Resource.String.Mgt_Week11));
                listIntervals.Add(GetString(Resource.String.Mgt_Hour11));
                listIntervals.Add(GetString(Resource.String.Mgt_Month11));
            }
            // On Android 6 and later fine location must be granted at run time; it is requested
            // only when it is denied and the UseGps setting is on. The answer comes back in
            // OnRequestPermissionsResult with request code 123.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M && Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Denied && System.Convert.ToBoolean(SettingsDataContext.Sdc["UseGps"]))
            {
                Android.Support.V4.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.AccessFineLocation }, 123);
            }
        }
        /// <summary>
        /// Index into StaticAstroData.MinutesCount that is passed to GetIncrement; when it is 0 the
        /// interval buttons show only the plain label.
        /// </summary>
        public static int MinutesCount { get; set; }
        /// <summary>
        /// Index into StaticAstroData.HoursCount that is passed to GetIncrement; when it is 0 the
        /// interval buttons show only the plain label.
        /// </summary>
        public static int HoursCount { get; set; }

        /// <summary>
        /// Builds the options menu; its item ids are the cases handled in OnMenuItemSelected, and
        /// ids 40 to 46 sit in the submenu with id 4.
        /// </summary>
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            menu.Add(0, 0, 0, GetString(Resource.String.Transit));
            menu.Add(0, 1, 1, GetString(Resource.String.Natal));
            menu.Add(0, 2, 2, GetString(Resource.String.Information));
            menu.Add(0, 3, 3, GetString(Resource.String.GeoSelect));
            Android.Views.ISubMenu charts = menu.AddSubMenu(0, 4, 4, GetString(Resource.String.ChartsView));
            charts.Add(0, 40, 0, GetString(Resource.String.GeneralSetting));
            charts.Add(0, 41, 1, GetString(Resource.String.PlanetSetting));
            charts.Add(0, 42, 2, GetString(Resource.String.HouseAspecting));
            charts.Add(0, 43, 3, GetString(Resource.String.AspectSettings));
            charts.Add(0, 44, 4, GetString(Resource.String.PlanetGroupByOrb));
            charts.Add(0, 45, 5, GetString(Resource.String.AspectColorMenu));
            charts.Add(0, 46, 6, GetString(Resource.String.LorddAndState));
            menu.Add(0, 5, 5, GetString(Resource.String.ScreenShot));
            menu.Add(0, 6, 6, GetString(Resource.String.MatrixGrid));
            menu.Add(0, 8, 8, GetString(Resource.String.MyDescription));
            menu.Add(0, 9, 9, GetString(Resource.String.Prediction));
            menu.Add(0, 10, 10, GetString(Resource.String.AspectDetail));
            menu.Add(0, 11, 11, GetString(Resource.String.MoonMove));
            menu.Add(0, 12, 12, GetString(Resource.String.SignChanges));
            menu.Add(0, 13, 13, GetString(Resource.String.FixedStars));
            // The order value equals the id, so this item is shown after id 19 and before id 21
            // even though it is added between ids 13 and 14.
            menu.Add(0, 20, 20, GetString(Resource.String.Horrary_sign));
            menu.Add(0, 14, 14, GetString(Resource.String.Astronomical_data));
            menu.Add(0, 15, 15, GetString(Resource.String.ElementQualityBalance));
            menu.Add(0, 16, 16, GetString(Resource.String.Midpoints));
            menu.Add(0, 17, 17, GetString(Resource.String.PlanerClock));
            menu.Add(0, 18, 18, GetString(Resource.String.Retrograde));
            menu.Add(0, 19, 19, GetString(Resource.String.Firdar));
            menu.Add(0, 21, 21, GetString(Resource.String.Options));
            menu.Add(0, 22, 22, GetString(Resource.String.About));
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Dispatches on the ids set in OnCreateOptionsMenu. The submenu parent (id 4) has no case,
        /// so choosing it just opens the submenu. Most cases are repeated in the popup menus built
        /// in OnStart.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case 0:
                    // The transit-data screen has a dark and a light variant chosen by the theme
                    // flag; the settings button in OnStart makes the same choice.
                    if (StaticAstroData.IsDarkMode)
                    {
                        StartActivity(new Android.Content.Intent(this, typeof(TransitDataActivityDark)));
                    }
                    else
                    {
                        StartActivity(new Android.Content.Intent(this, typeof(TransitDataActivityLight)));
                    }
                    break;
                case 1:
                    ToNatalData();
                    break;
                case 2:
                    StartActivity(new Android.Content.Intent(this, typeof(InfoTabs)));
                    break;
                case 3:
                    ToChartSelector();
                    break;
                case 5:
                    ScreenShot();
                    break;
                case 6:
                    StartActivity(new Android.Content.Intent(this, typeof(TableAspectsLandActivity)));
                    break;
                case 8:
                    StartActivity(new Android.Content.Intent(this, typeof(MyInterpretationTypeActivity)));
                    break;
                case 9:
                    GoToPrediction();
                    break;
                case 10:
                    StartActivity(new Android.Content.Intent(this, typeof(ExactAspectsActivity)));
                    break;
                case 11:
                    StartActivity(typeof(MoonMoveActivity));
                    break;
                case 12:
                    StartActivity(new Android.Content.Intent(this, typeof(SignChangesActivity)));
                    break;
                case 13:
                    // Fixed stars open only for chart types below 11 and for type 14; for types 11
                    // to 13 this entry does nothing.
                    if (StaticAstroData.ChartTypes < 11 || StaticAstroData.ChartTypes == 14)
                    {
                        StartActivity(typeof(FixedStarsActivity));
                    }
                    break;
                case 14:
                    GoToAstronomiacalData();
                    break;
                case 15:
                    StartActivity(new Android.Content.Intent(this, typeof(ElementQualiryActivity)));
                    break;
                case 16:
                    GoToMidpoints();
                    break;
                case 17:
                    StartActivity(new Android.Content.Intent(this, typeof(PlanetClockActivity)));
                    break;
                case 18:
                    StartActivity(typeof(RetrogradeActivity));
                    break;
                case 19:
                    StartActivity(typeof(FirdarActivity));
                    break;
                case 20:
                    StartActivity(typeof(HorraryInfoActivity));
                    break;
                case 21:
                    StartActivity(new Android.Content.Intent(this, typeof(BackupActivity)));
                    break;
                case 22:
                    StartActivity(new Android.Content.Intent(this, typeof(AboutAppActivity)));
                    break;
                case 40:
                    StartActivity(typeof(MainSettingsActivity));
                    break;
                case 41:
                    StartActivity(typeof(PlanetSettingsTabs));
                    break;
                case 42:
                    StartActivity(typeof(HouseAspectingActivity));
                    break;
                case 43:
                    StartActivity(typeof(AspectSettingActivity));
                    break;
                case 44:
                    StartActivity(typeof(PlanetGroupsByOrbActivity));
                    break;
                case 45:
                    StartActivity(typeof(AspectColorActivity));
                    // Set after starting the colour screen so that the next OnStart, when the user
                    // returns, reapplies the theme.
                    isThemeChanged = true;
                    break;
                case 46:
                    StartActivity(typeof(TabLordAndStateActivity));
                    break;
            }
            return base.OnMenuItemSelected(featureId, item);
        }

        /// <summary>
        /// Opens one of four natal-data screens chosen by the tablet and dark-mode flags.
        /// </summary>
        void ToNatalData()
        {
            if (StaticAstroData.IsTablet)
            {
                if (StaticAstroData.IsDarkMode)
                {
                    StartActivity(new Android.Content.Intent(this, typeof(NatalTabsTabletDark)));
                }
                else
                {
                    StartActivity(new Android.Content.Intent(this, typeof(NatalTabsTabletLight)));
                }
            }
            else
            {
                if (StaticAstroData.IsDarkMode)
                {
                    StartActivity(new Android.Content.Intent(this, typeof(NatalTabsDark)));
                }
                else
                {
                    StartActivity(new Android.Content.Intent(this, typeof(NatalTabsLight)));
                }
            }
        }

        /// <summary>
        /// Opens one of four chart-selector screens chosen by the tablet and dark-mode flags.
        /// </summary>
        void ToChartSelector()
        {
            if (StaticAstroData.IsTablet)
            {
                if (StaticAstroData.IsDarkMode)
                {
                    StartActivity(typeof(ChartSelectorTabletActivityDark));
                }
                else
                {
                    StartActivity(typeof(ChartSelectorTabletActivityLight));
                }
            }
            else
            {
                if (StaticAstroData.IsDarkMode)
                {
                    StartActivity(typeof(ChartSelectorActivityDark));
                }
                else
                {
                    StartActivity(typeof(ChartSelectorActivityLight));
                }
            }
        }

        /// <summary>
        /// Saves the chart area as a PNG under Pictures/AstrologicalCharts in public storage and
        /// shows the path. On Android 6 and later without write permission it only asks for that
        /// permission, so the user has to choose screenshot again after granting it.
        /// </summary>
        void ScreenShot()
        {
            //http://stackoverflow.com/questions/10136245/is-there-a-way-to-capture-the-acitivity-as-an-image-programmatically-instead-of
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M && Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Denied)
            {
                Android.Support.V4.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.WriteExternalStorage }, 0);
            }
            else
            {
                Android.Views.View rootView;
                // Tablet and fablet layouts hold the wheel in linearLayoutBiwheel, while the phone
                // layout wraps it in the scroll view horacin, so the image holds what that view
                // holds.
                if (StaticAstroData.IsTablet || StaticAstroData.IsFablet)
                {
                    rootView = FindViewById<Android.Widget.LinearLayout>(Resource.Id.linearLayoutBiwheel);
                }
                else
                {
                    rootView = FindViewById<Android.Widget.HorizontalScrollView>(Resource.Id.horacin);
                }
                // The drawing cache is on only for the capture; its content is copied into a new
                // bitmap before the cache is turned off again.
                rootView.DrawingCacheEnabled = true;
                Android.Graphics.Bitmap bitmap = Android.Graphics.Bitmap.CreateBitmap(rootView.GetDrawingCache(true));
                rootView.DrawingCacheEnabled = false;
                // The name is Astro plus the local date and time text with spaces, dots, colons
                // and slashes removed, so its form depends on the device culture. If a file with
                // that name already exists, CreateNewFile leaves it and the stream below
                // overwrites it.
                string fileName = "Astro" + DateTime.Now.ToString().Replace(" ", string.Empty).Replace(".", string.Empty).Replace(":", string.Empty).Replace("/", string.Empty) + ".png";
                Java.IO.File rootFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
                // Mkdir creates a single level, so Pictures is created first when missing and the
                // app folder after it.
                if (!rootFolder.Exists())
                {
                    rootFolder.Mkdir();
                }
                Java.IO.File myFolder = new Java.IO.File(System.IO.Path.Combine(rootFolder.Path, "AstrologicalCharts"));
                if (!myFolder.Exists())
                {
                    myFolder.Mkdir();
                }
                Java.IO.File myFile = new Java.IO.File(System.IO.Path.Combine(myFolder.Path, fileName));
                myFile.CreateNewFile();
                // The bitmap is compressed into memory first and the bytes are then written to the
                // file in one call.
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    // PNG is lossless, so the quality value of 100 has no effect on the output.
                    bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
                    byte[] bitmapData = stream.ToArray();
                    using (Java.IO.FileOutputStream fos = new Java.IO.FileOutputStream(myFile))
                    {
                        fos.Write(bitmapData);
                        fos.Flush();
                        fos.Close();
                    }
                }
                // Shows the saved file path to the user.
                StaticAstroData.ShowMessage(this, myFile.Path, false);
            }
        }

        /// <summary>
        /// Prediction opens for chart types 0, 1 and 3 to 8 and in composite-plus-transit mode; any
        /// other case only shows a short not-available toast.
        /// </summary>
        void GoToPrediction()
        {
            // && binds tighter than ||, so the inner part reads as types 3 to 8 or
            // composite-plus-transit.
            if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes == 1 || (StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 8 || StaticAstroData.IsCompositPlusTransit))
            {
                StartActivity(new Android.Content.Intent(this, typeof(PredictionDatesActivity)));
            }
            else
            {
                Android.Widget.Toast.MakeText(this, GetString(Resource.String.NotAvailableText), Android.Widget.ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Tablets get their own midpoints screen; all other devices use the phone one.
        /// </summary>
        void GoToMidpoints()
        {
            if (StaticAstroData.IsTablet)
            {
                StartActivity(new Android.Content.Intent(this, typeof(MidpointsTabletActivity)));
            }
            else
            {
                StartActivity(new Android.Content.Intent(this, typeof(MidpointsActivity)));
            }
        }

        /// <summary>
        /// Picks the single or tabbed astronomical-data screen. Tablets use the tabbed one only
        /// when IsDualChart14 is set. Other devices use the single screen only for heliocentric
        /// data on a single chart with a type below 14; every other case gets the tabbed screen.
        /// </summary>
        void GoToAstronomiacalData()
        {
            if (StaticAstroData.IsTablet)
            {
                if (StaticAstroData.IsDualChart14)
                {
                    StartActivity(new Android.Content.Intent(this, typeof(AstronomicalDataTabActivity)));
                }
                else
                {
                    StartActivity(new Android.Content.Intent(this, typeof(AstronomicalDataActivity)));
                }
            }
            else
            {
                if (AstroDataContext.IsHelioCentr && !StaticAstroData.IsDualChart)
                {
                    if (StaticAstroData.ChartTypes < 14)
                    {
                        StartActivity(new Android.Content.Intent(this, typeof(AstronomicalDataActivity)));
                    }
                    else
                    {
                        StartActivity(new Android.Content.Intent(this, typeof(AstronomicalDataTabActivity)));
                    }
                }
                else
                {
                    StartActivity(new Android.Content.Intent(this, typeof(AstronomicalDataTabActivity)));
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole screen each time it runs: theme, location listening, chart data,
        /// layout, sizes, fragments, header text, spinners and every button and menu handler.
        /// Besides the platform, it is called directly after a return calculation, when fablet mode
        /// is toggled and on Back in fablet mode.
        /// </summary>
        protected override void OnStart()
        {
            // SetTheme affects only views created after it, so it runs before base.OnStart and
            // SetContentView; the flag limits it to the first start and to returns from the colour
            // screen.
            if (isThemeChanged)
            {
                if (StaticAstroData.IsDarkMode)
                {
                    SetTheme(Resource.Style.MyTheme_Gray);
                }
                else
                {
                    SetTheme(Resource.Style.MyTheme_Main);
                }
                isThemeChanged = false;
            }
            base.OnStart();
            // Cleared so that the first fix of this start redraws the chart.
            locationUpdated = false;
            Android.Util.DisplayMetrics dm = Resources.DisplayMetrics;
            // Read again on every start, so a change to the setting made on another screen applies
            // when the user comes back.
            useGps = System.Convert.ToBoolean(SettingsDataContext.Sdc["UseGps"]);
            // Listens only for charts that use the current place: transit (type 1), or type 0
            // while showing the current moment. Any other case drops the provider list.
            if (useGps && ((StaticAstroData.ChartTypes == 1) || (StaticAstroData.ChartTypes == 0 && !StaticAstroData.IsNatal)))
            {
                // A null provider list means nothing is registered from an earlier start, because
                // OnPause and the else branch below clear it.
                if (!locationUpdated && locationProviders == null)
                {
                    // With no accuracy or power requirement every provider qualifies, and the true
                    // argument to GetProviders keeps only the enabled ones.
                    Android.Locations.Criteria locationCriteria = new Android.Locations.Criteria();//http://stackoverflow.com/questions/31389595/how-to-get-accurate-gps-location
                    locationCriteria.Accuracy = Android.Locations.Accuracy.NoRequirement;
                    locationCriteria.PowerRequirement = Android.Locations.Power.NoRequirement;
                    if (locMgr != null)
                    {
                        locationProviders = locMgr.GetProviders(locationCriteria, true);
                        if (locationProviders != null)
                        {
                            foreach (string locationProvider in locationProviders)
                            {
                                // Each provider's last known fix seeds the coordinates at once, so
                                // the chart can draw before a fresh fix arrives; when several
                                // providers have one, the one visited last wins.
                                Android.Locations.Location loc = locMgr.GetLastKnownLocation(locationProvider);
                                if (loc != null && loc.Latitude != 0 && loc.Longitude != 0)
                                {
                                    StaticAstroData.CurrentLat = loc.Latitude;
                                    StaticAstroData.CurrentLng = loc.Longitude;
                                    //save with settings to use in in activity
                                    SettingsDataContext.SetFloat("Lat", (float)loc.Latitude);
                                    SettingsDataContext.SetFloat("Lng", (float)loc.Longitude);
                                }
                                // Asks for updates at most every 10 seconds and after 100 metres
                                // of movement; they arrive in OnLocationChanged.
                                locMgr.RequestLocationUpdates(locationProvider, 10000, 100f, this);
                            }
                        }
                    }
                }
            }
            else
            {
                // Without GPS use there is no registration, so the list is cleared and a later GPS
                // start registers from scratch.
                locationProviders = null;
            }
            // Chart data is computed before the layout is set, so the fragments created below find
            // Eph, Eph2 and the aspect lists ready.
            SetData();
            // Fablet mode uses the landscape two-pane layout; phones and tablets share the other
            // layout, whose resource may differ by device.
            if (StaticAstroData.IsFablet)
            {
                SetContentView(Resource.Layout.main_frag_double_land);
            }
            else
            {
                SetContentView(Resource.Layout.main_frag_double);
            }
            Android.Widget.Button btnMenu = FindViewById<Android.Widget.Button>(Resource.Id.btnMenu);
            // Tablet mode is derived from the layout itself: a menu button text longer than three
            // characters sets IsTablet, so the text resource chosen for the device decides the
            // mode.
            StaticAstroData.IsTablet = btnMenu.Text.Length > 3;

            // Header text views are cached here because WriteInfo rewrites them after every edit.
            tvNameDate1 = FindViewById<Android.Widget.TextView>(Resource.Id.tvNameDate1);
            tvGeo1 = FindViewById<Android.Widget.TextView>(Resource.Id.tvGeo1);
            tvNameDate2 = FindViewById<Android.Widget.TextView>(Resource.Id.tvNameDate2);
            tvGeo2 = FindViewById<Android.Widget.TextView>(Resource.Id.tvGeo2);

            FindViewById<Android.Widget.TextView>(Resource.Id.tvSystem2).Text = MainSettingsActivity.GetHouseSystemName();// house system of natal chart
            Android.Widget.FrameLayout frame = FindViewById<Android.Widget.FrameLayout>(Resource.Id.BiWheelContainer);

            Android.Widget.ImageButton ibAbout = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibAbout);
            // The info button opens the information tabs; on phones and fablets a long press also
            // toggles fablet mode below.
            ibAbout.Click += (a, b) =>
            {
                StartActivity(new Android.Content.Intent(this, typeof(InfoTabs)));
            };
            // On phones and fablets the wheel frame is sized from the shorter screen side, and
            // FigureSize is one eighth of that side, e.g. 1080 wide in portrait gives 135.
            if (!StaticAstroData.IsTablet)
            {
                if (dm.HeightPixels > dm.WidthPixels)
                {
                    StaticAstroData.FigureSize = dm.WidthPixels / 8;
                    // A portrait screen taller than 1.5 times its width gets a frame 10 percent
                    // taller than the width, others 2 percent; 1080×2340 gives a ratio of 2.17, so
                    // the frame is 1188 pixels high.
                    float p = (float)dm.HeightPixels / (float)dm.WidthPixels > 1.5 ? 1.1f : 1.02f;
                    frame.LayoutParameters.Height = System.Convert.ToInt32(dm.WidthPixels * p);
                    FindViewById<Android.Widget.LinearLayout>(Resource.Id.PhoneBiwheel).LayoutParameters.Width = dm.WidthPixels;
                }
                else
                {
                    StaticAstroData.FigureSize = dm.HeightPixels / 8;
                    // In landscape the frame width is the screen height times 1.05 or 1.02;
                    // 2340×1080 gives 1134, and lessLayout, when present, takes the remaining 1206
                    // pixels.
                    float y = (float)dm.WidthPixels / (float)dm.HeightPixels > 1.5 ? 1.05f : 1.02f;
                    frame.LayoutParameters.Width = System.Convert.ToInt32(dm.HeightPixels * y);
                    Android.Widget.LinearLayout less = FindViewById<Android.Widget.LinearLayout>(Resource.Id.lessLayout);
                    if (less != null)
                    {
                        less.LayoutParameters.Width = dm.WidthPixels - frame.LayoutParameters.Width;
                    }
                }
                // The wheel fragment is replaced after the sizes are set so it draws at the new
                // size.
                UpdateChartFragment();
                // Only plain phones get the fablet button and the info list. The button turns
                // fablet mode on, drops the cached bitmap of every sky object so it redraws at the
                // new size, and calls OnStart to load the other layout.
                if (!StaticAstroData.IsFablet)
                {
                    FindViewById<Android.Widget.Button>(Resource.Id.fablet).Click += (a, b) =>
                    {
                        StaticAstroData.IsFablet = true;
                        foreach (SkyInstance sky in SkyInstance.ListAllInst)
                        {
                            sky.NullBitmap();
                        }
                        OnStart();
                    };
                    // The info list exists only in the plain phone layout, so it is filled only
                    // here.
                    SetListInfo();
                }
                // A long press on the info button toggles fablet mode in either direction, with
                // the same bitmap reset and rebuild.
                ibAbout.LongClick += (a, b) =>
                {
                    StaticAstroData.IsFablet = !StaticAstroData.IsFablet;
                    foreach (SkyInstance sky in SkyInstance.ListAllInst)
                    {
                        sky.NullBitmap();
                    }
                    OnStart();
                };
            }
            else
            {
                // Tablets size the frame from the shorter side with a fixed 2 percent margin, e.g.
                // 1600×2560 in portrait gives a frame 1632 pixels high.
                if (dm.HeightPixels > dm.WidthPixels)
                {
                    StaticAstroData.FigureSize = dm.WidthPixels / 8;
                    frame.LayoutParameters.Height = System.Convert.ToInt32(dm.WidthPixels * 1.02f);
                }
                else
                {
                    StaticAstroData.FigureSize = dm.HeightPixels / 8;
                    frame.LayoutParameters.Width = System.Convert.ToInt32(dm.HeightPixels * 1.02f);
                }
                UpdateChartFragment();
                // Only tablets show the aspect table fragment beside the wheel.
                UpdateTableFragment();
                Android.Widget.ImageButton ibTablet = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibTablet);
                ibTablet.Click += (a, b) =>
                {
                    StartActivity(new Android.Content.Intent(this, typeof(TableBindhuActivity)));
                };

                Android.Widget.ImageButton ibPedictTablet = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibPedictTablet);
                // The prediction button works only for chart types 0, 1 and 3 to 8; for any other
                // type it is disabled.
                if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes == 1 || (StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 8))
                {
                    ibPedictTablet.Click += (a, b) =>
                    {
                        GoToPrediction();
                    };
                }
                else
                {
                    ibPedictTablet.Enabled = false;
                }
                if (StaticAstroData.IsDarkMode)
                {
                    ibTablet.SetImageResource(Resource.Mipmap.TableBindhuBlack);
                    ibPedictTablet.SetImageResource(Resource.Mipmap.Pred1819Black);
                }
            }
            // For types 9 to 13 the transit controls are hidden; in composite-plus-transit mode
            // the composite controls are shown and wired through SetButtonDelegate, otherwise both
            // groups are hidden.
            if (StaticAstroData.ChartTypes > 8 && StaticAstroData.ChartTypes < 14)
            {
                Android.Widget.LinearLayout lltransit = FindViewById<Android.Widget.LinearLayout>(Resource.Id.linearLayoutTransitRadix);
                Android.Widget.LinearLayout llcomposite = FindViewById<Android.Widget.LinearLayout>(Resource.Id.compos);
                if (StaticAstroData.IsCompositPlusTransit)
                {
                    lltransit.Visibility = Android.Views.ViewStates.Gone;
                    llcomposite.Visibility = Android.Views.ViewStates.Visible;
                    //set button relative composite
                    SetButtonDelegate();
                }
                else
                {
                    lltransit.Visibility = llcomposite.Visibility = Android.Views.ViewStates.Gone;
                }
            }
            else
            {
                // Types 0 and 14 are single charts, so the composite controls are hidden; every
                // type outside 9 to 13 gets the shift buttons.
                if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes == 14)
                {
                    FindViewById<Android.Widget.LinearLayout>(Resource.Id.compos).Visibility = Android.Views.ViewStates.Gone;
                }
                SetButtonDelegate();
            }
            // true writes both date and place lines and sets the visibility and colours of the
            // second pair.
            WriteInfo(true);
            spReturns = FindViewById<Android.Widget.Spinner>(Resource.Id.lessSpinner);
            // Return charts with computed cycle dates show a spinner of those dates and preselect
            // the current one before the handler is attached.
            if (StaticAstroData.IsReturnChart && StaticAstroData.CicleDates != null)
            {
                spReturns.Visibility = Android.Views.ViewStates.Visible;
                spReturns.Adapter = new ReturnsAdapter(this);
                spReturns.SetSelection(StaticAstroData.CicleDates.IndexOf(StaticAstroData.SelectedCicleDate));
                spReturns.ItemSelected += spReturns_ItemSelected;
            }
            // Harmonic charts use the same spinner for harmonic choices. h is set to the stored
            // position before SetSelection, so when the handler sees that position it does
            // nothing.
            if (StaticAstroData.ChartTypes == 13)
            {
                spReturns = FindViewById<Android.Widget.Spinner>(Resource.Id.lessSpinner);
                // The cast unboxes the stored setting, so the setting must be stored as an int.
                h = (int)SettingsDataContext.Sdc["Harmonic"];
                spReturns.Visibility = Android.Views.ViewStates.Visible;
                spReturns.Adapter = ha;
                spReturns.SetSelection(h);
                spReturns.ItemSelected += spReturns_ItemSelected;
            }

            // The settings button opens the transit-data screen in the theme's variant, the same
            // as options-menu id 0.
            Android.Widget.ImageButton settings = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibSettings);
            settings.Click += (a, b) =>
            {
                if (StaticAstroData.IsDarkMode)
                {
                    StartActivity(new Android.Content.Intent(this, typeof(TransitDataActivityDark)));
                }
                else
                {
                    StartActivity(new Android.Content.Intent(this, typeof(TransitDataActivityLight)));
                }
            };
            Android.Widget.ImageButton ibNatal = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibNatal);
            ibNatal.Click += (a, b) =>
            {
                ToNatalData();
            };
            Android.Widget.ImageButton ibChartSelect = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibChartSelect);
            ibChartSelect.Click += (a, b) =>
            {
                ToChartSelector();
            };
            Android.Widget.TextView tvShowInfoFigures = FindViewById<Android.Widget.TextView>(Resource.Id.tvShowInfoFigures);
            // The figures link appears only for chart type 0; its text gets an underline span over
            // its full length so it reads as a link.
            if (StaticAstroData.ChartTypes > 0)
            {
                tvShowInfoFigures.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                var ssFigure = new Android.Text.SpannableString(tvShowInfoFigures.Text);
                ssFigure.SetSpan(new Android.Text.Style.UnderlineSpan(), 0, tvShowInfoFigures.Text.Length, 0);
                tvShowInfoFigures.TextFormatted = ssFigure;
                tvShowInfoFigures.Click += (a, b) =>
                {
                    StartActivity(typeof(FiguresInfoActivity));
                };
            }
            // The chain link is hidden for heliocentric data except in type 14, where it stays
            // underlined and opens the chain screen.
            if (AstroDataContext.IsHelioCentr && StaticAstroData.ChartTypes != 14)
            {
                FindViewById<Android.Widget.TextView>(Resource.Id.tvChain).Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                Android.Widget.TextView tvChain = FindViewById<Android.Widget.TextView>(Resource.Id.tvChain);
                var ssChain = new Android.Text.SpannableString(tvChain.Text);
                ssChain.SetSpan(new Android.Text.Style.UnderlineSpan(), 0, tvChain.Text.Length, 0);
                tvChain.TextFormatted = ssChain;
                tvChain.Click += (a, b) =>
                {
                    StartActivity(typeof(ChainPlanetActivity));
                };
            }
            // The wheel background follows the theme colour, so it also shows in screenshots taken
            // from that container.
            FindViewById<Android.Widget.LinearLayout>(Resource.Id.linearLayoutBiwheel).SetBackgroundColor(StaticAstroData.ThemeBackground);
            // Popup menu behind the menu button; its cases repeat many of the options-menu
            // actions, using resource ids instead of numbers.
            Android.Widget.PopupMenu menuAstro = new Android.Widget.PopupMenu(this, btnMenu);
            menuAstro.MenuInflater.Inflate(Resource.Menu.Astrology, menuAstro.Menu);
            menuAstro.MenuItemClick += (s1, arg1) =>
            {
                switch (arg1.Item.ItemId)
                {
                    case Resource.Id.AAstronomicalData:
                        GoToAstronomiacalData();
                        break;
                    case Resource.Id.AScreenShot:
                        ScreenShot();
                        break;
                    case Resource.Id.AMatrix:
                        StartActivity(new Android.Content.Intent(this, typeof(TableAspectsLandActivity)));
                        break;
                    case Resource.Id.Description:
                        StartActivity(new Android.Content.Intent(this, typeof(MyInterpretationTypeActivity)));
                        break;
                    case Resource.Id.APrediction:
                        GoToPrediction();
                        break;
                    case Resource.Id.AInformAll:
                        StartActivity(new Android.Content.Intent(this, typeof(ExactAspectsActivity)));
                        break;
                    case Resource.Id.AMoonMove:
                        StartActivity(typeof(MoonMoveActivity));
                        break;
                    case Resource.Id.ASignChanges:
                        StartActivity(new Android.Content.Intent(this, typeof(SignChangesActivity)));
                        break;
                    case Resource.Id.AFixedStars:
                        if (StaticAstroData.ChartTypes < 11 || StaticAstroData.ChartTypes == 14)
                        {
                            StartActivity(typeof(FixedStarsActivity));
                        }
                        break;
                    case Resource.Id.AElQualBalans:
                        StartActivity(new Android.Content.Intent(this, typeof(ElementQualiryActivity)));
                        break;
                    case Resource.Id.AMidpoints:
                        GoToMidpoints();
                        break;
                    case Resource.Id.APlanerClock:
                        StartActivity(new Android.Content.Intent(this, typeof(PlanetClockActivity)));
                        break;
                    case Resource.Id.ARetrograde:
                        StartActivity(typeof(RetrogradeActivity));
                        break;
                    case Resource.Id.AFirdar:
                        StartActivity(typeof(FirdarActivity));
                        break;
                    case Resource.Id.AHorrary:
                        StartActivity(typeof(HorraryInfoActivity));
                        break;
                    case Resource.Id.AOptions:
                        StartActivity(new Android.Content.Intent(this, typeof(BackupActivity)));
                        break;
                    case Resource.Id.aAbout:
                        StartActivity(new Android.Content.Intent(this, typeof(AboutAppActivity)));
                        break;
                }
            };
            btnMenu.Click += (a, b) =>
            {
                menuAstro.Show();
            };
            // The date popup offers different entries by chart type; which date each entry edits
            // is decided by the handler below.
            Android.Widget.ImageButton ibDateChanger = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibDateChanger);
            Android.Widget.PopupMenu popupMenuDate = new Android.Widget.PopupMenu(this, ibDateChanger);
            // Type 0, types 13 and 14 and composite-plus-transit get DateMenuNatal; types 2, 11
            // and 12 get DateMenu14; types 1 and 3 to 8 get DateMenu1to8; types 9 and 10 get
            // DateMenuReturn.
            if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes > 12 || StaticAstroData.IsCompositPlusTransit)
            {
                popupMenuDate.MenuInflater.Inflate(Resource.Menu.DateMenuNatal, popupMenuDate.Menu);
            }
            else if (StaticAstroData.ChartTypes == 2 || StaticAstroData.ChartTypes > 10)
            {
                popupMenuDate.MenuInflater.Inflate(Resource.Menu.DateMenu14, popupMenuDate.Menu);
            }
            else if (StaticAstroData.ChartTypes < 9)
            {
                popupMenuDate.MenuInflater.Inflate(Resource.Menu.DateMenu1to8, popupMenuDate.Menu);
            }
            else
            {
                popupMenuDate.MenuInflater.Inflate(Resource.Menu.DateMenuReturn, popupMenuDate.Menu);
            }
            // Each entry sets IsNatal before opening a picker, because OnDateSet and SetTime read
            // IsNatal to decide which stored date the result replaces.
            popupMenuDate.MenuItemClick += (s1, arg1) =>
            {
                switch (arg1.Item.ItemId)
                {
                    case Resource.Id.DateChange:
                        // The generic entries edit the birth date only when IsNatal holds and
                        // composite-plus-transit mode is off; otherwise they edit the current
                        // date.
                        if (StaticAstroData.IsNatal && !StaticAstroData.IsCompositPlusTransit)
                        {
                            ShowDatePicker(StaticAstroData.PeopleBirthday);
                        }
                        else
                        {
                            ShowDatePicker(StaticAstroData.CurrentDateTime);
                        }
                        break;
                    case Resource.Id.DateTimeChange:
                        if (StaticAstroData.IsNatal && !StaticAstroData.IsCompositPlusTransit)
                        {
                            ShowTimePicker(StaticAstroData.PeopleBirthday);
                        }
                        else
                        {
                            ShowTimePicker(StaticAstroData.CurrentDateTime);
                        }
                        break;
                    // Transit entries clear IsNatal, so the picked value goes to the current date
                    // in the groups that use it.
                    case Resource.Id.DateChangeTransit:
                        StaticAstroData.IsNatal = false;
                        ShowDatePicker(StaticAstroData.CurrentDateTime);
                        break;
                    case Resource.Id.DateTimeChangeTransit:
                        StaticAstroData.IsNatal = false;
                        ShowTimePicker(StaticAstroData.CurrentDateTime);
                        break;

                    // Natal entries set IsNatal, so the picked value replaces the birth date.
                    case Resource.Id.DateChangeNatal:
                        StaticAstroData.IsNatal = true;
                        ShowDatePicker(StaticAstroData.PeopleBirthday);
                        break;
                    case Resource.Id.DateTimeChangeNatal:
                        StaticAstroData.IsNatal = true;
                        ShowTimePicker(StaticAstroData.PeopleBirthday);
                        break;
                    // Partner entries clear IsNatal; in types 2, 11 and 12 the picked value then
                    // goes to PartnerBirthday.
                    case Resource.Id.DateChangePartner:
                        StaticAstroData.IsNatal = false;
                        ShowDatePicker(StaticAstroData.PartnerBirthday);
                        break;
                    case Resource.Id.DateTimeChangePartner:
                        StaticAstroData.IsNatal = false;
                        ShowTimePicker(StaticAstroData.PartnerBirthday);
                        break;
                    case Resource.Id.Now:
                        NowDateTime();
                        break;
                }
            };
            ibDateChanger.Click += (a, b) =>
            {
                popupMenuDate.Show();
            };
            // A long press jumps to the current moment for types below 9, above 12 and in
            // composite-plus-transit mode; for types 9 to 12 otherwise it does nothing.
            ibDateChanger.LongClick += (a, b) =>
            {
                if (StaticAstroData.ChartTypes < 9 || StaticAstroData.ChartTypes > 12 || StaticAstroData.IsCompositPlusTransit)
                {
                    NowDateTime();
                }
            };
            // Settings popup; its entries repeat options-menu ids 40 to 46.
            Android.Widget.ImageButton ibPopupMenu = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibPopupMenu);
            Android.Widget.PopupMenu popupMenuSettings = new Android.Widget.PopupMenu(this, ibPopupMenu);
            popupMenuSettings.MenuInflater.Inflate(Resource.Menu.SettingsMenu, popupMenuSettings.Menu);
            popupMenuSettings.MenuItemClick += (s1, arg1) =>
            {
                switch (arg1.Item.ItemId)
                {
                    case Resource.Id.NatalSetting:
                        StartActivity(typeof(MainSettingsActivity));
                        break;
                    case Resource.Id.PlanetSetting:
                        StartActivity(typeof(PlanetSettingsTabs));
                        break;
                    case Resource.Id.HouseSetting:
                        StartActivity(typeof(HouseAspectingActivity));
                        break;
                    case Resource.Id.AspectSetting:
                        StartActivity(typeof(AspectSettingActivity));
                        break;
                    case Resource.Id.ARulerSetting:
                        StartActivity(typeof(PlanetGroupsByOrbActivity));
                        break;
                    case Resource.Id.AspectColors:
                        StartActivity(typeof(AspectColorActivity));
                        isThemeChanged = true;
                        break;
                    case Resource.Id.ARulerState:
                        StartActivity(typeof(TabLordAndStateActivity));
                        break;
                }
            };
            ibPopupMenu.Click += (a, b) =>
            {
                popupMenuSettings.Show();
            };
            // Dark mode swaps six toolbar icons for their dark versions; tablets change their two
            // extra buttons above.
            if (StaticAstroData.IsDarkMode)
            {
                ibDateChanger.SetImageResource(Resource.Mipmap.DateChangeBlack);
                settings.SetImageResource(Resource.Mipmap.TransitScopeBlack);
                ibNatal.SetImageResource(Resource.Mipmap.NatalDataBlack);
                ibChartSelect.SetImageResource(Resource.Mipmap.ChartBlack);
                ibAbout.SetImageResource(Resource.Mipmap.InfoAboutBlack);
                ibPopupMenu.SetImageResource(Resource.Mipmap.MainSettingsBlack);
            }
        }

        /// <summary>
        /// The activity is passed in both as context and as date listener, so the chosen date
        /// returns in OnDateSet.
        /// </summary>
        void ShowDatePicker(DateTime dt)
        {
            DatePickerDialogFragment frag = new DatePickerDialogFragment(this, dt, this);
            frag.Show(FragmentManager, "dialog_fragment");
        }

        /// <summary>
        /// The activity is passed in both as context and as ISetTime, so the chosen time returns in
        /// SetTime.
        /// </summary>
        void ShowTimePicker(DateTime dt)
        {
            TimePickerDialogFragment frag = new TimePickerDialogFragment(this, dt, this);
            frag.Show(FragmentManager, "dialog_fragment");
        }

        /// <summary>
        /// Writes the picked day into one stored date and redraws. Which date is written follows
        /// the same chart-type groups as the date menu in OnStart, and the time of day of that date
        /// is kept.
        /// </summary>
        public void OnDateSet(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Years outside 1800 to 2099 are dropped with no change and no message.
            if (year >= 1800 && year < 2100)
            {
                if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes > 12 || StaticAstroData.IsCompositPlusTransit)
                {
                    if (StaticAstroData.IsNatal && !StaticAstroData.IsCompositPlusTransit)
                    {
                        // The picker's month is zero-based, hence +1; month index 0 and day 15
                        // give 15 January, and the old time of day is added back.
                        StaticAstroData.PeopleBirthday = new DateTime(year, monthOfYear + 1, dayOfMonth) + StaticAstroData.PeopleBirthday.TimeOfDay;
                    }
                    else
                    {
                        StaticAstroData.CurrentDateTime = new DateTime(year, monthOfYear + 1, dayOfMonth) + StaticAstroData.CurrentDateTime.TimeOfDay;
                        // The offset is recomputed from the TimeZone setting for the new date,
                        // since GetTimeZoneGmt takes the date as input.
                        StaticAstroData.CurrentGmt = StaticAstroData.Gdc.GetTimeZoneGmt((int)SettingsDataContext.Sdc["TimeZone"], StaticAstroData.CurrentDateTime);
                    }
                    UpdateFragment(false);
                }
                else if (StaticAstroData.ChartTypes == 2 || StaticAstroData.ChartTypes > 10)
                {
                    // Types 2, 11 and 12 edit either the birth date or the partner date; partner
                    // and birth offsets are left unchanged.
                    if (StaticAstroData.IsNatal)
                    {
                        StaticAstroData.PeopleBirthday = new DateTime(year, monthOfYear + 1, dayOfMonth) + StaticAstroData.PeopleBirthday.TimeOfDay;
                    }
                    else
                    {
                        StaticAstroData.PartnerBirthday = new DateTime(year, monthOfYear + 1, dayOfMonth) + StaticAstroData.PartnerBirthday.TimeOfDay;
                    }
                    UpdateFragment(false);
                }
                else
                {
                    if (StaticAstroData.IsNatal)
                    {
                        StaticAstroData.PeopleBirthday = new DateTime(year, monthOfYear + 1, dayOfMonth) + StaticAstroData.PeopleBirthday.TimeOfDay;
                    }
                    else
                    {
                        StaticAstroData.CurrentDateTime = new DateTime(year, monthOfYear + 1, dayOfMonth) + StaticAstroData.CurrentDateTime.TimeOfDay;
                        StaticAstroData.CurrentGmt = StaticAstroData.Gdc.GetTimeZoneGmt((int)SettingsDataContext.Sdc["TimeZone"], StaticAstroData.CurrentDateTime);
                    }
                    // Types 1 and 3 to 8 redraw at once; types 9 and 10 must first recompute their
                    // cycle dates, which StartReturnCalc does in the background.
                    if (StaticAstroData.ChartTypes < 9)
                    {
                        UpdateFragment(false);
                    }
                    else
                    {
                        StartReturnCalc();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the time of day of one stored date, chosen by the same chart-type groups as
        /// OnDateSet, then redraws or starts the return calculation.
        /// </summary>
        public void SetTime(TimeSpan ts)
        {
            if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes > 12 || StaticAstroData.IsCompositPlusTransit)
            {
                if (StaticAstroData.IsNatal && !StaticAstroData.IsCompositPlusTransit)
                {
                    // Date keeps the day and drops the old time, so a birth stored at 08:00 and a
                    // ts of 21:15 give the same day at 21:15.
                    StaticAstroData.PeopleBirthday = StaticAstroData.PeopleBirthday.Date + ts;
                }
                else
                {
                    StaticAstroData.CurrentDateTime = StaticAstroData.CurrentDateTime.Date + ts;
                }
                UpdateFragment(false);
            }
            else if (StaticAstroData.ChartTypes == 2 || StaticAstroData.ChartTypes > 10)
            {
                // Types 2, 11 and 12 change the time of the birth or partner date according to
                // IsNatal.
                if (StaticAstroData.IsNatal)
                {
                    StaticAstroData.PeopleBirthday = StaticAstroData.PeopleBirthday.Date + ts;
                }
                else
                {
                    StaticAstroData.PartnerBirthday = StaticAstroData.PartnerBirthday.Date + ts;
                }
                UpdateFragment(false);
            }
            else
            {
                if (StaticAstroData.IsNatal)
                {
                    StaticAstroData.PeopleBirthday = StaticAstroData.PeopleBirthday.Date + ts;
                }
                else
                {
                    StaticAstroData.CurrentDateTime = StaticAstroData.CurrentDateTime.Date + ts;
                }
                if (StaticAstroData.ChartTypes < 9)
                {
                    UpdateFragment(false);
                }
                else
                {
                    StartReturnCalc();
                }
            }
        }

        /// <summary>
        /// Shows a spinner dialog and runs SetCicleDates for the current chart type on a worker
        /// thread; the completion handler then closes the dialog and reruns OnStart.
        /// </summary>
        void StartReturnCalc()
        {
            bw = new System.ComponentModel.BackgroundWorker();
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            //progress
            dialog = Android.App.ProgressDialog.Show(this, GetString(Resource.String.PleaseWait), GetString(Resource.String.CalculateReturn), true);
            // The dialog is indeterminate, as no progress is reported by the worker.
            dialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            dialog.Show();
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Raised through the synchronization context captured when the worker started on the UI
        /// thread, so the dialog and OnStart can be used here.
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            dialog.Cancel();
            dialog.Dismiss();
            // OnStart is called directly so the spinner, SetData and every view are rebuilt from
            // the new cycle dates.
            OnStart();
        }

        /// <summary>
        /// Runs on a worker thread, so it only changes StaticAstroData and touches no view.
        /// </summary>
        private void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            //calc return
            StaticAstroData.SetCicleDates(StaticAstroData.ChartTypes);
        }

        /// <summary>
        /// Set only on plain phones by SetListInfo and null on other layouts, which UpdateListInfo
        /// checks before assigning an adapter.
        /// </summary>
        Android.Widget.ListView lvInfo;
        /// <summary>
        /// Adapter of lvInfo; UpdateListInfo replaces it after each recomputation.
        /// </summary>
        Object2InfoAdapter adapter;

        /// <summary>
        /// Fills the info list with a new Object2InfoAdapter and hooks a tap handler to it. Called
        /// only from OnStart on plain phones.
        /// </summary>
        void SetListInfo()
        {
            lvInfo = FindViewById<Android.Widget.ListView>(Resource.Id.lvRadixInfo);
            adapter = new Object2InfoAdapter(this);
            lvInfo.Adapter = adapter;
            FindViewById<Android.Widget.HorizontalScrollView>(Resource.Id.horacin).SmoothScrollBy(0, 0);
            // A tap on a row with a sky object opens that object's aspect list; a row with a house
            // opens it only if that house takes part in aspects; other rows do nothing.
            lvInfo.ItemClick += (sender, e) =>
            {
                // The handler reads the adapter field at tap time, so it always indexes the
                // adapter that UpdateListInfo installed last.
                Object2Info o2i = adapter.Objects[e.Position];
                if (o2i.Instance != null)
                {
                    AspectListAlert frag = new AspectListAlert(o2i.Instance);
                    frag.Show(FragmentManager, "dialog_fragment");
                }
                else if (o2i.Home != null && o2i.Home.IsAspectUse)
                {
                    AspectListAlert frag = new AspectListAlert(o2i.Home);
                    frag.Show(FragmentManager, "dialog_fragment");
                }
            };
        }

        /// <summary>
        /// In fablet mode Back only leaves fablet mode and rebuilds the screen. Otherwise, on
        /// non-tablets, IsFablet is set from DegreeSize before the activity closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (StaticAstroData.IsFablet)
            {
                // Cached bitmaps are dropped so the wheels redraw at the phone size after OnStart.
                StaticAstroData.IsFablet = false;
                foreach (SkyInstance sky in SkyInstance.ListAllInst)
                {
                    sky.NullBitmap();
                }
                OnStart();
            }
            else
            {
                if (!StaticAstroData.IsTablet)
                    StaticAstroData.IsFablet = StaticAstroData.DegreeSize > 0;//if mow from fablet return to fablet settings
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Harmonic position last applied; spReturns_ItemSelected compares against it, so selecting
        /// the same position again causes no recalculation.
        /// </summary>
        int h;
        /// <summary>
        /// Spinner shared by return charts (cycle dates) and harmonic charts (harmonics); OnStart
        /// decides which adapter it gets.
        /// </summary>
        Android.Widget.Spinner spReturns;

        /// <summary>
        /// One handler serves both spinner uses. Harmonic charts store the new harmonic, reselect
        /// Eph, apply the harmonic and recompute. Return charts switch SelectedCicleDate and
        /// recompute the return chart. Both end by replacing the fragments and the info list.
        /// </summary>
        void spReturns_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            if (StaticAstroData.ChartTypes == 13)
            {
                // Position equal to h means nothing changed, which is the case for the selection
                // set in OnStart.
                if (e.Position != h)
                {
                    h = e.Position;
                    SettingsDataContext.SetInt("Harmonic", e.Position);
                    // The position is saved to settings and indexes ListHarmonic, whose Key is the
                    // harmonic number; SetData performs the same lookup on the next start.
                    int harm = StaticAstroData.ListHarmonic[e.Position].Key;
                    // Eph is reselected from the birth moment or from the current moment, as
                    // IsNatal says, before ToHarmonic is applied.
                    if (StaticAstroData.IsNatal)
                    {
                        StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
                    }
                    else
                    {
                        StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                    }
                    StaticAstroData.Eph.ToHarmonic(harm);
                    // Houses are set from the harmonic Eph before planet values and aspects, and
                    // the views are replaced last so they read the new results.
                    SetHouses();
                    SetPlanetValues();
                    UpdateChartFragment();
                    UpdateListInfo();
                    if (StaticAstroData.IsTablet)
                    {
                        UpdateTableFragment();
                    }
                }
            }
            else
            {
                // The position is compared with the index of the selected cycle date, so the
                // selection set in OnStart does nothing here.
                if (e.Position != StaticAstroData.CicleDates.IndexOf(StaticAstroData.SelectedCicleDate))
                {
                    StaticAstroData.SelectedCicleDate = StaticAstroData.CicleDates[e.Position];
                    // With the natal chart hidden the return chart replaces Eph and only the first
                    // chart is recomputed; otherwise it goes to Eph2 and both value sets are
                    // recomputed while the natal houses stay as they were.
                    if (StaticAstroData.HideNatalInReturnProgres)
                    {
                        // The cycle date is loaded with an offset of 0, as in DrawReturnChart.
                        StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.SelectedCicleDate.DateCicle, 0);
                        SetHouses();
                        SetPlanetValues();
                    }
                    else
                    {
                        StaticAstroData.Eph2 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.SelectedCicleDate.DateCicle, 0);
                        SetHouses2();
                        SetPlanetValues();
                        SetPlanetValues2();
                    }
                    UpdateChartFragment();
                    UpdateListInfo();
                    if (StaticAstroData.IsTablet)
                    {
                        UpdateTableFragment();
                    }
                }
            }
        }

        /// <summary>
        /// Sets click events on buttons then change interval
        /// </summary>
        void SetButtonDelegate()
        {
            // Looks up the six controls for the two date rows; each call attaches a new set of
            // handlers to them.
            Android.Widget.ImageButton ibNow = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibNow);
            Android.Widget.Button buttonInterval = FindViewById<Android.Widget.Button>(Resource.Id.buttonInterval);
            Android.Widget.ImageButton ibIntervalValueNatalPlus = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibIntervalValueNatalPlus);
            Android.Widget.ImageButton ibIntervalValueNatal = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibIntervalValueNatal);
            Android.Widget.Button buttonInterval2 = FindViewById<Android.Widget.Button>(Resource.Id.buttonInterval2);
            Android.Widget.ImageButton ibIntervalValueNatalPlus2 = FindViewById<Android.Widget.ImageButton>(Resource.Id.ibIntervalValueNatalPlus2);

            // Button labels are set from the static intervals, so they keep showing the last
            // choice after a rebuild.
            SetBtnIntrv1(buttonInterval);
            SetBtnIntrv2(buttonInterval2);
            // In dark mode only ibNow and ibIntervalValueNatalPlus switch images.
            if (StaticAstroData.IsDarkMode)
            {
                ibNow.SetImageResource(Resource.Mipmap.DatePlusBlack);
                ibIntervalValueNatalPlus.SetImageResource(Resource.Mipmap.IntervalPlusBlack);
            }
            // AddDateTime(minus, isFirstRadix): ibNow steps the first date back and
            // ibIntervalValueNatalPlus forward; ibIntervalValueNatal steps the second date back
            // and ibIntervalValueNatalPlus2 forward.
            ibNow.Click += (a, b) =>
            {
                AddDateTime(true, true);
            };
            buttonInterval.Click += (a, b) =>
            {
                // A tap moves to the interval returned by GetNextInterval and relabels the button;
                // when the result is Minute the Interval hint is shown.
                Interval1 = StaticAstroData.GetNextInterval(Interval1);
                SetBtnIntrv1(buttonInterval);
                if (Interval1 == Interval.Minute)
                {
                    StaticAstroData.ShowMessage(this, GetString(Resource.String.Interval), false);
                }
            };
            // A long press opens a dialog that receives both buttons and the current interval
            // instead of stepping.
            buttonInterval.LongClick += (a, b) =>
            {
                SelectIntervalDialog1 date = new SelectIntervalDialog1(buttonInterval, buttonInterval2, Interval1);
                date.Show(FragmentManager, "dialog_fragment");
            };
            ibIntervalValueNatalPlus.Click += (a, b) =>
            {
                AddDateTime(false, true);
            };
            ibIntervalValueNatal.Click += (a, b) =>
            {
                AddDateTime(true, false);
            };
            buttonInterval2.Click += (a, b) =>
            {
                Interval2 = StaticAstroData.GetNextInterval(Interval2);
                SetBtnIntrv2(buttonInterval2);
                if (Interval2 == Interval.Minute)
                {
                    StaticAstroData.ShowMessage(this, GetString(Resource.String.Interval), false);
                }
            };
            buttonInterval2.LongClick += (a, b) =>
            {
                SelectIntervalDialog2 date = new SelectIntervalDialog2(buttonInterval, buttonInterval2, Interval2);
                date.Show(FragmentManager, "dialog_fragment");
            };
            ibIntervalValueNatalPlus2.Click += (a, b) =>
            {
                AddDateTime(false, false);
            };
        }

        /// <summary>
        /// Labels the first interval button. For Minute with MinutesCount above 0, or Hour with
        /// HoursCount above 0, the label is followed by ✕ and the value at that index in
        /// StaticAstroData, e.g. Hour with HoursCount 2 shows the hour label, ✕ and HoursCount[2].
        /// It is static so the interval dialogs can relabel buttons, and it needs listIntervals
        /// filled by OnCreate.
        /// </summary>
        public static void SetBtnIntrv1(Android.Widget.Button btn)
        {
            // Counts are shared by both buttons, so a minutes count shows on whichever button is
            // set to Minute.
            if ((Interval1 == Interval.Minute && MinutesCount > 0) || (Interval1 == Interval.Hour && HoursCount > 0))
            {
                if (Interval1 == Interval.Minute)
                {
                    btn.Text = listIntervals[(int)Interval1] + mn + StaticAstroData.MinutesCount[MinutesCount].ToString();
                }
                else
                {
                    btn.Text = listIntervals[(int)Interval1] + mn + StaticAstroData.HoursCount[HoursCount].ToString();
                }
            }
            else
            {
                btn.Text = listIntervals[(int)Interval1];
            }
        }
        /// <summary>
        /// Same labelling as SetBtnIntrv1, applied to Interval2 for the second button.
        /// </summary>
        public static void SetBtnIntrv2(Android.Widget.Button btn)
        {
            if ((Interval2 == Interval.Minute && MinutesCount > 0) || (Interval2 == Interval.Hour && HoursCount > 0))
            {
                if (Interval2 == Interval.Minute)
                {
                    btn.Text = listIntervals[(int)Interval2] + mn + StaticAstroData.MinutesCount[MinutesCount].ToString();
                }
                else
                {
                    btn.Text = listIntervals[(int)Interval2] + mn + StaticAstroData.HoursCount[HoursCount].ToString();
                }
            }
            else
            {
                btn.Text = listIntervals[(int)Interval2];
            }
        }

        /// <summary>
        /// Loads Eph for the birth moment and offset and puts the birth place into Hb's TangLat and
        /// LngHours; callers run SetHouses afterwards.
        /// </summary>
        void MakeNatal()
        {
            StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
            StaticAstroData.Hb.TangLat = StaticAstroData.PeopleLat;
            StaticAstroData.Hb.LngHours = StaticAstroData.PeopleLng;
        }

        /// <summary>
        /// Passes Eph to Hb.SetHousesFrom and writes Hb's Asc and AllHoses back into Eph. SetGrebs
        /// runs for geocentric data, or in any case when setGrebs is true, as type 14 asks. Callers
        /// must set Eph and Hb's place beforehand.
        /// </summary>
        void SetHouses(bool setGrebs = false)
        {
            StaticAstroData.Hb.SetHousesFrom(StaticAstroData.Eph);
            StaticAstroData.Eph.SetHouses(StaticAstroData.Hb.HousesGroup.Asc, StaticAstroData.Hb.AllHoses);
            // The non-short-circuit | is harmless here, as both sides are plain bools.
            if (!AstroDataContext.IsHelioCentr | setGrebs)
            {
                StaticAstroData.SetGrebs();
            }
        }

        /// <summary>
        /// Second-chart counterpart of SetHouses without SetGrebs; callers that need it call
        /// SetGrebs with Eph2 and Hb2 themselves.
        /// </summary>
        void SetHouses2()
        {
            StaticAstroData.Hb2.SetHousesFrom(StaticAstroData.Eph2);
            StaticAstroData.Eph2.SetHouses(StaticAstroData.Hb2.HousesGroup.Asc, StaticAstroData.Hb2.AllHoses);
        }

        /// <summary>
        /// Builds the second chart for the current moment at the current place, used by transit
        /// charts and by composite charts when ShowTransitCompMid is set.
        /// </summary>
        void SetTransit()
        {
            StaticAstroData.Eph2 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
            StaticAstroData.Hb2.TangLat = StaticAstroData.CurrentLat;
            StaticAstroData.Hb2.LngHours = StaticAstroData.CurrentLng;
            SetHouses2();
            if (!AstroDataContext.IsHelioCentr)
            {
                StaticAstroData.SetGrebs(StaticAstroData.Eph2, StaticAstroData.Hb2);
            }
        }

        /// <summary>
        /// Fills Eph and Hb, and Eph2 and Hb2 for two-chart types, for the current chart type, then
        /// computes planet values and aspect lists. Every redraw goes through here, through OnStart
        /// or UpdateFragment.
        /// </summary>
        void SetData()
        {
            switch (StaticAstroData.ChartTypes)
            {
                case 0://"Natal"
                    if (StaticAstroData.IsNatal)
                    {
                        MakeNatal();
                    }
                    else
                    {
                        // Type 0 without IsNatal shows the current moment at the current place.
                        StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        StaticAstroData.Hb.TangLat = StaticAstroData.CurrentLat;
                        StaticAstroData.Hb.LngHours = StaticAstroData.CurrentLng;
                    }
                    SetHouses();
                    break;
                case 1://"Transit"
                    // The birth chart is finished with its houses before SetTransit fills the
                    // second chart.
                    MakeNatal();
                    SetHouses();
                    SetTransit();
                    break;
                case 2://"RelocatedNatal
                    MakeNatal();
                    SetHouses();
                    // The second wheel uses the partner's date, offset and place, with its own
                    // SetGrebs for geocentric data.
                    StaticAstroData.Eph2 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PartnerBirthday, StaticAstroData.PartnerGmt);
                    StaticAstroData.Hb2.TangLat = StaticAstroData.PartnerLat;
                    StaticAstroData.Hb2.LngHours = StaticAstroData.PartnerLng;
                    SetHouses2();
                    if (!AstroDataContext.IsHelioCentr)
                    {
                        StaticAstroData.SetGrebs(StaticAstroData.Eph2, StaticAstroData.Hb2);
                    }
                    break;
                case 3://"Secondary Progression"
                    // Progressions differ only in their flags: type 4 uses the month delta and
                    // type 5 multiplies the delta by GetMonth.
                    DrawProgresy();
                    break;
                case 4://"Tertiary Progression"
                    DrawProgresy(true);
                    break;
                case 5://"Minor Progression"
                    DrawProgresy(false, true);
                    break;
                case 6://"Tertiary Direction"
                    MakeNatal();
                    SetHouses();
                    // The direction arc is YearsDelta, negated for reverse direction.
                    float YearsDeltaTertiary = StaticAstroData.YearsDelta();
                    if (StaticAstroData.ReverseDirection)
                    {
                        YearsDeltaTertiary = -YearsDeltaTertiary;
                    }
                    // Eph2 is built from the natal Eph and the arc, and the second houses are the
                    // natal values plus the same arc; an arc of 30.5 moves an Asc at 100 to 130.5.
                    StaticAstroData.Eph2 = new EphemeridesMidle(StaticAstroData.Eph, YearsDeltaTertiary);
                    Houses h1 = StaticAstroData.Hb.HousesGroup;
                    double[] huset1 = StaticAstroData.Hb.AllHoses;
                    // Only entries 0 to 2 and 9 to 11 of AllHoses are passed, along with Ramc, Mc,
                    // Asc and Vx.
                    StaticAstroData.Hb2.SetHousesFrom(new Houses(h1.Ramc + YearsDeltaTertiary, h1.Mc + YearsDeltaTertiary, h1.Asc + YearsDeltaTertiary, huset1[0] + YearsDeltaTertiary, huset1[1] + YearsDeltaTertiary, huset1[2] + YearsDeltaTertiary, huset1[9] + YearsDeltaTertiary, huset1[10] + YearsDeltaTertiary, huset1[11] + YearsDeltaTertiary, h1.Vx + YearsDeltaTertiary));
                    break;
                case 7://"Primary direction 1 degree"
                    MakeNatal();
                    SetHouses();
                    // YearsDelta is used here as a number of days after birth; the chart for that
                    // day is loaded only to measure the arc with GetCircleDelta against the natal
                    // chart.
                    float YearsDelta1Day = StaticAstroData.YearsDelta();
                    StaticAstroData.Eph2 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PeopleBirthday.AddDays(YearsDelta1Day), StaticAstroData.PeopleGmt);
                    // The measured arc, negated for reverse direction, then shifts the natal chart
                    // and houses as in type 6.
                    float Degree11 = StaticAstroData.Eph2.GetCircleDelta(StaticAstroData.Eph);
                    if (StaticAstroData.ReverseDirection)
                    {
                        Degree11 = -Degree11;
                    }
                    StaticAstroData.Eph2 = new EphemeridesMidle(StaticAstroData.Eph, Degree11);
                    Houses h11 = StaticAstroData.Hb.HousesGroup;
                    double[] huset11 = StaticAstroData.Hb.AllHoses;
                    StaticAstroData.Hb2.SetHousesFrom(new Houses(h11.Ramc + Degree11, h11.Mc + Degree11, h11.Asc + Degree11, huset11[0] + Degree11, huset11[1] + Degree11, huset11[2] + Degree11, huset11[9] + Degree11, huset11[10] + Degree11, huset11[11] + Degree11, h11.Vx + Degree11));
                    break;
                case 8://Profection
                    MakeNatal();
                    SetHouses();
                    // Profection uses YearsDeltaProfect as the arc, negated for reverse direction,
                    // applied to the natal chart and houses as in type 6.
                    float pdc = StaticAstroData.YearsDeltaProfect();
                    if (StaticAstroData.ReverseDirection)
                    {
                        pdc = -pdc;
                    }
                    StaticAstroData.Eph2 = new EphemeridesMidle(StaticAstroData.Eph, pdc);
                    Houses h18 = StaticAstroData.Hb.HousesGroup;
                    double[] huset18 = StaticAstroData.Hb.AllHoses;
                    StaticAstroData.Hb2.SetHousesFrom(new Houses(h18.Ramc + pdc, h18.Mc + pdc, h18.Asc + pdc, huset18[0] + pdc, huset18[1] + pdc, huset18[2] + pdc, huset18[9] + pdc, huset18[10] + pdc, huset18[11] + pdc, h18.Vx + pdc));
                    break;
                case 9://Solar return
                    // Solar and lunar returns share DrawReturnChart; which return is meant comes
                    // from the cycle dates already computed for this type.
                    DrawReturnChart();
                    break;
                case 10://Lunar return
                    DrawReturnChart();
                    break;
                case 11://Composite
                    // Each birth chart is computed with its own place, houses and, for geocentric
                    // data, SetGrebs before the two are combined.
                    EphemeridesMidle ephRadix11 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
                    //gheo people
                    StaticAstroData.Hb.TangLat = StaticAstroData.PeopleLat;
                    StaticAstroData.Hb.LngHours = StaticAstroData.PeopleLng;
                    StaticAstroData.Hb.SetHousesFrom(ephRadix11);
                    Houses HoisesRadix = StaticAstroData.Hb.HousesGroup;
                    ephRadix11.SetHouses(HoisesRadix.Asc, StaticAstroData.Hb.AllHoses);
                    // Geocentric charts also run SetGrebs for the first birth chart and for Hb.
                    if (!AstroDataContext.IsHelioCentr)
                    {
                        StaticAstroData.SetGrebs(ephRadix11, StaticAstroData.Hb);
                    }
                    EphemeridesMidle ephTransit11 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PartnerBirthday, StaticAstroData.PartnerGmt);
                    //gheo partner
                    StaticAstroData.Hb2.TangLat = StaticAstroData.PartnerLat;
                    StaticAstroData.Hb2.LngHours = StaticAstroData.PartnerLng;
                    StaticAstroData.Hb2.SetHousesFrom(ephTransit11);
                    Houses HoisesTransit = StaticAstroData.Hb2.HousesGroup;
                    ephTransit11.SetHouses(HoisesTransit.Asc, StaticAstroData.Hb2.AllHoses);
                    if (!AstroDataContext.IsHelioCentr)
                    {
                        StaticAstroData.SetGrebs(ephTransit11, StaticAstroData.Hb2);
                    }
                    //set comp
                    StaticAstroData.Eph = new EphemeridesMidle(ephRadix11, ephTransit11);
                    // The combined Eph is built from both charts; its house array gives the cusps,
                    // and a Houses made from both house groups gives Ramc, Mc, Asc and Vx.
                    double[] housesComp1 = StaticAstroData.Eph.GetHouses();
                    Houses hoze = new Houses(HoisesRadix, HoisesTransit);
                    StaticAstroData.Hb.HousesGroup = new Houses(hoze.Ramc, hoze.Mc, hoze.Asc, housesComp1[0], housesComp1[1], housesComp1[2], housesComp1[9], housesComp1[10], housesComp1[11], hoze.Vx);
                    StaticAstroData.Hb.AllHoses = housesComp1;
                    // With ShowTransitCompMid the current moment fills the second chart.
                    if (StaticAstroData.ShowTransitCompMid)
                    {
                        SetTransit();
                    }
                    break;
                case 12://CompositMid
                    // The midpoint chart uses MidleDate of both births, the mean of both offsets
                    // and the mean latitude and longitude; offsets 3 and -5 give -1.
                    DateTime compMidleDt = StaticAstroData.MidleDate(StaticAstroData.PeopleBirthday, StaticAstroData.PartnerBirthday);
                    double compMidGmt = (StaticAstroData.PeopleGmt + StaticAstroData.PartnerGmt) / 2.0;
                    StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(compMidleDt, compMidGmt);
                    StaticAstroData.Hb.TangLat = (StaticAstroData.PeopleLat + StaticAstroData.PartnerLat) / 2.0;
                    StaticAstroData.Hb.LngHours = (StaticAstroData.PeopleLng + StaticAstroData.PartnerLng) / 2.0;
                    SetHouses();
                    if (StaticAstroData.ShowTransitCompMid)
                    {
                        SetTransit();
                    }
                    break;
                case 13://Harmonic
                    if (StaticAstroData.IsNatal)
                    {
                        MakeNatal();
                    }
                    else
                    {
                        StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        StaticAstroData.Hb.TangLat = StaticAstroData.CurrentLat;
                        StaticAstroData.Hb.LngHours = StaticAstroData.CurrentLng;
                    }
                    SetHouses();
                    // Same lookup as the spinner handler: the stored position indexes ListHarmonic
                    // and its Key is the harmonic applied to Eph after the houses are set.
                    int HarmV = StaticAstroData.ListHarmonic[(int)SettingsDataContext.Sdc["Harmonic"]].Key;
                    StaticAstroData.Eph.ToHarmonic(HarmV);
                    break;
                case 14://heliocentr
                    if (StaticAstroData.IsNatal)
                    {
                        // Type 14 pairs Eph from GetEphemeridesMidle with Eph2 from
                        // GetHelioEphemeridesMidle for the same moment and place, the birth when
                        // IsNatal holds, else the current one.
                        StaticAstroData.Eph = StaticAstroData.Adc.GetEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
                        StaticAstroData.Hb.TangLat = StaticAstroData.PeopleLat;
                        StaticAstroData.Hb.LngHours = StaticAstroData.PeopleLng;
                        StaticAstroData.Eph2 = StaticAstroData.Adc.GetHelioEphemeridesMidle(StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
                        StaticAstroData.Hb2.TangLat = StaticAstroData.PeopleLat;
                        StaticAstroData.Hb2.LngHours = StaticAstroData.PeopleLng;
                    }
                    else
                    {
                        StaticAstroData.Eph = StaticAstroData.Adc.GetEphemeridesMidle(StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        StaticAstroData.Hb.TangLat = StaticAstroData.CurrentLat;
                        StaticAstroData.Hb.LngHours = StaticAstroData.CurrentLng;
                        StaticAstroData.Eph2 = StaticAstroData.Adc.GetHelioEphemeridesMidle(StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        StaticAstroData.Hb2.TangLat = StaticAstroData.CurrentLat;
                        StaticAstroData.Hb2.LngHours = StaticAstroData.CurrentLng;
                    }
                    // SetHouses(true) forces SetGrebs for the first chart even when IsHelioCentr
                    // is set.
                    SetHouses(true);
                    SetHouses2();
                    break;
            }
            // First-chart values are always computed; second-chart values and cross aspects only
            // when IsDualChart14 is set.
            SetPlanetValues();
            if (StaticAstroData.IsDualChart14)
            {
                SetPlanetValues2();
            }
        }

        /// <summary>
        /// Finds the progressed chart and its houses. ternar picks MonthsDelta instead of
        /// YearsDelta, and minor multiplies the delta by GetMonth. The result is a number of days
        /// added to the birth moment, negated for reverse direction. With HideNatalInReturnProgres
        /// the progressed chart alone becomes Eph; otherwise the natal chart is Eph and the
        /// progressed one is Eph2.
        /// </summary>
        void DrawProgresy(bool ternar = false, bool minor = false)
        {
            // A delta of 30.25 loads the chart 30.25 days after birth.
            float YearsDeltaProgress = ternar ? StaticAstroData.MonthsDelta() : StaticAstroData.YearsDelta();
            if (minor)
            {
                YearsDeltaProgress *= StaticAstroData.GetMonth();
            }
            if (StaticAstroData.ReverseDirection)
            {
                YearsDeltaProgress = -YearsDeltaProgress;
            }
            if (StaticAstroData.HideNatalInReturnProgres)
            {
                StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PeopleBirthday.AddDays(YearsDeltaProgress), StaticAstroData.PeopleGmt);
                // The searches in time (prediction, ingresses) read the progressed chart as Eph2.
                StaticAstroData.Eph2 = StaticAstroData.Eph;
                // Houses use the current place when ProgresTransit is set, otherwise the birth
                // place.
                StaticAstroData.Hb.TangLat = StaticAstroData.ProgresTransit ? StaticAstroData.CurrentLat : StaticAstroData.PeopleLat;
                StaticAstroData.Hb.LngHours = StaticAstroData.ProgresTransit ? StaticAstroData.CurrentLng : StaticAstroData.PeopleLng;
                // With PredToBirthday the houses are not taken at the progressed moment but
                // interpolated between two charts at the birth clock time on the two days around
                // it.
                if (StaticAstroData.PredToBirthday)
                {
                    //mits middle
                    DateTime dt = StaticAstroData.PeopleBirthday.AddHours(-StaticAstroData.PeopleGmt);
                    // The birth time shifted by its offset gives the clock time at offset 0;
                    // placed on the progressed date it is paired with the day before if it lies
                    // after the progressed moment, else with the day after.
                    DateTime dttemp = new DateTime(StaticAstroData.Eph.DateId.Year, StaticAstroData.Eph.DateId.Month, StaticAstroData.Eph.DateId.Day, dt.Hour, dt.Minute, 0);
                    DateTime dta1;//old date
                    EphemerideBase e1;//old date
                    EphemerideBase e2;//new date
                    if (dttemp > StaticAstroData.Eph.DateId)
                    {
                        dta1 = dttemp.AddDays(-1);
                        e1 = StaticAstroData.Adc.GetEphemerideBase(dta1, 0);
                        e2 = StaticAstroData.Adc.GetEphemerideBase(dttemp, 0);
                    }
                    else
                    {
                        dta1 = dttemp.AddDays(1);
                        e1 = StaticAstroData.Adc.GetEphemerideBase(dttemp, 0);
                        e2 = StaticAstroData.Adc.GetEphemerideBase(dta1, 0);
                    }
                    Houses h1 = StaticAstroData.Hb.GetHouses(e1);
                    Houses h2 = StaticAstroData.Hb.GetHouses(e2);
                    // Only the fractional part of the delta is used as the weight between the two
                    // house sets; 30.25 gives 0.25, and -30.25 gives 0.75 because Floor rounds
                    // down.
                    double days = YearsDeltaProgress - Math.Floor(YearsDeltaProgress);
                    Houses h3 = new Houses(h1, h2, days);
                    // Interpolated houses go back into Eph, and SetGrebs follows for geocentric
                    // data.
                    StaticAstroData.Hb.SetHousesFrom(h3);
                    StaticAstroData.Eph.SetHouses(StaticAstroData.Hb.HousesGroup.Asc, StaticAstroData.Hb.AllHoses);
                    if (!AstroDataContext.IsHelioCentr)
                    {
                        StaticAstroData.SetGrebs(StaticAstroData.Eph, StaticAstroData.Hb);
                    }
                }
                else
                {
                    SetHouses();//progres
                }
            }
            else
            {
                // Natal chart first, so Eph and Hb are ready before the progressed chart goes to
                // Eph2 and Hb2.
                MakeNatal();
                SetHouses();
                StaticAstroData.Eph2 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.PeopleBirthday.AddDays(YearsDeltaProgress), StaticAstroData.PeopleGmt);
                StaticAstroData.Hb2.TangLat = StaticAstroData.ProgresTransit ? StaticAstroData.CurrentLat : StaticAstroData.PeopleLat;
                StaticAstroData.Hb2.LngHours = StaticAstroData.ProgresTransit ? StaticAstroData.CurrentLng : StaticAstroData.PeopleLng;
                if (StaticAstroData.PredToBirthday)
                {
                    // Here the clock time is taken from Eph.DateId of the natal chart and placed
                    // on the progressed date.
                    DateTime dttemp = new DateTime(StaticAstroData.Eph2.DateId.Year, StaticAstroData.Eph2.DateId.Month, StaticAstroData.Eph2.DateId.Day, StaticAstroData.Eph.DateId.Hour, StaticAstroData.Eph.DateId.Minute, 0);
                    DateTime dta1;//old date
                    EphemerideBase e1;//old date
                    EphemerideBase e2;//new date
                    if (dttemp > StaticAstroData.Eph2.DateId)
                    {
                        dta1 = dttemp.AddDays(-1);
                        e1 = StaticAstroData.Adc.GetEphemerideBase(dta1, 0);
                        e2 = StaticAstroData.Adc.GetEphemerideBase(dttemp, 0);
                    }
                    else
                    {
                        dta1 = dttemp.AddDays(1);
                        e1 = StaticAstroData.Adc.GetEphemerideBase(dttemp, 0);
                        e2 = StaticAstroData.Adc.GetEphemerideBase(dta1, 0);
                    }
                    Houses h1 = StaticAstroData.Hb2.GetHouses(e1);
                    Houses h2 = StaticAstroData.Hb2.GetHouses(e2);
                    // Same weighting as the single-chart branch: only the fractional part of the
                    // delta is used.
                    double days = YearsDeltaProgress - Math.Floor(YearsDeltaProgress);
                    Houses h3 = new Houses(h1, h2, days);
                    StaticAstroData.Hb2.SetHousesFrom(h3);
                    StaticAstroData.Eph2.SetHouses(StaticAstroData.Hb2.HousesGroup.Asc, StaticAstroData.Hb2.AllHoses);
                }
                else
                {
                    SetHouses2();//progresy
                }
                // SetGrebs on the progressed chart runs after either house path for geocentric
                // data.
                if (!AstroDataContext.IsHelioCentr)
                {
                    StaticAstroData.SetGrebs(StaticAstroData.Eph2, StaticAstroData.Hb2);
                }
            }
        }

        /// <summary>
        /// Clears the aspect lists of both charts and of every object in use, since SetAspectList2
        /// also adds to first-chart objects. Then it sets the degree of each used first-chart
        /// object from Eph and, where allowed, its start and end values, and finally builds
        /// first-chart aspects when the condition below holds.
        /// </summary>
        void SetPlanetValues()
        {
            StaticAstroData.ListAspectInfo.Clear();
            foreach (SkyInstanceNameValue snv in SkyInstanceNameValue.ListInstanceUse)
            {
                snv.ListAspectInfo.Clear();
            }
            StaticAstroData.ListAspectInfo2.Clear();
            foreach (SkyInstanceNameValue snv in SkyInstanceNameValue2.ListInstanceUse2)
            {
                snv.ListAspectInfo.Clear();
            }
            // Start and end values are filled only for chart types below 11 and type 14.
            bool settingsForStartEnd = StaticAstroData.ChartTypes < 11 || StaticAstroData.ChartTypes == 14;
            foreach (SkyInstanceNameValue snv in SkyInstanceNameValue.ListInstance)
            {
                if (snv.Instance.IsUse0 || snv.Instance.IsUse1)
                {
                    snv.Value = snv.Instance.PropertyFuncDegree(StaticAstroData.Eph);
                    // Start and end values come from EphStart and EphEnd only for objects used in
                    // the first slot; lots never get them.
                    if (snv.Instance.IsUse0 & settingsForStartEnd)
                    {
                        if (!(snv.Instance is LotInstance))
                        {
                            snv.ValueStart = snv.Instance.PropertyFunc(StaticAstroData.Eph.EphStart);
                            snv.ValueEnd = snv.Instance.PropertyFunc(StaticAstroData.Eph.EphEnd);
                        }
                    }
                }
            }
            // First-chart aspects are listed for single charts (type 0, types 3 to 5, 9 and 10
            // with natal hidden, types 11 and 12 without transit, type 13) or whenever
            // AspectsBetween is not 1.
            if (StaticAstroData.ChartTypes == 0 || ((StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 5 && StaticAstroData.HideNatalInReturnProgres) || (StaticAstroData.ChartTypes == 9 && StaticAstroData.HideNatalInReturnProgres) || (StaticAstroData.ChartTypes == 10 && StaticAstroData.HideNatalInReturnProgres) || (StaticAstroData.ChartTypes == 11 && !StaticAstroData.ShowTransitCompMid) || (StaticAstroData.ChartTypes == 12 && !StaticAstroData.ShowTransitCompMid) || (StaticAstroData.ChartTypes == 13) || Aspect.AspectsBetween != 1))
            {
                SetAspectList();
            }
        }

        /// <summary>
        /// Sets the degree of each second-chart object in use from Eph2, then its start and end
        /// values for non-lot objects with IsFullUse1, and finally cross aspects.
        /// </summary>
        void SetPlanetValues2()
        {
            System.Collections.Generic.List<SkyInstanceNameValue> listFull = SkyInstanceNameValue2.ListInstance2;
            // Progresy covers types 6 to 8 and ArcMode types 3 to 5, despite their names.
            bool Progresy = StaticAstroData.ChartTypes >= 6 && StaticAstroData.ChartTypes <= 8;
            bool ArcMode = StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 5;
            foreach (SkyInstanceNameValue2 snv in listFull)
            {
                if (snv.Instance.SettingValue1 != UsingType.NoUse)
                {
                    snv.Value = snv.Instance.PropertyFuncDegree(StaticAstroData.Eph2);
                    if (!(snv.Instance is LotInstance) && snv.Instance.IsFullUse1)
                    {
                        // For types 6 to 8 the range is one degree each side, swapped in reverse:
                        // a value of 100 gives 99 and 101, or 101 and 99 in reverse.
                        if (Progresy)
                        {
                            int degd = StaticAstroData.ReverseDirection ? -1 : 1;
                            snv.ValueStart = snv.Value - degd;
                            snv.ValueEnd = snv.Value + degd;
                        }
                        else if (StaticAstroData.ReverseDirection && ArcMode)
                        {
                            // For types 3 to 5 in reverse, the values from EphEnd and EphStart are
                            // swapped.
                            snv.ValueStart = snv.Instance.PropertyFunc(StaticAstroData.Eph2.EphEnd);
                            snv.ValueEnd = snv.Instance.PropertyFunc(StaticAstroData.Eph2.EphStart);
                        }
                        else
                        {
                            snv.ValueStart = snv.Instance.PropertyFunc(StaticAstroData.Eph2.EphStart);
                            snv.ValueEnd = snv.Instance.PropertyFunc(StaticAstroData.Eph2.EphEnd);
                        }
                    }
                }
            }
            // Cross aspects are built only when IsDualChart14 is set and AspectsBetween is above
            // 0.
            if (StaticAstroData.IsDualChart14 && Aspect.AspectsBetween > 0)
            {
                SetAspectList2();
            }
        }

        /// <summary>
        /// Tests each unordered pair of first-chart objects once, then each object against every
        /// house angle, the four angles again through AspectLogic, and the vertex when it is used.
        /// Each aspect kept goes into the object lists and StaticAstroData.ListAspectInfo;
        /// SetPlanetValues must have cleared them first.
        /// </summary>
        void SetAspectList()
        {
            IEnumerable<SkyInstanceNameValue> listFull = SkyInstanceNameValue.ListInstanceFullUse;
            Dictionary<HouseSetting, double> hs1 = StaticAstroData.Hb.GetHouseNameAngle;
            bool IsHeliocenric = StaticAstroData.ChartTypes > 10 && StaticAstroData.ChartTypes < 14;
            // i2 starts after i1, so each pair is tested once and no object is tested against
            // itself.
            for (int i1 = 0; i1 < listFull.Count(); i1++)
            {
                SkyInstanceNameValue snv1 = listFull.ElementAt(i1);
                for (int i2 = i1 + 1; i2 < listFull.Count(); i2++)
                {
                    SkyInstanceNameValue snv2 = listFull.ElementAt(i2);
                    // A pair is skipped only when both objects have NoAspectNodes set.
                    if (!snv1.Instance.NoAspectNodes || !snv2.Instance.NoAspectNodes)
                    {
                        IEnumerable<AspectingParts> apl;
                        // Lots and types 11 to 13, flagged by IsHeliocenric, use only the current
                        // degrees; other objects also pass their start and end values.
                        if ((snv1.Instance is LotInstance || snv2.Instance is LotInstance) | IsHeliocenric)
                        {
                            apl = Aspect.GetAspectWork(snv1.Value, snv2.Value, snv1.Instance.PlanetEnum, snv2.Instance.PlanetEnum);
                        }
                        else
                        {
                            apl = Aspect.GetAspectWork(snv1.Value, snv2.Value, snv1.ValueStart, snv2.ValueStart, snv1.ValueEnd, snv2.ValueEnd, snv1.Instance.PlanetEnum, snv2.Instance.PlanetEnum);
                        }
                        foreach (AspectingParts ap in apl)
                        {
                            if (ap.IsAspecting)
                            {
                                // With HideAspectAfter below 2 every aspect found is kept;
                                // otherwise an aspect is dropped when
                                // IsBigOrbWasBefore(HideAspAftValue) is true.
                                if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                                {
                                    AspectInfo o11 = new AspectInfoPlanetNatal(ap, snv1, snv2);
                                    snv1.ListAspectInfo.Add(o11);
                                    snv2.ListAspectInfo.Add(o11);
                                    StaticAstroData.ListAspectInfo.Add(o11);
                                }
                            }
                        }
                    }
                }
                // Houses are tested only when Hb returns a house map.
                if (hs1 != null)
                {
                    foreach (KeyValuePair<HouseSetting, double> h1 in hs1)
                    {
                        IEnumerable<AspectingParts> apl;
                        if (snv1.Instance is LotInstance | IsHeliocenric)
                        {
                            apl = Aspect.GetAspectWork(snv1.Value, h1.Value, snv1.Instance.PlanetEnum, snv1.Instance.PlanetEnum);
                        }
                        else
                        {
                            // A house has no start and end of its own, so a window 12 degrees
                            // either side is passed through ToAngle360; a cusp at 5 gives -7 and
                            // 17 before conversion.
                            apl = Aspect.GetAspectWork(snv1.Value, h1.Value, snv1.ValueStart, StaticAstroData.ToAngle360(h1.Value - 12), snv1.ValueEnd, StaticAstroData.ToAngle360(h1.Value + 12), snv1.Instance.PlanetEnum, snv1.Instance.PlanetEnum);
                        }
                        foreach (AspectingParts ap in apl)
                        {
                            if (ap.IsAspecting)
                            {
                                if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                                {
                                    AspectInfo o12 = new AspectInfoPlanetHouse(ap, snv1, h1, false);
                                    snv1.ListAspectInfo.Add(o12);
                                    StaticAstroData.ListAspectInfo.Add(o12);
                                }
                            }
                        }
                        // The four angles are also tested through AspectLogic with their
                        // HousesGroup values, so they can appear both as house and as angle
                        // aspects.
                        if (h1.Key.Home == House.Asc)
                        {
                            AspectLogic(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Asc, snv1);
                        }
                        if (h1.Key.Home == House.Mc)
                        {
                            AspectLogic(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Mc, snv1);
                        }
                        if (h1.Key.Home == House.Dsc)
                        {
                            AspectLogic(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Dsc, snv1);
                        }
                        if (h1.Key.Home == House.Ic)
                        {
                            AspectLogic(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Ic, snv1);
                        }
                    }
                }
                // The vertex is tested once per object when it is used in the first slot.
                if (VertexSetting.Instance.IsFullUse0)
                {
                    AspectLogic(House.Vx, StaticAstroData.Hb.HousesGroup.Vx, snv1);
                }
            }
        }

        /// <summary>
        /// Tests one first-chart object against one angle value and keeps each aspect as
        /// AspectInfoPlanetAscMc with the last argument false; AspectLogic21 passes true for
        /// second-chart angles.
        /// </summary>
        void AspectLogic(House house, double value, SkyInstanceNameValue inst)
        {
            IEnumerable<AspectingParts> apl;
            // Lots and types 11 to 13 use only current degrees; others use start and end values
            // and the 12-degree window around the angle.
            if (inst.Instance is LotInstance || (StaticAstroData.ChartTypes > 10 && StaticAstroData.ChartTypes < 14))
            {
                apl = Aspect.GetAspectWork(inst.Value, value, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum);
            }
            else
            {
                apl = Aspect.GetAspectWork(inst.Value, value, inst.ValueStart, StaticAstroData.ToAngle360(value - 12), inst.ValueEnd, StaticAstroData.ToAngle360(value + 12), inst.Instance.PlanetEnum, inst.Instance.PlanetEnum);
            }
            foreach (AspectingParts ap in apl)
            {
                if (ap.IsAspecting)
                {
                    if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                    {
                        AspectInfo o1 = new AspectInfoPlanetAscMc(ap, inst, house, value, false);
                        inst.ListAspectInfo.Add(o1);
                        StaticAstroData.ListAspectInfo.Add(o1);
                    }
                }
            }
        }

        /// <summary>
        /// Cross aspects for dual charts in three passes: each second-chart object against each
        /// first-chart object and against the first chart's houses, angles and vertex; then each
        /// first-chart object against the second chart's houses, angles and vertex. Every aspect
        /// kept goes into ListAspectInfo2 and the object lists.
        /// </summary>
        void SetAspectList2()
        {
            IEnumerable<SkyInstanceNameValue> listFull1 = SkyInstanceNameValue.ListInstanceFullUse;
            IEnumerable<SkyInstanceNameValue> listFull2 = SkyInstanceNameValue2.ListInstanceFullUse2;
            Dictionary<HouseSetting, double> hs1 = StaticAstroData.Hb.GetHouseNameAngle;
            foreach (SkyInstanceNameValue snv2 in listFull2)
            {
                foreach (SkyInstanceNameValue snv1 in listFull1)
                {
                    // A pair is skipped only when both objects are Earth.
                    if (snv1.Instance.PlanetEnum != Planet.Earth || snv2.Instance.PlanetEnum != Planet.Earth)
                    {
                        IEnumerable<AspectingParts> apl;
                        if (snv2.Instance is LotInstance)
                        {
                            apl = Aspect.GetAspectWork2(snv1.Value, snv2.Value, snv1.Instance.PlanetEnum, snv2.Instance.PlanetEnum);
                        }
                        else
                        {
                            // The first-chart object is held fixed by passing its value as its own
                            // start and end; only the second-chart object moves.
                            apl = Aspect.GetAspectWork2(snv1.Value, snv2.Value, snv1.Value, snv2.ValueStart, snv1.Value, snv2.ValueEnd, snv1.Instance.PlanetEnum, snv2.Instance.PlanetEnum);
                        }
                        foreach (AspectingParts ap in apl)
                        {
                            if (ap.IsAspecting)
                            {
                                if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                                {
                                    AspectInfo o21 = new AspectInfoPlanetNatal(ap, snv1, snv2);
                                    snv1.ListAspectInfo.Add(o21);
                                    snv2.ListAspectInfo.Add(o21);
                                    StaticAstroData.ListAspectInfo2.Add(o21);
                                }
                            }
                        }
                    }
                }
                // First-chart houses are tested only when Hb returns a house map.
                if (hs1 != null)
                {
                    foreach (KeyValuePair<HouseSetting, double> h1 in hs1)
                    {
                        IEnumerable<AspectingParts> apl;
                        if (snv2.Instance is LotInstance)
                        {
                            apl = Aspect.GetAspectWork2(snv2.Value, h1.Value, snv2.Instance.PlanetEnum, snv2.Instance.PlanetEnum);
                        }
                        else
                        {
                            // First-chart houses are also fixed here, with their value passed as
                            // start and end and no window.
                            apl = Aspect.GetAspectWork2(snv2.Value, h1.Value, snv2.ValueStart, h1.Value, snv2.ValueEnd, h1.Value, snv2.Instance.PlanetEnum, snv2.Instance.PlanetEnum);
                        }
                        foreach (AspectingParts ap in apl)
                        {
                            if (ap.IsAspecting)
                            {
                                if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                                {
                                    AspectInfo o22 = new AspectInfoPlanetHouse(ap, snv2, h1, false);
                                    snv2.ListAspectInfo.Add(o22);
                                    StaticAstroData.ListAspectInfo2.Add(o22);
                                }
                            }
                        }
                        if (h1.Key.Home == House.Asc)
                        {
                            AspectLogic12(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Asc, snv2);
                        }
                        if (h1.Key.Home == House.Mc)
                        {
                            AspectLogic12(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Mc, snv2);
                        }
                        if (h1.Key.Home == House.Dsc)
                        {
                            AspectLogic12(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Dsc, snv2);
                        }
                        if (h1.Key.Home == House.Ic)
                        {
                            AspectLogic12(h1.Key.Home, StaticAstroData.Hb.HousesGroup.Ic, snv2);
                        }
                    }
                }
                if (VertexSetting.Instance.IsFullUse0)
                {
                    AspectLogic12(House.Vx, StaticAstroData.Hb.HousesGroup.Vx, snv2);
                }
            }
            // Third pass: every first-chart object against the houses of the second chart, when
            // Hb2 returns a house map.
            Dictionary<HouseSetting, double> hs2 = StaticAstroData.Hb2.GetHouseNameAngle;
            if (hs2 != null)
            {
                foreach (SkyInstanceNameValue snv1 in listFull1)
                {
                    foreach (KeyValuePair<HouseSetting, double> h2 in hs2)
                    {
                        IEnumerable<AspectingParts> apl;
                        // For types 6 to 8 in reverse the window is passed as +12 then -12,
                        // matching the swapped start and end set in SetPlanetValues2.
                        if (StaticAstroData.ReverseDirection && StaticAstroData.ChartTypes > 5 && StaticAstroData.ChartTypes < 9)
                        {
                            apl = Aspect.GetAspectWork2(snv1.Value, h2.Value, snv1.Value, StaticAstroData.ToAngle360(h2.Value + 12), snv1.Value, StaticAstroData.ToAngle360(h2.Value - 12), snv1.Instance.PlanetEnum, snv1.Instance.PlanetEnum);
                        }
                        else
                        {
                            apl = Aspect.GetAspectWork2(snv1.Value, h2.Value, snv1.Value, StaticAstroData.ToAngle360(h2.Value - 12), snv1.Value, StaticAstroData.ToAngle360(h2.Value + 12), snv1.Instance.PlanetEnum, snv1.Instance.PlanetEnum);
                        }
                        foreach (AspectingParts ap in apl)
                        {
                            if (ap.IsAspecting)
                            {
                                if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                                {
                                    // true marks the house as one of the second chart.
                                    AspectInfo o22 = new AspectInfoPlanetHouse(ap, snv1, h2, true);
                                    snv1.ListAspectInfo.Add(o22);
                                    StaticAstroData.ListAspectInfo2.Add(o22);
                                }
                            }
                        }
                        if (h2.Key.Home == House.Asc)
                        {
                            AspectLogic21(h2.Key.Home, StaticAstroData.Hb2.HousesGroup.Asc, snv1);
                        }
                        if (h2.Key.Home == House.Mc)
                        {
                            AspectLogic21(h2.Key.Home, StaticAstroData.Hb2.HousesGroup.Mc, snv1);
                        }
                        if (h2.Key.Home == House.Dsc)
                        {
                            AspectLogic21(h2.Key.Home, StaticAstroData.Hb2.HousesGroup.Dsc, snv1);
                        }
                        if (h2.Key.Home == House.Ic)
                        {
                            AspectLogic21(h2.Key.Home, StaticAstroData.Hb2.HousesGroup.Ic, snv1);
                        }
                    }
                }
            }
            // The second chart's vertex is tested against every first-chart object when it is used
            // in the second slot.
            if (VertexSetting.Instance.IsFullUse1)
            {
                foreach (SkyInstanceNameValue snv1 in listFull1)
                {
                    AspectLogic21(House.Vx, StaticAstroData.Hb2.HousesGroup.Vx, snv1);
                }
            }
        }

        /// <summary>
        /// Tests one second-chart object against one first-chart angle, which stays fixed; aspects
        /// are kept with false and added to ListAspectInfo2.
        /// </summary>
        void AspectLogic12(House house1, double value, SkyInstanceNameValue inst2)
        {
            IEnumerable<AspectingParts> apl;
            if (inst2.Instance is LotInstance)
            {
                apl = Aspect.GetAspectWork2(inst2.Value, value, inst2.Instance.PlanetEnum, inst2.Instance.PlanetEnum);
            }
            else
            {
                // The angle value is passed as its own start and end, so only the object moves.
                apl = Aspect.GetAspectWork2(inst2.Value, value, inst2.ValueStart, value, inst2.ValueEnd, value, inst2.Instance.PlanetEnum, inst2.Instance.PlanetEnum);
            }
            foreach (AspectingParts ap in apl)
            {
                if (ap.IsAspecting)
                {
                    if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                    {
                        AspectInfo o21 = new AspectInfoPlanetAscMc(ap, inst2, house1, value, false);
                        inst2.ListAspectInfo.Add(o21);
                        StaticAstroData.ListAspectInfo2.Add(o21);
                    }
                }
            }
        }

        /// <summary>
        /// Tests one first-chart object, held fixed, against one second-chart angle with a
        /// 12-degree window, reversed for types 6 to 8 in reverse.
        /// </summary>
        void AspectLogic21(House house2, double value2, SkyInstanceNameValue inst1)
        {
            IEnumerable<AspectingParts> apl;
            if (StaticAstroData.ReverseDirection && StaticAstroData.ChartTypes > 5 && StaticAstroData.ChartTypes < 9)
            {
                apl = Aspect.GetAspectWork2(inst1.Value, value2, inst1.Value, StaticAstroData.ToAngle360(value2 + 12), inst1.Value, StaticAstroData.ToAngle360(value2 - 12), inst1.Instance.PlanetEnum, inst1.Instance.PlanetEnum);
            }
            else
            {
                apl = Aspect.GetAspectWork2(inst1.Value, value2, inst1.Value, StaticAstroData.ToAngle360(value2 - 12), inst1.Value, StaticAstroData.ToAngle360(value2 + 12), inst1.Instance.PlanetEnum, inst1.Instance.PlanetEnum);
            }
            foreach (AspectingParts ap in apl)
            {
                if (ap.IsAspecting)
                {
                    if (Aspect.HideAspectAfter < 2 || !ap.IsBigOrbWasBefore(Aspect.HideAspAftValue))
                    {
                        // true marks the angle as one of the second chart.
                        AspectInfo o21 = new AspectInfoPlanetAscMc(ap, inst1, house2, value2, true);
                        inst1.ListAspectInfo.Add(o21);
                        StaticAstroData.ListAspectInfo2.Add(o21);
                    }
                }
            }
        }

        /// <summary>
        /// Builds return charts from the selected cycle date, loaded with offset 0 and given houses
        /// at the current place.
        /// </summary>
        void DrawReturnChart()
        {
            // Until a cycle date is selected nothing is set here, so Eph and Eph2 keep their
            // earlier values.
            if (StaticAstroData.SelectedCicleDate != null)
            {
                // With natal hidden the return replaces Eph; otherwise natal is Eph and the return
                // is Eph2, with SetGrebs for geocentric data.
                if (StaticAstroData.HideNatalInReturnProgres)
                {
                    StaticAstroData.Eph = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.SelectedCicleDate.DateCicle, 0);
                    StaticAstroData.Hb.TangLat = StaticAstroData.CurrentLat;
                    StaticAstroData.Hb.LngHours = StaticAstroData.CurrentLng;
                    SetHouses();
                }
                else
                {
                    MakeNatal();
                    SetHouses();
                    StaticAstroData.Eph2 = StaticAstroData.Adc.SelectEphemeridesMidle(StaticAstroData.SelectedCicleDate.DateCicle, 0);
                    StaticAstroData.Hb2.TangLat = StaticAstroData.CurrentLat;
                    StaticAstroData.Hb2.LngHours = StaticAstroData.CurrentLng;
                    SetHouses2();
                    if (!AstroDataContext.IsHelioCentr)
                    {
                        StaticAstroData.SetGrebs(StaticAstroData.Eph2, StaticAstroData.Hb2);
                    }
                }
            }
        }

        /// <summary>
        /// Header views cached in OnStart; WriteInfo and the DrawText overloads write to them.
        /// </summary>
        Android.Widget.TextView tvNameDate1;
        Android.Widget.TextView tvGeo1;
        Android.Widget.TextView tvNameDate2;
        Android.Widget.TextView tvGeo2;

        /// <summary>
        /// Writes the two header pairs, tvNameDate1 with tvGeo1 and tvNameDate2 with tvGeo2. With
        /// changeGeo false only date lines are rewritten, and visibility and colours are left
        /// alone, which suits edits that keep places.
        /// </summary>
        void WriteInfo(bool changeGeo = true)
        {
            // In composite-plus-transit mode the second pair shows the current moment and place,
            // while the first pair shows both people's date lines, the partner's in tvGeo1.
            if (StaticAstroData.IsCompositPlusTransit)
            {
                DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                if (changeGeo)
                {
                    DrawText(tvGeo2, StaticAstroData.CurrentCity, useGps);
                    DrawText(tvNameDate1, StaticAstroData.PeopleName, StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
                    DrawText(tvGeo1, StaticAstroData.PartnerName, StaticAstroData.PartnerBirthday, StaticAstroData.PartnerGmt);
                }
            }
            else
            {
                // Types 1 to 12 always show the person in the first pair and make the second pair
                // visible.
                if (StaticAstroData.ChartTypes > 0 && StaticAstroData.ChartTypes < 13)
                {
                    DrawText(tvNameDate1, StaticAstroData.PeopleName, StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
                    if (changeGeo)
                    {
                        DrawText(tvGeo1, StaticAstroData.PeopleCity);
                        tvNameDate2.Visibility = tvGeo2.Visibility = Android.Views.ViewStates.Visible;
                    }
                }
                else
                {
                    // Types 0, 13 and 14 hide the second pair; the first pair shows the birth only
                    // when IsNatal holds, and the default case below covers the current moment.
                    if (StaticAstroData.IsNatal)
                    {
                        DrawText(tvNameDate1, StaticAstroData.PeopleName, StaticAstroData.PeopleBirthday, StaticAstroData.PeopleGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo1, StaticAstroData.PeopleCity);
                        }
                    }
                    // Hiding happens only with changeGeo, so date-only updates keep the visibility
                    // set earlier.
                    if (changeGeo)
                    {
                        tvNameDate2.Visibility = tvGeo2.Visibility = Android.Views.ViewStates.Gone;
                    }
                }
                // Fills the second pair by chart type, and the first pair for single charts that
                // show the current moment.
                switch (StaticAstroData.ChartTypes)
                {
                    case 1://"Transit")
                        DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.CurrentCity, useGps);
                        }
                        break;
                    case 2://"RelocatedNatal")
                        DrawText(tvNameDate2, StaticAstroData.PartnerName, StaticAstroData.PartnerBirthday, StaticAstroData.PartnerGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.PartnerCity);
                        }
                        break;
                    // For progressions the place follows ProgresTransit, matching the place used
                    // for their houses in DrawProgresy.
                    case 3://"Secondary Progression")
                        DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        if (changeGeo)
                        {
                            if (StaticAstroData.ProgresTransit)
                            {
                                DrawText(tvGeo2, StaticAstroData.CurrentCity);
                            }
                            else
                            {
                                DrawText(tvGeo2, StaticAstroData.PeopleCity);
                            }
                        }
                        break;
                    case 4://"Tertiary Progression")
                        DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        if (changeGeo)
                        {
                            if (StaticAstroData.ProgresTransit)
                            {
                                DrawText(tvGeo2, StaticAstroData.CurrentCity);
                            }
                            else
                            {
                                DrawText(tvGeo2, StaticAstroData.PeopleCity);
                            }
                        }
                        break;
                    case 5://"Minor Progression")
                        DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        if (changeGeo)
                        {
                            if (StaticAstroData.ProgresTransit)
                            {
                                DrawText(tvGeo2, StaticAstroData.CurrentCity);
                            }
                            else
                            {
                                DrawText(tvGeo2, StaticAstroData.PeopleCity);
                            }
                        }
                        break;
                    case 6://"Tertiary Direction"
                        DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.CurrentCity, useGps);
                        }
                        break;
                    case 7://"Primary direction 1 degree"
                        DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.CurrentCity, useGps);
                        }
                        break;
                    case 8://Profection
                        DrawText(tvNameDate2, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.CurrentCity, useGps);
                        }
                        break;
                    // Returns hide the second date line; only the place line is written.
                    case 9://Solar return
                        tvNameDate2.Visibility = Android.Views.ViewStates.Gone;
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.CurrentCity, useGps);
                        }
                        break;
                    case 10://Lunar return
                        tvNameDate2.Visibility = Android.Views.ViewStates.Gone;
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.CurrentCity, useGps);
                        }
                        break;
                    // Composite types show the partner's date, offset and city in the second pair.
                    case 11://composite
                        DrawText(tvNameDate2, StaticAstroData.PartnerName, StaticAstroData.PartnerBirthday, StaticAstroData.PartnerGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.PartnerCity);
                        }
                        break;
                    case 12://coposit
                        DrawText(tvNameDate2, StaticAstroData.PartnerName, StaticAstroData.PartnerBirthday, StaticAstroData.PartnerGmt);
                        if (changeGeo)
                        {
                            DrawText(tvGeo2, StaticAstroData.PartnerCity);
                        }
                        break;
                    // Types 0, 13 and 14: without IsNatal the first pair shows the current moment,
                    // and the second pair is blanked when places are rewritten.
                    default:
                        if (!StaticAstroData.IsNatal)
                        {
                            DrawText(tvNameDate1, now, StaticAstroData.CurrentDateTime, StaticAstroData.CurrentGmt);
                            if (changeGeo)
                            {
                                DrawText(tvGeo1, StaticAstroData.CurrentCity, useGps);
                            }
                        }
                        if (changeGeo)
                        {
                            tvNameDate2.Text = tvGeo2.Text = string.Empty;
                        }
                        break;
                }
            }
            // Colours change with places only: blue for dual charts, otherwise the theme text
            // colour.
            if (changeGeo)
            {
                if (StaticAstroData.IsDualChart)
                {
                    tvNameDate2.SetTextColor(Android.Graphics.Color.Blue);
                    tvGeo2.SetTextColor(Android.Graphics.Color.Blue);
                }
                else
                {
                    StaticAstroData.SetTextColor(tvNameDate2);
                    StaticAstroData.SetTextColor(tvGeo2);
                }
            }
        }

        /// <summary>
        /// Writes name, date text and offset text. A time with nonzero seconds uses
        /// ToStringDateWeekTime; 10:05:00 uses ToStringOptimalWeek and 10:05:07 the other format.
        /// </summary>
        void DrawText(Android.Widget.TextView tv, string name, DateTime dt, double gmt)
        {
            string strDt = dt.Second > 0 ? StaticAstroData.ToStringDateWeekTime(dt) : StaticAstroData.ToStringOptimalWeek(dt);
            string strGmt = StaticAstroData.ToStringGmt(gmt);
            tv.Text = name + sp + strDt + sp + strGmt;
        }

        /// <summary>
        /// With no city the local label and the current coordinates are shown.
        /// </summary>
        void DrawText(Android.Widget.TextView tv, Cities ct)
        {
            if (ct != null)
            {
                DrawText(tv, ct.Name, (double)ct.Lat, (double)ct.Lng);
            }
            else
            {
                DrawText(tv, local, StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
            }
        }

        /// <summary>
        /// When GPS is on the live coordinates and local label are shown even if a city is stored;
        /// with no city they are shown anyway.
        /// </summary>
        void DrawText(Android.Widget.TextView tv, Cities ct, bool gps)
        {
            if (ct != null)
            {
                if (gps)
                {
                    DrawText(tv, local, StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
                }
                else
                {
                    DrawText(tv, ct.Name, (double)ct.Lat, (double)ct.Lng);
                }
            }
            else
            {
                DrawText(tv, local, StaticAstroData.CurrentLat, StaticAstroData.CurrentLng);
            }
        }

        /// <summary>
        /// Writes name, latitude text and longitude text separated by spaces.
        /// </summary>
        void DrawText(Android.Widget.TextView tv, string name, double lat, double lng)
        {
            string strLat = StaticAstroData.ToLatString(lat);
            string strLng = StaticAstroData.ToLngString(lng);
            tv.Text = name + sp + strLat + sp + strLng;
        }

        /// <summary>
        /// Steps one stored date by the chosen interval and redraws without rewriting places.
        /// </summary>
        void AddDateTime(bool minus, bool isFirstRadix)
        {
            // For types 0 and 14, Interval1 is applied to the birth or current date according to
            // IsNatal, whatever isFirstRadix says.
            if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes == 14)
            {
                if (StaticAstroData.IsNatal)
                {
                    StaticAstroData.PeopleBirthday = StaticAstroData.GetIncrement(StaticAstroData.PeopleBirthday, Interval1, minus, MinutesCount, HoursCount);
                }
                else
                {
                    StaticAstroData.CurrentDateTime = StaticAstroData.GetIncrement(StaticAstroData.CurrentDateTime, Interval1, minus, MinutesCount, HoursCount);
                }
            }
            else
            {
                // Other types step the birth date with Interval1 for the first row; the second row
                // uses Interval2 on the partner date for type 2 and on the current date otherwise.
                if (isFirstRadix)
                {
                    StaticAstroData.PeopleBirthday = StaticAstroData.GetIncrement(StaticAstroData.PeopleBirthday, Interval1, minus, MinutesCount, HoursCount);
                }
                else
                {
                    if (StaticAstroData.ChartTypes == 2)
                    {
                        StaticAstroData.PartnerBirthday = StaticAstroData.GetIncrement(StaticAstroData.PartnerBirthday, Interval2, minus, MinutesCount, HoursCount);
                    }
                    else
                    {
                        StaticAstroData.CurrentDateTime = StaticAstroData.GetIncrement(StaticAstroData.CurrentDateTime, Interval2, minus, MinutesCount, HoursCount);
                    }
                }
            }
            UpdateFragment(false);
        }

        /// <summary>
        /// Switches to the current moment, clears IsNatal, recomputes the offset from the TimeZone
        /// setting and redraws with places.
        /// </summary>
        void NowDateTime()
        {
            StaticAstroData.IsNatal = false;
            DateTime t = DateTime.Now;
            // Seconds are dropped, so 14:37:52 becomes 14:37:00 and DrawText uses
            // ToStringOptimalWeek for it.
            StaticAstroData.CurrentDateTime = t.Date + new TimeSpan(t.Hour, t.Minute, 0);
            StaticAstroData.CurrentGmt = StaticAstroData.Gdc.GetTimeZoneGmt((int)SettingsDataContext.Sdc["TimeZone"], StaticAstroData.CurrentDateTime);
            UpdateFragment(true);
        }

        /// <summary>
        /// Standard redraw after an edit: recompute, rewrite the header, replace the chart
        /// fragment, refresh the info list, and on tablets replace the table.
        /// </summary>
        void UpdateFragment(bool updateGeo = true)
        {
            SetData();
            WriteInfo(updateGeo);
            UpdateChartFragment();
            UpdateListInfo();
            if (StaticAstroData.IsTablet)
            {
                UpdateTableFragment();
            }
        }

        /// <summary>
        /// A new ChartFragment replaces the old one, so it draws from the current static data; no
        /// transition animation is used.
        /// </summary>
        void UpdateChartFragment()
        {
            var tr = FragmentManager.BeginTransaction();
            tr.Replace(Resource.Id.BiWheelContainer, new ChartFragment());
            tr.SetTransition(Android.App.FragmentTransit.None);
            tr.Commit();
        }

        /// <summary>
        /// Same replace pattern for the aspect table, used only on tablets.
        /// </summary>
        void UpdateTableFragment()
        {
            var tr = FragmentManager.BeginTransaction();
            tr.Replace(Resource.Id.TableBiwheelContainer, new TableAspectsFragment());
            tr.SetTransition(Android.App.FragmentTransit.None);
            tr.Commit();
        }

        /// <summary>
        /// Only plain phones have the info list; a new adapter is built so it reads the new aspect
        /// data.
        /// </summary>
        void UpdateListInfo()
        {
            if (!StaticAstroData.IsFablet && !StaticAstroData.IsTablet)
            {
                adapter = new Object2InfoAdapter(this);
                if (lvInfo != null)
                {
                    lvInfo.Adapter = adapter;
                }
            }
        }

        /// <summary>
        /// Listening stops when the screen is left, to save power. The provider list is cleared, so
        /// OnStart registers again when the screen returns.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            locationProviders = null;
            // Updates are removed only when this start used GPS.
            if (useGps && locMgr != null)
            {
                locMgr.RemoveUpdates(this);
            }
        }

        /// <summary>
        /// Also removes location updates when the screen is no longer visible.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();
            if (useGps && locMgr != null)
            {
                locMgr.RemoveUpdates(this);
            }
        }

        /// <summary>
        /// After the location request from OnCreate (code 123) and before any fix, registers
        /// providers as OnStart does: seed coordinates from last known fixes, then ask for updates.
        /// Other request codes, such as the storage request with code 0 from ScreenShot, are
        /// ignored here.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == 123 && !locationUpdated)
            {
                Android.Locations.Criteria locationCriteria = new Android.Locations.Criteria();
                locationCriteria.Accuracy = Android.Locations.Accuracy.NoRequirement;
                locationCriteria.PowerRequirement = Android.Locations.Power.NoRequirement;
                if (locMgr != null)
                {
                    locationProviders = locMgr.GetProviders(locationCriteria, true);
                    if (locationProviders != null)
                    {
                        foreach (string locationProvider in locationProviders)
                        {
                            Android.Locations.Location loc = locMgr.GetLastKnownLocation(locationProvider);
                            if (loc != null && loc.Latitude != 0 && loc.Longitude != 0)
                            {
                                StaticAstroData.CurrentLat = loc.Latitude;
                                StaticAstroData.CurrentLng = loc.Longitude;
                                SettingsDataContext.SetFloat("Lat", (float)loc.Latitude);
                                SettingsDataContext.SetFloat("Lng", (float)loc.Longitude);
                            }
                            // Same rate and distance as in OnStart: at most every 10 seconds and
                            // after 100 metres.
                            locMgr.RequestLocationUpdates(locationProvider, 10000, 100f, this);
                        }
                    }
                }
            }
        }
    }
}
