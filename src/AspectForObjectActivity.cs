/*
 * Shows the list from AspectForObjectAdapter in the ListView inherited from
 * MyInterpretationActivity, and passes each tapped row's position to the adapter's SetSelection.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class AspectForObjectActivity : MyInterpretationActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var adapter = new AspectForObjectAdapter(this);
			lv.Adapter = adapter;
			lv.ItemClick += (sender, e) =>
			{
				adapter.SetSelection(e.Position);
			};
		}
	}
}
