/*
 * Sets up a three-tab screen for choosing which planets, fictive points and marker segments are
 * used. OnCreate computes one flag from the chart type and display settings and passes it to all
 * three tabs. PlanetSettingsFragment shows either the first 18 sky instances or the vertex setting
 * followed by the rest. The options menu either opens the segment editor, first switching to the
 * segment tab, or goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;

namespace AstrologicalChartsPro
{
	[Activity (ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class PlanetSettingsTabs : MyTabActivityText
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// The flag is true for chart type 1 and for types 6 to 8. It is also true for 3 to 5
			// and for 9 and 10 when HideNatalInReturnProgres is off, and for 11 and 12 when
			// ShowTransitCompMid is set.
			bool isShowTransitReturnProgresFragment = StaticAstroData.ChartTypes == 1 ||
				(StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 5 && !StaticAstroData.HideNatalInReturnProgres) ||
				(StaticAstroData.ChartTypes >= 6 && StaticAstroData.ChartTypes <= 8) ||
				((StaticAstroData.ChartTypes == 9 || StaticAstroData.ChartTypes == 10) && !StaticAstroData.HideNatalInReturnProgres) ||
				((StaticAstroData.ChartTypes == 11 || StaticAstroData.ChartTypes == 12) && StaticAstroData.ShowTransitCompMid);

		CreateTab (new PlanetSettingsFragment(false, isShowTransitReturnProgresFragment), GetString(Resource.String.Settings), 0);

		CreateTab (new PlanetSettingsFragment(true, isShowTransitReturnProgresFragment), GetString(Resource.String.Chart_Fictive_Tab), 0);

		CreateTab (new GrebSettingsFragment(isShowTransitReturnProgresFragment), GetString(Resource.String.Marker_Segment), 0);
		}
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.Act2Menu, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnMenuItemSelected(int featureId, IMenuItem item)
		{
			if (item.ItemId == Resource.Id.qa3) {
				// When the first or second tab is showing, switches to the marker segment tab
				// before opening the editor.
				if (selectedFragment != null && _fragments.IndexOf(selectedFragment) < 2) {
					SetTabSelected (2);
				}
				Intent intent = new Intent (this, typeof(GrebEditorActivity));
				// Passes 0 under the IdGreb extra to the editor.
				intent.PutExtra ("IdGreb", 0);
				this.StartActivity (intent);
			} else {
				// Any other menu item acts as Back, and every item is reported as handled.
				OnBackPressed ();
			}
			return true;
		}
	}

	public class PlanetSettingsFragment : FragmentView
	{
		List<ObjectSetting> objects = new List<ObjectSetting>();

		bool isDual;
		public PlanetSettingsFragment(bool showFictives, bool dual)
		{
			isDual = dual;

			// The fictive tab gets the vertex setting plus every sky instance after the first 18,
			// and the main tab gets the first 18. The split point ties the two tabs together, so
			// changing it in one branch needs the same change in the other.
			if (showFictives) {
				objects.Add (VertexSetting.Instance);
				objects.AddRange(SkyInstance.ListSkyInst.Skip(18));
			} else {
				objects.AddRange(SkyInstance.ListSkyInst.Take(18));
			}
		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Inflated once; the cached view keeps its adapter when the fragment's view is
			// requested again.
			if (view == null) {

				view = inflater.Inflate (Resource.Layout.PlanetSettings, null);
	            ListView lv = view.FindViewById<ListView> (Resource.Id.list);

				lv.Adapter = new PlanetAdapter(Activity, objects, isDual);
			}

			return view;
		}
	}
}
