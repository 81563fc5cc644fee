/*
 * Activity base that applies ThemePrimary when StaticAstroData.IsDarkMode is true and
 * ThemeLightPrimary when it is false.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
    [Activity]
    public class ThemeActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Subclasses must call base.OnCreate before SetContentView so the theme is applied to
            // their views.
            if (StaticAstroData.IsDarkMode)
            {
                SetTheme(Resource.Style.ThemePrimary);
            }
            else
            {
                SetTheme(Resource.Style.ThemeLightPrimary);
            }
        }
    }
}
