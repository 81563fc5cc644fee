/*
 * Lists the objects that can be chosen as one side of an aspect: the sky instances with IsFullUse0
 * set, minus the last one when TypeInterp is 0, followed by Asc, Mc and Vx rows when their
 * settings allow. A tap writes the chosen id and title into MyInterpretationTypeActivity and opens
 * AspectForObjectActivity.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	public class ObjectForAspectAdapter : BaseAdapter<IdTitle>
	{
		private Activity act;
		private List<SkyInstance> items = new List<SkyInstance>();
		private List<View> listView = new List<View>();
		private List<IdTitle> names = new List<IdTitle>();
		/// <summary>
		/// Set on each selection; it is null when the chosen row is Asc, Mc or Vx rather than a sky
		/// instance.
		/// </summary>
		public static SkyInstance SelectedPlanet
		{
			get;
			private set;
		}

		public ObjectForAspectAdapter(Activity context) : base()
		{
			act = context;
			var list = SkyInstance.ListAllInst.Where(p => p.IsFullUse0);
			items.AddRange(list);
			if (MyInterpretationTypeActivity.TypeInterp == 0
				&& items.Count > 0)
			{
				items.RemoveAt(items.Count - 1);
			}
			foreach (var o in items)
			{
				names.Add(new IdTitle(o.SkyInstanceNameEnum, o.SkyInstanceName));
			}
			// Entries 0 and 9 of ListHouseSettings decide whether Asc and Mc are listed. For
			// example, with 10 items, Asc used, Mc not used and Vx used, Count is 12, and rows 10
			// and 11 are Asc and Vx.
			if (HouseSetting.ListHouseSettings[0].IsAspectUse)
			{
				names.Add(new IdTitle("Asc", "Asc"));
			}
			if (HouseSetting.ListHouseSettings[9].IsAspectUse)
			{
				names.Add(new IdTitle("Mc", "Mc"));
			}
			if (VertexSetting.Instance.IsFullUse0)
			{
				names.Add(new IdTitle("Vx", VertexSetting.Instance.SkyInstanceName));
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override IdTitle this[int position] => names[position];

		public override int Count => names.Count;

		/// <summary>
		/// Rows below items.Count get the icon layout; the remaining rows are plain text taken from
		/// names. Each view is built once per position and cached, and convertView is not used.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < listView.Count && listView[position] != null)
			{
				return listView[position];
			}
			View view;
			if (position < items.Count)
			{
				var o = items[position];
				view = act.LayoutInflater.Inflate(Resource.Layout.list_item, null);
				view.FindViewById<TextView>(Resource.Id.tvTitle).Text = o.SkyInstanceName;
				view.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(o.GetResourceId());
			}
			else
			{
				view = act.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
				view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = names[position].Title;
			}
			while (listView.Count <= position)
				listView.Add(null);
			listView[position] = view;
			return view;
		}

		public void SetSelection(int position)
		{
			if (position < items.Count)
			{
				var o = items[position];
				MyInterpretationTypeActivity.IdInterp = o.SkyInstanceNameEnum;
				MyInterpretationTypeActivity.TitleInterp = o.SkyInstanceName;
				SelectedPlanet = o;
			}
			else
			{
				var o = names[position];
				MyInterpretationTypeActivity.IdInterp = o.Id;
				MyInterpretationTypeActivity.TitleInterp = o.Title;
				SelectedPlanet = null;
			}
			// For TypeInterp 1, the sign string is put in front of the title after either branch
			// has set the id and title.
			if (MyInterpretationTypeActivity.TypeInterp == 1)
			{
				MyInterpretationTypeActivity.TitleInterp = act.GetString(Resource.String.sign) + " "
					+ MyInterpretationTypeActivity.TitleInterp;
			}
			act.StartActivity(typeof(AspectForObjectActivity));
		}
	}
}
