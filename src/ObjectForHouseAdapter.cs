/*
 * Builds the first list of the house path from the sky instances whose SettingValue0 or
 * SettingValue1 is not the default. The rows come in bands: those objects, a Vertex row, the same
 * objects again, and then twelve house-ruler rows. SetSelection turns a row into TypeInterp,
 * IdInterp and TitleInterp and opens HouseForObjectActivity, which appends the house.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	public class ObjectForHouseAdapter : BaseAdapter<ObjectSetting>
	{
		private Activity act;
		/// <summary>
		/// count1 marks the end of the object bands and count2 is the total number of rows. With 10
		/// items, count1 is 21 and count2 is 33: rows 0–9 are objects, row 10 is Vertex, rows 11–20
		/// are the objects again, and rows 21–32 are the rulers of houses 1 to 12.
		/// </summary>
		private int count1,
			count2;
		private List<SkyInstance> items = new List<SkyInstance>();
		private string rulerFormat;
		private List<View> listView = new List<View>();

		public ObjectForHouseAdapter(Activity context) : base()
		{
			act = context;
			var list = SkyInstance.ListAllInst.Where(p => (int)p.SettingValue0 != default || p.SettingValue1 != default);
			this.items.AddRange(list);
			count1 = 2 * items.Count + 1;
			count2 = 2 * items.Count + 13;
			// Format for the ruler rows, where {0} takes the house number; an extra "a" is
			// appended when NamedInstance.IsRus is set.
			rulerFormat = act.GetString(Resource.String.house) + " {0} " + act.GetString(Resource.String.ruler);
			if (NamedInstance.IsRus) rulerFormat += "a";
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// At or past count1, the indexer returns VertexSetting.Instance, including for the ruler
		/// rows.
		/// </summary>
		public override ObjectSetting this[int position]
		{
			get
			{
				if (position < count1)
				{
					if (position < items.Count) return items[position];
					if (position == items.Count) return VertexSetting.Instance;
					return items[position - items.Count - 1];
				}
				else return VertexSetting.Instance;
			}
		}

		public override int Count => count2;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < listView.Count && listView[position] != null) return listView[position];
			View view;
			if (position < count1)
			{
				if (position < items.Count)
				{
					view = act.LayoutInflater.Inflate(Resource.Layout.list_item, null);
					var tv = view.FindViewById<TextView>(Resource.Id.tvTitle);
					var img = view.FindViewById<ImageView>(Resource.Id.imageView);
					var o = items[position];
					img.SetImageResource(o.GetResourceId());
					tv.Text = o.SkyInstanceName;
				}
				else if (position == items.Count)
				{
					view = act.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
					view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = VertexSetting.Instance.SkyInstanceName;
				}
				else
				{
					view = act.LayoutInflater.Inflate(Resource.Layout.list_item, null);
					var tv = view.FindViewById<TextView>(Resource.Id.tvTitle);
					var img = view.FindViewById<ImageView>(Resource.Id.imageView);
					var o = items[position - items.Count - 1];
					// The repeated band shows ResourceId2 instead of the icon used in the first
					// band.
					img.SetImageResource(o.ResourceId2);
					tv.Text = o.SkyInstanceName;
				}
			}
			else
			{
				view = act.LayoutInflater.Inflate(Android.Resource.Layout.SimpleListItem1, null);
				view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = string.Format(rulerFormat, position - count1 + 1);
			}
			while (listView.Count <= position)
				listView.Add(null);
			listView[position] = view;
			return view;
		}
		/// <summary>
		/// Object rows use TypeInterp 0 in the first band and 1 in the repeated band; the Vertex
		/// and ruler rows use 0.
		/// </summary>
		public void SetSelection(int position)
		{
			SkyInstance o = null;
			if (position < count1)
			{
				if (position < items.Count)
				{
					o = items[position];
					MyInterpretationTypeActivity.TypeInterp = 0;
				}
				else if (position == items.Count)
				{
					MyInterpretationTypeActivity.TypeInterp = 0;
				}
				else
				{
					o = items[position - items.Count - 1];
					MyInterpretationTypeActivity.TypeInterp = 1;
				}
			}
			else
			{
				MyInterpretationTypeActivity.TypeInterp = 0;
			}
			if (o == null)
			{
				if (position < count1)
				{
					MyInterpretationTypeActivity.IdInterp = "Vx";
					MyInterpretationTypeActivity.TitleInterp = VertexSetting.Instance.SkyInstanceName;
				}
				else
				{
					// Ruler rows map to 1-based house numbers: with 10 items, row 21 gives id "1"
					// and a title built from rulerFormat.
					int id = position - count1 + 1;
					MyInterpretationTypeActivity.IdInterp = id.ToString();
					MyInterpretationTypeActivity.TitleInterp = string.Format(rulerFormat, id);
				}
			}
			else
			{
				MyInterpretationTypeActivity.IdInterp = o.SkyInstanceNameEnum;
				MyInterpretationTypeActivity.TitleInterp = o.SkyInstanceName;
			}
			act.StartActivity(typeof(HouseForObjectActivity));
		}
	}
}
