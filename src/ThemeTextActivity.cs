/*
 * Activity base for text screens without an action bar, choosing ThemeText or ThemeLightText from
 * StaticAstroData.IsDarkMode.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
    [Activity]
    public class ThemeTextActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The theme is set before any subclass inflates its layout, as long as the subclass
            // calls base.OnCreate first.
            if (StaticAstroData.IsDarkMode)
            {
                SetTheme(Resource.Style.ThemeText);
            }
            else
            {
                SetTheme(Resource.Style.ThemeLightText);
            }
        }
    }
}
