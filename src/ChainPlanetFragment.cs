/*
 * Wraps one list of ChainPlanetItem pairs as a tab page, creating its ChainPlanetView on first
 * use.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;


namespace AstrologicalChartsPro
{
    public class ChainPlanetFragment : FragmentView
    {
        Activity act;
        List<ChainPlanetItem> chains;
        public ChainPlanetFragment(Activity activity, List<ChainPlanetItem> items)
        {
            act = activity;
            chains = items;
        }
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inherited view field caches the ChainPlanetView, so a later call returns the
            // same instance instead of building a new one.
            if (view == null)
            {
                view = new ChainPlanetView(act, chains);
            }
            return view;
        }
    }
}
