/*
 * Activity base for text screens with an action bar: ThemeTextActBar in dark mode, otherwise
 * ThemeLightTextActBar.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
    [Activity]
    public class ThemeTextActBarActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Checked on each creation, so activities already open keep the theme they were
            // created with.
            if (StaticAstroData.IsDarkMode)
            {
                SetTheme(Resource.Style.ThemeTextActBar);
            }
            else
            {
                SetTheme(Resource.Style.ThemeLightTextActBar);
            }
        }
    }
}
