/*
 * The light-themed form of the transit data screen. It reuses the base activity with light
 * action-bar icon, theme and menu resources.
 */
using Android.App;
using Android.OS;
using Android.Views;

namespace AstrologicalChartsPro
{
	[Activity(Theme = "@android:style/Theme.Holo.Light")]
	public class TransitDataActivityLight : TransitDataActivity
	{
		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			ActionBar.SetIcon (Resource.Drawable.actbar_transit_light);
			SetTheme(Resource.Style.ThemeLight);
			InitCreat ();
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.transit_data_light, menu);
			return base.OnCreateOptionsMenu (menu);
		}
	}
}
