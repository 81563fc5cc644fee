/*
 * Shows a fixed text in the dot TextView of the DualityDateCity layout, inflating it once and
 * returning the same view after that; HorraryInfoActivity uses it as the first tab when isAsc is
 * false.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class TitleFragment : FragmentView
	{
		string title;

		public TitleFragment (string ttl)
		{
			title = ttl;
		}
		
		public override View OnCreateView (LayoutInflater inflater, 
		                                   ViewGroup container,
		                                   Bundle savedInstanceState)
		{
			if (view == null) {
				view = inflater.Inflate (Resource.Layout.DualityDateCity, null);
				view.FindViewById<TextView> (Resource.Id.dot).Text = title;
			}
			return view;
		}
	}
}
