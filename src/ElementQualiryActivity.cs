using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// The balance of elements and qualities: the chart's bodies grouped by the element and the
	/// quality of their sign, then of their house (ElementQualiryViewModel), each group with its
	/// count and the bodies in it.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ElementQualiryActivity : MyActivityText
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			ActionBar.Title = GetText(Resource.String.ElementQualityBalance);
			SetContentView(Resource.Layout.ElementQuality);

			var vm = new ElementQualiryViewModel();

			var zodGroups = FindViewById<LinearLayout>(Resource.Id.zodGroups);
			AddGroup(zodGroups, Resource.String.FireElem, vm.FireZod);
			AddGroup(zodGroups, Resource.String.EarthtElem, vm.EarthZod);
			AddGroup(zodGroups, Resource.String.AirElem, vm.AirZod);
			AddGroup(zodGroups, Resource.String.WaterElem, vm.WaterZod);
			AddGroup(zodGroups, Resource.String.CardQuality, vm.CordZod);
			AddGroup(zodGroups, Resource.String.FixedQuality, vm.FicsZod);
			AddGroup(zodGroups, Resource.String.MutabQuality, vm.MutZod);

			var houseGroups = FindViewById<LinearLayout>(Resource.Id.houseGroups);
			AddGroup(houseGroups, Resource.String.FireElem, vm.FireHome);
			AddGroup(houseGroups, Resource.String.EarthtElem, vm.EarthHome);
			AddGroup(houseGroups, Resource.String.AirElem, vm.AirHome);
			AddGroup(houseGroups, Resource.String.WaterElem, vm.WaterHome);
			AddGroup(houseGroups, Resource.String.CardQuality, vm.CordHome);
			AddGroup(houseGroups, Resource.String.FixedQuality, vm.FicsHome);
			AddGroup(houseGroups, Resource.String.MutabQuality, vm.MutHome);
		}

		/// <summary>
		/// One row: the group's name, how many bodies it holds and their glyphs.
		/// </summary>
		void AddGroup(LinearLayout container, int resName, IEnumerable<SkyInstance> bodies)
		{
			var list = bodies.ToList();
			View row = LayoutInflater.Inflate(Resource.Layout.ElementQualityRow, null);

			row.FindViewById<TextView>(Resource.Id.groupName).Text = GetString(resName);
			row.FindViewById<TextView>(Resource.Id.groupCount).Text = list.Count.ToString();

			var layout = row.FindViewById<LinearLayout>(Resource.Id.groupBodies);
			foreach (var body in list)
			{
				var iv = new ImageView(this);
				iv.SetImageResource(body.GetResourceId());
				layout.AddView(iv);
			}

			container.AddView(row);
		}
	}
}
