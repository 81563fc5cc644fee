/*
 * Lists the active aspects as icon-and-text rows. When one is picked, it extends the shared
 * interpretation id and title kept in static fields of MyInterpretationTypeActivity, then opens
 * ObjectForAspectActivity2. The constructor reads the current id and title once, and SetSelection
 * joins them with the chosen aspect, so the prefix used is the one seen when the adapter was
 * built.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
	public class AspectForObjectAdapter : BaseAdapter<Aspect>
	{
		Activity act;
		string id;
		string title;
		
		public AspectForObjectAdapter(Activity context)
		: base() 
		{ 
			act = context;
			// AddRange copies the current entries into this adapter's own list, so later changes
			// to ListActiveAspects do not reach an adapter already built.
			listAspect.AddRange(Aspect.ListActiveAspects);
			// With TypeInterp 1 the dot goes in front ("." + id) so the aspect name can be put
			// before it later; any other value puts the dot after, so the aspect name follows.
			id = MyInterpretationTypeActivity.TypeInterp == 1 ? "." + MyInterpretationTypeActivity.IdInterp : MyInterpretationTypeActivity.IdInterp + ".";
			title = " " + MyInterpretationTypeActivity.TitleInterp + " - ";
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		List<View> listView = new List<View>();

		List<Aspect> listAspect = new List<Aspect>();
		public override Aspect this[int position]
		{
			get { return listAspect[position]; }
		}
		public override int Count
		{
			get { return listAspect.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Views are built once per position and cached at it; convertView is ignored.
			if (position < listView.Count && listView[position] != null) 
			{
				return listView[position];
			}
			Aspect sky = listAspect[position];
			var view = act.LayoutInflater.Inflate(Resource.Layout.layout_image_text_buttton, null);
			view.FindViewById<TextView>(Resource.Id.text1).Text = sky.NameFull;
			// A ResourceId of zero or less means there is no icon, so the image is hidden rather
			// than left blank.
			if (sky.ResourceId > 0)
			{
				view.FindViewById<ImageView>(Resource.Id.image).SetImageResource(sky.ResourceId);
			}
			else
			{
				view.FindViewById<ImageView>(Resource.Id.image).Visibility = ViewStates.Gone;
			}
			// Pads with nulls so the index exists even when positions are asked for out of order.
			while (listView.Count <= position)
				listView.Add(null);
			listView[position] = view;
			return view;
		}

		public void SetSelection(int position)
		{
			Aspect sky = listAspect[position];
			// With IdInterp "X" and TypeName "Y", TypeInterp 1 gives "Y.X" and any other value
			// gives "X.Y".
			MyInterpretationTypeActivity.IdInterp = MyInterpretationTypeActivity.TypeInterp == 1 ? sky.TypeName + id : id + sky.TypeName;
			MyInterpretationTypeActivity.TitleInterp = sky.NameFull + title;
			// ObjectForAspectActivity2 builds an ObjectForAspectAdapter2, which reads these
			// just-written values in its constructor, so they must be set before this call.
			act.StartActivity(typeof(ObjectForAspectActivity2));
		}
	}
}
