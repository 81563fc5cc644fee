/*
 * Copies the natal database file named NatalData between the app's personal folder and a folder on
 * shared storage. That folder defaults to AstrologicalCharts under the public Downloads directory.
 * The static constructor resolves both locations once per process; MemoryPath can be reassigned
 * later, and the export and import handlers read it when clicked. Export and import dispose
 * StaticAstroData.Ndc and the natal part of Gdc, copy the file, then re-initialise them. Import
 * also rebuilds the astro data, resets ChartTypes and leaves the screen.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Widget;
using System;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// ConfigurationChanges keeps the activity alive across rotation and screen-size changes, so
    /// OnCreate and its click handlers are not re-run then.
    /// </summary>
    [Activity(Label = "NatalData", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BackupActivity : Activity
    {
        static Java.IO.File dir;
        static Java.IO.File path;
        static string dbPath;
        static string memoryPath;

        Button btnFolderPath;

        public static string MemoryPath { get => memoryPath; set => memoryPath = value; }
        public static Java.IO.File Path { get => path; }

        /// <summary>
        /// Runs once before the first use of the class, so MemoryPath starts at
        /// Downloads/AstrologicalCharts unless it is reassigned later; each missing directory is
        /// created on the way.
        /// </summary>
        static BackupActivity()
        {
            dbPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
            if (!dir.Exists())
            {
                dir.Mkdir();
            }

            path = new Java.IO.File(System.IO.Path.Combine(dir.Path, "AstrologicalCharts"));
            if (!path.Exists())
            {
                path.Mkdir();
            }
            memoryPath = path.Path;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Theme
            if (StaticAstroData.IsDarkMode)
            {
                // SetTheme comes before SetContentView so the inflated layout picks up the chosen
                // theme.
                SetTheme(Resource.Style.MyTheme);
            }
            else
            {
                SetTheme(Android.Resource.Style.ThemeHolo);
            }

            // Write access to external storage is a runtime permission from API 23 (M) on, so it
            // is requested there when not yet granted; older versions grant it at install.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.WriteExternalStorage) == (int)Android.Content.PM.Permission.Denied)
                {
                    ActivityCompat.RequestPermissions(this, new string[] { Manifest.Permission.WriteExternalStorage }, 0);
                }
            }

            SetContentView(Resource.Layout.backup_activity);
            btnFolderPath = FindViewById<Button>(Resource.Id.buttonFolderPath);
            btnFolderPath.Text = memoryPath;
            btnFolderPath.Click += delegate
            {
                var fragment = new SelectFolderDialog(btnFolderPath);
                fragment.Show(FragmentManager, "dialog_fragment");
            };

            var btnExportBase = FindViewById<Button>(Resource.Id.buttonExportBase);
            // The copy runs between disposing and re-initialising the natal contexts. The finally
            // block re-creates them whether or not the copy succeeded, and a failure is only
            // reported as a toast.
            btnExportBase.Click += delegate
            {
                StaticAstroData.Ndc.Dispose();
                StaticAstroData.Gdc.DisposeNatal();

                try
                {
                    // The third argument lets the copy overwrite an earlier backup of the same
                    // name in the chosen folder.
                    System.IO.File.Copy(System.IO.Path.Combine(dbPath, "NatalData"), System.IO.Path.Combine(memoryPath, "NatalData"), true);
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                }
                finally
                {
                    StaticAstroData.Gdc.InitNatal();
                    StaticAstroData.Ndc.InitNatal();
                }
            };

            var btnImportBase = FindViewById<Button>(Resource.Id.buttonImportBase);
            btnImportBase.Click += delegate
            {
                // Import reads the file from the current MemoryPath; when it is absent nothing is
                // disposed and only a toast is shown.
                string ctcPath = System.IO.Path.Combine(memoryPath, "NatalData");
                if (System.IO.File.Exists(ctcPath))
                {
                    StaticAstroData.Ndc.Dispose();
                    StaticAstroData.Gdc.DisposeNatal();

                    System.IO.File.Copy(ctcPath, System.IO.Path.Combine(dbPath, "NatalData"), true);
                    // Unlike export, the natal context is re-created through
                    // StaticAstroData.InitNatalContext rather than Ndc.InitNatal; Gdc and the rest
                    // of the astro data are then rebuilt from the copied file.
                    StaticAstroData.InitNatalContext();
                    StaticAstroData.Gdc.InitNatal();

                    StaticAstroData.InitializeAstro();

                    Toast.MakeText(this, GetString(Resource.String.SuccessfullyImported), ToastLength.Short).Show();

                    // ChartTypes is reset to 0, and OnBackPressed closes this screen once the
                    // import has finished.
                    StaticAstroData.ChartTypes = 0;

                    OnBackPressed();
                }
                else
                {
                    Toast.MakeText(this, GetString(Resource.String.FileNotFound), ToastLength.Short).Show();
                }
            };
        }
    }
}
