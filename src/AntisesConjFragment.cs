/*
 * Builds its list of AntisesConjAdapter rows once. isAsc is true when ChartTypes is 0 or 1 and is
 * passed on as the adapter's horar flag.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class AntisesConjFragment : FragmentView
	{
		Activity act;
		
		public AntisesConjFragment (Activity activity)
		{
			this.act = activity;
		}

		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, 
		                                                 Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			if (view == null) {
				bool isAsc = StaticAstroData.ChartTypes < 2;
				view = inflater.Inflate (Resource.Layout.AntisConjFragment, null);
				var listView = view.FindViewById<ListView> (Resource.Id.antisConjList);
				// On a tablet with isAsc, rows also show speed data from the view model for the
				// chart picked by ChartTypes; otherwise that data is absent and textView2 is
				// hidden.
				if (StaticAstroData.IsTablet & isAsc) {
					var vm = AstronomicalDataViewModel.Instance ();
					listView.Adapter = (StaticAstroData.ChartTypes == 0) ?
						new AntisesConjAdapter (act, isAsc, vm.PlanetsData1) :
						new AntisesConjAdapter (act, isAsc, vm.PlanetsData2);
				} else {
					view.FindViewById<TextView> (Resource.Id.textView2).Visibility = ViewStates.Gone;
					listView.Adapter =  new AntisesConjAdapter (act, isAsc);
				}
			}
			return view;
		}
	}
}
