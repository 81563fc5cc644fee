/*
 * Base class for the interpretation list screens: it sets the action bar title and makes a bare
 * ListView the whole content, kept in lv for subclasses to fill after base.OnCreate.
 */
using Android.App;
using Android.OS;
using Android.Widget;

namespace AstrologicalChartsPro
{
	[Activity]
	public class MyInterpretationActivity : MyActivity
	{
		protected ListView lv;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.Title = GetText(Resource.String.my_interpretation);
			lv = new ListView(this);
			SetContentView(lv);
		}
	}
}
