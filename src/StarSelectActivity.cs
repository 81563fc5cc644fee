/*
 * Lets the user pick a fixed star and then a point or house to combine with it. This builds the
 * shared interpretation id and title in MyInterpretationTypeActivity before
 * MyInterpretationSaveActivity opens. StarSelectActivity lists stars by name and starts the id
 * with the star's IdStar. ObjectForStarActivity then shows ObjectForStarAdapter, whose rows are
 * sky objects followed by Asc, Mc, an optional Vx and the houses. That adapter reads the id and
 * title in its constructor and appends the chosen row's Id and Title in SetSelection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class StarSelectActivity : MyInterpretationActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// stars is a lazily evaluated ordered query. ElementAt runs it again on each click and
			// indexes the same name order the list shows.
			var stars = StaticAstroData.Fsdc.ListStars.OrderBy(o => o.Name);
			lv.Adapter = new ArrayAdapter<string>(this,
				Android.Resource.Layout.SimpleListItem1, stars.Select(s => s.Name).ToList());
			lv.ItemClick += (sender, e) => 
			{
				var item = stars.ElementAt(e.Position);
				// The trailing dot separates the star id from the Id that
				// ObjectForStarAdapter.SetSelection appends later.
				MyInterpretationTypeActivity.IdInterp = item.IdStar + ".";
				MyInterpretationTypeActivity.TitleInterp = Aspect.ListAspect[0].NameFull + " " + item.Name + " - ";
				StartActivity(typeof(ObjectForStarActivity));
			};
		}
	}

	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ObjectForStarActivity : MyInterpretationActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ObjectForStarAdapter adapter = new ObjectForStarAdapter(this);
			lv.Adapter = adapter;
			lv.ItemClick += (sender, e) => 
			{
				adapter.SetSelection(e.Position);
			};
		}
	}

	public class ObjectForStarAdapter : BaseAdapter<IdTitle>
	{
		private Activity act;
		string id;
		string title;
		
		public ObjectForStarAdapter(Activity context)
		: base() 
		{ 
			act = context;
			// Only objects with a non-zero SettingValue0 are listed; with TypeInterp 0 the last of
			// them is dropped.
			var starPlanets = SkyInstance.ListAllInst.Where(p => p.SettingValue0 != 0);
			items.AddRange(starPlanets);
			if (MyInterpretationTypeActivity.TypeInterp == 0 && items.Count > 0)
			{
				items.RemoveAt(items.Count - 1);
			}
			// names is built from items in the same order, so below items.Count each names[i]
			// describes items[i]. The fixed points and houses come after.
			foreach (var item in items)
			{
				names.Add(new IdTitle(item.SkyInstanceNameEnum, item.SkyInstanceName, 0));
			}
			names.Add(new IdTitle("Asc", "Asc", 0));
			names.Add(new IdTitle("Mc", "Mc", 0));
			// Vx is listed only when its setting is non-zero, so the house rows move up by one
			// when it is absent.
			if (VertexSetting.Instance.SettingValue0 != 0)
			{
				names.Add(new IdTitle("Vx", VertexSetting.Instance.SkyInstanceName, 0));
			}
			foreach (var item in HouseSetting.ListHouseSettings)
			{
				names.Add(new IdTitle(item.HomeNameShort, item.HomeName123, 0));
			}
			id = MyInterpretationTypeActivity.IdInterp;
			title = MyInterpretationTypeActivity.TitleInterp;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		List<View> listView = new List<View>();

		List<SkyInstance> items = new List<SkyInstance>();

		List<IdTitle> names = new List<IdTitle>();

		public override IdTitle this[int position]
		{
			get { return names[position]; }
		}
		public override int Count
		{
			get { return names.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < listView.Count && listView[position] != null) 
			{
				return listView[position];
			}
			// Rows backed by a SkyInstance use the icon layout; the Asc, Mc, Vx and house rows use
			// the plain text layout showing their Title.
			if (position < items.Count)
			{
				SkyInstance sky = items[position];
				var view = act.LayoutInflater.Inflate(Resource.Layout.layout_image_text_buttton, null);
				view.FindViewById<TextView>(Resource.Id.text1).Text = sky.SkyInstanceName;
				view.FindViewById<ImageView>(Resource.Id.image).SetImageResource(sky.GetResourceId());
				while (listView.Count <= position)
					listView.Add(null);
				listView[position] = view;
				return view;
			}
			else
			{
				var th = act.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
				th.FindViewById<TextView>(Android.Resource.Id.Text1).Text = names[position].Title;
				while (listView.Count <= position)
					listView.Add(null);
				listView[position] = th;
				return th;
			}
		}

		public void SetSelection(int position)
		{
			var item = names[position];
			// With id "S." and the Asc row, IdInterp becomes "S.Asc" and the title gets "Asc"
			// added.
			MyInterpretationTypeActivity.IdInterp = id + item.Id;
			MyInterpretationTypeActivity.TitleInterp = title + item.Title;
			act.StartActivity(typeof(MyInterpretationSaveActivity));
		}
	}
}
