/*
 * Lists what can be placed in a sign: the sky instances whose SettingValue0 is nonzero, then fixed
 * Asc, Mc and Vx rows, then one row per house setting. A tap copies the row's id and title into
 * MyInterpretationTypeActivity and opens ZodiacForObjectActivity, which adds the sign.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	public class ObjectForZodiacAdapter : BaseAdapter<object>
	{
		private Activity act;
		private List<SkyInstance> items = new List<SkyInstance>();
		private List<View> listView = new List<View>();
		/// <summary>
		/// Holds one entry per row, in row order; the first items.Count entries mirror items, so
		/// names covers every row while items covers only the icon rows.
		/// </summary>
		private List<IdTitle> names = new List<IdTitle>();

		public ObjectForZodiacAdapter(Activity context) : base()
		{
			act = context;
			var list = SkyInstance.ListAllInst.Where(p => (int)p.SettingValue0 != 0);
			items.AddRange(list);
			foreach (var o in items)
			{
				names.Add(new IdTitle(o.SkyInstanceNameEnum, o.SkyInstanceName));
			}
			names.Add(new IdTitle("Asc", "Asc"));
			names.Add(new IdTitle("Mc", "Mc"));
			names.Add(new IdTitle("Vx", VertexSetting.Instance.SkyInstanceName));
			foreach (var hs in HouseSetting.ListHouseSettings)
			{
				// House rows use the house number as the id, for example "5" for a setting whose
				// Home casts to 5, and HomeName123 as the title.
				names.Add(new IdTitle(((int)hs.Home).ToString(), hs.HomeName123));
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override object this[int position] => names[position];

		public override int Count => names.Count;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Each view is built once and cached by position.
			if (position < listView.Count && listView[position] != null)
			{
				return listView[position];
			}
			View view;
			// Rows past items.Count are plain text, which covers Asc, Mc, Vx and every house row.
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
			var o = names[position];
			MyInterpretationTypeActivity.IdInterp = o.Id;
			MyInterpretationTypeActivity.TitleInterp = o.Title;
			act.StartActivity(typeof(ZodiacForObjectActivity));
		}
	}
}
