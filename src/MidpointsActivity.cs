/*
 * Shows the midpoint data from one MidpointViewModel in Android list views. On phones,
 * MidpointsActivity builds two tabs: one fragment lists midpoints by name and by value, and the
 * other pairs midpoints with their instances and instances with their midpoints.
 * MidpointsTabletActivity puts all four lists into a single layout. MidpointAdapter and
 * InstanceAdapter draw the rows. When their details flag is set, each row also gets child rows for
 * its related objects.
 */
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
	/// Orientation and screen-size changes are declared as handled here, so Android keeps the
	/// activity instead of recreating it on rotation.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class MidpointsActivity : MyTabActivityText
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Both fragments get this one instance, so the two tabs read their lists from the same
			// model.
			MidpointViewModel viewModel = new MidpointViewModel();
			// Only the first tab's icon depends on dark mode; the second tab's icon is fixed.
			int resId = StaticAstroData.IsDarkMode ? Resource.Drawable.midpoint_table_dark : Resource.Drawable.midpoint_table;
			CreateTab(new MidpointsValueFragment(viewModel), GetString(Resource.String.midpoint), resId);

			CreateTab(new MidpointsWithInstancesFragment(viewModel), GetString(Resource.String.midpointtable), Resource.Drawable.cusp);
		}
	}

	/// <summary>
	/// Hosts two compact lists in the three_col_list layout: midpoints ordered by name in
	/// listView_main and by value in listView_01.
	/// </summary>
	public class MidpointsValueFragment : FragmentView
	{
		private MidpointViewModel mvm;

		public MidpointsValueFragment(MidpointViewModel vm) { mvm = vm; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The inherited view field is filled only on the first call, so the adapters are
			// attached once and later calls return the same view.
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.three_col_list, null);

				ListView listView = view.FindViewById<ListView>(Resource.Id.listView_main);
				listView.Adapter = new MidpointAdapter(Activity, mvm.MidpointsByName);

				ListView listView1 = view.FindViewById<ListView>(Resource.Id.listView_01);
				listView1.Adapter = new MidpointAdapter(Activity, mvm.MidpointsByValue);
			}
			return view;
		}
	}

	public class MidpointsWithInstancesFragment : FragmentView
	{
		private MidpointViewModel mvm;

		public MidpointsWithInstancesFragment(MidpointViewModel vm) { mvm = vm; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.three_col_list, null);

				ListView listView = view.FindViewById<ListView>(Resource.Id.listView_main);
				// With the details flag set, each midpoint row nests its related objects.
				listView.Adapter = new MidpointAdapter(Activity, mvm.MidpointsWithInstances, true);

				ListView listView1 = view.FindViewById<ListView>(Resource.Id.listView_01);
				// The second list runs the other way: each instance row nests the midpoints it
				// belongs to.
				listView1.Adapter = new InstanceAdapter(Activity, mvm.InstancesWithModpoints, true);
			}
			return view;
		}
	}

	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class MidpointsTabletActivity : ThemeTextActivity
	{
		/// <summary>
		/// The field initializer builds the model once for each activity instance, before OnCreate
		/// runs.
		/// </summary>
		private MidpointViewModel vm = new MidpointViewModel();

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// four_col_list must hold all four list ids that are looked up below.
			SetContentView(Resource.Layout.four_col_list);

			ListView listView = FindViewById<ListView>(Resource.Id.listView_main);
			listView.Adapter = new MidpointAdapter(this, vm.MidpointsByName);

			ListView listView1 = FindViewById<ListView>(Resource.Id.listView_01);
			listView1.Adapter = new MidpointAdapter(this, vm.MidpointsByValue);

			ListView listView2 = FindViewById<ListView>(Resource.Id.listView_02);
			listView2.Adapter = new MidpointAdapter(this, vm.MidpointsWithInstances, true);

			ListView listView3 = FindViewById<ListView>(Resource.Id.listView_03);
			listView3.Adapter = new InstanceAdapter(this, vm.InstancesWithModpoints, true);
		}
	}

	/// <summary>
	/// Fills list rows from Midpoint items. The details flag picks the larger midpoint_row layout
	/// and turns on the nested object rows.
	/// </summary>
	public class MidpointAdapter : BaseAdapter<Midpoint>
	{
		private List<Midpoint> items;
		private Activity act;
		private bool hasList;
		private int resId;

		public MidpointAdapter(Activity context, List<Midpoint> list, bool detailes = false)
		{
			act = context;
			items = list;
			hasList = detailes;
			// The layout is fixed at construction, so a single adapter always uses one row style.
			resId = hasList ? Resource.Layout.midpoint_row : Resource.Layout.midpoint_row_sm;
		}

		/// <summary>
		/// Row ids are simply list positions.
		/// </summary>
		public override long GetItemId(int position) { return position; }

		public override Midpoint this[int position] { get { return items[position]; } }

		public override int Count { get { return items.Count; } }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Each call inflates a new row; convertView is not used.
			View view = act.LayoutInflater.Inflate(resId, null);
			Midpoint midp = items[position];

			view.FindViewById<ImageView>(Resource.Id.img_cell_01).SetImageResource(midp.ResId1);
			// A positive ResId2 means a second icon is shown and the house text is hidden.
			// Otherwise the second icon is hidden and HouseName is shown in its place.
			if (midp.ResId2 > 0)
			{
				view.FindViewById<ImageView>(Resource.Id.img_cell_02).SetImageResource(midp.ResId2);
				view.FindViewById<TextView>(Resource.Id.txt_house).Visibility = ViewStates.Gone;
			}
			else
			{
				view.FindViewById<ImageView>(Resource.Id.img_cell_02).Visibility = ViewStates.Gone;
				view.FindViewById<TextView>(Resource.Id.txt_house).Text = midp.HouseName;
			}
			// The midpoint's own position comes from its ready-made ValueShow, while the nested
			// objects below convert their raw Value.
			view.FindViewById<ImageView>(Resource.Id.img_zod).SetImageResource(midp.ValueShow.Zod.ResourceId);
			view.FindViewById<TextView>(Resource.Id.txt_gms).Text = midp.ValueShow.Value;

			// Child rows are added only in detail mode and only when Objects has entries. Each
			// child shows an icon, a sign icon and the text produced by ToDegreeMinuteZod.
			if (hasList && midp.Objects.Any())
			{
				LinearLayout layout = view.FindViewById<LinearLayout>(Resource.Id.list_object);

				for(int i = 0; i < midp.Objects.Count; i++)
				{
					SkyInstanceNameValue planetObj = midp.Objects[i];
					View viewInstance = act.LayoutInflater.Inflate(Resource.Layout.instance_row, null);

					viewInstance.FindViewById<ImageView>(Resource.Id.img_cell).SetImageResource(planetObj.ResId);
					InfoResult info = StaticAstroData.ToDegreeMinuteZod(planetObj.Value);
					viewInstance.FindViewById<ImageView>(Resource.Id.img_zod).SetImageResource(info.Zod.ResourceId);
					viewInstance.FindViewById<TextView>(Resource.Id.txt_gms).Text = info.Value;
					layout.AddView(viewInstance);
				}
			}
			return view;
		}
	}

	/// <summary>
	/// Does the same job as MidpointAdapter but for SkyInstanceNameValue items. In detail mode each
	/// instance row nests its midpoints.
	/// </summary>
	public class InstanceAdapter : BaseAdapter<SkyInstanceNameValue>
	{
		private List<SkyInstanceNameValue> items;
		private Activity act;
		private bool hasList;
		private int resId;

		public InstanceAdapter(Activity context, List<SkyInstanceNameValue> list, bool detailes = false)
		{
			act = context;
			items = list;
			hasList = detailes;
			// Detail mode uses instance_row_01, which holds the list_object_01 container that the
			// nested rows are added to.
			resId = hasList ? Resource.Layout.instance_row_01 :  Resource.Layout.instance_row;
		}

		public override long GetItemId(int position) { return position; }

		public override SkyInstanceNameValue this[int position] { get { return items[position]; } }

		public override int Count { get { return items.Count; } }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = act.LayoutInflater.Inflate(resId, null);
			SkyInstanceNameValue siobj = items[position];

			view.FindViewById<ImageView>(Resource.Id.img_cell).SetImageResource(siobj.ResId);
			// The instance's raw Value is converted here, giving both the zodiac icon and the
			// display text.
			InfoResult info = StaticAstroData.ToDegreeMinuteZod(siobj.Value);
			view.FindViewById<ImageView>(Resource.Id.img_zod).SetImageResource(info.Zod.ResourceId);
			view.FindViewById<TextView>(Resource.Id.txt_gms).Text = info.Value;

			// Nested midpoint rows use midpoint_row_sm and follow the same ResId2 / HouseName rule
			// as MidpointAdapter.
			if (hasList && siobj.Midpoints.Any())
			{
				LinearLayout layout = view.FindViewById<LinearLayout>(Resource.Id.list_object_01);

				for(int i = 0; i < siobj.Midpoints.Count; i++)
				{
					Midpoint planetObj = siobj.Midpoints[i];
					View viewMidpoint = act.LayoutInflater.Inflate(Resource.Layout.midpoint_row_sm, null);

					viewMidpoint.FindViewById<ImageView>(Resource.Id.img_cell_01).SetImageResource(planetObj.ResId1);
					if (planetObj.ResId2 > 0)
					{
						viewMidpoint.FindViewById<ImageView>(Resource.Id.img_cell_02).SetImageResource(planetObj.ResId2);
						viewMidpoint.FindViewById<TextView>(Resource.Id.txt_house).Visibility = ViewStates.Gone;
					}
					else
					{
						viewMidpoint.FindViewById<ImageView>(Resource.Id.img_cell_02).Visibility = ViewStates.Gone;
						viewMidpoint.FindViewById<TextView>(Resource.Id.txt_house).Text = planetObj.HouseName;
					}
					viewMidpoint.FindViewById<ImageView>(Resource.Id.img_zod).SetImageResource(planetObj.ValueShow.Zod.ResourceId);
					viewMidpoint.FindViewById<TextView>(Resource.Id.txt_gms).Text = planetObj.ValueShow.Value;

					layout.AddView(viewMidpoint);
				}
			}
			return view;
		}
	}
}
