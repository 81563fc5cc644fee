/*
 * Fills the inherited ListView with PlanetRrSsAdapter and passes each tapped position to it; the
 * adapter stores the planet's id and title and opens RetrOrStatActivity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class PlanetRrSsActivity : MyInterpretationActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var adapter = new PlanetRrSsAdapter(this);
			lv.Adapter = adapter;
			lv.ItemClick += (sender, e) =>
			{
				adapter.SetSelection(e.Position);
			};
		}
	}
}
