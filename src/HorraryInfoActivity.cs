/*
 * Builds the tab set for horary info and reopens the tab last left with Back. The first tab
 * depends on isAsc (ChartTypes below 2). Phones with isAsc get separate value, dignities and speed
 * tabs. Tablets and non-isAsc charts get four tabs, and with isAsc the value tab's title also
 * names speed.
 */
using Android.App;
using Android.Content.PM;

namespace AstrologicalChartsPro
{
	[Activity (ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class HorraryInfoActivity : MyTabActivityText
	{
		/// <summary>
		/// Static, so the index carries over to the next instance of the activity; it is restored
		/// only if it is below the number of tabs just created (5 or 4).
		/// </summary>
		static int tabNumber;

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			var titleDn = StaticAstroData.IsTablet ? Resource.String.signsWithPlanets : Resource.String.title_CuspsAndPlanets;		
			bool isAsc = StaticAstroData.ChartTypes < 2;
			if (isAsc) 
				this.CreateTab (new HoraryEventsFragment (this), GetString (titleDn));
			else
				this.CreateTab (new TitleFragment (GetString (Resource.String.ascendantsDuality)), GetString (titleDn));
			this.CreateTab (new Degrees30Fragment (), GetString (Resource.String.title_Degrees30));

			var count = 0;
			if (!StaticAstroData.IsTablet & isAsc) {
				count = 5;
				this.CreateTab (new AntisesConjFragment (this), GetString (Resource.String.title_ValueOfDegree));			
				this.CreateTab (new DignitiesTableFragment (this, isAsc), GetString (Resource.String.title_Dignities));
				this.CreateTab (new SpeedFragment (this), GetString (Resource.String.title_LatSpeedOfPlanets));
			} else {
				var titleSc = isAsc ? GetString (Resource.String.title_ValueOfDegree) + " & "
				+ GetString (Resource.String.title_LatSpeedOfPlanets) : GetString (Resource.String.title_ValueOfDegree);
				this.CreateTab (new AntisesConjFragment (this), titleSc);
				this.CreateTab (new DignitiesTableFragment (this, isAsc), GetString (Resource.String.title_Dignities));
				count = 4;
			}
			if (tabNumber < count)
				this.SetTabSelected (tabNumber);		
		}

		public override void OnBackPressed ()
		{
			if (selectedFragment != null)
				tabNumber = _fragments.IndexOf (selectedFragment);
			base.OnBackPressed ();
		}
	}
}
