/*
 * Shows per-object speed data from the shared view model. SpeedFragment builds its list once,
 * choosing PlanetsData1 when ChartTypes is 0 and PlanetsData2 otherwise. SpeedAdapter renders each
 * LatSpeedNodeRow as the object's icon with speed, average speed and percent texts.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	public class SpeedFragment : FragmentView
	{
		Activity act;
		/// <summary>
		/// Fetched when the fragment is constructed, before any view exists.
		/// </summary>
		AstronomicalDataViewModel vm = AstronomicalDataViewModel.Instance ();

		public SpeedFragment (Activity activity)
		{
			this.act = activity;
		}

		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, 
		                                                 Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			if (view == null) {				
				view = inflater.Inflate (Resource.Layout.Speed, null);
				view.FindViewById<ListView> (Resource.Id.speedList).Adapter =
					(StaticAstroData.ChartTypes == 0) ?
					new SpeedAdapter (act, vm.PlanetsData1) :
					new SpeedAdapter (act, vm.PlanetsData2);
			}
			return view;
		}
	}
	
	public class SpeedAdapter : BaseAdapter<LatSpeedNodeRow>
	{
		/// <summary>
		/// Stored as passed, not copied, so later changes to that list show in Count and the
		/// indexer.
		/// </summary>
		List<LatSpeedNodeRow> objects;
		Activity act;

		public SpeedAdapter (Activity context, List<LatSpeedNodeRow> list)
		{
			act = context;
			this.objects = list;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override LatSpeedNodeRow this [int position]
		{
			get { return objects [position]; }
		}

		public override int Count
		{
			get { return objects.Count; }
		}

		/// <summary>
		/// Unlike the other adapters here, nothing is cached: a fresh row is inflated on every call
		/// and convertView is ignored.
		/// </summary>
		public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
		{
			var latS = objects [position];

			var view = act.LayoutInflater.Inflate (Resource.Layout.SpeedRow, null);
			view.FindViewById<ImageView> (Resource.Id.pl).SetImageResource (latS.SkyInst.Instance.GetResourceId ());
			view.FindViewById<TextView> (Resource.Id.laSpeed).Text = latS.Speed;
			view.FindViewById<TextView> (Resource.Id.avgSpeed).Text = latS.AvgSpeed;
			view.FindViewById<TextView> (Resource.Id.percent).Text = latS.Percent;

			return view;
		}
	}
}
