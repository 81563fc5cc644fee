/*
 * Lists every entry of SkyInstance.Planets10 after the first two, each with its icon, and caches
 * one view per position. A tap stores the planet's SkyInstanceNameEnum and name as IdInterp and
 * TitleInterp and opens RetrOrStatActivity.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	public class PlanetRrSsAdapter : BaseAdapter<SkyInstance>
	{
		private Activity act;
		private List<SkyInstance> items = new List<SkyInstance>();
		private List<View> listView = new List<View>();

		public PlanetRrSsAdapter(Activity context) : base()
		{
			act = context;
			items.AddRange(SkyInstance.Planets10.Skip(2));
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override SkyInstance this[int position] => items[position];

		public override int Count => items.Count;

		/// <summary>
		/// convertView is ignored. A cached view is returned when there is one; otherwise a new
		/// view is inflated and stored at its position, with the cache padded with nulls up to that
		/// index.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < listView.Count && listView[position] != null)
			{
				return listView[position];
			}
			var o = items[position];
			View view = act.LayoutInflater.Inflate(Resource.Layout.list_item, null);
			view.FindViewById<TextView>(Resource.Id.tvTitle).Text = o.SkyInstanceName;
			view.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(o.GetResourceId());
			while (listView.Count <= position)
				listView.Add(null);
			listView[position] = view;
			return view;
		}

		public void SetSelection(int position)
		{
			var o = items[position];
			MyInterpretationTypeActivity.IdInterp = o.SkyInstanceNameEnum;
			MyInterpretationTypeActivity.TitleInterp = o.SkyInstanceName;
			act.StartActivity(typeof(RetrOrStatActivity));
		}
	}
}
