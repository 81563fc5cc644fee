/*
 * Lists the sky objects that can complete an interpretation. On selection, it finishes the shared
 * id and title in MyInterpretationTypeActivity, then opens MyInterpretationSaveActivity. The
 * constructor reads the planet chosen earlier and the current id and title. SetSelection joins
 * them with the chosen object and in some cases reverses the three-part id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
	public class ObjectForAspectAdapter2 : BaseAdapter<SkyInstance>
	{
		Activity act;
		bool isSecond;
		string id;
		string title;
		SkyInstance planet;
		
		public ObjectForAspectAdapter2(Activity context)
		: base() 
		{ 
			act = context;
			planet = ObjectForAspectAdapter.SelectedPlanet;
			isSecond = MyInterpretationTypeActivity.TypeInterp > 0;
			// With no chosen planet, or when TypeInterp is above 0, every object with IsFullUse0
			// or IsFullUse1 is offered. Otherwise only IsFullUse0 objects whose PlanetEnum is
			// greater than the chosen planet's are offered.
			if (isSecond || planet == null)
			{
				items.AddRange(SkyInstance.ListAllInst.Where(p => p.IsFullUse0 || p.IsFullUse1));
			}
			else
			{
				items.AddRange(SkyInstance.ListAllInst.Where(p => p.IsFullUse0 && planet.PlanetEnum < p.PlanetEnum));
			}
			id = MyInterpretationTypeActivity.TypeInterp == 1 ? "." + MyInterpretationTypeActivity.IdInterp : MyInterpretationTypeActivity.IdInterp + ".";
			title = MyInterpretationTypeActivity.TitleInterp;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		List<View> listView = new List<View>();

		List<SkyInstance> items = new List<SkyInstance>();
		public override SkyInstance this[int position]
		{
			get { return items[position]; }
		}
		public override int Count
		{
			get { return items.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position < listView.Count && listView[position] != null) 
			{
				return listView[position];
			}
			SkyInstance sky = items[position];
			var view = act.LayoutInflater.Inflate(Resource.Layout.layout_image_text_buttton, null);
			view.FindViewById<TextView>(Resource.Id.text1).Text = sky.SkyInstanceName;
			var image =  view.FindViewById<ImageView>(Resource.Id.image);
			// When TypeInterp is non-zero, rows use ResourceId2; otherwise they use
			// GetResourceId().
			if (isSecond)
			{
				image.SetImageResource(sky.ResourceId2);
			}
			else
			{
				image.SetImageResource(sky.GetResourceId());
			}
			while (listView.Count <= position)
				listView.Add(null);
			listView[position] = view;
			return view;
		}

		public void SetSelection(int position)
		{
			SkyInstance sky = items[position];
			// TypeInterp 1 puts the object name before the stored id, which already begins with a
			// dot; other values append it after the trailing dot.
			if (MyInterpretationTypeActivity.TypeInterp == 1)
			{
				MyInterpretationTypeActivity.IdInterp = sky.PlanetEnum.ToString() + id;
				MyInterpretationTypeActivity.TitleInterp = title + act.GetString(Resource.String.focus_on) + " " + sky.SkyInstanceName;
			}
			else
			{
				MyInterpretationTypeActivity.IdInterp = id + sky.PlanetEnum.ToString();
				MyInterpretationTypeActivity.TitleInterp = title + sky.SkyInstanceName;
			}
			// && binds tighter than ||, so this holds when there is no chosen planet, or when
			// TypeInterp is above 1 and the chosen planet's PlanetEnum is greater than this one's.
			// A three-part id such as "A.B.C" becomes "C.B.A"; ids with any other number of parts
			// stay as they are.
			if (planet == null || MyInterpretationTypeActivity.TypeInterp > 1 && planet.PlanetEnum > sky.PlanetEnum)
			{
				string[] list = MyInterpretationTypeActivity.IdInterp.Split('.');
				if (list.Length == 3)
				{
					MyInterpretationTypeActivity.IdInterp = list[2] + "." + list[1] + "." + list[0];
				}
			}
			act.StartActivity(typeof(MyInterpretationSaveActivity));
		}
	}
}
