/*
 * Fills the inherited ListView with ObjectForZodiacAdapter and forwards each tapped position to
 * it; the adapter records the chosen id and title and opens ZodiacForObjectActivity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ObjectForZodiacActivity : MyInterpretationActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var adapter = new ObjectForZodiacAdapter(this);
			lv.Adapter = adapter;
			lv.ItemClick += (sender, e) =>
			{
				adapter.SetSelection(e.Position);
			};
		}
	}
}
