/*
 * Activity base that applies the action-bar theme, ThemeActionBar in dark mode and
 * ThemeLightActionBar otherwise, based on StaticAstroData.IsDarkMode.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
    [Activity]
    public class ThemeActBarActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The flag is read on every OnCreate, so a change applies to activities created
            // afterwards.
            if (StaticAstroData.IsDarkMode)
            {
                SetTheme(Resource.Style.ThemeActionBar);
            }
            else
            {
                SetTheme(Resource.Style.ThemeLightActionBar);
            }
        }
    }
}
