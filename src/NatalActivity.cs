/*
 * Two tablet activities, one light and one dark, build the same two-tab natal data screen. Each
 * sets its theme and layout, creates a first-chart and a second-chart data fragment, adds them as
 * tabs with a title and icon, and starts on the first fragment. They differ only in the action-bar
 * icon, the theme style, the first tab's icon and the menu resource they inflate.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Object = Java.Lang.Object;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
			Theme = "@android:style/Theme.Holo.Light")]
	public class NatalTabsTabletLight : NatalTabsTablet
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.SetIcon(Resource.Drawable.natalpro);
			this.SetTheme(Resource.Style.ThemeLight2);

			SetContentView(Resource.Layout.TabLayout);

			// fragm1 edits the first chart and fragm2 the second; both get this activity so they
			// can start intents and show dialogs through it.
			fragm1 = new NatalDataTabletFragment(this);
			fragm2 = new NatalDataTabletFragment2(this);

			CreateTab(fragm1, GetString(Resource.String.natal1), Resource.Drawable.natalblue);
			CreateTab(fragm2, GetString(Resource.String.natal2), Resource.Drawable.natalred);
			selectedFragment = _fragments[0];
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.natal_menu, menu);
			return base.OnCreateOptionsMenu(menu);
		}
	}


	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
			Theme = "@style/ThemeDark2")]
	public class NatalTabsTabletDark : NatalTabsTablet
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.SetIcon(Resource.Drawable.natalprodark);
			this.SetTheme(Resource.Style.ThemeDark1);

			SetContentView(Resource.Layout.TabLayout);

			fragm1 = new NatalDataTabletFragment(this);
			fragm2 = new NatalDataTabletFragment2(this);

			CreateTab(fragm1, GetString(Resource.String.natal1), Resource.Drawable.dark_natal_blue);
			CreateTab(fragm2, GetString(Resource.String.natal2), Resource.Drawable.natalred);
			selectedFragment = _fragments[0];
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// The dark variant inflates its own menu resource; everything else matches the light
			// activity's menu setup.
			MenuInflater.Inflate(Resource.Menu.natal_menu_dark, menu);
			return base.OnCreateOptionsMenu(menu);
		}
	}
}
