/*
 * Shows horary events split around CicleDate.DateEphGmt, with past ones first and future ones
 * after, each group under its own header row. The constructor builds that order once. GetView
 * picks a layout by the runtime type of each item and caches the result by position.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class HoraryEventsAdapter : BaseAdapter<CicleDate>
	{
		Activity act;
		List<CicleDate> items = new List<CicleDate> ();
		List<View> views = new List<View> ();

		public HoraryEventsAdapter (Activity activity, List<CicleDate> list)
		{
			act = activity;
			// Two plain CicleDate objects act as headers. Items dated before DateEphGmt follow the
			// first header and items at or after it follow the second, keeping input order; with
			// three past items the headers sit at positions 0 and 4.
			var sel = list.Where (i => i.DateCicle < CicleDate.DateEphGmt);
			items.Add (new CicleDate ());
			items.AddRange (sel);
			var sel2 = list.Where (i => i.DateCicle >= CicleDate.DateEphGmt);
			items.Add (new CicleDate ());
			items.AddRange (sel2);
		}
		
		public override long GetItemId (int position)
		{
			return position;
		}

		public override CicleDate this [int position]
		{
			get { return items [position]; }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
		{
			// Views are cached by position, as in the other adapters here.
			if (position < views.Count && views [position] != null)
				return views [position];

			var item = items [position];
			View view;
			// Aspect rows show the aspect as an icon when it has a resource id, or else as its
			// symbol text in the aspect's paint colour. Both objects follow with their values and
			// signs, then the orb text and the date.
			if (item is HoraryAspectInfoDate) {
				var asp = item as HoraryAspectInfoDate;
				view = act.LayoutInflater.Inflate (Resource.Layout.HoraryEventsRow, null);
				var img = view.FindViewById<ImageView> (Resource.Id.imgAspect);
				var txt = view.FindViewById<TextView> (Resource.Id.aspectText);
				if (asp.AspectInst.ResourceId > 0) {
					txt.Visibility = ViewStates.Gone;
					img.SetImageResource (asp.AspectInst.ResourceId);
				} else {
					img.Visibility = ViewStates.Gone;
					txt.Text = asp.AspectInst.Symvol;
					txt.SetTextColor (asp.AspectInst.PaintInst.Color);
				}
				view.FindViewById<ImageView> (Resource.Id.pl).SetImageResource (asp.Inst1.Instance.GetResourceId ());
				view.FindViewById<TextView> (Resource.Id.value).Text = asp.ValueZod1.Value;
				view.FindViewById<ImageView> (Resource.Id.zodS).SetImageResource (asp.ValueZod1.Zod.ResourceId);
				view.FindViewById<ImageView> (Resource.Id.img2).SetImageResource (asp.Inst2.Instance.GetResourceId ());
				view.FindViewById<TextView> (Resource.Id.val2).Text = asp.ValueZod2.Value;
				view.FindViewById<ImageView> (Resource.Id.zod2).SetImageResource (asp.ValueZod2.Zod.ResourceId);
				view.FindViewById<TextView> (Resource.Id.textOrb).Text = asp.OrbPath;
				view.FindViewById<TextView> (Resource.Id.textDate).Text = asp.DateShow;
			} else if (item is IntegresInstDate) {
				var integ = item as IntegresInstDate;
				// When both sign ids are equal, the single-sign layout is used. Otherwise the
				// two-sign layout shows ZodSymvol0 and ZodSymvol, with ZodMove in textOrb.
				if (integ.ZodSymvol0 == integ.ZodSymvol) {
					view = act.LayoutInflater.Inflate (Resource.Layout.HoraryEventsRowInt, null);
					view.FindViewById<TextView> (Resource.Id.textZod).Text = integ.ZodMove;
					view.FindViewById<ImageView> (Resource.Id.zodS).SetImageResource (integ.ZodSymvol);
				} else {
					view = act.LayoutInflater.Inflate (Resource.Layout.HoraryEventsRowIntZ1, null);
					view.FindViewById<TextView> (Resource.Id.textOrb).Text = integ.ZodMove;
					view.FindViewById<ImageView> (Resource.Id.zodZ0).SetImageResource (integ.ZodSymvol0);
					view.FindViewById<ImageView> (Resource.Id.zod2).SetImageResource (integ.ZodSymvol);
				}
				view.FindViewById<ImageView> (Resource.Id.pl).SetImageResource (integ.SkyInstImg);
				view.FindViewById<TextView> (Resource.Id.textDate).Text = integ.DateShow;
			} else {
				view = act.LayoutInflater.Inflate (Android.Resource.Layout.SimpleListItem1, null);
				var text = view.FindViewById<TextView> (Android.Resource.Id.Text1);
				if (position > 0)
					text.Text = act.GetString (Resource.String.futureEvents);
				else
					text.Text = act.GetString (Resource.String.pastEvents);
			}
			while (views.Count <= position)
				views.Add (null);
			views [position] = view;
			return view;
		}
	}
}
