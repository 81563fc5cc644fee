/*
 * Fills the inherited ListView with ObjectForHouseAdapter and lets the adapter handle each tapped
 * position; the adapter sets the type, id and title and opens HouseForObjectActivity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ObjectForHouseActivity : MyInterpretationActivity
	{

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var adapter = new ObjectForHouseAdapter(this);
			lv.Adapter = adapter;
			lv.ItemClick += (sender, e) =>
			{
				adapter.SetSelection(e.Position);
			};
		}
	}
}
