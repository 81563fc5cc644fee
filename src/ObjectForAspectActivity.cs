/*
 * Fills the inherited ListView with ObjectForAspectAdapter and passes each tapped position to the
 * adapter, which stores the selection and opens AspectForObjectActivity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ObjectForAspectActivity : MyInterpretationActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var adapter = new ObjectForAspectAdapter(this);
			lv.Adapter = adapter;
			lv.ItemClick += (sender, e) =>
			{
				adapter.SetSelection(e.Position);
			};
		}
	}
}
