using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// House settings: for each chart the colour of the house lines and whether the house lines and
	/// the ASC/MC lines are drawn, and for each house whether aspects to its cusp are counted and
	/// drawn. Every change is written at once; the chart reads the settings when it is shown again.
	/// </summary>
	[Activity (ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class HouseAspectingActivity : MyActivityText
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			ActionBar.Title = GetText (Resource.String.HouseAspecting);
			SetContentView (Resource.Layout.house_aspecting);

			SetColorRow (FindViewById<LinearLayout> (Resource.Id.llHousesColor), GetString (Resource.String.natal1), "HousesColor");
			SetCheckBox (Resource.Id.chbShowHouseLines, "ShowHouseLines");
			SetCheckBox (Resource.Id.chbShowAscMcLines, "ShowAscMcLines");
			SetColorRow (FindViewById<LinearLayout> (Resource.Id.llHousesColor2), GetString (Resource.String.natal2), "HousesColor2");
			SetCheckBox (Resource.Id.chbShowHouseLines2, "ShowHouseLines2");
			SetCheckBox (Resource.Id.chbShowAscMcLines2, "ShowAscMcLines2");

			FindViewById<ListView> (Resource.Id.lvHouses).Adapter = new HouseAspectingAdapter (this, HouseSetting.ListHouseSettings);
		}

		void SetCheckBox (int id, string key)
		{
			var chb = FindViewById<CheckBox> (id);
			chb.Checked = System.Convert.ToBoolean (SettingsDataContext.Sdc [key]);
			chb.CheckedChange += (sender, e) => SettingsDataContext.SetBool (key, e.IsChecked);
		}

		/// <summary>
		/// The colour row of the aspect colour screen: a caption and one radio button for each colour
		/// of ColorAdapter.Colors; the stored value is the index of the chosen colour.
		/// </summary>
		void SetColorRow (LinearLayout container, string caption, string key)
		{
			var row = LayoutInflater.Inflate (Resource.Layout.aspect_color, null);
			row.FindViewById<TextView> (Resource.Id.tbAngle).Text = caption;
			var ids = new [] { Resource.Id.rbColor0, Resource.Id.rbColor1, Resource.Id.rbColor2, Resource.Id.rbColor3,
				Resource.Id.rbColor4, Resource.Id.rbColor5, Resource.Id.rbColor6, Resource.Id.rbColor7 };
			int current = System.Convert.ToInt32 (SettingsDataContext.Sdc [key]);
			for (int i = 0; i < ids.Length; i++) {
				int index = i;
				var rb = row.FindViewById<RadioButton> (ids [i]);
				rb.SetBackgroundColor (ColorAdapter.Colors [i]);
				// The stored colour is checked before the handler is attached, so showing it writes
				// nothing.
				rb.Checked = index == current;
				rb.CheckedChange += (sender, e) => {
					if (e.IsChecked)
						SettingsDataContext.SetInt (key, index);
				};
			}
			container.AddView (row);
		}
	}

	/// <summary>
	/// One row per house: aspects to the cusp counted, and drawn. HouseSetting keeps the two
	/// consistent (drawing implies use, no use means no drawing) and stores each change.
	/// </summary>
	public class HouseAspectingAdapter : BaseAdapter<HouseSetting>
	{
		readonly Activity act;
		readonly List<HouseSetting> houses;

		public HouseAspectingAdapter (Activity context, List<HouseSetting> list)
		{
			act = context;
			houses = list;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override HouseSetting this [int position] {
			get { return houses [position]; }
		}

		public override int Count {
			get { return houses.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var house = houses [position];
			var view = act.LayoutInflater.Inflate (Resource.Layout.house_aspecting_row, null);
			view.FindViewById<TextView> (Resource.Id.txtHouseName).Text = house.HomeNameIvx;
			var chbUse = view.FindViewById<CheckBox> (Resource.Id.chbAspectUse);
			var chbDraw = view.FindViewById<CheckBox> (Resource.Id.chbAspectDraw);
			chbUse.Checked = house.IsAspectUse;
			chbDraw.Checked = house.IsAspectDraw;
			// Each box writes only when it differs from the setting, so setting the other box to
			// follow the setting does not write again.
			chbUse.CheckedChange += (sender, e) => {
				if (house.IsAspectUse != e.IsChecked) {
					house.IsAspectUse = e.IsChecked;
					chbDraw.Checked = house.IsAspectDraw;
				}
			};
			chbDraw.CheckedChange += (sender, e) => {
				if (house.IsAspectDraw != e.IsChecked) {
					house.IsAspectDraw = e.IsChecked;
					chbUse.Checked = house.IsAspectUse;
				}
			};
			return view;
		}
	}
}
