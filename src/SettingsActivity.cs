/*
 * Shows a plain list of settings sections and opens the matching activity when one is tapped.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Screen size and orientation changes are handled without recreating the activity, so OnCreate
	/// does not run again on rotation.
	/// </summary>
	[Activity (Theme="@style/ThemeLight", ConfigurationChanges=Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]			
	public class SettingsActivity : MyActivity
	{
		/// <summary>
		/// Titles are added in the order the click switch expects: position n in this list must
		/// match case n below.
		/// </summary>
		private List<string> titles = new List<string>();
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			ListView list = new ListView(this);
			this.SetContentView(list);

			titles.Add(this.GetString(Resource.String.SP_MainSetiings));
			titles.Add(this.GetString(Resource.String.SP_House_Aspecting_Col));
			titles.Add(this.GetString(Resource.String.SP_OrbSetting));
			
			titles.Add(this.GetString(Resource.String.PlanteaGroupsByOrbsActivityTitle));
			titles.Add(this.GetString(Resource.String.SP_PlanetGroupAspectColor));
			titles.Add(this.GetString(Resource.String.SP_Others_Localization));
			titles.Add(this.GetString(Resource.String.SP_State_Col));
			
			ArrayAdapter<string> arrayAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, titles);
			list.Adapter = arrayAdapter;
			list.ItemClick += (sender, e) =>{
	
				switch(e.Position)
				{
				case 0:
					this.StartActivity(typeof(PlanetSettingsTabs));
					break;
				case 1:
					this.StartActivity(typeof(HouseAspectingActivity));
					break;
				case 2:
					this.StartActivity(typeof(AspectSettingActivity));
					break;
				case 3:
					this.StartActivity(typeof(PlanetGroupsByOrbActivity));
					break;
				
				case 4:
					this.StartActivity(typeof(AspectColorActivity));
					break;
				case 5:
					this.StartActivity(typeof(MainSettingsActivity));
					break;
				// Position 6, the last title, lands here. Any title appended later would also open
				// this activity unless it gets its own case.
				default:
					this.StartActivity(typeof(TabLordAndStateActivity));
					break;
				}
			};
		}
	}
}
