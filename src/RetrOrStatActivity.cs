/*
 * Last choice on the retrograde/stationary path. It offers the two states and completes the id and
 * title that the planet screen left in MyInterpretationTypeActivity, then opens
 * MyInterpretationSaveActivity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class RetrOrStatActivity : MyInterpretationActivity
	{
		string id, title;
		/// <summary>
		/// Read once, when the activity object is built, so repeated taps append to the planet's id
		/// and title rather than to the previous result.
		/// </summary>
		public RetrOrStatActivity() : base()
		{
			id = MyInterpretationTypeActivity.IdInterp + ".";
			title = MyInterpretationTypeActivity.TitleInterp + " ";
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var titles = new List<string>();
			titles.Add(GetString(Resource.String.retrograd));
			titles.Add(GetString(Resource.String.stationary));
			lv.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, titles);
			lv.ItemClick += (sender, e) =>
			{
				// Row 0 adds "R" and row 1 adds "S", so id "X" becomes "X.R" or "X.S".
				if (e.Position == 0) MyInterpretationTypeActivity.IdInterp = id + "R";
				else MyInterpretationTypeActivity.IdInterp = id + "S";
				MyInterpretationTypeActivity.TitleInterp = title + titles[e.Position];
				StartActivity(typeof(MyInterpretationSaveActivity));
			};
		}
	}
}
