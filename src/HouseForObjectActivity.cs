/*
 * Second step of the house path. It lists every house setting and, on a tap, builds the final
 * interpretation id and title from the static state in MyInterpretationTypeActivity before opening
 * MyInterpretationSaveActivity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System.Linq;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class HouseForObjectActivity : MyInterpretationActivity
	{
		string id, title;
		/// <summary>
		/// Takes the id prefix and title once, when the activity object is built, so every tap
		/// starts from the same base even after IdInterp and TitleInterp are overwritten below.
		/// When TypeInterp is above zero, the title keeps a '?' that is later filled with the house
		/// number.
		/// </summary>
		public HouseForObjectActivity() : base()
		{
			id = MyInterpretationTypeActivity.IdInterp + ".";
			if (MyInterpretationTypeActivity.TypeInterp > 0)
				title = Application.Context.GetString(Resource.String.in2_house)
					+ " " + MyInterpretationTypeActivity.TitleInterp + Zodiac.Inv + "?"
					+ " " + Application.Context.GetString(Resource.String.@is);
			else
				title = MyInterpretationTypeActivity.TitleInterp + Zodiac.Inv;
		}
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			lv.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, HouseSetting.ListHouseSettings.Select(s => Zodiac.Inv + s.HomeNamePadeg).ToList());
			lv.ItemClick += (sender, e) =>
			{
				// Rows map to 1-based house numbers: if IdInterp was "X" when the screen opened,
				// tapping the third row stores "X.3".
				MyInterpretationTypeActivity.IdInterp = id + (e.Position + 1);
				var hs = HouseSetting.ListHouseSettings[e.Position];
				if (MyInterpretationTypeActivity.TypeInterp > 0)
				{
					MyInterpretationTypeActivity.TitleInterp = title.Replace("?", ((int)hs.Home).ToString());
				}
				else
				{
					MyInterpretationTypeActivity.TitleInterp = title + hs.HomeNamePadeg;
				}
				StartActivity(typeof(MyInterpretationSaveActivity));
			};
		}
	}
}
