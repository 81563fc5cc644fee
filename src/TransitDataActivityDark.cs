/*
 * The dark-themed form of the transit data screen. It reuses the base activity, then swaps in dark
 * icons for the action bar, the date and time buttons, and the menu.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	[Activity(Theme = "@style/ThemeDark2")]			
	public class TransitDataActivityDark : TransitDataActivity
	{
		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			ActionBar.SetIcon (Resource.Drawable.actbar_transit_dark);
			SetTheme(Resource.Style.ThemeDark);
			InitCreat ();

			// These lines follow InitCreat and use the buttonDate and buttonTime fields from the
			// base activity.
			buttonDate.SetImageResource (Resource.Drawable.transit_calendar_dark);
			buttonTime.SetImageResource (Resource.Drawable.transit_time_dark);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.transit_data_dark, menu);

			return base.OnCreateOptionsMenu (menu);
		}
	}
}
