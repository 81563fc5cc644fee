/*
 * Splash launcher activity that shows the splash layout, decides whether the app runs in Russian,
 * copies bundled data files out of the APK assets, then starts AstroChartActivity. The language
 * flag NamedInstance.IsRus is set before the next activity starts, so it is already in place when
 * that activity reads it. NoHistory keeps the splash off the back stack, so going back from the
 * chart activity does not return here.
 */
using System;
using System.Globalization;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.OS;

using Java.Util;

namespace AstrologicalChartsPro
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]

    public class MainActivity : Activity
    {
        private string dbPath;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.splash_screen);

            // A substring match on the culture name, so "ru-RU" or "uk-UA" turns Russian on and
            // skips the saved language setting entirely.
            var name = CultureInfo.CurrentCulture.Name;
            if (name.IndexOf("ru", StringComparison.CurrentCulture) > -1 || name.IndexOf("uk", StringComparison.CurrentCulture) > -1)
            {
                NamedInstance.IsRus = true;
            }
            else if (SettingsDataContext.IsLanguageChanged())
            {
                // The saved choice is read only when a language change has been recorded; a false
                // value leaves the default locale alone.
                bool isRus = Convert.ToBoolean(SettingsDataContext.Sdc["LangRus"]);
                if (isRus)
                {
                    // Both the activity's and the application's resource configurations are
                    // updated, so strings loaded later through either context come out in Russian.
                    Locale.Default = new Locale("ru", "RU");
                    Resources.Configuration.Locale = Locale.Default;
                    Android.App.Application.Context.Resources.Configuration.Locale = Locale.Default;
                    Resources.UpdateConfiguration(Resources.Configuration, Resources.DisplayMetrics);
                    Android.App.Application.Context.Resources.UpdateConfiguration(Resources.Configuration, Resources.DisplayMetrics);
                    NamedInstance.IsRus = true;
                }
            }
            // The copy runs synchronously before StartActivity, so the files are present on disk
            // when AstroChartActivity opens.
            CopyDbToDevice();

            StartActivity(typeof(AstroChartActivity));
        }

        private void CopyDbToDevice()
        {
            // The single-name overload combines file names with this field, so it must be set
            // before that overload is called.
            dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

            //db файл
            CopyDbToDevice("EphemeridesDataBase2");
            CopyDbToDevice("TzData");
            CopyDbToDevice("GeoData");
            CopyDbToDevice("LatSpeedNode2");
            CopyDbToDevice("ObjZodAspData");
            CopyDbToDevice("TransitObjAspData");
            CopyDbToDevice("SynastryObjAspData");
            CopyDbToDevice("ObjectsDescription");
            CopyDbToDevice("Stars101");
        }

        /// <summary>
        /// A file is copied only when it does not already exist, so an existing copy is kept even
        /// if the asset inside the APK changes.
        /// </summary>
        private void CopyDbToDevice(string name)
        {
            // Копируем db и tz файл для расчётов
            var dbPath2 = Path.Combine(this.dbPath, name);

            if (!System.IO.File.Exists(dbPath2))
            {
                using (Stream s = this.Assets.Open(name))
                using (Stream outfile = System.IO.File.Create(dbPath2))
                {
                    s.CopyTo(outfile);
                    outfile.Flush();
                    outfile.Close();
                    s.Flush();
                    s.Close();
                }
            }
        }
    }
}
