/*
 * Shows the fixed-star screen. It picks the moment and UTC offset that fit the current chart type,
 * has Fsdc.SetStars place every star at that moment, and then builds up to three tabs. The same
 * list object, empty at this point, is passed to all three fragments, and StarOrbMagnFragment also
 * receives the other two fragments. The list tab is titled with the date and offset used, so the
 * positions shown can be matched to their moment.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace AstrologicalChartsPro
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FixedStarsActivity : MyTabActivityText
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            DateTime dt;
            double gmt;
            // Chart types 0 and 14 use the birth moment when IsNatal is set and the current moment
            // otherwise.
            if (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes == 14)
            {
                if (StaticAstroData.IsNatal)
                {
                    dt = StaticAstroData.PeopleBirthday; gmt = StaticAstroData.PeopleGmt;
                }
                else
                {
                    dt = StaticAstroData.CurrentDateTime; gmt = StaticAstroData.CurrentGmt;
                }
            }
            else
            {
                // Types below 9, other than 0, use the birth moment. The exception is types 3 to 5
                // with HideNatalInReturnProgres set, which use the ephemeris date plus gmt hours.
                // SetStars subtracts gmt again, so with gmt 3 the stars land exactly on
                // Eph.DateId.
                if (StaticAstroData.ChartTypes < 9)
                {
                    if (StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 5 && StaticAstroData.HideNatalInReturnProgres)
                    {
                        gmt = StaticAstroData.PeopleGmt;
                        dt = StaticAstroData.Eph.DateId.AddHours(gmt);
                    }
                    else
                    {
                        dt = StaticAstroData.PeopleBirthday; gmt = StaticAstroData.PeopleGmt;
                    }
                }
                else
                {
                    // Types 9 and 10 use the selected cycle date in local time with its own
                    // offset; 11 and above, apart from 14, use the current moment.
                    if (StaticAstroData.ChartTypes < 11)
                    {
                        dt = StaticAstroData.SelectedCicleDate.DateCicleLocal; gmt = StaticAstroData.SelectedCicleDate.GmtValue;
                    }
                    else
                    {
                        dt = StaticAstroData.CurrentDateTime; gmt = StaticAstroData.CurrentGmt;
                    }
                }
            }
            StaticAstroData.Fsdc.SetStars(StaticAstroData.Adc, dt, gmt);

            List<StarsNames> list = new List<StarsNames>();
            StarAspectsFragment aspFrg = null;
            // The aspects tab is skipped for heliocentric charts unless the chart type is 14;
            // aspFrg then stays null and is passed to StarOrbMagnFragment as null.
            if (!(AstroDataContext.IsHelioCentr && StaticAstroData.ChartTypes != 14))
            {
                aspFrg = new StarAspectsFragment(list);
            }
            ListStarsFragment listStars = new ListStarsFragment(list);
            StarOrbMagnFragment magnFrg = new StarOrbMagnFragment(aspFrg, listStars, list);

            if (aspFrg != null)
            {
                CreateTab(aspFrg, GetString(Resource.String.textTabAspects), Resource.Drawable.ic_action_nav_cross);
            }
            int iconList = StaticAstroData.IsDarkMode ? Resource.Drawable.list : Resource.Drawable.listGrey;
            int iconMagn = StaticAstroData.IsDarkMode ? Resource.Drawable.magnum : Resource.Drawable.magnumGray;
            CreateTab(listStars, StaticAstroData.ToStringOptimal(dt) + " " + StaticAstroData.ToStringGmt(gmt), iconList);
            CreateTab(magnFrg, GetString(Resource.String.TextMagnum), iconMagn);


        }
    }
}
