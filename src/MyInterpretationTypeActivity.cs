/*
 * Entry screen of the interpretation editor. It lists the seven categories and keeps, in three
 * static properties, the type, id and title that the following screens build up step by step and
 * that MyInterpretationSaveActivity finally reads.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class MyInterpretationTypeActivity : MyActivity
	{
		List<string> titles = new List<string>();
		public static int TypeInterp { get; set; }
		public static string IdInterp { get; set; }
		public static string TitleInterp { get; set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.Title = GetText(Resource.String.my_interpretation);
			ListView listView = new ListView(this);
			SetContentView(listView);

			titles.Add(GetString(Resource.String.zodiac));
			titles.Add(GetString(Resource.String.house));
			titles.Add(GetString(Resource.String.planetRS));
			titles.Add(GetString(Resource.String.conjunction));
			titles.Add(GetString(Resource.String.opposition));
			titles.Add(GetString(Resource.String.trine));
			titles.Add(GetString(Resource.String.star));

			listView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, titles);
			listView.ItemClick += (sender, e) =>
			{
				// Cleared first, so a new path never extends an id or title left over from an
				// earlier one.
				IdInterp = TitleInterp = string.Empty;
				switch (e.Position)
				{
					case 0: TypeInterp = 0; StartActivity(typeof(ObjectForZodiacActivity)); break;
					case 1: StartActivity(typeof(ObjectForHouseActivity)); break;
					case 2: TypeInterp = 0; StartActivity(typeof(PlanetRrSsActivity)); break;
					case 6: TypeInterp = -1; StartActivity(typeof(StarSelectActivity)); break;
					// Only rows 3 to 5 reach this branch, giving TypeInterp 0, 1 and 2. Row 1
					// leaves TypeInterp alone, because ObjectForHouseAdapter sets it for each row.
					default: TypeInterp = e.Position - 3; StartActivity(typeof(ObjectForAspectActivity)); break;
				}
			};
		}
	}
}
