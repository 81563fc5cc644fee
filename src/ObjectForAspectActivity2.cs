/*
 * Shows the objects that can be paired with the chosen aspect in the base activity's list. Each
 * click goes to ObjectForAspectAdapter2.SetSelection, which stores the final id and moves on.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ObjectForAspectActivity2 : MyInterpretationActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ObjectForAspectAdapter2 adapter = new ObjectForAspectAdapter2(this);
			lv.Adapter = adapter;
			lv.ItemClick += (sender, e) => 
			{
				adapter.SetSelection(e.Position);
			};
		}
	}
}
