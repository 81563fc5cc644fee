using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Lord select fragment.
	/// </summary>
	public class LordSelectFragment : FragmentView
	{
		/// <summary>
		/// Ons the create view.
		/// </summary>
		/// <returns>The create view.</returns>
		/// <param name="inflater">Inflater.</param>
		/// <param name="container">Container.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The inflated view is kept and reused, so switching tabs does not rebuild the list.
			if (this.view == null) {
				this.view = inflater.Inflate (Resource.Layout.LordCircleAdapter, null);
				var lv = this.view.FindViewById<ListView> (Resource.Id.listView1);
				lv.Adapter = new PlanetLordAdapter (Activity);
			} 
			return this.view;
		}
	}
}
