/*
 * Lists every sign in Zodiac.zodiacs with its icon and caches one view per position. The id prefix
 * and title are taken from MyInterpretationTypeActivity when the adapter is built; a tap appends
 * the sign's Name and NameShow and opens MyInterpretationSaveActivity.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	public class ZodiacForObjectAdapter : BaseAdapter<Zodiac>
	{
		private Activity act;
		private string id, title;
		private List<View> listView = new List<View>();

		public ZodiacForObjectAdapter(Activity context) : base()
		{
			act = context;
			// Taken once, so each tap extends the object chosen earlier: IdInterp "Asc" and a sign
			// whose Name is N give "Asc.N".
			id = MyInterpretationTypeActivity.IdInterp + ".";
			title = MyInterpretationTypeActivity.TitleInterp + Zodiac.Inv;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override Zodiac this[int position] => Zodiac.zodiacs[position];

		public override int Count => Zodiac.zodiacs.Count;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < listView.Count && listView[position] != null)
			{
				return listView[position];
			}
			var z = Zodiac.zodiacs[position];
			View view = act.LayoutInflater.Inflate(Resource.Layout.list_item, null);
			view.FindViewById<TextView>(Resource.Id.tvTitle).Text = Zodiac.Inv + z.NameShow;
			view.FindViewById<ImageView>(Resource.Id.imageView).SetImageResource(z.ResourceId);
			while (listView.Count <= position)
				listView.Add(null);
			listView[position] = view;
			return view;
		}
		public void SetSelection(int position)
		{
			var z = Zodiac.zodiacs[position];
			MyInterpretationTypeActivity.IdInterp = id + z.Name;
			MyInterpretationTypeActivity.TitleInterp = title + z.NameShow;
			act.StartActivity(typeof(MyInterpretationSaveActivity));
		}
	}
}
